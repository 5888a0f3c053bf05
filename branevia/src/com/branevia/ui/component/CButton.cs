/*
 * Interactive button that places a TextField in the state container and keeps it above the state
 * shapes.
 */
using System;
using com.branevia.ui.core;
using UnityEngine;

namespace com.branevia.ui.component {
	public class CButton : CInteractive {
		protected TextField _field;

		public string label {
			get { return _field == null ? "" : _field.text; }
			set { _field.text = value;  }
		}
		
		public TextField field {
			get { return _field; }
		}

		protected override void OnStateChange(Enum p_old, Enum p_new)
		{
			base.OnStateChange (p_old, p_new);
			
			// Moving the label to the last index keeps it drawn over the newly shown state shape.
			_container.SetChildIndex( _field, _container.numChildren - 1 );
		}

		protected override UIFile _styleFile {
			set {
				// Files other than ButtonFile are ignored, and the base setter then also requires
				// an InteractiveFile before applying it.
				if( !( value is ButtonFile ) ) return;

				base._styleFile = value;
			}
		}

		protected override void OnStyle(UIComponentData p_style) {

		}

		public CButton() : base() {
			_field = new TextField();
			_container.AddChild( _field );
		}
	}
}
