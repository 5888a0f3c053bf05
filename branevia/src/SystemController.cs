/*
 * Sets up and drives the framework's shared systems. On an editor reset it names its object and
 * adds the helper components, and every frame it updates networking, queued loading and tweens.
 */
using UnityEngine;
using com.branevia.net;
using com.branevia.system;
using com.branevia.transitions;

public class SystemController : MonoBehaviour {
	void Reset() {
		// If any object with this name already exists, including this one, all setup is skipped.
		if(GameObject.Find("@System Controller") != null) return;
		name = "@System Controller";
		if(gameObject.GetComponent<TimerBehaviour>()    	== null) gameObject.AddComponent<TimerBehaviour>();
		if(gameObject.GetComponent<InterfaceBehaviour>()	== null) gameObject.AddComponent<InterfaceBehaviour>();
		if(gameObject.GetComponent<CoreBehaviour>()     	== null) gameObject.AddComponent<CoreBehaviour>();
		if(gameObject.GetComponent<CoroutineBehavior>() 	== null) gameObject.AddComponent<CoroutineBehavior>();
		
		// Network
		NetSend.Init();
		
		// Transitions
		UTween.Init();
	}
	
	void Awake() {
		DontDestroyOnLoad(gameObject);
	}
	
	void Update() {
		NetSend.Update();
		QueueLoader.Update();
		UTween.UpdateAll();
	}
}
