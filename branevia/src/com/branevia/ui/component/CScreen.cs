/*
 * Screen with a two-step transition: Change marks it active and calls ScreenHide, and a subclass
 * must call ChangeComplete when hiding ends, which closes it, opens and shows the target and
 * records this screen as the target's caller for ScreenReturn.
 */
using System;
using com.branevia.ui.core;

namespace com.branevia.ui.component {
	public class CScreen : ContainerObject {
		public System.Enum id;
		protected bool _active;
		private CScreen _target;
		private CScreen _caller;

		public virtual void ScreenOpen() {}

		public virtual void ScreenShow() {}

		public virtual void ScreenHide() {}

		public virtual void ScreenClose() {}

		public void ScreenReturn() {
			Change( _caller );
		}

		public void Change(CScreen p_target) {
			if( active ) return;

			_active = true;
			_target = p_target;
			ScreenHide();
		}

		protected void ChangeComplete() {
			ScreenClose();
			_active = false;

			if( _target == null ) return;

			_target.ScreenOpen();
			_target.ScreenShow();
			_target._caller = this;
			_target = null;
		}

		public bool active {
			get { return _active; }
		}
	}
}
