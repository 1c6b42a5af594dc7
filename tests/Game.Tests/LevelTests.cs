using System;
using System.Linq;
using UnityEngine;
using Xunit;

// A normal level from the world map's chip to its end: the board's loading, the win and the loss
// (out of moves, +5 moves, failed), the in-game menu and the start-up boosters. Level 1 (a fixed layout
// with holes, counted in moves), with the tutorial done.
public class LevelTests
{
    internal static cGem[,] Board { get { return GS_GamePlay.Instance.gemMatrix; } }
    internal static DIALOG_TYPE Dialog { get { return cDialogController.Instance.f_Public_GetCurrentDialogType(); } }
    static int Moves { get { return (int)GS_GamePlay.Instance.m_MoveTimeSupporter.remainMove; } }
    internal static cDataManager Data { get { return cDataManager.Instance; } }

    // The world map of a player who has done the tutorial, with COINS (and the SETUP given), then the start dialog
    // of level 1 by its chip, or of another level as its chip opens it.
    internal static void StartDialog(int coins = 0, int level = 0, Action setup = null)
    {
        GameScene.BootToWorldMap(GameScene.ReturningPlayer(coins: coins));
        if (setup != null) setup();
        if (level == 0)
            GameScene.Tap("chip_01/chip_0star");
        else
        {
            GameScene.OpenChipsTo(level);
            Data.m_GameplayDataManager.f_SetPlayingLevel_ForNormalGameplay(level);
            cDialogController.Instance.f_ShowDialog_StartGamePlay(level);
        }
        Assert.True(Engine.FramesUntil(() => Engine.Find("btn1_play") != null, 100), "no start dialog");
    }

    internal static void Play()
    {
        GameScene.Tap("btn1_play");
        Assert.True(Engine.FramesUntil(GameScene.Idle, 600), "the board never waited for a move");
    }

    internal static bool WaitFor(DIALOG_TYPE type, int frames = 600) { return Engine.FramesUntil(() => Dialog == type, frames); }

    // A swap of two gems after which one of them is in a line, made through the Player's drag.
    internal static void SwapAny()
    {
        cRuleChecker rc = new cRuleChecker(Board);
        rc.f_SetMap(GS_GamePlay.Instance.map);
        int w = Board.GetLength(0), h = Board.GetLength(1);
        for (int x = 0; x < w; x++)
            for (int y = 0; y < h; y++)
                foreach (var d in new[] { new { dx = 1, dy = 0, name = "right" }, new { dx = 0, dy = 1, name = "down" } })
                {
                    int bx = x + d.dx, by = y + d.dy;
                    if (bx >= w || by >= h || !Board[x, y].f_Is(CHECK_TYPE.CAN_BE_MOVE) || !Board[bx, by].f_Is(CHECK_TYPE.CAN_BE_MOVE)
                        || !GS_GamePlay.Instance.map.f_IsCanMatchType(x, y) || !GS_GamePlay.Instance.map.f_IsCanMatchType(bx, by))
                        continue;
                    cGem t = Board[x, y]; Board[x, y] = Board[bx, by]; Board[bx, by] = t;
                    bool line = rc.f_CheckChap3(new Vector2i(x, y)) || rc.f_CheckChap3(new Vector2i(bx, by));
                    t = Board[x, y]; Board[x, y] = Board[bx, by]; Board[bx, by] = t;
                    if (!line) continue;
                    MainScene.Swap(x, y, d.name);
                    return;
                }
        Assert.Fail("no swap that makes a line");
    }

    // A click on the board cell (x, y), as the power-ups and the two-click skill read it.
    internal static void ClickCell(int x, int y)
    {
        Vector2i c = cPositionController.Instance.f_ConvertLocationToCenterPosition(new Vector2i(x, y));
        Vector2 at = new Vector2(c.x, Screen.height - c.y);
        Engine.MouseDown(0, at);
        Engine.Frame();
        Engine.MouseUp(0, at);
        Engine.Frames(2);
    }

