/*
 * One button in a group where a single button is selected at a time; clicks go through the nearest
 * ancestor UA_ToggleButtonGroup, which calls SetSelect on each member.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent(typeof(Button))]
public class UA_ToggleButton : MonoBehaviour
{
    public bool Selected = false;
    public List<Transform> SyncUI;

    UA_ToggleButtonGroup ToggleGroup;

    // Use this for initialization
    void Start()
    {
        Button b = this.GetComponent<Button>();
        b.onClick.AddListener(Toggle);

        // Searches from the parent upward and stops at the first group found; without a group,
        // Toggle does nothing.
        for (Transform t = transform.parent ; ToggleGroup == null && t != null; t = t.parent)
        {
            ToggleGroup = t.GetComponent<UA_ToggleButtonGroup>();
        }

        if (Selected)
            Toggle();
    }

    public void Toggle()
    {
        if (ToggleGroup != null)
            ToggleGroup.Select(this.GetComponent<Button>());
    }

    public void SetSelect(bool b)
    {
        Selected = b;

        for (int i = 0; i < SyncUI.Count; i++)
        {
            if (SyncUI[i] != null)
                SyncUI[i].gameObject.SetActive(b);
        }
    }

}
