/*
 * Runs the front end around a race as a single instance that survives level loads. It subscribes
 * to the interface's selection and stage mouse events, animates the pod selection display every
 * frame, loads level 1 when a race starts and restores the menu afterwards. Awake sets the static
 * instance and, through OnInterfaceReady, the gui reference that Update, OnGameReady and
 * RevertToGUI check before use. OnGameFinish returns to the menu, fills the score screen from the
 * game's data and destroys the game object only after that.
 */
using System.Collections.Generic;
using UnityEngine;

public class TubeRaceApplication : MonoBehaviour
{
	public static int GROUND_LAYER = 8;
	public static int WALL_LAYER = 9;
	public static int BODY_LAYER = 10;
	public static int HULL_LAYER = 11;
	public static int PATH_LAYER = 12;
	public static int TURBO_LAYER = 13;
	
	/// <summary>
	/// Each property turns a layer index into a LayerMask bit. For example, GROUND_LAYER 8 gives 1
	/// &lt;&lt; 8 = 256.
	/// </summary>
	public static LayerMask GROUND_LAYER_BIT { get { return 1 << GROUND_LAYER; } }
	public static LayerMask WALL_LAYER_BIT { get { return 1 << WALL_LAYER; } }
	public static LayerMask BODY_LAYER_BIT { get { return 1 << BODY_LAYER; } }
	public static LayerMask HULL_LAYER_BIT { get { return 1 << HULL_LAYER; } }
	public static LayerMask PATH_LAYER_BIT { get { return 1 << PATH_LAYER; } }
	public static LayerMask TURBO_LAYER_BIT { get { return 1 << TURBO_LAYER; } }

	public string trackName;
	
	public string playerName
	{
		get
		{
			// A null or empty pilot name falls back to "Player".
			return string.IsNullOrEmpty(WebserviceController.pilotName) ? "Player" : WebserviceController.pilotName;
		}
	}
	
	public TubeRaceGameController game { get { return TubeRaceGameController.instance; } }
	
	
	
	public static TubeRaceApplication instance;
	
	public TubeRacePodModel podModel;
	
	public TubeRaceInterface gui;
	
	public GameObject cameraContainer;
	
	public GameObject carSelect;
	public GameObject tubejet;
	public GameObject tubeoss;
	public GameObject zomax;
	
	protected float currentAngle;
	protected float nextAngle;
	
	public GameObject animation_camera;
	public GameObject animation_stage;
	
	protected void Awake()
	{
		name = "@TubeRaceApplication";
		
		trackName = "SAO PAULO";
		
		instance = this;
		
		// Runs before the DontDestroyOnLoad calls. If no interface exists yet, gui stays null and
		// the guarded methods do nothing.
		OnInterfaceReady();
		
		// These objects are kept alive through Application.LoadLevel(1), so the menu objects still
		// exist when level 0 is loaded again.
		DontDestroyOnLoad(this);
		DontDestroyOnLoad(carSelect);
		DontDestroyOnLoad(trackSelect);
		DontDestroyOnLoad(animation_camera);
		DontDestroyOnLoad(animation_stage);
	}
	
	public void OnInterfaceReady()
	{
		if (InterfaceBehaviour.instance == null)
			return;
			
		gui = InterfaceBehaviour.instance.application as TubeRaceInterface;
		
		gui.AddListener(InterfaceEventType.SELECT, OnInterfaceSelection);
		gui.stage.AddListener(InterfaceEventType.MOUSE_OVER, OnStageMouse);
		gui.stage.AddListener(InterfaceEventType.MOUSE_CLICK, OnStageMouse);
	}
	
	protected void OnStageMouse(BaseEvent p_event)
	{
		var evt = p_event as InterfaceEvent;

		// Only interactive components play sounds. Hover uses PlayOneShot, so rapid hovers can
		// overlap, while a click uses Play, which restarts the single click clip.
		if (evt.target is com.branevia.ui.component.CInteractive)
		{
			switch (evt.type)
			{
				case InterfaceEventType.MOUSE_OVER:
				{					
					AudioSource source = GameObject.Find("ui.sfx.over").GetComponent<AudioSource>();
					
					source.PlayOneShot(source.clip);
				}
				break;
				
				case InterfaceEventType.MOUSE_CLICK:
				{					
					AudioSource source = GameObject.Find("ui.sfx.click").GetComponent<AudioSource>();
					
					source.Play();
				}
				break;
			}
		}
	}
		
