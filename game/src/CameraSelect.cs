/*
 * Cycles through the assigned cameras with the K key and turns the interface component on or off
 * with the H key.
 */
using UnityEngine;

public class CameraSelect : MonoBehaviour {
	public Camera[] cameras;
	
	int i;
	
	InterfaceBehaviour bh;
	// Use this for initialization
	void Start () {
	
		cameras[0].enabled = true;
	}
	
	// Update is called once per frame
	void Update () {
	
		if (Input.GetKeyDown(KeyCode.K))
		{
			cameras[i].enabled = false;
			
			// Moves to the next camera and wraps to 0 after the last one, so with three cameras i
			// runs 0, 1, 2, 0.
			if (i < cameras.Length-1)
				i++; else i = 0;
			
			cameras[i].enabled = true;
		}
		
		if (Input.GetKeyDown(KeyCode.H))
		{
			bh = GameObject.Find("@System Controller").GetComponent<InterfaceBehaviour>();
			bh.enabled = !bh.enabled;
		}
	}
}
