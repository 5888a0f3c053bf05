/*
 * Lets the player pick one of three pod models and reports choices through Dispatch with
 * InterfaceEventType.SELECT and a State. The selection is a counter, _model, which the model
 * property maps onto TubeRacePodModel by remainder. NextCar and PrevCar change the counter and
 * then always call UpdateThumb, which redraws the info, icons and thumbnails and dispatches
 * CHANGE_CAR. Input arrives two ways: Return and arrow keys polled in Update, and mouse clicks
 * caught by one screen-level listener that routes on the clicked child's name.
 */
using System.Collections.Generic;

using UnityEngine;

using com.branevia.ui;
using com.branevia.ui.core;
using com.branevia.ui.component;

using com.branevia.system;
using Sprite = com.branevia.ui.core.Sprite;

public class VehicleSelectScreen : CScreen, IUpdateable
{
	protected Shape	_background;
	protected CInteractive _arrowUp;
	protected CInteractive _arrowDown;
	protected CInteractive _okButton;
	protected Shape	_infoTubejet;
	protected Shape	_infoTubeoss;
	protected Shape	_infoZomax;
	protected Shape _thumbTubejet;
	protected Shape _thumbTubeoss;
	protected Shape	_thumbZomax;
	protected Shape _detailTubejet;
	protected Shape _detailTubeoss;
	protected Shape _detailZomax;
	protected CInteractive _voltarButton;
	protected Sprite _iconTubejet;
	protected Sprite _iconTubeoss;
	protected Sprite _iconZomax;
	/// <summary>
	/// Read only through model; it starts at 0 and is only ever increased.
	/// </summary>
	protected int _model;
	protected int _lastmodel;

	/// <summary>
	/// Remainder by 3 picks the model; for example, _model 7 gives (TubeRacePodModel)1 and 8 gives
	/// 2.
	/// </summary>
	public TubeRacePodModel model { get { return _model < 0 ? (TubeRacePodModel)(3-(Mathf.Abs(_model)%3)) : (TubeRacePodModel)(_model % 3); } }

	protected CInteractive _buttonDetail;

	public enum State { OK, CHANGE_CAR, VOLTAR }

