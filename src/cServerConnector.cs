/*
 * Sends game requests to an HTTP server and hands the parsed replies back through each request's
 * callback. f_Initiation loads the domain and HTTPS flag. After that, f_AddRequest maps each
 * request type to a path and method and dispatches it: login and friend matching go out as a
 * single "?request=" URL, and the others go through f_HTTP_Request as a GET query or a POST form.
 * A coroutine waits for the reply, splits a three-digit status code off the body and calls the
 * request's callback. The body of a login reply is kept in m_AccessToken and added to later
 * requests that need a token.
 */
using UnityEngine;
using System;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class cServerConnector : MonoBehaviour
{
    private string m_ServerDomain;
    private bool m_IsHTTPS;
    /// <summary>
    /// Default port used in every URL built by f_GetHttpAddress unless changed through HTTPPort.
    /// </summary>
    private int m_HTTPPort = 1099;
    /// <summary>
    /// Empty until a login reply arrives; while it is empty, f_HTTP_Request refuses requests that
    /// need a token.
    /// </summary>
    private string m_AccessToken = string.Empty;
    private string m_AnonymousToken = string.Empty;
    private string m_GameName = "Zenym_Puzzle";
    private int m_TCPTimeout = 5000;
    private CallBackFunc_DoneWithCommand m_CallbackFunc_WithCommand;
    private static cServerConnector instance = null;
    /// <summary>
    /// Returns the single connector. It first looks for one already in the scene and, failing that,
    /// creates a new GameObject carrying one, so callers never get null.
    /// </summary>
    public static cServerConnector Instance
	{
		get
		{
			if (instance == null)
				instance = (cServerConnector)FindObjectOfType(typeof(cServerConnector));
			if(null == instance)
			{
				instance = new GameObject("cServerConnector").AddComponent<cServerConnector>();
			}
			return instance;
		}
	}

    public string ServerAddress
    {
        get { return m_ServerDomain; }
    }

    public int HTTPPort 
    {
        get { return m_HTTPPort; }
        set { m_HTTPPort = value; }
    }

    public string AccessToken
    {
        get { return m_AccessToken; }
    }

    public bool isHTTPS
    {
        get { return m_IsHTTPS; }
        set { m_IsHTTPS = value; }
    }

    public string _gameName
    {
        get { return m_GameName; }
        set { m_GameName = value; }
    }

    public int TCPTimeout
    {
        get { return m_TCPTimeout; }
        set { m_TCPTimeout = value; }
    }

    public string AnonymousToken
    {
        get 
        {
            // Computed on first read as the Base64 of the UTF-8 bytes of the device identifier. An
            // empty value, including one set through f_SetUDID, is computed again on the next
            // read.
            if (m_AnonymousToken.Length == 0) {
                string str = SystemInfo.deviceUniqueIdentifier;
			    byte[] b_encode = System.Text.Encoding.UTF8.GetBytes(str);
                m_AnonymousToken = System.Convert.ToBase64String(b_encode);
            }
            return m_AnonymousToken; 
        }
    }

    /// <summary>
    /// Must run before any request, because f_GetHttpAddress builds every URL from the domain and
    /// HTTPS flag read here from cGlobalSettings. The anonymous token is filled the same way as in
    /// AnonymousToken.
    /// </summary>
    public void f_Initiation()
    {
        if (m_AnonymousToken.Length == 0)
        {
            string str = SystemInfo.deviceUniqueIdentifier;
            byte[] b_encode = System.Text.Encoding.UTF8.GetBytes(str);
            m_AnonymousToken = System.Convert.ToBase64String(b_encode);
        }

        m_ServerDomain = cGlobalSettings.Instance.m_ServerDomain;
        m_IsHTTPS = cGlobalSettings.Instance.m_HTTPS;
    }
    /// <summary>
    /// Replaces the anonymous token with the given value as is, without the Base64 step used when
    /// it is computed.
    /// </summary>
    public void f_SetUDID( string UDID )
    {
        m_AnonymousToken = UDID;
    }

    /// <summary>
    /// Sets the server path on the request, and the method for a few types, then sends it. Login
    /// and friend matching use their own URL builders; the rest go through f_HTTP_Request, where a
    /// second argument of false lets the request go out without an access token. Types not listed
    /// match no case, so they are neither sent nor answered.
    /// </summary>
    public void f_AddRequest(REQUEST_TYPE type, cRequestDataBase data)
    {
        switch (type)
        {
            case REQUEST_TYPE.HTTP_LOGIN_WITH_ANONYMOUS_ACCOUNT:
			case REQUEST_TYPE.HTTP_LOGIN_WITH_FACEBOOK_ACCESS_TOKEN:
                {
                    data.m_HTTP_Path = "/login";
                    f_Login((cRequestDataLogin)data);
                    break;
                }
            case REQUEST_TYPE.HTTP_MATCH_FRIEND:
                {
                    // Friend matching goes to the same "/login" path as login; only the prefix of
                    // its request string differs.
                    data.m_HTTP_Path = "/login";
                    f_MatchFriend((cRequestDataMatchFriend)data);
                    break;
                }
            case REQUEST_TYPE.HTTP_QueryFriend:
                {
                    data.m_HTTP_Path = "/friends";
                    f_HTTP_Request(data);
                    break;
                }
			case REQUEST_TYPE.HTTP_GET_PROFILE:
				{
					data.m_HTTP_Path = "/profile";
					f_HTTP_Request(data);
					break;
				}
            case REQUEST_TYPE.HTTP_SET_PROFILE:
                {
                    data.m_HTTP_Path = "/set_profile";
                    f_HTTP_Request(data);
                    break;
                }
			case REQUEST_TYPE.HTTP_GET_MESSAGE:
				{
                    data.m_HTTP_Path = "/getmessage";
					f_HTTP_Request(data);
					break;
				}
			case REQUEST_TYPE.HTTP_GET_MESSAGE_FROM_USER:
				{
                    data.m_HTTP_Path = "/get_message_from_user";
					f_HTTP_Request(data);
					break;
				}
			case REQUEST_TYPE.HTTP_GetMessageAttachment:
				{
                    data.m_HTTP_Path = "/getattachment";
					f_HTTP_Request(data);
					break;
				}
			case REQUEST_TYPE.HTTP_SEND_MESSAGE:
				{
                    data.m_HTTP_Path = "/sendmessage";
                    // Only this type and VALIDATE_GIFTCODE set the method here. The others keep
                    // whatever method is already on the request object, and that method decides
                    // GET or POST in f_HTTP_Request.
                    data.m_HTTP_Method = "post";
					f_HTTP_Request(data);
					break;
				}
			case REQUEST_TYPE.HTTP_DELETE_MESSAGE:
				{
                    data.m_HTTP_Path = "/deletemessage";
					f_HTTP_Request(data);
					break;
				}
			case REQUEST_TYPE.HTTP_DELETE_MULTI_MESSAGE:
				{
                    data.m_HTTP_Path = "/deletemultimessage";
					f_HTTP_Request(data);
					break;
				}
			case REQUEST_TYPE.HTTP_POST_SCORE:
				{
                    data.m_HTTP_Path = "/post_score";
					f_HTTP_Request(data);
					break;
				}
			case REQUEST_TYPE.HTTP_GET_LEADER_BOARD:
				{
                    data.m_HTTP_Path = "/get_leaderboard";
					f_HTTP_Request(data);
					break;
				}
			case REQUEST_TYPE.HTTP_GET_TIME:
				{
                    data.m_HTTP_Path = "/get_time";
					f_HTTP_Request(data, false);
					break;
				}
			case REQUEST_TYPE.HTTP_SetDisplayName:
				{
                    data.m_HTTP_Path = "/update_displayname";
					f_HTTP_Request(data);
					break;
				}
			case REQUEST_TYPE.HTTP_SetMessageStatus:
				{
                    data.m_HTTP_Path = "/set_message_status";
					f_HTTP_Request(data);
					break;
				}
			case REQUEST_TYPE.HTTP_MATCH_MATCHING:
				{
                    data.m_HTTP_Path = "/matching";
					f_HTTP_Request(data);
					break;
				}
			case REQUEST_TYPE.HTTP_GetBatchProfiles:
				{
                    data.m_HTTP_Path = "/profiles";
					f_HTTP_Request(data);
					break;
				}
            case REQUEST_TYPE.HTTP_SetOnlinePushEndPoint:
                {
                    data.m_HTTP_Path = "/set_endpoint";
                    f_HTTP_Request(data);
                    break;
                }
            case REQUEST_TYPE.HTTP_SendOnlinePush:
                {
                    data.m_HTTP_Path = "/send_onlinepush";
                    f_HTTP_Request(data);
                    break;
                }
            case REQUEST_TYPE.HTTP_Logout:
                {
                    data.m_HTTP_Path = "/logout";
                    f_HTTP_Request(data);
                    break;
                }
            case REQUEST_TYPE.HTTP_GetConfig:
                {
                    data.m_HTTP_Path = "/get_config";
                    f_HTTP_Request(data);
                    break;
                }
            case REQUEST_TYPE.HTTP_GET_NORMAL_MAP_SETTING_WITH_LEVELID:
                {
                    data.m_HTTP_Path = "/get_normal_map_setting_with_levelid";
                    f_HTTP_Request(data);
                    break;
                }
            case REQUEST_TYPE.HTTP_GET_ELEMENT_MAP_SETTING:
                {
                    data.m_HTTP_Path = "/get_element_map_setting";
                    f_HTTP_Request(data, false);
                    break;
                }
            case REQUEST_TYPE.HTTP_GET_HELPER_LIST:
                {
                    data.m_HTTP_Path = "/get_helper";
                    f_HTTP_Request(data);
                    break;
                }
            case REQUEST_TYPE.HTTP_GET_STRANGE_HELPER_LIST:
                {
                    data.m_HTTP_Path = "/get_strange_helper";
                    f_HTTP_Request(data, false);
                    break;
                }
            case REQUEST_TYPE.HTTP_VALIDATE_GIFTCODE:
                {
                    data.m_HTTP_Path = "/validate_giftcode";
                    data.m_HTTP_Method = "post";
                    f_HTTP_Request(data, false);
                    break;
                }
             case REQUEST_TYPE.HTTP_CHECKING_BAN:
                 {
                     data.m_HTTP_Path = "/checking_ban";
                     f_HTTP_Request(data, true);
                     break;
                 }
        }
    }

    public string f_URLEncode(string data)
    {
        data = WWW.EscapeURL(data);
        data = data.Replace("+", "%20");
        return data;
    }
    
    private void f_Login(cRequestDataLogin requestData)
    {
         try
        {
            cLog.Instance.f_Debug("login to server " + m_ServerDomain + ":" + m_HTTPPort.ToString());         
            StringBuilder b_Request = new StringBuilder(1024);
            b_Request.Append(f_GetHttpAddress());
            b_Request.Append(requestData.m_HTTP_Path);   
            b_Request.Append("?request=");
            b_Request.Append(requestData.f_GetRequestString());
            string b_Temp = b_Request.ToString();
            // The logged line leaves out the query, so the credential string does not reach the
            // debug log.
            cLog.Instance.f_Debug("HTTP request = " + f_GetHttpAddress() + requestData.m_HTTP_Path);
            // Creating the WWW starts the download; the coroutine only waits for it to finish.
            WWW www = new WWW(b_Temp);
            StartCoroutine(f_WaitForRequest(www, requestData));
         }
        catch (Exception error)
        {
            if (requestData != null)
            {
                // Any exception while building or starting the request is reported as
                // FAILED_LOGIN_TO_FACEBOOK, anonymous logins included.
                requestData.m_CallbackFunc_NetworkControl(requestData, RESPONSE_TYPE.FAILED_LOGIN_TO_FACEBOOK, "Can not login to server, error " + error.ToString());
            }
        }
    }

    /// <summary>
    /// Uses the same URL form as f_Login. The reply leaves m_AccessToken unchanged because the
    /// request type is not a login type.
    /// </summary>
    private void f_MatchFriend(cRequestDataMatchFriend requestData)
    {
        try
        {
            StringBuilder b_Request = new StringBuilder(1024);
            b_Request.Append(f_GetHttpAddress());
            b_Request.Append(requestData.m_HTTP_Path);
            b_Request.Append("?request=");
            b_Request.Append(requestData.f_GetRequestString());
            string b_Temp = b_Request.ToString();
            cLog.Instance.f_Debug("HTTP request = " + f_GetHttpAddress() + requestData.m_HTTP_Path);
            WWW www = new WWW(b_Temp);
            StartCoroutine(f_WaitForRequest(www, requestData));
        }
        catch (Exception error)
        {
            if (requestData != null)
            {
                // Failures are reported with the same FAILED_LOGIN_TO_FACEBOOK type that login
                // uses.
                requestData.m_CallbackFunc_NetworkControl(requestData, RESPONSE_TYPE.FAILED_LOGIN_TO_FACEBOOK, "Can not match friend, error " + error.ToString());
            }
        }
    }

    private string f_GetHttpAddress()
    {
        StringBuilder b_Request = new StringBuilder();
        if (m_IsHTTPS)
            b_Request.Append("https://");
        else
            b_Request.Append("http://");
        b_Request.Append(m_ServerDomain);
        b_Request.Append(":");
        b_Request.Append(m_HTTPPort.ToString());
        return b_Request.ToString();
    }
	
    private void f_HTTP_Request(cRequestDataBase requestData, bool isNeedAccessToken = true)
    {
        // When a token is needed but none has been received yet, the callback runs at once with
        // NETWORK_NO_TOKEN and nothing is sent.
        if (m_AccessToken == string.Empty && isNeedAccessToken == true)
        {
            cLog.Instance.f_Debug("access token is null when trying to request " + requestData.m_HTTP_Path + " - " + requestData.m_HTTP_Data + " - " + requestData.m_CallbackFunc_NetworkControl);

            requestData.m_CallbackFunc_NetworkControl(requestData, RESPONSE_TYPE.NETWORK_NO_TOKEN, "Token is Null");
            return;
        }
        string b_Request = string.Empty;
		// The comparison is case-sensitive, so only methods starting with lowercase "get" go out
		// as GET; anything else, "post" included, is sent as a form POST. m_HTTP_Method must be
		// non-null, since StartsWith is called on it.
		if (requestData.m_HTTP_Method.StartsWith("get"))
        {
			if (requestData.m_HTTP_Data != null)
            {
				// Each parameter is appended as "&key=value" without URL encoding, which works
				// because the query always opens with "?token=" or "?dummy=0". Example: token abc
				// and data {level: 3} give /profile?token=abc&level=3.
				foreach (string key in requestData.m_HTTP_Data.Keys)
                {
                    string param = "&" + key + "=" + requestData.m_HTTP_Data[key];
					b_Request += param;
				}
            }
            StringBuilder c_Request = new StringBuilder(1024);
            c_Request.Append(f_GetHttpAddress());
            c_Request.Append(requestData.m_HTTP_Path);
            if (isNeedAccessToken)
            {
                c_Request.Append("?token=");
                c_Request.Append(m_AccessToken);
            }
            else
            {
                // The placeholder parameter opens the query so that the "&" parameters after it
                // still form a valid query string.
                c_Request.Append("?dummy=0");
            }
            c_Request.Append(b_Request);
            string url = c_Request.ToString();
            cLog.Instance.f_Debug("HTTP request = " + f_GetHttpAddress() + requestData.m_HTTP_Path);
            WWW www = new WWW(url);
			StartCoroutine(f_WaitForRequest(www, requestData));
        }
        else
        {
            // The form is created even when there are no fields, so f_WaitForRequestV2 always
            // receives a form and sends a POST. The token stays in the URL, not in the form.
            WWWForm post = new WWWForm();
            if (requestData.m_HTTP_Data != null)
            {
                foreach (string key in requestData.m_HTTP_Data.Keys)
                {
					post.AddField(key, requestData.m_HTTP_Data[key]);
                }
            }
            StringBuilder c_Request = new StringBuilder(1024);
            c_Request.Append(f_GetHttpAddress());
            c_Request.Append(requestData.m_HTTP_Path);
            if (isNeedAccessToken)
            {
                c_Request.Append("?token=");
                c_Request.Append(m_AccessToken);
            }
            else
            {
                c_Request.Append("?dummy=0");
            }
            string url = c_Request.ToString();
            cLog.Instance.f_Debug("HTTP request = " + f_GetHttpAddress() + requestData.m_HTTP_Path);
			StartCoroutine(f_WaitForRequestV2(url, requestData, post));
        }
    }

    private IEnumerator f_WaitForRequest(WWW www, cRequestDataBase requestData)
    {
        yield return www;
        
        // check for errors
        bool isDone = false;
        bool isCanNotLoginToServer = false;
        RESPONSE_TYPE responseType = RESPONSE_TYPE.NONE;
        string content = string.Empty;
        try
        {
            // A transport error, or a request without a callback, goes to the else branch; with no
            // callback, nothing is reported.
            if ((www.error == null) && (requestData.m_CallbackFunc_NetworkControl != null))
            {
                if (requestData.m_CustomData != null)
                {
                    Dictionary<string, object> customData = new Dictionary<string, object>
                    {
                        { "response", www.text },
                        { "custom_data", requestData.m_CustomData },
                    };
                    // isDone stays false on this path, so the final callback below does not run a
                    // second time.
                    requestData.m_CallbackFunc_NetworkControl(requestData, RESPONSE_TYPE.SUCCESS, customData);
                }
                else
                {
                    content = www.text;
                    // Login replies are kept out of the log because their body is the access
                    // token.
                    if (requestData.m_RequestType != REQUEST_TYPE.HTTP_LOGIN_WITH_ANONYMOUS_ACCOUNT && requestData.m_RequestType != REQUEST_TYPE.HTTP_LOGIN_WITH_FACEBOOK_ACCESS_TOKEN)
                        cLog.Instance.f_Debug("return = " + www.text);
                    // Only the codes listed below are mapped, and the enum value is the code's
                    // integer, e.g. "014" becomes (RESPONSE_TYPE)14. Any other prefix gives
                    // UNKNOWN, and the whole text is passed on as the body.
                    if (content.Length >= 3)
                    {
                        string code = content.Substring(0, 3);
                        switch (code)
                        {
                            case "001":
                            case "002":
                            case "003":
                            case "004":
                            case "005":
                            case "006":
                            case "007":
                            case "008":
                            case "009":
                            case "010":
                            case "011":
                            case "012":
                            case "013":
                            case "014":
                            case "015":
                            case "100":
                            case "101":
                            case "102":
                            case "200":
                            case "201":
                            case "202":
                            case "300":
                            case "400":
                            case "401":
                             case "402":
                                {
                                    responseType = (RESPONSE_TYPE)int.Parse(code);
                                    break;
                                }
                            default:
                                {
                                    responseType = RESPONSE_TYPE.UNKNOWN;
                                    break;
                                }
                        }
                        if (responseType != RESPONSE_TYPE.UNKNOWN)
                        {
                            // Drops the code and one separator character. Example: "200:abc"
                            // becomes "abc"; a three-character reply with a known code leaves an
                            // empty body.
                            content = content.Length > 3 ? content.Substring(4) : string.Empty;
                        }
                    }
                    else
                    {
                        responseType = RESPONSE_TYPE.UNKNOWN;
                    }

                    if (requestData.m_RequestType == REQUEST_TYPE.HTTP_LOGIN_WITH_ANONYMOUS_ACCOUNT || requestData.m_RequestType == REQUEST_TYPE.HTTP_LOGIN_WITH_FACEBOOK_ACCESS_TOKEN)
                    {
                        // The body becomes the access token whatever code the reply carried, so a
                        // login error reply also replaces m_AccessToken.
                        m_AccessToken = content;
                    }
                    isDone = true;
                }
            }
            else
            {
                if (requestData.m_CallbackFunc_NetworkControl != null)
                {
                    // Set before the call so that, if the callback throws, the catch below does
                    // not report a second failure.
                    isCanNotLoginToServer = true;
                    requestData.m_CallbackFunc_NetworkControl(requestData, RESPONSE_TYPE.NETWORK_NO_CONNECTION, www.url);
                }
            }
        }
        catch (Exception error)
        {
            // Exceptions thrown by the success callback above are also caught here and reported
            // through the same callback as UNKNOWN.
            cLog.Instance.f_Debug("WaitForRequest error : " + error.ToString());
            if (requestData != null)
            {
                if (!isCanNotLoginToServer)
                    requestData.m_CallbackFunc_NetworkControl(requestData, RESPONSE_TYPE.UNKNOWN, "Can not connect to server, error " + error.ToString());
            }
        }

        // This callback sits outside the try block, so an exception it throws is not caught here.
        if (isDone)
        {
            requestData.m_CallbackFunc_NetworkControl(requestData, responseType, content);
        }
    }

	/// <summary>
	/// Counterpart of f_WaitForRequest for the HTTP.Request client that carries POST requests. It
	/// polls isDone once per frame and reports a null response as NETWORK_NO_CONNECTION. Otherwise
	/// it parses the code the same way as f_WaitForRequest, but ignores m_CustomData.
	/// </summary>
	private IEnumerator f_WaitForRequestV2(string url, cRequestDataBase requestData, WWWForm form = null)
	{
		HTTP.Request someRequest;
		// A null form selects GET; f_HTTP_Request always passes a form, so its requests arrive
		// here as POST.
		if (form == null) 
		{
			someRequest = new HTTP.Request ("get", url);
		} 
		else 
		{
			someRequest = new HTTP.Request ("post", url, form);
		}
		someRequest.Send ();
		while (someRequest.isDone == false) {
			yield return null;
		}

		if (someRequest.response == null) 
		{
			if (requestData != null) 
			{
				requestData.m_CallbackFunc_NetworkControl (requestData, RESPONSE_TYPE.NETWORK_NO_CONNECTION, "Can not connect to server, network error");
			}
		} 
		else 
		{
			RESPONSE_TYPE responseType = RESPONSE_TYPE.NONE;            
			string content = string.Empty;

			content = someRequest.response.Text;
			if (requestData.m_RequestType != REQUEST_TYPE.HTTP_LOGIN_WITH_ANONYMOUS_ACCOUNT && requestData.m_RequestType != REQUEST_TYPE.HTTP_LOGIN_WITH_FACEBOOK_ACCESS_TOKEN)
				cLog.Instance.f_Debug ("return = " + content);
			if (content.Length >= 3) {
				string code = content.Substring (0, 3);
				switch (code) {
				case "001":
				case "002":
				case "003":
				case "004":
				case "005":
				case "006":
				case "007":
				case "008":
				case "009":
				case "010":
				case "011":
				case "012":
				case "013":
				case "014":
				case "015":
				case "100":
				case "101":
				case "102":
				case "200":
				case "201":
				case "202":
				case "300":
				case "400":
					case "401":
					case "402":
					{
						responseType = (RESPONSE_TYPE)int.Parse (code);
						break;
					}
				default:
					{
						responseType = RESPONSE_TYPE.UNKNOWN;
						break;
					}
				}
				if (responseType != RESPONSE_TYPE.UNKNOWN) {
					// Drops the code and one separator character; a three-character reply with a
					// known code leaves an empty body.
					content = content.Length > 3 ? content.Substring (4) : string.Empty;
				}
			} else {
				responseType = RESPONSE_TYPE.UNKNOWN;
			}

			// As in f_WaitForRequest, the body of a login reply replaces the access token
			// regardless of its code.
			if (requestData.m_RequestType == REQUEST_TYPE.HTTP_LOGIN_WITH_ANONYMOUS_ACCOUNT || requestData.m_RequestType == REQUEST_TYPE.HTTP_LOGIN_WITH_FACEBOOK_ACCESS_TOKEN) {
				m_AccessToken = content;
			}


			requestData.m_CallbackFunc_NetworkControl (requestData, responseType, content);
		}
	}
}
