/*
 * On a click of the attached Button, hands CameraAnimation, Speed and DriveMode to every
 * UA_PlayerCameraAnimation in the scene so that each plays that animation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Button))]
public class UA_PlayAnimation : MonoBehaviour
{
    public Animation CameraAnimation;
    public bool DriveMode;
    public float Speed = 1.0f;
    // Use this for initialization
    void Start()
    {
        Button b = this.GetComponent<Button>();
        b.onClick.AddListener(Play);
    }

    void Play()
    {
        UA_PlayerCameraAnimation[] pcams = FindObjectsOfType<UA_PlayerCameraAnimation>();
        foreach (UA_PlayerCameraAnimation pcam in pcams)
        {
            pcam.PlayAnimation(CameraAnimation, Speed, DriveMode);
        }
    }
}
