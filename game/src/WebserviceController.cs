/*
 * Static webservice client backed by one hidden MonoBehaviour. Each public entry point calls
 * Initialize, builds a WWWForm and queues a WebConnection. Update then runs the queue one request
 * at a time. Reply callbacks parse the JSON that starts at the first '{', update the shared static
 * session fields (userState, _databaseId, _token, names) and raise static events. The Facebook
 * login is a chain of one-shot Facebook listeners: status, then an optional Facebook.Login, then
 * user data, then DoFacebookLogin, then OnFBLogin. A race time submitted before login is kept and
 * replayed after a successful login or registration.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public delegate void BooleanDelegate(bool p_result);
public delegate void LoginDelegate(bool p_isLogged, bool p_needsRegister, bool p_showTerms);
public delegate void RankingDelegate(bool p_result, RankingContainer p_ranking);

public class WebserviceController : MonoBehaviour
{
	/// <summary>
	/// Base address; each Services script name is appended to it to form the request URL.
	/// </summary>
	private const string WEBSERVICE_ADDRESS = "http://www.racegame.example/services/";
	
	public class Services
	{
		public const string SET_USER_DATA = "set_user_data.php";
		public const string SET_GAME_RESULT = "set_game_result.php";
		public const string GET_RANKING = "get_ranking.php";
		public const string SET_TERMS = "set_terms.php";
	}
	
	/// <summary>
	/// Static events raised from the reply callbacks. Each is null-checked before raising, so
	/// having no subscriber is allowed.
	/// </summary>
	public static event BooleanDelegate onUserRegistered;
	public static event LoginDelegate onUserLogin;
	public static event RankingDelegate onRankingReceived;	
	public static event BooleanDelegate onTimeRegistered;
	public static event FacebookEvents.LoginStatusEvent onFacebookStatusReceived;
	public static event BooleanDelegate onMessagePosted;
	
	/// <summary>
	/// Gates most requests: login and registration run only from NotLogged, and time registration
	/// only from LoggedNormal or LoggedFacebook.
	/// </summary>
	public static UserState userState;
	public static int currentPosition;
	public static string pilotName;
	
	/// <summary>
	/// True when a login reply's regulamento contains "true". MarkTerms refuses to send while it is
	/// set.
	/// </summary>
	private static bool _regulamento;
	public static FacebookUser _fbUserData;
	public static FacebookUser[] _fbFriends;
	/// <summary>
	/// _currentTrack and _bestLap hold the last submitted result so OnGameResult can build the
	/// best-lap story when the reply arrives.
	/// </summary>
	private static string _currentTrack; //usado para o publicar o feito no facebook
	private static int _bestLap; //usado para o publicar o feito no facebook
	
	/// <summary>
	/// Pending-time slot: -1 or empty in _gameTime, _gameBestLap and _gameTrack means nothing is
	/// pending.
	/// </summary>
	private static bool _waitingLoginToRegisterTime;
	/// <summary>
	/// Stays -1 until a login or registration reply sets it. Rankings send user_id only when it is
	/// 0 or more, and MarkTerms needs it above 0.
	/// </summary>
	public static int _databaseId = -1;

    public static string _name = string.Empty;

	/// <summary>
	/// Besides going into the session, WebConnection.Start hashes it into the request key. Each
	/// game result reply replaces it.
	/// </summary>
	public static string _token = string.Empty;
	private static int _gameTime = -1;
	private static int _gameBestLap = -1;
	private static string _gameTrack = string.Empty;
	
	/// <summary>
	/// Created lazily by Initialize. _currentConnection is the single request in flight.
	/// </summary>
	private static Queue<WebConnection> _connectionQueue;
	private static WebConnection _currentConnection;
	/// <summary>
	/// The hidden component whose Update drives the queue. Initialize creates it the first time.
	/// </summary>
	private static WebserviceController _controller;
	
	/// <summary>
	/// Instances come from AddComponent in Initialize.
	/// </summary>
	public WebserviceController()
	{
	}

    /// <summary>
    /// FBLoginStatus removes itself on the first status it receives, so each call handles one
    /// reply.
    /// </summary>
    public static void CheckFacebookLoginStatus()
    {
        Initialize();

        Facebook.onLoginStatusReceived += FBLoginStatus;
        Facebook.RequestLoginStatus();
    }
	
	/// <summary>
	/// Returning true means the request was queued, not that login succeeded. The outcome arrives
	/// through onUserLogin.
	/// </summary>
	public static bool Login(string p_email, string p_password)
	{
		Initialize();
		
		if(userState != UserState.NotLogged)
			return false;
		
		WWWForm form = new WWWForm();
		form.AddField("mode", "login");
		// The enum name lowercased, for example "normal".
		form.AddField("type", UserType.Normal.ToString().ToLower());
		form.AddField("email", p_email);
		form.AddField("password", HashTools.CalculateMD5Hash(p_password));
		
		_connectionQueue.Enqueue(new WebConnection(WEBSERVICE_ADDRESS + Services.SET_USER_DATA, form, OnLogin));
		return true;
	}
	
	/// <summary>
	/// If Facebook user data is already cached, this only sets LoggedFacebook, with no server
	/// request and no onUserLogin. Otherwise it starts the Facebook status chain.
	/// </summary>
	public static bool FacebookLogin()
	{
		Initialize();
		
		if(userState != UserState.NotLogged)
			return false;
		
		if(_fbUserData == null)
		{
			Facebook.onLoginStatusReceived += FBLoginStatusReceived;
			Facebook.RequestLoginStatus();
		}
		else
		{
			userState = UserState.LoggedFacebook;
		}
		return true;
	}
	
	/// <summary>
	/// Returns true once the request is queued. Success or failure is reported through
	/// onUserRegistered.
	/// </summary>
	public static bool RegisterUser(string p_name, string p_pilotName, string p_email, string p_password, UserGender p_gender, string p_userState, string p_userCity, bool p_acceptPromotionalEmails, bool p_acceptGameInformationEmails)
	{
		Initialize();
		
		if(userState != UserState.NotLogged)
			return false;
		
		WWWForm form = new WWWForm();
		form.AddField("mode", "register");
		form.AddField("type", UserType.Normal.ToString().ToLower());
		form.AddField("name", p_name);
		form.AddField("email", p_email);
		form.AddField("pilot_name", p_pilotName);
		form.AddField("gender", p_gender.ToString().ToLower());
		form.AddField("state", p_userState);
		form.AddField("city", p_userCity);
		form.AddField("password", HashTools.CalculateMD5Hash(p_password));
		// Booleans are sent as the text "true" or "false".
		form.AddField("promo_mails", p_acceptPromotionalEmails.ToString().ToLower());
		form.AddField("game_mails", p_acceptGameInformationEmails.ToString().ToLower());
		
		_connectionQueue.Enqueue(new WebConnection(WEBSERVICE_ADDRESS + Services.SET_USER_DATA, form, OnRegister));
		return true;
	}
	
	/// <summary>
	/// Reads name, gender, location and id from _fbUserData, so an earlier Facebook chain must have
	/// filled it in.
	/// </summary>
	public static bool RegisterFacebookUser(string p_pilotName, string p_email, bool p_acceptPromotionalEmails, bool p_acceptGameInformationEmails)
	{
		Initialize();
		
		if(userState != UserState.NotLogged)
			return false;
		
		WWWForm form = new WWWForm();
		form.AddField("mode", "register");
		form.AddField("type", UserType.Facebook.ToString().ToLower());
		form.AddField("name", _fbUserData.name);
		form.AddField("email", p_email);
		form.AddField("pilot_name", p_pilotName);
		form.AddField("gender", _fbUserData.gender);
		form.AddField("promo_mails", p_acceptPromotionalEmails.ToString().ToLower());
		form.AddField("game_mails", p_acceptGameInformationEmails.ToString().ToLower());
		
		string userLocation = string.Empty;
		if(_fbUserData.location != null)
		{
			userLocation = _fbUserData.location.name;
		}
		else if(_fbUserData.hometown != null)
		{
			userLocation = _fbUserData.hometown.name;
		}
		else
		{
			userLocation = string.Empty;
		}
		
		// "A, B" becomes city "A" and state " B", keeping the leading space. Text with no comma
		// sends both fields empty, and any parts after the second are ignored.
		if(string.IsNullOrEmpty(userLocation) || userLocation.Split(',').Length < 2)
		{
			form.AddField("state", string.Empty);
			form.AddField("city", string.Empty);
		}
		else
		{
			form.AddField("state", userLocation.Split(',')[1]);
			form.AddField("city", userLocation.Split(',')[0]);
		}
			
		form.AddField("facebook_id", _fbUserData.id);
		
		_connectionQueue.Enqueue(new WebConnection(WEBSERVICE_ADDRESS + Services.SET_USER_DATA, form, OnFBRegister));
		return true;
	}

    /// <summary>
    /// Refuses when there is no positive database id or the terms are already marked. This method
    /// leaves _regulamento unchanged.
    /// </summary>
    public static bool MarkTerms()
    {
        Initialize();

        if (_databaseId <= 0 || _regulamento)
            return false;

        WWWForm form = new WWWForm();
        form.AddField("user_id", _databaseId);

        _connectionQueue.Enqueue(new WebConnection(WEBSERVICE_ADDRESS + Services.SET_TERMS, form, OnTermsSet));
        return true;
    }

    /// <summary>
    /// The reply is ignored.
    /// </summary>
    public static void OnTermsSet(WebConnection p_connection)
    {        
    }
	
	/// <summary>
	/// Returns true once the request is queued or a friends lookup has begun. The ranking arrives
	/// through onRankingReceived.
	/// </summary>
	public static bool RequestRanking(RankingType p_rankingType)
	{
		Initialize();
		
		// A friends ranking needs a Facebook session.
		if(p_rankingType == RankingType.Friends && userState != UserState.LoggedFacebook)
			return false;
		
		if(p_rankingType != RankingType.Friends)
		{
			WWWForm form = new WWWForm();
			// The mode is the lowercased enum name.
			form.AddField("mode", p_rankingType.ToString().ToLower());
			if(_databaseId >= 0)
				form.AddField("user_id", _databaseId);
			
			_connectionQueue.Enqueue(new WebConnection(WEBSERVICE_ADDRESS + Services.GET_RANKING, form, OnRankingReceived));
		}
		else
		{
			if(_fbFriends != null)
			{
				RequestFriendsRanking();
			}
			else
			{
				// Removing before adding keeps a single subscription when this is requested again
				// before the friends arrive. OnFriendsReceived stays subscribed afterwards.
				Facebook.onFriendsReceived -= OnFriendsReceived;
				Facebook.onFriendsReceived += OnFriendsReceived;
				Facebook.RequestUserFriends();
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// When the user is not logged in, only the first result is kept and false is returned. Later
	/// results are dropped until that one is replayed.
	/// </summary>
	public static bool RegisterUserTime (int p_milisecondsTime, int p_bestLapTime, string p_trackName) 
	{
		Initialize();
		
		if(userState != UserState.LoggedFacebook && userState != UserState.LoggedNormal)
		{
			if(!_waitingLoginToRegisterTime)
			{
				_waitingLoginToRegisterTime = true;
				_gameTime = p_milisecondsTime;
				_gameBestLap = p_bestLapTime;
				_gameTrack = p_trackName;
			}
			
			return false;
		}
		
		// Even when logged in, nothing is sent without a database id and a token.
		if(_databaseId < 0 || string.IsNullOrEmpty(_token))
			return false;
		
		WWWForm form = new WWWForm();
		form.AddField("user_id", _databaseId);
		form.AddField("time", p_milisecondsTime);
		form.AddField("track_name", p_trackName);
		form.AddField("best_lap", p_bestLapTime);
		// Overwritten if another result is submitted before this reply arrives.
		_currentTrack = p_trackName;
		_bestLap = p_bestLapTime;
		
		WebConnection conn = new WebConnection(WEBSERVICE_ADDRESS + Services.SET_GAME_RESULT, form, OnGameResult);
		// The id and time are joined as text, so id 42 and 83500 ms give "4283500". WebConnection
		// hashes this with the token into the key field.
		conn.data = _databaseId.ToString() + p_milisecondsTime.ToString();
		_connectionQueue.Enqueue(conn);
		
		return true;
	}
	
	/// <summary>
	/// Called from the success paths of login and registration, after userState, _databaseId and
	/// _token are set. Otherwise RegisterUserTime would see no session and store the time as
	/// pending again.
	/// </summary>
	private static void RegisterUserTimeAfterLogin()
	{
		if(!_waitingLoginToRegisterTime)
			return;
		
		// The flag is cleared first, so invalid stored values are dropped rather than retried.
		_waitingLoginToRegisterTime = false;
		
		if(_gameTime < 0 || _gameBestLap < 0 || string.IsNullOrEmpty(_gameTrack))
			return;
		
		RegisterUserTime(_gameTime, _gameBestLap, _gameTrack);
		
		// Cleared after queuing, so the result is sent only once.
		_gameTime = -1;
		_gameBestLap = -1;
		_gameTrack = string.Empty;
	}
	
	/// <summary>
	/// Builds the message from text keys and uses the track name itself as a text key.
	/// </summary>
	public static bool PublishTime(int p_position, int p_time, string p_track)
	{
		return PublishFacebookStory(TextHelper.GetText("game_end1") + TextHelper.FormatTime(p_time) + TextHelper.GetText("game_end2") + p_position.ToString() + TextHelper.GetText("game_end3") + TextHelper.GetText(p_track) + TextHelper.GetText("game_end4"));	
    }
	
	/// <summary>
	/// Runs only for a Facebook session. Both post handlers are subscribed on each call, and either
	/// outcome unsubscribes both.
	/// </summary>
	private static bool PublishFacebookStory(string p_message)
	{
		Initialize();
		
		if(userState != UserState.LoggedFacebook)
			return false;
		
		Facebook.onPostMessageSucceed += PostMessageSucceed;
		Facebook.onPostMessageFailed += PostMessageFailed;
		Facebook.PostMessageToWall(p_message);
		
		return true;
	}
	
	/// <summary>
	/// Every public entry point calls this first, so a queue and a driving component exist before
	/// anything is queued.
	/// </summary>
	private static void Initialize()
	{
		if(_connectionQueue == null)
		{
			_connectionQueue = new Queue<WebConnection>();
		}
		
		if(_controller == null)
		{
			GameObject go = new GameObject("WebserviceController");
			_controller = go.AddComponent<WebserviceController>();
		}
	}

	
	/// <summary>
	/// Both handlers are removed whichever one fires, so the next post starts clean.
	/// </summary>
	private static void PostMessageSucceed()
	{
		Facebook.onPostMessageSucceed -= PostMessageSucceed;
		Facebook.onPostMessageFailed -= PostMessageFailed;
		
		if(onMessagePosted != null)
			onMessagePosted(true);
	}
	
	private static void PostMessageFailed()
	{
		Facebook.onPostMessageSucceed -= PostMessageSucceed;
		Facebook.onPostMessageFailed -= PostMessageFailed;
		
		if(onMessagePosted != null)
			onMessagePosted(false);
	}
	
	/// <summary>
	/// Reached from RequestRanking or OnFriendsReceived, after Initialize has already run.
	/// </summary>
	private static void RequestFriendsRanking()
	{
		WWWForm form = new WWWForm();
		form.AddField("mode", RankingType.Friends.ToString().ToLower());
		if(_databaseId >= 0)
			form.AddField("user_id", _databaseId);
		
		string friendsIds = string.Empty;
		foreach(FacebookUser u in _fbFriends)
		{
			// Ids are joined with commas and the trailing comma is removed, so ids 11 and 22 send
			// "11,22". An empty list sends an empty string.
			friendsIds += u.id + ",";
		}
		if(friendsIds.Length > 0)
			friendsIds = friendsIds.Substring(0, friendsIds.Length - 1);
		form.AddField("friends", friendsIds);
		
		_connectionQueue.Enqueue(new WebConnection(WEBSERVICE_ADDRESS + Services.GET_RANKING, form, OnRankingReceived));
	}
	
	/// <summary>
	/// Final step of the Facebook chain. If a session already exists, it reports a failed login
	/// with no request.
	/// </summary>
	private static void DoFacebookLogin()
	{
		Initialize();
		
		if(userState != UserState.NotLogged)
		{
			if(onUserLogin != null)
				onUserLogin(false, false, true);
			
			return;
		}
		
		WWWForm form = new WWWForm();
		form.AddField("mode", "login");
		form.AddField("type", UserType.Facebook.ToString().ToLower());
		form.AddField("facebook_id", _fbUserData.id);
		
		_connectionQueue.Enqueue(new WebConnection(WEBSERVICE_ADDRESS + Services.SET_USER_DATA, form, OnFBLogin));
	}
	
	
	/// <summary>
	/// Caches the friends list, so later friends rankings skip the Facebook request.
	/// </summary>
	private static void OnFriendsReceived(FacebookUser[] p_friends)
	{
		_fbFriends = p_friends;
		RequestFriendsRanking();
	}
	
	/// <summary>
	/// Same reply pattern as the other callbacks: text from the first '{' onward. With no '{',
	/// IndexOf returns -1, Substring throws, and the catch reports a failure.
	/// </summary>
	private static void OnRegister(WebConnection p_connection)
	{
		if(string.IsNullOrEmpty(p_connection.connection.error))
		{
			try
			{
				
				string jsonResult = p_connection.connection.text.Substring(p_connection.connection.text.IndexOf('{'));
				WebDataContainer result = JsonMapper.ToObject<WebDataContainer>(jsonResult);
				
				if(result != null)
				{
					// The session fields are copied before the result is checked, so even a non-ok
					// reply overwrites them.
					_databaseId = result.id;
					_token = result.token;
					_name = result.name;
					pilotName = result.pilot_name;
					currentPosition = result.position;
					
					// Counted as success when the result contains "ok" in any letter case.
					if(result.result.ToLower().Contains("ok"))
					{
						userState = UserState.LoggedNormal;
						// userState is set just above, so the pending time passes
						// RegisterUserTime's login check.
						RegisterUserTimeAfterLogin();
						
						//login efetuado com sucesso
						if(onUserRegistered != null)
							onUserRegistered(true);
					}
					else
					{
						//falha no login
						userState = UserState.NotLogged;
						if(onUserRegistered != null)
							onUserRegistered(false);
					}
				}
				else
				{
					//falha no login
					userState = UserState.NotLogged;
					if(onUserRegistered != null)
						onUserRegistered(false);
				}
			}
			catch(Exception e)
			{
				//falha no login
				userState = UserState.NotLogged;
				if(onUserRegistered != null)
					onUserRegistered(false);
			}
		}
		else
		{
			//falha no login
			userState = UserState.NotLogged;
			if(onUserRegistered != null)
				onUserRegistered(false);
		}
	}
	
	/// <summary>
	/// Reply handler for Login. It follows OnRegister, but also reads the terms flag and raises
	/// onUserLogin.
	/// </summary>
	private static void OnLogin(WebConnection p_connection)
	{
		if(string.IsNullOrEmpty(p_connection.connection.error))
		{
			try
			{
				string jsonResult = p_connection.connection.text.Substring(p_connection.connection.text.IndexOf('{'));
				WebDataContainer result = JsonMapper.ToObject<WebDataContainer>(jsonResult);
				
				if(result != null)
				{
					_databaseId = result.id;
					_token = result.token;
					_name = result.name;
					pilotName = result.pilot_name;
					currentPosition = result.position;

					if(result.result.ToLower().Contains("ok"))
					{
						userState = UserState.LoggedNormal;
						RegisterUserTimeAfterLogin();
						// Parsed only on success and passed as the third argument of onUserLogin.
						_regulamento = result.regulamento.ToLower().Contains("true");

						//login efetuado com sucesso
						if(onUserLogin != null)
							onUserLogin(true, false, _regulamento);
                    }
					else
					{
						//falha no login
                        userState = UserState.NotLogged;
						if(onUserLogin != null)
							onUserLogin(false, false, true);
					}
				}
				else
				{
					//falha no login
                    userState = UserState.NotLogged;
					if(onUserLogin != null)
						onUserLogin(false, false, true);
				}
			}
			catch(Exception e)
			{
				//falha no login
                userState = UserState.NotLogged;
				if(onUserLogin != null)
					onUserLogin(false, false, true);
			}
		}
		else
		{
			//falha no login
            userState = UserState.NotLogged;
			if(onUserLogin != null)
				onUserLogin(false, false, true);
		}
	}
	
	/// <summary>
	/// Reply handler for RegisterFacebookUser. It matches OnRegister except that success sets
	/// LoggedFacebook.
	/// </summary>
	private static void OnFBRegister(WebConnection p_connection)
	{
		if(string.IsNullOrEmpty(p_connection.connection.error))
		{
			try
			{
				
				string jsonResult = p_connection.connection.text.Substring(p_connection.connection.text.IndexOf('{'));
				WebDataContainer result = JsonMapper.ToObject<WebDataContainer>(jsonResult);
				
				if(result != null)
				{
					_databaseId = result.id;
					_token = result.token;
                    _name = result.name;
                    pilotName = result.pilot_name;
                    currentPosition = result.position;
					
					if(result.result.ToLower().Contains("ok"))
					{
						userState = UserState.LoggedFacebook;
                        RegisterUserTimeAfterLogin();
						
						//login efetuado com sucesso
						if(onUserRegistered != null)
							onUserRegistered(true);
					}
					else
					{
						//falha no login
                        userState = UserState.NotLogged;
						if(onUserRegistered != null)
							onUserRegistered(false);
					}
				}
				else
				{
					//falha no login
                    userState = UserState.NotLogged;
					if(onUserRegistered != null)
						onUserRegistered(false);
				}
			}
			catch(Exception e)
			{
				//falha no login
                userState = UserState.NotLogged;
				if(onUserRegistered != null)
					onUserRegistered(false);
			}
		}
		else
		{
			//falha no login
            userState = UserState.NotLogged;
			if(onUserRegistered != null)
				onUserRegistered(false);
		}
	}

    /// <summary>
    /// Used by CheckFacebookLoginStatus. It fetches user data only when connected and nothing is
    /// cached, and always forwards the status.
    /// </summary>
    private static void FBLoginStatus(FacebookLoginStatus p_fbLoginStatus)
    {
        Facebook.onLoginStatusReceived -= FBLoginStatus;

        if (p_fbLoginStatus == FacebookLoginStatus.Connected && _fbUserData == null)
        {
            Facebook.onUserDataReceived += FBUserDataReceived;
            Facebook.RequestLoggedInUserData();
        }

        if (onFacebookStatusReceived != null)
            onFacebookStatusReceived(p_fbLoginStatus);
    }

	
	/// <summary>
	/// First link of the FacebookLogin chain. It handles one status reply and then either fetches
	/// user data or asks Facebook to log in.
	/// </summary>
	private static void FBLoginStatusReceived(FacebookLoginStatus p_fbLoginStatus)
	{
		Facebook.onLoginStatusReceived -= FBLoginStatusReceived;
		
		if(p_fbLoginStatus == FacebookLoginStatus.Connected)
		{
			//ja logado no facebook, (obter dados + login do ssp)
			Facebook.onUserDataReceived += FBUserDataReceived;
            Facebook.RequestLoggedInUserData();
		}
		else
		{
			//nao esta logado. tenta logar
			Facebook.onLoginStatusReceived += FBLogin;
			Facebook.Login();
		}
	}
	/// <summary>
	/// One-shot listener for the result of Facebook.Login. A failure ends the chain and raises
	/// onUserLogin.
	/// </summary>
	private static void FBLogin(FacebookLoginStatus p_fbLoginStatus)
	{
		Facebook.onLoginStatusReceived -= FBLogin;
		
		if(p_fbLoginStatus == FacebookLoginStatus.Connected)
		{
			//ja logado no facebook, (obter dados + login do ssp)
			Facebook.onUserDataReceived += FBUserDataReceived;
            Facebook.RequestLoggedInUserData();
		}
		else
		{
			//falha no login
			if(onUserLogin != null)
				onUserLogin(false, false, true);
		}
	}
	
	/// <summary>
	/// The user is cached even when null. A null user ends the chain as a failed login.
	/// </summary>
	private static void FBUserDataReceived(FacebookUser p_fbUser)
	{
		Facebook.onUserDataReceived -= FBUserDataReceived;
		_fbUserData = p_fbUser;
		
		if(p_fbUser == null)
		{
			//falha no login
            userState = UserState.NotLogged;
			if(onUserLogin != null)
				onUserLogin(false, false, true);
		}
		else
		{
			DoFacebookLogin();
		}
	}
	
	/// <summary>
	/// Reply handler for DoFacebookLogin.
	/// </summary>
	private static void OnFBLogin(WebConnection p_connection)
	{
		
		if(string.IsNullOrEmpty(p_connection.connection.error))
		{
			try
			{
				string jsonResult = p_connection.connection.text.Substring(p_connection.connection.text.IndexOf('{'));
				WebDataContainer result = JsonMapper.ToObject<WebDataContainer>(jsonResult);
				
				// The whole reply is processed only when onUserLogin has a subscriber. With none,
				// no session field or state changes.
				if(onUserLogin != null)
				{
					if(result != null)
					{
						// Checked before "ok". It reports needsRegister = true, which leads to
						// RegisterFacebookUser.
						if(result.result.ToLower().Contains("first access"))
						{
							userState = UserState.NotLogged;
							onUserLogin(false, true, true);
						}
						else if(result.result.ToLower().Contains("ok"))
						{
							// Unlike OnLogin, the session fields are copied only on success.
							_databaseId = result.id;
							_token = result.token;
                            _name = result.name;
                            pilotName = result.pilot_name;
                            currentPosition = result.position;

                            userState = UserState.LoggedFacebook;
                            RegisterUserTimeAfterLogin();

						    _regulamento = result.regulamento.ToLower().Contains("true");

						    onUserLogin(true, false, _regulamento);
						}
						else
						{
							//falha no login
                            userState = UserState.NotLogged;
							onUserLogin(false, false, true);
						}
					}
					else
					{
						//falha no login
                        userState = UserState.NotLogged;
						onUserLogin(false, false, true);
					}
				}
			}
			catch(Exception e)
			{
				//falha no login
                userState = UserState.NotLogged;
				if(onUserLogin != null)
					onUserLogin(false, false, true);
			}
		}
		else
		{
			//falha no login
			if(onUserLogin != null)
				onUserLogin(false, false, true);
		}
	}
	
	
	/// <summary>
	/// Reply handler for RegisterUserTime. The result reaches callers through onTimeRegistered.
	/// </summary>
	private static void OnGameResult(WebConnection p_connection)
	{
		if(string.IsNullOrEmpty(p_connection.connection.error))
		{
			try
			{
				
				string jsonResult = p_connection.connection.text.Substring(p_connection.connection.text.IndexOf('{'));
				WebDataContainer result = JsonMapper.ToObject<WebDataContainer>(jsonResult);
				
				// The token is replaced before the result is checked, so the next submission's key
				// uses the new token.
				if(result != null)
				{
					//atualizar o token
					_token = result.token;
					
					if(result.result.ToLower().Contains("ok"))
					{
						// Posts a best-lap story from the _currentTrack and _bestLap kept by the
						// last RegisterUserTime, and only for a Facebook session.
						if(result.best_lap_time.Contains("true") && userState == UserState.LoggedFacebook)
						{
							PublishFacebookStory(TextHelper.GetText("best_lap1") + " " + TextHelper.GetText(_currentTrack) + ": " + TextHelper.FormatTime(_bestLap) + TextHelper.GetText("best_lap2"));
						}
						
						//dados enviados com sucesso
						if(onTimeRegistered != null)
							onTimeRegistered(true);
					}
					else
					{
						//falha no envio dos dados
						if(onTimeRegistered != null)
							onTimeRegistered(false);
					}
				}
				else
				{
					//falha no envio dos dados
					if(onTimeRegistered != null)
						onTimeRegistered(false);
				}
			}
			catch(Exception e)
			{
				//falha no envio dos dados
				if(onTimeRegistered != null)
					onTimeRegistered(false);
			}
		}
		else
		{
			//falha no envio dos dados
			if(onTimeRegistered != null)
				onTimeRegistered(false);
		}
	}
	
	/// <summary>
	/// The parsed ranking is passed on as it is. A parse exception reports false with a null
	/// ranking.
	/// </summary>
	private static void OnRankingReceived(WebConnection p_connection)
	{
		if(string.IsNullOrEmpty(p_connection.connection.error))
		{
			try
			{
				string jsonResult = p_connection.connection.text.Substring(p_connection.connection.text.IndexOf('{'));
				RankingContainer result = JsonMapper.ToObject<RankingContainer>(jsonResult);
				
				if(onRankingReceived != null)
					onRankingReceived(true, result);
			}
			catch(Exception e)
			{
				if(onRankingReceived != null)
					onRankingReceived(false, null);
			}
		}
		else
		{
			if(onRankingReceived != null)
				onRankingReceived(false, null);
		}
	}
	
	/// <summary>
	/// Keeps at most one request in flight. A finished request is disposed on the frame IsDone
	/// first returns true, and the next starts on a later frame. Listeners run inside IsDone, so
	/// requests they queue wait their turn.
	/// </summary>
	private void Update()
	{
		if(_currentConnection != null)
		{
			if(_currentConnection.IsDone())
			{
				// Dispose comes after the listener has read the reply inside IsDone.
				_currentConnection.Dispose();
				_currentConnection = null;
			}
		}
		else
		{
			if(_connectionQueue != null && _connectionQueue.Count > 0)
			{
				_currentConnection = _connectionQueue.Dequeue();
				_currentConnection.Start();
			}
		}
	}
}