	public VehicleSelectScreen() : base()
	{
		_background = new Shape("ui.gizmo.pixel");
		_background.mouseEnabled = false;
		_background.color = Color.black;
		_background.alpha = .85f;
		_background.width = 900;
		_background.height = 500;

		_okButton = new CInteractive();
		_okButton.name = "ok";
		_okButton.style = "ui.component.button_ok";
		_okButton.sky = -10;
		_okButton.x = 370;
		_okButton.y = 190;

		// Selection starts on the model whose enum value is 0.
		_model = _lastmodel = 0;

		_arrowUp = new CInteractive();
		_arrowUp.style = "ui.screen.vehicle.button_arrow";
		_arrowUp.name = "up";
		_arrowUp.x = 73;
		_arrowUp.y = 99;
		_arrowDown = new CInteractive();
		_arrowDown.style = "ui.screen.vehicle.button_arrow";
		_arrowDown.name = "down";
		_arrowDown.x = 101;
		_arrowDown.y = 275;
		// Negative scale flips the shared arrow art for the down button.
		_arrowDown.sx = _arrowDown.sy = -1f;
		
		_infoTubejet = new Shape("ui.screen.vehicle.info_tubejet");
		_infoTubeoss = new Shape("ui.screen.vehicle.info_tubeoss");
		_infoZomax = new Shape("ui.screen.vehicle.info_zomax");
		
		_thumbTubejet = new Shape("ui.screen.vehicle.thumb_tubejet");
		_thumbTubejet.name = "thumb_tubejet";
		_thumbTubeoss = new Shape("ui.screen.vehicle.thumb_tubeoss");
		_thumbTubeoss.name = "thumb_tubeoss";
		_thumbZomax = new Shape("ui.screen.vehicle.thumb_zomax");
		_thumbZomax.name = "thumb_zomax";
		
		_detailZomax = new Shape("ui.screen.vehicle.detail_zomax");
		// All three detail panels share this name, so the single vehicle_detail case in
		// OnButtonClick can close whichever one is open.
		_detailZomax.name = "vehicle_detail";
		_detailZomax.visible = false;
		_detailTubejet = new Shape("ui.screen.vehicle.detail_jet");
		_detailTubejet.name = "vehicle_detail";
		_detailTubejet.visible = false;
		_detailTubeoss = new Shape("ui.screen.vehicle.detail_oss");
		_detailTubeoss.name = "vehicle_detail";
		_detailTubeoss.visible = false;

		_buttonDetail = new CInteractive();
		_buttonDetail.style = "ui.screen.vehicle.button_detail";
		_buttonDetail.name = "detail";

		_thumbTubeoss.x = _thumbTubejet.x = _thumbZomax.x = 80;
		
		_voltarButton = new CInteractive();
		_voltarButton.name = "voltar";
		_voltarButton.style = "ui.component.button_voltar";
		
		_thumbTubejet.y = 140;
		_thumbTubeoss.y = _thumbTubejet.y + 45;
		_thumbZomax.y = _thumbTubeoss.y + 45;
		
		_iconTubejet = new Sprite("ui.screen.vehicle.icon_jet");
		_iconTubejet.name = "icon_jet";
		// OnButtonMouse checks for this tip shape as child 0 before reacting.
		_iconTubejet.AddChild(new Shape("ui.screen.vehicle.detail_tip"));
		_iconTubejet.AddListener(InterfaceEventType.MOUSE_UP, OnButtonMouse);
		_iconTubejet.AddListener(InterfaceEventType.MOUSE_OUT, OnButtonMouse);
		_iconTubejet.AddListener(InterfaceEventType.MOUSE_CLICK, OnButtonMouse);
		
		_iconTubeoss = new Sprite("ui.screen.vehicle.icon_oss");
		_iconTubeoss.name = "icon_oss";
		_iconTubeoss.AddChild(new Shape("ui.screen.vehicle.detail_tip"));
		_iconTubeoss.AddListener(InterfaceEventType.MOUSE_UP, OnButtonMouse);
		_iconTubeoss.AddListener(InterfaceEventType.MOUSE_OUT, OnButtonMouse);
		_iconTubeoss.AddListener(InterfaceEventType.MOUSE_CLICK, OnButtonMouse);
		
		_iconZomax = new Sprite("ui.screen.vehicle.icon_zomax");
		_iconZomax.name = "icon_zomax";
		_iconZomax.AddChild(new Shape("ui.screen.vehicle.detail_tip"));
		_iconZomax.AddListener(InterfaceEventType.MOUSE_UP, OnButtonMouse);
		_iconZomax.AddListener(InterfaceEventType.MOUSE_OUT, OnButtonMouse);
		_iconZomax.AddListener(InterfaceEventType.MOUSE_CLICK, OnButtonMouse);
		
		// Sets the initial highlight for model 0; this also dispatches CHANGE_CAR.
		UpdateThumb();
		
		AddChild(_infoTubejet);
		AddChild(_infoTubeoss);
		AddChild(_infoZomax);
		
		AddChild(_arrowUp);
		AddChild(_arrowDown);
		AddChild(_iconTubejet);
		AddChild(_iconTubeoss);
		AddChild(_iconZomax);
		
		AddChild(_thumbTubejet);
		AddChild(_thumbTubeoss);
		AddChild(_thumbZomax);
		AddChild(_okButton);
		AddChild(_buttonDetail);
		
		AddChild(_detailZomax);
		AddChild(_detailTubejet);
		AddChild(_detailTubeoss);
		AddChild(_voltarButton);
		
		// Stays hidden until ScreenShow.
		visible = false;
		
		// One listener handles every click in the screen, and OnButtonClick tells targets apart by
		// name, so renaming a child breaks its action.
		AddListener(InterfaceEventType.MOUSE_CLICK, OnButtonClick);
	}
	
	public void Update()
	{
		if(Input.GetKeyUp(KeyCode.Return)) 
		{
			// Return confirms like the ok button; Right steps forward like down, and Left steps
			// back like up.
			Dispatch(InterfaceEventType.SELECT, State.OK);
		}
		if(Input.GetKeyUp(KeyCode.RightArrow)) 
		{
			NextCar();
		}
		if(Input.GetKeyUp(KeyCode.LeftArrow)) 
		{
			PrevCar();
		}
	}

	protected override void OnUpdate() {}

	protected void UpdateThumb()
	{
		_infoTubejet.visible = model == TubeRacePodModel.TUBE_JET;
		_infoTubeoss.visible = model == TubeRacePodModel.TUBE_OSS;
		_infoZomax.visible = model == TubeRacePodModel.ZOMAX;

		_iconTubejet.visible = model == TubeRacePodModel.TUBE_JET;
		_iconTubeoss.visible = model == TubeRacePodModel.TUBE_OSS;
		_iconZomax.visible = model == TubeRacePodModel.ZOMAX;
		
		_thumbTubejet.alpha = model == TubeRacePodModel.TUBE_JET ? 1 : .5f;
		_thumbTubeoss.alpha = model == TubeRacePodModel.TUBE_OSS ? 1 : .5f;
		_thumbZomax.alpha = model == TubeRacePodModel.ZOMAX ? 1 : .5f;
		
		// The selected thumbnail is drawn at full alpha and .55 scale, the others at half alpha
		// and .4.
		_thumbTubejet.sx = _thumbTubejet.sy = model == TubeRacePodModel.TUBE_JET ? .55f : .4f;
		_thumbTubeoss.sx = _thumbTubeoss.sy = model == TubeRacePodModel.TUBE_OSS ? .55f : .4f;
		_thumbZomax.sx = _thumbZomax.sy = model == TubeRacePodModel.ZOMAX ? .55f : .4f;

		// Sends the raw counter, for example 4 rather than its model value 1.
		Dispatch(InterfaceEventType.SELECT, State.CHANGE_CAR, _model);
	}

