// Stand-in for the web page's Facebook script and the sign-in service behind it: it answers the
// game's Application.ExternalCall on a later frame, through SendMessage("FacebookManager",
// "OnFacebookEvent", "Name(args)"). With a user (a FacebookUser JSON with a "friends" list) the
// status is connected; without one the status is not connected and a login is refused.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;

namespace Player
{
	public class FacebookPage
	{
		readonly string _user, _friends;
		readonly Queue<string> _answers = new Queue<string>();

		/// <summary>What the page last posted to the wall.</summary>
		public string lastPost;

		public FacebookPage(string userFile)
		{
			if (userFile == null) return;
			JsonObject user = JsonNode.Parse(File.ReadAllText(userFile)).AsObject();
			JsonNode friends = user["friends"];
			user.Remove("friends");
			_user = user.ToJsonString();
			_friends = friends == null ? "[]" : friends.ToJsonString();
		}

		public bool connected { get { return _user != null; } }

		/// <summary>Joins the page to the engine: calls come in, answers go out on the next frame.</summary>
		public void Attach()
		{
			Engine.externalCall = Call;
			Engine.frameStarted = Answer;
		}

		void Call(string function, object[] args)
		{
			string status = "LoginStatus(" + (connected ? (int)FacebookLoginStatus.Connected : 0) + ")";
			switch (function)
			{
				case "requestLoginStatus": case "requestLogin": _answers.Enqueue(status); break;
				case "requestUserData": _answers.Enqueue(connected ? "UserData(" + _user + ")" : "UserData()"); break;
				case "requestFriends": _answers.Enqueue("ReceivedFriends(" + (connected ? _friends : "") + ")"); break;
				case "requestLogout": _answers.Enqueue("LogoutDone()"); break;
				case "publishMessage":
					lastPost = args.Length > 0 ? args[0] as string : null;
					Console.WriteLine("facebook wall post: " + lastPost);
					_answers.Enqueue(connected ? "PostMessageSucceed()" : "PostMessageFailed()");
					break;
			}
		}

		void Answer()
		{
			while (_answers.Count > 0)
			{
				GameObject manager = GameObject.Find("FacebookManager");
				if (manager == null) return;
				manager.SendMessage("OnFacebookEvent", _answers.Dequeue());
			}
		}
	}
}
