/*
 * Vertical scrollbar stacking an up button, a CSlider and a down button; clicks on the buttons
 * move the slider's target offset by step.
 */
using com.branevia.ui.core;
using UnityEngine;

namespace com.branevia.ui.component {
	public class CScroll : UIComponent {
		protected CSlider _slider;
		public float step;

		protected override void OnStyle(UIComponentData p_style) {

		}

		protected CInteractive _up, _down;

		protected override void UpdateTRS ()
		{
			base.UpdateTRS ();

			_up.width = _quad.width;
			_down.width = _quad.width;
			_slider.width = _quad.width;

			_slider.y = _up.height;
			// The slider fills the space between the buttons, e.g. height 200 with 25-high buttons
			// puts it at y 25, 150 high, with the down button at y 175; the height is clamped to 0
			// when the buttons do not fit.
			_slider.height = Mathf.Max( 0, _quad.height - _up.height - _down.height );

			_down.y = _slider.y + _slider.height;
		}

		public void StepUp() {
			_slider.offset -= step;
		}
		
		public void StepDown() {
			_slider.offset += step;
		}

		public CSlider slider {
			get { return _slider; }
		}

		public CInteractive up {
			get { return _up; }
		}

		public CInteractive down {
			get { return _down; }
		}

		public CScroll() : base() {
			_up = new CInteractive();
			_up.name = "up";

			_down = new CInteractive();
			_down.name = "down";

			_slider = new CSlider();

			_up.height = _down.height = 25;
			step = 1;

			AddListener( InterfaceEventType.MOUSE_CLICK, OnButtonInteraction );

			AddChild( _slider );
			AddChild( _up );
			AddChild( _down );
		}

		protected void OnButtonInteraction(BaseEvent p_event) {
			string name = ( (DisplayObject) p_event.target).name;
			// Buttons are recognised by the names set in the constructor, so renaming them stops
			// stepping.
			switch( name ) {
				case "up" : StepUp(); break;
				case "down" : StepDown(); break;
			}
		}
	}
}