	protected void OnButtonMouse(BaseEvent p_event)
	{
		InterfaceEvent l_event = p_event as InterfaceEvent;
		// Returns unless the target is a Sprite with a first child; mouse-up and mouse-out events
		// also arrive here, but only a click opens the detail.
		Sprite l_object = l_event.target as Sprite;
		if(l_object == null) return;
		if(l_object.GetChildAt(0) == null) return;
		
		if(l_event.type == InterfaceEventType.MOUSE_CLICK)
		{
			ShowDetail();
		}
	}

	protected void NextCar()
	{
		_lastmodel = _model;
		_model ++;
		UpdateThumb();
	}

	protected void PrevCar()
	{
		_lastmodel = _model;
		// Adding 2 equals stepping back one modulo 3 (for example, model 0 to 2) and keeps the
		// counter from going negative.
		_model += 2;
		UpdateThumb();
	}

	protected void OnButtonClick(BaseEvent p_event)
	{
		InterfaceEvent l_event = p_event as InterfaceEvent;
		
		switch(l_event.target.name)
		{
		case "ok":
			Dispatch(InterfaceEventType.SELECT, State.OK);
		break;
		case "down":
			NextCar();
		break;
		case "up":
			PrevCar();
		break;
		case "detail":
			ShowDetail();
		break;
		case "thumb_tubejet":
			// Each branch steps once toward the clicked thumbnail; model is read again after that
			// step, so the following if sees the new value and does not move again.
			if(model == TubeRacePodModel.TUBE_JET) break;
			if(model == TubeRacePodModel.TUBE_OSS) PrevCar();
			if(model == TubeRacePodModel.ZOMAX) NextCar();
		break;
		case "thumb_tubeoss":
			if(model == TubeRacePodModel.TUBE_OSS) break;
			if(model == TubeRacePodModel.ZOMAX) PrevCar();
			if(model == TubeRacePodModel.TUBE_JET) NextCar();
		break;
		case "thumb_zomax":
			if(model == TubeRacePodModel.ZOMAX) break;
			if(model == TubeRacePodModel.TUBE_JET) PrevCar();
			if(model == TubeRacePodModel.TUBE_OSS) NextCar(); 
		break;
		case "voltar":
			// Back first closes any open detail panel, and it leaves the screen through VOLTAR
			// only when none is open.
			if(_detailZomax.visible || _detailTubejet.visible || _detailTubeoss.visible) 
			{
				_detailZomax.visible = false;
				_detailTubejet.visible = false;
				_detailTubeoss.visible = false;
			} 
			else
			{
				Dispatch(InterfaceEventType.SELECT, State.VOLTAR);
			}
		break;
		case "vehicle_detail":
			_detailZomax.visible = false;
			_detailTubejet.visible = false;
			_detailTubeoss.visible = false;
		break;
		}
		
	}
	
	protected void ShowDetail()
	{
		_voltarButton.visible = true;
		// Only the current model's panel opens, and the voltar button is shown as well so it can
		// close that panel.
		switch(model)
		{
		case TubeRacePodModel.TUBE_JET:
			_detailTubejet.visible = true;
			break;
		case TubeRacePodModel.TUBE_OSS:
			_detailTubeoss.visible = true;
			break;
		case TubeRacePodModel.ZOMAX:
			_detailZomax.visible = true;
			break;
		}
	}

	public override void ScreenShow()
	{
		base.ScreenShow();
		
		// Registers this screen with Core as an IUpdateable; ScreenHide removes it again, so the
		// two calls must stay paired.
		Core.Add<IUpdateable>(this);
		// The carSelect object is active only while this screen shows; ScreenHide turns it off.
		TubeRaceApplication.instance.carSelect.SetActiveRecursively(true);
		this.visible = true;
	}

	public override void ScreenHide()
	{
		base.ScreenHide();
		TubeRaceApplication.instance.carSelect.SetActiveRecursively(false);
		
		Core.Remove<IUpdateable>(this);
		this.visible = false;
		this.ChangeComplete();
	}
}
