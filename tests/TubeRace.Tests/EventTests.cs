/*
 * Two tests start the game, click its main screen through Host and check how interface events
 * travel: a raw click reaches the main screen's button container as a MOUSE_CLICK whose target is
 * named jogar, and a SELECT carrying the LOGIN state is heard on the main screen but not on its
 * parent, while the login form opens.
 */
using System.Collections.Generic;
using Player;
using Xunit;

namespace TubeRace.Tests
{
	public class EventTests
	{
		[Fact]
		public void RawClickBubblesToTheContainerAsMouseClick()
		{
			TubeRaceInterface gui = Game.Start();
			var heard = new List<string>();
			gui.screen.main.buttonContainer.AddListener(InterfaceEventType.MOUSE_CLICK, e => heard.Add(((InterfaceEvent)e).target.name));

			Host.Click(450, 200);

			Assert.Equal(new[] { "jogar" }, heard);
		}

		[Fact]
		public void ScreenCommandReachesTheScreenOnlyWithItsState()
		{
			TubeRaceInterface gui = Game.Start();
			var onScreen = new List<object>();
			var above = new List<object>();
			gui.screen.main.AddListener(InterfaceEventType.SELECT, e => onScreen.Add(((object[])e.args)[0]));
			gui.screen.AddListener(InterfaceEventType.SELECT, e => above.Add(e));

			Host.Click(450, 310);

			Assert.Equal(new object[] { MainScreen.State.LOGIN }, onScreen);
			Assert.Empty(above);
			Assert.True(gui.loginForm.visible);
		}
	}
}
