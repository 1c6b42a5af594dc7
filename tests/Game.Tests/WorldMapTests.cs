using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The world map (GS_WorldMap): the saved progress on the chips, energy regeneration, the top-bar buttons, the
// level-5 gift and rate-us after a won level, more games and the ads with no content.
public class WorldMapTests
{
    internal static DIALOG_TYPE Dialog { get { return cDialogController.Instance.f_Public_GetCurrentDialogType(); } }
    internal static string Log { get { return Engine.Log.ToString(); } }

    // Runs frames until the map (re)loaded after a login or a level is up with no dialog.
    internal static void MapReady()
    {
        Assert.True(Engine.FramesUntil(() => cMain.Instance.f_GetGameState() == GAME_STATE.WORLDMAP && Engine.Find("gui_loading(Clone)") == null
            && Engine.Find("btn1_coin_bar") != null && Dialog == DIALOG_TYPE.NONE, 300), "the map did not load");
        Engine.Frames(2);
    }

    // Messages, the login prompt's Facebook login, keeping the local progress over the cloud's.
    internal static void LogInFromTheMap()
    {
        GameScene.Tap("btn1_message");
        GameScene.Tap("btn1_login_facebook");
        Assert.True(Engine.FramesUntil(() => Engine.Find("btn1_no_sync") != null, 200), "no login");
        GameScene.Tap("btn1_no_sync");
        MapReady();
        Assert.True(FB.IsLoggedIn);
    }

    static string Sprite(string path) { return Engine.Find(path).GetComponent<SpriteRenderer>().sprite.name; }

    // Plays LEVEL from its chip and wins it: the points a played-out level earns (added as a skill adds
    // them), then one move from the board's own hint ends it; on to the map by the result dialog's next.
    static void WinLevel(int level, int points)
    {
        GameScene.Tap("chip_" + level.ToString("00") + "/chip_0star");
        GameScene.Tap("btn1_play");
        Assert.True(Engine.FramesUntil(GameScene.Idle, 600), "the board never waited for a move");
        GS_GamePlay.Instance.f_AddScoreNumber(points);
        cRuleChecker rc = new cRuleChecker(GS_GamePlay.Instance.gemMatrix);
        rc.f_SetMap(GS_GamePlay.Instance.map);
        List<Vector2i> hint = rc.f_GetHints();   // two in a line, and the gem that moves in beside them
        Vector2i a = hint[0], b = hint[1], m = hint[2];
        Vector2i step = new Vector2i(Math.Sign(b.x - a.x), Math.Sign(b.y - a.y));
        Vector2i lo = new Vector2i(Math.Min(a.x, b.x), Math.Min(a.y, b.y)), hi = new Vector2i(Math.Max(a.x, b.x), Math.Max(a.y, b.y));
        foreach (Vector2i t in new[] { new Vector2i(lo.x - step.x, lo.y - step.y), new Vector2i(hi.x + step.x, hi.y + step.y), new Vector2i(lo.x + step.x, lo.y + step.y) })
            if (Math.Abs(t.x - m.x) + Math.Abs(t.y - m.y) == 1)
            {
                MainScene.Swap(m.x, m.y, t.x > m.x ? "right" : t.x < m.x ? "left" : t.y > m.y ? "down" : "up");
                break;
            }
        Assert.True(Engine.FramesUntil(() => Dialog == DIALOG_TYPE.GAMEPLAY_COMPLETED || Dialog == DIALOG_TYPE.UNLOCK_SKILL, 900), "the level was not won");
        if (Dialog == DIALOG_TYPE.UNLOCK_SKILL) GameScene.Tap("btn1_close");
        Assert.True(Engine.FramesUntil(() => Engine.Find("btn1_next") != null, 100), "no result dialog");
        GameScene.Tap("btn1_next");
        Assert.True(Engine.FramesUntil(() => cMain.Instance.f_GetGameState() == GAME_STATE.WORLDMAP && Engine.Find("gui_loading(Clone)") == null
            && Engine.Find("btn1_coin_bar") != null, 300), "not back on the map");
        Engine.Frames(2);
    }

