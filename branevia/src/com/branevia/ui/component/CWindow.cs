/*
 * Window lifecycle: Open runs OnOpen then OnShow, and Close runs OnHide, after which a subclass
 * calls HideComplete to reach OnClose. OnOpen and OnClose dispatch the OPEN and CLOSE events that
 * a WindowContainer uses for focus, so overrides that skip the base stop those events.
 */
using com.branevia.ui.core;

namespace com.branevia.ui.component {
	public class CWindow : ContainerObject {
		public string response;
		public object[] arguments;
		public bool destroyOnClose;

		public CWindow () {
			response = "";
			arguments = new object[] {};
			destroyOnClose = false;
		}

		public void Open() {
			OnOpen();
			OnShow();
		}

		public void Close() {
			OnHide();
		}

		protected virtual void OnOpen() {
			Dispatch( InterfaceEventType.OPEN, true );
		}

		protected virtual void OnShow() { }

		protected virtual void OnHide() { }

		public virtual void FocusIn() { }

		public virtual void FocusOut() { }

		protected virtual void OnClose() { 
			Dispatch( InterfaceEventType.CLOSE, true );
		}

		protected void HideComplete() {
			OnClose();
		}
	}
}
