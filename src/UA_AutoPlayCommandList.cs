using UnityEngine;
using System.Collections.Generic;

public class UA_AutoPlayCommandList : MonoBehaviour {
	public List<UA_AutoPlayCommand> CommandList;
}

[System.Serializable]
public class UA_AutoPlayCommand{
	public enum CommandType{
		CameraAnimation,
		ObjectAnimation,
		PressButton,
		/// <summary>
		/// None does nothing and counts as issued at once.
		/// </summary>
		None,
	}
	/// <summary>
	/// Type of Command
	/// </summary>
	public CommandType type;
	/// <summary>
	/// the command will wait until all previous commands are finished
	/// </summary>
	public bool WaitAllPreviousCommands;

	/// <summary>
	/// Target Animation Clip for CameraAnimation or ObjectAnimation
	/// </summary>
	public Animation Anim;
	/// <summary>
	/// Also set on the clip at start; negative values play it backward.
	/// </summary>
	public float AnimationSpeed = 1f;

	/// <summary>
	/// Target Button for PressButton
	/// </summary>
	public UnityEngine.UI.Button button;
	/// <summary>
	/// Seconds to delay the start of the command
	/// </summary>
	public float Delay;
	/// <summary>
	/// if the value is true, Add the delay time of the previous command
	/// </summary>
	public bool DelayFromPrevious;
	[HideInInspector]
	public float StartTime;
	[HideInInspector]
	public UA_PlayerCameraAnimation pca;
	/// <summary>
	/// Set by the runner; a command counts as done once it has been started, not once it has ended.
	/// </summary>
	[HideInInspector]
	public bool Done;
}
