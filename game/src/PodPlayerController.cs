/*
 * Drives the local player's pod. During RACE, each fixed step turns keyboard or joystick input
 * into steering, throttle, reverse and special calls before the base physics step runs. In
 * END_RACE, Update hands the pod to IAUpdate.
 */
using UnityEngine;

public class PodPlayerController : TubeRacePod
{
	public float analogicRatio;
	
	protected override void Start()
	{
		base.Start();
		
		// Runs after base.Start(), so id 0 replaces any id that the base class set.
		id = 0;

        if (TubeRaceApplication.instance == null)
        {
            name = "Player";
        }
        else
        {
            name = TubeRaceApplication.instance.playerName;
        }
	}
	
	protected void InputUpdate()
	{
		// With digital steering, holding both left and right keys calls SteerLeft and then
		// SteerRight in the same step.
		if(!analogicSteer)
		{
			if(Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
			{
				SteerLeft();
			}
			if(Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
			{
				SteerRight();
			}
		}
		else
		{
			// Unity's Horizontal axis is usually in the range -1 to 1. The value is stored
			// publicly as the latest steering ratio.
			analogicRatio = Input.GetAxis("Horizontal");
			Steer(analogicRatio);
		}
		
		if(Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow)  || Input.GetKey(KeyCode.Joystick1Button2))
		{
			Accelerate();
		}
		if(Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.Joystick1Button0))
		{
			Reverse();
		}
		if(Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.Joystick1Button5))
		{
			UseSpecial();
		}
	}
	
	protected override void FixedUpdate()
	{
		// Input is read before base.FixedUpdate, the opposite order to the CPU pod. No input is
		// read outside RACE.
		switch(game.state)
		{
			case TubeRaceGameState.RACE:
				InputUpdate();
				break;
		}
		
		base.FixedUpdate();
	}
	
	protected override void Update()
	{
		base.Update();
		
		switch(game.state)
		{
			case TubeRaceGameState.END_RACE:
				IAUpdate();
			break;
				
			case TubeRaceGameState.END_GAME:
			break;
		}
	}
}
