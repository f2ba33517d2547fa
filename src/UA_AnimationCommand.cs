/*
 * Turns a click on the attached Button into one playback command, chosen by the command field, and
 * sends it to every UA_PlayerCameraAnimation in the scene. Start registers the listener, and
 * DoCommand does the work on each click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Button))]
public class UA_AnimationCommand : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Button b = this.GetComponent<Button>();
        b.onClick.AddListener(DoCommand);
    }
    public enum Command
    {
        Play,
        Pause,
        ReversePlay
    }
    public Command command;
    private void DoCommand()
    {
        // The search runs again on every click, so cameras added later are reached too; with none
        // found, the loop does nothing.
        UA_PlayerCameraAnimation[] pcams = FindObjectsOfType<UA_PlayerCameraAnimation>();
        foreach (UA_PlayerCameraAnimation pcam in pcams)
        {
            switch (command)
            {
                case Command.Play:
                    pcam.PlayAnimation();
                    break;
                case Command.Pause:
                    pcam.PauseAnimation();
                    break;
                case Command.ReversePlay:
                    pcam.ReverseAnimation();
                    break;
                default:
                    break;
            }
        }
    }
}
