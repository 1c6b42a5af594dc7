using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The tutorial (cTutorialController T01-T22) of a new guest, played through the taps, swaps and board presses
// each step asks for, over levels 1-3.
public class TutorialTests
{
    static TUTORIAL_TYPE Step { get { return cTutorialController.Instance.f_GetCurrentTutorial(); } }

    static void Shows(TUTORIAL_TYPE step, int frames = 300)
    {
        Assert.True(Engine.FramesUntil(() => Step == step, frames), "no " + step + " (showing " + Step + ")");
    }

    // A mouse press on the board, as the steps that close on any press want it.
    static void Press()
    {
        Engine.MouseDown(0, new Vector2(320, 480));
        Engine.Frame();
        Engine.MouseUp(0, new Vector2(320, 480));
        Engine.Frames(MainScene.ClickFrames);
    }

    // A swap of two colour gems that lines up three or more, read from the board; one of the wanted colours first.
    static bool FindSwap(out Vector2i a, out string direction, params GEM_TYPE[] wanted)
    {
        for (int pass = wanted.Length > 0 ? 0 : 1; pass < 2; pass++)
            if (FindSwap(out a, out direction, c => pass == 1 || Array.IndexOf(wanted, c) >= 0)) return true;
        a = new Vector2i(-1, -1); direction = null;
        return false;
    }

    static bool FindSwap(out Vector2i a, out string direction, Func<GEM_TYPE, bool> accept)
    {
        cGem[,] board = GS_GamePlay.Instance.gemMatrix;
        cRuleChecker rc = new cRuleChecker(board);
        rc.f_SetMap(GS_GamePlay.Instance.map);
        for (int x = 0; x < board.GetLength(0); x++)
            for (int y = 0; y < board.GetLength(1); y++)
                foreach (Vector2i s in new[] { new Vector2i(1, 0), new Vector2i(0, 1) })
                {
                    Vector2i b = new Vector2i(x + s.x, y + s.y);
                    if (b.x >= board.GetLength(0) || b.y >= board.GetLength(1)) continue;
                    cGem g = board[x, y], h = board[b.x, b.y];
                    if (!g.f_Is(CHECK_TYPE.CAN_BE_MOVE) || !h.f_Is(CHECK_TYPE.CAN_BE_MOVE) || !g.f_Is(CHECK_TYPE.CAN_BE_MATCH) || !h.f_Is(CHECK_TYPE.CAN_BE_MATCH)
                        || !cConverter.Instance.f_IsBasicType(g.gemType) || !cConverter.Instance.f_IsBasicType(h.gemType)) continue;
                    board[x, y] = h; board[b.x, b.y] = g;
                    bool line = rc.f_CheckChap3(new Vector2i(x, y)) && accept(h.gemType) || rc.f_CheckChap3(b) && accept(g.gemType);
                    board[x, y] = g; board[b.x, b.y] = h;
                    if (line) { a = new Vector2i(x, y); direction = s.x == 1 ? "right" : "down"; return true; }
                }
        a = new Vector2i(-1, -1); direction = null;
        return false;
    }

    // Plays lining-up swaps until the level's result dialog is up.
    static void PlayToWin(string result, params GEM_TYPE[] targets)
    {
        for (int i = 0; i < 40 && Engine.Find(result) == null; i++)
        {
            if (!Engine.FramesUntil(() => GameScene.Idle() || Engine.Find(result) != null, 900)) break;
            if (Engine.Find(result) != null) break;
            Vector2i a; string dir;
            Assert.True(FindSwap(out a, out dir, targets), "no move on the board");
            MainScene.Swap(a.x, a.y, dir);
        }
        Assert.True(Engine.FramesUntil(() => Engine.Find(result) != null, 900), "no " + result);
    }

    static int SavedTutorial()
    {
        return SimpleJSON.JSON.Parse(StringCipher.Instance.Decrypt(PlayerPrefs.GetString("com.mibetor.puzzle")))["tutorial"].AsInt;
    }

