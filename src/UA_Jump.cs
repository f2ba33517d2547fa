/*
 * On a click, pauses every UA_PlayerCameraAnimation in the scene and then moves the player camera
 * held by UA_GlobalPlayerInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Button))]
public class UA_Jump : MonoBehaviour
{
    public Transform CameraPos;
    [HideInInspector]
    public Vector3 position;
    [HideInInspector]
    public Quaternion rotation;
    // Use this for initialization
    void Start()
    {
        Button b = this.GetComponent<Button>();
        b.onClick.AddListener(Jump);
    }


    private void Jump()
    {
        UA_PlayerCameraAnimation[] pcams = FindObjectsOfType<UA_PlayerCameraAnimation>();
        foreach (UA_PlayerCameraAnimation pcam in pcams)
        {
            pcam.PauseAnimation();
        }
        // An assigned CameraPos takes priority; without it, the hidden position and rotation
        // fields give the target.
        if (CameraPos != null)
        {
            UA_GlobalPlayerInfo.Instance.m_pc.SetCameraPosition(CameraPos);
        }
        else
        {
            UA_GlobalPlayerInfo.Instance.m_pc.SetCameraPosition(position, rotation);
        }
    }
}
