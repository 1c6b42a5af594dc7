using UnityEngine;
using Xunit;

// The SDK stand-ins and SimpleJSON as the game reads through them: level lines, the save text, server
// replies, the store's billing and the Facebook sign-in.
public class SdkTests
{
    [Fact]
    public void ALevelLineWithMissingKeysGivesZerosWhereTheGameExpectsThem()
    {
        cNormalGameplayData levels = new cNormalGameplayData();
        // the server's form ([line]); no RS, RW1, RUNE, SK.T nor MST; K as a string
        levels.f_ParsingData(0, "[{\"LV1\":{\"S1\":2000,\"S2\":4000,\"S3\":6000,\"K\":\"6\",\"NOT\":1,\"M\":15,"
            + "\"RW2\":{\"E\":0,\"G\":50},\"RW3\":{\"E\":1,\"G\":100},\"SK\":{\"P\":0.25},\"T1\":\"score_target\",\"V1\":\"6000\"}}]");

        GAMEPLAY_DATA level = levels.f_GetData(0);
        Assert.Equal(6000, level.m_GoalStar3);
        Assert.Equal(6, level.m_GemKind);
        Assert.Equal(15, level.m_NumberOfMoves);
        Assert.Equal(0, level.m_RecommendSkillID);
        Assert.Equal(0, level.m_Reward1List[0].m_Total);
        Assert.Equal(50, level.m_Reward2List[1].m_Total);
        Assert.Equal(0, level.m_RuneReward.m_Total);
        Assert.Equal(0, level.m_SkillReward.m_SkillID);
        Assert.Equal(0.25f, level.m_SkillReward.m_Percent);
        TARGET_DATA target = Assert.Single(level.m_TargetDataList);
        Assert.Equal(TARGET_TYPE.SCORE_TARGET, target.m_Type);
        Assert.Equal(6000, target.m_Number);
        Assert.Equal(0, levels.f_GetMonsterData(0).m_MonsterID);
    }

    [Fact]
    public void TheLocalSaveKeepsGoldAndStarsAcrossARestartAndTooMuchGoldEarlyLoadsBanned()
    {
        SceneOptions options = new SceneOptions();   // Boot fills in its PlayerPrefs path; the restarts reuse it
        GameScene.BootToSplash(options);
        cMain.Instance.f_ChangeGameState(GAME_STATE.WORLDMAP);
        Assert.True(Engine.FramesUntil(() => cMain.Instance.f_GetGameState() == GAME_STATE.WORLDMAP, 300), "no world map");
        Engine.Frames(10);
        cDataManager data = cDataManager.Instance;
        int coins = data._totalCoins;
        data.f_AddCoins(250);
        data.m_StarManager.f_SetStarAtLevel(0, STAR_TYPE.STAR_3);
        data.m_StarManager.f_SetStarAtLevel(1, STAR_TYPE.STAR_1);
        Engine.Pause(true);   // cMain.OnApplicationPause(true) saves on the world map

        GameScene.BootToSplash(options);
        data = cDataManager.Instance;
        Assert.Equal(coins + 250, data._totalCoins);
        Assert.Equal(STAR_TYPE.STAR_3, data.m_StarManager.f_GetStarAtLevel(0));
        Assert.Equal(STAR_TYPE.STAR_1, data.m_StarManager.f_GetStarAtLevel(1));
        Assert.False(data._IsBanned);

        // more than 49876 coins before level 21 is taken for cheating when the save is read
        data.f_AddCoins(50000);
        data.f_Public_SaveDataToLocal();
        GameScene.BootToSplash(options);
        Assert.True(cDataManager.Instance._IsBanned);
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
}
