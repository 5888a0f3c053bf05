/*
 * Component that holds one Shape per enum state in an inner container and shows only the current
 * state's shape. The state setter accepts only states that have a shape, lets OnState rewrite the
 * value and then swaps visibility. A style change rebuilds the shapes and reapplies the previous
 * state.
 */
using System;
using com.branevia.ui.core;
using System.Collections.Generic;

namespace com.branevia.ui.component {
	public class StateComponent : UIComponent {
		protected Dictionary< System.Enum, Shape > _table;
		protected ContainerObject _container;

		public override string style {
			set {
				// If the new style has no shape for the saved state, the setter ignores it and
				// _state keeps the old value.
				System.Enum state = _state;
				ClearState();

				base.style = value;

				this.state = state;
			}
		}

		protected System.Enum _state;
		public System.Enum state {
			get {
				return _state; 
			}
			set {
				if( !_table.ContainsKey( value ) ) return;

				System.Enum old = _state;
				// OnState may rewrite the value it is given, as CToggle does with the TOGGLE
				// flag.
				_state = OnState( value );

				// The value OnState returns must have a shape too, since OnStateChange looks it up
				// directly.
				OnStateChange( old, _state );
			}
		}

		public override bool enabled {
			set {
				base.enabled = value;
				state = value ? InputState.NONE : InputState.DISABLE;
			}
		}

		
		protected void AddState(System.Enum p_state, ShapeFile p_data) {
			if( _table.ContainsKey( p_state ) ) {
				RemoveState( p_state );
			}
			
			Shape shape = new Shape( p_data );
			shape.visible = false;
			_table[ p_state ] = shape;
			_container.AddChild( shape );
		}

		protected void RemoveState(System.Enum p_state) {
			if( !_table.ContainsKey( p_state ) ) return;

			_container.RemoveChild( _table[ p_state ] );
			_table.Remove( p_state );
		}

		protected Shape GetState(System.Enum p_state) {
			return _table[ p_state ];
		}

		protected void ClearState() {
			// Keys are copied because RemoveState changes the dictionary during the loop.
			foreach( System.Enum key in new List< System.Enum >( _table.Keys ) ) RemoveState( key );
		}
		
		protected virtual System.Enum OnState(System.Enum p_state) {
			return p_state;
		}

		protected virtual void OnStateChange(System.Enum p_old, System.Enum p_new) {
			Shape old = GetState( p_old );
			Shape new_one = GetState( p_new );

			// While not yet initialized, the shape is sized and shown even when old and new are
			// the same, so the first state appears.
			if( _initialized ) if( old == new_one ) return;

			new_one.width = _quad.width;
			new_one.height = _quad.height;

			old.visible = false;
			new_one.visible = true;
		}

		protected override void UpdateTRS() {
			base.UpdateTRS();

			if( !_table.ContainsKey( _state ) ) return;

			Shape shape = _table[ _state ];
			shape.width = _container.width = _quad.width;
			shape.height = _container.height = _quad.height;
		}

		protected override void OnInitialize ()
		{
			state = _state;
		}

		public StateComponent() {
			_table = new Dictionary< System.Enum, Shape >();
			_state = InputState.NONE;

			_container = new ContainerObject();
			mouseChildren = false;
			AddChild( _container );
		}
	}
}
