/*
 * Opens a pair of doors while colliders are inside this object's trigger and closes them after a
 * delay. Trigger events keep a count of colliders inside and a stay flag. Update moves a clock
 * between 0 and MoveTime toward open or closed, shapes it with an optional curve, and either
 * slides each door along one of its axes or rotates it about that axis from its start pose.
 */
using UnityEngine;

// ドア挙動を実装

[RequireComponent(typeof(BoxCollider))]
public class UA_Door : MonoBehaviour {

    public enum DoorType
    {
        SLIDE,
        OPEN,
    }

    public enum Axis
    {
        X,
        Y,
        Z,
    }

	public Transform LeftDoor;
	public Transform RightDoor;
	public DoorType doorType = DoorType.SLIDE;
    public Axis axis = Axis.X;

    public bool ReverseLeft;
    public bool ReverseRight = true;

	public float MoveTime = 1f;
	public float StayTime = 1f;

    private bool stay;
    private int inside;
	private float open;
	private float StayEndTime;
	private float CurrentTime;

	public float SlideDistance = 1f;

	public float OpenRotation = 90f;

	public bool bUseCurve;
	public AnimationCurve Curve;

	private Vector3 LeftStartPos;
	private Quaternion LeftStartRot;

	private Vector3 RightStartPos;
	private Quaternion RightStartRot;
	void Start () {
		// A missing door gets a hidden dummy object, so the movement code needs no null checks.
		if( LeftDoor == null )
		{
			LeftDoor = new GameObject().transform;
			LeftDoor.name = "dummy";
			LeftDoor.hideFlags = HideFlags.HideInHierarchy;
		}
		if( RightDoor == null )
		{
			RightDoor = new GameObject().transform;
			RightDoor.name = "dummy";
			RightDoor.hideFlags = HideFlags.HideInHierarchy;
		}

		LeftStartPos = LeftDoor.position;
		LeftStartRot = LeftDoor.rotation;

		RightStartPos = RightDoor.position;
		RightStartRot = RightDoor.rotation;
	}

	// フレイム毎に開閉を実行
	void Update () {

        float T = 1.0f;
        // Closing starts only once nothing is inside and StayEndTime has passed; until then T
        // stays 1, and the door keeps opening or holds open.
        if(!stay && StayEndTime < Time.time)
        {
            T = -1.0f;
        }
        if( stay )
        {
            T = 1.0f;
			// Pushed forward every frame while occupied: the remaining opening time plus StayTime.
			// With MoveTime 1 and StayTime 1, leaving at clock 0.3 sets it 1.7 s ahead, so the
			// door finishes opening, holds for one second, then closes.
			StayEndTime = Time.time + (MoveTime - CurrentTime) + StayTime;
        }

        CurrentTime += T * Time.deltaTime;
        CurrentTime = Mathf.Clamp( CurrentTime, 0.0f, MoveTime );


        // 0 is closed and 1 fully open; Curve, if used, maps this to the fraction of SlideDistance
        // or OpenRotation.
        float NormalizeT = CurrentTime / MoveTime;

	    if( bUseCurve )
	    {
		    NormalizeT = Curve.Evaluate(NormalizeT);
	    }

        switch( doorType )
        {
        case DoorType.SLIDE:
            SlideDoor(  NormalizeT * SlideDistance );
            break;
        case DoorType.OPEN:
            OpenDoor( NormalizeT * OpenRotation );
            break;
        }
	}

    void SlideDoor( float open )
    {

		// スライド
		Vector3 LDir = LeftDoor.right;
		Vector3 RDir = RightDoor.right;
        switch( axis )
        {
        case Axis.X:
		    LDir = LeftDoor.right;
		    RDir = RightDoor.right;
            break;
        case Axis.Y:
		    LDir = LeftDoor.up;
		    RDir = RightDoor.up;
            break;
        case Axis.Z:
		    LDir = LeftDoor.forward;
		    RDir = RightDoor.forward;
            break;
        }
        // With the default flags, the right door moves along its negative axis and the left door
        // along its positive axis.
        if (ReverseLeft)
        {
            LDir *= -1.0f;
        }
        if (ReverseRight)
        {
            RDir *= -1.0f;
        }
        LeftDoor.position = LeftStartPos + LDir * open;
        RightDoor.position = RightStartPos +  RDir * open;
    }
    void OpenDoor( float open)
    {
		// Rotation is restored to the start pose before the axes are read, so each frame sets an
		// absolute angle instead of adding to the last one.
		LeftDoor.rotation = LeftStartRot;
		RightDoor.rotation = RightStartRot;

		Vector3 LDir = LeftDoor.right;
		Vector3 RDir = RightDoor.right;
        switch( axis )
        {
        case Axis.X:
		    LDir = LeftDoor.right;
		    RDir = RightDoor.right;
            break;
        case Axis.Y:
		    LDir = LeftDoor.up;
		    RDir = RightDoor.up;
            break;
        case Axis.Z:
		    LDir = LeftDoor.forward;
		    RDir = RightDoor.forward;
            break;
        }
        if (ReverseLeft)
        {
            LDir *= -1.0f;
        }
        if (ReverseRight)
        {
            RDir *= -1.0f;
        }

        LeftDoor.Rotate( LDir,  open, Space.World );
        RightDoor.Rotate(RDir,  open, Space.World );
    }

	/// <summary>
	/// Any collider inside holds the doors open; they close once the last one has left.
	/// </summary>
	void OnTriggerEnter(Collider c)
	{
        inside++;
        stay = true;
    }

    void OnTriggerExit(Collider c)
    {
        inside--;
        stay = inside > 0;
    }

    /// <summary>
    /// Sets the flag directly; the next trigger enter or exit overrides it from the count.
    /// </summary>
    public void SetOpen( bool open )
    {
        stay = open;
    }
}
