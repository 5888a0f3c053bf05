/*
 * Each frame, Update reads the 3D carousel's currentId while the screen is registered as an
 * IUpdateable. Ids 0 and 2 dim and disable OK. Any other id enables OK, and then the Return key
 * also dispatches OK. ScreenShow registers the screen and activates the carousel object, and
 * ScreenHide undoes both, hides the screen and calls ChangeComplete.
 */
using System.Collections.Generic;
using com.branevia.system;
using com.branevia.ui.component;
using com.branevia.ui.core;

/// <summary>
/// Track selection screen. It drives the OK state from the 3D carousel and dispatches OK or VOLTAR
/// as SELECT.
/// </summary>
public class TrackSelectScreen : CScreen, IUpdateable
{
    public enum State
    {
        OK,
        VOLTAR
    }

    protected Shape _background;
    protected Shape _mainBackground;

    protected CInteractive _okButton;
    protected CInteractive _voltarButton;

    public TrackSelectScreen()
    {
        _background = new Shape("ui.screen.track.background");
        _background.mouseEnabled = false;
        _mainBackground = new Shape("ui.screen.main.background");
        _mainBackground.mouseEnabled = false;
  

        _okButton = new CInteractive()
        {
            name = "ok",
            style = "ui.component.button_ok",
            x = 574,
            y = 368
        };

        _voltarButton = new CInteractive() 
        { 
            name = "voltar",
            style = "ui.component.button_voltar"
        };

        this.AddChild(_okButton);
        this.AddChild(_voltarButton);

        visible = false;

        AddListener(InterfaceEventType.MOUSE_CLICK, OnButtonClick);
    }


    protected void OnEnterPress(BaseEvent p_event)
    {
        Dispatch(InterfaceEventType.SELECT, State.OK);
    }

    protected void OnButtonClick(BaseEvent p_event)
    {
        InterfaceEvent ie  = p_event as InterfaceEvent;

        switch (ie.target.name)
        {
            case "ok":
                Dispatch(InterfaceEventType.SELECT, State.OK);
                break;

            case "voltar":
                Dispatch(InterfaceEventType.SELECT, State.VOLTAR);
                break;
        }
    }

    public void Update()
    {
        TrackSelectBehaviour track = TubeRaceApplication.instance.trackSelect;

        if (track == null) { return; }
       

        // With the order that TrackSelectBehaviour.Start appends, id 0 is "rio" and id 2 is
        // "undef", so only id 1 can be confirmed.
        if (track.currentId == 0)
        {
            _okButton.alpha = .2f;
            _okButton.mouseEnabled = false;

            return;
        }

        if (track.currentId == 2)
        {
            _okButton.alpha = .2f;
            _okButton.mouseEnabled = false;

            return;
        }

        _okButton.alpha = 1f;
        _okButton.mouseEnabled = true;

        // Return is checked only after the early returns, so pressing it on a disabled id does
        // nothing.
        if (UnityEngine.Input.GetKeyUp(UnityEngine.KeyCode.Return))
        {
            Dispatch(InterfaceEventType.SELECT, State.OK);
        }

    }

    public override void ScreenShow()
    {
        base.ScreenShow();

        visible = true;

        // Update runs only while this registration exists, and ScreenHide removes it.
        Core.Add<IUpdateable>(this);
        
        TubeRaceApplication.instance.trackSelect.gameObject.SetActiveRecursively(true);

    }

    public override void ScreenHide()
    {
        base.ScreenHide();

        stage.RemoveListener(InterfaceEventType.INPUT_UP, OnEnterPress);

        Core.Remove<IUpdateable>(this);

        visible = false;
        ChangeComplete();

        TubeRaceApplication.instance.trackSelect.gameObject.SetActiveRecursively(false);

    }

 
}
