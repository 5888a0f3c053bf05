/*
 * Keeps screens by enum id and switches between them one at a time: the first Call opens and shows
 * the target directly, and later calls hand the switch to the current screen's Change transition.
 * No call is accepted while any child screen is in a transition.
 */
using System;
using System.Collections.Generic;
using com.branevia.ui.core;

namespace com.branevia.ui.component {
	public class ScreenContainer : ContainerObject {
		protected Dictionary< System.Enum, CScreen > _table;
		protected CScreen _current;
		public CScreen current {
			get { return _current; }
		}
		
		protected bool active {
			get {
				for( int i0 = numChildren, i1 = 0; i1 < i0; i1++ ) {
					CScreen screen = GetChildAt( i1 ) as CScreen;
					if( screen == null ) continue;

					if( screen.active ) return true;
				}

				return false;
			}
		}
		
		public void AddScreen(System.Enum p_id, CScreen p_screen) {
			// A duplicate id is ignored and the new screen is not added.
			if( _table.ContainsKey( p_id ) ) return;

			p_screen.id = p_id;
			_table[ p_id ] = p_screen;
			AddChild( p_screen );
		}
		
		public void RemoveScreen(System.Enum p_id) {
			if( !_table.ContainsKey( p_id ) ) return;

			if( _current == _table[ p_id ] ) _current = null;
			RemoveChild( _table[ p_id ] );
			_table[ p_id ].id = null;
			_table.Remove( p_id );
		}
		
		public void Call( System.Enum p_id ) {
			CScreen target = GetScreen( p_id );
			if( target == null ) return;

			Call( target );
		}
		
		public void Call(CScreen p_target) {
			if( active ) return;

			if( p_target == null ) return;
			// Contains walks the parent chain, so the target may be any descendant, not only a
			// screen added with AddScreen.
			if( !Contains( p_target ) ) return;

			if( current != null ) {
				current.Change( p_target );
				// current points at the target at once, before the old screen's hide has
				// completed.
				_current = p_target;
			} else {
				_current = p_target;
				_current.ScreenOpen();
				_current.ScreenShow();
			}
		}
		
		private CScreen GetScreen(System.Enum p_id) {
			if( !_table.ContainsKey( p_id ) ) return null;

			return _table[ p_id ];
		}
		
		public ScreenContainer() {
			_table = new Dictionary< System.Enum, CScreen >();
		}
	}
}
