/*
 * Bar that fills a share of its width: ratio, clamped to 0..1, sets the bar shape's width as that
 * fraction of the component, and UpdateTRS resizes both shapes to the component's size.
 */
using com.branevia.ui.core;
using UnityEngine;

namespace com.branevia.ui.component {
	public class CBar : UIComponent {
		protected float _ratio;
		public float ratio {
			get { return _ratio; }
			set {
				// E.g. 1.4 becomes 1, and with a 200-wide component 0.25 gives a 50-wide bar.
				_ratio = value < 0 ? 0 : value > 1 ? 1 : value;
				if( _bar == null ) return;
				_bar.width = _quad.width * _ratio;
			}
		}

		protected Shape _background;
		public Shape background {
			get { return _background; }
		}

		protected Shape _bar;
		public Shape bar {
			get { return _bar; }
		}

		protected override void OnStyle(UIComponentData p_style) {

		}

		protected override void UpdateTRS ()
		{
			base.UpdateTRS ();
			if( _bar == null ) return;
			_bar.width = _quad.width * _ratio;
			_bar.height = _quad.height;

			if( _background == null ) return;
			_background.width = _quad.width;
			_background.height = _quad.height;
		}

		public CBar() {
			_ratio = 0.0f;
		}
	}
}
