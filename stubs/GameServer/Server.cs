// Stand-in for the game's web service (the four services/*.php calls of WebserviceController).
// It keeps users and results in memory, computes the rankings from the stored results, issues a
// fresh token with each login, registration and result, checks each result's key, and replies
// only with the keys that the client reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
	public class Server
	{
		class User
		{
			public int id;
			public string type, email, password, name, pilotName, gender, state, city, facebookId, token = "";
			public bool promoMails, gameMails, regulamento;
		}

		class Result
		{
			public User user;
			public int time, bestLap;
			public string track;
			public DateTime date;
		}

		readonly List<User> _users = new List<User>();
		readonly List<Result> _results = new List<Result>();
		readonly object _lock = new object();

		public static void Main(string[] args) { Create(args).Run(); }

		/// <summary>The web application, answering the game's service paths on whatever host they name.</summary>
		public static WebApplication Create(string[] args)
		{
			WebApplication app = WebApplication.CreateBuilder(args).Build();
			Server server = new Server();
			app.MapPost("/services/{service}", (string service, HttpRequest request) =>
			{
				IFormCollection form = request.ReadFormAsync().Result;
				Func<string, string> field = key => form[key].ToString();
				object reply;
				lock (server._lock)
				{
					switch (service)
					{
						case "set_user_data.php": reply = field("mode") == "register" ? server.Register(field) : server.Login(field); break;
						case "get_ranking.php": reply = server.Ranking(field); break;
						case "set_game_result.php": reply = server.GameResult(field); break;
						case "set_terms.php": reply = server.Terms(field); break;
						default: return Results.NotFound();
					}
				}
				return Results.Json(reply);
			});
			return app;
		}

		public static string Md5(string text)
		{
			return Convert.ToHexString(MD5.HashData(Encoding.ASCII.GetBytes(text))).ToLowerInvariant();
		}

		static object Failure(string why) { return new Dictionary<string, object> { { "result", "error: " + why } }; }

		static string NewToken() { return Guid.NewGuid().ToString("N"); }

		User Find(Func<string, string> field)
		{
			int id;
			return int.TryParse(field("user_id"), out id) ? _users.FirstOrDefault(u => u.id == id) : null;
		}

		Dictionary<string, object> Logged(User user, bool withTerms)
		{
			user.token = NewToken();
			var reply = new Dictionary<string, object>
			{
				{ "result", "ok" }, { "id", user.id }, { "token", user.token }, { "name", user.name ?? "" },
				{ "pilot_name", user.pilotName ?? "" }, { "position", Position(user, Best(_results)) }
			};
			if (withTerms) reply["regulamento"] = user.regulamento ? "true" : "false";
			return reply;
		}

		object Register(Func<string, string> field)
		{
			bool facebook = field("type") == "facebook";
			string email = field("email").Trim();
			if (email == "" || _users.Any(u => string.Equals(u.email, email, StringComparison.OrdinalIgnoreCase))) return Failure("e-mail in use or empty");
			if (facebook && (field("facebook_id") == "" || _users.Any(u => u.facebookId == field("facebook_id")))) return Failure("facebook user exists");
			if (!facebook && field("password") == "") return Failure("no password");
			User user = new User
			{
				id = _users.Count + 1, type = field("type"), email = email, password = field("password"), name = field("name"),
				pilotName = field("pilot_name"), gender = field("gender"), state = field("state"), city = field("city"),
				promoMails = field("promo_mails") == "true", gameMails = field("game_mails") == "true",
				facebookId = facebook ? field("facebook_id") : null
			};
			_users.Add(user);
			return Logged(user, false);
		}

		object Login(Func<string, string> field)
		{
			if (field("type") == "facebook")
			{
				User fb = _users.FirstOrDefault(u => u.facebookId != null && u.facebookId == field("facebook_id"));
				return fb == null ? new Dictionary<string, object> { { "result", "first access" } } : Logged(fb, true);
			}
			User user = _users.FirstOrDefault(u => u.facebookId == null && string.Equals(u.email, field("email"), StringComparison.OrdinalIgnoreCase) && u.password == field("password"));
			return user == null ? Failure("wrong e-mail or password") : Logged(user, true);
		}

		object Terms(Func<string, string> field)
		{
			User user = Find(field);
			if (user == null) return Failure("no such user");
			user.regulamento = true;
			return new Dictionary<string, object> { { "result", "ok" } };
		}

		object GameResult(Func<string, string> field)
		{
			User user = Find(field);
			string token = NewToken();
			int time = 0, bestLap = 0;
			bool valid = user != null && user.token != "" && field("key") == Md5(field("user_id") + field("time") + user.token + "SALT_PLACEHOLDER")
				&& int.TryParse(field("time"), out time) && int.TryParse(field("best_lap"), out bestLap);
			if (user != null) user.token = token;
			if (!valid) return new Dictionary<string, object> { { "result", "error: result refused" }, { "token", token } };
			string track = field("track_name");
			bool bestLapEver = _results.Where(r => r.user == user && r.track == track).All(r => r.bestLap > bestLap);
			_results.Add(new Result { user = user, time = time, bestLap = bestLap, track = track, date = DateTime.UtcNow });
			return new Dictionary<string, object> { { "result", "ok" }, { "token", token }, { "best_lap_time", bestLapEver ? "true" : "false" } };
		}

		/// <summary>Each user's best result, fastest first.</summary>
		static List<Result> Best(IEnumerable<Result> results)
		{
			return results.GroupBy(r => r.user).Select(g => g.OrderBy(r => r.time).First()).OrderBy(r => r.time).ThenBy(r => r.user.id).ToList();
		}

		static int Position(User user, List<Result> best)
		{
			return best.FindIndex(r => r.user == user) + 1;
		}

		static DateTime WeekStart(DateTime now)
		{
			return now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7));
		}

		object Ranking(Func<string, string> field)
		{
			User asking = Find(field);
			DateTime week = WeekStart(DateTime.UtcNow);
			IEnumerable<Result> pool = _results;
			switch (field("mode"))
			{
				case "weekly": pool = pool.Where(r => r.date >= week); break;
				case "friends":
					HashSet<string> friends = new HashSet<string>(field("friends").Split(',', StringSplitOptions.RemoveEmptyEntries));
					pool = pool.Where(r => r.user == asking || r.user.facebookId != null && friends.Contains(r.user.facebookId));
					break;
			}
			List<Result> best = Best(pool);
			Result winner = Best(_results.Where(r => r.date >= week.AddDays(-7) && r.date < week)).FirstOrDefault();
			Result mine = best.FirstOrDefault(r => r.user == asking);
			return new Dictionary<string, object>
			{
				{ "ranking", best.Take(10).Select((r, i) => new Dictionary<string, object> {
					{ "database_id", r.user.id }, { "position", i + 1 }, { "name", r.user.name ?? "" }, { "pilot_name", r.user.pilotName ?? "" }, { "time", r.time } }).ToArray() },
				{ "last_winner", winner == null ? null : new Dictionary<string, object> { { "pilot_name", winner.user.pilotName ?? "" }, { "time", winner.time } } },
				{ "my_position", mine == null ? 0 : Position(asking, best) },
				{ "my_time", mine == null ? 0 : mine.time }
			};
		}
	}
}
