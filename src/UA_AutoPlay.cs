using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Runs the commands of all lists in order, in FixedUpdate, and can loop, quit or capture frames.
/// </summary>
public class UA_AutoPlay : MonoBehaviour {

	/// <summary>
	/// Hide GUI if true
	/// </summary>
	public bool HideGUI;
	/// <summary>
	/// if true, reset after finish
	/// </summary>
	public bool Loop;
	/// <summary>
	/// when finish, Quit()
	/// </summary>
	public bool ExitApplication;
	/// <summary>
	/// For recording Movie
	/// PlayerSettings-ResolutionDialogSetting : HiddenByDefault
	/// </summary>
	public bool Capture;
	/// <summary>
	/// Is Playing now?
	/// </summary>
	[HideInInspector]
	public bool isPlaying;

	int CurrentFrame;
	/// <summary>
	/// it will play automatically if true
	/// </summary>
	public bool playAutomatically=true;
	/// <summary>
	/// Save file name
	/// screenshots (&digit) will be added when it saves
	/// </summary>
	public string Filename="/MovieCapture/shot";
	/// <summary>
	/// Framerate of Movie
	/// </summary>
	public int CaptureFramerate=30;
	/// <summary>
	/// Ratio of Movie delta time against Real time delta time ex)5 means 6sec movie to 30sec real time
	/// To prevent flickering of shader, if the scene contains shader, must be over 5
	/// </summary>
	public int SkipFrame=5;
	/// <summary>
	/// List of commands
	/// </summary>
	public List<UA_AutoPlayCommandList> Commands;
	List<UA_AutoPlayCommand> AllCommands;
	int CurrentCommand=0;
	List<UA_AutoPlayCommand> DelayCommands;

