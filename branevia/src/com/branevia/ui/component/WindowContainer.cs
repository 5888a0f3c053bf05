/*
 * Keeps a list of added windows and tracks one focused window: focusing calls FocusOut on the old
 * one and FocusIn on the new one, and brings it to the front. OPEN events from windows and
 * mouse-downs on a window focus it; CLOSE optionally removes the window and refocuses the last one
 * in the list.
 */
using System;
using com.branevia.ui.core;
using System.Collections.Generic;

namespace com.branevia.ui.component {
	public class WindowContainer : ContainerObject {
		protected CWindow _current;
		public CWindow current {
			get { return _current; }
			set {
				// Null is ignored, so current is never cleared through this setter.
				if( value == null ) return;

				if( _current != null ) _current.FocusOut();
				_current = value;
				_current.FocusIn();
				// ToFront swaps the window with the top child, so the previous top takes the
				// window's old index.
				ToFront( _current );
			}
		}

		protected List< CWindow > _list;
		public int windowCount {
			get { return _list.Count; }
		}

		public WindowContainer() : base() {
			_list = new List< CWindow >();
			AddListener( InterfaceEventType.MOUSE_DOWN, OnWindowDown );

			AddListener( InterfaceEventType.OPEN, OnWindowInteraction );
			AddListener( InterfaceEventType.CLOSE, OnWindowInteraction );
		}

		public void AddWindow(CWindow p_window) {
			if( _list.IndexOf( p_window ) >= 0 ) return;

			AddChild( p_window );
			_list.Add( p_window );
		}

		public void RemoveWindow(CWindow p_window) {
			if( _list.IndexOf( p_window ) < 0 ) return;

			RemoveChild( p_window );
			_list.Remove( p_window );
		}

		public void CallWindow(CWindow p_window) {
			if( _list.IndexOf( p_window ) < 0 ) return;
			p_window.Open();
		}

		public void CallWindow(string p_name) {
			// Lookup by name scans direct children, and the window must also be in _list or the
			// call does nothing.
			CWindow target = GetChildByName( p_name ) as CWindow;
			if( target == null ) return;

			CallWindow( target );
		}

		public void CloseWindow(CWindow p_window) {
			if( _list.IndexOf( p_window ) < 0 ) return;

			p_window.Close();
		}

		public void CloseWindow(string p_name) {
			CWindow target = GetChildByName( p_name ) as CWindow;
			if( target == null ) return;
			
			CloseWindow( target );
		}

		protected void OnWindowInteraction(BaseEvent p_event) {
			CWindow window = p_event.target as CWindow;
			if( window == null ) return;

			switch( (InterfaceEventType) p_event.type ) {
				case InterfaceEventType.OPEN : {
					current = window;
					OnWindowOpen( window );
					break;
				}
				
				case InterfaceEventType.CLOSE : {
					if( window.destroyOnClose ) RemoveWindow( window );
					OnWindowClose( window );
					if( !( _list.Count > 0 ) ) return;
					// The list keeps add order, not draw order, so focus goes to the most recently
					// added remaining window, which can be the closing one when it is not removed.
					current = _list[ _list.Count - 1 ];
					break;
				}
			}
		}

		protected virtual void OnWindowOpen( CWindow p_window ) { }

		protected virtual void OnWindowClose( CWindow p_window ) { }

		protected void OnWindowDown(BaseEvent p_event) {
			CWindow window = p_event.target as CWindow;
			if( window == null ) return;
			
			current = window;
		}
	}
}
