/*
 * State component driven by the mouse: down, over, out and up events set InputState values, and
 * its style file supplies one shape per state.
 */
using System;
using com.branevia.ui.core;

namespace com.branevia.ui.component {
	public class CInteractive : StateComponent {
		public new InputState state {
			get { return (InputState) base.state; }
			set { base.state = value; }
		}

		protected override UIFile _styleFile {
			set {
				
				if( !( value is InteractiveFile ) ) return;
				
				base._styleFile = value;
				// The file's data goes through the _styleData setter, which creates the state
				// shapes.
				_styleData = ( ( InteractiveFile ) value ).data;
			}
		}

		protected override UIComponentData _styleData {
			set {
				if( !( value is UIStateComponentData ) ) return;

				UIStateComponentData state = value as UIStateComponentData;
				base._styleData = state;
				foreach( UIStateData data in state.state ) {
					// AddState replaces any shape already held for the same state.
					AddState( (System.Enum) data.GetState< InputState >(), data.shape );
				}
			}
		}
		
		protected void OnInteraction(BaseEvent p_event) {
			InterfaceEvent e = p_event as InterfaceEvent;

			if( !enabled ) return;
			// Release returns to OVER rather than NONE, as the pointer is still over the
			// component; states with no shape are ignored by the setter.
			switch( e.type ) {
				case InterfaceEventType.MOUSE_DOWN : state = InputState.DOWN; break;
				case InterfaceEventType.MOUSE_OVER : state = InputState.OVER; break;
				case InterfaceEventType.MOUSE_OUT : state = InputState.NONE; break;
				case InterfaceEventType.MOUSE_UP : state = InputState.OVER; break;
			}
		}

		public CInteractive() {
			AddListener( InterfaceEventType.MOUSE_DOWN, OnInteraction );
			AddListener( InterfaceEventType.MOUSE_OVER, OnInteraction );
			AddListener( InterfaceEventType.MOUSE_UP, OnInteraction );
			AddListener( InterfaceEventType.MOUSE_OUT, OnInteraction );
		}
	}
}
