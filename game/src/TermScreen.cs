/*
 * Shows a hidden terms screen and lets the player read, explore and accept it. The screen holds a
 * dimmed backdrop, a scrolling pane with the terms text and a close button, a custom slider
 * handle, and a detail image with three transparent hotspots. Hovering a hotspot places a tip, and
 * clicking one opens its info panel along with a back button. Mouse-down on the handle starts a
 * drag, a stage mouse-up ends it, and OnUpdate turns the handle position into the pane's scroll
 * ratio each frame. Closing marks the terms through WebserviceController, hides the screen and
 * dispatches SELECT with CLOSE.
 */
using System;
using com.branevia.system;
using com.branevia.ui.component;
using com.branevia.ui.core;
using UnityEngine;
using Color = UnityEngine.Color;
using Object = UnityEngine.Object;
using Sprite = com.branevia.ui.core.Sprite;

public class TermScreen : ContainerObject
{
	public enum State
	{
		CLOSE
	}
	
	public Shape background;
	
	protected Shape _form;
	
	protected Sprite _detailBackground;
    protected CInteractive _voltarButton;

	protected CInteractive _closeButton;

    protected TextField _termText;
	protected CPane _pane;
	protected CSlider _slider;
	protected Shape _drag;
	
	protected Shape _detailOss;
	protected Shape _detailJet;
	protected Shape _detailZomax;
	protected Shape _detailTip;

    protected Shape _infoJet;
    protected Shape _infoOss;
    protected Shape _infoZomax;
	
	protected ContainerObject _container;
	
	/// <summary>
	/// Mouse-down on the handle sets this, a stage-targeted mouse-up clears it, and OnUpdate reads
	/// it every frame.
	/// </summary>
	protected bool _isDrag;
	
	public TermScreen()
	{
		background = new Shape("ui.gizmo.pixel");
		background.mouseEnabled = false;
		background.color = Color.black;
		background.alpha = 0.1f;
		background.width = 900;
		background.height = 500;
		
		_detailBackground = new Sprite("ui.screen.term.background_detail");
		
		_form = new Shape("ui.screen.term.background");
		
		_pane = new CPane();
		
		_closeButton = new CInteractive
		{
			name = "close",
			style = "ui.screen.term.button_close"
		};
		
		_termText = new TextField("ui.screen.term.label_term");
        _termText.text = "TERMOS";
        // Multi-line text placed in the pane content is what the slider scrolls.
        _termText.singleLine = false;
        _termText.text = TermBehaviour.regulamentoGlobal;

        _slider = new CSlider
        {
            style = "ui.screen.term.term_slider",
            x = 340,
            width = 50,
            height = 250
        };
        _slider.drag.height = 30;


        _pane.x = 352;
        _pane.y = 159;
        _pane.width = 320;
        _pane.height = 330;
		
		_container = new ContainerObject();
		// Shifts the form, pane and close button together, while the backdrop, detail art and info
		// panels keep the screen's origin.
		_container.x = -80;
		_container.y = -60;
		
		AddChild( background );
		AddChild( _container );
		_container.AddChild( _form );
		_container.AddChild( _pane );
		_container.AddChild( _closeButton );
		
		_pane.content.AddChild( _termText );
		
		visible = false;
		
		Sprite track = new Sprite("ui.screen.term.slider_track");
		track.x = 338;
		track.y = 20;
		// This height matches the 310 upper bound that OnUpdate clamps the handle to, so the
		// handle's full travel spans the track.
		track.height = 310;
		
		// The track goes on the pane itself rather than its content, so it stays in place while
		// ratioY scrolls the text.
		_pane.AddChild( track );
		
		_drag = new Shape("ui.screen.term.slider_drag");
		_drag.y = 0;
		_isDrag = false;
		
		track.AddChild( _drag );
		
		AddChild (_detailBackground);
		
		_detailOss = new Shape("ui.gizmo.pixel");
		_detailOss.width = 92;
		_detailOss.height = 55;
		_detailOss.x = 78;
		_detailOss.y = 196;
        _detailOss.alpha = 0;
		// OnDetailMouse and OnButtonClick switch on these names, so renaming one changes which tip
		// position and which info panel it triggers.
		_detailOss.name = "detail_oss";
		
		_detailJet = new Shape("ui.gizmo.pixel");
		_detailJet.width = 92;
		_detailJet.height = 55;
		_detailJet.x = 155;
		_detailJet.y = 258;
        _detailJet.alpha = 0;
		_detailJet.name = "detail_jet";
		
		_detailZomax = new Shape("ui.gizmo.pixel");
		_detailZomax.width = 92;
		_detailZomax.height = 55;
		_detailZomax.x = 55;
		_detailZomax.y = 313;
        _detailZomax.alpha = 0;
		_detailZomax.name = "detail_zomax";
		
		_detailTip = 	new Shape("ui.screen.vehicle.detail_tip");
		_detailTip.visible = false;
		
		// The tip is added before the hotspots, so they come after it in child order.
		_detailBackground.AddChild (_detailTip);
		
		_detailBackground.AddChild (_detailOss);
		_detailBackground.AddChild (_detailJet);
		_detailBackground.AddChild (_detailZomax);

        _infoJet = new Shape("ui.screen.vehicle.detail_jet");
        _infoOss = new Shape("ui.screen.vehicle.detail_oss");
        _infoZomax = new Shape("ui.screen.vehicle.detail_zomax");

        AddChild(_infoJet);
        AddChild(_infoOss);
        AddChild(_infoZomax);

        _voltarButton = new CInteractive() 
        { 
            name = "voltar",
            style = "ui.component.button_voltar"
        };

        AddChild(_voltarButton);

        _infoZomax.visible = false;
        _infoJet.visible = false;
        _infoOss.visible = false;
        _voltarButton.visible = false;

		_drag.AddListener(InterfaceEventType.MOUSE_DOWN, OnSliderMouse);
		// Listening on the stage lets a release be seen even when the pointer has left the handle.
		stage.AddListener(InterfaceEventType.MOUSE_UP, OnSliderMouse);
		
		// Clicks and hovers on children are handled by these screen-level listeners, which route
		// them by the target's name.
		AddListener( InterfaceEventType.MOUSE_CLICK, OnButtonClick );

        AddListener(InterfaceEventType.MOUSE_OVER, OnDetailMouse);
        AddListener(InterfaceEventType.MOUSE_OUT, OnDetailMouse);
	}
	
