using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Builder;
using Player;
using Xunit;

namespace TubeRace.Tests
{
	/// <summary>The web service's jobs, through the screens and WebserviceController, against the server stand-in.</summary>
	public class WebTests : IDisposable
	{
		readonly WebApplication _server = Game.Serve();

		public void Dispose() { _server.StopAsync().Wait(); }

		static void Field(int x, int y, string text)
		{
			// Focuses a text field by clicking it, then types into it.
			Host.Click(x, y);
			Host.Type(text);
		}

		static void RegisterThroughForm(string email, bool acceptTerms)
		{
			// Opens the registration form. The fields follow in screen order, with email and
			// password each entered twice.
			Host.Click(450, 360);
			Field(200, 212, "Ana Souza"); Field(500, 212, "Ana"); Field(200, 278, email); Field(200, 344, email);
			Field(450, 341, "segredo"); Field(450, 405, "segredo"); Field(130, 405, "SP"); Field(300, 405, "Campinas");
			// Leaving the terms box unticked keeps the user on the form, as the first test checks.
			if (acceptTerms) Host.Click(574, 419);
			Host.Click(748, 405);
			Host.Wait();
		}

		static void LoginThroughForm(string email, string password)
		{
			Host.Click(450, 310);
			Field(350, 258, email);
			Field(350, 333, password);
			Host.Click(510, 373);
			Host.Wait();
		}

		static void Register(string name, string email)
		{
			Game.Start();
			WebserviceController.RegisterUser(name, name, email, "segredo", UserGender.MALE, "SP", "Campinas", true, true);
			Host.Wait();
		}

		static RankingContainer Ranking(RankingType type)
		{
			RankingContainer received = null;
			RankingDelegate listener = (ok, ranking) => received = ranking;
			WebserviceController.onRankingReceived += listener;
			WebserviceController.RequestRanking(type);
			Host.Wait();
			// Removing the listener keeps later ranking replies from writing into this call's
			// local.
			WebserviceController.onRankingReceived -= listener;
			return received;
		}

		[Fact]
		public void RegistrationNeedsTheTermsAndRefusesATakenEmail()
		{
			TubeRaceInterface gui = Game.Start();
			RegisterThroughForm("ana@example.com", false);
			Assert.True(gui.screen.register.visible);
			Assert.Equal(UserState.NotLogged, WebserviceController.userState);

			// The fields are still filled, so ticking the terms and submitting again completes the
			// registration.
			Host.Click(574, 419);
			Host.Click(748, 405);
			Host.Wait();
			Assert.True(Game.Shows("Cadastro realizado com sucesso!"));
			Assert.True(Game.Shows("Ana Souza"));
			Assert.Equal(UserState.LoggedNormal, WebserviceController.userState);

			// A new process with the same email: the server still holds the first account and
			// refuses it.
			Game.Start();
			RegisterThroughForm("ana@example.com", true);
			Assert.True(Game.Shows("Falha na Operação!"));
			Assert.Equal(UserState.NotLogged, WebserviceController.userState);
		}

		[Fact]
		public void LoginChecksThePasswordAndAsksForTheTermsUntilTheyAreClosed()
		{
			Register("Bia", "bia@example.com");

			TubeRaceInterface gui = Game.Start();
			LoginThroughForm("bia@example.com", "errada");
			Assert.True(Game.Shows("Email ou senha invalidos!"));
			Assert.True(gui.loginForm.visible);

			Host.Click(703, 240);
			Host.Click(350, 333);
			// Six backspaces erase the six letters of the wrong password.
			for (int i = 0; i < 6; i++) Host.Key(UnityEngine.KeyCode.Backspace);
			Host.Type("segredo");
			Host.Click(510, 373);
			Host.Wait();
			Assert.True(Game.Shows("Login realizado\ncom sucesso!"));
			Assert.True(Game.Shows("Bia"));
			// This first login opens the terms. Once they are closed with the click at 660,50, the
			// next login no longer shows them.
			Assert.True(gui.term.visible);

			Host.Click(703, 240);
			Host.Click(660, 50);
			Host.Wait();

			gui = Game.Start();
			LoginThroughForm("bia@example.com", "segredo");
			Assert.Equal(UserState.LoggedNormal, WebserviceController.userState);
			Assert.False(gui.term.visible);
		}

		[Fact]
		public void RankingListsTheResultsInOrderAndMarksThePlayer()
		{
			Register("Caio", "caio@example.com");
			WebserviceController.RegisterUserTime(81234, 27000, "saopaulo");
			Host.Wait();
			Register("Duda", "duda@example.com");
			WebserviceController.RegisterUserTime(90500, 29000, "saopaulo");
			Host.Wait();

			// The click at 450,410 is expected to bring up the ranking. The faster time is listed
			// first, 81234 above 90500, with rows 23 pixels apart.
			Host.Click(450, 410);
			Host.Wait();
			Assert.Equal(150, Game.Drawn("Caio").rect.y);
			Assert.Equal(173, Game.Drawn("Duda").rect.y);
			// 90500 milliseconds is 1 minute, 30 seconds and 50 hundredths, drawn as 01:30:50 in
			// the time column.
			Assert.Equal("01:30:50", LabelAt(530, 173));
			// The marker drawn at 169 lies on the second row, the row of the user registered last
			// and still logged in.
			Assert.Equal(169, Game.Drawn("pixel").rect.y);
		}

		static string LabelAt(float x, float y)
		{
			return UnityEngine.Engine.drawn.Find(d => d.kind == "label" && d.rect.x == x && d.rect.y == y).text;
		}

		[Fact]
		public void TimeKeptBeforeLoginIsSentAfterItAndAWrongKeyIsRefused()
		{
			Game.Start();
			// Before login the call returns false, yet after registration the ranking shows 90000
			// as the player's time.
			Assert.False(WebserviceController.RegisterUserTime(90000, 30000, "saopaulo"));
			WebserviceController.RegisterUser("Edu", "Edu", "edu@example.com", "segredo", UserGender.MALE, "SP", "Campinas", true, true);
			Host.Wait();
			Assert.Equal(90000, Ranking(RankingType.AllTime).my_time);

			var registered = new List<bool>();
			BooleanDelegate listener = ok => registered.Add(ok);
			WebserviceController.onTimeRegistered += listener;
			// A stale token makes the first submission fail and the second succeed, giving false
			// then true.
			WebserviceController._token = "stale";
			WebserviceController.RegisterUserTime(80000, 26000, "saopaulo");
			Host.Wait();
			WebserviceController.RegisterUserTime(85000, 26000, "saopaulo");
			Host.Wait();
			WebserviceController.onTimeRegistered -= listener;

			Assert.Equal(new[] { false, true }, registered);
			// The refused 80000 is not recorded even though it is lower; the ranking holds the
			// 85000 that replaced 90000.
			Assert.Equal(85000, Ranking(RankingType.AllTime).my_time);
		}
	}
}