	// Use this for initialization
	void Start () {
		DelayCommands = new List<UA_AutoPlayCommand> ();
		if (Loop) {
			// Looping never ends, so capture is turned off to avoid endless screenshots.
			Capture=false;
		}
		AllCommands = new List<UA_AutoPlayCommand> ();
		for (int i=0; i<Commands.Count; i++) {
			AllCommands.AddRange(Commands[i].CommandList);
		}
		UA_PlayerCameraAnimation pca=FindObjectOfType<UA_PlayerCameraAnimation>();
		for(int i=0;i<AllCommands.Count;i++){
			AllCommands[i].pca=pca;			
		}

		// Chains delays cumulatively, e.g. delays 1, 2 and 3 all chained become 1, 3 and 6. Start
		// runs once, so the sums are not added again on Reset.
		for (int i=1; i<AllCommands.Count; i++) {
			if (AllCommands[i].DelayFromPrevious) {
				AllCommands[i].Delay+=AllCommands[i-1].Delay;
			}
		}
		Reset ();
		if (playAutomatically) {
			if(Capture){
				// Game time advances CaptureFramerate*SkipFrame steps per captured second, and
				// only every SkipFrame-th frame is saved, e.g. 30*5 gives 150 frames per second
				// with 30 kept.
				Time.captureFramerate = CaptureFramerate*SkipFrame;
			}
			Play();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (isPlaying==false)return;
		CaptureShot();
	}

	/// <summary>
	/// Play auto play
	/// </summary>
	public void Play(){
		// Reset clears Done flags and the delay queue, so Play always restarts from the first
		// command.
		Reset ();
		isPlaying=true;
		if (HideGUI) {
			ShowGUI(false);
		}
	}

	/// <summary>
	/// Reset All Command
	/// </summary>
	void Reset(){
		if (AllCommands == null)
			return;
		CurrentCommand = 0;
		for (int i=0; i<AllCommands.Count; i++) {
			AllCommands[i].Done=false;
		}
		DelayCommands = new List<UA_AutoPlayCommand> ();
	}

	/// <summary>
	/// Whether all delayed command is end or not
	/// </summary>
	/// <returns><c>true</c> if this instance all end; otherwise, <c>false</c>.</returns>
	bool AllEnd(){
		for(int i=0;i<DelayCommands.Count;i++){
			if(DelayCommands[i].Done==false){
				return false;
			}
		}
		return true;
	}

	void FixedUpdate() {
		if (isPlaying==false)return;
		// Guards the modulo in CaptureShot against zero or negative SkipFrame.
		SkipFrame = Mathf.Max (1, SkipFrame);
		// Finishes only when every command has been issued and every delayed one has fired.
		if (CurrentCommand >= AllCommands.Count && AllEnd()) {
			if(Loop){
				Reset();
			}else{
				isPlaying=false;
				if (HideGUI) {
					ShowGUI(true);
				}
				if (ExitApplication) {
					Application.Quit();
				}
			}

			// In capture mode the app quits at the end even without ExitApplication.
			if(Capture){
				Application.Quit();
			}
		}
		// Issues commands until one blocks: a camera animation, a wait on delayed commands, or a
		// finished command whose animation still plays.
		while (CurrentCommand<AllCommands.Count) {
			if(Do (AllCommands[CurrentCommand])){
				CurrentCommand ++;
			}else{
				break;
			}
		}

		for (int i=0; i<DelayCommands.Count; i++) {
			// A delayed command fires on the first fixed step after its StartTime and only once.
			if(DelayCommands[i].StartTime<Time.time && DelayCommands[i].Done==false){
				UA_AutoPlayCommand c=DelayCommands[i];
				switch(c.type){
				case UA_AutoPlayCommand.CommandType.ObjectAnimation:
					c.Anim.Rewind();
					c.Anim.Play();
					c.Anim[c.Anim.clip.name].speed=c.AnimationSpeed;
					break;
				case UA_AutoPlayCommand.CommandType.PressButton:
					c.button.onClick.Invoke();
					break;
				}
				DelayCommands[i].Done=true;
			}
		}
	}

	void CaptureShot(){
		if (Capture) {
			// Keeps one frame in SkipFrame, so the video plays at CaptureFramerate.
			if (Time.frameCount % SkipFrame == 0) {
				// Names the shot with Filename plus a 4-digit counter, e.g. shot_0007.png, under
				// the data path.
				string filepath = Application.dataPath + Filename + "_" + CurrentFrame.ToString ("0000") + ".png";
				string savePath = Path.GetDirectoryName (filepath);
				if (!Directory.Exists (savePath)) {
					Directory.CreateDirectory (savePath);
				}
				
				if (filepath != null && filepath.Length > 0) {		
					Application.CaptureScreenshot (filepath, 1);
					
					CurrentFrame++;
				}
			}
		}
	}


	/// <summary>
	/// Returns true when the runner may go on to the next command.
	/// </summary>
	bool Do(UA_AutoPlayCommand c){
		if(c.WaitAllPreviousCommands){
			if(AllEnd()==false){
				if(c.Done){Debug.Log("okasii");}
				return false;
			}
		}
		// A command comes back here only after it blocked; it releases once its animation stops.
		if (c.Done) {
			if(c.Anim==null){
				Debug.Log( c.button+","+ c.type);
				return false;
			}
			return !(c.Anim.isPlaying);
		}

		// Delayed object and button commands are queued and count as issued at once; camera
		// animations ignore Delay.
		if (c.Delay != 0 && c.type!=UA_AutoPlayCommand.CommandType.CameraAnimation) {
			c.StartTime = Time.time+c.Delay;
			DelayCommands.Add(c);
			return true;
		}



		// Marked before acting so that a later call checks for completion instead of restarting.
		c.Done = true;

		switch (c.type) {
		case UA_AutoPlayCommand.CommandType.CameraAnimation:
			c.pca.PlayAnimation(c.Anim, c.AnimationSpeed, false);
			// Blocks the queue until the camera animation stops playing.
			return false;
		case UA_AutoPlayCommand.CommandType.ObjectAnimation:
			c.Anim.Rewind();
			c.Anim.Play();
			c.Anim[c.Anim.clip.name].speed=c.AnimationSpeed;
			return true;
		case UA_AutoPlayCommand.CommandType.PressButton:
			c.button.onClick.Invoke();
			return true;
		}
		return true;
	}

	/// <summary>
	/// Toggles every Canvas in the scene, not just ones this object owns.
	/// </summary>
	void ShowGUI(bool b){
		Canvas[] canvases = FindObjectsOfType<Canvas>();
		foreach (Canvas c in canvases) {
			c.enabled=b;
		}
	}
}
