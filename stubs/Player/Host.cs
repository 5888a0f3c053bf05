// Stand-in for the engine player's part: input as a user gives it (pointer, buttons, keys, typed
// text) over the frames the UI needs, and a listing of what the last frame drew.
using System;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Player
{
	public static class Host
	{
		public static void Frames(int count) { for (int i = 0; i < count; i++) Engine.Frame(); }

		/// <summary>Runs frames until no web request has been in flight for ten frames (at most 20 s).</summary>
		public static void Wait()
		{
			for (int i = 0, quiet = 0; i < 1000 && quiet < 10; i++)
			{
				Engine.Frame();
				quiet = WWW.inFlight > 0 ? 0 : quiet + 1;
				System.Threading.Thread.Sleep(WWW.inFlight > 0 ? 20 : 0);
			}
		}

		/// <summary>Puts the pointer at interface coordinates (y from the top).</summary>
		public static void Move(float x, float y)
		{
			Input.mousePosition = new Vector3(x, UnityEngine.Screen.height - y, 0);
			Frames(3);
		}

		public static void Press(bool down)
		{
			Input.SetKey(KeyCode.Mouse0, down);
			Engine.QueueEvent(new Event { type = down ? EventType.MouseDown : EventType.MouseUp });
			Frames(3);
		}

		public static void Click(float x, float y)
		{
			Move(x, y);
			Press(true);
			Press(false);
		}

		public static void Drag(float x1, float y1, float x2, float y2)
		{
			Move(x1, y1);
			Press(true);
			for (int i = 1; i <= 10; i++) Move(x1 + (x2 - x1) * i / 10, y1 + (y2 - y1) * i / 10);
			Press(false);
		}

		/// <summary>Presses and releases a key; the focused text field also gets it.</summary>
		public static void Key(KeyCode key)
		{
			Input.SetKey(key, true);
			Engine.QueueEvent(new Event { type = EventType.KeyDown, keyCode = key });
			Frames(3);
			Input.SetKey(key, false);
			Frames(3);
		}

		/// <summary>Types characters into the focused text field.</summary>
		public static void Type(string text)
		{
			foreach (char c in text) Engine.QueueEvent(new Event { type = EventType.KeyDown, character = c });
			Frames(2);
		}

		/// <summary>What the last frame drew, in the 900×500 interface's coordinates, and the audio.</summary>
		public static string Screen()
		{
			var s = new StringBuilder();
			foreach (GUI.Drawn d in Engine.drawn)
			{
				if (d.alpha <= 0 || d.rect.width <= 0 || d.rect.height <= 0 || string.IsNullOrEmpty(d.text) && d.kind == "label") continue;
				if (d.rect.xMax < 0 || d.rect.yMax < 0 || d.rect.x > UnityEngine.Screen.width || d.rect.y > UnityEngine.Screen.height) continue;
				s.AppendLine(d.ToString());
			}
			foreach (string name in new[] { "ui.sfx.music", "ui.sfx.over", "ui.sfx.click" })
			{
				AudioSource source = GameObject.Find(name)?.GetComponent<AudioSource>();
				if (source == null) continue;
				s.AppendLine("audio " + name + (source.isPlaying ? " playing" : " stopped") + (source.played.Count > 0 ? ", played " + string.Join(" ", source.played) : ""));
				source.played.Clear();
			}
			s.AppendLine("volume " + AudioListener.volume + ", level " + Application.loadedLevel);
			return s.ToString();
		}
	}
}
