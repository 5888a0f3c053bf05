/// <summary>
/// Screens of the screen container.
/// </summary>
public enum TubeRaceScreenId
{
	MAIN,
	SELECT_CAR,
	SELECT_TRACK,
	HELP,
	SCORE
}
