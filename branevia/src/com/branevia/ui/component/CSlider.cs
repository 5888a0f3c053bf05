/*
 * Vertical slider whose handle moves within a track, over a travel range of track height minus
 * handle height. Pressing the handle, pressing the track or setting offset sets a target, and
 * OnUpdate eases the handle toward it, dispatching CHANGE on each update while it moves. A release
 * on the handle or on the stage ends the press.
 */
using UnityEngine;
using com.branevia.ui.core;

namespace com.branevia.ui.component {
	public class CSlider : UIComponent {
		protected override UIFile _styleFile {
			set {
				if( !( value is SliderFile ) ) return;
				SliderFile file = value as SliderFile;

				SetStyleData( _drag, file.drag );
				SetStyleData( _track, file.track );
				_drag.state = InputState.NONE;
				_track.state = InputState.NONE;

				base._styleFile = value;
			}
		}

		protected CInteractive _drag, _track;
		public CInteractive drag {
			get { return _drag; }
		}

		public CInteractive track {
			get { return _track; }
		}

		public float smooth;

		public float ratio {
			get { 
				// E.g. a 200 track and a 25 handle give a range of 175, so a handle at y 87.5
				// reads 0.5.
				float ret = _drag.y / ( _track.height - _drag.height );
				return ret < 0 ? 0 : ret > 1 ? 1 : ret; 
			}
			set {
				_drag.y = ( _track.height - _drag.height ) * ( value < 0 ? 0 : value > 1 ? 1 : value );
			}
		}

		private float _nextY;
		public float offset {
			get { return _drag.y; }
			set { 
				// Only the target is set; the getter keeps returning the old position until
				// OnUpdate moves the handle.
				_nextY = value;
				_isDrag = true;
			}
		}

		protected override void UpdateTRS ()
		{
			base.UpdateTRS ();

			_drag.width = _quad.width;
			_track.width = _quad.width;
			_track.height = _quad.height;
		}

		private bool _isDrag;
		private float _offsetY;
		private bool _isDown;
		protected override void OnUpdate ()
		{
			if( !_isDrag ) return;

			// While pressed, the grab offset keeps the grabbed point under the pointer instead of
			// snapping the handle's top to it.
			if( _isDown ) _nextY = mouseY - _offsetY;
			// The target is kept within the travel range, so the drag can reach it and stop.
			_nextY = Mathf.Clamp( _nextY, 0, _track.height - _drag.height );

			float diff = _nextY - _drag.y;

			// With smooth 0.1 the handle covers a tenth of the remaining distance each update,
			// e.g. 10 of 100.
			_drag.y += diff * smooth;
			if( _drag.y < 0 ) _drag.y = 0;
			if( _drag.y > _track.height - _drag.height ) _drag.y = _track.height - _drag.height;

			// The final snap and stop happen only after release, so a held handle keeps tracking
			// the mouse.
			if( Mathf.Abs( _nextY - _drag.y ) <= 0.1 ) if( !_isDown ) {
				_drag.y = _nextY;
				_isDrag = false;
			}

			Dispatch( InterfaceEventType.CHANGE );
		}

		protected void OnInteraction(BaseEvent p_event) {
			InterfaceEvent e = p_event as InterfaceEvent;

			switch( e.type ) {
				case InterfaceEventType.MOUSE_DOWN :
				switch( e.target.name ) {
					case "slider.drag" : {
						_isDown = true;
						_offsetY = _drag.mouseY;
						mouseChildren = false;
						_drag.mouseEnabled = false;
						_drag.state = InputState.DOWN;
						break;
					}
					
					case "slider.track" : {
						this._nextY = mouseY;
						break;
					}
				}

				_isDrag = true;
				break;
				
				case InterfaceEventType.MOUSE_UP : {
					_isDown = false;
					mouseChildren = true;
					_drag.mouseEnabled = true;
					_drag.state = InputState.NONE;
						break;
				}
			}
		}

		public CSlider() {
			_drag = new CInteractive();
			_drag.name = "slider.drag";
			_track = new CInteractive();
			_track.name = "slider.track";

			_track.AddListener( InterfaceEventType.MOUSE_DOWN, OnInteraction );
			_drag.AddListener( InterfaceEventType.MOUSE_DOWN, OnInteraction );
			_drag.AddListener( InterfaceEventType.MOUSE_UP, OnInteraction );
			// Listening on the stage lets a release anywhere end the press.
			stage.AddListener( InterfaceEventType.MOUSE_UP, OnInteraction );

			_nextY = 0;
			_isDown = false;
			_isDrag = false;
			_offsetY = 0;
			smooth = 0.1f;
			_drag.height = 25;

			AddChild( _track );
			AddChild( _drag );
		}
	}
}