    // The moves the player has left, used up to the last one as matching moves use them.
    static void UseMovesDownToOne()
    {
        while (Moves > 1) GS_GamePlay.Instance.m_MoveTimeSupporter.f_Move_Upgrade();
    }

    // Every target collected through the game's own count, as matches would; the next match ends the level.
    static void CollectTargets()
    {
        for (int i = 0; i < 1000 && !Data.m_GameplayDataManager.f_IsCollectDone(); i++)
            foreach (GEM_TYPE g in new[] { GEM_TYPE.RED, GEM_TYPE.GREEN, GEM_TYPE.BLUE, GEM_TYPE.YELLOW, GEM_TYPE.ORANGE, GEM_TYPE.PURPLE })
                Data.m_GameplayDataManager.f_CalculateCollectGem(g);
    }

    [Fact]
    public void ALevelWonShowsItsStarsAndScorePaysItsRewardUnlocksItsSkillAndOpensTheNextChip()
    {
        StartDialog();
        Play();
        int coins = Data._totalCoins, skill = Data.m_UserSkillDataManager.f_GetLevelSkillID(0);
        CollectTargets();
        SwapAny();

        // 3 stars on level 1 unlock its skill (Rock Missile), then the level's result
        Assert.True(WaitFor(DIALOG_TYPE.UNLOCK_SKILL), "no skill unlocked: " + Dialog);
        Assert.Equal("Rock Missile", GameScene.Text("dialog_skill(Clone)/skill_0/txt_skill_title"));
        Assert.True(Data.m_UserSkillDataManager.f_GetLevelSkillID(0) > skill, "the skill was not unlocked");
        GameScene.Tap("btn1_close");
        Assert.True(WaitFor(DIALOG_TYPE.GAMEPLAY_COMPLETED), "no level complete");
        Assert.NotNull(Engine.Find("dialog_level_completed(Clone)/gui_yellow_star3"));
        Assert.Equal("Score: " + GameScene.Text("txt_scores_number"), GameScene.Text("txt_105_scores_number"));
        Assert.True(Data._totalCoins > coins, "no coins paid");
        Assert.Equal((Data._totalCoins - coins) + " coins", GameScene.Text("txt_101_number_coin"));

        // Next: the world map with chip 1 at 3 stars and chip 2 open
        GameScene.Tap("btn1_next");
        Assert.True(Engine.FramesUntil(() => Engine.Find("chip_02/chip_0star") != null, 300), "chip 2 is not open");
        Assert.NotNull(Engine.Find("chip_01/chip_3star"));
        Assert.Equal(Data._totalCoins.ToString(), GameScene.Text("txt_coin_value"));
        Assert.Empty(Engine.Exceptions);
    }

