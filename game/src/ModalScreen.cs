/*
 * Shows a hidden message overlay. Call makes it visible, stores the caller's id and puts the
 * message in the label. Clicking the close button hides it again and dispatches SELECT with
 * State.CLOSE. A single MOUSE_CLICK listener on the container picks the action by the clicked
 * target's name, so the button's name must match the case label in OnButtonClick. The id keeps its
 * value after closing, so a listener can still read which call was dismissed.
 */
using UnityEngine;
using com.branevia.ui.core;
using com.branevia.ui.component;
using Sprite = com.branevia.ui.core.Sprite;

public class ModalScreen : ContainerObject
{
    public int id;

    protected Shape _background;
    protected Sprite _form;
    protected TextField _modalLabel;

    protected CInteractive _closeButton;

    public enum State
    {
            CLOSE
    }

    public ModalScreen():base()
    {
        // The backdrop has mouse input turned off and a fixed 900 by 500 size, matching the
        // container's own width and height set below.
        _background = new Shape("ui.gizmo.pixel");
        _background.mouseEnabled = false;
        _background.color = Color.black;
        _background.alpha = .9f;
        _background.width = 900;
        _background.height = 500;
        _form = new Sprite("ui.screen.modal.background");

        _modalLabel = new TextField();
        _modalLabel.font = "title";
        _modalLabel.style = FontStyleType.BOLD;
        _modalLabel.size = 38;
        _modalLabel.textColor = Color.white;
        _modalLabel.aligment = TextFieldAligment.CENTER;
        _modalLabel.singleLine = false;
        _modalLabel.x = 248;
        _modalLabel.y = 140;
        // With auto-size off, the label keeps its 400 by 235 box, and multi-line text wraps inside
        // it instead of resizing it.
        _modalLabel.autoSize = TextFieldAutoSize.NONE;
        _modalLabel.width = 400;
        _modalLabel.height = 235;
        _modalLabel.text = string.Empty;        
        
        _closeButton = new CInteractive();
        _closeButton.style = "ui.screen.term.button_close";
        _closeButton.name = "close";
        // The button is placed from the form's position and size as they are right after the
        // Sprite is built, 15 units past its right edge and 100 below its top.
        _closeButton.x = _form.x + _form.width + 15;
        _closeButton.y = _form.y + 100;
      
        AddChild(_background);
        AddChild(_form);
        AddChild(_modalLabel);
        AddChild(_closeButton);

        width = 900;
        height = 500;
        visible = false;

        AddListener(InterfaceEventType.MOUSE_CLICK, OnButtonClick);
    }
    
    /// <summary>
    /// Calling again while the overlay is open only overwrites the id and the text.
    /// </summary>
    public void Call(int p_id, string p_message)
    {
        visible = true;
        id = p_id;
        _modalLabel.text = p_message;
    }

    protected void OnButtonClick(BaseEvent p_event)
    {
        InterfaceEvent evt = p_event as InterfaceEvent;

        switch(evt.target.name)
        {
            case "close":
                visible = false;
                Dispatch(InterfaceEventType.SELECT, State.CLOSE);
                break;
        }
    }
}
