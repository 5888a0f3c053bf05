using System;
using com.branevia.ui.core;

namespace com.branevia.ui.component {
	public class CToggle : CInteractive {
		protected bool _toggle;
		public virtual bool toggle {
			get { return _toggle; }
			set {
				_toggle = value;
				// Reapplies the current state so OnState can add or clear TOGGLE.
				state = (InputState) _state;
			}
		}

		protected override UIFile _styleFile {
			set {
				if( !( value is ToggleFile ) ) return;

				base._styleFile = value;
				_styleData = ( ( ToggleFile ) value ).data;
			}
		}

		protected override System.Enum OnState(System.Enum p_state)
		{
			InputState state = (InputState) p_state;

			// A disabled toggle never shows TOGGLE, even while toggled.
			state = ( _enabled ? _toggle : false ) ? state | InputState.TOGGLE : state & ~InputState.TOGGLE;

			return state;
		}

		public CToggle() : base() {
			_toggle = false;
		}
	}
}
