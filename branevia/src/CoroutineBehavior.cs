/*
 * On Awake, registers itself with Core as the behaviour that starts coroutines.
 */
using UnityEngine;

public class CoroutineBehavior : MonoBehaviour {
	void Awake() {
		com.branevia.system.Core.coroutineBehavior = this;
	}
}
