/*
 * At Awake, gathers every TrackWayPoint beneath this object into waypoint, in
 * GetComponentsInChildren order, and remembers a LAP point as lap. In the editor, it renames the
 * direct children and copies executeGizmo to them.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackPathController : MonoBehaviour
{
	public List<TrackWayPoint> waypoint;
	public TrackWayPoint lap;
	public bool executeGizmo;
	
	protected void Awake()
	{
		waypoint = new List<TrackWayPoint>();
		
		TrackWayPoint[] components = gameObject.GetComponentsInChildren<TrackWayPoint>();
		int count = components.Length;
		for(int i=0; i<count; i++)
		{
			// If several waypoints are of type LAP, the last one found is kept.
			if(components[i].type == TrackWayPointType.LAP)
			{
				lap = components[i];
			}
			
			waypoint.Add(components[i]);
		}
	}
	protected void Update()
	{
		
	}
	
	protected void OnDrawGizmos()
	{
		int count = transform.GetChildCount();
		for(int i=0; i<count; i++)
		{
			TrackWayPoint wp = transform.GetChild(i).gameObject.GetComponent<TrackWayPoint>();
			if(wp == null) continue;
			
			// The name carries the child index, counting children without a TrackWayPoint, so a
			// LAP third child becomes "lap2".
			wp.name = (wp.type == TrackWayPointType.LAP ? "lap" : "waypoint") + i;
			
			wp.executeGizmo = executeGizmo;
		}
	}
}
