/*
 * On a click of the attached Button, pauses each UA_PlayerCameraAnimation in the scene and has it
 * jump to CameraPos; when CameraPos is unset, the click does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Button))]
public class UA_JumpTo : MonoBehaviour
{
    public Transform CameraPos;
    // Use this for initialization
    void Start()
    {
        Button b = this.GetComponent<Button>();
        b.onClick.AddListener(JumpTo);
    }

    private void JumpTo()
    {
        UA_PlayerCameraAnimation[] pcams = FindObjectsOfType<UA_PlayerCameraAnimation>();
        if (CameraPos != null)
        {
            foreach (UA_PlayerCameraAnimation pcam in pcams)
            {
                pcam.PauseAnimation();
                pcam.JumpTo(CameraPos);
            }
        }
    }
}
