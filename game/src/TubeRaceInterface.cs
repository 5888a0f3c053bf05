/*
 * Builds the HUD, header, forms, modal and screen container, then drives the menu flow from their
 * SELECT events: MAIN to SELECT_CAR, SELECT_TRACK and HELP, with VOLTAR stepping back and the last
 * step dispatching GAME_START. Login and registration share one pattern: a handler is added to a
 * WebserviceController event and the request is sent; if the request method returns false, the
 * handler is removed and called at once with a success value. Otherwise the handler removes itself
 * when the event fires, so each subscription serves one reply. Screens live in _interface, which
 * OnStageResize scales from a 900 by 500 layout.
 */
using UnityEngine;
using com.branevia.ui;
using com.branevia.ui.core;
using com.branevia.ui.component;
using LitJson;

/// <summary>
/// Root view of the game UI. It builds every screen once, routes their SELECT events and
/// re-dispatches game-level actions as SELECT events carrying a State value.
/// </summary>
public class TubeRaceInterface : ContainerObject {
	
	public TubeRaceHUD hud;
	public TubeRaceScreenContainer screen;
	public RankingFormScreen rankingForm;
	public LoginFormScreen loginForm;
	public RankingScreen ranking;
	public TermScreen term;
	
	public Shape loading;
	
	public InterfaceHeader header;
	public CInteractive closeButton;
	public CToggle soundButton;
	public CToggle fullscreenButton;
	public ModalScreen modal;

	/// <summary>
	/// Holds every screen, form, modal and loading shape so they scale together on resize; the HUD
	/// and the close, sound and fullscreen buttons are direct children and are not scaled.
	/// </summary>
	protected ContainerObject _interface;
	public AudioSource music;
	
	public TubeRaceInterface()
	{
		ContainerObject.optimize = true;
		
		_interface = new ContainerObject();
		
		hud 			= new TubeRaceHUD();
		screen 			= new TubeRaceScreenContainer();
		rankingForm		= new RankingFormScreen();
		loginForm		= new LoginFormScreen();
		ranking			= new RankingScreen();
		term			= new TermScreen();
		header			= new InterfaceHeader();
		modal			= new ModalScreen();
		
		loading = new Shape("ui.misc.loading_screen");
		loading.visible = false;
		
		screen.Call(TubeRaceScreenId.MAIN);

		// Subscribing before the status check means a result raised during the check call still
		// reaches the handler, which then unsubscribes itself.
		WebserviceController.onUserLogin += OnStartFacebookLogin;
		
		WebserviceController.CheckFacebookLoginStatus();
		
		screen.main.AddListener(InterfaceEventType.SELECT, OnMainScreenSelect);
		screen.vehicle.AddListener(InterfaceEventType.SELECT, OnVehicleScreenSelect);
		screen.track.AddListener(InterfaceEventType.SELECT, OnTrackScreenSelect);
		screen.help.AddListener(InterfaceEventType.SELECT, OnHelpScreenSelect);
		screen.register.AddListener(InterfaceEventType.SELECT, OnRegisterFormSelect);
		screen.score.AddListener(InterfaceEventType.SELECT, OnScoreSelect);
		term.AddListener(InterfaceEventType.SELECT, OnTermSelect);
		rankingForm.AddListener(InterfaceEventType.SELECT, OnRankingFormSelect);
		loginForm.AddListener(InterfaceEventType.SELECT, OnLoginFormSelect);
		modal.AddListener(InterfaceEventType.SELECT, OnModalSelect);
		
		AddChild(hud);
		AddChild(_interface);
		
		_interface.AddChild(screen);
		_interface.AddChild(ranking);
		_interface.AddChild(header);
		_interface.AddChild(rankingForm);
		_interface.AddChild(loginForm);
		_interface.AddChild(term);
		
		closeButton 				= new CInteractive();
		closeButton.style			= "ui.header.button_close";
		closeButton.name			= "interface_close";
		closeButton.AddListener(InterfaceEventType.MOUSE_CLICK, OnButtonClick);
		closeButton.visible			= false;
		AddChild(closeButton);
		
		soundButton 				= new CToggle();
		soundButton.style			= "ui.header.button_sound";
		soundButton.name			= "interface_sound";
		soundButton.AddListener(InterfaceEventType.MOUSE_CLICK, OnButtonClick);
		AddChild(soundButton);
		
		fullscreenButton 			= new CToggle();
		fullscreenButton.style		= "ui.header.button_fullscreen";
		fullscreenButton.name		= "interface_fullscreen";
		fullscreenButton.AddListener(InterfaceEventType.MOUSE_CLICK, OnButtonClick);
		AddChild(fullscreenButton);
		
		fullscreenButton.visible 	= false;

		// GameObject.Find returns null when no scene object has this name, which makes
		// GetComponent throw, so the scene must contain it.
		music = GameObject.Find("ui.sfx.music").GetComponent<AudioSource>();
		
		_interface.AddChild(modal);
		_interface.AddChild(loading);

		stage.restrict = new KeyCode[]{KeyCode.Return, KeyCode.RightArrow, KeyCode.LeftArrow};
		
		stage.AddListener(InterfaceEventType.RESIZE, OnStageResize);
	}
	
