/*
 * Builds a registration overlay from a dimmed backdrop, form art, eight text inputs, toggles with
 * labels and buttons, and starts it hidden. One click listener on the container routes each
 * child's click by the child's name. Toggles are flipped locally. OK, the Facebook button and the
 * terms text are reported by dispatching InterfaceEventType.SELECT with a State value. The
 * read-only properties expose the field texts and toggle states to whoever handles OK. OK is
 * enabled only while the terms toggle is on, a rule applied at construction, on each terms click
 * and in LoadComplete.
 */
using com.branevia.ui.core;
using com.branevia.ui.component;
using UnityEngine;
using Sprite = com.branevia.ui.core.Sprite;

/// <summary>
/// Sign-up overlay, hidden until shown; it reports choices by dispatching InterfaceEventType.SELECT with a State
/// value and leaves validation and submission to the listener.
/// </summary>
public class RegisterFormScreen:ContainerObject  
{
	/// <summary>
	/// Values sent with SELECT: OK for the submit button, LOGIN_FACEBOOK for the Facebook button
	/// and TERM for a click on the terms text.
	/// </summary>
	public enum State
	{
		OK,LOGIN_FACEBOOK,TERM
	}


	protected Shape _background;
	protected Sprite _form;

	protected TextField _nameField;
	protected TextField _nickField;
	protected TextField _mailField;
	protected TextField _mailconfirmField;
	protected TextField _passField;
	protected TextField _passconfirmField;
	protected TextField _stateField;
	protected TextField _cityField;
	
	protected CInteractive _okButton;
	protected CInteractive _fbButton;
	protected CToggle _maleRadio;
	protected CToggle _femaleRadio;
	protected CToggle _termRadio;
	protected CToggle _acceptGameNewsRadio;
	protected CToggle _acceptBrandNewsRadio;
	protected TextField _acceptGameNewsLabel;
	protected TextField _acceptBrandNewsLabel;
	protected CInteractive _voltarButton;
	protected TextField _termLabel;
	protected Shape _underline;

