/*
 * Builds an overlay login form with email and password inputs, an error line, and OK, Facebook and
 * back buttons, as a plain container rather than a screen. A click on OK or Facebook is reported
 * as a SELECT event carrying a State value, while the back button only hides the form. The owner
 * reads email and password and writes error. It brackets a request with LoadStart and
 * LoadComplete, which dim and disable the OK and back buttons in between.
 */
using UnityEngine;
using com.branevia.ui;
using com.branevia.ui.core;
using com.branevia.ui.component;
using Sprite = com.branevia.ui.core.Sprite;

public class LoginFormScreen : ContainerObject
{
    protected Shape _background;
    protected Sprite _form;
    
    protected TextField _emailField;
    protected TextField _passwordField;
    protected CInteractive _okButton;
    protected CInteractive _fbButton;    
    protected CInteractive _voltarButton;
    protected TextField _errorField;

    public LoginFormScreen() : base()
    {
        // A single-pixel shape, tinted black at 85% opacity and stretched to 900 by 500, dims
        // everything behind the form.
        _background = new Shape("ui.gizmo.pixel");
        _background.mouseEnabled = false;
        _background.color = Color.black;
        _background.alpha = 0.85f;
        _background.width = 900;
        _background.height = 500;

        _form = new Sprite("ui.screen.login_form.form_background");
        
        _okButton = new CInteractive();
        _okButton.name = "ok";
        _okButton.style = "ui.component.button_ok";
        _okButton.x = 456;
        _okButton.y = 353;
        
        _fbButton = new CInteractive();
        _fbButton.name = "fb";
        _fbButton.style = "ui.component.button_fb";
        _fbButton.x = 510;
        _fbButton.y = 127;
        
        _voltarButton = new CInteractive();
        _voltarButton.name = "voltar";
        _voltarButton.style = "ui.component.button_voltar";

        _emailField = new TextField("ui.component.form_input");
        _emailField.x = 244;
        _emailField.y = 247;
        _emailField.width = 266;
        _emailField.type = TextFieldType.INPUT;
        _emailField.cursorColor = Color.black;
        _emailField.selectionColor = Color.black;
        
        _passwordField = new TextField("ui.component.form_input");
        _passwordField.x = 244;
        _passwordField.y = 322;
        _passwordField.cursorColor = Color.black;
        _passwordField.selectionColor = Color.black;        
        _passwordField.type = TextFieldType.PASSWORD;
        _passwordField.width = 266;

        _errorField = new TextField("ui.component.form_input");
        _errorField.x = 244;
        _errorField.y = 355;
        _errorField.color = Color.red;
        _errorField.width = 206;
        _errorField.height = 40;
        // With auto-size off, the error box keeps its 206 by 40 size, and its text is aligned to
        // the bottom centre of that box.
        _errorField.autoSize = TextFieldAutoSize.NONE;
        _errorField.aligment = TextFieldAligment.CENTER_BOTTOM;

        this.AddChild(_background);
        this.AddChild(_form);
        this.AddChild(_okButton);
        this.AddChild(_fbButton);
        this.AddChild(_emailField);
        this.AddChild(_passwordField);
        this.AddChild(_errorField);
        this.AddChild(_voltarButton);

        base.visible = false;

        this.AddListener(InterfaceEventType.MOUSE_CLICK, this.OnButtonClick);
    }

    /// <summary>
    /// Read straight from the input field on each call, so the value is whatever is typed at that
    /// moment.
    /// </summary>
    public string email
    {
        get { return _emailField.text; }
    }

    public string password
    {
        get { return _passwordField.text; }
    }
    /// <summary>
    /// Write-only; setting it replaces the text of the red error line.
    /// </summary>
    public string error
    {
        set { _errorField.text = value; }
    }

    protected override void OnUpdate()
    {
    }

    public void LoadStart()
    {
        // Only OK and back are locked; the Facebook button stays clickable during a load.
        _okButton.mouseEnabled = _voltarButton.mouseEnabled = false;
        _okButton.alpha = _voltarButton.alpha = 0.5f;
    }

    public void LoadComplete()
    {
        _okButton.mouseEnabled = _voltarButton.mouseEnabled = true;
        _okButton.alpha = _voltarButton.alpha = 1;
    }

    protected void OnButtonClick(BaseEvent p_event)
    {
        InterfaceEvent l_event = p_event as InterfaceEvent;
        switch (l_event.target.name)
        {
            case "ok":
                this.Dispatch(InterfaceEventType.SELECT, State.OK);
                break;
            case "fb":
                this.Dispatch(InterfaceEventType.SELECT, State.LOGIN_FACEBOOK);
                break;
            // Back dispatches nothing and only hides the form, so listeners get no event for it.
            case "voltar":
                visible = false;
                break;
        }
    }

    public enum State
    {
        OK,
        LOGIN_FACEBOOK
    }
}