    // Out of moves: the 10-second offer counts down once a second of frames; 20 runes buy 5 moves; a countdown
    // that runs out fails the level; a replay that runs out of moves again gets the offer again.
    [Fact]
    public void OutOfMovesCountsDownSellsFiveMovesFailsWhenItRunsOutAndOffersAgainOnReplay()
    {
        StartDialog();
        Play();
        Data.f_AddRunes(20);
        UseMovesDownToOne();
        SwapAny();
        Assert.True(WaitFor(DIALOG_TYPE.OUT_OF_MOVE), "no out of moves: " + Dialog);
        Assert.Equal("10", GameScene.Text("dialog_more_move(Clone)/txt_137_time_count"));
        // 30 frames a second: just under a second keeps 10, a second later it is 9, three more make 6
        Engine.Frames(25);
        Assert.Equal("10", GameScene.Text("dialog_more_move(Clone)/txt_137_time_count"));
        Engine.Frames(10);
        Assert.Equal("9", GameScene.Text("dialog_more_move(Clone)/txt_137_time_count"));
        Engine.Frames(90);
        Assert.Equal("6", GameScene.Text("dialog_more_move(Clone)/txt_137_time_count"));

        int runes = Data._totalRunes;
        GameScene.Tap("btn1_buy_move_out_of_move");
        Assert.True(Engine.FramesUntil(GameScene.Idle, 100), "play did not go on");
        Assert.Equal(5, Moves);
        Assert.Equal("5", GameScene.Text("txt_moves_number"));
        Assert.Equal(runes - 20, Data._totalRunes);

        // no runes left: the countdown runs out and the level fails
        UseMovesDownToOne();
        SwapAny();
        Assert.True(WaitFor(DIALOG_TYPE.OUT_OF_MOVE), "no out of moves: " + Dialog);
        Assert.True(WaitFor(DIALOG_TYPE.FAILED, 400), "the countdown did not fail the level");

        // replay: out of moves again shows the offer, not the failure
        GameScene.Tap("btn1_replay");
        Assert.True(Engine.FramesUntil(() => Engine.Find("btn1_play") != null, 100), "no start dialog");
        Play();
        UseMovesDownToOne();
        SwapAny();
        Assert.True(WaitFor(DIALOG_TYPE.OUT_OF_MOVE), "no out of moves on the replay: " + Dialog);
        Engine.Frames(5);
        Assert.Equal(DIALOG_TYPE.OUT_OF_MOVE, Dialog);
        Assert.Equal("10", GameScene.Text("dialog_more_move(Clone)/txt_137_time_count"));

        // giving up: failed, then the world map
        GameScene.Tap("btn1_close");
        Assert.True(WaitFor(DIALOG_TYPE.FAILED), "no failed dialog");
        GameScene.Tap("btn1_close");
        Assert.True(Engine.FramesUntil(() => cMain.Instance.f_GetGameState() == GAME_STATE.WORLDMAP && Engine.Find("chip_01/chip_0star") != null, 300), "not back on the map");
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheBoardLoadsTheLevelsMapTilesLayoutTargetsMovesAndMonster()
    {
        StartDialog();
        Play();
        cGameplayDataManager level = Data.m_GameplayDataManager;

        // map1's texture: a 6x6 field of gem tiles inside a frame of space tiles
        Assert.NotNull(Engine.Find("gui_action_phase0(Clone)/dummy_board"));
        string[] tiles = Engine.Find("parent").transform.Cast<Transform>().Select(t => t.name).ToArray();
        Assert.Equal(36, tiles.Count(n => n.StartsWith("gui_026square")));
        Assert.Equal(28, tiles.Count(n => n.StartsWith("gui_027square_space")));
        // level 1's fixed layout on the gem cells
        GEM_TYPE[,] layout = cTutorialController.Instance.f_GetGemTypeArray(0);
        for (int x = 0; x < Board.GetLength(0); x++)
            for (int y = 0; y < Board.GetLength(1); y++)
                if (GS_GamePlay.Instance.map.f_IsCanMatchType(x, y)) Assert.Equal(layout[x, y], Board[x, y].gemType);

        // the level line's targets, moves and monster with its skill countdown
        var targets = level.f_GetCurrentCollectDataList();
        Assert.NotEmpty(targets);
        for (int i = 0; i < targets.Count; i++)
            Assert.Equal(targets[i].m_TotalNumber.ToString(), GameScene.Text("group_target2/txt_target_number" + i));
        Assert.Equal(level.f_GetData_PlayingLevel().m_NumberOfMoves.ToString(), GameScene.Text("txt_moves_number"));
        MONSTER_SKILL_INFO monster = level.f_GetMonsterSkillInfo(0);
        Assert.Equal(monster.m_Turn.ToString(), GameScene.Text("monster" + monster.m_MonsterID + "(Clone)/monster/txt_skill_turn"));
        Assert.Empty(Engine.Exceptions);
    }

    // Start-up boosters: a tap reserves 500 coins (check mark), a second tap gives them back, too few coins open
    // the coin shop; Play charges them and the bought boosters act on the board (level 1's fixed layout too).
    [Fact]
    public void StartUpBoostersAreReservedRefundedRefusedThenChargedAtPlayAndActOnTheBoard()
    {
        StartDialog(1000);
        Func<int, bool> check = g => Engine.Find("group" + g + "/start_game_booster_a/btn1_buy_booster" + g + "/gui_check") != null;
        GameScene.Tap("btn1_buy_booster3");
        Assert.True(check(3), "+5 moves not checked");
        GameScene.Tap("btn1_buy_booster3");
        Assert.False(check(3), "+5 moves not refunded");
        GameScene.Tap("btn1_buy_booster1");
        GameScene.Tap("btn1_buy_booster2");
        Assert.True(check(1) && check(2), "mana and special gem not checked");
        GameScene.Tap("btn1_buy_booster3");   // a third 500 with 1000 coins
        Assert.True(WaitFor(DIALOG_TYPE.BUY_MORE_COIN, 30), "no coin shop: " + Dialog);
        GameScene.Tap("btn1_close");
        Assert.True(WaitFor(DIALOG_TYPE.START_GAMEPLAY, 30), "not back to the start dialog: " + Dialog);
        Assert.True(check(1) && check(2) && !check(3), "the checks changed");
        GameScene.Tap("btn1_buy_booster1");
        GameScene.Tap("btn1_buy_booster3");
        Assert.Equal(1000, Data._totalCoins);

        Play();
        Assert.Equal(0, Data._totalCoins);
        Assert.Equal(Data.m_GameplayDataManager.f_GetData_PlayingLevel().m_NumberOfMoves + 5, Moves);
        Assert.Equal("0", GameScene.Text("txt_mp"));
        // one special gem on the layout's gem cells
        Assert.Single(Board.Cast<cGem>(), g => g.f_Is(CHECK_TYPE.CAN_BE_MATCH) && !cConverter.Instance.f_IsBasicType(g.gemType));
        Assert.Empty(Engine.Exceptions);
    }

    // The in-game menu: resume, the back key, settings, retry (the start dialog again), exit (the world map).
    [Fact]
    public void TheInGameMenuResumesShowsSettingsRetriesAndExitsAndTheBackKeyOpensIt()
    {
        StartDialog();
        Play();
        GameScene.Tap("btn1_igm");
        Assert.True(WaitFor(DIALOG_TYPE.IN_GAME_MENU, 30), "no menu");
        GameScene.Tap("btn1_resume");
        Assert.True(WaitFor(DIALOG_TYPE.NONE, 30), "the menu stayed");
        Engine.KeyDown(KeyCode.Escape);
        Assert.True(WaitFor(DIALOG_TYPE.IN_GAME_MENU, 30), "the back key opened no menu");
        GameScene.Tap("btn1_igm_setting");
        Assert.True(WaitFor(DIALOG_TYPE.SETTING, 30), "no settings");
        GameScene.Tap("btn1_close");
        Assert.True(WaitFor(DIALOG_TYPE.NONE, 30), "the settings stayed");

        GameScene.Tap("btn1_igm");
        GameScene.Tap("btn1_try_again");
        Assert.True(WaitFor(DIALOG_TYPE.RETRY_CONFIRM, 30), "no retry confirm");
        GameScene.Tap("btn1_exit_confirm");
        Assert.True(WaitFor(DIALOG_TYPE.START_GAMEPLAY, 30), "no start dialog on retry");
        Play();

        GameScene.Tap("btn1_igm");
        GameScene.Tap("btn1_igm_exit");
        Assert.True(WaitFor(DIALOG_TYPE.EXIT_CONFIRM, 30), "no exit confirm");
        GameScene.Tap("btn1_exit_confirm");
        Assert.True(Engine.FramesUntil(() => cMain.Instance.f_GetGameState() == GAME_STATE.WORLDMAP && Engine.Find("chip_01/chip_0star") != null, 300), "not back on the map");
        Assert.Empty(Engine.Exceptions);
    }
}
