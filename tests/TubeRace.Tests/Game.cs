using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using com.branevia.system;
using Microsoft.AspNetCore.Builder;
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

		/// <summary>A new player process; what the host joins to the engine (the page's script) is attached before level 0 loads.</summary>
		public static TubeRaceInterface Start(Action attach = null)
		{
			Engine.Reset();
			Core.Clear<IUpdateable>();
			foreach (Type t in new[] { typeof(WebserviceController), typeof(Facebook), typeof(TubeRaceGameController) }) ResetStatics(t);
			missingLevel = -1;
			Engine.levelMissing = level => missingLevel = level;
			if (attach != null) attach();
			Level0.Register();
			Engine.LoadLevel(0);
			Host.Frames(2);
			return (TubeRaceInterface)InterfaceBehaviour.instance.application;
		}

		/// <summary>Static fields back to their first values, as in a new player process.</summary>
		static void ResetStatics(Type t)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			if (t.TypeInitializer != null) t.TypeInitializer.Invoke(null, null);
		}

		/// <summary>The game server stand-in on a loopback port; the game's service address goes to it as to a proxy.</summary>
		public static WebApplication Serve()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			WebApplication app = GameServer.Server.Create(new[] { "--urls", url });
			app.StartAsync().Wait();
			HttpClient.DefaultProxy = new WebProxy(url, true);
			return app;
		}

		/// <summary>From the main screen to the help screen: Jogar, OK on the vehicle, OK on São Paulo.</summary>
		public static void ToHelp()
		{
			Host.Click(450, 200);
			Host.Click(425, 210);
			Host.Click(629, 388);
		}

		public static GUI.Drawn Drawn(string text)
		{
			return Engine.drawn.LastOrDefault(d => d.text == text && d.alpha > 0);
		}

		public static bool Shows(string text) { return Drawn(text).text != null; }
	}
}