	public RegisterFormScreen() : base()
	{
		_background = new Shape("ui.gizmo.pixel");
		// Mouse input is off on the backdrop and the form art so they are not click targets.
		this._background.mouseEnabled = false;
		_background.color = Color.black;
		_background.alpha = 0.85f;

		// A one-pixel shape stretched to a fixed 900 by 500 and drawn black at 85% opacity.
		_background.width = 900;
		_background.height = 500;

		
		_form = new Sprite("ui.screen.register_form.form_background");
		_form.name = "form_background";
		_form.mouseEnabled = false;

		_okButton = new CInteractive();
		_okButton.name = "ok";
		_okButton.style = "ui.component.button_ok";
		_okButton.x = 693;
		_okButton.y = 385;
		
		
		_fbButton = new CInteractive();
		_fbButton.name = "fb";
		_fbButton.style = "ui.component.button_fb";
		_fbButton.x = 626;
		_fbButton.y = 90;
		
		_maleRadio = new CToggle();
		_maleRadio.name = "male";
		_maleRadio.style = "ui.component.toggle_radio";
		// Radio x positions are offsets from the form's x, so female sits left of male (+340
		// against +460).
		_maleRadio.x = _form.x + 460;
		// Male starts on and female does not, so one gender is selected from the start; the click
		// cases and isMale keep the two opposite.
		_maleRadio.toggle = true;
		
		_femaleRadio = new CToggle();
		_femaleRadio.name = "female";
		_femaleRadio.style = "ui.component.toggle_radio";
		_femaleRadio.x = _form.x + 340;

		_termRadio = new CToggle();
		_termRadio.name = "term";
		_termRadio.style = "ui.component.toggle_radio";
		_termRadio.x = _form.x + 465;
		_termRadio.y = 410;
		_termRadio.visible = true;


		_termLabel = new TextField();
		_termLabel.text = "Li e aceito os termos do site";
		_termLabel.font = "title";
		_termLabel.size = 12;
		_termLabel.textColor = Color.white;
		_termLabel.x = _termRadio.x + 37;
		_termLabel.y = _termRadio.y + 19;
		_termLabel.name = "term_text";
		_termLabel.visible = true;
	
		_underline = new Shape("ui.gizmo.pixel");
		_underline.height=1;
		// The underline is sized from the label's measured text, so it must come after the label's
		// text, font and size are set; adding textHeight to y puts it just below the text.
		_underline.width = _termLabel.textWidth;
		_underline.x = _termLabel.x;
		_underline.y = _termLabel.y + _termLabel.textHeight;
		_underline.color = Color.white;
		
		_acceptGameNewsRadio = new CToggle();
		_acceptGameNewsRadio.name = "game_news";
		_acceptGameNewsRadio.style = "ui.component.toggle_radio";
		_acceptGameNewsRadio.x = _form.x + 32;
		_acceptGameNewsRadio.y = 410;
		_acceptGameNewsRadio.visible = true;
		// Both news opt-ins start on, while the terms toggle is not set here.
		_acceptGameNewsRadio.toggle = true;
		
		_acceptGameNewsLabel = new TextField();
		_acceptGameNewsLabel.text = "Aceito receber notícias sobre o jogo.";
		_acceptGameNewsLabel.font = "title";
		_acceptGameNewsLabel.size = 12;
		_acceptGameNewsLabel.textColor = Color.white;
		_acceptGameNewsLabel.x = _acceptGameNewsRadio.x + 40;
		_acceptGameNewsLabel.y = _acceptGameNewsRadio.y + 19;
		_acceptGameNewsLabel.name = "game_news_text";
		_acceptGameNewsLabel.visible = true;


		_acceptBrandNewsRadio = new CToggle();
		_acceptBrandNewsRadio.name = "brand_news";
		_acceptBrandNewsRadio.style = "ui.component.toggle_radio";
		_acceptBrandNewsRadio.x = _form.x + 247;
		_acceptBrandNewsRadio.y = 410;
		_acceptBrandNewsRadio.visible = true;
		_acceptBrandNewsRadio.toggle = true;
		
		_acceptBrandNewsLabel = new TextField();
		_acceptBrandNewsLabel.text = "Aceito receber notícias sobre a marca.";
		_acceptBrandNewsLabel.font = "title";
		_acceptBrandNewsLabel.size = 12;
		_acceptBrandNewsLabel.textColor = Color.white;
		_acceptBrandNewsLabel.x = _acceptBrandNewsRadio.x + 40;
		_acceptBrandNewsLabel.y = _acceptBrandNewsRadio.y + 19;
		// No click case matches this name, so a click on the label does nothing.
		_acceptBrandNewsLabel.name = "brand_news_text";
		_acceptBrandNewsLabel.visible = true;



		// Same gate as the terms click case and LoadComplete: OK is dimmed to half alpha and
		// unclickable unless the terms toggle is on.
		_okButton.alpha = _termRadio.toggle ? 1 : 0.5f;
		_okButton.mouseEnabled = _termRadio.toggle;
		// The chained assignment puts both gender radios on one row, 136 below the form's y.
		_maleRadio.y = _femaleRadio.y = _form.y + 136;
		
		
		_voltarButton = new CInteractive();
		_voltarButton.name = "voltar";
		_voltarButton.style = "ui.component.button_voltar";
		
		// Children go in background first; CreateInputField adds the eight inputs before the back
		// button.
		AddChild(_background);
		AddChild(_form);
		AddChild(_okButton);
		AddChild(_fbButton);
		AddChild(_maleRadio);
		AddChild(_femaleRadio);
		AddChild(_termRadio);
		AddChild(_termLabel);
		AddChild(_underline);
		AddChild(_acceptGameNewsRadio);
		AddChild(_acceptGameNewsLabel);
		AddChild(_acceptBrandNewsRadio);
		AddChild(_acceptBrandNewsLabel);
		CreateInputField ();
		AddChild(_voltarButton);
		
		// Starts hidden; a caller sets visible to show it, and the back button hides it again.
		visible = false;
		// A single listener on the container handles clicks from every child and tells them apart
		// by name.
		AddListener(InterfaceEventType.MOUSE_CLICK, OnButtonClick);
	}

	
	//----------- GETTERS --------//

	public string username {
		// These return the live text of the fields built in CreateInputField, so they rely on the
		// constructor having run it; no trimming or checking happens here.
		get {
			return _nameField.text;
		}
	}
	public string nickname {
		get {
			return _nickField.text;
		}
	}
	public string email {
		get {
			return _mailField.text;
		}
	}
	public string emailconfirm {
		get {
			return _mailconfirmField.text;
		}
	}
	public string password {
		get {
			return _passField.text;
		}
	}
	public string passwordconfirm {
		get {
			return _passconfirmField.text;
		}
	}
	public string state {
		get {
			return _stateField.text;
		}
	}
	public string city {
		get {
			return _cityField.text;
		}
	}
	public bool isMale {
		get {
			return _maleRadio.toggle;
		}
		// Writes both radios at once so male and female stay mutually exclusive.
		set {
			_maleRadio.toggle = value;
			_femaleRadio.toggle = !value;
		}
	}
	
	public bool acceptGameNews {
		get {
			return _acceptGameNewsRadio.toggle;
		}
	}

