using UnityEngine;

/// <summary>
/// Class for any Audio Event 
/// </summary>
[System.Serializable]
public class AudioAction {
	
	/// <summary>
	/// The enum that defines the different type of actions
	/// </summary>
	public enum Actions{
		FADE_EXISTING_AUDIO, PLAY_NEW_AUDIO
	}
	
	/// <summary>
	/// What the action does when its event fires.
	/// </summary>
	public Actions action;					//Defines the type of the action
	public AudioSource audioSource; 				//The audio source component that will be used for the action
	public AudioClip clip; 						//The audio clip that will be used as a parameter for this action
	public bool loop;						//Is this action going to be a loop?
	/// <summary>
	/// Not read by the handler shown here.
	/// </summary>
	public float volume;					//the volume for the audio action
	/// <summary>
	/// Written through the inspector UI, not meant to be set by hand.
	/// </summary>
	public int selectedAudioSource;			//Temporary variable used for accessing the exact value through the UI (Do not set/touch it)
	/// <summary>
	/// Used only by fade actions.
	/// </summary>
	public float fadeTime;					//Total time of fading (if it Action is FADE)
	public float fadeDelay;					//Delay time of fading (if it Action is FADE)
	
	
	//Empty constructor
	public AudioAction ()
	{
	}

}
