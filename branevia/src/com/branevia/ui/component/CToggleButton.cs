/*
 * Toggle with a text label that is moved to the top of the state container after each state
 * change, so it is drawn over the state shape.
 */
using System;
using com.branevia.ui.core;
using UnityEngine;

namespace com.branevia.ui.component {
	public class CToggleButton : CToggle {
		protected TextField _field;

		public string label {
			get { return _field.text; }
			set { _field.text = value;  }
		}

		public TextField field {
			get { return _field; }
		}

		protected override void OnStateChange(Enum p_old, Enum p_new)
		{
			base.OnStateChange (p_old, p_new);
			
			_container.SetChildIndex( _field, _container.numChildren - 1 );
		}

		public CToggleButton() : base() {
			_field = new TextField();
			_container.AddChild( _field );
		}
	}
}
