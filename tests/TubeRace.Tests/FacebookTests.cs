/*
 * Runs the player against a server from Game.Serve and a FacebookPage that plays the page's
 * script, with the Facebook user read from a temporary JSON file. Each test starts a fresh player
 * through Start, then drives the sign-up form, the login button and the ranking by screen clicks,
 * and uses Host.Wait so that the requests finish before it asserts. xUnit makes a new instance for
 * every test, so each test gets its own server and user file, and Dispose stops the server and
 * deletes the file.
 */
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Player;
using UnityEngine;
using Xunit;

namespace TubeRace.Tests
{
	/// <summary>The Facebook jobs: the page's script played by the Player's FacebookPage, the service by the server stand-in.</summary>
	public class FacebookTests : IDisposable
	{
		/// <summary>
		/// Started as a field, so the server is up before any test body runs and is stopped again
		/// in Dispose.
		/// </summary>
		readonly WebApplication _server = Game.Serve();
		readonly string _userFile = Path.GetTempFileName();
		FacebookPage _page;

		public FacebookTests()
		{
			// The default user has one friend, id 100002, the user whom
			// FriendsRankingListsTheFriendsResults registers by hand; a test can overwrite the
			// file before calling Start, as the parentheses test does.
			File.WriteAllText(_userFile, "{\"id\":\"100001\",\"name\":\"Rafa Lima\",\"gender\":\"male\",\"location\":{\"id\":\"\",\"name\":\"Campinas, SP\"},"
				+ "\"friends\":[{\"id\":\"100002\",\"name\":\"Lia Prado\"}]}");
		}

		public void Dispose()
		{
			_server.StopAsync().Wait();
			File.Delete(_userFile);
		}

		/// <summary>A new player process with the page's script; a late page misses the start-up status check.</summary>
		TubeRaceInterface Start(bool withUser, bool pageLate = false)
		{
			FacebookPage page = _page = new FacebookPage(withUser ? _userFile : null);
			// Game.Start gets the attach action only when the page is on time; otherwise it gets
			// null and the page is attached after start-up has run.
			TubeRaceInterface gui = Game.Start(pageLate ? null : (Action)page.Attach);
			if (pageLate) page.Attach();
			// Lets the start-up requests finish before the caller looks at the forms or the login
			// state.
			Host.Wait();
			return gui;
		}

		void SignUp()
		{
			TubeRaceInterface gui = Start(true);
			Assert.True(gui.rankingForm.visible);
			// Each text field is clicked and then typed into; the last two clicks press further
			// controls of the ranking form, and the wait lets the sign-up request complete.
			Host.Click(400, 256); Host.Type("Rafa");
			Host.Click(400, 321); Host.Type("rafa@example.com");
			Host.Click(293, 356);
			Host.Click(630, 360);
			Host.Wait();
		}

		[Fact]
		public void FirstAccessSignsUpThroughTheFormAndLogsInAtTheNextStart()
		{
			SignUp();
			Assert.Equal(UserState.LoggedFacebook, WebserviceController.userState);
			Assert.True(Game.Shows("Cadastro realizado com sucesso!"));
			Assert.True(Game.Shows("Rafa Lima"));

			// A second start with the same file finds the account made by SignUp, so the form
			// stays hidden and the pilot name typed at sign-up comes back.
			TubeRaceInterface gui = Start(true);
			Assert.Equal(UserState.LoggedFacebook, WebserviceController.userState);
			Assert.Equal("Rafa", WebserviceController.pilotName);
			Assert.False(gui.rankingForm.visible);

			// The post records the lap: the second argument, 25000, appears in the text as 0' 25"
			// 0, and the track key saopaulo appears as São Paulo.
			WebserviceController.RegisterUserTime(80000, 25000, "saopaulo");
			Host.Wait();
			Assert.StartsWith("Nova melhor volta na pista São Paulo: 0' 25\" 0", _page.lastPost);
		}

		[Fact]
		public void AUserWhoseDataHoldsParenthesesReachesTheSignUpForm()
		{
			// The name's parentheses must come through the JSON unchanged into _fbUserData, and
			// the user must still reach the form.
			File.WriteAllText(_userFile, "{\"id\":\"100004\",\"name\":\"Ana (Aninha) Reis\",\"gender\":\"female\"}");
			TubeRaceInterface gui = Start(true);
			Assert.True(gui.rankingForm.visible);
			Assert.Equal("Ana (Aninha) Reis", WebserviceController._fbUserData.name);
		}

		[Fact]
		public void LoginFacebookButtonLogsAKnownUserIn()
		{
			SignUp();
			// Attached late, the page gives no automatic login, so the user is NotLogged until the
			// login button at 450,260 is clicked.
			Start(true, true);
			Assert.Equal(UserState.NotLogged, WebserviceController.userState);

			Host.Click(450, 260);
			Host.Wait();
			Assert.Equal(UserState.LoggedFacebook, WebserviceController.userState);
			Assert.True(Game.Shows("Login realizado\ncom sucesso!"));
		}

		[Fact]
		public void FriendsRankingListsTheFriendsResults()
		{
			Game.Start();
			// Sets the Facebook user by hand and registers Lia with a lap, so that the default
			// user, whose friend she is, finds her result once SignUp has run.
			WebserviceController._fbUserData = new FacebookUser { id = "100002", name = "Lia Prado", gender = "female" };
			WebserviceController.RegisterFacebookUser("Lia", "lia@example.com", true, true);
			Host.Wait();
			WebserviceController.RegisterUserTime(70000, 22000, "saopaulo");
			Host.Wait();
			SignUp();

			Host.Click(703, 240);
			Host.Click(660, 50);
			Host.Click(450, 410);
			Host.Wait();
			Host.Click(690, 170);
			Host.Wait();
			Assert.True(Game.Shows("ranking_title_amigo"));
			Assert.True(Game.Shows("Lia Prado - Lia"));
		}

		[Fact]
		public void LoginIsRefusedWithoutAConnectedUser()
		{
			TubeRaceInterface gui = Start(false);
			Host.Click(450, 260);
			Host.Wait();
			Assert.Equal(UserState.NotLogged, WebserviceController.userState);
			Assert.True(Game.Shows("Email ou senha invalidos!"));
		}
	}
}
