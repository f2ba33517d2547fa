/*
 * Runs in edit mode too; its render callback returns at once during play.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UA_CloneEditorCamera : MonoBehaviour {

	void OnRenderObject(){
		if (Application.isPlaying)return;
	}
}
