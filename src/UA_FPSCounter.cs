/*
 * Shows the average frame time over recent frames and the frame rate it implies, recalculated
 * about once a second. Alt+P toggles the display, which starts shown only in the editor.
 */
using UnityEngine;
using System.Collections.Generic;

public class UA_FPSCounter : MonoBehaviour {
	List<float> PreviousTimes;
	float avgDelta;
	float prevTime = 0f;
	public int AverageCount=30;
	public bool bShow=true;
	// Use this for initialization
	void Start () {
		PreviousTimes = new List<float> ();

		if (Application.isEditor) {
			bShow = true;
		} else {
			bShow=false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// The newest delta goes first, so removing index AverageCount drops the oldest sample and
		// keeps at most AverageCount of them.
		PreviousTimes.Insert (0,Time.deltaTime);
		if (PreviousTimes.Count > AverageCount) {
			PreviousTimes.RemoveAt(AverageCount);
		}

		if(Time.time-prevTime>1){
			float sum=0.0f;
			for(int i=0;i<PreviousTimes.Count;i++){
				sum+=PreviousTimes[i];
			}

			avgDelta= sum/PreviousTimes.Count;
			prevTime = Time.time;
		}
	}

	void OnGUI(){
		Event e = Event.current;
		if (e.type == EventType.KeyDown) {
			if (e.alt && e.keyCode==KeyCode.P){
				bShow=!bShow;
			}
		}
		if (bShow) {
			GUI.Box (new Rect (20, 20, 100, 20), (avgDelta * 1000.0f).ToString ("0.0") + "ms");
			GUI.Box (new Rect (20, 40, 100, 20), (1.0f / avgDelta).ToString ("0.0") + " fps");
		}
	}
}
