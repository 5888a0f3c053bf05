/*
 * Collects a pilot name, an email and two news opt-ins, and enables the OK button only while the
 * terms toggle is on. The constructor builds and places the widgets, adds them, hides the screen
 * and registers one MOUSE_CLICK handler. That handler acts on the clicked target's name. "ok"
 * dispatches SELECT with State.OK, "term_text" dispatches State.TERM, "voltar" only hides the
 * screen, and the three toggle names flip their toggle. Callers read the entered values through
 * the read-only properties once OK is dispatched.
 */
using UnityEngine;
using com.branevia.ui.core;
using com.branevia.ui.component;
using Sprite = com.branevia.ui.core.Sprite;

public class RankingFormScreen : ContainerObject
{
    protected Shape _background;
    protected Sprite _form;

    protected TextField _usernameField;
    protected TextField _emailField;

    protected CToggle _acceptGameNewsRadio;
    protected CToggle _acceptBrandNewsRadio;
    protected CToggle _termRadio;
    protected TextField _acceptGameNewsLabel;
    protected TextField _acceptBrandNewsLabel;
    protected TextField _termLabel;
    protected Shape _underline;
    protected CInteractive _voltarButton;
    protected CInteractive _okButton;

    public enum State
    {
        OK = 0,
        TERM,
    }

    public RankingFormScreen():base()
    {
        _background = new Shape("ui.gizmo.pixel");
        _background.mouseEnabled = false;
        _background.color = Color.black;
        _background.alpha = .85f;
        _background.width = 900;
        _background.height = 500;

        _form = new Sprite("ui.screen.ranking_form.form_background");

        _okButton = new CInteractive();
        _okButton.name = "ok";
        _okButton.style = "ui.component.button_ok";
        _okButton.x = 576;
        _okButton.y = 340;

        _usernameField = new TextField("ui.component.form_input");
        _usernameField.x = 331;
        _usernameField.y = 245;
        _usernameField.width = 266;
        _usernameField.type = TextFieldType.INPUT;
        _usernameField.cursorColor = Color.black;
        _usernameField.selectionColor = Color.black;
        _usernameField.text = string.Empty;

        _emailField = new TextField("ui.component.form_input");
        _emailField.x = 331;
        _emailField.y = 310;
        _emailField.cursorColor = Color.black;
        _emailField.selectionColor = Color.black;
        _emailField.type = TextFieldType.INPUT;
        _emailField.width = 266;

        _voltarButton = new CInteractive();
        _voltarButton.name = "voltar";
        _voltarButton.style = "ui.component.button_voltar";

        
        // The three toggles stack 15 units apart from this base, at 320, 335 and 350. Each label
        // sits 33 units to the right of its toggle and 12 below it.
        float radioY = 320;
        _acceptGameNewsRadio = new CToggle();
        _acceptGameNewsRadio.name = "game_news";
        _acceptGameNewsRadio.style = "ui.component.toggle_radio";
        // This x is 227 past the form's x. The other two toggles copy it, so all three line up in
        // one column.
        _acceptGameNewsRadio.x = _form.x + 227;
        _acceptGameNewsRadio.y = radioY;
        _acceptGameNewsRadio.sx = _acceptGameNewsRadio.sy = .8f;
        _acceptGameNewsRadio.visible = true;
        // Both news toggles start on, so acceptGameNews and acceptBrandNews read true until the
        // user clicks them.
        _acceptGameNewsRadio.toggle = true;

        _acceptGameNewsLabel = new TextField();
        _acceptGameNewsLabel.text = "Aceito receber notícias sobre o jogo.";
        _acceptGameNewsLabel.font = "title";
        _acceptGameNewsLabel.size = 12;
        _acceptGameNewsLabel.textColor = Color.white;
        _acceptGameNewsLabel.x = _acceptGameNewsRadio.x + 33;
        _acceptGameNewsLabel.y = _acceptGameNewsRadio.y + 12;
        _acceptGameNewsLabel.name = "game_news_text";
        _acceptGameNewsLabel.visible = true;

        

        _acceptBrandNewsRadio = new CToggle();
        _acceptBrandNewsRadio.name = "brand_news";
        _acceptBrandNewsRadio.style = "ui.component.toggle_radio";
        _acceptBrandNewsRadio.x = _acceptGameNewsRadio.x;
        _acceptBrandNewsRadio.y = radioY  + 15;
        _acceptBrandNewsRadio.sx = _acceptBrandNewsRadio.sy = .8f;
        _acceptBrandNewsRadio.visible = true;
        _acceptBrandNewsRadio.toggle = true;

        _acceptBrandNewsLabel = new TextField();
        _acceptBrandNewsLabel.text = "Aceito receber notícias sobre a marca.";
        _acceptBrandNewsLabel.font = "title";
        _acceptBrandNewsLabel.size = 12;
        _acceptBrandNewsLabel.textColor = Color.white;
        _acceptBrandNewsLabel.x = _acceptBrandNewsRadio.x + 33;
        _acceptBrandNewsLabel.y = _acceptBrandNewsRadio.y + 12;
        // Neither news label's name is matched by the click handler.
        _acceptBrandNewsLabel.name = "brand_news_text";
        _acceptBrandNewsLabel.visible = true;



        // The terms toggle's state is never set here, so it starts at CToggle's default.
        _termRadio = new CToggle();
        _termRadio.name = "term";
        _termRadio.style = "ui.component.toggle_radio";
        _termRadio.x = _acceptBrandNewsRadio.x;
        _termRadio.y = radioY + 30;
        _termRadio.sx = _termRadio.sy = .8f;
        _termRadio.visible = true;

        _okButton = new CInteractive();
        _okButton.name = "ok";
        _okButton.style = "ui.component.button_ok";
        _okButton.x = 576;
        _okButton.y = 340;
        // OK's alpha and clickability are read from the terms toggle once at build time. The same
        // two lines in the "term" case keep them in step after each click.
        _okButton.alpha = _termRadio.toggle ? 1 : .5f;
        _okButton.mouseEnabled = _termRadio.toggle;

        _termLabel = new TextField();
        _termLabel.text = "Li e aceito os termos do site";
        _termLabel.font = "title";
        _termLabel.size = 12;
        _termLabel.textColor = Color.white;
        _termLabel.x = _termRadio.x + 33;
        _termLabel.y = _termRadio.y + 12;
        _termLabel.name = "term_text";
        _termLabel.visible = true;

        // A white bar 1 unit tall, sized to the terms label's measured text and placed just under
        // it. textWidth and textHeight are read only once here, so changing the label text later
        // leaves the bar at its old size.
        _underline = new Shape("ui.gizmo.pixel");
        _underline.height = 1;
        _underline.width = _termLabel.textWidth;
        _underline.x = _termLabel.x;
        _underline.y = _termLabel.y + _termLabel.textHeight;
        _underline.color = Color.white;

        AddChild(_background);
        AddChild(_form);
        AddChild(_okButton);
        AddChild(_usernameField);
        AddChild(_emailField);
        AddChild(_voltarButton);

        AddChild(_acceptBrandNewsRadio);
        AddChild(_acceptBrandNewsLabel);
        AddChild(_acceptGameNewsRadio);
        AddChild(_acceptGameNewsLabel);

        AddChild(_termLabel);
        AddChild(_underline);
        AddChild(_termRadio);

        visible = false;
        AddListener(InterfaceEventType.MOUSE_CLICK, OnButtonClick);
    }

