/*
 * Writes its Key and Value pair into the shared UA_GlobalTag on each click of the attached Button,
 * and also once in Awake when InitialData is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class UA_InfoButton : MonoBehaviour
{
    public bool InitialData = false;
    public string Key = "Pattern1";
    public string Value = "A";
    // Use this for initialization
    void Awake()
    {
        Button b = this.GetComponent<Button>();
        b.onClick.AddListener(SetData);

        if (InitialData)
        {
            SetData();
        }
    }

    private void SetData()
    {
        UA_GlobalTag.Instance.SetData(Key, Value);
    }
}
