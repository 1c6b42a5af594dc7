using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// The game's server connection: the background sync (job 5), a failed connection (job 6), an expired session.
public class ServerConnectionTests
{
    // cNetworkController shows in public no series it runs, so its state is read here.
    static readonly FieldInfo s_Series = typeof(cNetworkController).GetField("m_SeriesState", BindingFlags.NonPublic | BindingFlags.Instance);

    [Fact]
    public void OnResumeTheWorldMapSyncsWithTheServerAtMostOnceAnHour()
    {
        GameScene.BootToSplash(new SceneOptions { FacebookUser = "100:Ann" });
        OneServer.LoginFromSplash();
        const string mark = "btn1_message/gui_has_message";
        Assert.Null(Engine.Find(mark));

        // a friend sends a message and posts a score (without a leaderboard the sync redraws no map) meanwhile
        string friend = OneServer.Login("200");
        Assert.StartsWith("200:", OneServer.Call("/post_score?token=" + friend + "&lb_name=WorldMapLeaderBoard&lb_score=3"));
        Assert.StartsWith("200:", OneServer.Call("/sendmessage?token=" + friend + "&to=facebook:100&content=ask_friend:dummy&filter=Zenym_Puzzle"));

        // a resume within the hour of the login asks nothing
        Engine.Pause(true);
        Engine.Pause(false);
        Engine.Frames(60);
        Assert.Null(Engine.Find(mark));

        // an hour later on the game's clock, a resume runs the sync and the map marks the message
        cDataManager.Instance.f_SetCurrentDateTimeFromServer(DateTime.Now.AddHours(1));
        Engine.Pause(true);
        Engine.Pause(false);
        Assert.True(Engine.FramesUntil(() => Engine.Find(mark) != null, 100), "no message mark");
        Assert.Single(cDataManager.Instance.m_MessageDataManager.f_GetAllMessage());
    }

    [Fact]
    public void AGuestsHourlySyncThatFindsNoServerEndsSoTheNextOneCanRun()
    {
        // a guest's sync is the short series: the time, strange helpers, boss settings
        GameScene.BootToWorldMap(GameScene.ReturningPlayer());
        GameScene.StopServer();
        cDataManager.Instance.f_SetCurrentDateTimeFromServer(DateTime.Now.AddHours(1));
        Engine.Pause(true);
        Engine.Pause(false);
        Engine.Frames(60);
        Assert.Equal(NETWORK_SERIES_STATE.NONE, s_Series.GetValue(cNetworkController.Instance));
    }

    [Fact]
    public void WithNoServerTryAgainAsksAgainAndPlayOfflineGoesToTheWorldMap()
    {
        // nothing listens on 127.0.0.2
        GameScene.BootToSplash(new SceneOptions { ServerDomain = "127.0.0.2", FacebookUser = "100:Ann" });
        GameScene.Tap("gui_splash(Clone)/btn1_login_facebook");
        Assert.True(Engine.FramesUntil(() => Engine.Find("dialog_no_connection(Clone)/btn1_fail_login_to_server") != null, 100), "no failure dialog");

        GameObject dialog = Engine.Find("dialog_no_connection(Clone)");
        GameScene.Tap("btn1_fail_login_to_server");
        Assert.True(dialog == null, "the dialog stayed");
        Assert.True(Engine.FramesUntil(() => Engine.Find("dialog_no_connection(Clone)/btn1_offline") != null, 100), "no second failure dialog");
        Assert.Equal(GAME_STATE.SPLASHSCREEN, cMain.Instance.f_GetGameState());

        GameScene.Tap("btn1_offline");
        Assert.True(Engine.FramesUntil(() => Engine.Find("gui_worldmap(Clone)/chip_01") != null, 300), "no world map");
        Assert.True(cNetworkController.Instance._IsOfflineMode);
        Assert.False(cNetworkController.Instance.f_Public_IsLogIn());
    }

    [Fact]
    public void AnUnknownTokenIsTokenInvalidAndWithoutFacebookTheGameGoesOffline()
    {
        GameScene.BootToSplash();
        object body;

        // no token yet: answered NETWORK_NO_TOKEN at once
        Assert.Equal(RESPONSE_TYPE.NETWORK_NO_TOKEN, GameScene.Send(new cRequestDataBase(REQUEST_TYPE.HTTP_GET_PROFILE, 1), out body));
        // a refused login ("400:...") is a failure, and its body still stands as the token
        Assert.NotEqual(RESPONSE_TYPE.SUCCESS, GameScene.Send(GameScene.FacebookLogin("", ""), out body));
        Assert.Equal(RESPONSE_TYPE.TOKEN_INVALID, GameScene.Send(new cRequestDataBase(REQUEST_TYPE.HTTP_GET_PROFILE, 2), out body));

        // cNetworkController meets TOKEN_INVALID with a Facebook re-login; with no session that fails,
        // the game goes offline and the caller hears NETWORK_CONTINUE_OFFLINE_MODE
        RESPONSE_TYPE? answer = null;
        cNetworkController.Instance.f_GetMessage((r, t, o) => answer = t, new ARGUMENTS());
        Assert.True(Engine.FramesUntil(() => answer != null, 100));
        Assert.Equal(RESPONSE_TYPE.NETWORK_CONTINUE_OFFLINE_MODE, answer.Value);
        Assert.True(cNetworkController.Instance._IsOfflineMode);
    }
}
