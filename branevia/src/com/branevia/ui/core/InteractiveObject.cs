/*
 * Adds pointer and key input to display objects through a per-key state machine driven by hit
 * tests gathered during the display pass. Each visible object lists itself in a static target list
 * in OnDisplay; enabled objects under the pointer are inserted at the front, so the most recently
 * displayed hit comes first. When the Stage pops its state at the end of the pass, every listed
 * object steps its restricted keys through FSM, and only the one at index 0 is treated as under
 * the pointer. Transitions call OnInput, which turns them into bubbling mouse or key events. A
 * static stack parallel to the display stack carries mouse enabling down the tree.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.branevia.ui.core
{
	public class InteractiveObject : DisplayObject
	{
		#region Static attributes defs
		/// <summary>
		/// Objects displayed this frame in hit order. OnDisplay fills it, and the Stage's PopState
		/// consumes and clears it.
		/// </summary>
		protected static List<InteractiveObject> _targetList;
		protected static List<InteractiveObject> _tabList;

		protected static InteractiveObject _tabFocus;

		/// <summary>
		/// Inherited interaction context; mouseEnabled is ANDed down through the ancestors.
		/// </summary>
		protected struct InteractiveObjectState
		{
			public bool mouseEnabled;

			public static InteractiveObjectState identity
			{
				get
				{
					InteractiveObjectState s;
					s.mouseEnabled = true;
					return s;
				}
			}

			public void Reset()
			{
				mouseEnabled = true;
			}
		}

		protected static InteractiveObjectState _interactionState;
		protected static List<InteractiveObjectState> _interactionStack;

		/// <summary>
		/// The D_ states are entered when the key is already down while idle. A press that started
		/// elsewhere then reports OVER, STAY and UP but never DOWN or CLICK.
		/// </summary>
		protected enum InternalInputState : int
		{
			IDLE,
			OVER,
			STAY,
			OUT,
			DOWN,
			H_STAY,
			H_OUT,
			CLICK,
			UP,
			D_IDLE,
			D_OVER,
			D_STAY,
			D_UP
		}
		#endregion

		#region Static internal methods
		protected static bool GetMouseOver(InteractiveObject d)
		{
			return d._mouseOver;
		}

		protected static float PIXEL_MOUSE_HIT_BIAS = 0.01171875f;

		protected static string GetFocusName(InteractiveObject t)
		{
			if (t == null) return "";
			return t._focusName;
		}
		#endregion

		static InteractiveObject()
		{
			if (_targetList != null) return;

			_targetList = new List<InteractiveObject>();
			_tabList = new List<InteractiveObject>();
			_interactionStack = new List<InteractiveObjectState>();
			_interactionState = InteractiveObjectState.identity;
		}

		private InternalInputState[] _inputState;

		/// <summary>
		/// Folds the internal states into the public InputState. The arrays hold 512 entries
		/// indexed by key code, so the code must be below 512.
		/// </summary>
		public InputState input(KeyCode p_key)
		{
			switch (_inputState[(int)p_key])
			{
				case InternalInputState.IDLE: case InternalInputState.D_IDLE: return InputState.IDLE;
				case InternalInputState.DOWN: return InputState.DOWN;
				case InternalInputState.OVER: case InternalInputState.D_OVER: return InputState.OVER;
				case InternalInputState.H_OUT: case InternalInputState.OUT: return InputState.OUT;
				case InternalInputState.D_UP: case InternalInputState.UP: return InputState.UP;
				case InternalInputState.D_STAY: case InternalInputState.STAY: return InputState.STAY;
				case InternalInputState.H_STAY: return InputState.HOLD;
				case InternalInputState.CLICK: return InputState.CLICK;
			}
			return InputState.IDLE;
		}

		public InputState mouseState { get { return input(KeyCode.Mouse0); } }

		private bool _mouseEnabled;

		public bool mouseEnabled
		{
			get
			{
				return _mouseEnabled;
			}
			set
			{
				_mouseEnabled = value;
			}
		}

		/// <summary>
		/// The ancestors' combined mouse enabling, captured in PushState before this object's own
		/// flags narrow it.
		/// </summary>
		private bool _mouseEnabledState;
		private bool _mouseChildren;

		public bool mouseChildren
		{
			get
			{
				return _mouseChildren;
			}
			set
			{
				_mouseChildren = value;
			}
		}

		/// <summary>
		/// DOWN lasts a single frame, so HOLD covers the rest of the press.
		/// </summary>
		public bool mouseDown
		{
			get
			{
				if(mouseState == InputState.DOWN) return true;
				else if(mouseState == InputState.HOLD) return true;
				else return false;
			}
		}

		protected bool _mouseOver;

		public bool mouseOver { get { return _mouseOver; } }

		protected List<KeyCode> _restrict;

		/// <summary>
		/// The setter always starts from the three main mouse buttons and appends the other keys
		/// given; null leaves only those three, and repeated keyboard keys are kept. The getter
		/// returns a copy.
		/// </summary>
		public KeyCode[] restrict
		{
			get
			{
				return _restrict.ToArray();
			}

			set
			{
				_restrict.Clear();
				_restrict.Add(KeyCode.Mouse0);
				_restrict.Add(KeyCode.Mouse1);
				_restrict.Add(KeyCode.Mouse2);

				if (value == null) return;
				foreach(KeyCode kc in value)
				{
					switch(kc)
					{
						case KeyCode.Mouse0:
						case KeyCode.Mouse1:
						case KeyCode.Mouse2:break;
						default:
							_restrict.Add(kc);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Per-key multi-click window in seconds, 0.3 by default.
		/// </summary>
		protected float[] _multiClickTime;

		public float[] multiClickTime
		{
			get { return _multiClickTime; }
		}

		protected int[] _clickCount;

		public int[] clickCount
		{
			get
			{
				return _clickCount;
			}
		}

		public int mouseClickCount
		{
			get{ return _clickCount[(int)KeyCode.Mouse0]; }
		}

		/// <summary>
		/// _mouseChildren and _mouseEnabled narrow only what descendants inherit. This object's own
		/// check uses _mouseEnabledState, the value from its ancestors.
		/// </summary>
		protected override void PushState()
		{
			base.PushState();
			// Hidden or parentless elements lose their tab slot (-1) for this frame; the tab index
			// set on them stays.
			_tabSlot = parent == null ? -1 : (_displayState.isVisible ? _tabIndex : -1);

			_interactionStack.Add(_interactionState);
			_mouseEnabledState = _interactionState.mouseEnabled;
			_interactionState.mouseEnabled = _interactionState.mouseEnabled && (_mouseChildren && _mouseEnabled);
		}

		protected override void PopState()
		{
			base.PopState();

			_interactionState = _interactionStack[_interactionStack.Count - 1];
			_interactionStack.RemoveAt(_interactionStack.Count - 1);

            // The Stage is the outermost object, so when its PopState runs every descendant has
            // already listed itself and input for the frame can be resolved.
            if (this is Stage)
            {
				_interactionState.Reset();

				// The list position is passed, so only the front target can be over. The Stage
				// itself runs last with index 0.
				for(int i = 0; i < _targetList.Count; i ++)
				{
					if(!(_targetList[i] is Stage))
						_targetList[i].ProcessInput(i);
				}
				stage.ProcessInput(0);
				_targetList.Clear();
            }
		}

		/// <summary>
		/// Arrays are indexed by key code. _instanceCount has already been incremented by the base
		/// constructor, so _focusName shares its number with _name. Assigning null to restrict
		/// installs the three mouse buttons.
		/// </summary>
		public InteractiveObject()
		{
			_inputState    = new InternalInputState[512];
			_multiClickTime= new float[512];
			_lastClick     = new float[512];
			_clickCount    = new int[512];
			_focusName     = "$interactive" + _instanceCount;
			_tabEnabled = true;
			_tabIndex   = -1;
			_mouseEnabled = true;
			_mouseEnabledState = true;
			_mouseChildren = true;
			_restrict   = new List<KeyCode>();
			restrict = null;

			for(int i = 0; i < 512; i ++)
			{
				_multiClickTime[i] = 0.3f;
				_clickCount[i]     = 0;
				_lastClick[i]      = 0.0f;
				_inputState[i]     = InternalInputState.IDLE;
			}
		}

		/// <summary>
		/// Hit-test hook; the base version reports no hit, and overrides set _mouseOver.
		/// </summary>
		protected virtual void OnMouseInside()
		{
			_mouseOver = false;
		}

		/// <summary>
		/// Mouse0 to Mouse6 take the mouse path; any other key takes the key path.
		/// </summary>
		protected void OnInput(KeyCode p_key, InputState p_state)
		{
			switch(p_key)
			{
				case KeyCode.Mouse0:
				case KeyCode.Mouse1:
				case KeyCode.Mouse2:
				case KeyCode.Mouse3:
				case KeyCode.Mouse4:
				case KeyCode.Mouse5:
				case KeyCode.Mouse6:
					OnMouseInput(p_key, p_state); break;
				default: OnKeyInput(p_key, p_state); break;
			}
		}

		/// <summary>
		/// Only Mouse0 raises events, and only while mouseEnabled is set. A click with a count of 1
		/// gives MOUSE_CLICK; a count of 2 or more gives MOUSE_MULTI_CLICK.
		/// </summary>
		protected virtual void OnMouseInput(KeyCode p_key, InputState p_state)
		{
			int key = (int)p_key;
			if (p_state == InputState.IDLE) return;

			if(p_key == KeyCode.Mouse0)
			{
				if (!mouseEnabled) return;
				switch (p_state)
				{
					case InputState.CLICK: Dispatch(clickCount[key] <= 1 ? InterfaceEventType.MOUSE_CLICK : InterfaceEventType.MOUSE_MULTI_CLICK, true); break;
					case InputState.DOWN: Dispatch(InterfaceEventType.MOUSE_DOWN, true); break;
					case InputState.UP: Dispatch(InterfaceEventType.MOUSE_UP, true); break;
					case InputState.STAY: Dispatch(InterfaceEventType.MOUSE_STAY, true); break;
					case InputState.OVER: Dispatch(InterfaceEventType.MOUSE_OVER, true); break;
					case InputState.OUT: Dispatch(InterfaceEventType.MOUSE_OUT, true); break;
					case InputState.HOLD: Dispatch(InterfaceEventType.MOUSE_HOLD, true); break;
				}
			}
		}

		/// <summary>
		/// Keys raise only CLICK, DOWN, UP and HOLD events; OVER, OUT and STAY are not dispatched
		/// for them.
		/// </summary>
		protected virtual void OnKeyInput(KeyCode p_key, InputState p_state)
		{
			int key = (int)p_key;

			switch (p_state)
			{
				case InputState.CLICK: Dispatch(clickCount[key] <= 1 ? InterfaceEventType.INPUT_CLICK : InterfaceEventType.INPUT_MULTI_CLICK, true); break;
				case InputState.DOWN: Dispatch(InterfaceEventType.INPUT_DOWN, true); break;
				case InputState.UP: Dispatch(InterfaceEventType.INPUT_UP, true); break;
				case InputState.HOLD: Dispatch(InterfaceEventType.INPUT_HOLD, true); break;
			}
		}

		/// <summary>
		/// Runs inside Display before PopState, so _displayState still holds this object's pushed
		/// context. Hidden objects return before listing themselves, so their key states do not
		/// advance that frame.
		/// </summary>
		protected override void OnDisplay()
		{
			_mouseOver = false;
			if (!_displayState.isVisible) return;

			bool inserted = false;
            OnMouseInside();

            // With masking on, a pointer outside the viewport cancels the hit.
            if(_displayState.mask)
            {
                if(!_displayState.viewport.Contains(stage.mouse))
                    _mouseOver = false;
            }

            // A front slot needs the object's own flag, the ancestors' flag and a hit. Later
            // insertions go ahead of earlier ones, so objects displayed later come first.
            if(_mouseEnabled)
            if(_mouseEnabledState)
            if(_mouseOver)
            {
            	_targetList.Insert(0, this);
            	inserted = true;
            }

            // Objects that were not hit are still listed, so their machines keep stepping and can
            // report OUT.
            if(!inserted)
           		_targetList.Add(this);
		}

		private float[] _lastClick;

		/// <summary>
		/// Reads Input.GetKey for each restricted key and steps that key's machine. The click time
		/// and count are updated in place through ref.
		/// </summary>
		protected void ProcessInput(int p_index)
		{
			bool state = false;
			for(int i = 0; i < _restrict.Count; i++)
			{
			KeyCode kc = _restrict[i];
				int k = (int)kc;
				state = Input.GetKey(kc);

				_inputState[k] = FSM(kc, _inputState[k], _mouseOver && p_index == 0, state, ref _lastClick[k], ref _clickCount[k], _multiClickTime[k]);
			}
		}

		protected string _focusName;

		/// <summary>
		/// Steps one key per frame from its current state; p_over is "pointer over and topmost",
		/// p_down is "key down". One-frame states such as OVER, CLICK and OUT advance on the next
		/// call.
		/// </summary>
		private InternalInputState FSM(KeyCode kc, InternalInputState current, bool p_over, bool p_down, ref float p_lastClick, ref int p_clickCount, float p_multiClickTime)
		{
			switch(current)
			{
				// A key held before the pointer arrives goes to D_IDLE, so it cannot become a DOWN
				// or CLICK here.
				case InternalInputState.IDLE:
					if(p_down)
					{
						return InternalInputState.D_IDLE;
					}
					else
					if(p_over)
					{
						OnInput(kc, InputState.OVER);
						return InternalInputState.OVER;
					}
					return current;
				// OVER, OUT, CLICK, H_OUT and UP last one frame and advance silently on the next
				// call.
				case InternalInputState.OVER:
					return InternalInputState.STAY;
				case InternalInputState.STAY:
					if(!p_over)
					{
						OnInput(kc, InputState.OUT);
						return InternalInputState.OUT;
					}
					else
					if(p_down)
					{
						OnInput(kc, InputState.DOWN);
						return InternalInputState.DOWN;
					}
					OnInput(kc, InputState.STAY);
					return current;
				case InternalInputState.DOWN:
					OnInput(kc, InputState.HOLD);
					return InternalInputState.H_STAY;
				case InternalInputState.OUT:
					return InternalInputState.IDLE;
				// Leaving while held reports UP and then OUT.
				case InternalInputState.H_STAY:
					if(!p_over)
					{
						OnInput(kc, InputState.UP);
						OnInput(kc, InputState.OUT);
						return InternalInputState.H_OUT;
					}
					else
					if(!p_down)
					{
						// Presses released within p_multiClickTime seconds of the first click of a
						// series add to the count; the series start time is only reset when the gap
						// is exceeded, so the window is measured from that first click.
						if(Time.realtimeSinceStartup - p_lastClick <= p_multiClickTime)
						{
							// Example: a first release at 10.0 s sets the count to 1 and the start
							// time to 10.0; a release at 10.2 s makes the count 2, giving a
							// multi-click; a release at 10.35 s exceeds 0.3 and restarts the count
							// at 1.
							p_clickCount += 1;
						}
						else
						{
							p_clickCount = 1;
							p_lastClick = Time.realtimeSinceStartup;
						}
						OnInput(kc, InputState.UP);
						OnInput(kc, InputState.CLICK);
						return InternalInputState.CLICK;
					}
					else
					OnInput(kc, InputState.HOLD);
					return current;
				case InternalInputState.H_OUT:
					return InternalInputState.UP;
				// Returns to STAY, so a further press needs the pointer to still be over.
				case InternalInputState.CLICK:
					return InternalInputState.STAY;
				case InternalInputState.UP:
					return InternalInputState.IDLE;

				/* DRAG */
				case InternalInputState.D_IDLE:
					// Releasing a key held from elsewhere returns to IDLE with no event.
					if(!p_down)
					{
						return InternalInputState.IDLE;
					}
					else
					if(p_over)
					{
						OnInput(kc, InputState.OVER);
						return InternalInputState.D_OVER;
					}
					return current;
				case InternalInputState.D_OVER:
					OnInput(kc, InputState.STAY);
					return InternalInputState.D_STAY;
				// Releasing while over goes through D_UP to STAY. Leaving while held reports OUT,
				// and then IDLE, which goes back to D_IDLE if the key is still down.
				case InternalInputState.D_STAY:
					if(!p_down)
					{
						OnInput(kc, InputState.UP);
						return InternalInputState.D_UP;
					}
					else
					if(!p_over)
					{
						OnInput(kc, InputState.OUT);
						return InternalInputState.OUT;
					}
					OnInput(kc, InputState.STAY);
					return current;
				case InternalInputState.D_UP:
					OnInput(kc, InputState.STAY);
					return InternalInputState.STAY;
			}
			return current;
		}

		/// <summary>
		/// -1 by default. _tabSlot is this frame's copy, and PushState sets it to -1 when the
		/// object is hidden or has no parent.
		/// </summary>
		protected int _tabIndex;
		protected int _tabSlot;

		public int tabIndex
		{
			get
			{
				return _tabIndex;
			}
			set
			{
				_tabIndex = value;
			}
		}

		protected bool _tabEnabled;

		public bool tabEnabled
		{
			get
			{
				return _tabEnabled;
			}

			set
			{
				_tabEnabled = value;
			}
		}
	}	
}
