/*
 * Display container that keeps an ordered child list and sets each child's parent link on add and
 * remove. It draws children in list order, so the last child is on top. OnDisplay draws every
 * child, grows a screen-space box around their screen rects and converts it back into local
 * bounds, and mouse-over is set when any interactive child reports it. The static optimize flag
 * skips drawing invisible containers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.branevia.ui.core {
	public class ContainerObject : InteractiveObject {
		private List< DisplayObject > _hierarchy;

		protected Rect _bounds;

		public static bool optimize = false;

		public virtual void AddChild(DisplayObject p_child) {
			// A child already in this list is ignored, so it appears at most once.
			if( _hierarchy.IndexOf( p_child ) >= 0 ) return;

			DisplayObject.SetParent( p_child, this );
			_hierarchy.Add( p_child );
		}

		public virtual void AddChildAt(int p_index, DisplayObject p_child) {
			if( _hierarchy.IndexOf( p_child ) >= 0 ) return;

			DisplayObject.SetParent( p_child, this );
			// List.Insert throws when the index is past the end of the list.
			_hierarchy.Insert( p_index, p_child );
		}

		public virtual void RemoveAll() {
			foreach( DisplayObject child in _hierarchy ) DisplayObject.SetParent( child, null );
			_hierarchy.Clear();
		}

		public virtual void RemoveChild(DisplayObject p_child) {
			if( _hierarchy.IndexOf( p_child ) < 0 ) return;

			DisplayObject.SetParent( p_child, null );
			_hierarchy.Remove( p_child );
		}
		
		public virtual void RemoveChildAt(int p_index) {
			if( p_index < 0 ) return;
			if( p_index > _hierarchy.Count - 1 ) return;

			DisplayObject child = _hierarchy[ p_index ];
			DisplayObject.SetParent( child, null );
			_hierarchy.Remove( child );
		}

		public virtual void SwapChildren(DisplayObject p_child0, DisplayObject p_child1) {
			int index0 = _hierarchy.IndexOf( p_child0 );
			if( index0 < 0 ) return;

			int index1 = _hierarchy.IndexOf( p_child1 );
			if( index1 < 0 ) return;

			DisplayObject temp = _hierarchy[ index0 ];
			_hierarchy[ index0 ] = _hierarchy[ index1 ];
			_hierarchy[ index1 ] = temp;
		}

		public virtual void SwapChildrenAt(int p_child0, int p_child1) {
			// No range checks here: a bad index throws from the list indexer.
			DisplayObject temp = _hierarchy[ p_child0 ];
			_hierarchy[ p_child0 ] = _hierarchy[ p_child1 ];
			_hierarchy[ p_child1 ] = temp;
		}

		public virtual void SetChildIndex(DisplayObject p_child, int p_index) {
			if( _hierarchy.IndexOf( p_child ) < 0 ) return;
			if( p_index < 0 ) return;
			if( p_index > _hierarchy.Count - 1 ) return;

			// Swaps with the current occupant rather than shifting: [A,B,C,D] with A set to 3
			// becomes [D,B,C,A].
			DisplayObject swap = _hierarchy[ p_index ];
			SwapChildren( p_child, swap );
		}

		public virtual int GetChildIndex(DisplayObject p_child) {
			return _hierarchy.IndexOf( p_child );
		}

		public void ToFront(DisplayObject p_child) {
			SetChildIndex( p_child, numChildren - 1 );
		}

		public void ToBack(DisplayObject p_child) {
			SetChildIndex( p_child, 0 );
		}

		public void StepBack(DisplayObject p_child) {
			// At index 0 this asks for -1, which SetChildIndex ignores; StepFront on the top child
			// likewise asks past the end.
			SetChildIndex( p_child, _hierarchy.IndexOf( p_child ) - 1 );
		}

		public void StepFront(DisplayObject p_child) {
			SetChildIndex( p_child, _hierarchy.IndexOf( p_child ) + 1 );
		}

		public virtual DisplayObject GetChildAt(int p_index) {
			return _hierarchy[ p_index ];
		}

		public virtual DisplayObject GetChildByName(string p_name) {
			foreach( DisplayObject child in _hierarchy ) {
				if( child.name == p_name ) return child;
			}

			return null;
		}

		public virtual bool Contains(DisplayObject p_child) {
			// Walks ancestors, so any descendant counts and the container itself does not.
			for( DisplayObject parent = p_child.parent; parent != null; parent = parent.parent ) {
				if( parent == this ) return true;
			}

			return false;
		}

		public int numChildren {
			get { return _hierarchy.Count; }
		}

		protected override void OnRemoved() {
			for( int i0 = _hierarchy.Count, i1 = 0; i1 < i0; i1++ ) {
				// Children lose their parent link but stay in the list.
				DisplayObject.SetParent( _hierarchy[ i1 ], null );
			}
		}

		public override Rect bounds {
			get { return _bounds; }
		}

		protected override void OnDisplay() {
			if( !_displayState.isVisible ) if( optimize ) return;	

			base.OnDisplay();
			DisplayHierarchy();
		}

		protected void DisplayHierarchy() {
			_bounds = new Rect( _p[ 0 ].x, _p[ 0 ].y, 0, 0 );

			if( _hierarchy.Count <= 0 ) return;
			
			// The box starts inverted so the first child's rect sets the real extents.
			_bounds = new Rect() { xMin = 99999, yMin = 99999, xMax = -99999, yMax = -99999 };

			for( int i1 = 0; i1 < numChildren; i1++ ) {
				DisplayObject child = _hierarchy[ i1 ];

				// Each child is displayed before its screenRect is read, so this frame's rect is
				// used.
				DisplayObject.InvokeDisplay( child );
				_bounds = DisplayObject.ExpandRect( _bounds, child.screenRect );
			}

			// The four screen-space corners go through _worldInverse and are re-boxed, so the
			// bounds are in this container's local space and enclose the box even when rotated.
			_b[ 0 ].x = _bounds.xMin;
			_b[ 0 ].y = _bounds.yMin;
			_b[ 1 ].x = _bounds.xMax;
			_b[ 1 ].y = _bounds.yMin;
			_b[ 2 ].x = _bounds.xMin;
			_b[ 2 ].y = _bounds.yMax;
			_b[ 3 ].x = _bounds.xMax;
			_b[ 3 ].y = _bounds.yMax;

			_bounds = DisplayObject.VertexRect( DisplayObject.TransformVertex( _worldInverse, _b ) );
		}

		protected override void OnMouseInside() {
			_mouseOver = false;

			foreach( DisplayObject child in _hierarchy ) {
				if( child is InteractiveObject ) {
					// The child's check runs before the OR, so every interactive child is tested,
					// not only those up to the first hit.
					_mouseOver = InteractiveObject.GetMouseOver( child as InteractiveObject ) || _mouseOver;
				}
			}
		}

		protected Vector2[] _b;

		public ContainerObject() {
			_hierarchy = new List< DisplayObject>();
			_bounds = new Rect();
			_b = new Vector2[] { Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero };
		}
	}
}