    /// <summary>
    /// Returns whatever the input field holds, with no trimming or checks, so it can be empty.
    /// </summary>
    public string pilotName
    {
        get
        {
            return _usernameField.text;
        }
    }

    public string email
    {
        get
        {
            return _emailField.text;
        }
    }

    public bool acceptGameNews
    {
        get
        {
            return _acceptGameNewsRadio.toggle;
        }
    }

    public bool acceptBrandNews
    {
        get
        {
            return _acceptBrandNewsRadio.toggle;
        }
    }

    /// <summary>
    /// The listener sits on the container, so clicks on any child arrive here. Names without a
    /// case, and children with no name, do nothing.
    /// </summary>
    protected void OnButtonClick(BaseEvent p_event)
    {
        InterfaceEvent evt = p_event as InterfaceEvent;

        switch(evt.target.name)
        {
            case "ok":
                Dispatch(InterfaceEventType.SELECT, State.OK);
                break;

            case "voltar":
                // Hides the form without dispatching, so no listener is told that the form was
                // left.
                visible = false;
                break;

            case "game_news":
                _acceptGameNewsRadio.toggle = !_acceptGameNewsRadio.toggle;
                break;

            // Flips the terms toggle, then dims OK to half alpha and disables its mouse input
            // while the toggle is off. For example, switching it off gives alpha .5 and
            // mouseEnabled false, so an "ok" click cannot arrive until the toggle is on again.
            case "term":
                _termRadio.toggle = !_termRadio.toggle;
                _okButton.alpha = _termRadio.toggle ? 1 : .5f;
                _okButton.mouseEnabled = _termRadio.toggle;
                break;

            case "term_text":
                // Clicking the terms text only asks listeners for State.TERM. The toggle itself is
                // unchanged.
                Dispatch(InterfaceEventType.SELECT, State.TERM);
                break;

            case "brand_news":
                _acceptBrandNewsRadio.toggle = !_acceptBrandNewsRadio.toggle;
                break;
        }
    }
}
