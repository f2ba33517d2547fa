/*
 * Shows at most one direct child of this object at a time, activating the chosen child and
 * deactivating every other one. Start shows firstDisplayObject, and both the SelectedObject setter
 * and the name-based overload go through ShowModel(Transform), which also records the selection.
 */
using System;
using UnityEngine;

[AddComponentMenu("Scripts (LANRIVEL)/Objects/Object Display Changer")]
public class LANRIVEL_ObjectDisplayChanger : MonoBehaviour
{
		public Transform firstDisplayObject;
		private Transform _selectedObject;
		public Transform SelectedObject {
				get {
						return _selectedObject;
				}
				set {
						ShowModel (value);
				}
		}
		
		// スクリプトと連動して任意のデータをやり取りしたい場合に利用してください。
		private string userData = string.Empty;
	    public string UserData {
				get { return userData; }
				set { userData = value; }
		}
		
		// Use this for initialization
		void Start ()
		{
				_selectedObject = firstDisplayObject;
				ShowModel (firstDisplayObject);
		}
	
	
		public void ShowModel (Transform trans)
		{
				// With no firstDisplayObject assigned, the call does nothing, and the selection
				// stays unchanged.
				if (firstDisplayObject == null) {
						return;
				}
				for (int i = 0; i < transform.childCount; i++) {
						bool show = false;
						// A Transform that isn't a direct child matches nothing, so every child
						// gets hidden.
						if (transform.GetChild (i) == trans) {
								show = true;
						}
						transform.GetChild (i).gameObject.SetActive (show);
				}
				_selectedObject = trans;
		}
	
		public void ShowModel (string path)
		{
				Transform trans = null;
				for (int i = 0; i < transform.childCount; i++) {
						Transform tmpTrans = transform.GetChild (i);
						// If several children share a name, the last one in child order wins
						// because the loop keeps overwriting trans.
						if (tmpTrans.name == path) {
								trans = tmpTrans;
						}
				}
				if (trans == null) {
						throw new System.Exception ("対象を取得できませんでした。");
				}
				ShowModel (trans);
		}
}