	protected override void OnUpdate ()
	{
		if (_isDrag)
		{
			// The handle follows the pointer inside the track and is clamped to 0–310. For
			// example, mouseY 155 gives ratio 0.5, mouseY -20 gives 0, and mouseY 400 gives 310
			// and ratio 1.
			_drag.y = Mathf.Clamp(_drag.parent.mouseY, 0, 310);
			
			float ratio = _drag.y / 310;
			
			_pane.ratioY = ratio;
		}
	}
	protected void OnSliderMouse (BaseEvent p_event)
	{
		InterfaceEvent ie = p_event as InterfaceEvent;
		
		switch (ie.type)
		{
		case InterfaceEventType.MOUSE_DOWN:
			_isDrag = true;
			break;
			
		case InterfaceEventType.MOUSE_UP:
			// Only a mouse-up whose target is the stage ends the drag; any other mouse-up leaves
			// _isDrag set.
			if (ie.target == stage)
			{
				_isDrag = false;
			}
			break;
		}
	}
	
	protected void OnDetailMouse (BaseEvent p_event)
	{
		InterfaceEvent ie = p_event as InterfaceEvent;
		
		switch ( ie.target.name )
		{
		case "detail_jet":
			// The tip shows on MOUSE_OVER and hides on MOUSE_OUT, and its position is set in both
			// cases.
			_detailTip.visible = ie.type == InterfaceEventType.MOUSE_OVER;
			_detailTip.x = 214;
			_detailTip.y = 245;
			break;
			
		case "detail_oss":
			_detailTip.visible = ie.type == InterfaceEventType.MOUSE_OVER;
			_detailTip.x = 139;
			_detailTip.y = 181;
			break;
			
		case "detail_zomax":
			_detailTip.visible = ie.type == InterfaceEventType.MOUSE_OVER;
			_detailTip.x = 117;
			_detailTip.y = 298;
			break;
			
		}
	}
	
	protected void OnButtonClick (BaseEvent p_event)
	{
		InterfaceEvent ie = p_event as InterfaceEvent;
		
		switch ( ie.target.name )
		{
		
		case "close":
			// The terms are marked before the screen hides and before listeners learn of CLOSE.
			WebserviceController.MarkTerms();
			visible = false;
			Dispatch( InterfaceEventType.SELECT, State.CLOSE );
			break;

        case "detail_jet":
                // Each hotspot click shows exactly one info panel plus the back button, and
                // "voltar" hides all four.
                _infoZomax.visible = false;
                _infoJet.visible = true;
                _infoOss.visible = false;
                _voltarButton.visible = true;
			break;
			
		case "detail_oss":
                _infoZomax.visible = false;
                _infoJet.visible = false;
                _infoOss.visible = true;
                _voltarButton.visible = true;
			break;
			
		case "detail_zomax":
                _infoZomax.visible = true;
                _infoJet.visible = false;
                _infoOss.visible = false;
                _voltarButton.visible = true;
			break;

        case "voltar":
                _infoZomax.visible = false;
                _infoJet.visible = false;
                _infoOss.visible = false;
                _voltarButton.visible = false;
                break;

		}
	}
}
