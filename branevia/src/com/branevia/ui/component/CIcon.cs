/*
 * Icon that shows the child whose index equals an enum value and hides the one shown before it.
 */
using System;
using com.branevia.ui.core;
using UnityEngine;

namespace com.branevia.ui.component {
	public class CIcon : UIComponent {
		protected System.Enum _id;
		public System.Enum id {
			get { return _id; }
			set {
				_id = value;
				// A null id selects child 0; the unboxing cast needs an int-based enum, and
				// GetChildAt throws when the value is not a valid child index, e.g. value 2 shows
				// the third child.
				int id = _id == null ? 0 : (int) (object) _id;

				DisplayObject next = GetChildAt( id );

				// The previous icon is hidden and the new one shown.
				if( _icon != null ) _icon.visible = false;
				_icon = next;

				if( _icon != null ) {
					_icon.visible = true;
				}
			}
		}

		protected DisplayObject _icon;
		protected bool _resizeable;

		protected override void OnStyle(UIComponentData p_style) {

		}

		public bool resizeable {
			get { return _resizeable; }
			set {
				_resizeable = value;
	
				if( !_resizeable ) {

				}
			}
		}

		protected override void UpdateTRS()
		{
			base.UpdateTRS ();
			if( _icon != null ) {

			}
		}

		public CIcon() {
			_resizeable = true;
		}
	}
}
