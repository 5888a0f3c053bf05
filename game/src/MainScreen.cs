/// <summary>
/// Main menu screen. Each button is told apart by its name, and a click is turned into a SELECT
/// event that carries a State value; the screen itself never switches screens.
/// </summary>
public class MainScreen : com.branevia.ui.component.CScreen {
    protected com.branevia.ui.core.Shape _background;
    public com.branevia.ui.core.Shape logo;
    protected com.branevia.ui.component.CInteractive _loginButton;
    protected com.branevia.ui.component.CInteractive _fbLoginButton;
    protected com.branevia.ui.component.CInteractive _jogarButton;
    protected com.branevia.ui.component.CInteractive _cadastroButton;
    protected com.branevia.ui.component.CInteractive _rankingButton;
    protected com.branevia.ui.component.CInteractive _promoButton;
    /// <summary>
    /// Holds all six buttons so they can be moved together; it is public, so other code can
    /// reposition or hide the whole group.
    /// </summary>
    public com.branevia.ui.core.ContainerObject buttonContainer;

    /// <summary>
    /// Creates one button per State value, each with a style key and the name the click handler
    /// uses to identify it.
    /// </summary>
    public MainScreen() : base()
    {
        _background = new com.branevia.ui.core.Shape("ui.screen.main.background");
        _background.mouseEnabled = false;

        buttonContainer = new com.branevia.ui.core.ContainerObject();
        
        logo = new com.branevia.ui.core.Shape("ui.screen.main.game_title");
        
        _loginButton = new com.branevia.ui.component.CInteractive();
        _loginButton.name = "login";
        _loginButton.style = "ui.screen.main.button_login";

        _fbLoginButton = new com.branevia.ui.component.CInteractive();
        _fbLoginButton.name = "login_facebook";
        _fbLoginButton.style = "ui.screen.main.button_login_facebook";
        
        _jogarButton = new com.branevia.ui.component.CInteractive();
        _jogarButton.name = "jogar";
        _jogarButton.style = "ui.screen.main.button_jogar";
        
        _cadastroButton = new com.branevia.ui.component.CInteractive();
        _cadastroButton.name = "cadastro";
        _cadastroButton.style = "ui.screen.main.button_cadastro";
        
        _rankingButton = new com.branevia.ui.component.CInteractive();
        _rankingButton.name = "ranking";
        _rankingButton.style = "ui.screen.main.button_ranking";

        _promoButton = new com.branevia.ui.component.CInteractive();
        _promoButton.name = "promo";
        _promoButton.style = "ui.screen.main.button_promo";
        
        // Shifting the container up by 10 moves every button at once, since the buttons themselves
        // get no position here.
        buttonContainer.y = -10;
        
        this.AddChild(buttonContainer);

        buttonContainer.AddChild(_jogarButton);
        buttonContainer.AddChild(_fbLoginButton);
        buttonContainer.AddChild(_loginButton);
        buttonContainer.AddChild(_cadastroButton);
        buttonContainer.AddChild(_rankingButton);
        buttonContainer.AddChild(_promoButton);

        // The logo is added after the button container, as a direct child of the screen rather
        // than of the container.
        this.AddChild(logo);

        // Hidden until ScreenShow sets it visible.
        this.visible = false;
        
        // A single listener serves all six buttons; the switch below maps each button name to its
        // State value.
        this.AddListener(InterfaceEventType.MOUSE_CLICK, this.OnButtonClick);
    }

    protected void OnButtonClick(BaseEvent p_event)
    {
        // This assumes every MOUSE_CLICK event reaching the screen is an InterfaceEvent. Any other
        // event type gives a null l_event and throws on target.
        InterfaceEvent l_event = p_event as InterfaceEvent;
        // A target name that matches none of the cases dispatches nothing.
        switch (l_event.target.name)
        {
            case "jogar":
                this.Dispatch(InterfaceEventType.SELECT, State.JOGAR);
                break;
            case "login":
                this.Dispatch(InterfaceEventType.SELECT, State.LOGIN);
                break;
            case "login_facebook":
                this.Dispatch(InterfaceEventType.SELECT, State.LOGIN_FACEBOOK);
                break;
            case "cadastro":
                this.Dispatch(InterfaceEventType.SELECT, State.CADASTRO);
                break;
            case "ranking":
                this.Dispatch(InterfaceEventType.SELECT, State.RANKING);
                break;
            case "promo":
                this.Dispatch(InterfaceEventType.SELECT, State.PROMO);
                break;
        }
    }

    /// <summary>
    /// Reads the shared WebserviceController.userState. When the user is logged in normally or
    /// through Facebook, the login, Facebook login and cadastro buttons are dimmed to half alpha
    /// and stop taking clicks. Any other state restores them. The jogar, ranking and promo buttons
    /// are never touched.
    /// </summary>
    public void RefreshUserState()
    {
        switch (WebserviceController.userState)
        {
            case UserState.LoggedFacebook:
            case UserState.LoggedNormal:
                _loginButton.alpha = _cadastroButton.alpha = _fbLoginButton.alpha = 0.5f;
                _loginButton.mouseEnabled = _cadastroButton.mouseEnabled = _fbLoginButton.mouseEnabled = false;
                break;
            default:
                _loginButton.alpha = _cadastroButton.alpha = _fbLoginButton.alpha = 1;
                _loginButton.mouseEnabled = _cadastroButton.mouseEnabled = _fbLoginButton.mouseEnabled = true;
                break;
        }
    }
    
    public override void ScreenShow()
    {
        base.ScreenShow();
        
        this.visible = true;
        
        // Runs on each show, so a login or logout that happened while another screen was up is
        // reflected when this screen comes back.
        RefreshUserState();
    }

    public override void ScreenHide()
    {
        base.ScreenHide();
        this.visible = false;
        // ChangeComplete is called last, once the screen is already hidden.
        this.ChangeComplete();
    }

    public enum State
    {
        /// <summary>
        /// The values match the button names one to one: jogar, login, login_facebook, cadastro,
        /// ranking, promo.
        /// </summary>
        JOGAR,
        LOGIN,
        LOGIN_FACEBOOK,
        CADASTRO,
        RANKING,
        PROMO
    }
}
