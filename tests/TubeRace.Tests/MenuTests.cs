/*
 * Drives the menu scene with Host's mouse, key and frame calls after Game.Start, then checks
 * either the interface objects' state or what the last frame drew, found by name. Each test starts
 * from a new player process, so no test depends on another's clicks.
 */
using Player;
using UnityEngine;
using Xunit;

namespace TubeRace.Tests
{
	/// <summary>The menu's jobs, used through the stage as the Player uses them.</summary>
	public class MenuTests
	{
		[Fact]
		public void MainMenuShowsItsButtonsPlaysSoundsAndScalesOnResize()
		{
			Game.Start();
			// Every main-screen button must have been drawn with nonzero alpha during the frames
			// Game.Start ran.
			foreach (string button in new[] { "button_jogar", "button_login", "button_login_facebook", "button_cadastro", "button_ranking", "button_promo", "button_sound" })
				Assert.True(Game.Shows(button), button);

			// Hovering the play button must swap in its _over texture and play the over clip on
			// the named sound object.
			Host.Move(450, 200);
			Assert.True(Game.Shows("button_jogar_over"));
			Assert.Contains("over", GameObject.Find("ui.sfx.over").GetComponent<AudioSource>().played);
			Host.Click(780, 435);
			Assert.Contains("click", GameObject.Find("ui.sfx.click").GetComponent<AudioSource>().played);

			// The layout is redrawn only after two frames at the wider screen; the terms
			// background is then expected at x 500.
			Screen.width = 1800;
			Host.Frames(2);
			Assert.Equal(500, Game.Drawn("term_background").rect.x);
		}

		[Fact]
		public void TermsScrollShowTipsAndCloseBackToTheButtons()
		{
			TubeRaceInterface gui = Game.Start();
			Host.Click(780, 435);
			Assert.True(gui.term.visible);
			// While the terms are open, the main buttons are hidden by alpha 0, not by visibility.
			Assert.Equal(0f, gui.screen.main.buttonContainer.alpha);

			Host.Move(120, 280);
			Assert.True(Game.Shows("detail_tip"));

			float before = Game.Drawn("slider_drag").rect.y;
			// Dragging the scroll handle 175 pixels down must move it more than 100 down.
			Host.Drag(620, 125, 620, 300);
			Assert.True(Game.Drawn("slider_drag").rect.y > before + 100);

			Host.Click(660, 50);
			Assert.False(gui.term.visible);
			Assert.Equal(1f, gui.screen.main.buttonContainer.alpha);
		}

		[Fact]
		public void VehicleSelectCyclesPodsIntoTheApplicationAndGoesBack()
		{
			TubeRaceInterface gui = Game.Start();
			Host.Click(450, 200);
			Assert.True(gui.screen.vehicle.visible);

			Host.Key(KeyCode.RightArrow);
			Assert.Equal(TubeRacePodModel.TUBE_OSS, TubeRaceApplication.instance.podModel);
			Assert.True(Game.Shows("info_tubeoss"));
			Host.Click(90, 110);
			Assert.Equal(TubeRacePodModel.TUBE_JET, TubeRaceApplication.instance.podModel);
			Host.Key(KeyCode.LeftArrow);
			// Left from the jet steps back one model on the vehicle screen.
			Assert.Equal(TubeRacePodModel.ZOMAX, gui.screen.vehicle.model);

			Host.Click(75, 470);
			Assert.True(gui.screen.main.visible);
			Assert.False(gui.screen.vehicle.visible);
		}

		[Fact]
		public void TrackSelectEnablesOkOnlyOnSaoPaulo()
		{
			TubeRaceInterface gui = Game.Start();
			Host.Click(450, 200);
			Host.Click(425, 210);
			Assert.True(gui.screen.track.visible);

			Host.Key(KeyCode.LeftArrow);
			Host.Click(629, 388);
			Assert.True(gui.screen.track.visible);
			// With another track chosen, OK leaves the screen unchanged and is drawn at alpha 0.2,
			// compared to three decimals.
			Assert.Equal(0.2f, Game.Drawn("button_ok").alpha, 3);

			Host.Key(KeyCode.RightArrow);
			Host.Click(629, 388);
			Assert.True(gui.screen.help.visible);

			Host.Click(75, 470);
			Assert.True(gui.screen.track.visible);
			Host.Click(75, 470);
			Assert.True(gui.screen.vehicle.visible);
		}

		[Fact]
		public void HelpOkShowsLoadingStopsMusicAndAsksForTheRace()
		{
			TubeRaceInterface gui = Game.Start();
			Game.ToHelp();
			Host.Key(KeyCode.Return);

			Assert.True(gui.loading.visible);
			Assert.False(gui.music.isPlaying);
			// No race scene is registered here, so the request for level 1 reaches the
			// missing-level hook set in Game.Start.
			Assert.Equal(1, Game.missingLevel);
		}

		[Fact]
		public void SoundToggleMutesAndUnmutes()
		{
			Game.Start();
			Host.Click(820, 30);
			Assert.Equal(0f, AudioListener.volume);
			Host.Click(820, 30);
			Assert.Equal(1f, AudioListener.volume);
		}

		[Fact]
		public void ModalShowsItsMessageAndCloses()
		{
			TubeRaceInterface gui = Game.Start();
			// One frame is needed before the message appears among the drawn items.
			gui.modal.Call(0, "Mensagem");
			Host.Frames(1);
			Assert.True(Game.Shows("Mensagem"));

			Host.Click(703, 240);
			Assert.False(gui.modal.visible);
		}
	}
}
