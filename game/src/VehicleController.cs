/*
 * Prepares the cars for a race and keeps their standings sorted. `Start` destroys the car objects
 * not used by the chosen pod model, then collects the remaining pods into `car` (fixed order) and
 * `place` (standings). During the race, `place` is re-sorted about ten times a second with
 * `VehicleComparer`, and the game controller is notified after each sort.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VehicleComparer : System.Collections.Generic.IComparer<TubeRacePod> {
	/// <summary>
	/// Cars with more laps sort first. On equal laps, the smaller `lapDistance` comes first.
	/// </summary>
	public int Compare (TubeRacePod a, TubeRacePod b) {
		
		if (a.lap > b.lap) return -1;
		if (a.lap < b.lap) return  1;
		
		float distA = a.lapDistance;
		float distB = b.lapDistance;
		
		if (distA < distB) return  -1;
		if (distA > distB) return   1;
		
		return 0;
	}
}

public class VehicleController : MonoBehaviour {

	public List<TubeRacePod> car;
	public List<TubeRacePod> place;
	
	public TubeRaceGameController game;
	public PodPlayerController player;
	
	protected VehicleComparer _vehicleSort;
	protected float _sortTimer;
	
	public GameObject[] cars1;
	public GameObject[] cars2;
	public GameObject[] cars3;
	
	public string[] joystick;
	
	protected void	Start () {
		
		TubeRacePodModel podModel = TubeRaceApplication.instance.podModel;
		
		switch( podModel )
		{
			case TubeRacePodModel.TUBE_JET:	// POD JET
				// Each model keeps one object per array. For example, `TUBE_JET` keeps `cars3[0]`,
				// `cars2[1]` and `cars1[2]`. `DestroyImmediate` is used so that
				// `GetComponentsInChildren` below no longer finds the removed pods.
				DestroyImmediate( cars3[ 1 ] );
				DestroyImmediate( cars3[ 2 ] );
				DestroyImmediate( cars2[ 0 ] );
				DestroyImmediate( cars2[ 2 ] );
				DestroyImmediate( cars1[ 1 ] );
				DestroyImmediate( cars1[ 0 ] );
			break;
			case TubeRacePodModel.TUBE_OSS:	// POD OSS
				DestroyImmediate( cars3[ 0 ] );
				DestroyImmediate( cars3[ 2 ] );
				DestroyImmediate( cars2[ 1 ] );
				DestroyImmediate( cars2[ 2 ] );
				DestroyImmediate( cars1[ 1 ] );
				DestroyImmediate( cars1[ 0 ] );
			break;
			case TubeRacePodModel.ZOMAX: // POD STD
				DestroyImmediate( cars3[ 1 ] );
				DestroyImmediate( cars3[ 0 ] );
				DestroyImmediate( cars2[ 2 ] );
				DestroyImmediate( cars2[ 1 ] );
				DestroyImmediate( cars1[ 2 ] );
				DestroyImmediate( cars1[ 0 ] );
			break;
		}
		
		
		
		
		
		game = TubeRaceGameController.instance;
		_vehicleSort = new VehicleComparer();
		car = new List<TubeRacePod>();
		place = new List<TubeRacePod>();
		TubeRacePod[] c = GetComponentsInChildren<TubeRacePod>();
		player = GetComponentInChildren<PodPlayerController>();
		
		joystick = Input.GetJoystickNames();
		// Analog steering is switched on when any joystick name is reported.
		player.analogicSteer = joystick.Length > 0;
		
		foreach( TubeRacePod p in c ) {
			car.Add( p );
			place.Add( p );
		}
		
		_sortTimer = 0;
	}
	
	protected void	Update() {
		
		if (game.state != TubeRaceGameState.RACE) return;
		
		_sortTimer += Time.deltaTime;
		
		if (_sortTimer > 0.1f) {
			place.Sort( _vehicleSort );
			game.OnVehiclePositionSort();
			_sortTimer = 0;
		}
	}
}
