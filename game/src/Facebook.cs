/*
 * Bridges the game to Facebook through page JavaScript. Static request methods first make sure one
 * hidden manager object exists, then call a named JS function with Application.ExternalCall.
 * Replies come back as text to OnFacebookEvent on that object, which parses each one as
 * Name(payload), appends it to the receivedData log and raises the matching static event. Results
 * reach callers only through those events, and every event is null-checked, so having no
 * subscribers is fine.
 */
using System;
using UnityEngine;
using LitJson;

public class Facebook : MonoBehaviour 
{
	public static event FacebookEvents.LoginStatusEvent onLoginStatusReceived;
	public static event FacebookEvents.EmptyHandler onLogoutDone;
	public static event FacebookEvents.UserDataReceivedEvent onUserDataReceived;
	public static event FacebookEvents.EmptyHandler onPostMessageSucceed;
	public static event FacebookEvents.EmptyHandler onPostMessageFailed;
	public static event FacebookEvents.FriendsReceivedEvent onFriendsReceived;
	/// <summary>
	/// Running text log of every raw reply plus friend dumps; Start clears it and OnFacebookEvent
	/// only appends to it.
	/// </summary>
	public static string receivedData;

	private static Facebook _controller;

	public Facebook() {}
	
	private static void InitializeGameObject()
	{
		// Keeps a single manager: later calls reuse the component already created.
		if(_controller != null) return;
		// The fixed object name is how replies from the page address this component.
		GameObject l_facebookManager = new GameObject(FacebookConstants.FACEBOOK_MANAGER);
		_controller = l_facebookManager.AddComponent<Facebook>();
	}

	public static void Start()
	{
		receivedData = string.Empty;
		InitializeGameObject();
	}

	public static void RequestLoginStatus()
	{
		InitializeGameObject();
		
		Application.ExternalCall(FacebookConstants.JsMethods.REQUEST_LOGIN_STATUS, new string[]{});
	}

	public static void Login()
	{
		InitializeGameObject();
		
		Application.ExternalCall(FacebookConstants.JsMethods.REQUEST_LOGIN, new string[]{});
	}

	public static void Logout()
	{
		InitializeGameObject();
		
		Application.ExternalCall(FacebookConstants.JsMethods.REQUEST_LOGOUT, new string[]{});
	}

	public static void RequestLoggedInUserData()
	{		
		InitializeGameObject();

		Application.ExternalCall(FacebookConstants.JsMethods.REQUEST_USER_DATA, new string[]{});
	}

	public static void PostMessageToWall(string p_message)
	{
		// An empty message fails at once through onPostMessageFailed, without contacting the page.
		if(string.IsNullOrEmpty(p_message)) 
		{
			if(onPostMessageFailed!=null) onPostMessageFailed();
			return;
		}
		
		InitializeGameObject();
		
		Application.ExternalCall(FacebookConstants.JsMethods.POST_MESSAGE, new string[]{p_message});
	}

	public static void RequestUserFriends()
	{
		InitializeGameObject();

		Application.ExternalCall(FacebookConstants.JsMethods.REQUEST_FRIENDS, new string[]{});
	}

	public void OnFacebookEvent(string p_args)
	{
		receivedData += p_args + "\n";

		// Splitting at the first '(' only, with a count of 2, keeps any later parentheses inside
		// the payload; a reply with no '(' or no ')' is ignored.
		var l_args = p_args.Split(new char[]{'('}, 2);
		if(l_args.Length!=2) return;
		if(l_args[1].LastIndexOf(')')<0) return;
		// Trims at the last ')'. For example, "LoginStatus(2)" gives the name LoginStatus and the
		// payload 2, while JSON payloads keep their inner brackets.
		l_args[1] = l_args[1].Substring(0, l_args[1].LastIndexOf(')'));
		// Only the login-status case uses these comma-split parameters; the JSON cases read the
		// whole payload, so commas inside JSON do no harm.
		var l_params = l_args[1].Length>0 ? l_args[1].Split(new char[]{','}) : null;
		int l_cast = -1;
		switch(l_args[0])
		{
			////Login Status
			case FacebookConstants.JsEvents.LOGIN_STATUS:
				if(l_params == null) return;
				if(l_params[0].Length<=0) return;
				if(!int.TryParse(l_params[0], out l_cast)) return;
				// The parsed integer is cast to FacebookLoginStatus as is.
				FacebookLoginStatus l_loginStatus = (FacebookLoginStatus)l_cast;
				if(onLoginStatusReceived!=null) onLoginStatusReceived(l_loginStatus);
			break;

			////Logout
			case FacebookConstants.JsEvents.LOGOUT_DONE:
				if(onLogoutDone!=null) onLogoutDone();
			break;

			////User Data
			case FacebookConstants.JsEvents.USER_DATA_RECEIVED:
				FacebookUser l_user = JsonMapper.ToObject<FacebookUser>(l_args[1]);
				if(onUserDataReceived!=null) onUserDataReceived(l_user);
			break;

			////Post to Wall
			case FacebookConstants.JsEvents.POST_MESSAGE_SUCCEED:
				if(onPostMessageSucceed!=null) onPostMessageSucceed();
			break;

			case FacebookConstants.JsEvents.POST_MESSAGE_FAILED:
				if(onPostMessageFailed!=null) onPostMessageFailed();
			break;

			////Received Friends
			case FacebookConstants.JsEvents.RECEIVED_FRIENDS:
				// An empty payload reports null rather than an empty array.
				if(string.IsNullOrEmpty(l_args[1])) 
				{
					if(onFriendsReceived!=null) onFriendsReceived(null);
					return;
				}

				var l_friends = JsonMapper.ToObject<FacebookUser[]>(l_args[1]);
				int l_friendsCount = 0;
				// Null entries are skipped only for logging and numbering; the array is passed on
				// with them still in it.
				foreach(FacebookUser l_friend in l_friends)
				{
					if(l_friend==null) continue;
					l_friendsCount++;
					receivedData += "USER "+l_friendsCount+"\n";
					receivedData += l_friend.ToString()+"\n\n";
				}
				
				if(onFriendsReceived!=null) onFriendsReceived(l_friends);
			break;
		}
	}
}

public class FacebookConstants
{
	public const string FACEBOOK_MANAGER = "FacebookManager";

	public class JsMethods
	{
		public const string REQUEST_LOGIN_STATUS = "requestLoginStatus";
		public const string REQUEST_LOGIN = "requestLogin";
		public const string REQUEST_LOGOUT = "requestLogout";
		public const string REQUEST_USER_DATA = "requestUserData";
		public const string POST_MESSAGE = "publishMessage";
		public const string REQUEST_FRIENDS = "requestFriends";
	}

	public class JsEvents
	{
		public const string LOGIN_STATUS = "LoginStatus";
		public const string LOGOUT_DONE = "LogoutDone";
		public const string USER_DATA_RECEIVED = "UserData";
		public const string POST_MESSAGE_FAILED = "PostMessageFailed";
		public const string POST_MESSAGE_SUCCEED = "PostMessageSucceed";
		public const string RECEIVED_FRIENDS = "ReceivedFriends";
	}
}

public class FacebookEvents
{
	public delegate void EmptyHandler();
	public delegate void UserDataReceivedEvent(FacebookUser p_user);
	public delegate void LoginStatusEvent(FacebookLoginStatus p_loginStatus);
	public delegate void FriendsReceivedEvent(FacebookUser[] p_users);
}
