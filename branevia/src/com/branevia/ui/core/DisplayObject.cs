/*
 * Base node of an immediate-mode UI tree that is walked and drawn every frame. Display saves the
 * shared static drawing state on a static stack, then rebuilds the local matrix from position,
 * pivot, scale, rotation and skew, sized against the parent's quad. It composes that matrix with
 * the inherited world matrix and maps the stage mouse into local space. It then pushes its own
 * matrix, color and visibility into the shared state, sets GL.modelview and GUI.color, runs the
 * update and draw hooks and events, and pops the state back. Because the state is static, every
 * push must be matched by a pop, and display calls made before the pop inherit the pushed context.
 * Events reach local listeners and can bubble up the parent chain.
 */
using System.Collections.Generic;
using UnityEngine;
using com.branevia.math;

namespace com.branevia.ui.core
{
	public class DisplayObject : EventDispatcher<InterfaceEventType>
	{
		#region Static internal methods
		/// <summary>
		/// Snapshot of the inherited drawing context: accumulated render and world matrices,
		/// viewport, visibility, mask flag, nesting depth and multiplied color.
		/// </summary>
		protected struct DisplayObjectState
		{
			public Matrix4x4 world;
			public Matrix4x4 render;
			public Rect viewport;
			public Vector2 viewportAdjust;
			public bool visible;
			public bool mask;
			public int depth;
			public Color color;

			/// <summary>
			/// Flips the viewport to a bottom-left origin and rounds it. Example: with
			/// Screen.height 600 and viewport y 100, height 50, the result is y = 600-50-100 = 450.
			/// A y below -height is clamped: y -80, height 50 gives Max(-80,-50) = -50, so y = 600.
			/// </summary>
			public Rect correctViewport
			{
				get
				{
					Rect r = viewport;
					float h = Screen.height;

					r.x = Mathf.Round(r.x);
					r.y = Mathf.Round(h - r.height - Mathf.Max(r.y, -r.height));
					r.width  = Mathf.Round(r.width);
					r.height = Mathf.Round(r.height);

					return r;
				}
			}

			/// <summary>
			/// Alpha 0 still counts as visible; only a negative alpha or a false flag hides.
			/// </summary>
			public bool isVisible
			{
				get
				{
					return color.a >= 0 && visible;
				}
			}

			/// <summary>
			/// Sets the same values as identity. PopState calls it once the stack is empty.
			/// </summary>
			public void Reset()
			{
				render   = Matrix4x4.identity;
				world    = Matrix4x4.identity;
				color    = Color.white;
				viewport = new Rect(0, 0, Screen.width, Screen.height);
				visible  = true;
				mask     = false;
				depth    = 0;
				viewportAdjust = Vector2.zero;
			}

			public static DisplayObjectState identity
			{
				get
				{
					DisplayObjectState s;
					float sw = Screen.width, sh = Screen.height;

					s.world    = Matrix4x4.identity;
					s.render   = Matrix4x4.identity;
					s.color    = Color.white;
					s.visible  = true;
					s.depth    = 0;
					s.mask     = false;
					s.viewportAdjust = Vector2.zero;
					s.viewport = new Rect(0, 0, sw, sh);
					return s;
				}
			}
		}

		/// <summary>
		/// Shared by all instances; holds the context of whatever is being displayed right now.
		/// </summary>
		protected static DisplayObjectState _displayState;
		/// <summary>
		/// States saved by Display before it changes _displayState; PopState takes them back in
		/// reverse order.
		/// </summary>
		protected static List<DisplayObjectState> _displayStack;

		/// <summary>
		/// With a non-null p, t is first removed from its old parent with REMOVED hooks, then
		/// attached with ADDED hooks. With a null p, only _parent is cleared and the REMOVED hooks
		/// run. In that case the old parent's RemoveChild is not called here.
		/// </summary>
		protected static void SetParent(DisplayObject t, ContainerObject p)
		{
			if(p != null)
			{
				if(t._parent != null)
				{
					t._parent.RemoveChild(t);
					t.OnRemoved();
					t.Dispatch(InterfaceEventType.REMOVED, false);
				}
				t._parent = null;
			}

			t._parent = p;

			if(p != null)
			{ 
				t.OnAdded();
				t.Dispatch(InterfaceEventType.ADDED, false);
				return;
			}
			t.OnRemoved();
			t.Dispatch(InterfaceEventType.REMOVED, false);
		}

