/*
 * Runs the race as a state machine: `INITIALIZE` → `PRE_RACE` (grid countdown) → `RACE` →
 * `END_RACE` (finish display) → `END_GAME` → `IDLE`, with `RESET` reloading the level. `Awake`
 * registers the static instance that the waypoints, sound and vehicle controllers read. Each frame
 * a separate countdown block drives a screen-centred `GUITexture` that shows countdown digits and
 * the pause and finish images. Vehicles report waypoint hits and position sorts back here, and
 * those calls update laps and the HUD.
 */
using UnityEngine;

public class TubeRaceGameController : MonoBehaviour {
	public static TubeRaceGameController instance;
	public TrackController track;
	public VehicleController vehicle;
	public TubeRaceHUD hud;
	public TubeRaceGameState state;
	
	public int maxLaps = 1;
	public float raceTime;
	public float gridCountDown;
	public float endGameDuration;
	
	public Texture2D[] superlatives;
	public AudioClip[] beeps;
	/// <summary>
	/// A standalone GUI object, not a child of this controller. `Close` has to hide it separately.
	/// </summary>
	private GUITexture _guiTexture;
	private Color _guiTextureColor;
	public TubeGameSound gameSound;
	private int _cTexture;
	
	public bool isPause
	{
		get
		{
			return Time.timeScale <= 0;
		}
	}
	
	protected void	Awake(){
		name = "@TubeRaceGame";
		instance = this;
		
		// setup
		track = GetComponentInChildren<TrackController>();
		vehicle = GetComponentInChildren<VehicleController>();
		
		if (TubeRaceApplication.instance != null && TubeRaceApplication.instance.gui != null) {			
			hud = TubeRaceApplication.instance.gui.hud;
		}
		
		CreateCountdownSystem();
	}
	
	/// <summary>
	/// The colour is reset on every call, but the texture object is only created once. Its viewport
	/// position of 0.5, 0.5 plus a pixel inset centred on it puts a 269x107 image in the middle of
	/// the screen.
	/// </summary>
	private void CreateCountdownSystem() {
		
		_guiTextureColor = new Color( 0.5f, 0.5f, 0.5f, 1 );		
		if (_guiTexture != null) return;
		
		GameObject go = new GameObject ("SuperlativesController");
		_guiTexture = go.AddComponent<GUITexture>();
		go.transform.position = new Vector3(0.5f, 0.5f, 0);
		go.transform.localScale = new Vector3(0.13f, 0.1f, 0.1f );
				
		_guiTexture.pixelInset = new Rect( -135,-54,269,107 );
		_guiTexture.color = _guiTextureColor;
	}
	
	protected void OnGUI() {
	}
	
	protected void	Start () {
		
		if (TubeRaceApplication.instance != null) {
			TubeRaceApplication.instance.OnGameReady();
		}
		
		state = TubeRaceGameState.INITIALIZE;
	}
    /// <summary>
    /// Time scale is restored to 1 because closing while paused would otherwise leave the game
    /// frozen.
    /// </summary>
    public void Close()
    {
        enabled = false;
        gameObject.SetActiveRecursively(false);
        GameObject.Destroy(transform.gameObject);

        Time.timeScale = 1;
        _guiTexture.enabled = false;
    }
	
	protected bool CheckPause() {
		if (Input.GetKeyUp( KeyCode.P )) {
			
			// Each release of P toggles between paused and running. Index 6 of `superlatives` is
			// the pause image.
			Time.timeScale = Time.timeScale > 0 ? 0 : 1;
			
			if (Time.timeScale <= 0) {
				_guiTexture.texture = superlatives[6];
				_guiTexture.color = Color.white;
			} else {
				_guiTexture.texture = null;
			}
		}
		
		return Time.timeScale < 0;
	}
	
