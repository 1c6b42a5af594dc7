// Stand-in for the Facebook SDK for Unity (FB, FBResult and its delegates): a sign-in service with no network.
// Init calls back at once; Login signs in the local user set by the start (LocalUserId, LocalUserName,
// LocalAccessToken) and, with no local user set, answers as a cancelled login; AppRequest and API answer as
// the SDK would, from the session, without contacting anyone.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);
public delegate void FacebookDelegate(FBResult result);

// The kind of an app request (the SDK's parameter type); the game passes none.
public sealed class OGActionType
{
}

public class FBResult
{
    public FBResult(string text, string error = null)
    {
        Text = text;
        Error = error;
    }

    public string Error { get; private set; }
    public string Text { get; private set; }
}

public static class FB
{
    // Settings of the start: the local user that Login signs in. With no LocalUserId the login is refused.
    public static string LocalUserId;
    public static string LocalUserName;
    public static string LocalAccessToken;

    static long s_LastId;

    public static bool IsInitialized { get; private set; }
    public static bool IsLoggedIn { get; private set; }
    public static string UserId { get; private set; } = string.Empty;
    public static string AccessToken { get; private set; } = string.Empty;

    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        IsInitialized = true;
        Debug.Log("FB.Init");
        if (onInitComplete != null)
            onInitComplete();
    }

    public static void Login(string scope = "", FacebookDelegate callback = null)
    {
        FBResult result;
        if (!IsInitialized)
        {
            result = new FBResult(null, "FB.Login called before FB.Init");
        }
        else if (string.IsNullOrEmpty(LocalUserId))
        {
            IsLoggedIn = false;
            UserId = string.Empty;
            AccessToken = string.Empty;
            result = new FBResult(Write(new Dictionary<string, object> { { "is_logged_in", false }, { "cancelled", true } }));
        }
        else
        {
            IsLoggedIn = true;
            UserId = LocalUserId;
            AccessToken = LocalAccessToken ?? string.Empty;
            result = new FBResult(Write(new Dictionary<string, object> {
                { "is_logged_in", true }, { "user_id", UserId }, { "access_token", AccessToken } }));
        }
        Debug.Log("FB.Login (" + scope + ")" + (IsLoggedIn ? " as " + LocalUserName : "") + ": " + (result.Error ?? result.Text));
        if (callback != null)
            callback(result);
    }

    // With no recipients given and no dialog to pick friends in, the request goes to nobody.
    public static void AppRequest(string message, OGActionType actionType, string objectId, string[] to,
                                  string data = "", string title = "", FacebookDelegate callback = null)
    {
        FBResult result;
        if (!IsLoggedIn)
        {
            result = new FBResult(Write(new Dictionary<string, object> { { "cancelled", true } }));
        }
        else
        {
            result = new FBResult(Write(new Dictionary<string, object> {
                { "request", NextId() }, { "to", to ?? new string[0] } }));
        }
        Debug.Log("FB.AppRequest \"" + title + "\": " + result.Text);
        if (callback != null)
            callback(result);
    }

    // Answers a post to the user's edges (such as "me/photos") with the new object's id, as the Graph API does.
    public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback = null, WWWForm formData = null)
    {
        FBResult result;
        if (!IsLoggedIn)
        {
            result = new FBResult(null, "An active access token must be used to query information about the current user.");
        }
        else if (method == Facebook.HttpMethod.POST && query.StartsWith("me/"))
        {
            string id = NextId();
            result = new FBResult(Write(new Dictionary<string, object> { { "id", id }, { "post_id", UserId + "_" + id } }));
        }
        else
        {
            result = new FBResult(null, "Unsupported request: " + method + " " + query);
        }
        Debug.Log("FB.API " + method + " " + query + ": " + (result.Error ?? result.Text));
        if (callback != null)
            callback(result);
    }

    // Forgets the session (as a new start does).
    public static void Reset()
    {
        IsInitialized = false;
        IsLoggedIn = false;
        UserId = string.Empty;
        AccessToken = string.Empty;
    }

    static string NextId()
    {
        s_LastId++;
        return (1000000000L + s_LastId).ToString();
    }

    static string Write(Dictionary<string, object> values)
    {
        return JsonSerializer.Serialize(values);
    }
}