		/// <summary>
		/// Static entry point so subclasses can run Display on another instance.
		/// </summary>
		protected static void InvokeDisplay(DisplayObject t)
		{
			t.Display();
		}

		#endregion

		protected static uint _instanceCount;

		/// <summary>
		/// Returns early if the stack already exists, so the shared state is not rebuilt.
		/// </summary>
		static DisplayObject()
		{
			if (_displayStack != null) return;

			_instanceCount = 0;
			_displayStack  = new List<DisplayObjectState>();
			_displayState  = DisplayObjectState.identity;
		}

		protected ContainerObject _parent;

		public ContainerObject parent
		{
			get { return _parent; }
		}

		public Stage stage
		{
			get
			{
				return InterfaceBehaviour.instance.stage;
			}
		}

		protected Color _color;

		public Color color
		{
			get { return _color; }
			set { _color = value; }
		}

		public float alpha
		{
			get { return _color.a; }
			set { _color.a = value; }
		}

		protected bool _visible;

		public bool visible
		{
			get { return _visible; }
			set { _visible = value; }
		}

		/// <summary>
		/// Empty hook called by Display after the bounds update and before PushState.
		/// </summary>
		protected virtual void UpdateColor()
		{
			
		}

		protected RectGuide _scale9Grid;
		/// <summary>
		/// The setter copies the four edges into the existing field instead of assigning value.
		/// </summary>
		public virtual RectGuide scale9Grid
		{
			get { return _scale9Grid; }
			set
			{
				_scale9Grid.left   = value.left;
				_scale9Grid.right  = value.right;
				_scale9Grid.top    = value.top;
				_scale9Grid.bottom = value.bottom;
			}
		}

		protected float _x, _y;

		public float x
		{
			get { return _x; }
			set { _x = value; }
		}

		public float y
		{
			get { return _y; }
			set { _y = value; }
		}

		protected float _px,  _py;

		public float px
		{
			get { return _px; }
			set { _px = value; }
		}

		public float py
		{
			get { return _py; }
			set { _py = value; }
		}

		protected float _sx, _sy;

		public float sx
		{
			get { return _sx; }
			set { _sx = value; }
		}

		public float sy
		{
			get { return _sy; }
			set { _sy = value; }
		}

		protected float _rotation;

		/// <summary>
		/// Cached trigonometry of the negated angle. rotation sets all three; skx and sky each
		/// overwrite one sine.
		/// </summary>
		protected float _xsin;
		protected float _ysin;
		protected float _cos;

		/// <summary>
		/// The getter returns the stored sine, not degrees. Example: skx = 30 stores sin(-30°) =
		/// -0.5.
		/// </summary>
		public float skx
		{
			get { return _ysin; }
			set { _ysin = Mathf.Sin(value*-Mathf.Deg2Rad); }
		}

		public float sky
		{
			get { return _xsin; }
			set { _xsin = Mathf.Sin(value*-Mathf.Deg2Rad); }
		}
		
		/// <summary>
		/// rotation is assigned before nothing else that touches the sines, so these overloads
		/// reset any earlier skx or sky.
		/// </summary>
		public void Transform(float p_px, float p_py, float p_x, float p_y, float p_rotation, float p_sx, float p_sy, ReferenceFlag p_reference)
		{
			px       = p_px;
			py       = p_py;
			x        = p_x;
			y        = p_y;
			rotation = p_rotation;
			sx       = p_sx;
			sy       = p_sy;
			reference= p_reference;
		}

		public void Transform(float p_px, float p_py, float p_x, float p_y, float p_rotation, ReferenceFlag p_reference)
		{
			px       = p_px;
			py       = p_py;
			x        = p_x;
			y        = p_y;
			rotation = p_rotation;
			reference= p_reference;
		}

