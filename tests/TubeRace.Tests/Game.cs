using System.Linq;
using com.branevia.system;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TubeRace.Tests
{
	/// <summary>Starts the menu scene as the Player does and reads what the last frame drew.</summary>
	public static class Game
	{
		public static int missingLevel;

		public static TubeRaceInterface Start()
		{
			Engine.Reset();
			Core.Clear<IUpdateable>();
			missingLevel = -1;
			Engine.levelMissing = level => missingLevel = level;
			Level0.Register();
			Engine.LoadLevel(0);
			Host.Frames(2);
			return (TubeRaceInterface)InterfaceBehaviour.instance.application;
		}

		public static GUI.Drawn Drawn(string text)
		{
			return Engine.drawn.LastOrDefault(d => d.text == text && d.alpha > 0);
		}

		public static bool Shows(string text) { return Drawn(text).text != null; }
	}
}
