/*
 * Quits the application when the attached Button is clicked; Start wires the click to Exit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Button))]
public class UA_Exit : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Button b = this.GetComponent<Button>();
        b.onClick.AddListener(Exit);
    }

    void Exit()
    {
        Application.Quit();
    }
}