	/// <summary>
	/// Runs when this object is added to a parent and tells the application the UI is ready, so the
	/// constructor's setup must be complete by then.
	/// </summary>
	protected override void OnAdded ()
	{
		TubeRaceApplication.instance.OnInterfaceReady();
	}
	
	/// <summary>
	/// Handles only the first login reply after startup. On success it refreshes the main screen
	/// and header, and when p_regulamento is false it opens the terms over a half-transparent
	/// backdrop with the main buttons hidden. A first-time Facebook user gets the ranking form
	/// instead; other failures change nothing.
	/// </summary>
	protected void OnStartFacebookLogin(bool p_succeed, bool p_fb_first, bool p_regulamento)
	{
		WebserviceController.onUserLogin -= OnStartFacebookLogin;
		
		if(p_succeed)
		{
			screen.main.RefreshUserState();
			header.Update(WebserviceController._name, WebserviceController.currentPosition);
			
			if(!p_regulamento)
			{
				term.visible = true;
				term.background.alpha = 0.5f;
				screen.main.buttonContainer.alpha = 0f;
			}
			
		}
		else if(p_fb_first)
		{
			screen.register.visible = false;
			rankingForm.visible = true;
			loginForm.visible = false;
			
			if(screen.score.visible)
			{
				ranking.UpdateRanking();
				ranking.visible = true;
			}
			
			screen.Call(TubeRaceScreenId.MAIN);
		}
	}
	
	protected void OnModalSelect(BaseEvent p_event)
	{
		int id = modal.id;
		
	}

	protected void OnRegisterFormSelect(BaseEvent p_event)
	{
		// args must be an object[] whose first item is the sending screen's State; any other shape
		// makes the cast throw. Every select handler here reads its event this way.
		RegisterFormScreen.State state = (RegisterFormScreen.State)((object[])p_event.args)[0];
		
		switch(state)
		{
			case RegisterFormScreen.State.OK:
			{

				WebserviceController.onUserRegistered += OnUserRegistered;

				if(!WebserviceController.RegisterUser(screen.register.username, screen.register.nickname, screen.register.email, screen.register.password, screen.register.isMale ? UserGender.MALE : UserGender.FEMALE, screen.register.state, screen.register.city, screen.register.acceptBrandNews, screen.register.acceptGameNews))
				{
					WebserviceController.onUserRegistered -= OnUserRegistered;
					// When RegisterUser returns false, the success branch runs directly: the forms
					// close, the success modal shows and the flow returns to MAIN.
					OnUserRegistered(true);
					break;
				}
				

				break;
			}
			
			case RegisterFormScreen.State.LOGIN_FACEBOOK:
			{
				WebserviceController.onUserLogin += OnUserLogin;

				if(!WebserviceController.FacebookLogin())
				{
					WebserviceController.onUserLogin -= OnUserLogin;
					// The arguments mean success, not a first-time Facebook user, and
					// p_regulamento true, so no terms screen follows.
					OnUserLogin(true, false, true);
				}
				
				break;
			}
			
			case RegisterFormScreen.State.TERM:
				
				term.visible = true;
				// 0.8 is the backdrop over an open form; the main-screen paths use 0.5 and also
				// fade the main buttons to 0.
				term.background.alpha = 0.8f;
				
				break;
		}
	}
	
