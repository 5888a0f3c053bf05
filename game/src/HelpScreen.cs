/*
 * Shows a help panel with an OK and a back button, and reports the player's choice as a SELECT
 * event carrying a State value. Mouse clicks are matched by button name. While the screen is shown
 * it is registered with Core as an updateable, so Update can turn a released Return key into the
 * same OK choice. ScreenHide removes that registration, so the key only acts between ScreenShow
 * and ScreenHide.
 */
using UnityEngine;
using System.Collections.Generic;
using com.branevia.ui;
using com.branevia.ui.core;
using com.branevia.ui.component;
using com.branevia.system;

public class HelpScreen : CScreen, IUpdateable
{
    protected Shape _background;
    protected Shape _mainBackground;
    protected CInteractive _okButton;
    protected CInteractive _voltarButton;

    public HelpScreen() : base()
    {
        _background = new Shape("ui.screen.help.background");
        _background.mouseEnabled = false;

        // _mainBackground is created but never added as a child, so it is never drawn.
        _mainBackground = new Shape("ui.screen.main.background");
        _mainBackground.mouseEnabled = false;
        
        _okButton = new CInteractive();
        _okButton.name = "ok";
        _okButton.style = "ui.component.button_ok";
        
        _okButton.x = 574;
        _okButton.y = 368;
        
        _voltarButton = new CInteractive();
        _voltarButton.name = "voltar";
        _voltarButton.style = "ui.component.button_voltar";

        this.AddChild(_background);
        this.AddChild(_okButton);
        this.AddChild(_voltarButton);

        // Starts hidden; ScreenShow makes it visible.
        this.visible = false;

        // One listener on the screen handles clicks for both buttons, telling them apart by the
        // names set above.
        this.AddListener(InterfaceEventType.MOUSE_CLICK, this.OnButtonClick);
    }

    protected void OnEnterPress(BaseEvent p_event)
    {
        this.Dispatch(InterfaceEventType.SELECT, State.OK);
    }

    protected void OnButtonClick(BaseEvent p_event)
    {
        InterfaceEvent l_event = p_event as InterfaceEvent;
        switch (l_event.target.name)
        {
            case "ok":
                this.Dispatch(InterfaceEventType.SELECT, State.OK);
                break;
            case "voltar":
                this.Dispatch(InterfaceEventType.SELECT, State.VOLTAR);
                break;
        }
    }

    public void Update()
    {
        // GetKeyUp is true only on the frame the key is released, so holding Return down
        // dispatches a single OK.
        if (Input.GetKeyUp(KeyCode.Return))
        {
            this.Dispatch(InterfaceEventType.SELECT, State.OK);
        }
    }

    public override void ScreenShow()
    {
        base.ScreenShow();

        this.visible = true;

        // Registers for per-frame Update calls; ScreenHide removes the registration again.
        Core.Add<IUpdateable>(this);
    }

    public override void ScreenHide()
    {
        base.ScreenHide();

        this.stage.RemoveListener(InterfaceEventType.INPUT_DOWN, this.OnEnterPress);

        Core.Remove<IUpdateable>(this);
        this.visible = false;
        this.ChangeComplete();
    }
    
    public enum State
    {
        OK,
        VOLTAR
    }
}