		public void Transform(float p_px, float p_py, float p_x, float p_y, ReferenceFlag p_reference)
		{
			px       = p_px;
			py       = p_py;
			x        = p_x;
			y        = p_y;
			reference= p_reference;
		}

		public float rotation
		{
			get { return _rotation; }
			set
			{ 
				_rotation = value;

				// Angle is negated and converted from degrees to radians;
				// both sines start equal so there is no skew until skx or sky is set.
				_cos  = Mathf.Cos(value = (value*-Mathf.Deg2Rad));
				_xsin = _ysin = Mathf.Sin(value);
			}
		}

		protected ReferenceFlag _reference;

		public ReferenceFlag reference
		{
			get { return _reference; }
			set { _reference = value; }
		}

		protected Matrix4x4 _transform;

		public Matrix4x4 transform { get { return _transform; } }

		protected Matrix4x4 _world, _worldInverse;

		public Matrix4x4 world { get { return _world; } }

		/// <summary>
		/// Builds a 2D affine matrix. The linear part is [cos*sx, ysin*sy; -xsin*sx, cos*sy], and
		/// the translation is that linear part applied to the pivot offset, plus the position.
		/// Reference flags make size, pivot and position fractions of the parent quad. Example:
		/// width 0.5 with SIZE_X in an 800-wide parent gives a quad width of 400. px 0.5 with
		/// PIVOT_X then gives quad.x = -200, so with no rotation and sx 1, m03 = x - 200.
		/// </summary>
		protected virtual void UpdateTRS()
		{
			// Without a parent, any relative flag scales to zero.
			float pw = _parent == null ? 0.0f : _parent._quad.width;
			float ph = _parent == null ? 0.0f : _parent._quad.height;

			if(_lpw <= _lph)
			{
				_lpw = pw;
				_lph = ph;
			}

			_quad.width    = (_reference & ReferenceFlag.SIZE_X) != 0 ? width*pw : width;
			_quad.height   = (_reference & ReferenceFlag.SIZE_Y) != 0 ? height*ph : height;
			_quad.x        = (_reference & ReferenceFlag.PIVOT_X) != 0 ? -px*_quad.width : -px;
			_quad.y        = (_reference & ReferenceFlag.PIVOT_Y) != 0 ? -py*_quad.height : -py;
			// Only the far corners are written. _p[0] stays at the origin, giving the corners
			// (0,0), (w,0), (0,h), (w,h).
			_p[1].x        = _p[3].x = _quad.width;
			_p[2].y        = _p[3].y = _quad.height;
			_transform.m00 = _cos  *sx;
			_transform.m01 = _ysin *sy;
			_transform.m02 = 0.0f;
			_transform.m10 = -_xsin*sx;
			_transform.m11 = _cos  *sy;
			_transform.m12 = 0.0f;
			_transform.m20 = 0.0f;
			_transform.m21 = 0.0f;
			_transform.m22 = 1;
			_transform.m03 = _transform.m00*_quad.x + _transform.m01*_quad.y + ((_reference & ReferenceFlag.POSITION_X) != 0 ? x*pw : x);
			_transform.m13 = _transform.m10*_quad.x + _transform.m11*_quad.y + ((_reference & ReferenceFlag.POSITION_Y) != 0 ? y*ph : y);
			// At this point _displayState.world still holds the parent's world, because PushState
			// has not run yet.
			_world         = _displayState.world*_transform;
			_worldInverse  = _world.inverse;
		}

		protected float _mouseX, _mouseY;

		/// <summary>
		/// Maps the stage mouse into local space through the inverse world, then stores the
		/// screen-space corners and their bounding rect.
		/// </summary>
		protected virtual void UpdateCSD()
		{
			Vector3 t = Vector3.zero;
			t.x = stage.mouseX;
			t.y = stage.mouseY;
			t = _worldInverse.MultiplyPoint3x4(t);
			_mouseX = t.x;
			_mouseY = t.y;

			_sp = TransformVertex(_world, _p);
			_screenRect = VertexRect(_sp);
		}

		public virtual float mouseX { get { return _mouseX; } }
		public virtual float mouseY { get { return _mouseY; } }
		public Vector2 mouse { get { return new Vector2(mouseX, mouseY);} }

