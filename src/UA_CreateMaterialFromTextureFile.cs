/*
 * On Awake, reads every .jpg, .jpeg and .png file in a folder under the data path and makes one
 * material for each image, copied from BaseMaterial with the image as its main texture.
 * GenSetMaterial then adds one UA_SetMaterial component per material, tagged with Key and the
 * value "Gen" plus its index.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class UA_CreateMaterialFromTextureFile : MonoBehaviour
{

	public Material BaseMaterial;

	public string Key = "AMaterial";
	public string TexturePath = "ExternalTextures";

	[HideInInspector]
	public List<Material> materialList;

	void Awake()
	{
		materialList = new List<Material>();

		string texturePath = Application.dataPath + "/" + TexturePath + "/";

		if( !Directory.Exists(texturePath) ) return;
		
		string [] fnames = Directory.GetFiles(texturePath);
		
		for( int n = 0; n < fnames.Length; n++ )
		{
			FileInfo file = new FileInfo(fnames[n]);
			
			string fileExt = file.Extension.ToLower();
			
			if( fileExt == ".jpg" || fileExt == ".jpeg" || fileExt == ".png" )
			{
				// LoadImage resizes this empty texture to the image's own size.
				Texture2D tex = new Texture2D(0,0);

				tex.LoadImage(LoadData(file.FullName));

				Material m = new Material(BaseMaterial);

				// Strips the extension text, so "wood.png" gives "wood".
				m.name = file.Name.Replace(file.Extension,string.Empty);

				m.mainTexture = tex;

				materialList.Add(m);
			}
		}

		GenSetMaterial();

	}

	void GenSetMaterial()
	{
		for( int i = 0; i < materialList.Count; i++ )
		{
			UA_SetMaterial sm = gameObject.AddComponent<UA_SetMaterial>();

			sm.material = materialList[i];
			sm.DisplayText = materialList[i].name;
			sm.Key = Key;
			sm.Value = "Gen" + i;
		}
	}

	byte[] LoadData( string path )
	{
		using( FileStream fs = new FileStream(path,FileMode.Open,FileAccess.Read) )
		{
			byte[] bs = new byte[fs.Length];
			
			// Reads the whole file in one call into a buffer sized to the file length.
			fs.Read(bs,0,(int)fs.Length);
			
			return bs;
		}
	}
}
