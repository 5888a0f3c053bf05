// Stand-in for the engine player (the Unity 4 web player hosting the game): loads level 0, runs
// the frame loop, takes typed commands for input and lists what is on the screen.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			int user = Array.IndexOf(args, "--facebook-user");
			new FacebookPage(user >= 0 && user + 1 < args.Length ? args[user + 1] : null).Attach();
			Level0.Register();
			Engine.levelMissing = level => Console.WriteLine("level " + level + " is not available: the race is an engine scene that is not part of this project");
			Engine.LoadLevel(0);
			Host.Frames(2);
			Console.WriteLine("Player ready: screen, click X Y, move X Y, drag X1 Y1 X2 Y2, type TEXT, key NAME, wait [N], quit");
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string[] w = line.Trim().Split(' ', 2);
				string rest = w.Length > 1 ? w[1] : "";
				int[] n = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(s => int.TryParse(s, out int i) ? i : 0).ToArray();
				switch (w[0])
				{
					case "screen": Console.Write(Host.Screen()); break;
					case "click": Host.Click(n[0], n[1]); break;
					case "move": Host.Move(n[0], n[1]); break;
					case "drag": Host.Drag(n[0], n[1], n[2], n[3]); break;
					case "type": Host.Type(rest); break;
					case "key": Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); break;
					case "wait": if (n.Length > 0) Host.Frames(n[0]); else Host.Wait(); break;
					case "quit": return 0;
					case "": break;
					default: Console.WriteLine("unknown command: " + w[0]); break;
				}
			}
			return 0;
		}
	}
}
