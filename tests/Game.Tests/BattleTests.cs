using System;
using System.IO;
using UnityEngine;
using Xunit;

// Battles between two Facebook users on one game server stand-in: the friend battle and matchmaking,
// the challenge accepted from the messages, the results on both sides, revenge, and the monster chain.
public class BattleTests
{
    static string s_Folder;

    // Starts the game for Facebook user ID (a fresh server only for the first user of a test) and logs in
    // from the splash screen; the tutorial is switched off and the player is given COINS coins.
    static void LogIn(string id, bool first, int coins)
    {
        if (first) s_Folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        SceneOptions o = new SceneOptions { FacebookUser = id + ":Player " + id,
            PlayerPrefsPath = Path.Combine(s_Folder, id + ".json"), PersistentDataPath = Path.Combine(s_Folder, id) };
        GameScene.BootToSplash(o, sameServer: !first);
        // a player who has logged in before only has "play now", which logs in again
        GameScene.Tap(Engine.Find("btn1_login_facebook") != null ? "btn1_login_facebook" : "btn1_playnow");
        Assert.True(Engine.FramesUntil(() => GameScene.MapLoaded() && Dialog == DIALOG_TYPE.NONE, 400), "no world map");
        cTutorialController.Instance.f_TurnOffTutorial();
        cDataManager.Instance.f_AddCoins(coins);
        GS_WorldMap.Instance.f_Public_UpdateValues();
    }

    static DIALOG_TYPE Dialog { get { return cDialogController.Instance.f_Public_GetCurrentDialogType(); } }
    static int Coins { get { return cDataManager.Instance._totalCoins; } }
    static cBattleGameplayData Battle { get { return cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData; } }
    static string Monster { get { return Engine.Find("monster").GetComponent<SpriteRenderer>().sprite.name; } }

    // The shown score; blank until the first points.
    static int Score { get { string t = GameScene.Text("txt_scores_number"); return t == "" ? 0 : int.Parse(t); } }

    static void Until(DIALOG_TYPE type, int frames = 400)
    {
        Assert.True(Engine.FramesUntil(() => Dialog == type, frames), "no " + type + ", but " + Dialog);
        if (type == DIALOG_TYPE.START_BATTLE)   // a battle starts with its map's first monster: its target is shown
            Assert.Equal("Score " + Target(Battle.f_GetMapID(), 1), GameScene.Text("group_target5/txt_088_goal_score_number"));
    }

    // From the world map: a friend battle against the first friend of the list, to the board.
    static void ChallengeFriend()
    {
        GameScene.Tap("btn1_battle");
        GameScene.Tap("btn1_friend_battle");
        GameScene.Tap("gui_friend_panel0/btn1_battle");
        Until(DIALOG_TYPE.START_BATTLE);
        GameScene.Tap("btn1_play_battle");
        Assert.True(Engine.FramesUntil(GameScene.Idle, 600), "the battle board never waited for a move");
    }