		/// <summary>
		/// Divides by the quad size, so a zero width or height yields an infinite or NaN value.
		/// </summary>
		public float relativeMouseX { get { return _mouseX/_quad.width; } }
		public float relativeMouseY { get { return _mouseY/_quad.height; } }
		public Vector2 relativeMouse { get { return new Vector2(relativeMouseX, relativeMouseY); } }

		/// <summary>
		/// Narrows the shared context for descendants. The render matrix chains, world is replaced
		/// by the already-composed _world, color is multiplied per channel (alpha 0.5 under 0.5
		/// gives 0.25), and visibility is ANDed.
		/// </summary>
		protected virtual void PushState()
		{
			_displayState.depth ++;
			_displayState.render = _displayState.render*_transform;
			_displayState.world  = _world;
			_displayState.color *= _color;
			_displayState.visible = _displayState.visible && _visible;
		}

		/// <summary>
		/// Restores the saved context. When the outermost object pops and the stack empties, the
		/// state is reset to a full-screen identity.
		/// </summary>
		protected virtual void PopState()
		{
			_displayState = _displayStack[_displayStack.Count - 1];
			_displayStack.RemoveAt(_displayStack.Count - 1);

			if (_displayStack.Count > 0) return;
			_displayState.Reset();
		}

		protected virtual void OnInitialize()
		{
			
		}

		protected virtual void OnUpdate()
		{
			
		}

		protected virtual void OnDraw()
		{
			
		}

		protected virtual void OnAdded()
		{
			
		}

		protected virtual void OnRemoved()
		{
			
		}

		protected virtual void OnDisplay()
		{
			
		}

		/// <summary>
		/// Step order matters: save, rebuild the matrices and screen bounds, push, apply to GL and
		/// GUI, run the hooks, pop, and then restore GL and GUI for the caller.
		/// </summary>
		protected virtual void Display()
		{
			_displayStack.Add(_displayState);

			UpdateTRS();
			UpdateCSD();
			UpdateColor();
			PushState();

			GL.modelview     = _displayState.render;
			GUI.color        = _displayState.color;

			OnUpdate();
			Dispatch(InterfaceEventType.UPDATE, false);

			// UPDATE fires even when hidden; DRAW fires only when visible.
			if(_displayState.isVisible)
			{
				OnDraw();
				Dispatch(InterfaceEventType.DRAW, false);
			}
			OnDisplay();

			PopState();

			GL.modelview = _displayState.render;
			GUI.color    = _displayState.color;

			// INITIALIZE fires once, after the first full pass, so matrices and bounds are already
			// filled in.
			if(!_initialized)
			{
				_initialized = true;
				OnInitialize();
				Dispatch(InterfaceEventType.INITIALIZE, false);
			}
		}

		protected float _width, _height, _lpw, _lph;

		public virtual float width
		{
			get { return _width; }
			set { _width = value; }
		}

		public virtual float height
		{
			get { return _height; }
			set { _height = value; }
		}

		protected Rect _quad;

		public Rect quad { get { return _quad; } }

		/// <summary>
		/// With no argument, returns the bounds in the parent's space using the local matrix; any
		/// other matrix gives the bounds under that matrix.
		/// </summary>
		public Rect rect(Matrix4x4? p_transform = null)
		{
			Matrix4x4 t = !p_transform.HasValue ? _transform : p_transform.Value;
			return VertexRect(TransformVertex(t, _p));
		}
		

		protected Vector2[] _p;
		protected Vector2[] _sp;

		/// <summary>
		/// Returns a new array. Each Vector2 is widened with z = 0, and the z is dropped on return.
		/// </summary>
		protected static Vector2[] TransformVertex(Matrix4x4 p_transform, Vector2[] p_vertex)
		{
			Vector2[] v = new Vector2[p_vertex.Length];

			for(int i = 0; i < p_vertex.Length; i ++)
				v[i] = p_transform.MultiplyPoint3x4(p_vertex[i]);

			return v;
		}

