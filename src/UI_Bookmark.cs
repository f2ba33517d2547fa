using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Bookmark list of viewpoints. Each entry is a button plus a line in the save file, in the same
/// order.
/// </summary>
public class UI_Bookmark : UI_Custom {

	List<UI_BookmarkData> data;
	// Set once the whole file is loaded; until then nothing is saved, so a bad line cannot cut the
	// file short.
	bool loaded;

	public override void Start ()
    {
		base.Start();

		data = new List<UI_BookmarkData>();

		List<string> strList = LoadData();
		// The head's rotation and the name field are put back once the entries are replayed (the
		// player sets the head's position again each frame).
		Transform head = UA_GlobalPlayerInfo.Instance.m_HeadTransform;
		Quaternion headRotation = head ? head.rotation : Quaternion.identity;
		string inputName = InputText.text;

		for( int i = 0; i < strList.Count; i++ )
		{
			// Each line is a name, a position (x,y,z) and a rotation (x,y,z,w); the numbers are the
			// last seven fields, so a name may contain commas.
			string[] str = strList[i].Split(",".ToCharArray());
			int n = str.Length - 8;

			UI_BookmarkData d = new UI_BookmarkData();

			d.ButtonName = string.Join(",", str, 0, n + 1);
			d.position = new Vector3( float.Parse(str[n+1], CultureInfo.InvariantCulture),float.Parse(str[n+2], CultureInfo.InvariantCulture),float.Parse(str[n+3], CultureInfo.InvariantCulture));
			d.rotation = new Quaternion( float.Parse(str[n+4], CultureInfo.InvariantCulture),float.Parse(str[n+5], CultureInfo.InvariantCulture),float.Parse(str[n+6], CultureInfo.InvariantCulture),float.Parse(str[n+7], CultureInfo.InvariantCulture));

			// Replaying each entry moves the head to the stored pose and then calls Add. Add reads
			// the pose back.
			InputText.text = d.ButtonName;
			UA_GlobalPlayerInfo.Instance.m_pc.HeadTransform.position = d.position;
			UA_GlobalPlayerInfo.Instance.m_pc.HeadTransform.rotation = d.rotation;

			Add();
		}
		if( head )
		{
			head.rotation = headRotation;
		}
		InputText.text = inputName;
		loaded = true;

	}
    
    public override void Add()
    {
        base.Add();

		UA_Jump j = LastAddedButton.GetComponent<UA_Jump>();
		
		if( j != null )
		{
			j.position = UA_GlobalPlayerInfo.Instance.m_pc.HeadTransform.position;
			j.rotation = UA_GlobalPlayerInfo.Instance.m_pc.HeadTransform.rotation;
        }

		UI_BookmarkData d = new UI_BookmarkData();

		d.ButtonName = InputText.text;
		d.position = UA_GlobalPlayerInfo.Instance.m_pc.HeadTransform.position;
		d.rotation = UA_GlobalPlayerInfo.Instance.m_pc.HeadTransform.rotation;

		data.Add(d);

		Save();

    }

	public override void Delete()
	{
		UA_ToggleButtonGroup tbg = ContentsHolder.GetComponent<UA_ToggleButtonGroup>();

		if( tbg.LastSelectedButton )
		{
			GameObject go = tbg.LastSelectedButton.gameObject;

			for( int i = 0; i < ContentsHolder.childCount; i++ )
			{
				if( go.transform == ContentsHolder.GetChild(i) )
				{
					// The index is off by one because data index i-1 pairs with child i, which
					// assumes ContentsHolder has exactly one child ahead of the bookmark buttons.
					data.RemoveAt( i-1 );
					break;
				}
			}
			Destroy(tbg.LastSelectedButton.gameObject);
			tbg.LastSelectedButton = null;
		}

		Save();
	}

	public override void Change()
	{
		base.Change();
		UA_ToggleButtonGroup tbg = ContentsHolder.GetComponent<UA_ToggleButtonGroup>();
		UA_Jump j = tbg.LastSelectedButton ? tbg.LastSelectedButton.GetComponent<UA_Jump>() : null;
		
		if( j != null )
		{
			j.position = UA_GlobalPlayerInfo.Instance.m_pc.HeadTransform.position;
			j.rotation = UA_GlobalPlayerInfo.Instance.m_pc.HeadTransform.rotation;
		}

		
		if( tbg.LastSelectedButton )
		{
			GameObject go = tbg.LastSelectedButton.gameObject;

			for( int i = 0; i < ContentsHolder.childCount; i++ )
			{
				if( go.transform == ContentsHolder.GetChild(i) )
				{


					// Same one-child offset as in Delete.
					data[i-1].ButtonName = InputText.text;
					data[i-1].position = UA_GlobalPlayerInfo.Instance.m_pc.HeadTransform.position;
					data[i-1].rotation = UA_GlobalPlayerInfo.Instance.m_pc.HeadTransform.rotation;
				}
			}
		}

		Save();

	}


	public void Save()
	{
		if( !loaded )
		{
			return;
		}
		List<string> strList = new List<string>();

		for( int i = 0; i < data.Count; i++ )
		{
			strList.Add(data[i].ToString());
		}

		SaveData(strList);

	}

}

/// <summary>
/// ToString writes the numbers in the invariant culture, as Start parses them back.
/// </summary>
public class UI_BookmarkData
{
	public string ButtonName;

	public Vector3 position;
	public Quaternion rotation;

	public override string ToString ()
	{
		return string.Format (CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5},{6},{7}",ButtonName,position.x,position.y,position.z,rotation.x,rotation.y,rotation.z,rotation.w );
	}
}
