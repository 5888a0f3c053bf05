/// <summary>
/// Kind of a track waypoint; the LAP one is the lap line.
/// </summary>
public enum TrackWayPointType
{
	DEFAULT = 0,
	CHECK_POINT,
	LAP
}