	protected void OnTermSelect(BaseEvent p_event)
	{
		TermScreen.State state = (TermScreen.State)((object[])p_event.args)[0];
		
		switch(state)
		{
			case TermScreen.State.CLOSE:
				
				// Reverses PROMO and the terms shown after login: the logo reappears and the main
				// buttons return from alpha 0 to 1.
				screen.main.logo.visible = true;
				screen.main.buttonContainer.alpha = 1f;
				
				break;
		}
	}
	
	protected void OnRankingFormSelect(BaseEvent p_event)
	{
		RankingFormScreen.State state = (RankingFormScreen.State)(((object[])p_event.args)[0]);
		
		switch(state)
		{
			case RankingFormScreen.State.OK:
			{
				WebserviceController.onUserRegistered += OnUserRegistered;
				
				if(!WebserviceController.RegisterFacebookUser(rankingForm.pilotName, rankingForm.email, rankingForm.acceptBrandNews, rankingForm.acceptGameNews))
				{
					WebserviceController.onUserRegistered -= OnUserRegistered;
					OnUserRegistered(true);
					break;
				}
				
				break;
			}
			
			case RankingFormScreen.State.TERM:
				
				term.visible = true;
				term.background.alpha = 0.8f;
				
				break;
		}
	}
	
	/// <summary>
	/// Removes itself from the event and closes all three forms whatever the result, so a failed
	/// request also leaves the user on the screen underneath with an error modal.
	/// </summary>
	private void OnUserRegistered(bool p_result)
	{
		WebserviceController.onUserRegistered -= OnUserRegistered;
		rankingForm.visible = false;
		loginForm.visible = false;
		screen.register.visible = false;
		
		if(!p_result)
		{
			modal.Call(0, "Falha na Operação!");	
		}
		else
		{
			// The ranking is refreshed and shown only when the score screen is visible, so a
			// registration started after a race ends on the updated list.
			if(screen.score.visible)
			{
				ranking.UpdateRanking();
				ranking.visible = true;
			}
			
			modal.Call ( 0, "Cadastro realizado com sucesso!" );
			header.Update(WebserviceController._name, WebserviceController.currentPosition);
			screen.Call(TubeRaceScreenId.MAIN);
		}
	}
	
	protected void OnScoreSelect(BaseEvent p_event)
	{
		ScoreScreen.State state = (ScoreScreen.State)((object[])p_event.args)[0];
		
		switch(state)
		{
			case ScoreScreen.State.REPETIR:

				// The current screen is hidden before GAME_START goes out, so listeners start the
				// race with the score screen already gone.
				screen.current.ScreenHide();
				Dispatch(InterfaceEventType.SELECT, State.GAME_START);
				
				break;
				
			case ScoreScreen.State.SELECT_CAR:
				
				screen.Call(TubeRaceScreenId.SELECT_CAR);
				
				break;
				
			case ScoreScreen.State.SAIR:
				
				screen.Call(TubeRaceScreenId.MAIN);
				
				break;
				
			case ScoreScreen.State.FACEBOOK:
				
				
				
				break;
				
			case ScoreScreen.State.RANKING:
				
				ranking.UpdateRanking();
				ranking.visible = true;
				
				break;
				
			case ScoreScreen.State.CADASTRO:
				screen.register.visible = true;
				break;
				
			case ScoreScreen.State.LOGIN:
				loginForm.visible = true;
				break;
		}
	}
	
