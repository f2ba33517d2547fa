/*
 * Pops a menu panel open while the mouse is over MenuArea, and shrinks it once the mouse leaves
 * and no submenu is still visible. Each button toggles its own submenu and closes the others, and
 * a left click outside ClickArea closes all submenus. Update eases every scale toward its target
 * and deactivates submenus once they have shrunk closed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent( typeof( UA_MouseEvents ) )]
public class UI_POPUPMenu : MonoBehaviour
{
	public List<MenuButtonAndUI> uiList;

	public RectTransform ClickArea;
	public RectTransform MenuArea;

	public float TransitionSpeed = 10.0f;

	Vector3 TargetScale;

	RectTransform myRect;

	// Use this for initialization
	void Start ()
	{
		myRect = GetComponent<RectTransform>();
		myRect.localScale = Vector3.zero;

		for( int i = 0; i < uiList.Count; i++ )
		{
			uiList[i].MenuUI.localScale = Vector3.zero;
			uiList[i].TargetScale = Vector3.zero;

			// Copies the loop variable so each listener captures its own index.
			int index = i;
			uiList[i].button.onClick.AddListener(() => buttonClicked( index ) );
		}

		UA_MouseEvents me = GetComponent<UA_MouseEvents>();
		me.OnLeftMouseButtonClick += new UA_LeftMouseButtonClickEventHandler(me_OnLeftMouseButtonClick);
	}

	void me_OnLeftMouseButtonClick()
	{
		Check();
	}

	void Check()
	{
		if( !ContainRect(ClickArea) )
		{
			for( int i = 0; i < uiList.Count; i++ )
			{
				uiList[i].TargetScale = Vector3.zero;
			}
		}

	}

	public bool ContainRect( RectTransform r )
	{
		Vector3[] fourCorners = new Vector3[4];
		r.GetWorldCorners(fourCorners);
		Rect rect = new Rect(fourCorners[0].x, fourCorners[0].y,fourCorners[3].x - fourCorners[0].x,fourCorners[1].y - fourCorners[0].y);

		Vector3 mp = Input.mousePosition;

		return rect.Contains(mp);
	}

	void buttonClicked( int num )
	{
		// Clicking the open submenu closes it, and clicking any other one opens it alone.
		bool wasOpen = uiList[num].TargetScale == Vector3.one;

		for( int i = 0; i < uiList.Count; i++ )
		{
			uiList[i].TargetScale = Vector3.zero;
		}

		if( !wasOpen ) uiList[num].TargetScale = Vector3.one;
	}

	void Update()
	{
		for( int i = 0; i < uiList.Count; i++ )
		{
			// Within 0.01 of the target counts as arrived, and only a closed submenu is then
			// hidden.
			if( Mathf.Abs(uiList[i].TargetScale.x - uiList[i].MenuUI.localScale.x) < 0.01f )
			{
				if( uiList[i].MenuUI.localScale.x < 0.01f )
				{
					uiList[i].MenuUI.gameObject.SetActive(false);
				}
			}
			else
			{
				// Each frame covers deltaTime times TransitionSpeed of the remaining gap: at speed
				// 10 and 60 frames per second, about 0.17.
				uiList[i].MenuUI.localScale = Vector3.Lerp(uiList[i].MenuUI.localScale,uiList[i].TargetScale,Time.deltaTime * TransitionSpeed );

				if( uiList[i].MenuUI.localScale.x > 0.01f )
				{
					uiList[i].MenuUI.gameObject.SetActive(true);
				}

			}
		}

		myRect.localScale = Vector3.Lerp(myRect.localScale,TargetScale,Time.deltaTime*TransitionSpeed );

		// The panel's target is only decided again once it is nearly closed or nearly open, so
		// each transition runs almost to its end before it can reverse.
		if( myRect.localScale.x < 0.01f || myRect.localScale.x >.99f )
		{
			if( ContainRect(MenuArea) )
			{
				TargetScale = Vector3.one;
			}
			else
			{
				bool allClosed = true;

				for( int i = 0; i < uiList.Count; i++ )
				{
					if( uiList[i].MenuUI.localScale.x > 0.01f )
					{
						allClosed = false;
					}


				}


				if( allClosed )
				{
					TargetScale = Vector3.zero;
				}

			}


		}
	}

}

[System.Serializable]
public class MenuButtonAndUI
{
	public Button button;
	public RectTransform MenuUI;
	public Vector3 TargetScale;
}
