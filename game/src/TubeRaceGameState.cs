/// <summary>
/// Phases of a race, from before Start to the end of the game.
/// </summary>
public enum TubeRaceGameState
{
	IDLE,
	INITIALIZE,
	RESET,
	PRE_RACE,
	RACE,
	END_RACE,
	END_GAME
}
