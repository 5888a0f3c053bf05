using System;
using com.branevia.system;
using Microsoft.AspNetCore.Builder;
using Player;
using UnityEngine;
using Xunit;

namespace TubeRace.Tests
{
	/// <summary>The race's rules, run through the game's classes in a race scene made in code.</summary>
	public class RaceTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test starts its own server and
		/// Dispose stops it.
		/// </summary>
		readonly WebApplication _server = Game.Serve();

		public void Dispose() { _server.StopAsync().Wait(); }

		/// <summary>From the menu to the race, as a user gets there: Jogar, OK, OK on São Paulo, OK on the help.</summary>
		static TubeRaceGameController StartRace(TubeRaceInterface gui)
		{
			// Two laps. This is registered before the help OK, so the level 1 load finds the
			// builder.
			RaceScene.Register(2);
			Game.ToHelp();
			Host.Click(629, 388);
			Host.Frames(2);
			Assert.Equal(1, Application.loadedLevel);
			return TubeRaceGameController.instance;
		}

		static void RunUntil(Func<bool> condition)
		{
			// Capped at 1000 frames, so a condition that never holds fails the assert instead of
			// hanging.
			for (int i = 0; i < 1000 && !condition(); i++) Engine.Frame();
			Assert.True(condition());
		}

		[Fact]
		public void CountdownStartsTheRaceAtOneSecondLeftAndPPausesIt()
		{
			TubeRaceInterface gui = Game.Start();
			TubeRaceGameController game = StartRace(gui);
			Assert.True(gui.hud.visible);
			Assert.False(gui.loading.visible);

			RunUntil(() => game.state == TubeRaceGameState.RACE);
			// The race begins once the grid countdown reaches one second, so the countdown may be
			// at most two steps past that point.
			Assert.InRange(game.gridCountDown, 1 - 2 * Engine.step, 1);

			Host.Key(KeyCode.P);
			float paused = game.raceTime;
			Host.Frames(20);
			Assert.True(game.isPause);
			// While paused, race time must not advance at all.
			Assert.Equal(paused, game.raceTime);
			Host.Key(KeyCode.P);
			Host.Frames(20);
			Assert.True(game.raceTime > paused);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void LapsPlacesEndOfRaceScoreAndTheSentTime()
		{
			TubeRaceInterface gui = Game.Start();
			WebserviceController.RegisterUser("Gil", "Gil", "gil@example.com", "segredo", UserGender.MALE, "SP", "Campinas", true, true);
			Host.Wait();
			TubeRaceGameController game = StartRace(gui);
			RunUntil(() => game.state == TubeRaceGameState.RACE);
			PodPlayerController player = game.vehicle.player;
			TubeRacePod cpu = game.vehicle.car.Find(p => p != player);

			RaceScene.Loop(player);
			// The first crossing of the lap line counts lap 1 but records no lap time.
			Assert.Equal(1, player.lap);
			Assert.Empty(player.lapTimeList);

			cpu.lap = 1;
			cpu.transform.position = new Vector3(0, 0, 90);
			cpu.currentTrackPoint = RaceScene.waypoints[0];
			player.currentTrackPoint = RaceScene.waypoints[0];
			Host.Frames(10);
			// The CPU pod, set a lap ahead near the lap line, must lead; place 0 is first.
			Assert.Equal(0, cpu.place);
			Assert.Equal(1, player.place);

			Host.Frames(50);
			RaceScene.Loop(player);
			Assert.Equal(2, player.lap);
			Assert.Single(player.lapTimeList);
			// The 50 frames waited before the second loop are expected to make the recorded lap
			// time at least 1.
			Assert.True(player.lapTimeList[0] >= 1);
			Host.Frames(10);
			Assert.Equal(0, player.place);
			// With maxLaps 2, the second lap ends the race, with the player now first.
			Assert.Equal(TubeRaceGameState.END_RACE, game.state);

			RunUntil(() => gui.screen.score.visible);
			// First place of two pods is drawn as 01/02.
			Assert.True(Game.Shows("01/02"));
			Assert.Equal(ScoreScreenMode.FACEBOOK_LOGIN, gui.screen.score.mode);
			Assert.True(Game.Shows("score_ranking"));
			Assert.False(Game.Shows("score_cadastro"));

			Host.Wait();
			RankingContainer ranking = null;
			WebserviceController.onRankingReceived += (ok, r) => ranking = r;
			WebserviceController.RequestRanking(RankingType.AllTime);
			Host.Wait();
			Assert.Equal(1, ranking.my_position);
			// my_time is the score screen's race time in milliseconds, truncated: 61.2345 seconds
			// gives 61234.
			Assert.Equal((int)(gui.screen.score.raceTime * 1000), ranking.my_time);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void PodsBrakeLeaveTheGroundFallToTheTrackAndRunTheirSpecial()
		{
			TubeRaceInterface gui = Game.Start();
			TubeRaceGameController game = StartRace(gui);
			PodPlayerController player = game.vehicle.player;
			player.isOverTrack = true;
			Host.Frames(1);

			// Reverse thrust brakes a pod going forward faster than its rear speed limit.
			player.velocity = new Vector3(0, 0, 20);
			player.Reverse();
			Host.Frames(1);
			Assert.True(player.velocity.z < 20);

			// The ground contact ends with no contact points: the pod is airborne, and after the delay
			// it is pulled against the track normal, here a wall's.
			GameObject ground = new GameObject("ground") { layer = TubeRaceApplication.GROUND_LAYER };
			player.SendMessage("OnCollisionExit", new Collision { collider = ground.AddComponent<SphereCollider>() });
			Assert.False(player.isOverTrack);
			RunUntil(() => player.isMidAir);
			// The private field is set through reflection as well as the public property, so the
			// next frame sees the wall normal in both.
			Reflection.SetValue(player, "_currentTrackNormal", Vector3.right);
			player.trackNormal = Vector3.right;
			player.velocity = Vector3.zero;
			Host.Frames(1);
			Assert.Equal(-1, player.velocity.x, 3);
			Assert.Equal(0, player.velocity.y, 3);

			// A pod with no activation clip plays its special's loop, and the special's ratio runs from 0 to 1.
			PodAnimation animation = player.GetComponent<PodAnimation>();
			animation.animatedObject = player.gameObject.AddComponent<Animation>();
			animation.idle = new AnimationClip { name = "idle" };
			animation.idleSpecial = new AnimationClip { name = "special" };
			player.UseSpecial();
			Host.Frames(75);
			Assert.True(animation.animatedObject.IsPlaying("special"));
			Assert.Equal(0.5f, player.specialRatio, 2);

			// A dead-end waypoint has no curve ahead.
			TrackWayPoint end = new GameObject("end").AddComponent<TrackWayPoint>();
			end.target = new System.Collections.Generic.List<GameObject>();
			Assert.Equal(0, end.GetCurvature(3));
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void TheRaceRunsWhenTheInterfaceWasNotReady()
		{
			Game.Start();
			RaceScene.Register(2);
			// A null gui stands for an interface that is not ready. Loading level 1 directly skips
			// the menu clicks.
			TubeRaceApplication.instance.gui = null;
			Engine.LoadLevel(1);
			TubeRaceGameController game = TubeRaceGameController.instance;
			RunUntil(() => game.state == TubeRaceGameState.RACE);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void ClosingTheRaceBringsTheMainScreenBackWithTimeRunning()
		{
			TubeRaceInterface gui = Game.Start();
			TubeRaceGameController game = StartRace(gui);
			RunUntil(() => game.state == TubeRaceGameState.RACE);
			// Pausing first checks that closing the race restores the time scale.
			Host.Key(KeyCode.P);

			Host.Click(870, 30);
			Host.Frames(2);
			Assert.Equal(1f, Time.timeScale);
			// Unity's overloaded == makes a destroyed controller compare equal to null, which
			// Assert.Null would not detect.
			Assert.True(game == null);
			Assert.True(gui.screen.main.visible);
			Assert.False(gui.hud.visible);
			Assert.True(gui.music.isPlaying);
		}
	}
}
