using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Sharing a result on Facebook: the result dialog's share button posts a screenshot to the player's photos.
public class ShareTests
{
    static GameObject Result() { return Engine.Find("dialog_skill(Clone)") ?? Engine.Find("dialog_level_completed(Clone)"); }

    [Fact]
    public void ALevelWonIsSharedToFacebookFromItsResultDialogs()
    {
        GameScene.BootToSplash(GameScene.ReturningPlayer(fb: "100:Ann"));
        FacebookPlayer.LogIn();
        UnityEngine.Random.InitState(1);   // the board's refills, not what the boot drew, decide whether the green matches below win
        GameScene.Tap("chip_01/chip_0star");
        GameScene.Tap("btn1_play");
        Assert.True(Engine.FramesUntil(GameScene.Idle, 600), "the board never waited for a move");
        // level 1: six yellow and six green gems; its skill is unlocked when won
        for (int i = 0; i < 15 && Result() == null; i++)
        {
            Matches.PlayAMatch(g => g == GEM_TYPE.GREEN);
            Assert.True(Engine.FramesUntil(() => GameScene.Idle() || Result() != null, 900), "the board never waited for a move");
        }
        Assert.True(Engine.FramesUntil(() => Engine.Find("dialog_skill(Clone)") != null, 300), "no unlock-skill dialog");
        Engine.Frames(5);
        Assert.Equal("Rock Missile", GameScene.Text("dialog_skill(Clone)/skill_0/txt_skill_title"));

        // the screenshot goes to the player's Facebook photos; until its result is acknowledged no other button works
        GameScene.Tap("dialog_skill(Clone)/btn1_share");
        Assert.Equal("Shared on Facebook!", GameScene.Text("fb_sharing/share_success/txt_share_success"));
        Assert.Null(Engine.Find("fb_sharing/sharing"));
        GameScene.Tap("dialog_skill(Clone)/btn1_close");
        Assert.NotNull(Engine.Find("dialog_skill(Clone)"));
        GameScene.Tap("btn1_share_success");
        Assert.Null(Engine.Find("fb_sharing"));

        // the level-completed dialog after it offers the share as well
        GameScene.Tap("dialog_skill(Clone)/btn1_close");
        Assert.True(Engine.FramesUntil(() => Engine.Find("dialog_level_completed(Clone)/btn1_share") != null, 30), "no share on the level-completed dialog");
        Assert.Empty(Engine.Exceptions);
    }
}

// Moves read from the board of the level in play, as a player picks them.
static class Matches
{
    static readonly (int x, int y) None = (-1, -1);

    // The colour of the free colour gem at c once the gems at a and b have swapped, or -1.
    static int Colour((int x, int y) c, (int x, int y) a, (int x, int y) b)
    {
        c = c == a ? b : c == b ? a : c;
        cGem[,] board = GS_GamePlay.Instance.gemMatrix;
        if (c.x < 0 || c.y < 0 || c.x >= board.GetLength(0) || c.y >= board.GetLength(1)) return -1;
        cGem gem = board[c.x, c.y];
        return gem.f_Is(CHECK_TYPE.CAN_BE_MOVE) && cConverter.Instance.f_IsBasicType(gem.gemType) ? (int)gem.gemType : -1;
    }

    // Whether the gem at c lines up three of its colour once a and b have swapped.
    static bool Lines((int x, int y) c, (int x, int y) a, (int x, int y) b)
    {
        int colour = Colour(c, a, b);
        int run(int dx, int dy) { int n = 0; while (Colour((c.x + dx * (n + 1), c.y + dy * (n + 1)), a, b) == colour) n++; return n; }
        return colour >= 0 && (run(1, 0) + run(-1, 0) >= 2 || run(0, 1) + run(0, -1) >= 2);
    }

    // A swap that lines up three, of a wanted colour where the board has one (past the first SKIP such swaps).
    public static void PlayAMatch(Func<GEM_TYPE, bool> wanted, int skip = 0)
    {
        var swaps = from x in Enumerable.Range(0, 8) from y in Enumerable.Range(0, 8) from step in new[] { (1, 0, "right"), (0, 1, "down") }
                    let a = (x, y) let b = (x + step.Item1, y + step.Item2)
                    where Colour(a, None, None) >= 0 && Colour(b, None, None) >= 0 && (Lines(a, a, b) || Lines(b, a, b))
                    orderby wanted((GEM_TYPE)Colour(a, None, None)) || wanted((GEM_TYPE)Colour(b, None, None)) descending
                    select (x, y, step.Item3);
        var swap = swaps.Skip(skip).First();
        MainScene.Swap(swap.x, swap.y, swap.Item3);
    }
}
