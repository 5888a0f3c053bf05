/*
 * Runs the base pod's physics step on each fixed step, then calls IAUpdate, but only while the
 * game is in RACE or END_RACE.
 */
using UnityEngine;

public class PodCPUController : TubeRacePod
{
	protected override void Start()
	{
		base.Start();
	}
	
	public override void OnDebug()
	{
		base.OnDebug();
	}
	
	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		
		switch(game.state)
		{
			case TubeRaceGameState.RACE:
			case TubeRaceGameState.END_RACE:
				IAUpdate();
			break;
		}
	}
}
