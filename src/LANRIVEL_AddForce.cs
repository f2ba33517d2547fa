using UnityEngine;

public class LANRIVEL_AddForce : MonoBehaviour
{
    /// <summary>
    /// 相対的にどれぐらいの力を与えたい
    /// </summary>
    public Vector3 relativeForce = Vector3.zero;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// オブジェクトをクリックする時の命令
    /// </summary>
    void OnMouseUpAsButton()
    {
        // Needs a Rigidbody. Each completed click on this collider makes one force call along the
        // body's local axes.
        GetComponent<Rigidbody>().AddRelativeForce(relativeForce);
    }
}
