/*
 * A UA_Switch that activates or deactivates a set of objects depending on whether its Key and
 * Value match the global tag. Mode picks the set: each direct child of this transform, or each
 * entry of TargetList. OnStateChanged re-evaluates and touches the objects only when the result
 * differs from PreviousOn.
 */
using UnityEngine;
using System.Collections.Generic;

public class UA_ONOFF : UA_Switch
{
    public enum ONOFFMode
    {
        Child,
        Target
    }
    public ONOFFMode Mode;
    public List<Transform> TargetList;
    /// <summary>
    /// The state last set on the objects; Start sets it to InitialOn with them.
    /// </summary>
    private bool PreviousOn = false;
    public bool InitialOn = true;

    void Start()
    {
        // Start runs after the first OnEnable, so InitialOn overrides whatever that first
        // evaluation applied.
        PreviousOn = InitialOn;
        OnOff(InitialOn);
    }

    public override void OnStateChanged()
    {
        bool b = Evaluate();
        if (b == PreviousOn)
            return;
        PreviousOn = b;
        OnOff(b);
    }

    private void OnOff(bool b)
    {
        switch (Mode)
        {
            case ONOFFMode.Child:
                for (int i = 0; i < transform.childCount; i++)
                {
                    transform.GetChild(i).gameObject.SetActive(b);
                }
                break;
            case ONOFFMode.Target:
                for (int i = 0; i < TargetList.Count; i++)
                {
                    TargetList[i].gameObject.SetActive(b);
                }
                break;
            default:
                break;
        }
    }
}