    [Fact]
    public void TheMapShowsTheSavedProgressRegeneratesEnergyAndAChipOpensItsLevel()
    {
        // two energy left 70 minutes ago: two came back while away, the next in 20 minutes
        GameScene.BootToWorldMap(GameScene.ReturningPlayer(won: 4, coins: 5000, runes: 100, energy: 2, waited: DateTime.Now.AddMinutes(-70).ToString("yyyy_M_d_H_m_s")));
        Assert.Equal("chip_3star", Sprite("chip_04/chip_3star"));
        Assert.NotNull(Engine.Find("chip_05/chip_0star"));
        Assert.NotNull(Engine.Find("chip_05/we2_arrow"));
        Assert.NotNull(Engine.Find("chip_06/chip_lock"));
        Assert.Null(Engine.Find("chip_06/chip_0star"));
        Assert.Equal("5000", GameScene.Text("txt_coin_value"));
        Assert.Equal("100", GameScene.Text("txt_rune_value"));
        Assert.Equal("4/5", GameScene.Text("txt_energy_value"));
        Assert.StartsWith("19:", GameScene.Text("regen_energy/txt_regen_energy_time"));

        // while on the map: one more every 1800 s of play, then the countdown goes
        float step = Engine.TimeStep;
        try
        {
            Engine.TimeStep = 60f;
            Assert.True(Engine.FramesUntil(() => GameScene.Text("txt_energy_value") == "5/5", 30), "no energy came back");
        }
        finally { Engine.TimeStep = step; }
        Engine.Frames(2);
        Assert.Null(Engine.Find("regen_energy/txt_regen_energy_time"));

        GameScene.Tap("chip_05/chip_0star");
        Assert.Equal(DIALOG_TYPE.START_GAMEPLAY, Dialog);
        Assert.Equal("Reach the target score.", GameScene.Text("txt_086_goal_description4"));
        Assert.Equal("Score 6000", GameScene.Text("txt_088_goal_score_number"));
        Assert.Empty(Engine.Exceptions);
    }

    // Taps a top-bar button; returns the dialog it opened (closed again by the back key).
    static DIALOG_TYPE Open(string button)
    {
        GameScene.Tap(button);
        DIALOG_TYPE shown = Dialog;
        if (shown != DIALOG_TYPE.NONE)
        {
            Engine.KeyDown(KeyCode.Escape);
            Engine.Frames(MainScene.ClickFrames);
        }
        return shown;
    }