		/// <summary>
		/// Axis-aligned bounds seeded from the first vertex, so the array needs at least one
		/// element.
		/// </summary>
		protected static Rect VertexRect(Vector2[] p_vertex)
		{
			Rect r = new Rect(p_vertex[0].x, p_vertex[0].y, 0, 0);

			for(int i = 1; i < p_vertex.Length; i ++)
			{
				if(p_vertex[i].x < r.xMin)
					r.xMin = p_vertex[i].x;
				else if(p_vertex[i].x > r.xMax)
					r.xMax = p_vertex[i].x;
				if(p_vertex[i].y < r.yMin)
					r.yMin = p_vertex[i].y;
				else if(p_vertex[i].y > r.yMax)
					r.yMax = p_vertex[i].y;
			}
			return r;
		}

		/// <summary>
		/// Smallest rect covering both inputs.
		/// </summary>
		protected static Rect ExpandRect(Rect p_source, Rect p_target)
		{
			return new Rect()
			{
				xMin = Mathf.Min(p_source.xMin, p_target.xMin),
				yMin = Mathf.Min(p_source.yMin, p_target.yMin),
				xMax = Mathf.Max(p_source.xMax, p_target.xMax),
				yMax = Mathf.Max(p_source.yMax, p_target.yMax)
			};
		}

		/// <summary>
		/// Returns the stored array itself, as filled by the last UpdateCSD.
		/// </summary>
		protected static Vector2[] ScreenVertex(DisplayObject p_d)
		{
			return p_d._sp;
		}

		protected Rect _screenRect;

		public virtual Rect screenRect
		{
			get { return _screenRect; }
		}

		public virtual Rect bounds
		{
			get
			{
				return _screenRect;
			}
		}

		protected string _name;

		public string name
		{
			get { return _name; }
			set { _name = value; }
		}

		protected bool _initialized;

		public bool initialized
		{
			get
			{
				return _initialized;
			}
		}

		/// <summary>
		/// The counter is static and shared by every subclass, so the default names such as
		/// "$Button7" number all instances together. The object starts with an identity transform
		/// and four zero corners.
		/// </summary>
		public DisplayObject()
		{
			_instanceCount += 1;
			_name   = "$" + GetType().Name + _instanceCount;
			_x      = _y      = _px = _py = _width = _height = _rotation = _mouseX = _mouseY = 0;
			_sx     = _sy     = 1;
			_color  = Color.white;
			_visible = true;
			_initialized = false;
			_cos = 1.0f; _ysin = _xsin = 0.0f;
			_world = _transform = Matrix4x4.identity;
			_p = new []
			     { 
			     	Vector2.zero, 
			     	Vector2.zero, 
			     	Vector2.zero, 
			     	Vector2.zero
			     };
			_sp = new [] 
				{
					Vector2.zero,
					Vector2.zero,
					Vector2.zero,
					Vector2.zero
				};
			_lph = _lpw = 0;
			_scale9Grid = RectGuide.zero;
			_reference = ReferenceFlag.NONE;
		}

		/// <summary>
		/// Builds a fresh event. When p_propagate is false, stopPropagation is set so that only
		/// this object's listeners receive it. When it is true, the event is handed to the parent's
		/// override, which keeps climbing.
		/// </summary>
		protected void Dispatch(InterfaceEventType p_type, bool p_propagate, params object[] p_args)
		{
			InterfaceEvent e = new InterfaceEvent(p_type);
			e.currentTarget = this; e.target = this; e.stopPropagation = !p_propagate;
			e.args = p_args;
			base.Dispatch(e);

			if (!p_propagate) return;
			if (parent == null) return;
			parent.Dispatch(e);
		}	

		/// <summary>
		/// Retargets currentTarget at each level and delivers locally. It checks stopPropagation
		/// only after delivery, so a flag set during delivery halts bubbling. Events that are not
		/// InterfaceEvents never bubble.
		/// </summary>
		public override void Dispatch(BaseEvent p_event)
		{
			InterfaceEvent e = p_event as InterfaceEvent;
			if (p_event is InterfaceEvent) 
			{
				e.currentTarget = this;
			}

			base.Dispatch(p_event);

			if (e == null) return;
			if (e.stopPropagation) return;
			if (parent == null) return;
			parent.Dispatch(e);
		}
	}
}
