/*
 * Base for components that react to the global tag: OnEnable calls the overridable OnStateChanged,
 * and subclasses answer it through Evaluate.
 */
using UnityEngine;

public class UA_Switch : MonoBehaviour
{
    public string Key = "Pattern1";
    public string Value = "A";


    public bool Evaluate()
    {
        return UA_GlobalTag.Instance.Evaluate(Key, Value);
    }

    void OnEnable()
    {
        OnStateChanged();
    }

    public virtual void OnStateChanged()
    {

    }

}
