// Stand-in for the Unity 4 engine (UnityEngine.dll): the immediate-mode GUI, GL matrices, textures
// and fonts. Nothing is rendered: each Repaint's draws are recorded, with their screen rectangles,
// for the host to list; text fields keep keyboard focus and apply typed keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextClipping { Overflow, Clip }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
		public FilterMode filterMode = FilterMode.Bilinear;
	}

	/// <summary>A texture that keeps its pixels (row 0 at the bottom); opaque white until one is set.</summary>
	public class Texture2D : Texture
	{
		Color[] _pixels;

		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		public void SetPixel(int x, int y, Color c)
		{
			// Unity accepts coordinates outside the texture and wraps or clamps them by its wrap
			// mode, but this stub drops such writes silently. The first write here fills every
			// other pixel with opaque white.
			if (x < 0 || y < 0 || x >= width || y >= height) return;
			if (_pixels == null) { _pixels = new Color[width * height]; for (int i = 0; i < _pixels.Length; i++) _pixels[i] = Color.white; }
			_pixels[y * width + x] = c;
		}

		public Color GetPixel(int x, int y) { return _pixels == null ? Color.white : _pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		/// <summary>
		/// This does nothing here, while Unity's Apply uploads the changed pixels to the GPU.
		/// SetPixel already writes into the same array that GetPixel and GetPixelBilinear read, so
		/// the changes show at once.
		/// </summary>
		public void Apply() { }

		public Color GetPixelBilinear(float u, float v)
		{
			float fx = u * width - 0.5f, fy = v * height - 0.5f;
			int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
			float tx = fx - x0, ty = fy - y0;
			Color bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
			Color top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
			return Color.Lerp(bottom, top, ty);
		}
	}

	/// <summary>A font; its size gives the stand-in's text metric.</summary>
	public class Font : Object
	{
		public int size = 12;
	}

	public class GUIContent
	{
		public string text = "";
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public RectOffset border = new RectOffset();
		public Font font;
		public int fontSize;
		public TextAnchor alignment;
		public TextClipping clipping;
		public bool wordWrap;

		public static GUIStyle none { get { return new GUIStyle(); } }

		int Size { get { return fontSize > 0 ? fontSize : (font != null ? font.size : 12); } }
		float CharWidth { get { return Size * 0.5f; } }
		float LineHeight { get { return Mathf.Ceil(Size * 1.25f); } }

		/// <summary>
		/// Unity measures text with the font's real glyphs. This stub gives every character half
		/// the font size in width and each line a height of 1.25 times the size, rounded up. So
		/// "abc" at size 12 is 18 by 15.
		/// </summary>
		public Vector2 CalcSize(GUIContent content)
		{
			string[] lines = (content.text ?? "").Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.Length);
			return new Vector2(Mathf.Ceil(longest * CharWidth), lines.Length * LineHeight);
		}

		/// <summary>The height of the text at a width, words wrapped when wordWrap is on.</summary>
		public float CalcHeight(GUIContent content, float width)
		{
			int lines = 0;
			int perLine = Math.Max(1, (int)(width / CharWidth));
			foreach (string paragraph in (content.text ?? "").Split('\n'))
			{
				lines++;
				if (!wordWrap) continue;
				int used = 0;
				foreach (string word in paragraph.Split(' '))
				{
					int w = word.Length + (used > 0 ? 1 : 0);
					if (used > 0 && used + w > perLine) { lines++; used = word.Length; }
					else used += w;
				}
			}
			return lines * LineHeight;
		}

		/// <summary>
		/// Unity picks the hover, active, on or focused state background from these flags. This
		/// stub ignores all four flags and records only normal.background, and only during Repaint.
		/// </summary>
		public void Draw(Rect position, bool isHover, bool isActive, bool on, bool hasKeyboardFocus)
		{
			if (normal.background != null && Event.current.type == EventType.Repaint)
				GUI.Record("texture", normal.background.name, position, false);
		}
	}

	public class GUISettings
	{
		public Color cursorColor = Color.white;
		public float cursorFlashSpeed = 1;
		public Color selectionColor = Color.white;
	}

	public class GUISkin
	{
		public GUISettings settings = new GUISettings();
	}

	public static class GUI
	{
		/// <summary>One recorded draw: a texture by name, a label, an input or password field.</summary>
		public struct Drawn
		{
			public string kind;
			public string text;
			public Rect rect;
			public bool focused;
			public float alpha;

			public override string ToString()
			{
				string t = (text ?? "").Replace("\n", " / ");
				if (t.Length > 70) t = t.Substring(0, 67) + "...";
				return string.Format("{0} \"{1}\" {2:F0},{3:F0} {4:F0}x{5:F0}{6}{7}", kind, t, rect.x, rect.y, rect.width, rect.height,
					alpha < 1 ? string.Format(" alpha {0:0.##}", alpha) : "", focused ? " (focus)" : "");
			}
		}

		internal static List<Drawn> drawn = new List<Drawn>();
		static string _nextName, _focus = "";
		static int _controlCount;

		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static GUISkin skin = new GUISkin();

		/// <summary>The name of the control that has keyboard focus.</summary>
		public static string focused { get { return _focus; } }

		internal static void Reset() { drawn = new List<Drawn>(); _focus = ""; _nextName = null; matrix = Matrix4x4.identity; color = Color.white; }
		internal static void BeginPass() { _controlCount = 0; _nextName = null; }

		public static void SetNextControlName(string name) { _nextName = name; }
		public static void FocusControl(string name) { _focus = name ?? ""; }

		public static void Label(Rect position, string text, GUIStyle style)
		{
			_nextName = null;
			if (Event.current.type == EventType.Repaint) Record("label", text, position, false);
		}

		public static string TextArea(Rect position, string text) { return Field(position, text, 4096, false, '*'); }
		/// <summary>
		/// The style argument is ignored. Unity's TextArea inserts a newline on Return, but Field
		/// drops '\n', so this text area stays on one line. Backspace always removes the last
		/// character rather than the one at a cursor.
		/// </summary>
		public static string TextArea(Rect position, string text, int maxLength, GUIStyle style) { return Field(position, text, maxLength, false, '*'); }
		public static string PasswordField(Rect position, string password, char maskChar, int maxLength, GUIStyle style) { return Field(position, password, maxLength, true, maskChar); }

		static string Field(Rect position, string text, int maxLength, bool password, char mask)
		{
			string name = _nextName ?? ("#control" + _controlCount);
			_nextName = null; _controlCount++;
			text = text ?? "";
			Event e = Event.current;
			Rect screen = ScreenRect(position);
			if (e.type == EventType.MouseDown && screen.width > 0 && screen.Contains(e.mousePosition)) _focus = name;
			bool focus = _focus == name;
			if (e.type == EventType.KeyDown && focus)
			{
				if (e.keyCode == KeyCode.Backspace) { if (text.Length > 0) text = text.Substring(0, text.Length - 1); }
				else if (e.character != '\0' && e.character != '\n' && text.Length < maxLength) text += e.character;
			}
			if (e.type == EventType.Repaint) Record(password ? "password" : "field", password ? new string(mask, text.Length) : text, position, focus);
			return text;
		}

		internal static void Record(string kind, string text, Rect local, bool focus)
		{
			drawn.Add(new Drawn { kind = kind, text = text, rect = GL.Clip(ScreenRect(local)), focused = focus, alpha = color.a });
		}

		/// <summary>The local rectangle through GUI.matrix and the GL matrices and viewport, in screen pixels (y down).</summary>
		internal static Rect ScreenRect(Rect r)
		{
			Matrix4x4 m = matrix * GL.modelview;
			Vector2[] corners = { new Vector2(r.xMin, r.yMin), new Vector2(r.xMax, r.yMin), new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMax) };
			Rect result = new Rect();
			for (int i = 0; i < 4; i++)
			{
				Vector2 p = GL.ToScreen(m.MultiplyPoint3x4(corners[i]));
				if (i == 0) result = new Rect(p.x, p.y, 0, 0);
				result.xMin = Math.Min(result.xMin, p.x); result.xMax = Math.Max(result.xMax, p.x);
				result.yMin = Math.Min(result.yMin, p.y); result.yMax = Math.Max(result.yMax, p.y);
			}
			return result;
		}
	}

	public static class GUILayout
	{
		/// <summary>
		/// This is an empty body. Unity lays out and draws the label, while here nothing is
		/// recorded.
		/// </summary>
		public static void Label(string text) { }
	}

	public static class GL
	{
		struct State { public Matrix4x4 modelview; public Rect? pixel; }
		static readonly Stack<State> _stack = new Stack<State>();
		static Rect? _pixel;
		static Rect _viewport = new Rect(0, 0, Screen.width, Screen.height);

		public static Matrix4x4 modelview = Matrix4x4.identity;

		internal static void Reset() { _stack.Clear(); _pixel = null; modelview = Matrix4x4.identity; _viewport = new Rect(0, 0, Screen.width, Screen.height); }

		public static void PushMatrix() { _stack.Push(new State { modelview = modelview, pixel = _pixel }); }
		public static void PopMatrix() { if (_stack.Count == 0) return; State s = _stack.Pop(); modelview = s.modelview; _pixel = s.pixel; }
		public static void LoadIdentity() { modelview = Matrix4x4.identity; }

		/// <summary>Maps x from left to right and y from bottom to top over the viewport.</summary>
		public static void LoadPixelMatrix(float left, float right, float bottom, float top)
		{
			modelview = Matrix4x4.identity;
			_pixel = new Rect(left, bottom, right - left, top - bottom);
		}

		/// <summary>The viewport, in pixels from the bottom left.</summary>
		public static void Viewport(Rect pixelRect) { _viewport = pixelRect; }

		/// <summary>The part of a screen rectangle (y down) inside the viewport.</summary>
		internal static Rect Clip(Rect r)
		{
			Rect v = new Rect(_viewport.x, Screen.height - _viewport.y - _viewport.height, _viewport.width, _viewport.height);
			Rect c = new Rect();
			c.xMin = Math.Max(r.xMin, v.xMin); c.yMin = Math.Max(r.yMin, v.yMin);
			c.xMax = Math.Max(c.xMin, Math.Min(r.xMax, v.xMax)); c.yMax = Math.Max(c.yMin, Math.Min(r.yMax, v.yMax));
			return c;
		}

		internal static Vector2 ToScreen(Vector3 p)
		{
			float vx, vyDown;
			if (_pixel.HasValue)
			{
				Rect q = _pixel.Value;
				vx = (p.x - q.x) / q.width * _viewport.width;
				vyDown = _viewport.height - (p.y - q.y) / q.height * _viewport.height;
			}
			else
			{
				vx = p.x * _viewport.width / Screen.width;
				vyDown = p.y * _viewport.height / Screen.height;
			}
			return new Vector2(_viewport.x + vx, Screen.height - _viewport.y - _viewport.height + vyDown);
		}
	}

	public static class Gizmos
	{
		public static Color color;
		/// <summary>
		/// These are empty bodies. Unity draws gizmos in the scene view, while here nothing happens
		/// and nothing is recorded.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	public class GUITexture : Behaviour
	{
		public Color color = Color.white;
		public Texture texture;
		public Rect pixelInset;
	}
}
