/*
 * Drives the game's client–server traffic as a Unity singleton. Callers start a series, which is a
 * chain of HTTP requests where each one is launched from the previous one's response callback, or
 * they send single message requests. Each request is wrapped in a cRequestDataBase, pushed onto
 * m_RequestDataBaseList and handed to cServerConnector. Replies return through
 * f_Private_General_CallBackFunction, which routes them to the login, profile-save, time or
 * per-request callbacks. m_SeriesState allows one series at a time, m_IsConnectingToServer blocks
 * most builders while a request is in flight, and Update aborts a series after 20 idle seconds.
 * The class also wraps Facebook login, invites, photo sharing, a reachability probe and cached
 * avatar loading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using SimpleJSON;
using Facebook.MiniJSON;

/// <summary>
/// Result codes handed to CallBackFunc_DoneWithCommand. Within this class, only the three Facebook
/// init/login outcomes and HAS_WIFI/NO_WIFI are produced, by f_CallBackFunc_OnInitFacebookComplete,
/// f_CallBackFunc_Login and f_CheckWifi.
/// </summary>
public enum COMMAND_TYPE
{
	INIT_AND_LOGIN_FACEBOOK_DONE,
	INIT_AND_LOGIN_FACEBOOK_FAIL,
	INIT_AND_LOGIN_FACEBOOK_CANCEL,
	HAS_WIFI,
	NO_WIFI,
	NONE,
	DESTROY_GEM,
	END_OF_X2_SCORE,
	END_OF_FREEZE_MOVES,
	END_OF_FREEZE_MOVES_HAVE_X2_SCORE,
	EFFECT_SKILL_3_DONE,
	EFFECT_SKILL_6_DONE,
};

/// <summary>
/// Names the request chain that is currently running. m_SeriesState holds at most one of these, and
/// each request stores the series it was started for in m_NetworkSeriesState, so response callbacks
/// can tell whether they belong to the live chain. NONE means idle.
/// RE_LOGIN_SERVER_BY_FACEBOOK_ACCOUNT is only ever carried on requests and is never claimed
/// through f_Series_CheckCondition.
/// </summary>
public enum NETWORK_SERIES_STATE
{
	NONE,
    
	UPDATE_INFO,
    LOGIN_SERVER_BY_FACEBOOK_ACCOUNT,
	RE_LOGIN_SERVER_BY_FACEBOOK_ACCOUNT,
	SET_PROFILE,
	POST_SCORE,
	MATCH_MATCHING,
    UPDATE_STRANGE_HELPER_INFO,
	NORMAL_LOGIN,
}

/// <summary>
/// Signature for Facebook login and reachability results. The login callback is kept in
/// m_CallbackFunc_Login, while the reachability callback is passed straight into the f_CheckWifi
/// coroutine.
/// </summary>
public delegate void CallBackFunc_DoneWithCommand( COMMAND_TYPE commandType );

public class cNetworkController : MonoBehaviour {

	/// <summary>
	/// Pending requests in send order, where the last element is treated as the current request.
	/// Finished requests are removed by ID or popped from the end. A request deliberately left at
	/// the bottom of a chain receives the series' final result through
	/// f_Private_CallbackToLastRequest.
	/// </summary>
	private List< cRequestDataBase >	m_RequestDataBaseList			= new List< cRequestDataBase >();
    private SERVER_LOGIN_STATE          m_ServerLoginState				= SERVER_LOGIN_STATE.NONE;
	/// <summary>
	/// Result of the last f_CheckWifi probe. It is true only when the device reports carrier or LAN
	/// reachability and a test page then loaded without error.
	/// </summary>
	private bool						m_HasWifi						= false;
	/// <summary>
	/// True while a Facebook SDK dialog opened by f_InitAndLoginFacebook or f_InviteFriends is
	/// pending; the matching SDK callback clears it.
	/// </summary>
	private bool						m_HasDialog						= false;
	/// <summary>
	/// Set when a request fails or the player goes offline, and cleared by a successful login or
	/// profile save. f_Series_UpdateInfo does nothing while it is set.
	/// </summary>
	private bool						m_IsOfflineMode					= false;
    /// <summary>
    /// The caller's callback from f_InitAndLoginFacebook. It receives the final Facebook outcome
    /// from either the init-complete handler or the login handler.
    /// </summary>
    private CallBackFunc_DoneWithCommand m_CallbackFunc_Login			= null;
    /// <summary>
    /// Counts avatar downloads started from the Graph API; it is only ever incremented here.
    /// </summary>
    private int                         m_AvatarDownloadCount			= 0;
    /// <summary>
    /// In-flight gate: most private request builders refuse to start while it is true and set it
    /// when they send. f_Private_General_CallBackFunction clears it on every response, and
    /// f_Series_CheckCondition clears it when a user series pre-empts a background one.
    /// </summary>
    private bool                        m_IsConnectingToServer			= false;

	/// <summary>
	/// Counter that gives each request a distinct m_RequestID, which
	/// f_Private_RemoveRequestDataBase later matches on.
	/// </summary>
	private int							m_RequestCount					= 0;

	/// <summary>
	/// Time of the last started background update, read from cDataManager's clock.
	/// f_Series_UpdateInfo compares against it so that updates run at most once per hour.
	/// </summary>
	private DateTime					m_UpdateInfoDateTime			= new DateTime();

	/// <summary>
	/// Watchdog start time for Update. It is refreshed every frame while idle and on every
	/// response, so the 20-second limit measures time since the series began or since its last
	/// response.
	/// </summary>
	private float						m_StartSeriesTime				= 0;
	/// <summary>
	/// The live series. Only f_Series_CheckCondition sets it to a non-NONE value; callbacks and
	/// series ends reset it to NONE.
	/// </summary>
	private NETWORK_SERIES_STATE		m_SeriesState					= NETWORK_SERIES_STATE.NONE;

	
    private static cNetworkController instance = null;
    /// <summary>
    /// Lazily resolves the singleton. It reuses a cNetworkController already in the scene, or else
    /// creates a GameObject carrying a new one, so this getter never returns null.
    /// </summary>
    public static cNetworkController Instance
    {
        get
        {
            if( instance == null )
            {
                instance = (cNetworkController)FindObjectOfType(typeof(cNetworkController));
            }

            if (instance == null)
            {
                instance = new GameObject("cNetworkController").AddComponent<cNetworkController>();
            }

            return instance;
        }
    }

    /// <summary>
    /// Initialises the server connector and seeds m_UpdateInfoDateTime with the current time, so
    /// the first f_Series_UpdateInfo waits an hour. For example, if initialised at 9:00, update
    /// calls are skipped until 10:00.
    /// </summary>
    public void f_Initiation( )
    {
		cServerConnector.Instance.f_Initiation();
		
		m_UpdateInfoDateTime	= cDataManager.Instance.f_GetCurrentDateTime();
    }

	public SERVER_LOGIN_STATE serverLoginState
    {
        get
        {
            return m_ServerLoginState;
        }
    }

	public bool hasWifi
	{
		get
		{
			return m_HasWifi;
		}
	}

	public bool hasDialog
	{
		get
		{
			return m_HasDialog;
		}
	}

	public bool _IsOfflineMode
	{
		get
		{
			return m_IsOfflineMode;
		}
	}

	//----------------------------
	void Update()
	{
		// Watchdog: once a series has waited 20 seconds without a response, f_Series_Backkey fails
		// its newest request as NETWORK_NO_CONNECTION. Example: a series starts at t=100 s and
		// gets a response at t=112 s, so the watchdog fires at t=132 s unless another response
		// arrives.
		if( m_SeriesState != NETWORK_SERIES_STATE.NONE )
		{
			if( (Time.time -  m_StartSeriesTime) >= 20.0f )
			{
				f_Series_Backkey();
			}
		}
		else
		{
			// Keeps the start time current while idle, so a series claimed later is timed from
			// about the frame it began rather than from a stale value.
			m_StartSeriesTime = Time.time;
		}
	}

    /// <summary>
    /// Resends the newest pending request object unchanged, with its ID, data and callbacks, after
    /// a failure left it on the list. f_Private_Process_LoginToServer calls this after a successful
    /// re-login. The call is refused while another request is in flight.
    /// </summary>
    public void f_Public_TryAgain()
    {
        if (m_IsConnectingToServer)
        {
            Debug.LogError("Dang connecting to server");
            return;
        }
        
        cRequestDataBase LastRequestData = f_Private_GetLastRequestDataBaseList();
        
        if (LastRequestData != null)
        {
            m_IsConnectingToServer = true;
            cDialogController.Instance.f_ShowDialog( DIALOG_TYPE.CONNECTING_TO_SERVER );
            cServerConnector.Instance.f_AddRequest( LastRequestData.m_RequestType, LastRequestData );
        }
        else
        {
            Debug.LogError("Khong co Last Request");
        }
    }
    
    /// <summary>
    /// Switches to offline mode and delivers the offline result to the newest pending request
    /// through the handler for its type. Login requests are popped and told GO_OFFLINE. Profile
    /// saves end the series and are told CONTINUE_OFFLINE. Anything else is popped and told
    /// GO_OFFLINE.
    /// </summary>
    public void f_Public_GoOffline()
    {
        f_Public_SetOfflineMode(true);

        cRequestDataBase LastRequestData = f_Private_GetLastRequestDataBaseList();
        
        if (LastRequestData != null)
        {
			switch (LastRequestData.m_RequestType)
			{
			case REQUEST_TYPE.HTTP_LOGIN_WITH_ANONYMOUS_ACCOUNT:
			case REQUEST_TYPE.HTTP_LOGIN_WITH_FACEBOOK_ACCESS_TOKEN:
				f_Private_Process_LoginToServer( LastRequestData, RESPONSE_TYPE.NETWORK_GO_OFFLINE_MODE, null);
				break;
			case REQUEST_TYPE.HTTP_SET_PROFILE:
				f_Private_Process_SaveDataToServer( LastRequestData, RESPONSE_TYPE.NETWORK_GO_OFFLINE_MODE, null );
				break;
			default:
				f_Private_CallbackToLastRequest( RESPONSE_TYPE.NETWORK_GO_OFFLINE_MODE, null );
                break;
			}
        }
    }

    public void f_Public_StartCheckingWifi( CallBackFunc_DoneWithCommand callback )
    {
        StartCoroutine( f_CheckWifi( callback ) );
    }

    /// <summary>
    /// Counts as logged in only when cServerConnector holds a non-empty access token; a null or
    /// empty token both count as logged out.
    /// </summary>
    public bool f_Public_IsLogIn()
    {
        if( cServerConnector.Instance.AccessToken == null
          || cServerConnector.Instance.AccessToken.Length == 0 )
        {
            return false;
        }

        return true;
    }

    public void f_Public_SetOfflineMode( bool isOffline )
    {
        m_IsOfflineMode = isOffline;
    }

    /// <summary>
    /// Continues a Facebook login series that paused on the data-conflict dialog, which
    /// f_Private_Process_LoginToServer shows when local data is LOCAL. It acts only when the newest
    /// pending request is that series' Facebook login.
    /// </summary>
    public void f_Public_SetSyncData( bool isSync )
    {
        cRequestDataBase LastRequestData = f_Private_GetLastRequestDataBaseList();

        if( LastRequestData.m_RequestType == REQUEST_TYPE.HTTP_LOGIN_WITH_FACEBOOK_ACCESS_TOKEN
          && LastRequestData.m_NetworkSeriesState == NETWORK_SERIES_STATE.LOGIN_SERVER_BY_FACEBOOK_ACCOUNT )
        {
            cDialogController.Instance.f_ShowDialog( DIALOG_TYPE.CONNECTING_TO_SERVER );
            // With isSync the chain goes through friend matching. Because the data type is still
            // not FACEBOOK, f_CallbackAction_MatchFriend then downloads the cloud profile and
            // saves it locally before the element map step.
            if( isSync )
            {
                f_MatchFriends( FB.UserId, FB.AccessToken
                                , new CallBackFunc_Action( f_CallbackAction_MatchFriend )
                                , LastRequestData.m_Args
                                , LastRequestData.m_NetworkSeriesState );
            }
            else
            {
                // Without sync, the local data is re-tagged as FACEBOOK and the chain jumps
                // straight to element map settings, skipping both friend matching and the cloud
                // download.
                cDataManager.Instance.f_Public_SetExtendLocalDataType( DATA_EXTEND_TYPE.FACEBOOK );
                f_GetElementMapSetting( new CallBackFunc_Action( f_CallbackAction_GetElementMapSetting )
                                        , LastRequestData.m_Args
                                        , LastRequestData.m_NetworkSeriesState );
            }
        }
    }

	//-------------Series
	
	public void f_Series_EndOfSeries()
	{
		// Lets a caller mark the live series as finished. Only the state is reset; pending
		// requests stay on the list.
		m_SeriesState = NETWORK_SERIES_STATE.NONE;
	}

	/// <summary>
	/// Background refresh that runs at most hourly and only while online. With a server token and a
	/// Facebook session it runs the full UPDATE_INFO chain: element map settings, ban check, time,
	/// messages, user messages, helpers, strange helpers, then leaderboard. Otherwise it runs the
	/// shorter UPDATE_STRANGE_HELPER_INFO chain: time, strange helpers, then element map settings.
	/// </summary>
	public void f_Series_UpdateInfo()
	{
		if( m_IsOfflineMode )
		{
			Debug.Log("f_Series_UpdateInfo : Dang Offline Mode, khong co Update");
			return;
		}

		// Example: with the last update at 10:00 and the time now 10:40, the gap is 40 minutes,
		// which is under one hour, so nothing is sent. At 11:05 the update proceeds.
		TimeSpan diff = cDataManager.Instance.f_GetCurrentDateTime() - m_UpdateInfoDateTime;
		if( diff.TotalHours < 1.0f )
		{
			Debug.Log("f_Series_UpdateInfo : thoi gian chua du nen chua update, diff = " + diff.TotalMinutes);
			return;
		}

		// Claims UPDATE_INFO only if no series is running; if any series is running, this update
		// is skipped until the next call.
		if( f_Series_CheckCondition( NETWORK_SERIES_STATE.UPDATE_INFO ) == false )
		{
			Debug.Log("f_Series_UpdateInfo : m_SeriesState = " + m_SeriesState + ", khong co Update");
			return;
		}
		
		ARGUMENTS arguments		= new ARGUMENTS();
		arguments.f_Initiation();
		
		if( cServerConnector.Instance.AccessToken == null 
          || FB.IsLoggedIn == false )
		{
			// Without a token or Facebook session, the UPDATE_INFO claim just made is released and
			// the lighter series is claimed instead, so both claims pass the same idle check.
			if( m_SeriesState == NETWORK_SERIES_STATE.UPDATE_INFO )
			{
				m_SeriesState = NETWORK_SERIES_STATE.NONE;
			}
            
			if( f_Series_CheckCondition( NETWORK_SERIES_STATE.UPDATE_STRANGE_HELPER_INFO ) == false )
			{
				Debug.Log("f_Series_UpdateInfo : m_SeriesState = " + m_SeriesState + ", khong co Update");
				return;
			}

			m_StartSeriesTime = Time.time;
            // Time responses are always routed to f_CallbackAction_GetTime. The stored process
            // callback is reached only on failure paths, where it just ends the series.
            f_GetTime( ( r, t, o ) => { m_SeriesState = NETWORK_SERIES_STATE.NONE; }, arguments, NETWORK_SERIES_STATE.UPDATE_STRANGE_HELPER_INFO );
		}
		else
		{
			m_StartSeriesTime = Time.time;
			f_GetElementMapSetting( new CallBackFunc_Action( f_CallbackAction_GetElementMapSetting )
									, arguments 
									, NETWORK_SERIES_STATE.UPDATE_INFO );
		}

		// Reached only when a chain was started. The early returns above leave the timestamp
		// unchanged, so a skipped update is tried again on the next call.
		m_UpdateInfoDateTime	= cDataManager.Instance.f_GetCurrentDateTime();
	}
//	LOGIN_SERVER_BY_FACEBOOK_ACCOUNT:
//		f_GetElementMapSetting
//		f_CheckingBan
//		f_GetTime	
	public void f_Series_LoginServerByFacebookAccount(CallBackFunc_Action callbackFunc, ARGUMENTS args = default(ARGUMENTS))
	{
		// Login chain: Facebook token login, then friend matching, an optional cloud profile
		// download, element map settings, ban check, time, messages, user messages, helpers,
		// strange helpers and leaderboard. The login request stays on the list throughout, so
		// callbackFunc gets the final result when the leaderboard step calls
		// f_Private_CallbackToLastRequest. If another user series is running, callbackFunc fails
		// immediately.
		if( f_Series_CheckCondition( NETWORK_SERIES_STATE.LOGIN_SERVER_BY_FACEBOOK_ACCOUNT ) == false )
		{
			callbackFunc(null, RESPONSE_TYPE.NETWORK_LOGIN_SERVER_BY_FACEBOOK_ACCOUNT_FAILED, string.Empty);
			return;
		}
	
		cDialogController.Instance.f_ShowDialog( DIALOG_TYPE.CONNECTING_TO_SERVER );
		f_LoginServerWithAccessToken(   FB.UserId, FB.AccessToken, 
										callbackFunc, 
										args, 
										NETWORK_SERIES_STATE.LOGIN_SERVER_BY_FACEBOOK_ACCOUNT );
	}
//	RE_LOGIN_SERVER_BY_FACEBOOK_ACCOUNT:
	public void f_Series_ReLoginServerByFacebookAccount()
	{
		// Re-login after a TOKEN_INVALID or NETWORK_NO_TOKEN response. It bypasses
		// f_Series_CheckCondition, leaves m_SeriesState alone and has no process callback.
		// f_Private_Process_LoginToServer handles the outcome by popping this request and then
		// either resending or releasing the request that triggered it.
		f_LoginServerWithAccessToken(   FB.UserId, FB.AccessToken, 
										null, 
										new ARGUMENTS(), 
										NETWORK_SERIES_STATE.RE_LOGIN_SERVER_BY_FACEBOOK_ACCOUNT );
	}
//	SET_PROFILE:
	public void f_Series_SetProfile(string profile, CallBackFunc_Action callbackFunc, ARGUMENTS args)
	{
		// Saves the profile string as the HTTP_SET_PROFILE value. The response goes to
		// f_Private_Process_SaveDataToServer, which ends the series and reports back through this
		// request's callbackFunc.
		if( f_Series_CheckCondition( NETWORK_SERIES_STATE.SET_PROFILE ) == false )
		{
			Debug.Log("m_SeriesState = " + m_SeriesState);
			// A busy series gives RESPONSE_TYPE.UNKNOWN rather than a network error, and nothing
			// is sent.
			callbackFunc(null, RESPONSE_TYPE.UNKNOWN, string.Empty );
			return;
		}
		
		f_SaveDataToCloud( profile,
							callbackFunc, 
							args, 
							NETWORK_SERIES_STATE.SET_PROFILE );
	}
//	POST_SCORE:
	public void f_Series_PostScore(int score, CallBackFunc_Action callbackFunc, ARGUMENTS args)
	{
		// Posts the score to the WorldMapLeaderBoard board. The reply reaches callbackFunc through
		// the generic path in f_Private_General_CallBackFunction. Nothing on that path resets
		// m_SeriesState; f_Series_EndOfSeries is the public way to do that.
		if( f_Series_CheckCondition( NETWORK_SERIES_STATE.POST_SCORE ) == false )
		{
			callbackFunc(null, RESPONSE_TYPE.UNKNOWN, string.Empty);
			return;
		}
		
		f_PostScore( score,
					callbackFunc, 
                    args, 
					NETWORK_SERIES_STATE.POST_SCORE );
	}
//	MATCH_MATCHING:
	public void f_Series_MatchMatching(CallBackFunc_Action callbackFunc)
	{
		// Requests match-matching data as a single request. As with POST_SCORE, the generic
		// response path leaves m_SeriesState set.
		if( f_Series_CheckCondition( NETWORK_SERIES_STATE.MATCH_MATCHING ) == false )
		{
			callbackFunc(null, RESPONSE_TYPE.UNKNOWN, string.Empty);
			return;
		}
		
		f_GetMatchMatching( callbackFunc, NETWORK_SERIES_STATE.MATCH_MATCHING );
	}
//	NORMAL_LOGIN
	public void f_Series_NormalLogin( CallBackFunc_Action callbackFunc, ARGUMENTS args = default(ARGUMENTS) )
	{
		// NORMAL_LOGIN chain: time, strange helpers, then element map settings. The time request
		// carries callbackFunc and is left on the list by f_CallbackAction_GetTime. The final
		// f_Private_CallbackToLastRequest in the element map step therefore reaches callbackFunc
		// with SUCCESS.
		if( f_Series_CheckCondition( NETWORK_SERIES_STATE.NORMAL_LOGIN ) == false )
		{
			callbackFunc(null, RESPONSE_TYPE.UNKNOWN, string.Empty);
			return;
		}
		
		f_GetTime( callbackFunc, args, NETWORK_SERIES_STATE.NORMAL_LOGIN );
	}
	
	/// <summary>
	/// Claims a series and reports whether the caller may start it. The background series,
	/// UPDATE_INFO and UPDATE_STRANGE_HELPER_INFO, start only when idle. User series pre-empt a
	/// background series by dropping all pending requests and the in-flight flag, but never
	/// pre-empt another user series. Example: during UPDATE_INFO, POST_SCORE clears the list and
	/// returns true; during SET_PROFILE it returns false. Any other state returns false.
	/// </summary>
	private bool f_Series_CheckCondition( NETWORK_SERIES_STATE state )
	{
		switch( state )
		{
		case NETWORK_SERIES_STATE.UPDATE_INFO:
		case NETWORK_SERIES_STATE.UPDATE_STRANGE_HELPER_INFO:
			if( m_SeriesState == NETWORK_SERIES_STATE.NONE )
			{
				m_SeriesState = state;
				return true;
			}
			break;
		case NETWORK_SERIES_STATE.LOGIN_SERVER_BY_FACEBOOK_ACCOUNT:
		case NETWORK_SERIES_STATE.SET_PROFILE:
		case NETWORK_SERIES_STATE.POST_SCORE:
		case NETWORK_SERIES_STATE.MATCH_MATCHING:
		case NETWORK_SERIES_STATE.NORMAL_LOGIN:
			if( m_SeriesState == NETWORK_SERIES_STATE.UPDATE_INFO
				|| m_SeriesState == NETWORK_SERIES_STATE.UPDATE_STRANGE_HELPER_INFO )
			{
                // Late responses from the dropped chain can still arrive. The callbacks advance a
                // chain only while requestData.m_NetworkSeriesState equals m_SeriesState, which
                // now names the new series.
                m_IsConnectingToServer	= false;
				m_RequestDataBaseList.Clear();
				m_SeriesState = NETWORK_SERIES_STATE.NONE;
			}
			
			if( m_SeriesState == NETWORK_SERIES_STATE.NONE )
			{
				m_SeriesState = state;
				return true;
			}
			break;
		}
	
		return false;
	}

	/// <summary>
	/// Aborts the live series by feeding NETWORK_NO_CONNECTION into the newest request's
	/// network-control callback, the same entry point a real response uses. The in-flight flag is
	/// therefore cleared and the failure is routed by request type. Update's 20-second watchdog
	/// calls this; with no series running it does nothing.
	/// </summary>
	public void f_Series_Backkey()
	{
		if( m_SeriesState == NETWORK_SERIES_STATE.NONE )
			return;
	
		cRequestDataBase LastRequestData = f_Private_GetLastRequestDataBaseList();
		
		if (LastRequestData != null)
		{
			LastRequestData.m_CallbackFunc_NetworkControl( LastRequestData, RESPONSE_TYPE.NETWORK_NO_CONNECTION, string.Empty);
		}
	}
	//---Action

	public void f_InitAndLoginFacebook(CallBackFunc_DoneWithCommand callback)
	{
		// Stores the caller's callback and opens the Facebook flow. Initialisation is skipped when
		// the SDK is already initialised, and the completion handler then logs in only when no
		// session exists.
		m_HasDialog = true;
		m_CallbackFunc_Login = callback;
		if ( !FB.IsInitialized )
		{
			FB.Init ( f_CallBackFunc_OnInitFacebookComplete, f_CallBackFunc_OnHideUnity );
		}
		else 
		{
			f_CallBackFunc_OnInitFacebookComplete ();
		}
	}

	public void f_InviteFriends()
	{
		m_HasDialog = true;
		// Opens the SDK request dialog with a fixed message and title; f_CallBackFunc_AppRequest
		// clears m_HasDialog when it closes.
		FB.AppRequest("Rune Mania is interesting game! Check it out.",null,string.Empty,null,string.Empty,"Rune Mania!",f_CallBackFunc_AppRequest);
	}

   
	public void f_GetAvatar(string facebookID, string fullUserID, CallBackFunc_LoadAvatarDone callbackFunc)
	{
		// Runs the cached avatar lookup as a coroutine. callbackFunc may be called later, or
		// never, if the ID is rejected or the downloaded image is too small.
		StartCoroutine( f_GetAvatarProcess( facebookID, fullUserID, callbackFunc ) );
	}
	
	public void f_ShareImageToFacebook()
	{
		// Capture runs as a coroutine because it has to wait for the end of the frame.
		StartCoroutine(TakeScreenshot());
	}

//    --------------------Connect Server----------------------
	private void f_LoginServerWithAnonymousAccount( CallBackFunc_Action callbackFunc, ARGUMENTS args, NETWORK_SERIES_STATE seriesState = NETWORK_SERIES_STATE.NONE )
    {
        // Builds an anonymous login where the anonymous token serves as ID, token and UDID. Its
        // response is routed to f_Private_Process_LoginToServer by request type.
        REQUEST_TYPE Request_Type = REQUEST_TYPE.HTTP_LOGIN_WITH_ANONYMOUS_ACCOUNT;
		
        // Gate shared by the private builders: while a request is in flight, the call is dropped
        // with only a log naming the newest pending type, and callbackFunc is not called.
        if (m_IsConnectingToServer)
        {
            REQUEST_TYPE LastRequestType = m_RequestDataBaseList[m_RequestDataBaseList.Count - 1].m_RequestType;
            
            Debug.LogError("Dang connecting to server, khong the f_LoginServerWithAnonymousAccount, m_LastRequestType = " + LastRequestType);
            return;
        }
		
        m_IsConnectingToServer = true;
        
        cRequestDataBase RequestData = new cRequestDataLogin( true, m_RequestCount ++ );
		(RequestData as cRequestDataLogin).m_ID						= cServerConnector.Instance.AnonymousToken;
		(RequestData as cRequestDataLogin).m_Token					= cServerConnector.Instance.AnonymousToken;
		(RequestData as cRequestDataLogin).m_UDID					= cServerConnector.Instance.AnonymousToken;
		(RequestData as cRequestDataLogin).m_CredentialType			= CREDENTIAL_TYPE.ANONYMOUS;
		RequestData.m_CallbackFunc_NetworkControl	                = f_Private_General_CallBackFunction;
		RequestData.m_CallbackFunc_ProcessFunction	                = callbackFunc;
		RequestData.m_Args											= args;
		RequestData.m_NetworkSeriesState			                = seriesState;
		
		// Pushed before sending, so the type check in f_Private_General_CallBackFunction finds
		// this as the newest request when its response arrives.
		m_RequestDataBaseList.Add( RequestData );
		
        cServerConnector.Instance.f_AddRequest(Request_Type, RequestData);
    }

	private void f_LoginServerWithAccessToken( string userID, string accessToken, CallBackFunc_Action callbackFunc, ARGUMENTS args, NETWORK_SERIES_STATE seriesState = NETWORK_SERIES_STATE.NONE )
    {
        // Facebook token login. The anonymous token travels as the UDID alongside the Facebook
        // user ID and access token.
        REQUEST_TYPE Request_Type = REQUEST_TYPE.HTTP_LOGIN_WITH_FACEBOOK_ACCESS_TOKEN;
		
        if (m_IsConnectingToServer)
        {
            REQUEST_TYPE LastRequestType = m_RequestDataBaseList[m_RequestDataBaseList.Count - 1].m_RequestType;
            
            Debug.LogError("Dang connecting to server, khong the f_LoginServerWithAccessToken, m_LastRequestType = " + LastRequestType);
            return;
        }
        
        m_IsConnectingToServer = true;
        
        cRequestDataBase RequestData = new cRequestDataLogin( false, m_RequestCount ++ );
		(RequestData as cRequestDataLogin).m_ID						= userID;
		(RequestData as cRequestDataLogin).m_Token					= accessToken;
		(RequestData as cRequestDataLogin).m_UDID					= cServerConnector.Instance.AnonymousToken;
		(RequestData as cRequestDataLogin).m_CredentialType			= CREDENTIAL_TYPE.FACEBOOK;
		RequestData.m_CallbackFunc_NetworkControl	                = f_Private_General_CallBackFunction;
		RequestData.m_CallbackFunc_ProcessFunction	                = callbackFunc;
		RequestData.m_Args											= args;
		RequestData.m_NetworkSeriesState			                = seriesState;

		m_RequestDataBaseList.Add( RequestData );
		

		// A missing or empty Facebook ID or token fails synchronously through the general
		// callback. That clears the in-flight flag and hands f_Private_Process_LoginToServer a
		// NETWORK_LOGIN_SERVER_BY_FACEBOOK_ACCOUNT_FAILED result, as if the server had refused.
		if( userID == null || accessToken == null 
            || userID.Length == 0 
            || accessToken.Length == 0 )
		{
            f_Private_General_CallBackFunction(RequestData, RESPONSE_TYPE.NETWORK_LOGIN_SERVER_BY_FACEBOOK_ACCOUNT_FAILED, string.Empty);
		}
		else
		{
			cServerConnector.Instance.f_AddRequest(Request_Type, RequestData);
		}
    }
	
	/// <summary>
	/// Sends the Facebook ID and token with the anonymous UDID. The reply reaches callbackFunc
	/// through the generic success path, which removes this request first.
	/// </summary>
	private void f_MatchFriends(string userID, string accessToken, CallBackFunc_Action callbackFunc, ARGUMENTS args, NETWORK_SERIES_STATE seriesState = NETWORK_SERIES_STATE.NONE)
	{
		REQUEST_TYPE Request_Type = REQUEST_TYPE.HTTP_MATCH_FRIEND;
		
		if (m_IsConnectingToServer)
		{
			REQUEST_TYPE LastRequestType = m_RequestDataBaseList[m_RequestDataBaseList.Count - 1].m_RequestType;
			
			Debug.LogError("Dang connecting to server, khong the f_MatchFriends, m_LastRequestType = " + LastRequestType);
			return;
		}
		
		m_IsConnectingToServer = true;
		
		cRequestDataBase RequestData = new cRequestDataMatchFriend(m_RequestCount++);
		(RequestData as cRequestDataMatchFriend).m_FB_ID					= userID;
		(RequestData as cRequestDataMatchFriend).m_FB_Token				    = accessToken;
		(RequestData as cRequestDataMatchFriend).m_UDID						= cServerConnector.Instance.AnonymousToken;
		RequestData.m_CallbackFunc_NetworkControl							= f_Private_General_CallBackFunction;
		RequestData.m_CallbackFunc_ProcessFunction							= callbackFunc;
		RequestData.m_Args													= args;
		RequestData.m_NetworkSeriesState 									= seriesState;
		
		m_RequestDataBaseList.Add(RequestData);
		
		cServerConnector.Instance.f_AddRequest(Request_Type, RequestData);
	}
	
	/// <summary>
	/// Fetches server time. Unlike the other gated builders it leaves m_IsConnectingToServer unset,
	/// so another request may start while this one is out.
	/// </summary>
	private void f_GetTime(CallBackFunc_Action callbackFunc, ARGUMENTS args, NETWORK_SERIES_STATE seriesState = NETWORK_SERIES_STATE.NONE)
	{
		REQUEST_TYPE Request_Type = REQUEST_TYPE.HTTP_GET_TIME;
		
		if (m_IsConnectingToServer)
		{
			REQUEST_TYPE LastRequestType = m_RequestDataBaseList[m_RequestDataBaseList.Count - 1].m_RequestType;
			
			Debug.LogError("Dang connecting to server, nen khong the get time, m_LastRequestType = " + LastRequestType);
			return;
		}

		cRequestDataBase RequestData = new cRequestDataBase( Request_Type, m_RequestCount++ );
		RequestData.m_CallbackFunc_NetworkControl							= f_Private_General_CallBackFunction;
		RequestData.m_CallbackFunc_ProcessFunction							= callbackFunc;
		RequestData.m_Args													= args;
		RequestData.m_NetworkSeriesState 									= seriesState;
		RequestData.m_HTTP_Data												= new Dictionary<string, string>();

		m_RequestDataBaseList.Add(RequestData);
		
		cServerConnector.Instance.f_AddRequest(Request_Type, RequestData);
	}

	/// <summary>
	/// Requests one level's map settings under the game filter, with the level sent as a decimal
	/// string; for example, 42 becomes "42".
	/// </summary>
	private void f_GetNormalMapSetting_WithLevelID(int levelID, CallBackFunc_Action callbackFunc, ARGUMENTS args, NETWORK_SERIES_STATE seriesState = NETWORK_SERIES_STATE.NONE)
	{
		REQUEST_TYPE Request_Type = REQUEST_TYPE.HTTP_GET_NORMAL_MAP_SETTING_WITH_LEVELID;
		
		if (m_IsConnectingToServer)
		{
			REQUEST_TYPE LastRequestType = m_RequestDataBaseList[m_RequestDataBaseList.Count - 1].m_RequestType;
			
			Debug.LogError("Dang connecting to server, khong the f_GetNormalMapSetting_WithLevelID, m_LastRequestType = " + LastRequestType);
			return;
		}

		m_IsConnectingToServer = true;

		cRequestDataBase RequestData = new cRequestDataBase( Request_Type, m_RequestCount++ );
		RequestData.m_CallbackFunc_NetworkControl							= f_Private_General_CallBackFunction;
		RequestData.m_CallbackFunc_ProcessFunction							= callbackFunc;
		RequestData.m_Args													= args;
		RequestData.m_NetworkSeriesState 									= seriesState;
		RequestData.m_HTTP_Data												= new Dictionary<string, string>();
		RequestData.m_HTTP_Data["filter"]									= cServerConnector.Instance._gameName;
		RequestData.m_HTTP_Data["levelid"]									= levelID.ToString();

		m_RequestDataBaseList.Add(RequestData);
		
		cServerConnector.Instance.f_AddRequest(Request_Type, RequestData);

	}

	/// <summary>
	/// Posts the score under lb_name WorldMapLeaderBoard as a decimal string; for example, 15200 is
	/// sent as "15200".
	/// </summary>
	private void f_PostScore(int score, CallBackFunc_Action callbackFunc, ARGUMENTS args, NETWORK_SERIES_STATE seriesState = NETWORK_SERIES_STATE.NONE)
	{
		REQUEST_TYPE Request_Type = REQUEST_TYPE.HTTP_POST_SCORE;
		
		if (m_IsConnectingToServer)
		{
			REQUEST_TYPE LastRequestType = m_RequestDataBaseList[m_RequestDataBaseList.Count - 1].m_RequestType;
			
			Debug.LogError("Dang connecting to server, khong the f_PostScore, m_LastRequestType = " + LastRequestType);
			return;
		}
		
		m_IsConnectingToServer = true;
		
		cRequestDataBase RequestData = new cRequestDataBase( Request_Type, m_RequestCount++ );
		RequestData.m_CallbackFunc_NetworkControl							= f_Private_General_CallBackFunction;
		RequestData.m_CallbackFunc_ProcessFunction							= callbackFunc;
		RequestData.m_Args													= args;
		RequestData.m_NetworkSeriesState 									= seriesState;
		RequestData.m_HTTP_Data												= new Dictionary<string, string>();
		RequestData.m_HTTP_Data["lb_name"]									= "WorldMapLeaderBoard";
		RequestData.m_HTTP_Data["lb_score"]									= score.ToString();
		
		m_RequestDataBaseList.Add(RequestData);
		
		cServerConnector.Instance.f_AddRequest(Request_Type, RequestData);
	}
	
	/// <summary>
	/// Fetches the same leaderboard restricted to friends with only_friend=1;
	/// f_CallbackAction_GetLeaderBoard parses the reply.
	/// </summary>
	private void f_GetLeaderBoard(CallBackFunc_Action callbackFunc, ARGUMENTS args, NETWORK_SERIES_STATE seriesState = NETWORK_SERIES_STATE.NONE)
	{
		REQUEST_TYPE Request_Type = REQUEST_TYPE.HTTP_GET_LEADER_BOARD;
		
		if (m_IsConnectingToServer)
		{
			REQUEST_TYPE LastRequestType = m_RequestDataBaseList[m_RequestDataBaseList.Count - 1].m_RequestType;
			
			Debug.LogError("Dang connecting to server, khong the f_GetLeaderBoard, m_LastRequestType = " + LastRequestType);
			return;
		}
		
		m_IsConnectingToServer = true;
		
		cRequestDataBase RequestData = new cRequestDataBase( Request_Type, m_RequestCount++ );
		RequestData.m_CallbackFunc_NetworkControl							= f_Private_General_CallBackFunction;
		RequestData.m_CallbackFunc_ProcessFunction							= callbackFunc;
		RequestData.m_Args													= args;
		RequestData.m_NetworkSeriesState 									= seriesState;
		RequestData.m_HTTP_Data												= new Dictionary<string, string>();
		RequestData.m_HTTP_Data["lb_name"]									= "WorldMapLeaderBoard";
		RequestData.m_HTTP_Data["only_friend"]								= "1";

		m_RequestDataBaseList.Add(RequestData);
		
		cServerConnector.Instance.f_AddRequest(Request_Type, RequestData);
	}
	
	/// <summary>
	/// Helper list for this game's filter. f_CallbackAction_GetHelper stores it and treats
	/// NOT_EXIST_HELPER as an empty success.
	/// </summary>
	private void f_GetHelperList(CallBackFunc_Action callbackFunc, ARGUMENTS args, NETWORK_SERIES_STATE seriesState = NETWORK_SERIES_STATE.NONE)
	{
		REQUEST_TYPE Request_Type = REQUEST_TYPE.HTTP_GET_HELPER_LIST;
        
		if (m_IsConnectingToServer)
		{
			REQUEST_TYPE LastRequestType = m_RequestDataBaseList[m_RequestDataBaseList.Count - 1].m_RequestType;
			
			Debug.LogError("Dang connecting to server, khong the f_GetHelperList, m_LastRequestType = " + LastRequestType);
			return;
		}
		
		m_IsConnectingToServer = true;
		
		cRequestDataBase RequestData = new cRequestDataBase( Request_Type, m_RequestCount++ );
		RequestData.m_CallbackFunc_NetworkControl							= f_Private_General_CallBackFunction;
		RequestData.m_CallbackFunc_ProcessFunction							= callbackFunc;
		RequestData.m_Args													= args;
		RequestData.m_NetworkSeriesState 									= seriesState;
		RequestData.m_HTTP_Data												= new Dictionary<string, string>();
		RequestData.m_HTTP_Data["filter"]									= cServerConnector.Instance._gameName;
		
		m_RequestDataBaseList.Add(RequestData);
		
		cServerConnector.Instance.f_AddRequest(Request_Type, RequestData);
	}
    
	/// <summary>
	/// Same shape as the helper list but for strange helpers; the reply feeds
	/// f_SetDataForStrangeHelper.
	/// </summary>
	private void f_GetStrangeHelperList(CallBackFunc_Action callbackFunc, ARGUMENTS args, NETWORK_SERIES_STATE seriesState = NETWORK_SERIES_STATE.NONE)
	{
		REQUEST_TYPE Request_Type = REQUEST_TYPE.HTTP_GET_STRANGE_HELPER_LIST;
        
		if (m_IsConnectingToServer)
		{
			REQUEST_TYPE LastRequestType = m_RequestDataBaseList[m_RequestDataBaseList.Count - 1].m_RequestType;
			
			Debug.LogError("Dang connecting to server, khong the f_GetStrangeHelperList, m_LastRequestType = " + LastRequestType);
			return;
		}
		
		m_IsConnectingToServer = true;
		
		cRequestDataBase RequestData = new cRequestDataBase( Request_Type, m_RequestCount++ );
		RequestData.m_CallbackFunc_NetworkControl							= f_Private_General_CallBackFunction;
		RequestData.m_CallbackFunc_ProcessFunction							= callbackFunc;
		RequestData.m_Args													= args;
		RequestData.m_NetworkSeriesState 									= seriesState;
		RequestData.m_HTTP_Data												= new Dictionary<string, string>();
		RequestData.m_HTTP_Data["filter"]									= cServerConnector.Instance._gameName;
		
		m_RequestDataBaseList.Add(RequestData);
		
		cServerConnector.Instance.f_AddRequest(Request_Type, RequestData);
	}

	/// <summary>
	/// Downloads the stored profile for this game. The login chain uses it when local data is not
	/// yet tagged FACEBOOK.
	/// </summary>
	private void f_GetDataFromCloud( CallBackFunc_Action callbackFunc, ARGUMENTS args, NETWORK_SERIES_STATE seriesState = NETWORK_SERIES_STATE.NONE )
	{
		REQUEST_TYPE Request_Type = REQUEST_TYPE.HTTP_GET_PROFILE;
		
		if (m_IsConnectingToServer)
		{
			REQUEST_TYPE LastRequestType = m_RequestDataBaseList[m_RequestDataBaseList.Count - 1].m_RequestType;
			
			Debug.LogError("Dang connecting to server, khong the f_GetDataFromCloud, m_LastRequestType = " + LastRequestType);
			return;
		}
		
		m_IsConnectingToServer = true;
		
		cRequestDataBase RequestData = new cRequestDataBase( Request_Type, m_RequestCount++ );
		RequestData.m_CallbackFunc_NetworkControl							= f_Private_General_CallBackFunction;
		RequestData.m_CallbackFunc_ProcessFunction							= callbackFunc;
		RequestData.m_Args													= args;
		RequestData.m_NetworkSeriesState 									= seriesState;
		RequestData.m_HTTP_Data												= new Dictionary<string, string>();
		RequestData.m_HTTP_Data["filter"]									= cServerConnector.Instance._gameName;

		m_RequestDataBaseList.Add(RequestData);
		
		cServerConnector.Instance.f_AddRequest(Request_Type, RequestData);
	}

	/// <summary>
	/// Uploads savingData as the profile value under the game filter.
	/// </summary>
	private void f_SaveDataToCloud( string savingData, CallBackFunc_Action callbackFunc, ARGUMENTS args, NETWORK_SERIES_STATE seriesState = NETWORK_SERIES_STATE.NONE )
	{
        REQUEST_TYPE Request_Type = REQUEST_TYPE.HTTP_SET_PROFILE;
		
		if (m_IsConnectingToServer)
		{
			REQUEST_TYPE LastRequestType = m_RequestDataBaseList[m_RequestDataBaseList.Count - 1].m_RequestType;
			
			Debug.LogError("Dang connecting to server, khong the f_SaveDataToCloud, m_LastRequestType = " + LastRequestType);
			return;
		}
		
		m_IsConnectingToServer = true;
		
		cRequestDataBase RequestData = new cRequestDataBase( Request_Type, m_RequestCount++ );
		RequestData.m_CallbackFunc_NetworkControl							= f_Private_General_CallBackFunction;
		RequestData.m_CallbackFunc_ProcessFunction							= callbackFunc;
		RequestData.m_Args													= args;
		RequestData.m_NetworkSeriesState 									= seriesState;
		RequestData.m_HTTP_Data												= new Dictionary<string, string>();
		RequestData.m_HTTP_Data["filter"]									= cServerConnector.Instance._gameName;
		RequestData.m_HTTP_Data["value"]									= savingData;

		m_RequestDataBaseList.Add(RequestData);
		
		cServerConnector.Instance.f_AddRequest(Request_Type, RequestData);
	}

	/// <summary>
	/// Element map gameplay settings. The callback stores them before choosing the next step of
	/// whichever series is live.
	/// </summary>
	private void f_GetElementMapSetting(CallBackFunc_Action callbackFunc, ARGUMENTS args, NETWORK_SERIES_STATE seriesState = NETWORK_SERIES_STATE.NONE)
	{
		REQUEST_TYPE Request_Type = REQUEST_TYPE.HTTP_GET_ELEMENT_MAP_SETTING;
		
		if (m_IsConnectingToServer)
		{
			REQUEST_TYPE LastRequestType = m_RequestDataBaseList[m_RequestDataBaseList.Count - 1].m_RequestType;
			
			Debug.LogError("Dang connecting to server, khong the f_GetElementMapSetting, m_LastRequestType = " + LastRequestType);
			return;
		}

		m_IsConnectingToServer = true;

		cRequestDataBase RequestData = new cRequestDataBase( Request_Type, m_RequestCount++ );
		RequestData.m_CallbackFunc_NetworkControl							= f_Private_General_CallBackFunction;
		RequestData.m_CallbackFunc_ProcessFunction							= callbackFunc;
		RequestData.m_Args													= args;
		RequestData.m_NetworkSeriesState 									= seriesState;
		RequestData.m_HTTP_Data												= new Dictionary<string, string>();
		RequestData.m_HTTP_Data["filter"]									= cServerConnector.Instance._gameName;
		
		m_RequestDataBaseList.Add(RequestData);
		
		cServerConnector.Instance.f_AddRequest(Request_Type, RequestData);
	}

	private void f_GetMatchMatching(CallBackFunc_Action callbackFunc, NETWORK_SERIES_STATE seriesState = NETWORK_SERIES_STATE.NONE)
	{
		REQUEST_TYPE Request_Type = REQUEST_TYPE.HTTP_MATCH_MATCHING;
		
		if (m_IsConnectingToServer)
		{
			REQUEST_TYPE LastRequestType = m_RequestDataBaseList[m_RequestDataBaseList.Count - 1].m_RequestType;
			
			Debug.LogError("Dang connecting to server, khong the f_GetMM, m_LastRequestType = " + LastRequestType);
			return;
		}
		
		m_IsConnectingToServer = true;

		cRequestDataBase RequestData = new cRequestDataBase( Request_Type, m_RequestCount++ );
		RequestData.m_CallbackFunc_NetworkControl							= f_Private_General_CallBackFunction;
		RequestData.m_CallbackFunc_ProcessFunction							= callbackFunc;
		RequestData.m_NetworkSeriesState 									= seriesState;
		RequestData.m_HTTP_Data												= new Dictionary<string, string>();
		// counter carries m_RequestCount after the increment, one more than this request's ID:
		// with the counter at 5, the ID is 5 and "6" is sent.
		RequestData.m_HTTP_Data["counter"]									= m_RequestCount.ToString();
		
		m_RequestDataBaseList.Add(RequestData);
		
		cServerConnector.Instance.f_AddRequest(Request_Type, RequestData);
	}

	/// <summary>
	/// Ban check for this game; f_CallbackAction_CheckingBan reads the reply text.
	/// </summary>
	private void f_CheckingBan(CallBackFunc_Action callbackFunc, ARGUMENTS args, NETWORK_SERIES_STATE seriesState = NETWORK_SERIES_STATE.NONE)
	{
		REQUEST_TYPE Request_Type = REQUEST_TYPE.HTTP_CHECKING_BAN;
		
		if (m_IsConnectingToServer)
		{
			REQUEST_TYPE LastRequestType = m_RequestDataBaseList[m_RequestDataBaseList.Count - 1].m_RequestType;
			
			Debug.LogError("Dang connecting to server, khong the f_GetElementMapSetting, m_LastRequestType = " + LastRequestType);
			return;
		}
		
		m_IsConnectingToServer = true;
		
		cRequestDataBase RequestData = new cRequestDataBase( Request_Type, m_RequestCount++ );
		RequestData.m_CallbackFunc_NetworkControl							= f_Private_General_CallBackFunction;
		RequestData.m_CallbackFunc_ProcessFunction							= callbackFunc;
		RequestData.m_Args													= args;
		RequestData.m_NetworkSeriesState 									= seriesState;
		RequestData.m_HTTP_Data												= new Dictionary<string, string>();
		RequestData.m_HTTP_Data["filter"]									= cServerConnector.Instance._gameName;
		
		m_RequestDataBaseList.Add(RequestData);
		
		cServerConnector.Instance.f_AddRequest(Request_Type, RequestData);
	}

// MESSAGE
	public void f_SendAskFriend(string to, CallBackFunc_Action callbackFunc, NETWORK_SERIES_STATE seriesState = NETWORK_SERIES_STATE.NONE)
	{
		// Message senders skip the in-flight gate and leave the flag untouched, so they can go out
		// while a series request is pending. f_Private_General_CallBackFunction matches responses
		// against the newest request by type. A message pushed mid-series therefore makes
		// responses of other types be ignored until the message is removed.
		REQUEST_TYPE Request_Type = REQUEST_TYPE.HTTP_SEND_MESSAGE;

		cRequestDataBase RequestData = new cRequestDataBase( Request_Type, m_RequestCount++ );
		RequestData.m_CallbackFunc_NetworkControl							= f_Private_General_CallBackFunction;
		RequestData.m_CallbackFunc_ProcessFunction							= callbackFunc;
		RequestData.m_NetworkSeriesState 									= seriesState;
		RequestData.m_HTTP_Data												= new Dictionary<string, string>();
		RequestData.m_HTTP_Data["to"]										= to;
		// Message content is a colon-separated command; this one carries a fixed ask_friend:dummy
		// payload.
		RequestData.m_HTTP_Data["content"]									= "ask_friend:dummy";
		RequestData.m_HTTP_Data["filter"]									= cServerConnector.Instance._gameName;

		m_RequestDataBaseList.Add(RequestData);
		
		cServerConnector.Instance.f_AddRequest(Request_Type, RequestData);		
	}

	public void f_SendResponseFriend(string to, CallBackFunc_Action callbackFunc, NETWORK_SERIES_STATE seriesState = NETWORK_SERIES_STATE.NONE)
	{
		REQUEST_TYPE Request_Type = REQUEST_TYPE.HTTP_SEND_MESSAGE;

		cRequestDataBase RequestData = new cRequestDataBase( Request_Type, m_RequestCount++ );
		RequestData.m_CallbackFunc_NetworkControl							= f_Private_General_CallBackFunction;
		RequestData.m_CallbackFunc_ProcessFunction							= callbackFunc;
		RequestData.m_NetworkSeriesState 									= seriesState;
		RequestData.m_HTTP_Data												= new Dictionary<string, string>();
		RequestData.m_HTTP_Data["to"]										= to;
		// Reply to a friend request, using the same recipient and filter fields with the
		// ask_friend_response command.
		RequestData.m_HTTP_Data["content"]									= "ask_friend_response:dummy";
		RequestData.m_HTTP_Data["filter"]									= cServerConnector.Instance._gameName;
		
		m_RequestDataBaseList.Add(RequestData);
		
		cServerConnector.Instance.f_AddRequest(Request_Type, RequestData);		
	}


	/// <summary>
	/// Fetches messages for this game. Inside a series, f_CallbackAction_GetMessage parses them and
	/// continues with user messages.
	/// </summary>
	public void f_GetMessage(CallBackFunc_Action callbackFunc, ARGUMENTS args, NETWORK_SERIES_STATE seriesState = NETWORK_SERIES_STATE.NONE)
	{
		REQUEST_TYPE Request_Type = REQUEST_TYPE.HTTP_GET_MESSAGE;

		cRequestDataBase RequestData = new cRequestDataBase( Request_Type, m_RequestCount++ );
		RequestData.m_CallbackFunc_NetworkControl							= f_Private_General_CallBackFunction;
		RequestData.m_CallbackFunc_ProcessFunction							= callbackFunc;
        RequestData.m_Args                                                  = args;
		RequestData.m_NetworkSeriesState 									= seriesState;
		RequestData.m_HTTP_Data												= new Dictionary<string, string>();
		RequestData.m_HTTP_Data["filter"]									= cServerConnector.Instance._gameName;
		
		m_RequestDataBaseList.Add(RequestData);
		
		cServerConnector.Instance.f_AddRequest(Request_Type, RequestData);
	}
	/// <summary>
	/// Fetches user messages. f_CallbackAction_GetMessageFromUser parses them and moves on to the
	/// helper list.
	/// </summary>
	public void f_GetMessageFromUser( CallBackFunc_Action callbackFunc, ARGUMENTS args, NETWORK_SERIES_STATE seriesState = NETWORK_SERIES_STATE.NONE )
	{
		REQUEST_TYPE Request_Type = REQUEST_TYPE.HTTP_GET_MESSAGE_FROM_USER;
		
		cRequestDataBase RequestData = new cRequestDataBase( Request_Type, m_RequestCount++ );
		RequestData.m_CallbackFunc_NetworkControl							= f_Private_General_CallBackFunction;
		RequestData.m_CallbackFunc_ProcessFunction							= callbackFunc;
        RequestData.m_Args                                                  = args;
		RequestData.m_NetworkSeriesState 									= seriesState;
		RequestData.m_HTTP_Data												= new Dictionary<string, string>();
		RequestData.m_HTTP_Data["filter"]									= cServerConnector.Instance._gameName;
		
		m_RequestDataBaseList.Add(RequestData);
		
		cServerConnector.Instance.f_AddRequest(Request_Type, RequestData);
	}
	
	public void f_DeleteMessage(string id,CallBackFunc_Action callbackFunc, ARGUMENTS args = default(ARGUMENTS), NETWORK_SERIES_STATE seriesState = NETWORK_SERIES_STATE.NONE)
	{
		REQUEST_TYPE Request_Type = REQUEST_TYPE.HTTP_DELETE_MESSAGE;
		
		cRequestDataBase RequestData = new cRequestDataBase( Request_Type, m_RequestCount++ );
		RequestData.m_CallbackFunc_NetworkControl							= f_Private_General_CallBackFunction;
		RequestData.m_CallbackFunc_ProcessFunction							= callbackFunc;
        RequestData.m_Args                                                  = args;
		RequestData.m_NetworkSeriesState 									= seriesState;
		RequestData.m_HTTP_Data												= new Dictionary<string, string>();
		RequestData.m_HTTP_Data["id"]										= id;
		RequestData.m_HTTP_Data["filter"]									= cServerConnector.Instance._gameName;
		
		m_RequestDataBaseList.Add(RequestData);
		
		cServerConnector.Instance.f_AddRequest(Request_Type, RequestData);
	}

	/// <summary>
	/// Sends the ids string as given, under the same id key used by f_DeleteMessage.
	/// </summary>
	public void f_DeleteMultiMessage(string ids,CallBackFunc_Action callbackFunc, ARGUMENTS args = default(ARGUMENTS), NETWORK_SERIES_STATE seriesState = NETWORK_SERIES_STATE.NONE)
	{
		REQUEST_TYPE Request_Type = REQUEST_TYPE.HTTP_DELETE_MULTI_MESSAGE;
		
		cRequestDataBase RequestData = new cRequestDataBase( Request_Type, m_RequestCount++ );
		RequestData.m_CallbackFunc_NetworkControl							= f_Private_General_CallBackFunction;
		RequestData.m_CallbackFunc_ProcessFunction							= callbackFunc;
		RequestData.m_Args													= args;
		RequestData.m_NetworkSeriesState 									= seriesState;
		RequestData.m_HTTP_Data												= new Dictionary<string, string>();
		RequestData.m_HTTP_Data["id"]										= ids;
		RequestData.m_HTTP_Data["filter"]									= cServerConnector.Instance._gameName;
		
		m_RequestDataBaseList.Add(RequestData);
		
		cServerConnector.Instance.f_AddRequest(Request_Type, RequestData);
	}
	
	//--------------------------
	public	void f_SendFriendBattle_Request(string to, int mapLevel, int myScore, BATTLE_GOLD_TYPE goldType, CallBackFunc_Action callbackFunc, ARGUMENTS args, NETWORK_SERIES_STATE seriesState = NETWORK_SERIES_STATE.NONE)
	{
		REQUEST_TYPE Request_Type = REQUEST_TYPE.HTTP_SEND_MESSAGE;
		
		cRequestDataBase RequestData = new cRequestDataBase( Request_Type, m_RequestCount++ );
		RequestData.m_CallbackFunc_NetworkControl							= f_Private_General_CallBackFunction;
		RequestData.m_CallbackFunc_ProcessFunction							= callbackFunc;
		RequestData.m_Args													= args;
		RequestData.m_NetworkSeriesState 									= seriesState;
		RequestData.m_HTTP_Data												= new Dictionary<string, string>();
		RequestData.m_HTTP_Data["to"]										= to;
		// Content layout is friend_battle_request:level:score:gold, with the gold type as its
		// integer value. Level 12, score 3400 and a gold type whose value is 2 give
		// friend_battle_request:12:3400:2.
		RequestData.m_HTTP_Data["content"]									= "friend_battle_request:" + mapLevel + ":" + myScore + ":" + (int)goldType;
		RequestData.m_HTTP_Data["filter"]									= cServerConnector.Instance._gameName;

		m_RequestDataBaseList.Add(RequestData);
		
		cServerConnector.Instance.f_AddRequest(Request_Type, RequestData);
	}

	public	void f_SendFriendBattle_Refuse(string to, int goldType, CallBackFunc_Action callbackFunc, NETWORK_SERIES_STATE seriesState = NETWORK_SERIES_STATE.NONE)
	{
		REQUEST_TYPE Request_Type = REQUEST_TYPE.HTTP_SEND_MESSAGE;
		
		cRequestDataBase RequestData = new cRequestDataBase( Request_Type, m_RequestCount++ );
		RequestData.m_CallbackFunc_NetworkControl							= f_Private_General_CallBackFunction;
		RequestData.m_CallbackFunc_ProcessFunction							= callbackFunc;
		RequestData.m_NetworkSeriesState 									= seriesState;
		RequestData.m_HTTP_Data												= new Dictionary<string, string>();
		RequestData.m_HTTP_Data["to"]										= to;
		// goldType is already an int here and is appended as is, for example
		// friend_battle_refuse:1.
		RequestData.m_HTTP_Data["content"]									= "friend_battle_refuse:" + goldType;
		RequestData.m_HTTP_Data["filter"]									= cServerConnector.Instance._gameName;
		
		m_RequestDataBaseList.Add(RequestData);
		
		cServerConnector.Instance.f_AddRequest(Request_Type, RequestData);
	}

	public	void f_SendFriendBattle_Refuse2(string to, int goldType, string username, CallBackFunc_Action callbackFunc, NETWORK_SERIES_STATE seriesState = NETWORK_SERIES_STATE.NONE)
	{
		REQUEST_TYPE Request_Type = REQUEST_TYPE.HTTP_SEND_MESSAGE;
		
		cRequestDataBase RequestData = new cRequestDataBase( Request_Type, m_RequestCount++ );
		RequestData.m_CallbackFunc_NetworkControl							= f_Private_General_CallBackFunction;
		RequestData.m_CallbackFunc_ProcessFunction							= callbackFunc;
		RequestData.m_NetworkSeriesState 									= seriesState;
		RequestData.m_HTTP_Data												= new Dictionary<string, string>();
		RequestData.m_HTTP_Data["to"]										= to;
		// Same refusal command with the username appended as a third field:
		// friend_battle_refuse:gold:username.
		RequestData.m_HTTP_Data["content"]									= "friend_battle_refuse:" + goldType + ":" + username;
		RequestData.m_HTTP_Data["filter"]									= cServerConnector.Instance._gameName;
		
		m_RequestDataBaseList.Add(RequestData);
		
		cServerConnector.Instance.f_AddRequest(Request_Type, RequestData);
	}
	
	public	void f_SendFriendBattle_EnemyLose(string to, int mapLevel, int myScore, int enemyScore, CallBackFunc_Action callbackFunc, ARGUMENTS args, NETWORK_SERIES_STATE seriesState = NETWORK_SERIES_STATE.NONE)
	{
		REQUEST_TYPE Request_Type = REQUEST_TYPE.HTTP_SEND_MESSAGE;
		
		cRequestDataBase RequestData = new cRequestDataBase( Request_Type, m_RequestCount++ );
		RequestData.m_CallbackFunc_NetworkControl							= f_Private_General_CallBackFunction;
		RequestData.m_CallbackFunc_ProcessFunction							= callbackFunc;
		RequestData.m_Args													= args;
		RequestData.m_NetworkSeriesState 									= seriesState;
		RequestData.m_HTTP_Data												= new Dictionary<string, string>();
		RequestData.m_HTTP_Data["to"]										= to;
		// Layout is friend_battle_enemy_lose:level:myScore:enemyScore; for example, 7, 900 and
		// 1200 give friend_battle_enemy_lose:7:900:1200.
		RequestData.m_HTTP_Data["content"]									= "friend_battle_enemy_lose:" + mapLevel + ":" + myScore + ":" + enemyScore;
		RequestData.m_HTTP_Data["filter"]									= cServerConnector.Instance._gameName;
		
		m_RequestDataBaseList.Add(RequestData);
		
		cServerConnector.Instance.f_AddRequest(Request_Type, RequestData);
	}
	
	public	void f_SendFriendBattle_EnemyWin(string to, int mapLevel, int myScore, int enemyScore, BATTLE_GOLD_TYPE goldType, CallBackFunc_Action callbackFunc, ARGUMENTS args, NETWORK_SERIES_STATE seriesState = NETWORK_SERIES_STATE.NONE)
	{
		REQUEST_TYPE Request_Type = REQUEST_TYPE.HTTP_SEND_MESSAGE;
		
		cRequestDataBase RequestData = new cRequestDataBase( Request_Type, m_RequestCount++ );
		RequestData.m_CallbackFunc_NetworkControl							= f_Private_General_CallBackFunction;
		RequestData.m_CallbackFunc_ProcessFunction							= callbackFunc;
		RequestData.m_Args													= args;
		RequestData.m_NetworkSeriesState 									= seriesState;
		RequestData.m_HTTP_Data												= new Dictionary<string, string>();
		RequestData.m_HTTP_Data["to"]										= to;
		// The win report adds the gold type's integer value as a fifth field after the two scores.
		RequestData.m_HTTP_Data["content"]									= "friend_battle_enemy_win:" + mapLevel + ":" + myScore + ":" + enemyScore + ":" + (int)goldType;
		RequestData.m_HTTP_Data["filter"]									= cServerConnector.Instance._gameName;
		
		m_RequestDataBaseList.Add(RequestData);
		
		cServerConnector.Instance.f_AddRequest(Request_Type, RequestData);
	}
	//--------------------gift code--------------------
	public	void f_ValidateGiftCode(string code, CallBackFunc_Action callbackFunc, NETWORK_SERIES_STATE seriesState = NETWORK_SERIES_STATE.NONE)
	{
		// Checks the in-flight gate but never sets it, so this request cannot block others. The
		// game and platform names are fixed strings, and the anonymous token identifies the
		// activating device.
		REQUEST_TYPE Request_Type = REQUEST_TYPE.HTTP_VALIDATE_GIFTCODE;
		
		if (m_IsConnectingToServer)
		{
			REQUEST_TYPE LastRequestType = m_RequestDataBaseList[m_RequestDataBaseList.Count - 1].m_RequestType;
			
			Debug.LogError("Dang connecting to server, khong the f_SendFriendBattle_EnemyWin, m_LastRequestType = " + LastRequestType);
			return;
		}
			
        cRequestDataBase RequestData = new cRequestDataBase( Request_Type, m_RequestCount++ );
		RequestData.m_CallbackFunc_NetworkControl							= f_Private_General_CallBackFunction;
		RequestData.m_CallbackFunc_ProcessFunction							= callbackFunc;
		RequestData.m_NetworkSeriesState 									= seriesState;
		RequestData.m_HTTP_Data												= new Dictionary<string, string>();
		RequestData.m_HTTP_Data["game_name"]								= "Puzzle Monsters";
		RequestData.m_HTTP_Data["platform_name"]							= "Android";
		RequestData.m_HTTP_Data["gift_code"]								= code;
		RequestData.m_HTTP_Data["activator_info"]							= cServerConnector.Instance.AnonymousToken;
		RequestData.m_HTTP_Data["filter"]									= cServerConnector.Instance._gameName;
		
		m_RequestDataBaseList.Add(RequestData);
		
		cServerConnector.Instance.f_AddRequest(Request_Type, RequestData);
	}

    //-------------Action
	IEnumerator f_CheckWifi( CallBackFunc_DoneWithCommand callback )
	{
		// Starts as false so any failed step reports NO_WIFI. Both carrier data and LAN
		// reachability count, but a device that reports reachability must still complete the page
		// fetch without error.
		m_HasWifi = false;
		if ( Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
             Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			WWW url = new WWW("http://www.google.com");
			yield return url;
			if(!string.IsNullOrEmpty(url.error))
			{
				m_HasWifi = false;
			}
			else
			{
				m_HasWifi = true;
			}
		}
		else 
		{
			m_HasWifi = false;
		}

		if( m_HasWifi )
		{
			callback(COMMAND_TYPE.HAS_WIFI);
		}
		else
		{
			callback(COMMAND_TYPE.NO_WIFI);
		}
	}
	
	IEnumerator f_GetAvatarProcess(string facebookID, string fullUserID, CallBackFunc_LoadAvatarDone callbackFunc)
	{
		// An empty ID stops the coroutine before any path is built, and callbackFunc is not
		// called.
		if( facebookID == string.Empty  )
		{
			cLog.Instance.f_Debug("userID = Empty");
			yield break;
		}
		
        // Strips the nine-character facebook: prefix, so facebook:12345 becomes 12345 and both ID
        // forms share one cache file.
        if (facebookID.StartsWith("facebook:"))
        {
			facebookID = facebookID.Substring (9, facebookID.Length - 9);
		}

    	string cachedPath = Application.persistentDataPath + "/" + facebookID + ".png";
		// The ID becomes part of a file path, so the resolved path must sit directly in
		// persistentDataPath. An ID containing separators or .. that resolves elsewhere is
		// rejected, and no callback fires.
		if( !f_IsFileDirectlyInFolder( cachedPath, Application.persistentDataPath ) )
		{
			cLog.Instance.f_Debug("Invalid userID = " + facebookID);
			yield break;
		}
		cLog.Instance.f_Debug("cachedPath = " + cachedPath);

		// The in-memory avatar held by cDataManager takes priority over both the file cache and
		// the network.
		Sprite tmpSprite = cDataManager.Instance.m_AvatarManager.f_Public_GetAvatar( facebookID );
		if( tmpSprite != null )
		{
			 callbackFunc(facebookID, fullUserID, tmpSprite.texture);
			yield break;
		}
		
		Texture2D texture = null;
		bool	isSuccessful = false;
		if( File.Exists(cachedPath) )
		{
			// Cache files count as fresh for three hours after their creation time, which
			// f_SaveTextureToFile sets on every write. A file saved at 08:00 is reused until 11:00
			// and refetched after that.
			TimeSpan diff = System.DateTime.Now - File.GetCreationTime(cachedPath);
			if( diff.TotalHours > 3 )
			{
				cLog.Instance.f_Debug("Time diff = " + diff.TotalHours);
				isSuccessful = false;
			}
			else
			{
				string filePath = "file://" + cachedPath;
				var www = new WWW (filePath);
				yield return www;
				// Only an error-free read yields a texture; a failed load falls through to the
				// network download.
				if (www.error == null)
					texture = www.texture;

				if( texture == null )
				{
					cLog.Instance.f_Debug("Download From Local Is Null  error = " + www.error);
					isSuccessful = false;
				}
				else
				{
					isSuccessful = true;
				}
			}
		}
		else
		{
			cLog.Instance.f_Debug("Khong tim thay Cache File, path = " + cachedPath);
			isSuccessful = false;
		}



		// A cached image must exceed 20 pixels on both sides to be used; anything smaller is
		// treated as invalid and refetched.
		if( texture != null && isSuccessful && texture.width > 20 && texture.height > 20 )
		{
			callbackFunc( facebookID, fullUserID, texture );
		}
		else
		{
			// Requests a 100x100 picture from the Facebook Graph API for the bare ID.
			string url = "https://graph.facebook.com/" + facebookID + "/picture?width=100&height=100";
			cLog.Instance.f_Debug("Download from server " + url);
			++m_AvatarDownloadCount;
			var www = new WWW (url);
			yield return www;
			texture = www.texture;
			if( texture != null )
			{
				// The download is cached even when it is too small to show. The callback fires
				// only at 20 pixels or more per side, so a 16x16 result is saved but not
				// delivered.
				f_SaveTextureToFile(cachedPath,texture);
				if( texture.width >= 20 && texture.height >= 20 )
					callbackFunc(facebookID, fullUserID, texture);
			}
		}
	}
	
	/// <summary>
	/// Normalises both paths with Path.GetFullPath, trims trailing separators and compares the
	/// file's parent folder to the target folder ordinally. With folder /data/app,
	/// /data/app/123.png passes, while /data/app/sub/123.png and /data/app/../123.png fail, as does
	/// a path with no file name. Any exception from malformed input also returns false.
	/// </summary>
	private bool f_IsFileDirectlyInFolder( string path, string folder )
	{
		try
		{
			string fullFolder = Path.GetFullPath( folder ).TrimEnd( Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar );
			string fullPath = Path.GetFullPath( path );
			string parent = Path.GetDirectoryName( fullPath );
			if( parent == null || Path.GetFileName( fullPath ).Length == 0 )
			{
				return false;
			}
			return string.Equals( parent.TrimEnd( Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar ), fullFolder, StringComparison.Ordinal );
		}
		catch( Exception )
		{
			return false;
		}
	}

	/// <summary>
	/// Loads an image file into a new texture, rejecting missing files and files under 2048 bytes.
	/// The 64x64 size is only a starting size; LoadImage replaces it with the image's own
	/// dimensions.
	/// </summary>
	private bool f_LoadTextureFromFile( string path, out Texture2D texture )
	{
		if( File.Exists( path ) )
		{
			
			DateTime test = File.GetCreationTime(path);
			texture = new Texture2D(64, 64, TextureFormat.ARGB32, false);
			FileStream fileToLoad = new FileStream( path, FileMode.Open, FileAccess.Read );
			if( fileToLoad.Length < 2048 )
			{
				texture = null;
				return false;
			}

			byte[ ] textureBytes = new byte[ fileToLoad.Length ];
			fileToLoad.Read(textureBytes, 0, (int)fileToLoad.Length);
			return texture.LoadImage( textureBytes );
		}
		
		texture = null;
		return false;
	}
	
	/// <summary>
	/// Writes the texture as PNG, deleting any old file first and then stamping the creation time
	/// with now. f_GetAvatarProcess judges cache age by creation time, so the freshness window
	/// restarts at this save.
	/// </summary>
	private void f_SaveTextureToFile( string path, Texture texture )
	{
		Texture2D tex = texture as Texture2D;
		byte[] bytes = tex.EncodeToPNG();
		if( File.Exists( path ) )
		{
			File.Delete( path );
		}
		File.WriteAllBytes( path, bytes );
		File.SetCreationTime( path, System.DateTime.Now);
	}
	
	private IEnumerator TakeScreenshot()
	{
		// Waits for the end of the frame so ReadPixels copies a fully rendered screen.
		yield return new WaitForEndOfFrame();		
		//create a texture the size of the screen, an ARGB32 texture, with no MipMaps
		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D(width, height, TextureFormat.ARGB32, false);
		//read the pixels in the Rect starting at 0,0 and ending at th screen's width and height, and write them to the start of the texture
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		
		// Tells the dialog controller that sharing has started before the upload;
		// CallbackSharePhoto later reports success or failure to it.
		cDialogController.Instance.f_Public_SharingFacebook();
		
		byte[] screenshot = tex.EncodeToPNG();
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddBinaryData("image", screenshot, "PuzzleMonsters.png");
		
		// Uploads the PNG as the multipart field image to the player's photos through the Graph
		// API.
		FB.API ("me/photos", Facebook.HttpMethod.POST, CallbackSharePhoto, wwwForm);
	}
	
	void CallbackSharePhoto(FBResult result)
	{
		if (result.Error != null)
		{
			cDialogController.Instance.f_Public_SharingFacebookDone(false);
			Debug.Log("Error Response:\n" + result.Error);
		}
		else
		{
			cDialogController.Instance.f_Public_SharingFacebookDone(true);
			Debug.Log("Done:\n" + result.Text);
		}
	}
	
	
    /// <summary>
    /// Single entry point for every response from cServerConnector. It restarts the watchdog,
    /// clears the in-flight flag and discards responses whose request type differs from the newest
    /// pending request. Only the type is compared, so an older response of the same type is still
    /// handled. Login, profile-save and time responses go to their own processors. Other types are
    /// removed by ID and passed to their process callback, except on token errors.
    /// </summary>
    private void f_Private_General_CallBackFunction( cRequestDataBase requestData, RESPONSE_TYPE responseType, object result )
    {
		m_StartSeriesTime					= Time.time;

        m_IsConnectingToServer = false;
        
        cRequestDataBase LastRequestData = f_Private_GetLastRequestDataBaseList();
        
        if (LastRequestData != null)
        {
            if (LastRequestData.m_RequestType != requestData.m_RequestType)
            {
                return;
            }
        }
        
        switch( requestData.m_RequestType )
        {
		case REQUEST_TYPE.HTTP_LOGIN_WITH_ANONYMOUS_ACCOUNT:
		case REQUEST_TYPE.HTTP_LOGIN_WITH_FACEBOOK_ACCESS_TOKEN:
			f_Private_Process_LoginToServer(requestData, responseType, result);
			break;
		case REQUEST_TYPE.HTTP_SET_PROFILE:
			f_Private_Process_SaveDataToServer(requestData, responseType, result);
			break;
		case REQUEST_TYPE.HTTP_GET_TIME:
			f_CallbackAction_GetTime(requestData, responseType, result);
			break;
		default:
			switch (responseType)
			{
			case RESPONSE_TYPE.NOT_EXIST_LEADER_BOARD:
			case RESPONSE_TYPE.NOT_EXIST_HELPER:
			case RESPONSE_TYPE.SUCCESS:
				f_Private_RemoveRequestDataBase( requestData.m_RequestID );
				requestData.m_CallbackFunc_ProcessFunction( requestData, responseType, result );
				break;
			// Token errors leave the request on the list and start a re-login; once that succeeds,
			// f_Public_TryAgain resends this request.
			case RESPONSE_TYPE.TOKEN_INVALID:
			case RESPONSE_TYPE.NETWORK_NO_TOKEN:
				f_Private_Relogin();
				break;
			// Any other result switches to offline mode, but still removes the request and hands
			// the result to its process callback.
			default:
				f_Public_SetOfflineMode( true );
				f_Private_RemoveRequestDataBase( requestData.m_RequestID );    
				requestData.m_CallbackFunc_ProcessFunction( requestData, responseType, result );
				break;
			}
			break;
		}      
	}

//--------Connect
	
	private void f_CallBackFunc_OnInitFacebookComplete()
	{
		// Init is done, so the SDK dialog flag is cleared. An existing session reports DONE at
		// once. Otherwise login is requested with email, friends and publish permissions, and the
		// outcome arrives in f_CallBackFunc_Login.
		m_HasDialog = false;
		if ( !FB.IsLoggedIn )
		{
			FB.Login ( "email,user_friends,publish_actions", f_CallBackFunc_Login );
		}
		else
		{
			m_CallbackFunc_Login( COMMAND_TYPE.INIT_AND_LOGIN_FACEBOOK_DONE );
		}

	}

	private void f_CallBackFunc_OnHideUnity( bool isGameShown )
	{

	}
	
	/// <summary>
	/// Logs whether the invite was cancelled or sent by looking for a cancelled or request key in
	/// the SDK's JSON reply. A null result is ignored after the first log line.
	/// </summary>
	private void f_CallBackFunc_AppRequest ( FBResult result )
	{
		m_HasDialog = false;
	    cLog.Instance.f_Debug("appRequestCallback");

	    if ( result != null )
	    {       
	        cLog.Instance.f_Debug("Request "+result.Text);
	        
	        var dict = Json.Deserialize( result.Text ) as Dictionary<string, object>;
	        object obj = 0;
	        
	        if (dict.TryGetValue ("cancelled", out obj))
	        {
				cLog.Instance.f_Debug("Request cancelled");
	        }
	        else if (dict.TryGetValue ("request", out obj))
	        {
				cLog.Instance.f_Debug("Request sent");
	        }
	    }
	}
	
	/// <summary>
	/// Maps the SDK login result to a command. An error gives FAIL, no error but still no session
	/// gives CANCEL, and an active session gives DONE.
	/// </summary>
	private void f_CallBackFunc_Login( FBResult result )
	{
		m_HasDialog = false;
		if ( result.Error != null )
		{
			Debug.LogError("Error Response:\n" + result.Error);
			m_CallbackFunc_Login( COMMAND_TYPE.INIT_AND_LOGIN_FACEBOOK_FAIL );
		}
		else if ( !FB.IsLoggedIn )
		{
			m_CallbackFunc_Login( COMMAND_TYPE.INIT_AND_LOGIN_FACEBOOK_CANCEL );
		}
		else
		{
			m_CallbackFunc_Login( COMMAND_TYPE.INIT_AND_LOGIN_FACEBOOK_DONE );
		}
		
	}
	
	//===========
	private void f_CallbackAction_CheckingBan(cRequestDataBase requestData, RESPONSE_TYPE responseType, object result)
	{
		// Ban-check step. A reply containing "N" in quotes anywhere clears the ban flag; any other
		// successful reply sets it. In the UPDATE_INFO and login series, the chain then fetches
		// server time. GO_OFFLINE goes to the newest request and NO_CONNECTION goes to
		// f_Private_NoConnection. Other errors show the fail dialog only in the login series.
		switch (responseType)
		{
		case RESPONSE_TYPE.SUCCESS:
			string rs = (string)result;
			if (rs.Contains("\"N\""))
			{
				cDataManager.Instance.f_Public_SetBan(false);
			}
			else
			{
				cDataManager.Instance.f_Public_SetBan(true);
			}
			if( requestData.m_NetworkSeriesState == m_SeriesState )
			{
				switch( requestData.m_NetworkSeriesState )
				{
				case NETWORK_SERIES_STATE.UPDATE_INFO:
					f_GetTime( new CallBackFunc_Action( f_CallbackAction_GetTime )
								, requestData.m_Args
								, requestData.m_NetworkSeriesState );
					break;
				case NETWORK_SERIES_STATE.LOGIN_SERVER_BY_FACEBOOK_ACCOUNT:
	        		f_GetTime( new CallBackFunc_Action( f_CallbackAction_GetTime )
								, requestData.m_Args
								, requestData.m_NetworkSeriesState );
					break;
				}
			}
			
			break;
		case RESPONSE_TYPE.NETWORK_GO_OFFLINE_MODE:
			f_Private_CallbackToLastRequest( responseType, result );
			break;
		case RESPONSE_TYPE.NETWORK_NO_CONNECTION:
			f_Private_NoConnection(requestData);
			break;
		default:
			if( requestData.m_NetworkSeriesState == m_SeriesState )
			{
				switch( requestData.m_NetworkSeriesState )
				{
				case NETWORK_SERIES_STATE.LOGIN_SERVER_BY_FACEBOOK_ACCOUNT:
					cDialogController.Instance.f_CloseCurrentDialog();
					cDialogController.Instance.f_ShowDialog( DIALOG_TYPE.CONNECTING_TO_SERVER_FAIL );
					break;
				default:
					Debug.LogError("Khong biet command: " + requestData.m_NetworkSeriesState);
					break;
				}
			}
			
			Debug.LogError ("Can't get data from Server!" + (string)result);
			break;
		}
	}

	/// <summary>
	/// Time step, reached directly from f_Private_General_CallBackFunction, so the time request is
	/// never removed by ID there. For the UPDATE_INFO and login series it is popped here before the
	/// chain moves on to messages. For UPDATE_STRANGE_HELPER_INFO and NORMAL_LOGIN it stays on the
	/// list, because its process callback must receive the end of the series.
	/// </summary>
	private void f_CallbackAction_GetTime(cRequestDataBase requestData, RESPONSE_TYPE responseType, object result)
	{
		if( requestData.m_NetworkSeriesState != NETWORK_SERIES_STATE.UPDATE_STRANGE_HELPER_INFO
          && requestData.m_NetworkSeriesState != NETWORK_SERIES_STATE.NORMAL_LOGIN )
		{
			cRequestDataBase LastRequestData = f_Private_GetLastRequestDataBaseList();
		
			if (LastRequestData != null
		    && LastRequestData.m_RequestType == REQUEST_TYPE.HTTP_GET_TIME )
			{
				f_Private_RemoveLastRequestDataBaseList();
			}
		}

		switch (responseType)
		{
		case RESPONSE_TYPE.SUCCESS:
			// Success passes the raw server time string to cDataManager to compute the time delta
			// before any later step runs.
			cDataManager.Instance.f_Public_Calculate_Delta_Time_From_Server( (string)result );
			if( requestData.m_NetworkSeriesState == m_SeriesState )
			{
				switch( requestData.m_NetworkSeriesState )
				{
				case NETWORK_SERIES_STATE.UPDATE_INFO:
					f_Private_RemoveRequestDataBase( requestData.m_RequestID );
					f_GetMessage( new CallBackFunc_Action( f_CallbackAction_GetMessage ) 
									, requestData.m_Args 
									, requestData.m_NetworkSeriesState );
					break;
				case NETWORK_SERIES_STATE.LOGIN_SERVER_BY_FACEBOOK_ACCOUNT:
					f_Private_RemoveRequestDataBase( requestData.m_RequestID );
					f_GetMessage( new CallBackFunc_Action( f_CallbackAction_GetMessage ) 
									, requestData.m_Args 
									, requestData.m_NetworkSeriesState );
					break;
				case NETWORK_SERIES_STATE.UPDATE_STRANGE_HELPER_INFO:
				case NETWORK_SERIES_STATE.NORMAL_LOGIN:
					f_GetStrangeHelperList( new CallBackFunc_Action( f_CallbackAction_GetStrangeHelper )
											, requestData.m_Args 
											, requestData.m_NetworkSeriesState );
					break;
				}
			}
			break;
		case RESPONSE_TYPE.NETWORK_GO_OFFLINE_MODE:
			f_Private_CallbackToLastRequest( responseType, result );
			break;
		case RESPONSE_TYPE.NETWORK_NO_CONNECTION:
			f_Private_NoConnection(requestData);
			break;
		default:
			if( requestData.m_NetworkSeriesState == m_SeriesState )
			{
				switch( requestData.m_NetworkSeriesState )
				{
				case NETWORK_SERIES_STATE.LOGIN_SERVER_BY_FACEBOOK_ACCOUNT:
					cDialogController.Instance.f_CloseCurrentDialog();
					cDialogController.Instance.f_ShowDialog( DIALOG_TYPE.CONNECTING_TO_SERVER_FAIL );
					break;
				default:
					Debug.LogError("Khong biet command: " + requestData.m_NetworkSeriesState);
					break;
				}
			}
			
			Debug.LogError ("Can't get data from Server!" + (string)result);
			break;
		}
	}
	
	
    /// <summary>
    /// Friend-match step of the login series. When local data is not yet tagged FACEBOOK, the cloud
    /// profile is downloaded first; otherwise the chain goes straight to element map settings. Any
    /// non-success result, including offline and no-connection, closes the current dialog and shows
    /// the connect-fail dialog. This happens without the series check the other steps use.
    /// </summary>
    private void f_CallbackAction_MatchFriend(cRequestDataBase requestData, RESPONSE_TYPE responseType, object result)
    {
        switch( responseType )
        {
        case RESPONSE_TYPE.SUCCESS:
			if( requestData.m_NetworkSeriesState == m_SeriesState )
			{
				switch( requestData.m_NetworkSeriesState )
				{
				case NETWORK_SERIES_STATE.LOGIN_SERVER_BY_FACEBOOK_ACCOUNT:
	                if( cDataManager.Instance._extendDataType != DATA_EXTEND_TYPE.FACEBOOK )
	                {
	                    f_GetDataFromCloud( new CallBackFunc_Action( f_CallbackAction_GetDataFromCloud )
	                                        , requestData.m_Args 
	                                        , requestData.m_NetworkSeriesState );
	                }
	                else
	                {
                        f_GetElementMapSetting( new CallBackFunc_Action( f_CallbackAction_GetElementMapSetting )
											, requestData.m_Args 
											, requestData.m_NetworkSeriesState );
	                }
					break;
				}
				
			}
			break;
		default:
			cDialogController.Instance.f_CloseCurrentDialog();
			cDialogController.Instance.f_ShowDialog( DIALOG_TYPE.CONNECTING_TO_SERVER_FAIL );
			Debug.LogError("Can't match Friend!" + (string)result);
			break;
        }
        
    }
    
    /// <summary>
    /// Cloud profile step. The reply replaces local data tagged as FACEBOOK and is saved locally
    /// before element map settings are fetched. Error handling follows the same pattern as the ban
    /// and time steps.
    /// </summary>
    private void f_CallbackAction_GetDataFromCloud(cRequestDataBase requestData, RESPONSE_TYPE responseType, object result)
    {
        switch( responseType )
        {
        case RESPONSE_TYPE.SUCCESS:
			if( requestData.m_NetworkSeriesState == m_SeriesState )
			{
				switch( requestData.m_NetworkSeriesState )
				{
				case NETWORK_SERIES_STATE.LOGIN_SERVER_BY_FACEBOOK_ACCOUNT:
	                cDataManager.Instance.f_Public_SetDataFromCloud((string)result, DATA_EXTEND_TYPE.FACEBOOK);
	                cDataManager.Instance.f_Public_SaveDataToLocal();

					f_GetElementMapSetting( new CallBackFunc_Action( f_CallbackAction_GetElementMapSetting )
											, requestData.m_Args 
											, requestData.m_NetworkSeriesState );
					break;
				}
			}
			break;
		case RESPONSE_TYPE.NETWORK_GO_OFFLINE_MODE:
			f_Private_CallbackToLastRequest( responseType, result );
			break;
		case RESPONSE_TYPE.NETWORK_NO_CONNECTION:
			f_Private_NoConnection(requestData);
			break;
		default:
			if( requestData.m_NetworkSeriesState == m_SeriesState )
			{
				switch( requestData.m_NetworkSeriesState )
				{
				case NETWORK_SERIES_STATE.LOGIN_SERVER_BY_FACEBOOK_ACCOUNT:
					cDialogController.Instance.f_CloseCurrentDialog();
					cDialogController.Instance.f_ShowDialog( DIALOG_TYPE.CONNECTING_TO_SERVER_FAIL );
					break;
				default:
					Debug.LogError("Khong biet command: " + requestData.m_NetworkSeriesState);
					break;
				}
			}
			
			Debug.LogError ("Can't get data from Server!" + (string)result);
			break;
        }
    }
    
	/// <summary>
	/// Element map step, shared by every series that fetches settings. The data is stored whichever
	/// series is live. UPDATE_INFO and login then continue to the ban check, while
	/// UPDATE_STRANGE_HELPER_INFO and NORMAL_LOGIN end here.
	/// </summary>
	private void f_CallbackAction_GetElementMapSetting(cRequestDataBase requestData, RESPONSE_TYPE responseType, object result)
	{
		switch( responseType )
		{
		case RESPONSE_TYPE.SUCCESS:
			cDataManager.Instance.m_GameplayDataManager.f_SetData_ForElementGamePlay( (string)result );
			if( requestData.m_NetworkSeriesState == m_SeriesState )
			{
				switch( requestData.m_NetworkSeriesState )
				{
				case NETWORK_SERIES_STATE.UPDATE_INFO:
					f_CheckingBan( new CallBackFunc_Action( f_CallbackAction_CheckingBan )
									, requestData.m_Args 
									, requestData.m_NetworkSeriesState );
					break;
				case NETWORK_SERIES_STATE.LOGIN_SERVER_BY_FACEBOOK_ACCOUNT:
					f_CheckingBan( new CallBackFunc_Action( f_CallbackAction_CheckingBan )
									, requestData.m_Args 
									, requestData.m_NetworkSeriesState );
					break;
				case NETWORK_SERIES_STATE.UPDATE_STRANGE_HELPER_INFO:
					// On the world map, the connecting dialog is closed if it is the one showing,
					// and then the map refreshes.
					if (cMain.Instance.f_GetGameState() == GAME_STATE.WORLDMAP)
					{
						if( cDialogController.Instance.f_Public_GetCurrentDialogType() == DIALOG_TYPE.CONNECTING_TO_SERVER )
						{
							cDialogController.Instance.f_CloseCurrentDialog();
						}
						GS_WorldMap.Instance.f_Public_Refresh_Boss_LeaderBoard_Email();
					}
					
					m_SeriesState = NETWORK_SERIES_STATE.NONE;

					// Pops the time request that f_CallbackAction_GetTime left on the list for
					// this series; its process callback is not invoked.
					f_Private_RemoveLastRequestDataBaseList();
					break;
				case NETWORK_SERIES_STATE.NORMAL_LOGIN:
					m_SeriesState = NETWORK_SERIES_STATE.NONE;
					// The newest request is now the NORMAL_LOGIN time request carrying the
					// caller's callback, which receives SUCCESS. The strange-helper and element
					// map requests were already removed by ID in the general callback.
					f_Private_CallbackToLastRequest( RESPONSE_TYPE.SUCCESS, null );
					break;
				}
			}
			break;
		case RESPONSE_TYPE.NETWORK_GO_OFFLINE_MODE:
			f_Private_CallbackToLastRequest( responseType, result );
			break;
		case RESPONSE_TYPE.NETWORK_NO_CONNECTION:
			f_Private_NoConnection(requestData);
			break;
		default:
			if( requestData.m_NetworkSeriesState == m_SeriesState )
			{
				switch( requestData.m_NetworkSeriesState )
				{
				case NETWORK_SERIES_STATE.LOGIN_SERVER_BY_FACEBOOK_ACCOUNT:
					cDialogController.Instance.f_CloseCurrentDialog();
					cDialogController.Instance.f_ShowDialog( DIALOG_TYPE.CONNECTING_TO_SERVER_FAIL );
					break;
				default:
					Debug.LogError("Khong biet command: " + requestData.m_NetworkSeriesState);
					break;
				}
			}
			
			Debug.LogError ("Can't get data from Server!" + (string)result);
			break;
		}
	}
    
	/// <summary>
	/// Message step: parses server messages and, in the UPDATE_INFO and login series, continues
	/// with user messages. Offline results end the series and pass the result to the newest
	/// request. No-connection ends the series and defers to f_Private_NoConnection. Other errors
	/// are only logged, and m_SeriesState is left unchanged.
	/// </summary>
	private void f_CallbackAction_GetMessage(cRequestDataBase requestData, RESPONSE_TYPE responseType, object result)
	{
		switch( responseType )
		{
		case RESPONSE_TYPE.SUCCESS:
			cDataManager.Instance.m_MessageDataManager.f_ParsingMessageFromServer( (string)result );
			if( requestData.m_NetworkSeriesState == m_SeriesState )
			{
				switch( requestData.m_NetworkSeriesState )
				{
				case NETWORK_SERIES_STATE.UPDATE_INFO:
					f_GetMessageFromUser( new CallBackFunc_Action( f_CallbackAction_GetMessageFromUser ) 
											, requestData.m_Args 
											, requestData.m_NetworkSeriesState );
					break;
				case NETWORK_SERIES_STATE.LOGIN_SERVER_BY_FACEBOOK_ACCOUNT:
					f_GetMessageFromUser( new CallBackFunc_Action( f_CallbackAction_GetMessageFromUser ) 
											, requestData.m_Args 
											, requestData.m_NetworkSeriesState );
					break;
				}
			}
			break;
		case RESPONSE_TYPE.NETWORK_GO_OFFLINE_MODE:
		case RESPONSE_TYPE.NETWORK_CONTINUE_OFFLINE_MODE:
			m_SeriesState = NETWORK_SERIES_STATE.NONE;
			f_Private_CallbackToLastRequest( responseType, result );
			break;
		case RESPONSE_TYPE.NETWORK_NO_CONNECTION:
			m_SeriesState = NETWORK_SERIES_STATE.NONE;
			f_Private_NoConnection(requestData);
			break;
		default:
			Debug.LogError ("Can't get message from Server!" + (string)result);
			break;
		}
	}
	
	//======
	private void f_CallbackAction_GetMessageFromUser(cRequestDataBase requestData, RESPONSE_TYPE responseType, object result)
	{
		// User-message step, handled the same way as the message step but continuing to the helper
		// list.
		switch( responseType )
		{
		case RESPONSE_TYPE.SUCCESS:
			cDataManager.Instance.m_MessageDataManager.f_ParsingMessageFromUserFromServer( (string)result );
			if( requestData.m_NetworkSeriesState == m_SeriesState )
			{
				switch( requestData.m_NetworkSeriesState )
				{
				case NETWORK_SERIES_STATE.UPDATE_INFO:
					f_GetHelperList( new CallBackFunc_Action( f_CallbackAction_GetHelper ) 
										, requestData.m_Args 
										, requestData.m_NetworkSeriesState );
					break;
				case NETWORK_SERIES_STATE.LOGIN_SERVER_BY_FACEBOOK_ACCOUNT:
					f_GetHelperList( new CallBackFunc_Action( f_CallbackAction_GetHelper ) 
										, requestData.m_Args 
										, requestData.m_NetworkSeriesState );
					break;
				}
			}
			break;
		case RESPONSE_TYPE.NETWORK_GO_OFFLINE_MODE:
		case RESPONSE_TYPE.NETWORK_CONTINUE_OFFLINE_MODE:
			m_SeriesState = NETWORK_SERIES_STATE.NONE;
			f_Private_CallbackToLastRequest( responseType, result );
			break;
		case RESPONSE_TYPE.NETWORK_NO_CONNECTION:
			m_SeriesState = NETWORK_SERIES_STATE.NONE;
			f_Private_NoConnection(requestData);
			break;
		default:
			Debug.LogError ("Can't get message from Server!" + (string)result);
			break;
		}
	}
	
	/// <summary>
	/// Helper step. NOT_EXIST_HELPER is treated like success with no data to store, so a player
	/// without helpers still reaches the strange-helper step.
	/// </summary>
	private void f_CallbackAction_GetHelper(cRequestDataBase requestData, RESPONSE_TYPE responseType, object result)
	{
		switch( responseType )
		{
		case RESPONSE_TYPE.SUCCESS:
		case RESPONSE_TYPE.NOT_EXIST_HELPER:
			if( responseType == RESPONSE_TYPE.SUCCESS )
				cDataManager.Instance.m_FriendDataManager.f_SetData( (string)result );
		
			
			if( requestData.m_NetworkSeriesState == m_SeriesState )
			{
				switch( requestData.m_NetworkSeriesState )
				{
				case NETWORK_SERIES_STATE.UPDATE_INFO:
					f_GetStrangeHelperList( new CallBackFunc_Action( f_CallbackAction_GetStrangeHelper )
												, requestData.m_Args 
												, requestData.m_NetworkSeriesState );

					break;
                case NETWORK_SERIES_STATE.LOGIN_SERVER_BY_FACEBOOK_ACCOUNT:
					f_GetStrangeHelperList( new CallBackFunc_Action( f_CallbackAction_GetStrangeHelper )
												, requestData.m_Args 
												, requestData.m_NetworkSeriesState );
					break;
				}
			}
			break;
		case RESPONSE_TYPE.NETWORK_GO_OFFLINE_MODE:
			m_SeriesState = NETWORK_SERIES_STATE.NONE;
			f_Private_CallbackToLastRequest( responseType, result );
			break;
		case RESPONSE_TYPE.NETWORK_NO_CONNECTION:
			m_SeriesState = NETWORK_SERIES_STATE.NONE;
			f_Private_NoConnection(requestData);
			break;
		default:
			Debug.LogError ("Get Helper Error! error=" + (string)result);
			break;
		}
	}
    
    /// <summary>
    /// Strange-helper step, where the long and short chains diverge. UPDATE_INFO and login continue
    /// to the leaderboard, while UPDATE_STRANGE_HELPER_INFO and NORMAL_LOGIN go on to element map
    /// settings.
    /// </summary>
    private void f_CallbackAction_GetStrangeHelper(cRequestDataBase requestData, RESPONSE_TYPE responseType, object result)
	{
		switch( responseType )
		{
		case RESPONSE_TYPE.SUCCESS:
		case RESPONSE_TYPE.NOT_EXIST_HELPER:
			if( responseType == RESPONSE_TYPE.SUCCESS )
				cDataManager.Instance.m_FriendDataManager.f_SetDataForStrangeHelper( (string)result );
			
			if( requestData.m_NetworkSeriesState == m_SeriesState )
			{
				switch( requestData.m_NetworkSeriesState )
				{
				case NETWORK_SERIES_STATE.UPDATE_INFO:
					f_GetLeaderBoard( new CallBackFunc_Action( f_CallbackAction_GetLeaderBoard )
										, requestData.m_Args 
										, requestData.m_NetworkSeriesState );
					break;
				case NETWORK_SERIES_STATE.LOGIN_SERVER_BY_FACEBOOK_ACCOUNT:
					f_GetLeaderBoard( new CallBackFunc_Action( f_CallbackAction_GetLeaderBoard )
										, requestData.m_Args 
										, requestData.m_NetworkSeriesState );
					break;
                case NETWORK_SERIES_STATE.UPDATE_STRANGE_HELPER_INFO:
				case NETWORK_SERIES_STATE.NORMAL_LOGIN:
                    f_GetElementMapSetting( new CallBackFunc_Action( f_CallbackAction_GetElementMapSetting )
                                        , requestData.m_Args
                                        , requestData.m_NetworkSeriesState );
                    break;
				}
			}
			break;
		case RESPONSE_TYPE.NETWORK_GO_OFFLINE_MODE:
			m_SeriesState = NETWORK_SERIES_STATE.NONE;
			f_Private_CallbackToLastRequest( responseType, result );
			break;
		case RESPONSE_TYPE.NETWORK_NO_CONNECTION:
			m_SeriesState = NETWORK_SERIES_STATE.NONE;
			f_Private_NoConnection(requestData);
			break;
		default:
			Debug.LogError ("Get Helper Error! error=" + (string)result);
			break;
		}
	}
				
	/// <summary>
	/// Leaderboard step, which ends the UPDATE_INFO and login chains. Both SUCCESS and
	/// NOT_EXIST_LEADER_BOARD end the series and report SUCCESS to the newest request. In the login
	/// series that is the Facebook login request holding the caller's callback. When the list is
	/// empty, f_Private_CallbackToLastRequest only clears the state.
	/// </summary>
	private void f_CallbackAction_GetLeaderBoard(cRequestDataBase requestData, RESPONSE_TYPE responseType, object result )
	{
		switch( responseType )
		{
		case RESPONSE_TYPE.SUCCESS:
		case RESPONSE_TYPE.NOT_EXIST_LEADER_BOARD:	
			string rs = (string)result;
			if( responseType == RESPONSE_TYPE.SUCCESS )
			{
				if( rs != null && rs.Length > 0 )
				{
					// Each entry other than the player sets that friend's level from the score and
					// starts an avatar fetch.
					var N = JSON.Parse( (string)result );  
					string meFullUserID = (string)N["m_Data"]["me"]["id"];
					int entries_count = N["m_Data"]["entries"].Count;
                    for (int i = 0; i < entries_count; i++)
                    {
						string friendFullUserID = (string)N["m_Data"]["entries"][i]["id"];
						int score = N["m_Data"]["entries"][i]["score"].AsInt;
						
						if( friendFullUserID != meFullUserID )
						{
							cDataManager.Instance.m_FriendDataManager.f_SetLevel( friendFullUserID, score );
							
							char[] delimiters = { ':' };
							// IDs may carry a prefix: facebook:123 splits into facebook and 123
							// and uses 123, while a bare 123 is used as it is.
							string[] userIDArray = friendFullUserID.Split(delimiters);
							string facebookID = string.Empty;
							
							if (friendFullUserID.Contains("facebook:"))
							{
								facebookID = userIDArray[1];
							}
							else
							{
								facebookID = userIDArray[0];
							}

							f_GetAvatar(facebookID, friendFullUserID, cDataManager.Instance.m_FriendDataManager.f_CallBackFunc_Avatar);
						}
					}
					
				}
				if (cMain.Instance.f_GetGameState() == GAME_STATE.WORLDMAP)
				{
					if( cDialogController.Instance.f_Public_GetCurrentDialogType() == DIALOG_TYPE.CONNECTING_TO_SERVER )
					{
						cDialogController.Instance.f_CloseCurrentDialog();
					}
					GS_WorldMap.Instance.f_Public_Refresh_Boss_LeaderBoard_Email();
				}
			}
			m_SeriesState = NETWORK_SERIES_STATE.NONE;
			f_Private_CallbackToLastRequest( RESPONSE_TYPE.SUCCESS, null );
			break;
		case RESPONSE_TYPE.NETWORK_GO_OFFLINE_MODE:
			m_SeriesState = NETWORK_SERIES_STATE.NONE;
			f_Private_CallbackToLastRequest( responseType, result );
			break;
		case RESPONSE_TYPE.NETWORK_NO_CONNECTION:
			m_SeriesState = NETWORK_SERIES_STATE.NONE;
			f_Private_NoConnection(requestData);
			break;
		default:
			Debug.LogError ("Leader board Error! error=" + (string)result);
			break;
		}
	}
	
//---------------Private
	private void f_Private_Process_LoginToServer( cRequestDataBase requestData, RESPONSE_TYPE responseType, object result )
	{
		// Handles both login types. Success goes online. In the login series it either pauses on
		// the data-conflict dialog when local data is LOCAL, which f_Public_SetSyncData resumes,
		// or moves on to friend matching with the login request kept at the bottom of the list. A
		// successful re-login pops its own request and resends the one that hit the token error.
		switch (responseType)
		{
		case RESPONSE_TYPE.SUCCESS:
			f_Public_SetOfflineMode( false );
			switch( requestData.m_NetworkSeriesState )
			{
			case NETWORK_SERIES_STATE.LOGIN_SERVER_BY_FACEBOOK_ACCOUNT:
				if( m_SeriesState == requestData.m_NetworkSeriesState )
				{
					if ( cDataManager.Instance._extendDataType == DATA_EXTEND_TYPE.LOCAL )
					{
	                    cDialogController.Instance.f_CloseCurrentDialog();
	                    cDialogController.Instance.f_ShowDialog( DIALOG_TYPE.CONFLICT_DATA );
					}
					else
					{
                        f_MatchFriends( FB.UserId, FB.AccessToken
                                        , new CallBackFunc_Action( f_CallbackAction_MatchFriend )
										, requestData.m_Args 
										, requestData.m_NetworkSeriesState );
	                }
				}
				break;
			case NETWORK_SERIES_STATE.RE_LOGIN_SERVER_BY_FACEBOOK_ACCOUNT:
				f_Private_RemoveLastRequestDataBaseList();
				f_Public_TryAgain();
				break;
			default:
				Debug.LogError("Khong biet command: " + requestData.m_NetworkSeriesState);
				break;
			}
			break;
		// Offline choice: the newest request, normally this login, is popped and told to go
		// offline.
		case RESPONSE_TYPE.NETWORK_GO_OFFLINE_MODE:
			f_Private_CallbackToLastRequest( RESPONSE_TYPE.NETWORK_GO_OFFLINE_MODE, null );
			break;
		// On failure in the login series, Facebook-tagged data lets the player continue offline.
		// Otherwise the fail dialog is shown and the login request stays on the list for a retry.
		// A failed re-login pops itself, goes offline and tells the original request to continue
		// offline.
		default:
			switch( requestData.m_NetworkSeriesState )
			{
			case NETWORK_SERIES_STATE.LOGIN_SERVER_BY_FACEBOOK_ACCOUNT:
				if( requestData.m_NetworkSeriesState == m_SeriesState )
				{
					if ( cDataManager.Instance._extendDataType == DATA_EXTEND_TYPE.FACEBOOK )
					{
                        cDialogController.Instance.f_CloseCurrentDialog();
						m_SeriesState = NETWORK_SERIES_STATE.NONE;
						f_Public_SetOfflineMode( true );
						f_Private_CallbackToLastRequest( RESPONSE_TYPE.NETWORK_GO_OFFLINE_MODE, null);
					}
					else
					{
                        cDialogController.Instance.f_CloseCurrentDialog();
                        cDialogController.Instance.f_ShowDialog( DIALOG_TYPE.CONNECTING_TO_SERVER_FAIL );
					}
				}
				break;
			case NETWORK_SERIES_STATE.RE_LOGIN_SERVER_BY_FACEBOOK_ACCOUNT:
				f_Private_RemoveLastRequestDataBaseList();
				m_SeriesState = NETWORK_SERIES_STATE.NONE;
				f_Public_SetOfflineMode( true );
				f_Private_CallbackToLastRequest( RESPONSE_TYPE.NETWORK_CONTINUE_OFFLINE_MODE, null);
				break;
			default:
				Debug.LogError("Khong biet command: " + requestData.m_NetworkSeriesState);
				break;
			}
		
			break;
		}
	}
	
	private void f_Private_Process_SaveDataToServer( cRequestDataBase requestData, RESPONSE_TYPE responseType, object result )
	{
		// Profile-save outcome. Success ends the series, goes online and reports SUCCESS to the
		// save request. With no connection while already offline, the save continues offline;
		// while online it shows the fail dialog and keeps the request for f_Public_TryAgain or
		// f_Public_GoOffline. Token errors trigger a re-login and resend, and other failures go
		// offline.
		switch (responseType)
		{
		case RESPONSE_TYPE.SUCCESS:
			m_SeriesState = NETWORK_SERIES_STATE.NONE;
			m_IsOfflineMode = false;
            f_Private_CallbackToLastRequest( RESPONSE_TYPE.SUCCESS, null );
			break;
			
		case RESPONSE_TYPE.NETWORK_GO_OFFLINE_MODE:
			m_SeriesState = NETWORK_SERIES_STATE.NONE;
			f_Private_CallbackToLastRequest( RESPONSE_TYPE.NETWORK_CONTINUE_OFFLINE_MODE, null );
			break;
		case RESPONSE_TYPE.NETWORK_NO_CONNECTION:
			m_SeriesState = NETWORK_SERIES_STATE.NONE;
			if( m_IsOfflineMode )
			{
				f_Private_CallbackToLastRequest( RESPONSE_TYPE.NETWORK_CONTINUE_OFFLINE_MODE, null );
			}
			else
			{
				cDialogController.Instance.f_CloseCurrentDialog();
				cDialogController.Instance.f_ShowDialog( DIALOG_TYPE.CONNECTING_TO_SERVER_FAIL );
			}
			break;
		case RESPONSE_TYPE.NETWORK_NO_TOKEN:
		case RESPONSE_TYPE.TOKEN_INVALID:
 			f_Private_Relogin();
			break;
		default:
			Debug.LogError ("Can't save data to Server!" + (string)result);
			m_SeriesState = NETWORK_SERIES_STATE.NONE;
			f_Public_SetOfflineMode( true );
			f_Private_CallbackToLastRequest( RESPONSE_TYPE.NETWORK_CONTINUE_OFFLINE_MODE, null );
			break;
		}
	}
	
	private void f_Private_NoConnection(cRequestDataBase requestData)
	{
		// Shared no-connection handling. Unless local data is LOCAL, the dialog is closed and the
		// newest request is told to continue offline. With LOCAL data, a Facebook login shows the
		// fail dialog and keeps its request for a retry. A re-login pops itself before the
		// original request continues offline, and anything else continues offline directly.
		if ( cDataManager.Instance._extendDataType != DATA_EXTEND_TYPE.LOCAL )
		{
			cDialogController.Instance.f_CloseCurrentDialog();
			f_Public_SetOfflineMode( true );
			f_Private_CallbackToLastRequest( RESPONSE_TYPE.NETWORK_CONTINUE_OFFLINE_MODE, null );
		}
		else
		{
			switch( requestData.m_NetworkSeriesState )
			{
			case NETWORK_SERIES_STATE.LOGIN_SERVER_BY_FACEBOOK_ACCOUNT:
				cDialogController.Instance.f_CloseCurrentDialog();
				cDialogController.Instance.f_ShowDialog( DIALOG_TYPE.CONNECTING_TO_SERVER_FAIL );
				break;
			case NETWORK_SERIES_STATE.RE_LOGIN_SERVER_BY_FACEBOOK_ACCOUNT:
				f_Private_RemoveLastRequestDataBaseList();
				f_Private_CallbackToLastRequest( RESPONSE_TYPE.NETWORK_CONTINUE_OFFLINE_MODE, null );
				break;
			default:
				f_Private_CallbackToLastRequest( RESPONSE_TYPE.NETWORK_CONTINUE_OFFLINE_MODE, null );
				break;
			}
		}
	}
	
	private void f_Private_Relogin()
	{
		// Token errors always recover through a Facebook re-login.
		f_Series_ReLoginServerByFacebookAccount();
	}

	private void f_Private_RemoveLastRequestDataBaseList()
	{
		// Pops the newest request. count is read before removal, so the series is reset only when
		// the list was already empty. With one request, it is removed and m_SeriesState stays;
		// with none, the state returns to NONE.
		int count = m_RequestDataBaseList.Count;
		if( count > 0 )
		{
			m_RequestDataBaseList.RemoveAt( count - 1 );
		}
		if( count == 0 )
		{
			m_SeriesState = NETWORK_SERIES_STATE.NONE;
		}
	}
	
	private void f_Private_RemoveRequestDataBase( int requestID )
	{
		// Removes the first request whose ID matches. An unknown ID, such as one already popped,
		// leaves the list unchanged.
		for( int i = 0; i < m_RequestDataBaseList.Count; ++ i )
		{
			if( m_RequestDataBaseList[i].m_RequestID == requestID )
			{
				m_RequestDataBaseList.RemoveAt( i );
				break;
			}
		}
	}
	
    private cRequestDataBase f_Private_GetLastRequestDataBaseList()
    {
        // Returns the newest pending request, or null when none is pending.
        int count = m_RequestDataBaseList.Count;
        
        if (count > 0)
        {
            return m_RequestDataBaseList[count - 1];
        }
        
        return null;
    }

	private void f_Private_CallbackToLastRequest( RESPONSE_TYPE responseType, object result )
	{
		// Pops before invoking, so the callback sees a list without its own request and may push
		// new ones. With an empty list nothing is invoked, and the pop resets the series to NONE.
		cRequestDataBase LastRequestData = f_Private_GetLastRequestDataBaseList();
		
		f_Private_RemoveLastRequestDataBaseList();		
		if( LastRequestData != null )
		{
			LastRequestData.m_CallbackFunc_ProcessFunction( LastRequestData, responseType, result );
		}
	}
}
