using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Audio event. 
/// </summary>
[System.Serializable]
public class AudioEvent{
	
	/// <summary>
	/// Used as the key in AudioGenerator's table, so each name must be unique on one generator.
	/// </summary>
	public string eventName;				
	public List<AudioAction> actions;
	
	/// <summary>
	/// Kept only for the editor foldout state.
	/// </summary>
	[HideInInspector]
	public bool foldedOut = false; 
	
	/// <summary>
	/// Initializes a new instance of the <see cref="AudioEvent"/> class.
	/// </summary>
	public AudioEvent ()
	{
	}

}
