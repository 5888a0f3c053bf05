/// <summary>
/// The three pods, in the order the vehicle screen cycles them.
/// </summary>
public enum TubeRacePodModel
{
	TUBE_JET = 0,
	TUBE_OSS = 1,
	ZOMAX = 2
}
