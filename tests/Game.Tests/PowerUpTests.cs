using UnityEngine;
using Xunit;

// The in-level power-ups on level 1: hammer and magic gem, bought with runes when out.
public class PowerUpTests
{
    static cDataManager Data { get { return cDataManager.Instance; } }

    [Fact]
    public void HammerAndMagicAreBoughtWithRunesWhenOutThenBreakOrChangeTheTappedGem()
    {
        LevelTests.StartDialog();
        LevelTests.Play();

        // no hammer and no runes: the hammer shop, then the rune shop
        GameScene.Tap("btn2_power_hammer");
        Assert.True(LevelTests.WaitFor(DIALOG_TYPE.BUY_HAMMER, 30), "no hammer shop: " + LevelTests.Dialog);
        GameScene.Tap("btn1_buy_hammer");
        Assert.True(LevelTests.WaitFor(DIALOG_TYPE.BUY_MORE_RUNE, 30), "no rune shop: " + LevelTests.Dialog);
        GameScene.Tap("btn1_close");
        Assert.True(LevelTests.WaitFor(DIALOG_TYPE.BUY_HAMMER, 30), "not back to the hammer shop: " + LevelTests.Dialog);

        // 40 runes: 3 hammers for 20, then 1 magic gem for 20
        Data.f_AddRunes(40);
        GameScene.Tap("btn1_buy_hammer");
        Assert.True(LevelTests.WaitFor(DIALOG_TYPE.NONE, 30), "the shop stayed");
        Assert.Equal("3", GameScene.Text("txt_powerup_hammer"));
        Assert.Equal(20, Data._totalRunes);
        GameScene.Tap("btn2_power_magic");
        Assert.True(LevelTests.WaitFor(DIALOG_TYPE.BUY_MAGIC, 30), "no magic shop");
        GameScene.Tap("btn1_buy_magic_gem");
        Assert.True(LevelTests.WaitFor(DIALOG_TYPE.NONE, 30), "the shop stayed");
        Assert.Equal("1", GameScene.Text("txt_powerup_magic"));
        Assert.Equal(0, Data._totalRunes);

        // the hammer breaks the tapped gem, the magic turns the tapped gem into a magic gem; no move is used
        int moves = (int)GS_GamePlay.Instance.m_MoveTimeSupporter.remainMove;
        cGem hit = LevelTests.Board[3, 3];
        GameScene.Tap("btn2_power_hammer");
        LevelTests.ClickCell(3, 3);
        Assert.True(Engine.FramesUntil(() => GameScene.Idle() && hit.gemVisibleState == GEM_VISIBLE_STATE.DESTROYED, 600), "the hammer broke nothing");
        Assert.Equal("2", GameScene.Text("txt_powerup_hammer"));
        GameScene.Tap("btn2_power_magic");
        LevelTests.ClickCell(4, 4);
        Assert.True(Engine.FramesUntil(() => GameScene.Idle() && LevelTests.Board[4, 4].gemType == GEM_TYPE.MAGIC, 600), "no magic gem");
        Assert.Equal("0", GameScene.Text("txt_powerup_magic"));
        Assert.Equal(moves, (int)GS_GamePlay.Instance.m_MoveTimeSupporter.remainMove);
        Assert.Contains("H2_A0_M0", Data.m_BoosterDataManager.f_GetDataForSaving());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ASelectedPowerUpIsLetGoByASecondTapAndByTheOtherOneWhenThatIsOut()
    {
        LevelTests.StartDialog();
        LevelTests.Play();
        Data.f_AddRunes(20);
        GameScene.Tap("btn2_power_magic");
        Assert.True(LevelTests.WaitFor(DIALOG_TYPE.BUY_MAGIC, 30), "no magic shop");
        GameScene.Tap("btn1_buy_magic_gem");
        Assert.True(LevelTests.WaitFor(DIALOG_TYPE.NONE, 30), "the shop stayed");

        // the highlighted magic gem takes the second tap and lets go
        GameScene.Tap("btn2_power_magic");
        Assert.False(GameScene.Idle(), "the magic gem was not selected");
        GameScene.Tap("btn2_power_magic");
        Assert.True(GameScene.Idle(), "the magic gem stayed selected");

        // with no hammer the hammer opens its shop and lets the magic gem go, so the next tap selects it again
        GameScene.Tap("btn2_power_magic");
        GameScene.Tap("btn2_power_hammer");
        Assert.True(LevelTests.WaitFor(DIALOG_TYPE.BUY_HAMMER, 30), "no hammer shop");
        GameScene.Tap("btn1_close");
        Assert.True(LevelTests.WaitFor(DIALOG_TYPE.NONE, 30), "the shop stayed");
        GameScene.Tap("btn2_power_magic");
        Assert.False(GameScene.Idle(), "the magic gem was not selected again");
    }
}
