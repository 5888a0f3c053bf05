/*
 * Shows the player's place and race time after a race, with buttons to retry, change car, leave,
 * register, log in, share or open the ranking. Setting mode picks which account buttons are
 * visible. Each click is routed by button name to an InterfaceEventType.SELECT dispatch carrying a
 * State value. The Facebook button also publishes the result through WebserviceController before
 * switching to the ranking mode.
 */
using com.branevia.ui.core;
using com.branevia.ui.component;
using UnityEngine;

/// <summary>
/// Post-race result screen; which account buttons show depends on mode, and choices go out as
/// InterfaceEventType.SELECT events.
/// </summary>
public class ScoreScreen:CScreen 
{

	public enum State
	{
		REPETIR,SELECT_CAR,SAIR,FACEBOOK,CADASTRO,LOGIN,RANKING
	}	

	protected ScoreScreenMode _mode;
	protected float _raceTime;
	/// <summary>
	/// Place given to SetPlace, kept so the Facebook case can publish it.
	/// </summary>
	protected int playerPosition;
	/// <summary>
	/// Set from outside and sent along with the published time.
	/// </summary>
	public string playerTrack;
	
	
	protected Shape _background;
	protected Shape _asphalt;
	
	protected CInteractive _repetirButton;
	protected CInteractive _selectButton;
	protected CInteractive _sairButton;
	
	protected CInteractive _cadastroButton;
	protected CInteractive _loginButton;
	protected CInteractive _facebookButton;
	protected CInteractive _rankingButton;
	
	protected TextField _placeField;
	protected TextField _timeField;
	
	public ScoreScreen() : base()
	{
		_asphalt = new Shape("ui.screen.main.background");
		_asphalt.mouseEnabled = false;
		
		_background = new Shape("ui.screen.score.background");
		_background.mouseEnabled = false;
		
		_repetirButton = new CInteractive();
		_repetirButton.name = "repetir";
		_repetirButton.style = "ui.screen.score.button_repetir";

		_selectButton = new CInteractive();
		_selectButton.name = "select";
		_selectButton.style = "ui.screen.score.button_trocar";

		_sairButton = new CInteractive();
		_sairButton.name = "sair";
		_sairButton.style = "ui.screen.score.button_sair";

		_cadastroButton = new CInteractive();
		_cadastroButton.name = "cadastro";
		_cadastroButton.style = "ui.screen.score.button_cadastro";

		_loginButton = new CInteractive();
		_loginButton.name = "login";
		_loginButton.style = "ui.screen.score.button_login";

		_facebookButton = new CInteractive();
		_facebookButton.name = "facebook";
		_facebookButton.style = "ui.screen.score.button_facebook";

		_rankingButton = new CInteractive();
		_rankingButton.name = "ranking";
		_rankingButton.style = "ui.screen.score.button_ranking";
		
		_placeField = new TextField("ui.screen.score.label_place");
		_timeField = new TextField("ui.screen.score.label_time");

		_timeField.sky = -1f;
		_placeField.sky = -1f;
		
		// Runs after both labels exist, so they start as 00:00:00 and 00/00.
		raceTime = 0;
		SetPlace(0,0);
		
		AddChild(_background);
		AddChild(_repetirButton);
		AddChild(_selectButton);
		AddChild(_sairButton);
		AddChild(_facebookButton);
		AddChild(_cadastroButton);
		AddChild(_loginButton);
		AddChild(_rankingButton);
		AddChild(_placeField);
		AddChild(_timeField);
		visible = false;
		
		// Set after the buttons are created because the mode setter changes their visibility;
		// NO_REGISTER shows register and login.
		mode = ScoreScreenMode.NO_REGISTER;
		
		AddListener (InterfaceEventType.MOUSE_CLICK, OnButtonClick);
	}

	public ScoreScreenMode mode {
		get {
			return _mode;
		}
		set {
			_mode = value;
			// Each handled mode shows only its own account buttons; an unmatched value stores the
			// mode but leaves visibility as it was.
			switch (value) 
			{
				case ScoreScreenMode.FACEBOOK_LOGIN:
					_rankingButton.visible = true;
					_cadastroButton.visible = false;
					_loginButton.visible = false;
					_facebookButton.visible = false;
				break;

				case ScoreScreenMode.NO_REGISTER:
					_rankingButton.visible = false;
					_cadastroButton.visible = true;
					_loginButton.visible = true;
					_facebookButton.visible = false;
				break;

				case ScoreScreenMode.SHARE:
					_rankingButton.visible = false;
					_cadastroButton.visible = false;
					_loginButton.visible = false;
					_facebookButton.visible = true;
				break;
			}
		}
	}
	
	public float raceTime {
		get {return _raceTime;}
		set{
			_raceTime = value;
			_timeField.text = formatTime(value);
		}
	}
	
	
	protected void OnButtonClick (BaseEvent p_event )
	{
		InterfaceEvent e = p_event as InterfaceEvent;
		switch(e.target.name)
		{
			case "repetir":
				Dispatch(InterfaceEventType.SELECT, State.REPETIR);
				break;
			case "select":
				Dispatch(InterfaceEventType.SELECT, State.SELECT_CAR);
				break;
			case "sair":
				Dispatch(InterfaceEventType.SELECT, State.SAIR);
				break;
			case "cadastro":
				//trocou o estado
				Dispatch(InterfaceEventType.SELECT, State.CADASTRO);
				break;
			case "login":
				//trocou o estado
				Dispatch(InterfaceEventType.SELECT, State.LOGIN);
				break;
			case "facebook":
				//posta o score  e mudar o estado
				WebserviceController.PublishTime(playerPosition,(int)(raceTime * 1000), playerTrack);
				mode = ScoreScreenMode.FACEBOOK_LOGIN;
				Dispatch(InterfaceEventType.SELECT, State.FACEBOOK);
				break;
			case "ranking":
				Dispatch(InterfaceEventType.SELECT, State.RANKING);
				break;
		}
	}
	public override void ScreenShow ()
	{
		base.ScreenShow ();
		visible = true;
	}
	public override void ScreenHide()
	{
		base.ScreenHide ();
		visible = false;
		ChangeComplete();
	}
	
	public void SetPlace(int p_place,int p_max)
	{
		playerPosition = p_place;
		// Both numbers are zero-padded, so place 3 of 12 shows 03/12.
		_placeField.text =digit(p_place) + "/" + digit(p_max); 
	}
	protected string formatTime(float p_time)
	{
		// Trace for 75.5 seconds: seg = 75 % 60 = 15, mil = (int)(60.5 * 100) % 100 = 50, min = 1,
		// giving 01:15:50, where the last part is hundredths.
		int seg = (int)p_time %60;
		int mil = ((int)((p_time - seg)*100))%100;
		int min = (int)(p_time/60);
		return digit(min) + ":" + digit(seg) + ":" + digit(mil);
	}
	protected string digit(int p_num)
	{
		// Pads values below 10 with one leading zero; larger values print as they are.
		return p_num<10 ? "0" + p_num : "" + p_num;
	}
	
}
