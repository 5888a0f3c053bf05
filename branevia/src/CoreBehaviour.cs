/*
 * Forwards each frame to Core.Update and empties the IUpdateable registry whenever a level loads.
 */
using UnityEngine;

public class CoreBehaviour : MonoBehaviour {
	void Update() {
		com.branevia.system.Core.Update();
	}
	
	void OnLevelWasLoaded(int p_index) {
		com.branevia.system.Core.Clear<com.branevia.system.IUpdateable>();
	}
}