	public bool acceptBrandNews {
		get {
			return _acceptBrandNewsRadio.toggle;
		}
	}
	//----------- ACTION --------//
	protected void CreateInputField() {
		
		
		_nameField = new TextField("ui.component.form_input");
		_nickField = new TextField("ui.component.form_input");
		_mailField = new TextField("ui.component.form_input");
		_mailconfirmField = new TextField("ui.component.form_input");
		_passField = new TextField("ui.component.form_input");
		_passconfirmField = new TextField("ui.component.form_input");
		_stateField = new TextField("ui.component.form_input");
		_cityField = new TextField("ui.component.form_input");


		// All eight inputs share one style and get black cursor and selection colours through one
		// chained assignment.
		_nameField.cursorColor = 
			_mailField.cursorColor =
				_cityField.cursorColor =
					_stateField.cursorColor = 
						_passconfirmField.cursorColor = 
							_passField.cursorColor = 
								_mailconfirmField.cursorColor = 
									_nickField.cursorColor = 
							_nameField.selectionColor = 
				_mailField.selectionColor =
				_cityField.selectionColor =
					_stateField.selectionColor = 
							_passconfirmField.selectionColor = 
							_passField.selectionColor = 
							_mailconfirmField.selectionColor = 
							_nickField.selectionColor = Color.black;
		_cityField.type = 
			_stateField.type = 
				_mailconfirmField.type = 
					_mailField.type = 
						_nickField.type =
						_nameField.type = TextFieldType.INPUT;
		_stateField.maxChar = 2;
		_passField.maxChar = _passconfirmField.maxChar = 10;
		// The password fields are set apart from the INPUT assignment above so their input is
		// masked.
		_passField.type = _passconfirmField.type = TextFieldType.PASSWORD;

		// Each field is placed with Transform and then given its own width; the left column sits
		// at x 115, with rows at y 203, 268, 334 and about 396.
		_nameField.Transform (0,0, 115,203, ReferenceFlag.NONE);
		_nameField.width = 272;
		_nickField.Transform (0,0, 420,203, ReferenceFlag.NONE);
		_nickField.width = 213;
		_mailField.Transform (0,0, 115,268, ReferenceFlag.NONE);
		_mailField.width = 272;
		_mailconfirmField.Transform (0,0, 115,334, ReferenceFlag.NONE);
		_mailconfirmField.width = 272;
		
		_passField.Transform (0,0, 417,331, ReferenceFlag.NONE);
		_passField.width = 80;
		_passconfirmField.Transform (0,0, 417,396, ReferenceFlag.NONE);
		_passconfirmField.width = 80;
		_stateField.Transform (0,0, 115,396, ReferenceFlag.NONE);
		_stateField.width = 35;
		_cityField.Transform (0,0, 220,395, ReferenceFlag.NONE);
		_cityField.width = 155;
		
		AddChild(_nameField);
		AddChild(_nickField);
		AddChild(_mailField);
		AddChild(_mailconfirmField);
		AddChild(_passField);
		AddChild(_passconfirmField);
		AddChild(_stateField);
		AddChild(_cityField);
	}
	/// <summary>
	/// Blocks OK and back while a request is pending; LoadComplete turns back on, OK only with the
	/// terms toggle on.
	/// </summary>
	public void LoadStart()
	{
		_voltarButton.mouseEnabled =_okButton.mouseEnabled = false;
		_voltarButton.alpha = _okButton.alpha = 0.5f;
	}

	public void LoadComplete ()
	{
		_voltarButton.mouseEnabled = true;
		_voltarButton.alpha = 1;
		_okButton.alpha = _termRadio.toggle ? 1 : 0.5f;
		_okButton.mouseEnabled = _termRadio.toggle;
	}
	/// <summary>
	/// Nothing to do per update; the form reacts only to clicks.
	/// </summary>
	protected override void OnUpdate ()
	{

	}
	//----------- INPUT --------//
	protected void OnButtonClick (BaseEvent p_event )
	{
		InterfaceEvent e = p_event as InterfaceEvent; 
		// Assumes every InterfaceEventType.MOUSE_CLICK carries an InterfaceEvent; anything else leaves e null and
		// throws here.
		switch (e.target.name) {
		case "ok":
			Dispatch(InterfaceEventType.SELECT, State.OK);
			break;
		case "fb":
			Dispatch(InterfaceEventType.SELECT, State.LOGIN_FACEBOOK);
			break;
		// The male and female cases set both toggles rather than flipping them, so clicking the
		// selected one keeps it on.
		case "male":
			_maleRadio.toggle = true;
			_femaleRadio.toggle = false;
			break;
		case "female":
			_maleRadio.toggle = false;
			_femaleRadio.toggle = true;
			break;
		// Flips the terms toggle and reapplies the OK gate, so OK becomes clickable as soon as the
		// terms are accepted and goes dim again when they are unchecked.
		case "term":
			_termRadio.toggle = !_termRadio.toggle;
			_okButton.alpha = _termRadio.toggle ? 1 : 0.5f;
			_okButton.mouseEnabled = _termRadio.toggle;
			break;
		case "game_news":
			_acceptGameNewsRadio.toggle = !_acceptGameNewsRadio.toggle;
				break;
		case "brand_news":
			_acceptBrandNewsRadio.toggle = !_acceptBrandNewsRadio.toggle;
			break;
		// A click on the terms text, not on the toggle, changes no toggle and only reports TERM to
		// the listener.
		case "term_text":
			Dispatch(InterfaceEventType.SELECT, State.TERM);
			break;
		// Back hides the overlay directly and dispatches nothing, so the listener is not told.
		case "voltar":
			visible = false;
			break;
		}
	}
}