	protected void Update () {
		
		
		// While `gridCountDown` is positive, it ticks down and the alpha fades by elapsed time.
		// Whenever the whole-second value changes, the matching image and beep play, and the alpha
		// is reset to 1. For example, going from 4.01 to 3.99 shows image 3. `beeps` is indexed by
		// the same value, so it needs an entry for each index reached.
		if (state != TubeRaceGameState.END_GAME && !isPause) {
			if (gridCountDown > 0) {
				gridCountDown -= Time.deltaTime;
				_guiTextureColor.a -= Time.deltaTime;
				
				if ( (int)gridCountDown != _cTexture ) {
					_cTexture = (int)gridCountDown;
					
					if( _cTexture >= 0 && _cTexture < superlatives.Length ) {						
						_guiTexture.texture = superlatives[ _cTexture ];
						audio.PlayOneShot( beeps[ _cTexture ] );
					}
					
					_guiTextureColor.a = 1;
				}
				
				_guiTexture.color = _guiTextureColor;
			} else if ( _guiTextureColor.a > 0 ) {
				_guiTextureColor.a = 0;
				_guiTexture.color = _guiTextureColor;
			}
		}
		
		switch(state)
		{
			case TubeRaceGameState.IDLE:
				break;
			case TubeRaceGameState.INITIALIZE:
				
				// `_cTexture` is preset to 4 so the first whole second (5 down to 4) does not
				// replay image 4, which is shown here directly.
				gridCountDown = 5;
				endGameDuration = 4;
				raceTime = 0;
				_cTexture = 4;
				
					_guiTexture.texture = superlatives[ 4 ];
				audio.PlayOneShot( beeps[ 3 ] );
				
				if (hud!=null) hud.ResetLapTime();
				
				state = TubeRaceGameState.PRE_RACE;
				break;
			case TubeRaceGameState.RESET:
				
				state = TubeRaceGameState.IDLE;
				Application.LoadLevel(1);
				
				break;
			case TubeRaceGameState.PRE_RACE:
				
				if (CheckPause()) return;
				
				// Racing starts once the countdown reaches 1 second left. The countdown block
				// keeps fading the last image during the race.
				if (gridCountDown <= 1 && state != TubeRaceGameState.RACE ) {
					state = TubeRaceGameState.RACE;
				}
				
				if (hud!=null) {
					
					string n = TubeRaceApplication.instance == null ? string.Empty : TubeRaceApplication.instance.trackName;

					hud.raceTime = 0;
					hud.SetRaceStatus(n, vehicle.player.lap, maxLaps);
				}
				
				break;
			case TubeRaceGameState.RACE:
				
				if (CheckPause()) return;
				
				raceTime += Time.deltaTime;
				
				foreach( TubeRacePod car in vehicle.car ) {
					car.lapTime += Time.deltaTime;
				}
				
				if (hud!=null) {
					hud.raceTime = raceTime;
					hud.speed = vehicle.player.speed;
					hud.speedRatio = vehicle.player.speedRatio;
					hud.specialCount = vehicle.player.special;
					
					Vector3 vp = vehicle.player.transform.position;
					// Aims at the waypoint three steps ahead on the main chain. The forward dot is
					// 1 when that waypoint is straight ahead, giving 0. When it lies 90 degrees to
					// the right, the forward dot is 0 and the right dot is 1, giving +90. The left
					// side gives negative values. The HUD value eases toward this at a rate of 4
					// per second.
					Vector3 vt = vehicle.player.currentTrackPoint.GetTarget(0).GetTarget(0).GetTarget(0).transform.position;
					Vector3 af = vehicle.player.transform.forward;
					
					Vector3 vn = (vt - vp).normalized;
					float dt = Vector3.Dot( af, vn );
					float db = Vector3.Dot( vehicle.player.transform.right, vn );
					
					dt = (1 - dt) * 90 * db;
					
					hud.nextCurve = Mathf.Lerp( hud.nextCurve, dt, Time.deltaTime * 4 );
					
					hud.isWrongWay = vehicle.player.isWrongWay;
				}
				
				
				if (vehicle.player.lap >= maxLaps) {
					state = TubeRaceGameState.END_RACE;
					_guiTexture.color = Color.white;
				}
				
				break;
			case TubeRaceGameState.END_RACE:
				
				// About 4 seconds of showing the finish image (index 5). Over the last second the
				// alpha equals the time left, after which the application is told the game is
				// finished.
				if( endGameDuration > 0 ) {
					
					endGameDuration -= Time.deltaTime;
					
						_guiTexture.texture = superlatives[ 5 ];
					
					if (endGameDuration <= 1) {
						// The last second left is the alpha, so the finish image fades out over it.
						_guiTextureColor.a = endGameDuration;
						_guiTexture.color = _guiTextureColor;
					}
					
					
					if (endGameDuration <= 0.0f) {
						
						if (TubeRaceApplication.instance != null) {
							TubeRaceApplication.instance.OnGameFinish();
						}
						
						state = TubeRaceGameState.END_GAME;
					}
				}
				
				break;
			case TubeRaceGameState.END_GAME:
				state = TubeRaceGameState.IDLE;
				break;
		}
	}
	
	public void		OnVehiclePositionSort() {
		
		// Each car's place is its 0-based index in the sorted `place` list.
		for (int vp = 0; vp < vehicle.place.Count; vp ++) {
			vehicle.place[ vp ].place = vp;
			
			if( hud != null ) {
				hud.SetPositionName( vp, vehicle.place[ vp ].name, vehicle.place[ vp ] == vehicle.player );
			}
		}
		
		if(hud != null) {
			hud.vehiclePosition = vehicle.player.place ;
		}
	}
	
	public void		OnCarWayPointHit ( TubeRacePod p_car, TrackWayPoint p_waypoint ) {
		
		if (p_car.lap < 0) p_car.lap = 0;
		
		// A hit on a waypoint that is neither the current one nor a direct successor means a
		// skipped section. It is only logged, and only for the player.
		if ( p_car.currentTrackPoint != p_waypoint && !p_car.currentTrackPoint.Contains(p_waypoint) ) {
			if (p_car == vehicle.player) Debug.Log("FAIL> " + p_waypoint);
		}
		
		p_car.currentTrackPoint = p_waypoint;
		
		switch( p_waypoint.type ) {
			case TrackWayPointType.DEFAULT :
				// Nothing
				break;
			case TrackWayPointType.CHECK_POINT :
				break;
			case TrackWayPointType.LAP :
				OnCarLap( p_car );
				break;
		}
	}
	/// <summary>
	/// Laps are counted only in the `RACE` state. Lap 0 (the first crossing, at the start) records
	/// no lap time. Every crossing resets the lap timer and sets `special` to 3.
	/// </summary>
	protected void	OnCarLap( TubeRacePod p_car ) {
			
		if (state != TubeRaceGameState.RACE) return;
		
		if (p_car.lap > 0) {
			p_car.lapTimeList.Add(p_car.lapTime);
		}
		
		p_car.lap++;
		p_car.special = 3;
		
		if (p_car == vehicle.player) {
			
			if (hud!=null) {
				
				hud.SetLapTime(p_car.lap, p_car.lapTime);
				
				string n = TubeRaceApplication.instance == null ? string.Empty : TubeRaceApplication.instance.trackName;
		
				hud.SetRaceStatus(n, vehicle.player.lap, maxLaps);
			}
			
			gameSound.Lap();
		}
		
		p_car.lapTime = 0;
	}
}
