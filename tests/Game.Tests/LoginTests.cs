using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using UnityEngine;
using Xunit;

// Facebook login from the splash (job 3) and the local-vs-cloud conflict it can meet (job 4).
public class LoginTests
{
    [Fact]
    public void AFacebookLoginReachesTheWorldMapSignedInAndTheNextStartLogsInByPlayNow()
    {
        SceneOptions device = new SceneOptions { FacebookUser = "100:Ann" };
        GameScene.BootToSplash(device);
        string friend = OneServer.Login("200");   // a friend on level 3 of the world map's leaderboard
        Assert.StartsWith("200:", OneServer.Call("/post_score?token=" + friend + "&lb_name=WorldMapLeaderBoard&lb_score=3"));
        OneServer.LoginFromSplash();
        Assert.True(FB.IsLoggedIn);
        Assert.True(cNetworkController.Instance.f_Public_IsLogIn());
        Assert.False(cNetworkController.Instance._IsOfflineMode);
        // the server knows the user with the token the game sent
        Assert.StartsWith("200:", OneServer.Call("/login?request=FB_MATCH_FRIEND:100:token-100:udid"));
        // the friend's picture, fetched and cached, stands at level 3 of the map
        Assert.NotNull(Engine.Find("chip_03/gui_avatar_player(Clone)/player_avatar"));
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "200.png")), "the avatar was not cached");

        // the login is saved: the next start hides the Facebook button and Play now logs in with Facebook
        GameScene.BootToSplash(device, sameServer: true);
        Assert.Null(Engine.Find("gui_splash(Clone)/btn1_login_facebook"));
        GameScene.Tap("gui_splash(Clone)/btn1_playnow");
        Assert.True(Engine.FramesUntil(() => cMain.Instance.f_GetGameState() == GAME_STATE.WORLDMAP, 300), "no world map");
        Assert.True(cNetworkController.Instance.f_Public_IsLogIn());
    }

    [Fact]
    public void AFacebookLoginWithNoLocalUserIsRefused()
    {
        GameScene.BootToSplash();   // no Facebook user set

        Assert.True(Engine.Tap("btn1_login_facebook"));
        Engine.Frames(MainScene.ClickFrames);
        Assert.NotNull(Engine.Find("dialog_fb_login_fail(Clone)"));
        Assert.False(FB.IsLoggedIn);
        Assert.False(cNetworkController.Instance.f_Public_IsLogIn());
        Assert.False(cDataManager.Instance._alreadyLoginFB);
        Assert.Equal(GAME_STATE.SPLASHSCREEN, cMain.Instance.f_GetGameState());

        // a player whose data is Facebook-backed still tries the server; refused, it plays offline, not logged in
        cDialogController.Instance.f_CloseCurrentDialog();
        cDataManager.Instance.f_Public_SetExtendLocalDataType(DATA_EXTEND_TYPE.FACEBOOK);
        Assert.True(Engine.Tap("btn1_login_facebook"));
        Assert.True(Engine.FramesUntil(() => cMain.Instance.f_GetGameState() == GAME_STATE.WORLDMAP, 300), "no world map");
        Assert.True(cNetworkController.Instance._IsOfflineMode);
        Assert.False(cNetworkController.Instance.f_Public_IsLogIn());
        Assert.False(FB.IsLoggedIn);
    }

    [Fact]
    public void AGuestLoggingInWithFacebookChoosesTheCloudSaveOrKeepsTheLocalOne()
    {
        // yes: the cloud save (1234 coins) replaces the guest's
        SceneOptions device = new SceneOptions { FacebookUser = "100:Ann" };
        GameScene.BootToSplash(device);
        OneServer.SetCloud("100", 1234, 0);
        Assert.Equal("0", GuestThenConflict(device));
        GameScene.Tap("btn1_yes_sync");
        OneServer.WaitForWorldMap();
        Assert.Equal("1234", GameScene.Text("btn1_coin_bar/txt_coin_value"));
        Assert.Equal(DATA_EXTEND_TYPE.FACEBOOK, cDataManager.Instance._extendDataType);

        // no: another guest keeps its own save, now Facebook-backed
        device = new SceneOptions { FacebookUser = "100:Ann" };
        GameScene.BootToSplash(device, sameServer: true);
        Assert.Equal("0", GuestThenConflict(device));
        GameScene.Tap("btn1_no_sync");
        OneServer.WaitForWorldMap();
        Assert.Equal("0", GameScene.Text("btn1_coin_bar/txt_coin_value"));
        Assert.Equal(DATA_EXTEND_TYPE.FACEBOOK, cDataManager.Instance._extendDataType);
        Assert.True(cNetworkController.Instance.f_Public_IsLogIn());
    }

    // Plays as a guest, quits, starts again and logs in with Facebook until the conflict dialog; returns the guest's coins.
    static string GuestThenConflict(SceneOptions device)
    {
        GameScene.Tap("gui_splash(Clone)/btn1_playnow");
        OneServer.WaitForWorldMap();
        string coins = GameScene.Text("btn1_coin_bar/txt_coin_value");
        Engine.Quit();
        GameScene.BootToSplash(device, sameServer: true);
        GameScene.Tap("gui_splash(Clone)/btn1_login_facebook");
        Assert.True(Engine.FramesUntil(() => Engine.Find("dialog_conflict_data(Clone)") != null, 100), "no conflict dialog");
        return coins;
    }
}