	protected void OnLoginFormSelect(BaseEvent p_event)
	{
		LoginFormScreen.State state = (LoginFormScreen.State)((object[])p_event.args)[0];
		
		switch(state)
		{
			case LoginFormScreen.State.OK:
			{
				
				WebserviceController.onUserLogin += OnUserLogin;
				
				if(!WebserviceController.Login(loginForm.email, loginForm.password))
				{
					WebserviceController.onUserLogin -= OnUserLogin;
					OnUserLogin(true, false, true);
				}
				
				break;
				
			}
			
			case LoginFormScreen.State.LOGIN_FACEBOOK:
			{
				
				WebserviceController.onUserLogin += OnUserLogin;
				
				if(!WebserviceController.FacebookLogin())
				{
					WebserviceController.onUserLogin -= OnUserLogin;
					OnUserLogin(true, false, true);
				}

				
				
				break;
			}
		}
	}
	
	private void OnUserLogin(bool p_succeed, bool p_fbFirstTime, bool p_regulamento)
	{		
		WebserviceController.onUserLogin -= OnUserLogin;
		// The header is hidden first; only the success branch calls Update to show it again, so a
		// first-time Facebook login or a failed login leaves it hidden.
		header.Clear();
		
		if(p_succeed)
		{	
			screen.register.visible 	= false;
			rankingForm.visible 		= false;
			loginForm.visible			= false;
			
			header.Update(WebserviceController._name, WebserviceController.currentPosition);
			modal.Call(0, "Login realizado\ncom sucesso!");
			
			if(screen.score.visible)
			{
				ranking.UpdateRanking();
				ranking.visible = true;
			}
			
			screen.Call(TubeRaceScreenId.MAIN);
			
			// As at startup, p_regulamento false opens the terms on top of the fresh MAIN screen
			// and fades its buttons out.
			if(!p_regulamento)
			{
				term.visible = true;
				term.background.alpha = 0.5f;
				screen.main.buttonContainer.alpha = 0f;
			}
		}
		else if( p_fbFirstTime )
		{
			// First-time Facebook users get the ranking form to finish their profile, returning to
			// MAIN underneath it.
			screen.register.visible 	= false;
			rankingForm.visible 		= true;
			loginForm.visible			= false;
			
			if(screen.score.visible)
			{
				ranking.UpdateRanking();
				ranking.visible = true;
			}
			
			screen.Call(TubeRaceScreenId.MAIN);
		}
		else
		{
			// Any other failure reopens the email login form with an error modal, keeping the user
			// on the screen they were on.
			screen.register.visible 	= false;
			loginForm.visible			= true;
			rankingForm.visible			= false;
			
			modal.Call(0, "Email ou senha invalidos!");
		}
	}
	
	protected void OnMainScreenSelect(BaseEvent p_event)
	{
		MainScreen.State state = (MainScreen.State)((object[])p_event.args)[0];
		
		switch(state)
		{
			case MainScreen.State.JOGAR:
				
				screen.Call(TubeRaceScreenId.SELECT_CAR);
				
				break;
			
			case MainScreen.State.LOGIN:
				
				loginForm.visible = true;
				
				break;
				
			case MainScreen.State.LOGIN_FACEBOOK:
				
				// Same subscribe, request and fallback pattern as the forms, with a false return
				// treated as a successful login.
				WebserviceController.onUserLogin += OnUserLogin;
				
				if(!WebserviceController.FacebookLogin())
				{
					WebserviceController.onUserLogin -= OnUserLogin;
					OnUserLogin(true, false, true);
				}
				
				break;
				
			case MainScreen.State.CADASTRO:
				
				screen.register.visible = true;
				
				break;
				
			case MainScreen.State.RANKING:
				ranking.UpdateRanking();
				ranking.visible = true;
			
				break;
				
			case MainScreen.State.PROMO:
				
				// Opens the terms from the main screen, hiding the logo and buttons until
				// TermScreen's CLOSE brings them back.
				term.visible = true;
				screen.main.logo.visible = false;
				screen.main.buttonContainer.alpha = 0f;
				term.background.alpha = 0.5f;
				
				break;
		}
	}
	
