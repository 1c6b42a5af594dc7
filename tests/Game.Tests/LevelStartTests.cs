/*
 * Boots returning players whose saves open a given chip, then drives the level's start dialog
 * through taps. The first test plays level 5 on its last energy and leaves through the in-game
 * menu; play then opens the buy-energy dialog instead, and closing that returns to the start
 * dialog. The second chooses the built-in helper in level 7's start dialog, uses its skill on the
 * board, and checks that it scores without spending a move and does nothing when tapped again.
 */
using UnityEngine;
using Xunit;

// The level's start dialog (START_GAMEPLAY): play spends energy, none left offers energy; the helper chosen
// there plays its skill once on the board.
public class LevelStartTests
{
    static DIALOG_TYPE Dialog { get { return WorldMapTests.Dialog; } }

    [Fact]
    public void PlayingALevelSpendsEnergyAndWithNoneLeftPlayOffersEnergyInstead()
    {
        // won: 4 marks levels 1 to 4 won, so chip_05 is the open chip; energy 1 leaves exactly one
        // play.
        GameScene.BootToWorldMap(GameScene.ReturningPlayer(won: 4, coins: 5000, runes: 100, energy: 1));
        Assert.Equal("1/5", GameScene.Text("txt_energy_value"));
        GameScene.Tap("chip_05/chip_0star");
        GameScene.Tap("btn1_play");
        Assert.True(Engine.FramesUntil(GameScene.Idle, 600), "the level did not start");
        Assert.Equal(GAME_STATE.GAMEPLAY, cMain.Instance.f_GetGameState());

        GameScene.Tap("btn1_igm");
        GameScene.Tap("btn1_igm_exit");
        GameScene.Tap("btn1_exit_confirm");
        WorldMapTests.MapReady();
        Assert.Equal("0/5", GameScene.Text("txt_energy_value"));
        // With energy now below 5 the regen timer runs, and it shows under thirty minutes left.
        Assert.StartsWith("29:", GameScene.Text("regen_energy/txt_regen_energy_time"));

        GameScene.Tap("chip_05/chip_0star");
        GameScene.Tap("btn1_play");
        Assert.Equal(DIALOG_TYPE.BUY_ENERGY, Dialog);
        Assert.Equal(GAME_STATE.WORLDMAP, cMain.Instance.f_GetGameState());
        GameScene.Tap("btn1_close");
        // Closing the energy offer goes back to the level's start dialog, not to the map.
        Assert.Equal(DIALOG_TYPE.START_GAMEPLAY, Dialog);   // back to the level's start
        Assert.Equal("Score 6000", GameScene.Text("txt_088_goal_score_number"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheChosenHelperPlaysItsSkillOnceOnTheBoard()
    {
        GameScene.BootToWorldMap(GameScene.ReturningPlayer(won: 6, coins: 5000, runes: 100));
        GameScene.Tap("chip_07/chip_0star");
        GameScene.Tap("btn1_helper");
        Assert.Equal(DIALOG_TYPE.HELPER, Dialog);
        Assert.Equal("Mibetor", GameScene.Text("gui_helper_panel0/txt_093_helper_name"));   // the built-in helper
        Assert.Equal("Black Hole", GameScene.Text("gui_helper_panel0/txt_095_helper_skill_name"));
        GameScene.Tap("gui_helper_panel0/btn1_choose");
        Assert.NotNull(Engine.Find("btn1_choose/gui_check"));
        GameScene.Tap("btn1_close");
        Assert.Equal(DIALOG_TYPE.START_GAMEPLAY, Dialog);
        // The start dialog's helper slot now shows the chosen skill's sprite.
        Assert.Equal("skill_001black_hole3", Engine.Find("gui_skill_helper").GetComponent<SpriteRenderer>().sprite.name);

        GameScene.Tap("btn1_play");
        Assert.True(Engine.FramesUntil(GameScene.Idle, 600), "the level did not start");
        // The score text is empty before any point is scored, so the int.Parse below runs only
        // after the skill has scored.
        Assert.Equal("", GameScene.Text("txt_scores_number"));
        GameScene.Tap("btn3_helper");
        Assert.True(Engine.FramesUntil(GameScene.Idle, 600), "the skill never ended");
        string score = GameScene.Text("txt_scores_number");
        Assert.True(int.Parse(score) > 0, "the helper's skill scored nothing");
        Assert.Equal("22", GameScene.Text("txt_moves_number"));   // no move spent

        GameScene.Tap("btn3_helper");   // once a level
        // Sixty frames later the board is still idle and the score is unchanged, so the second tap
        // started nothing.
        Engine.Frames(60);
        Assert.True(GameScene.Idle());
        Assert.Equal(score, GameScene.Text("txt_scores_number"));
        Assert.Empty(Engine.Exceptions);
    }
}