	protected void OnInterfaceSelection(BaseEvent p_event)
	{
		// The interface passes the selected state as the first element of an object array, holding
		// an int that is cast to TubeRaceInterface.State.
		var evt = ((object[])p_event.args)[0];
		
		switch((TubeRaceInterface.State)(int)evt)
		{
			case TubeRaceInterface.State.GAME_START:
				// Shows the loading screen, stops the menu music and deactivates the selection
				// scene before loading the race level. OnLevelWasLoaded(0) reactivates carSelect
				// when the menu level returns.
				gui.loading.visible = true;
				gui.music.Stop();
				carSelect.SetActiveRecursively(false);
				animation_camera.SetActiveRecursively(false);
				Application.LoadLevel(1);
			break;
			
			case TubeRaceInterface.State.GAME_CLOSE:
				// Closes the running game, restores the menu interface and returns to the main
				// screen.
				game.Close();
				RevertToGUI();
				gui.screen.Call(TubeRaceScreenId.MAIN);
			break;
			
			case TubeRaceInterface.State.SELECT_CAR:
				// Puts the chosen pod at a fixed start offset. Update then slides it from there
				// toward its display spot.
				podModel = gui.screen.vehicle.model;
				switch (podModel)
				{
					case TubeRacePodModel.TUBE_JET:
						tubejet.transform.localPosition = new Vector3(1.28f,-0.015f,-1.38f);
					break;
					case TubeRacePodModel.TUBE_OSS:
						tubeoss.transform.localPosition = new Vector3(1.28f,-0.015f,-1.38f);
					break;
					case TubeRacePodModel.ZOMAX:
						zomax.transform.localPosition = new Vector3(1.28f,-0.015f,-1.38f);
					break;
				}
			break;
			case TubeRaceInterface.State.PREV_CAR:
				
			break;
			
			case TubeRaceInterface.State.NEXT_CAR:
				
			break;
		}
	}
	
	protected void Update()
	{	
		// Any missing reference skips the whole frame, including the case where no interface was
		// found in Awake.
		if (cameraContainer == null)
			return;
		
		if (gui == null)
			return;
		
		if (gui.screen == null)
			return;
		
		
		if (gui.screen.vehicle.visible)
		{
			var carcenter = cameraContainer.transform.parent;
			var carplatform = carcenter.Find("car.platform");
			
			// t oscillates between 0 and 1. At Time.time = 0, sin is 0, so t = 0.5.
			var t = ((Mathf.Sin(Time.time * 10.0f / 3.14156f) + 1.0f) * 0.5f);
			
			var maxred = 1.0f;
			var maxblue = 1.0f;
			var maxgreen = 1.0f;
			
			var dir = Quaternion.identity;
			var pos = Vector3.zero;
			
			// Eases currentAngle toward nextAngle by a frame-rate-scaled fraction of the remaining
			// gap. At 60 fps that fraction is about 4/60 ≈ 0.067.
			currentAngle = Mathf.Lerp(currentAngle, nextAngle, Time.deltaTime * 4.0f);
			
			dir = Quaternion.AngleAxis(currentAngle, Vector3.up);
			
			// The selected pod slides forward at rate 4 and the other two return at rate 6. The
			// selected pod's colour factor stays 1 while the others drop to 0.2, so only the
			// selected pod pulses over its full emission range; the others reach at most 20% of
			// theirs.
			switch (podModel)
			{
				case TubeRacePodModel.TUBE_JET:
					tubejet.transform.localPosition = Vector3.Lerp(tubejet.transform.localPosition,new Vector3(-0.07f,-0.015f,-1.07f),Time.deltaTime * 4.0f);
					tubeoss.transform.localPosition = Vector3.Lerp(tubeoss.transform.localPosition,new Vector3(-1.04f, 0.015f,-0.84f),Time.deltaTime * 6.0f);
					zomax.transform.localPosition = Vector3.Lerp(zomax.transform.localPosition,new Vector3(-1.04f, 0.015f,-0.84f),Time.deltaTime * 6.0f);
				
					maxblue *= 0.2f;
					maxgreen *= 0.2f;
					
				break;
				
				case TubeRacePodModel.TUBE_OSS:
					tubeoss.transform.localPosition = Vector3.Lerp(tubeoss.transform.localPosition,new Vector3(-0.075f, 0.004f,-1.08f),Time.deltaTime * 4.0f);
					tubejet.transform.localPosition = Vector3.Lerp(tubejet.transform.localPosition,new Vector3(-1.04f, 0.015f,-0.84f),Time.deltaTime * 6.0f);
					zomax.transform.localPosition = Vector3.Lerp(zomax.transform.localPosition,new Vector3(-1.04f, 0.015f,-0.84f),Time.deltaTime * 6.0f);
				
					maxred *= 0.2f;
					maxgreen *= 0.2f;
				break;
				
				case TubeRacePodModel.ZOMAX:
					zomax.transform.localPosition = Vector3.Lerp(zomax.transform.localPosition,new Vector3(-0.017f,-0.004f,-1.09f),Time.deltaTime * 4.0f);
					tubeoss.transform.localPosition = Vector3.Lerp(tubeoss.transform.localPosition,new Vector3(-1.04f, 0.015f,-0.84f),Time.deltaTime * 6.0f);
					tubejet.transform.localPosition = Vector3.Lerp(tubejet.transform.localPosition,new Vector3(-1.04f, 0.015f,-0.84f),Time.deltaTime * 6.0f);
				
					maxred *= 0.2f;
					maxblue *= 0.2f;
				break;
			}
			
			// sharedMaterials edits the material assets themselves, so the change applies to every
			// renderer that uses them.
			Material[] prop = tubejet.GetComponentInChildren<MeshRenderer>().sharedMaterials;
					
			foreach (Material mat in prop)
			{
				if (mat != null)
				{
					if (mat.name.IndexOf("tubejet_col") >= 0)
					{
						mat.SetColor("_Emission",Color.Lerp(new Color(0.2f,0f,0f,1),new Color(0.6f,0f,0f,1),t * maxred));
					}
				}
			}
	
			
			Material[] prop2 = tubeoss.GetComponentInChildren<MeshRenderer>().sharedMaterials;
					
			foreach (Material mat in prop2)
			{
				if (mat != null)
				{
					if (mat.name.IndexOf("tubeoss_col") >= 0)
					{
						mat.SetColor("_Emission",Color.Lerp(new Color(0f,0f,0.2f,1.0f),new Color(0f,0f,0.08f,1.0f),t * maxblue));
					}
				}
			}
			
			
			// Takes the second MeshRenderer, so zomax needs at least two. Its materials property
			// returns per-renderer instances instead of the shared assets.
			Material[] prop3 = zomax.GetComponentsInChildren<MeshRenderer>()[1].materials;
					
			foreach (Material mat in prop3)
			{
				if (mat != null)
				{
					if (mat.name.IndexOf("zomax_col") >= 0)
					{
						mat.SetColor("_Emission",Color.Lerp(new Color(0f,0.2f,0f,1.0f),new Color(0f,0.5f,0f,1.0f),t * maxgreen));
					}
				}
			}
		
		}
	
			
		
	}
	
	
	
