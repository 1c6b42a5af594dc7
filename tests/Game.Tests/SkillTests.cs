using System;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// Skills on level 7 (a plain 8x8 board; its monster throws trunks every 6 moves): the player's skills with
// their mana, cooldown and two clicks, and the monster's countdown, cast and stun.
public class SkillTests
{
    const int Level = 6;
    static string Turn { get { return GameScene.Text("monster/txt_skill_turn"); } }
    static string Mana { get { return GameScene.Text("txt_mp"); } }

    static void SwapAndRest()
    {
        LevelTests.SwapAny();
        Assert.True(Engine.FramesUntil(GameScene.Idle, 900), "the board never came to rest");
    }

    static int Trunks()
    {
        cMap map = GS_GamePlay.Instance.map;
        int n = 0;
        for (int x = 0; x < LevelTests.Board.GetLength(0); x++)
            for (int y = 0; y < LevelTests.Board.GetLength(1); y++)
                n += (map.f_IsAlreadyHasTrunkType(x, y, true) ? 1 : 0) + (map.f_IsAlreadyHasTrunkType(x, y, false) ? 1 : 0);
        return n;
    }

    // Rock Missile (300 mana, 5 moves' cooldown) and Lightning Spear (500 mana; a second click picks its cells).
    [Fact]
    public void UserSkillsChargeManaCoolDownAndTheSpearWaitsForItsCell()
    {
        LevelTests.StartDialog(0, Level, () =>
        {
            cUserSkillDataManager skills = cDataManager.Instance.m_UserSkillDataManager;
            skills.f_UnlockSkill(0); skills.f_SelectSkill(0);
            skills.f_UnlockSkill(9); skills.f_SelectSkill(9);
        });
        LevelTests.Play();
        GS_GamePlay.Instance.f_AddMana(800);   // as matches fill it
        Engine.Frames(2);
        Assert.Equal("800", Mana);

        GameScene.Tap("btn3_skill0");
        Assert.True(Engine.FramesUntil(GameScene.Idle, 300), "the skill never ended");
        Assert.Equal("500", Mana);
        Assert.Equal("5", GameScene.Text("btn3_skill0/txt_countdown"));
        SwapAndRest();
        Assert.Equal("4", GameScene.Text("btn3_skill0/txt_countdown"));
        int mana = int.Parse(Mana);
        GameScene.Tap("btn3_skill0");   // cooling down: nothing
        Engine.Frames(10);
        Assert.Equal(mana.ToString(), Mana);

        // the spear: a tap, then the cell; a plus of 5 cells breaks around it
        cGem[] plus = { LevelTests.Board[3, 3], LevelTests.Board[2, 3], LevelTests.Board[4, 3], LevelTests.Board[3, 2], LevelTests.Board[3, 4] };
        GameScene.Tap("btn3_skill1");
        Engine.Frames(10);
        Assert.Equal(mana.ToString(), Mana);   // charged only on the cell's click
        LevelTests.ClickCell(3, 3);
        Assert.Equal((mana - 500).ToString(), Mana);
        Assert.True(Engine.FramesUntil(() => plus.All(g => g.gemVisibleState == GEM_VISIBLE_STATE.DESTROYED), 300), "the spear broke no plus");
        Assert.True(Engine.FramesUntil(GameScene.Idle, 900), "the board never came to rest");
        Assert.Empty(Engine.Exceptions);
    }

    // The monster counts its turn down on each matching move, casts its skill at 0 (trunks on the board) and
    // starts again; Rock Missile stuns it, so the next move leaves the count.
    [Fact]
    public void TheMonsterCountsDownCastsItsSkillAndIsStunnedByRockMissile()
    {
        LevelTests.StartDialog(0, Level, () =>
        {
            cDataManager.Instance.m_UserSkillDataManager.f_UnlockSkill(0);
            cDataManager.Instance.m_UserSkillDataManager.f_SelectSkill(0);
        });
        UnityEngine.Random.InitState(1);   // a board whose first swap sets off no long chain, whatever the boot drew
        LevelTests.Play();
        int turn = cDataManager.Instance.m_GameplayDataManager.f_GetMonsterSkillInfo(Level).m_Turn;
        Assert.Equal(turn.ToString(), Turn);
        SwapAndRest();
        Assert.Equal((turn - 1).ToString(), Turn);
        // the moves up to the last one, as the game counts them after each match
        while (Turn != "1") cMonsterSkillController.Instance.f_NewMoves();
        Assert.Equal(0, Trunks());
        SwapAndRest();
        Assert.Equal(4, Trunks());
        Assert.Equal(turn.ToString(), Turn);

        GS_GamePlay.Instance.f_AddMana(300);
        GameScene.Tap("btn3_skill0");
        Assert.True(Engine.FramesUntil(GameScene.Idle, 300), "the skill never ended");
        SwapAndRest();
        Assert.Equal(turn.ToString(), Turn);
        Assert.Empty(Engine.Exceptions);
    }

    // A board with room for fewer trunks than the monster throws (every gem but one under snow): it throws what
    // fits, and the cast ends.
    [Fact]
    public void AMonsterWithRoomForFewerTrunksThrowsWhatFits()
    {
        LevelTests.StartDialog(0, Level);
        LevelTests.Play();
        while (Turn != "1") cMonsterSkillController.Instance.f_NewMoves();
        LevelTests.SwapAny();
        Assert.True(Engine.FramesUntil(() => Turn == "0", 900), "the monster never began its cast");
        foreach (cGem gem in LevelTests.Board)
            if (gem != LevelTests.Board[3, 3]) gem.f_AddPlusState(GEM_PLUS_TYPE.SNOW);
        Task<bool> cast = Task.Run(() => Engine.FramesUntil(() => Turn != "0", 300));
        Assert.True(cast.Wait(TimeSpan.FromSeconds(30)) && cast.Result, "the cast never ended");
        Assert.Equal(1, Trunks());
        Assert.Empty(Engine.Exceptions);
    }
}