    [Fact]
    public void AFriendBattleReachesTheFriendWhoWinsItIsPaidOnceAndTheLoserCanTakeRevenge()
    {
        LogIn("200", true, 0);   // Bob, so that Ann has a friend
        LogIn("100", false, 1000);

        // matchmaking: an opponent is found and the start dialog asks for the chosen stake
        GameScene.Tap("btn1_battle");
        GameScene.Tap("btn1_mm2");
        Assert.True(Engine.FramesUntil(() => Engine.Find("btn1_battle_mm") != null, 300), "no opponent found");
        GameScene.Tap("btn1_battle_mm");
        Until(DIALOG_TYPE.START_BATTLE);
        Assert.Equal("500 coins", GameScene.Text("btn1_play_battle/txt_value"));
        Assert.Equal("facebook:200", Battle.f_GetBattleFromUserID().Substring(0, 12));
        GameScene.Tap("btn1_close");

        // Ann challenges Bob, plays without a move and her score of 0 is sent when the time runs out
        ChallengeFriend();
        Assert.Equal(900, Coins);
        Until(DIALOG_TYPE.BATTLE_COMPLETE, 4000);

        // Bob accepts from his messages, scores and wins: the stake comes back doubled less a tenth
        LogIn("200", false, 1000);
        GameScene.Tap("btn1_message");
        GameScene.Tap("btn1_battle_request_play");
        Until(DIALOG_TYPE.START_BATTLE);
        Assert.Equal(Battle.f_GetMessageInfo().m_Battle_Level, Battle.f_GetMapID());
        GameScene.Tap("btn1_play_battle");
        Assert.True(Engine.FramesUntil(GameScene.Idle, 600), "the battle board never waited for a move");
        Assert.Equal(900, Coins);
        MatchThree();
        Until(DIALOG_TYPE.BATTLE_WIN, 4000);
        Assert.Equal(1090, Coins);
        // the claim leaves for the world map and pays nothing more
        GameScene.Tap("btn1_claim_reward_dialog_battle_win");
        Assert.True(Engine.FramesUntil(() => cMain.Instance.f_GetGameState() == GAME_STATE.WORLDMAP && Engine.Find("txt_coin_value") != null, 300), "not back on the world map");
        Assert.Equal(1090, Coins);
        Assert.Equal("1090", GameScene.Text("txt_coin_value"));

        // Ann, in a new session, reads that she lost and takes revenge on Bob at once
        LogIn("100", false, 0);
        GameScene.Tap("btn1_message");
        GameScene.Tap("btn1_revenge");
        Until(DIALOG_TYPE.START_BATTLE);
        Assert.True(Battle.f_IsChallenger());
        Assert.Equal("facebook:200", Battle.f_GetBattleFromUserID().Substring(0, 12));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ADefenderWhoLosesIsToldSoAndRevengeStartsANewBattleAtOnce()
    {
        LogIn("200", true, 0);
        LogIn("100", false, 1000);
        ChallengeFriend();
        MatchThree();
        Until(DIALOG_TYPE.BATTLE_COMPLETE, 4000);

        // Bob plays without a move: 0 is not more than Ann's score
        LogIn("200", false, 1000);
        GameScene.Tap("btn1_message");
        GameScene.Tap("btn1_battle_request_play");
        GameScene.Tap("btn1_play_battle");
        Until(DIALOG_TYPE.BATTLE_LOSE, 4000);
        Assert.Equal(900, Coins);

        GameScene.Tap("btn1_revenge_dialog_battle_lose");
        Until(DIALOG_TYPE.START_BATTLE);
        GameScene.Tap("btn1_play_battle");
        Assert.True(Engine.FramesUntil(() => GameScene.Idle() && Dialog == DIALOG_TYPE.NONE, 600), "the revenge battle never started");
        Assert.Equal(800, Coins);
        Assert.True(Battle.f_IsChallenger());
        Assert.Equal(0, Score);
        Assert.Equal("90", GameScene.Text("txt_moves_number"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AScoreBattleBringsTheNextMonsterWhenOneIsBeatenAndTheNextBattleStartsWithTheFirst()
    {
        LogIn("200", true, 0);
        LogIn("100", false, 1000);
        UnityEngine.Random.InitState(5);   // the same map for both battles
        ChallengeFriend();
        string first = Monster;
        Assert.Equal("monster" + MonsterID(Battle.f_GetMapID(), 1), first);

        GS_GamePlay.Instance.f_AddScoreNumber(Target(Battle.f_GetMapID(), 1));   // the damage of a user skill
        MatchThree();
        Assert.True(Engine.FramesUntil(() => GameScene.Idle() && Monster != first, 600), "no next monster");
        Assert.Equal("monster" + MonsterID(Battle.f_GetMapID(), 2), Monster);

        // leave the battle, then start another on the same map
        int map = Battle.f_GetMapID();
        GameScene.Tap("btn1_igm");
        GameScene.Tap("btn1_igm_battle_exit");
        GameScene.Tap("btn1_exit_battle_confirm");
        Assert.True(Engine.FramesUntil(() => cMain.Instance.f_GetGameState() == GAME_STATE.WORLDMAP && Engine.Find("btn1_battle") != null, 300), "not back on the world map");
        Engine.Frames(30);
        UnityEngine.Random.InitState(5);
        ChallengeFriend();
        Assert.Equal(map, Battle.f_GetMapID());
        Assert.Equal(first, Monster);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ABattleChallengeCarriesItsStakeThroughTheServerToTheDefendersMessages()
    {
        GameScene.BootToSplash();
        object body;
        Assert.Equal(RESPONSE_TYPE.SUCCESS, GameScene.Send(GameScene.FacebookLogin("200", "fb-token-200"), out body));   // the defender exists
        Assert.Equal(RESPONSE_TYPE.SUCCESS, GameScene.Send(GameScene.FacebookLogin("100", "fb-token-100"), out body));   // the challenger

        RESPONSE_TYPE? sent = null;
        cNetworkController.Instance.f_SendFriendBattle_Request("facebook:200", 3, 1500, BATTLE_GOLD_TYPE.MM2, (r, t, o) => sent = t, new ARGUMENTS());
        Assert.True(Engine.FramesUntil(() => sent != null, 100));
        Assert.Equal(RESPONSE_TYPE.SUCCESS, sent.Value);

        Assert.Equal(RESPONSE_TYPE.SUCCESS, GameScene.Send(GameScene.FacebookLogin("200", "fb-token-200"), out body));
        object list = null;
        cNetworkController.Instance.f_GetMessage((r, t, o) => list = o, new ARGUMENTS());
        Assert.True(Engine.FramesUntil(() => list != null, 100));
        cMessageDataManager messages = cDataManager.Instance.m_MessageDataManager;
        messages.f_ParsingMessageFromServer((string)list);

        MESSAGE_INFO challenge = Assert.Single(messages.f_GetAllMessage());
        Assert.Equal(MESSAGE_TYPE.BATTLE_REQUEST, challenge.m_MessageType);
        Assert.Equal(3, challenge.m_Battle_Level);
        Assert.Equal(1500, challenge.m_Battle_EnemyScore);
        Assert.Equal(BATTLE_GOLD_TYPE.MM2, challenge.m_Battle_GoldType);
        Assert.Equal(500, (int)challenge.m_Battle_GoldType);   // the coins the dialogs check and take as the stake
    }

    // The monster id and the score target of line K of map M's battle file.
    static SimpleJSON.JSONNode Line(int map, int k)
    {
        string[] lines = File.ReadAllLines(Path.Combine(Engine.AssetsPath, "Data", "battle_" + (map + 1) + ".json"));
        return SimpleJSON.JSON.Parse(lines[k - 1])["BATTLE" + k];
    }
    static int MonsterID(int map, int k) { return Line(map, k)["MST"]["ID"].AsInt; }
    static int Target(int map, int k) { return Line(map, k)["V2"].AsInt; }

    // A swap that lines up three gems of one colour (read from the board), so the score rises.
    static void MatchThree()
    {
        cGem[,] b = GS_GamePlay.Instance.gemMatrix;
        int w = b.GetLength(0), h = b.GetLength(1);
        int[,] g = new int[w, h];
        for (int x = 0; x < w; x++)
            for (int y = 0; y < h; y++)
                g[x, y] = b[x, y] != null && b[x, y].f_Is(CHECK_TYPE.CAN_BE_MOVE) && cConverter.Instance.f_IsBasicType(b[x, y].gemType) ? (int)b[x, y].gemType : -1 - x - y * w;
        Func<int, int, int, int, int> run = (x, y, dx, dy) => { int c = g[x, y], n = 0; while (x >= 0 && y >= 0 && x < w && y < h && g[x, y] == c) { n++; x += dx; y += dy; } return n; };
        Func<int, int, bool> line = (x, y) => run(x, y, 1, 0) + run(x, y, -1, 0) - 1 >= 3 || run(x, y, 0, 1) + run(x, y, 0, -1) - 1 >= 3;
        int score = Score;
        for (int x = 0; x < w; x++)
            for (int y = 0; y < h; y++)
                foreach (int[] d in new[] { new[] { 1, 0 }, new[] { 0, 1 } })
                {
                    int x2 = x + d[0], y2 = y + d[1];
                    if (x2 >= w || y2 >= h || g[x, y] < 0 || g[x2, y2] < 0) continue;
                    int t = g[x, y]; g[x, y] = g[x2, y2]; g[x2, y2] = t;
                    bool match = line(x, y) || line(x2, y2);
                    g[x2, y2] = g[x, y]; g[x, y] = t;
                    if (!match) continue;
                    MainScene.Swap(x, y, d[0] == 1 ? "right" : "down");
                    if (Engine.FramesUntil(() => GameScene.Idle() && Score > score, 300)) return;
                }
        Assert.Fail("no line of three on the board");
    }
}