	public void OnGameReady()
	{
		if (gui == null)
			return;
			
		// Swaps the loading screen for the race HUD and switches to full screen at the current
		// screen resolution, keeping the fullscreen toggle in step.
		gui.loading.visible = false;
		gui.hud.visible = true;
		gui.fullscreenButton.visible = true;
		Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
		gui.fullscreenButton.toggle = true;
		gui.closeButton.visible = true;
	}
	
	
	
	protected void RevertToGUI()
	{
		if (gui == null)
			return;
			
		gui.fullscreenButton.visible = false;
		
		// Leaves full screen only when it is active, and clears the toggle to match.
		if (Screen.fullScreen)
		{
			Screen.fullScreen = false;
			gui.fullscreenButton.toggle = false;
		}
		
		gui.closeButton.visible = false;
		
		gui.hud.visible = false;
		
		// Reactivates the animation camera that GAME_START turned off.
		animation_camera.SetActiveRecursively(true);
		

		
		gui.music.Play();
	}
	
	
	
	public TrackSelectBehaviour trackSelect;
			
	public List<AudioClip> audio;
	
	protected void SetupScore()
	{
		gui.screen.Call(TubeRaceScreenId.SCORE);
		
		if (WebserviceController.userState == UserState.LoggedNormal)
			gui.screen.score.mode = ScoreScreenMode.FACEBOOK_LOGIN;
		else if (WebserviceController.userState == UserState.LoggedFacebook)
			gui.screen.score.mode = ScoreScreenMode.SHARE;
		else
			gui.screen.score.mode = ScoreScreenMode.NO_REGISTER;
		
		// Finds the best lap by scanning lapTimeList for its smallest entry.
		var time = game.vehicle.player.lapTimeList[0]; 
		for (var i = 0; i < game.vehicle.player.lapTimeList.Count; i++) 
		{
			if (game.vehicle.player.lapTimeList[i] < time) 
			{
				time = game.vehicle.player.lapTimeList[i];
			}
		}
		
		// Times are sent in whole milliseconds, so a race time of 83.456 s becomes 83456.
		WebserviceController.RegisterUserTime((int)(game.raceTime * 1000), (int)(time * 1000), "saopaulo");
		
		// place is zero-based, so place 0 is shown as first of the car count.
		gui.screen.score.SetPlace(game.vehicle.player.place + 1, game.vehicle.car.Count);
		gui.screen.score.raceTime = game.raceTime;
		gui.screen.score.playerTrack = "saopaulo";
		
		
	}
	
	
	public void OnGameFinish()
	{
		// The game object is destroyed only after SetupScore, because SetupScore reads lap times,
		// race time and place from it.
		RevertToGUI();
		SetupScore();
		DestroyImmediate(game.gameObject);
	}
	
	private void OnLevelWasLoaded(int level)
	{
		// Level 0 is the menu. The car selection, kept alive but deactivated for the race, is
		// turned back on here.
		if (level == 0)
		{
			carSelect.SetActiveRecursively(true);
		}
	}
}
