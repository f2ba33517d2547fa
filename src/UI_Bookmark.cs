using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Bookmark list of viewpoints. Each entry is a button plus a line in the save file, in the same
/// order.
/// </summary>
public class UI_Bookmark : UI_Custom {

	List<UI_BookmarkData> data;

	public override void Start ()
    {
		base.Start();

		data = new List<UI_BookmarkData>();

		List<string> strList = LoadData();

		for( int i = 0; i < strList.Count; i++ )
		{
			// Each line is a name, a position (x,y,z) and a rotation (x,y,z,w); a name containing
			// a comma shifts the fields.
			string[] str = strList[i].Split(",".ToCharArray());

			UI_BookmarkData d = new UI_BookmarkData();

			d.ButtonName = str[0];
			d.position = new Vector3( float.Parse(str[1]),float.Parse(str[2]),float.Parse(str[3]));
			d.rotation = new Quaternion( float.Parse(str[4]),float.Parse(str[5]),float.Parse(str[6]),float.Parse(str[7]));

			// Replaying each entry moves the head to the stored pose and then calls Add. Add reads
			// the pose back, and also rewrites the file each time.
			InputText.text = d.ButtonName;
			UA_Singleton<UA_GlobalPlayerInfo>.Instance.m_pc.HeadTransform.position = d.position;
			UA_Singleton<UA_GlobalPlayerInfo>.Instance.m_pc.HeadTransform.rotation = d.rotation;

			Add();
		}

	}
    
    public override void Add()
    {
        base.Add();

		UA_Jump j = LastAddedButton.GetComponent<UA_Jump>();
		
		if( j != null )
		{
			j.position = UA_Singleton<UA_GlobalPlayerInfo>.Instance.m_pc.HeadTransform.position;
			j.rotation = UA_Singleton<UA_GlobalPlayerInfo>.Instance.m_pc.HeadTransform.rotation;
        }

		UI_BookmarkData d = new UI_BookmarkData();

		d.ButtonName = InputText.text;
		d.position = UA_Singleton<UA_GlobalPlayerInfo>.Instance.m_pc.HeadTransform.position;
		d.rotation = UA_Singleton<UA_GlobalPlayerInfo>.Instance.m_pc.HeadTransform.rotation;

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
		UA_Jump j = LastAddedButton.GetComponent<UA_Jump>();
		
		if( j != null )
		{
			j.position = UA_Singleton<UA_GlobalPlayerInfo>.Instance.m_pc.HeadTransform.position;
			j.rotation = UA_Singleton<UA_GlobalPlayerInfo>.Instance.m_pc.HeadTransform.rotation;
		}

		
		UA_ToggleButtonGroup tbg = ContentsHolder.GetComponent<UA_ToggleButtonGroup>();
		
		if( tbg.LastSelectedButton )
		{
			GameObject go = tbg.LastSelectedButton.gameObject;

			for( int i = 0; i < ContentsHolder.childCount; i++ )
			{
				if( go.transform == ContentsHolder.GetChild(i) )
				{


					// Same one-child offset as in Delete.
					data[i-1].ButtonName = InputText.text;
					data[i-1].position = UA_Singleton<UA_GlobalPlayerInfo>.Instance.m_pc.HeadTransform.position;
					data[i-1].rotation = UA_Singleton<UA_GlobalPlayerInfo>.Instance.m_pc.HeadTransform.rotation;
				}
			}
		}

		Save();

	}


	public void Save()
	{
		List<string> strList = new List<string>();

		for( int i = 0; i < data.Count; i++ )
		{
			strList.Add(data[i].ToString());
		}

		SaveData(strList);

	}

}

/// <summary>
/// ToString uses the current culture, so the same culture must be used when the file is parsed
/// back.
/// </summary>
public class UI_BookmarkData
{
	public string ButtonName;

	public Vector3 position;
	public Quaternion rotation;

	public override string ToString ()
	{
		return string.Format ("{0},{1},{2},{3},{4},{5},{6},{7}",ButtonName,position.x,position.y,position.z,rotation.x,rotation.y,rotation.z,rotation.w );
	}
}
