/*
 * Forwards each click of the attached Button to Button b by invoking b's click listeners directly.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UA_InvokeButton : MonoBehaviour
{
    public Button b;
    // Use this for initialization
    void Start()
    {
        Button a = this.GetComponent<Button>();
        a.onClick.AddListener(InvokeButton);
    }
    void InvokeButton()
    {
        b.onClick.Invoke();
    }
}
