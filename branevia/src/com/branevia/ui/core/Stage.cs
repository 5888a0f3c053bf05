/*
 * Root of the display tree, sized to the screen, with the mouse read in top-left GUI coordinates.
 * Display reads Event.current, so Update must be called during an OnGUI pass. Each pass records
 * time on Repaint, dispatches RESIZE when the screen size changes, and draws a hidden named
 * control before the base draws the children.
 */
using UnityEngine;

using com.branevia.system;

namespace com.branevia.ui.core
{
	public class Stage : ContainerObject
	{

		private float _lw, _lh;
		private float _deltaTime, _time;

		protected InteractiveObject _focus;


		public override float width
		{
			// Never returns zero, so code that divides by the stage size, such as TextField's view
			// ratios, stays finite.
			get{ return Screen.width <= 0 ? 1 : Screen.width;	}
		}

		public override float height
		{
			get{ return Screen.height <= 0 ? 1 : Screen.height; }
		}

		public override float mouseX
		{
			get{ return Input.mousePosition.x; }
		}
		
		public override float mouseY
		{
			// Input.mousePosition counts from the bottom of the screen. With Screen.height 600, a
			// raw y of 100 becomes 500.
			get{ return Screen.height - Input.mousePosition.y; }
		}
		
		public ContainerObject parent
		{
			get{ return null; }
		}
		
		protected override void PushState()
		{
			// The GL matrix is saved and reset before the base push and popped after the base pop,
			// so the whole tree starts from an identity matrix.
			GL.PushMatrix();
			GL.LoadIdentity();

			base.PushState();
		}

		protected override void PopState()
		{	
			if(_targetList.Count > 0) {
			}

			base.PopState();

			GL.PopMatrix();
		}

		protected override void OnMouseInside()
		{
			_mouseOver = false;
			if(_mouseX >= 0 && _mouseY >= 0 && _mouseX <= width && _mouseY <= height) {
				_mouseOver = true;
			}
		}

		public Stage()
		{
			_lw = 0f;
			_lh = 0f;

			name = "$stage";
		}

		public float deltaTime
		{
			get{ return _deltaTime; }
		}
		
		public float time
		{
			get{ return _time; }
		}

		protected float __time
		{
			set {
				// The delta is the gap between successive assignments. The first assignment starts
				// from zero, so its delta equals the time since startup.
				_deltaTime = value - _time;
				_time = value;
			}
		}

		public bool fullScreen
		{
			get{ return Screen.fullScreen; }
			set{ Screen.fullScreen = value; }
		}

		public InteractiveObject focus
		{
			get{ return _focus; }
			set{
				if(_focus == value) return;
				// Null refocuses the stage itself, whose hidden control carries its focus name.
				_focus = value == null ? stage : value;
				GUI.FocusControl(GetFocusName(_focus));
			}
		}

		public void Update()
		{
			Display();
		}
		
		protected override void Display()
		{
			if(Event.current.type == EventType.Repaint) {
				this.__time = Time.realtimeSinceStartup;
			}

			// Either dimension changing dispatches RESIZE once. The sizes are then stored, so the
			// next pass compares against these values.
			if(Mathf.Abs(width - _lw) > 0) {
				UpdateSize();
			}
			else if(Mathf.Abs(height - _lh) > 0) {
				UpdateSize();
			}
			_lw = width;
			_lh = height;
			GUI.SetNextControlName(_focusName);
			// A zero-size, off-screen text area with the stage's focus name, so GUI.FocusControl
			// has a control to land on when the stage takes focus.
			GUI.TextArea(new Rect(-10, -10, 0, 0), "");
			
			
			base.Display();
		}

		protected void UpdateSize()
		{
			this.Dispatch(InterfaceEventType.RESIZE);
		}
	}
}
