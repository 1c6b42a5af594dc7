using System.Collections.Generic;
using Soomla.Store;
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
    public void AServerMessageListParsesWithItsOptionalFieldsMissing()
    {
        cMessageDataManager messages = new cMessageDataManager();
        messages.f_ParsingMessageFromServer("[{\"m_ID\":\"7\",\"m_FromUserID\":\"facebook:100:G\",\"m_FromUserName\":\"Ann\",\"m_Body\":{\"body\":\"ask_friend\"}},"
            + "{\"m_ID\":\"8\",\"m_FromUserID\":\"facebook:200:G\",\"m_FromUserName\":\"Bo\",\"m_ToUserName\":\"Me\",\"m_Body\":{\"body\":\"friend_battle_refuse:1000:Cy\"}}]");

        List<MESSAGE_INFO> list = messages.f_GetAllMessage();
        Assert.Equal(2, list.Count);
        Assert.Equal(MESSAGE_TYPE.REQUEST_ENERGY, list[0].m_MessageType);
        Assert.Equal("7", list[0].m_MessageID);
        Assert.Equal("Ann", list[0].m_FromUserName);
        Assert.Equal("Someone", list[0].m_ToUserName);   // no m_ToUserName in the reply
        Assert.Equal(MESSAGE_TYPE.BATTLE_REFUSE, list[1].m_MessageType);
        Assert.Equal(BATTLE_GOLD_TYPE.MM3, list[1].m_Battle_GoldType);
        Assert.Equal("Cy", list[1].m_FromUserName);      // the refuser's name rides in the body
        Assert.Equal("Me", list[1].m_ToUserName);

        messages.f_ParsingMessageFromServer("");          // an empty reply keeps the list
        Assert.Equal(2, messages.f_GetAllMessage().Count);
    }

    [Fact]
    public void ARunePackBoughtInTheShopEndsUnpaid()
    {
        GameScene.BootToSplash();
        int runes = cDataManager.Instance._totalRunes;
        // the shop the world map's rune bar opens (a new player's map is held by the chip-1 tutorial)
        Assert.True(cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.BUY_MORE_RUNE));
        Engine.Frames(2);

        // billing answers unpaid: no purchase event, no runes
        Assert.True(Engine.Tap("dialog_buy_rune(Clone)/btn1_buy_rune0"));
        Engine.Frames(MainScene.ClickFrames);
        Assert.Equal(runes, cDataManager.Instance._totalRunes);
        Assert.Equal(DIALOG_TYPE.BUY_MORE_RUNE, cDialogController.Instance.f_Public_GetCurrentDialogType());

        // the store pays (the test's own call), but the server's verification answers unpaid: FAIL_IAP, no runes
        StoreInventory.TestPaysPurchases = true;
        try
        {
            Assert.True(Engine.Tap("dialog_buy_rune(Clone)/btn1_buy_rune0"));
            Assert.True(Engine.FramesUntil(() => Engine.Find("dialog_failed_iap(Clone)") != null, 100), "no FAIL_IAP dialog");
        }
        finally
        {
            StoreInventory.TestPaysPurchases = false;
        }
        Engine.Frames(MainScene.ClickFrames);
        Assert.Equal(runes, cDataManager.Instance._totalRunes);
        Assert.Equal(DIALOG_TYPE.FAIL_IAP, cDialogController.Instance.f_Public_GetCurrentDialogType());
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
