/*
 * At Awake, finds the TrackPathController among its children and exposes it as path.
 */
using UnityEngine;

public class TrackController : MonoBehaviour
{
	public TrackPathController path;
	
	private void Awake()
	{
		path = gameObject.GetComponentInChildren<TrackPathController>();
	}
	private void Update()
	{
		
	}
}
