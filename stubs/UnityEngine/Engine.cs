// Stand-in for the Unity 4 engine (UnityEngine.dll): the player loop that the host drives (levels,
// script messages, frames), simulated time, the screen, input and the log.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The engine player's loop, driven by the host: it registers the levels, loads level 0 and
	/// calls Frame() once a frame.
	/// </summary>
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<int, Action> _levels = new Dictionary<int, Action>();
		static readonly List<Component> _pendingAwake = new List<Component>();
		static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Queue<Event> _events = new Queue<Event>();
		static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
		static bool _loading;
		static int _pendingLevel = -1;

		/// <summary>Seconds each frame advances the clocks.</summary>
		public static float step = 0.02f;

		/// <summary>Where Application.ExternalCall goes: the page's script, played by the host.</summary>
		public static Action<string, object[]> externalCall;

		/// <summary>Called at the start of each frame, before the scripts run: the host's part.</summary>
		public static Action frameStarted;

		/// <summary>Told when the game asks for a level the host has not registered.</summary>
		public static Action<int> levelMissing;

		/// <summary>Exceptions that scripts threw during messages (logged as the engine does).</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();

		/// <summary>What the last Repaint drew.</summary>
		public static List<GUI.Drawn> drawn = new List<GUI.Drawn>();

		public static void RegisterLevel(int index, Action build) { _levels[index] = build; }

		/// <summary>Destroys every object and forgets the levels, the clocks and the input.</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray()) g.DestroyNow();
			objects.Clear(); _levels.Clear(); _pendingAwake.Clear(); _destroyQueue.Clear(); _events.Clear(); exceptions.Clear();
			_pendingLevel = -1; externalCall = null; levelMissing = null; frameStarted = null;
			Time.Reset(); Input.Reset(); GUI.Reset(); GL.Reset();
			Screen.width = 900; Screen.height = 500; Screen.fullScreen = false;
			Application.loadedLevel = -1; AudioListener.volume = 1;
		}

		/// <summary>Loads a level at once: what is not kept is destroyed, the level is built and woken.</summary>
		public static bool LoadLevel(int index)
		{
			Action build;
			if (!_levels.TryGetValue(index, out build))
			{
				if (levelMissing != null) levelMissing(index);
				else Debug.Log("Level " + index + " couldn't be loaded: the player has no level with that index.");
				return false;
			}
			bool first = Application.loadedLevel < 0;
			foreach (GameObject g in objects.ToArray())
				if (g.transform.parent == null && !g.keep) g.DestroyNow();
			_loading = true;
			try { build(); } finally { _loading = false; }
			Application.loadedLevel = index;
			AwakePending();
			if (!first) foreach (MonoBehaviour b in Behaviours()) Call(b, "OnLevelWasLoaded", index);
			return true;
		}

		internal static void RequestLevel(int index) { _pendingLevel = index; }

		/// <summary>Queues a mouse or key event for the next frame's OnGUI calls.</summary>
		public static void QueueEvent(Event e) { _events.Enqueue(e); }

		public static void Frame()
		{
			Time.Advance(step);
			Input.BeginFrame();
			if (frameStarted != null) Run(frameStarted);
			foreach (MonoBehaviour b in Behaviours())
				if (!b.started) { b.started = true; Call(b, "Start"); }
			if (Time.timeScale > 0) foreach (MonoBehaviour b in Behaviours()) if (b.started) Call(b, "FixedUpdate");
			foreach (MonoBehaviour b in Behaviours()) if (b.started) Call(b, "Update");
			foreach (MonoBehaviour b in Behaviours())
				foreach (Coroutine c in b.coroutines.ToArray()) { Run(c.Step); if (c.done) b.coroutines.Remove(c); }

			while (_events.Count > 0) Gui(_events.Dequeue());
			Gui(new Event { type = EventType.Layout });
			GUI.drawn = new List<GUI.Drawn>();
			Gui(new Event { type = EventType.Repaint });
			drawn = GUI.drawn;

			foreach (var d in _destroyQueue.ToArray())
				if (d.Value <= Time.time) { _destroyQueue.Remove(d); d.Key.DestroyNow(); }
			if (_pendingLevel >= 0) { int level = _pendingLevel; _pendingLevel = -1; LoadLevel(level); }
			Input.EndFrame();
		}

		static void Gui(Event e)
		{
			Event.current = e;
			e.mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			GUI.BeginPass();
			foreach (MonoBehaviour b in Behaviours()) if (b.started) Call(b, "OnGUI");
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return objects.ToArray().Where(g => !g.destroyed && g.activeInHierarchy)
				.SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray())
				.Where(b => !b.destroyed && b.enabled && b.awoken);
		}

		internal static void Created(Component c)
		{
			if (!(c is MonoBehaviour)) { c.awoken = true; return; }
			_pendingAwake.Add(c);
			if (!_loading) AwakePending();
		}

		internal static void AwakePending()
		{
			if (_loading) return;
			Component c;
			while ((c = _pendingAwake.FirstOrDefault(x => x.destroyed || x.gameObject.activeInHierarchy)) != null)
			{
				_pendingAwake.Remove(c);
				if (c.destroyed || c.awoken) continue;
				c.awoken = true;
				Call(c, "Awake");
			}
		}

		internal static void QueueDestroy(Object o, float time) { _destroyQueue.Add(new KeyValuePair<Object, float>(o, time)); }

		/// <summary>Calls a script message by name, as the engine does, with or without its argument.</summary>
		internal static void Call(Component target, string message, object arg = null)
		{
			string key = target.GetType().FullName + "." + message;
			MethodInfo m;
			if (!_methods.TryGetValue(key, out m))
			{
				for (Type t = target.GetType(); t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= 1);
				_methods[key] = m;
			}
			if (m == null) return;
			object[] args = m.GetParameters().Length == 0 ? new object[0] : new[] { arg };
			Run(() => m.Invoke(target, args));
		}

		static void Run(Action a)
		{
			try { a(); }
			catch (Exception e)
			{
				Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				exceptions.Add(inner);
				Debug.LogError(inner.ToString());
			}
		}
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float fixedDeltaTime = 0.02f;
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale = 1;

		internal static void Advance(float step)
		{
			deltaTime = step * timeScale;
			fixedDeltaTime = step;
			time += deltaTime;
			realtimeSinceStartup += step;
		}

		internal static void Reset() { time = deltaTime = realtimeSinceStartup = 0; timeScale = 1; }
	}

	public static class Screen
	{
		public static int width = 900;
		public static int height = 500;
		public static bool fullScreen;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }

		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; } = -1;

		/// <summary>The level is loaded at the end of the frame.</summary>
		public static void LoadLevel(int index) { Engine.RequestLevel(index); }

		public static void ExternalCall(string functionName, params object[] args)
		{
			if (Engine.externalCall != null) Engine.externalCall(functionName, args);
		}
	}

	/// <summary>Input as the host sets it: keys held, the pointer (y from the bottom).</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>(), _now = new HashSet<KeyCode>(), _before = new HashSet<KeyCode>();

		public static Vector3 mousePosition;

		public static void SetKey(KeyCode key, bool down) { if (down) _held.Add(key); else _held.Remove(key); }

		internal static void BeginFrame() { _now.Clear(); _now.UnionWith(_held); }
		internal static void EndFrame() { _before.Clear(); _before.UnionWith(_now); }
		internal static void Reset() { _held.Clear(); _now.Clear(); _before.Clear(); mousePosition = Vector3.zero; }

		public static bool GetKey(KeyCode key) { return _held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return _now.Contains(key) && !_before.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !_now.Contains(key) && _before.Contains(key); }

		/// <summary>The arrow keys and A/D (horizontal) or W/S (vertical), from -1 to 1.</summary>
		public static float GetAxis(string axis)
		{
			bool h = axis == "Horizontal";
			float v = 0;
			if (GetKey(h ? KeyCode.LeftArrow : KeyCode.DownArrow) || GetKey(h ? KeyCode.A : KeyCode.S)) v -= 1;
			if (GetKey(h ? KeyCode.RightArrow : KeyCode.UpArrow) || GetKey(h ? KeyCode.D : KeyCode.W)) v += 1;
			return v;
		}

		public static string[] GetJoystickNames() { return new string[0]; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Used = 12 }

	public class Event
	{
		public static Event current = new Event { type = EventType.Layout };
		public EventType type;
		public Vector2 mousePosition;
		public KeyCode keyCode;
		public char character;
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		Joystick1Button0 = 350, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4, Joystick1Button5
	}
}