// Starts that share the game server stand-in the first GameScene.Boot of a test started, and calls on that server
// as another device of the same users makes them.
static class OneServer
{
    static readonly HttpClient s_Http = new HttpClient();

    public static void LoginFromSplash()
    {
        GameScene.Tap("gui_splash(Clone)/btn1_login_facebook");
        WaitForWorldMap();
    }

    // Until the world map has loaded and the login series has ended (its last step refreshes the map).
    public static void WaitForWorldMap()
    {
        Assert.True(Engine.FramesUntil(() => cMain.Instance.f_GetGameState() == GAME_STATE.WORLDMAP
            && Engine.Find("btn1_coin_bar/txt_coin_value") != null && Engine.Find("gui_loading(Clone)") == null && cDialogController.Instance.f_Public_GetCurrentDialogType() == DIALOG_TYPE.NONE, 400), "no world map");
        Engine.Frames(5);
    }

    // A request to the game server; its reply as sent.
    public static string Call(string pathAndQuery)
    {
        return s_Http.GetStringAsync("http://127.0.0.1:1099" + pathAndQuery).GetAwaiter().GetResult();
    }

    // A form posted to the admin portal's port, as the portal sends it; the reply as sent.
    public static string Portal(string path, Dictionary<string, string> form)
    {
        return s_Http.PostAsync("http://127.0.0.1:1088" + path, new FormUrlEncodedContent(form)).GetAwaiter().GetResult()
            .Content.ReadAsStringAsync().GetAwaiter().GetResult();
    }

    // The session token of user ID, logged in from another device.
    public static string Login(string id)
    {
        string reply = Call("/login?request=LOGIN_FB_USER:" + id + ":token-" + id + ":other-device:Zenym_Puzzle");
        Assert.StartsWith("200:", reply);
        return reply.Substring(4);
    }

    // A cloud save of user ID with these coins and runes, written from another device.
    public static void SetCloud(string id, int coins, int runes)
    {
        string json = "{\"total_coins\":" + coins + ",\"total_energy\":5,\"total_runes\":" + runes + ",\"total_play\":0,\"total_cash\":0,\"opening_level\":0}";
        string value = Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(json)));
        Assert.StartsWith("200:", Call("/set_profile?token=" + Login(id) + "&filter=Zenym_Puzzle&value=" + value));
    }
}
