/*
 * Fires the StartGame audio event to its subscribers when the component starts.
 */
using UnityEngine;

public class AudioProto : MonoBehaviour, IAudioGenerator {

	public event  AudioEventHandler	audioEventDispatcher;
	
	void Start () {
		audioEventDispatcher("StartGame");
	}
}
