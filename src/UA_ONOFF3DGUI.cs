/*
 * Right-clicks reported by UA_MouseEvents toggle every direct child active or inactive. Start
 * applies the initial off state, so the children begin hidden.
 */
using UnityEngine;

// 子オブジェクトを表示／非表示にする、シンプルな実装［試作版］

[RequireComponent(typeof(UA_MouseEvents))]
public class UA_ONOFF3DGUI : MonoBehaviour {

    bool On = false;

	void Start () {
        UA_MouseEvents me = GetComponent<UA_MouseEvents>();
        me.OnRightMouseButtonClick += me_OnRightMouseButtonClick;

        ONOFF();
	}

    void me_OnRightMouseButtonClick()
    {
        On = !On;
        ONOFF();
    }

    void ONOFF()
    {
        for (int i = 0; i < this.transform.childCount; ++i)
        {
            this.transform.GetChild(i).gameObject.SetActive(On);
        }
    }
}
