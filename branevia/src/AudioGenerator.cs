using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This is a MonoBehaviour class holding the data and the methods for the Audio Generator 
/// </summary>
[RequireComponent(typeof(AudioSource))]
[AddComponentMenu("Branevia/Audio/Audio Generator")]
public class AudioGenerator : MonoBehaviour {
	
	/// <summary>
	///Hash table for the events and the actions. The max number of instances is taken by the number of events set. 
	/// </summary>
	public Dictionary<string, List<AudioAction>> audioTable;
	
	/// <summary>
	/// The events. It holds all the events our script knows how to handle by triggering different actions 
	/// </summary>
	public List<AudioEvent> events;
	
	/// <summary>
	/// Called when [awake]. Initializes all the actions and parses them into the table 
	/// </summary>
	void Awake(){
		// Needs another component implementing IAudioGenerator on the same object, otherwise the
		// subscription below throws.
		IAudioGenerator script = GetComponent(typeof(IAudioGenerator)) as IAudioGenerator;
		
		
		audioTable = new Dictionary<string, List<AudioAction>>(events.Count);
		
		for (int i = 0; i < events.Count; i++)
		{
							
			// Add throws when two events share a name.
			audioTable.Add(events[i].eventName, events[i].actions);
	
		}
				
		script.audioEventDispatcher += AudioEventHandler;
		
	}
	
	/// <summary>
	/// Events Handler for the specific script/object. 
	/// </summary>
	/// <param name="ev"> The event that is possible to occur for this case.
	/// Take it like an incoming message/event from the object that holds this script.</param>
	public void AudioEventHandler(string ev)
	{
		 
		// Throws KeyNotFoundException for an event name that has no entry in the table.
		List<AudioAction> actionsList = audioTable[ev];
		
		// Loop through the actions of the requested Event ( Play new Audio - THEN Fade Audio - etc ) 
		for (int i = 0; i < actionsList.Count; i++)
		{
			// Check what kind of Action we want to do for the selected Event 
			switch(actionsList[i].action)
			{
				case AudioAction.Actions.FADE_EXISTING_AUDIO:
				// Fade actions currently do nothing.
				break;
				
				//if the main action was a new audio and this is not a looping action.		
				case AudioAction.Actions.PLAY_NEW_AUDIO:
					
					// Looping actions are skipped, and only non-looping clips are played as
					// one-shots.
					if(!actionsList[i].loop)
						audio.PlayOneShot(actionsList[i].clip);
					
				break;
				
			}
		}
		
	}	
	
	
}