	protected void OnVehicleScreenSelect(BaseEvent p_event)
	{
		VehicleSelectScreen.State state = (VehicleSelectScreen.State)((object[])p_event.args)[0];
		
		switch(state)
		{
			case VehicleSelectScreen.State.OK:
				
				// The model is stored on the application before moving on, so it is already set
				// when GAME_START is dispatched after HELP.
				TubeRaceApplication.instance.podModel = screen.vehicle.model;
				screen.Call(TubeRaceScreenId.SELECT_TRACK);
				
			break;

			case VehicleSelectScreen.State.CHANGE_CAR:

				// Forwards the event's second args item as the payload, so CHANGE_CAR events must
				// carry at least two items.
				Dispatch(InterfaceEventType.SELECT, State.SELECT_CAR, ((object[])p_event.args)[1]);
				break;

			case VehicleSelectScreen.State.VOLTAR:
				
				screen.Call(TubeRaceScreenId.MAIN);
				
				break;
		}
	}
	
	protected void OnTrackScreenSelect(BaseEvent p_event)
	{
		TrackSelectScreen.State state = (TrackSelectScreen.State)((object[])p_event.args)[0];
		
		switch(state)
		{
			case TrackSelectScreen.State.OK:
				
				screen.Call(TubeRaceScreenId.HELP);
				
				break;
				
			case TrackSelectScreen.State.VOLTAR:
				
				screen.Call(TubeRaceScreenId.SELECT_CAR);
				
				break;	
		}
	}

	protected void OnHelpScreenSelect(BaseEvent p_event)
	{
		HelpScreen.State state = (HelpScreen.State)((object[])p_event.args)[0];
		
		switch(state)
		{
			case HelpScreen.State.OK:
			{
				screen.current.ScreenHide();
				Dispatch(InterfaceEventType.SELECT, State.GAME_START);

			break;
			}

			case HelpScreen.State.VOLTAR:
				
				screen.Call(TubeRaceScreenId.SELECT_TRACK);
				
			break;	
		}
	}
	
	protected void OnButtonClick(BaseEvent p_event)
	{	
		InterfaceEvent evt = p_event as InterfaceEvent;
		
		// Buttons are told apart by the names set in the constructor.
		switch(evt.target.name)
		{
		case "interface_close":
			
			Dispatch(InterfaceEventType.SELECT, State.GAME_CLOSE);
			break;
			
		case "interface_fullscreen":
			
			// The toggle flips first and its new value is the fullscreen flag, applied at the
			// current display resolution.
			fullscreenButton.toggle = !fullscreenButton.toggle;
			
			Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, fullscreenButton.toggle);
			
			break;
			
		case "interface_sound":
			
			// Volume is set from the toggle before it flips: with toggle true the volume becomes 1
			// and the toggle turns false; the next click sets 0 and turns it true.
			AudioListener.volume = soundButton.toggle ? 1f : 0f;
			soundButton.toggle = !soundButton.toggle;
			
			break;
		}
	}
	
	protected void OnStageResize(BaseEvent p_event)
	{
		// Scales against a 900 by 500 layout: a 1800 by 1000 stage gives sx = 2 and sy = 2; a 900
		// by 1000 stage gives sx = 1 and sy = 2, stretching it.
		_interface.sx = stage.width/900f;
		_interface.sy = stage.height/500f;
		
		hud.width = stage.width;
		hud.height = stage.height;
		
		// The HUD and this root take the raw stage size, since only _interface is scaled.
		width = stage.width;
		height = stage.height;
	}
	
	/// <summary>
	/// Payload of the SELECT events this object dispatches to its own listeners.
	/// </summary>
	public enum State
	{
		GAME_START,
		SELECT_CAR,
		SELECT_TRACK,
		PREV_CAR,
		NEXT_CAR,
		GAME_CLOSE
	}
}