    [Fact]
    public void ANewGuestRunsTheTutorialFromChipOneToTheMagicMixAndTheSaveReaches23()
    {
        GameScene.BootToWorldMap();
        Shows(TUTORIAL_TYPE.T01_CLICK_CHIP_1_BUTTON);
        Assert.Equal("Tap level 1 to start.", GameScene.Text("tutorial_step1(Clone)/txt_tutorial"));

        // start dialog, helper list, back, play
        GameScene.Tap("chip_01/chip_0star");
        Shows(TUTORIAL_TYPE.T02_CLICK_HELPER_BUTTON);
        GameScene.Tap("btn1_helper");
        Shows(TUTORIAL_TYPE.T03_SELECT_HELPER);
        GameScene.Tap("btn1_choose");
        Shows(TUTORIAL_TYPE.T04_BACK_START_GAME_DIALOG);
        GameScene.Tap("btn1_close");
        Shows(TUTORIAL_TYPE.T05_CLICK_PLAY_BUTTON);
        GameScene.Tap("btn1_play");

        // level 1: the two fixed swaps, the helper's black hole, the goal and star guides on board presses
        Shows(TUTORIAL_TYPE.T06_MATCH3_TIME_1, 600);
        Assert.True(Engine.FramesUntil(GameScene.Idle, 300));
        MainScene.Swap(1, 3, "down");
        Shows(TUTORIAL_TYPE.T07_MATCH3_TIME_2);
        Assert.True(Engine.FramesUntil(GameScene.Idle, 300));
        MainScene.Swap(3, 3, "down");
        Shows(TUTORIAL_TYPE.T08_CLICK_SKILL_BUTTON_AND_PLAY_SKILL_BLACK_HOLE);
        GameScene.Tap("btn3_helper");
        Shows(TUTORIAL_TYPE.T09_FINISH_TARGET_GUIDE, 900);
        Press();
        Shows(TUTORIAL_TYPE.T10_STAR_GUIDE);
        Press();
        Assert.Equal(TUTORIAL_TYPE.NONE, Step);
        PlayToWin("dialog_skill(Clone)", GEM_TYPE.YELLOW, GEM_TYPE.GREEN);
        GameScene.Tap("dialog_skill(Clone)/btn1_close");
        Assert.True(Engine.FramesUntil(() => Engine.Find("dialog_level_completed(Clone)/btn1_close") != null, 300));
        GameScene.Tap("dialog_level_completed(Clone)/btn1_close");

        // the skill book: select, equip on a press, back to the map
        Shows(TUTORIAL_TYPE.T11_CLICK_SKILL_BOOK_BUTTON, 600);
        GameScene.Tap("btn1_skill_book");
        Shows(TUTORIAL_TYPE.T12_SELECT_SKILL_1);
        GameScene.Tap("gui_skill_panel0/btn5_lvl_0");
        Shows(TUTORIAL_TYPE.T13_EQUIP_SKILL);
        GameScene.Tap("dialog_skill_book(Clone)/txt_title");   // a tap anywhere is a mouse press
        Shows(TUTORIAL_TYPE.T14_BACK_WORLD_MAP_TIME);
        GameScene.Tap("dialog_skill_book(Clone)/btn1_close");

        // level 2: mana booster, play, the monster's turn, specials, the stun skill
        Shows(TUTORIAL_TYPE.T15_CLICK_CHIP_2_BUTTON);
        GameScene.Tap("chip_02/chip_0star");
        Shows(TUTORIAL_TYPE.T16_CLICK_BUY_MANA_BOOSTER);
        GameScene.Tap("btn1_buy_booster1");
        Shows(TUTORIAL_TYPE.T17_CLICK_PLAY_BUTTON);
        GameScene.Tap("btn1_play");
        Shows(TUTORIAL_TYPE.T18_MONSTER_TURN_GUIDE, 600);
        Press();
        Shows(TUTORIAL_TYPE.T19_MAKE_SPECIAL_GEMS);
        Press();
        Shows(TUTORIAL_TYPE.T20_PLAY_STUN_SKILL);
        GameScene.Tap("btn3_skill0");
        Assert.Equal(TUTORIAL_TYPE.NONE, Step);
        PlayToWin("dialog_level_completed(Clone)", GEM_TYPE.RED, GEM_TYPE.ORANGE);
        GameScene.Tap("dialog_level_completed(Clone)/btn1_close");

        // level 3: the giant combo, then the magic mix closes on a press
        Assert.True(Engine.FramesUntil(() => Engine.Find("chip_03/chip_0star") != null && Engine.Find("dialog_level_completed(Clone)") == null, 600));
        GameScene.Tap("chip_03/chip_0star");
        GameScene.Tap("btn1_play");
        Shows(TUTORIAL_TYPE.T21_CREATE_GIANT_COMBO, 600);
        Assert.True(Engine.FramesUntil(GameScene.Idle, 300));
        Vector2i cell; string direction;
        Assert.True(FindSwap(out cell, out direction));
        MainScene.Swap(cell.x, cell.y, direction);
        Shows(TUTORIAL_TYPE.T22_MIX_MAGIC_WITH_ANY, 900);
        Assert.True(Engine.FramesUntil(GameScene.Idle, 300));
        Press();
        Assert.True(cTutorialController.Instance.f_IsDoneTutorial());

        // the player quits; the game saves
        Engine.Quit();
        Assert.Equal(23, SavedTutorial());
        Assert.Empty(Engine.Exceptions);
    }
}