    [Fact]
    public void EachTopBarButtonOpensItsDialogAndTheFacebookOnesAskAGuestToLogInFirst()
    {
        GameScene.BootToWorldMap(GameScene.ReturningPlayer(won: 4, coins: 5000, runes: 100, fb: "1001:Ann"));
        Engine.Log = new StringWriter();
        Assert.Equal(DIALOG_TYPE.BUY_MORE_COIN, Open("btn1_coin_bar"));
        Assert.Equal(DIALOG_TYPE.BUY_MORE_RUNE, Open("btn1_rune_bar"));
        Assert.Equal(DIALOG_TYPE.BUY_ENERGY, Open("btn1_energy_bar"));
        Assert.Equal(DIALOG_TYPE.SETTING, Open("btn1_setting"));
        Assert.Equal(DIALOG_TYPE.SKILLBOOK, Open("btn1_skill_book"));
        Assert.Equal(DIALOG_TYPE.MORE_GAME, Open("btn1_more_game"));
        Assert.Equal(DIALOG_TYPE.REQUEST_LOGIN_FACEBOOK, Open("btn1_message"));
        Assert.Equal(DIALOG_TYPE.REQUEST_LOGIN_FACEBOOK, Open("btn1_battle"));
        Assert.Equal(DIALOG_TYPE.REQUEST_LOGIN_FACEBOOK, Open("btn1_invite_friend"));
        Assert.DoesNotContain("FB.AppRequest", Log);

        // logged in from that dialog, the same buttons open their dialogs
        LogInFromTheMap();
        Assert.Equal(DIALOG_TYPE.MESSAGE, Open("btn1_message"));
        Assert.Equal(DIALOG_TYPE.BATTLE, Open("btn1_battle"));
        Assert.Equal(DIALOG_TYPE.NONE, Open("btn1_invite_friend"));
        Assert.Contains("FB.AppRequest", Log);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Level5WonWithThreeStarsGivesTheGiftOnTheMapAndRateUsFollows()
    {
        GameScene.BootToWorldMap(GameScene.ReturningPlayer(won: 4, coins: 5000, runes: 100));
        WinLevel(5, 11000);   // 3 stars: 140 coins and 1 rune
        Assert.Equal(DIALOG_TYPE.GIFT_LV5, Dialog);
        Assert.Equal("101", GameScene.Text("txt_rune_value"));

        // the back key grants the gift as its claim button does, and the rune label shows it
        Engine.KeyDown(KeyCode.Escape);
        Engine.Frames(MainScene.ClickFrames);
        Assert.Equal(106, cDataManager.Instance._totalRunes);
        Assert.Equal("106", GameScene.Text("txt_rune_value"));
        Assert.Equal("H3_A0_M1", cDataManager.Instance.m_BoosterDataManager.f_GetDataForSaving());

        Assert.Equal(DIALOG_TYPE.RATE_US, Dialog);
        GameScene.Tap("btn1_remind");   // later
        Assert.Equal(DIALOG_TYPE.NONE, Dialog);
        Assert.False(cDataManager.Instance._IsDisableRateUs);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RateUsAfterASkillIsUnlockedShowsOnceAndLaterDoesNotBringItBackOnTheNextReturn()
    {
        GameScene.BootToWorldMap(GameScene.ReturningPlayer(won: 19, coins: 5000, runes: 100));
        WinLevel(20, 25000);   // 3 stars on level 20 unlock a skill
        Assert.Equal(DIALOG_TYPE.RATE_US, Dialog);
        GameScene.Tap("btn1_remind");

        // another level, left from its menu: back on the map with no rate-us
        GameScene.Tap("chip_21/chip_0star");
        GameScene.Tap("btn1_play");
        Assert.True(Engine.FramesUntil(GameScene.Idle, 600), "the board never waited for a move");
        GameScene.Tap("btn1_igm");
        GameScene.Tap("btn1_igm_exit");
        GameScene.Tap("btn1_exit_confirm");
        Assert.True(Engine.FramesUntil(() => Engine.Find("gui_loading(Clone)") == null && Engine.Find("btn1_coin_bar") != null, 300), "not back on the map");
        Engine.Frames(5);
        Assert.Equal(DIALOG_TYPE.NONE, Dialog);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MoreGamesShowsTheOtherGamesImageAndItOpensItsStorePage()
    {
        GameScene.BootToWorldMap(GameScene.ReturningPlayer(won: 4, coins: 5000, runes: 100));
        Engine.Log = new StringWriter();
        Assert.NotNull(Engine.Find("more_game_mark/btn1_more_game"));   // the cross-promote list came
        GameScene.Tap("btn1_more_game");
        Assert.Equal(DIALOG_TYPE.MORE_GAME, Dialog);
        Sprite image = Engine.Find("btn4_feature_image").GetComponent<SpriteRenderer>().sprite;
        Assert.NotEqual("btn4_feature_image", image.name);   // the view's own picture replaced by the served one
        Assert.Equal(100, image.texture.width);

        GameScene.Tap("btn4_feature_image");
        Assert.Contains("Application.OpenURL: market://details?id=com.example.anothergame", Log);
        Assert.Equal(DIALOG_TYPE.NONE, Dialog);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AdsWithNoContentLeaveTheDialogsAndThePurseAsTheyWere()
    {
        GameScene.BootToWorldMap(GameScene.ReturningPlayer(won: 5, coins: 5000, runes: 100));   // from level 6 on, dialogs ask for a banner
        GameScene.Tap("btn1_skill_book");
        Assert.Equal(DIALOG_TYPE.SKILLBOOK, Dialog);
        GameScene.Tap("btn1_close");

        GameScene.Tap("btn1_coin_bar");
        GameScene.Tap("btn1_tapjoy");   // free coins: no offer is ready, none is given
        Engine.Frames(10);
        Assert.Equal(DIALOG_TYPE.BUY_MORE_COIN, Dialog);
        Assert.Equal(5000, cDataManager.Instance._totalCoins);
        Assert.Equal("5000", GameScene.Text("txt_coin_value"));
        Assert.Empty(Engine.Exceptions);
        Assert.Empty(Engine.Errors);
    }
}
