using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The board of cGem on a real level (Assets/Data, opened through the game's own calls): swaps through the
// Player's drag, matches (cRuleChecker), destroys (cDestroyController), refills (cDroppingController),
// the special gems' rules, and empty cells in the scans.
public class BoardTests
{
    // LV7: counted in moves, a plain 8x8 map, a random board (no tutorial layout).
    const int Level = 6;
    static readonly Vector2i[] Steps = { new Vector2i(1, 0), new Vector2i(0, 1) };   // right, down

    static cGem[,] Board { get { return GS_GamePlay.Instance.gemMatrix; } }
    static int W { get { return Board.GetLength(0); } }
    static int H { get { return Board.GetLength(1); } }

    static bool Idle() { return GameScene.Idle(); }

    static int Moves { get { return (int)GS_GamePlay.Instance.m_MoveTimeSupporter.remainMove; } }
    // The shown score; blank until the first points.
    static int Score { get { string t = Engine.Find("txt_scores_number").GetComponent<TextMesh>().text; return t == "" ? 0 : int.Parse(t); } }

    static void OpenLevel()
    {
        GameScene.OpenLevel(Level);
        Assert.True(Moves > 0, "not a level counted in moves");
    }

    static cRuleChecker Checker()
    {
        cRuleChecker checker = new cRuleChecker(Board);
        checker.f_SetMap(GS_GamePlay.Instance.map);
        return checker;
    }

    static string Dir(Vector2i step) { return step.x == 1 ? "right" : "down"; }
    static Vector2i Add(Vector2i a, Vector2i b) { return new Vector2i(a.x + b.x, a.y + b.y); }
    static bool Same(Vector2i a, Vector2i b) { return a.x == b.x && a.y == b.y; }

    static IEnumerable<Vector2i> Cells()
    {
        for (int x = 0; x < W; x++)
            for (int y = 0; y < H; y++)
                yield return new Vector2i(x, y);
    }

    // The gem that will be in cell c once a and b have swapped.
    static cGem AfterSwap(Vector2i c, Vector2i a, Vector2i b)
    {
        Vector2i from = Same(c, a) ? b : Same(c, b) ? a : c;
        return Board[from.x, from.y];
    }

    static bool Basic(Vector2i c) { return Board[c.x, c.y].f_Is(CHECK_TYPE.CAN_BE_MATCH) && cConverter.Instance.f_IsBasicType(Board[c.x, c.y].gemType); }

    static void Exchange(Vector2i a, Vector2i b)
    {
        cGem t = Board[a.x, a.y]; Board[a.x, a.y] = Board[b.x, b.y]; Board[b.x, b.y] = t;
    }

    // Any line GS_GamePlay's swap rules act on at loc: three, four, L/T (bomb) or five (star).
    static bool Lines(cRuleChecker rc, Vector2i loc)
    {
        return rc.f_CheckChap3(loc) || rc.f_CheckChap4(loc) || rc.f_CheckCreateBomb(loc) || rc.f_CheckCreateStar(loc);
    }

    // Reads the board for a swap of two free colour gems after which exactly one of them makes a plain line
    // of three (its cells returned, the moved gem's new cell first), or, with match == false, nothing at all.
    static bool FindSwap(bool match, Func<List<Vector2i>, bool> accept, out Vector2i a, out Vector2i step, out List<Vector2i> line)
    {
        cRuleChecker rc = Checker();
        foreach (Vector2i c in Cells())
            foreach (Vector2i s in Steps)
            {
                a = c; step = s; line = null;
                Vector2i b = Add(a, s);
                if (b.x >= W || b.y >= H || !Basic(a) || !Basic(b) || Board[a.x, a.y].gemType == Board[b.x, b.y].gemType
                    || !Board[a.x, a.y].f_Is(CHECK_TYPE.CAN_BE_MOVE) || !Board[b.x, b.y].f_Is(CHECK_TYPE.CAN_BE_MOVE))
                    continue;
                Exchange(a, b);
                bool lineA = Lines(rc, a), lineB = Lines(rc, b);
                foreach (Vector2i at in new[] { a, b })   // f_CheckChap3 last: it leaves its two cells in the lists
                    if (!rc.f_CheckChap4(at) && !rc.f_CheckCreateBomb(at) && !rc.f_CheckCreateStar(at) && rc.f_CheckChap3(at))
                        line = new[] { at }.Concat(rc.f_GetMatchGemList_MATCH3()).ToList();
                bool basic = line != null && line.All(Basic);
                Exchange(a, b);
                if (!match && !lineA && !lineB) return true;
                if (match && lineA != lineB && basic && accept(line)) return true;
            }
        a = step = new Vector2i(-1, -1); line = null;
        return false;
    }

    static void AssertBoardFullAndResting()
    {
        foreach (Vector2i c in Cells())
            Assert.True(Board[c.x, c.y].f_Is(CHECK_TYPE.CAN_BE_MOVE), "cell " + c.x + "," + c.y + " is " + Board[c.x, c.y].gemVisibleState);
    }

    [Fact]
    public void ASwapThatLinesUpThreeClearsThemRefillsTheBoardScoresAndCostsOneMove()
    {
        OpenLevel();
        Vector2i a, step; List<Vector2i> line;
        Assert.True(FindSwap(true, l => true, out a, out step, out line), "no move of three on the board");
        Vector2i b = Add(a, step);
        // After the swap the moved gem sits in line[0]: it came from the other cell of the pair.
        List<cGem> three = line.Select(c => AfterSwap(c, a, b)).ToList();
        int moves = Moves, score = Score;

        MainScene.Swap(a.x, a.y, Dir(step));
        Assert.True(Engine.FramesUntil(() => Idle() && three.All(g => g.gemVisibleState == GEM_VISIBLE_STATE.DESTROYED), 900), "the three were not cleared");
        AssertBoardFullAndResting();
        Assert.DoesNotContain(Board.Cast<cGem>(), g => three.Contains(g));
        Assert.True(Score > score, "score " + Score + " after " + score);
        Assert.Equal(moves - 1, Moves);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ASwapThatLinesUpNothingSlidesBackAndCostsNoMove()
    {
        OpenLevel();
        Vector2i a, step; List<Vector2i> line;
        Assert.True(FindSwap(false, null, out a, out step, out line), "no swap without a match on the board");
        Vector2i b = Add(a, step);
        cGem first = Board[a.x, a.y], second = Board[b.x, b.y];
        Vector2i home = first.positionTopLeft;
        int moves = Moves, score = Score;

        // The Player's drag, watched frame by frame so the slide out and back is seen.
        MainScene.Drag(a.x, a.y, Dir(step));
        Assert.True(Engine.FramesUntil(() => !Same(first.positionTopLeft, home), 30), "the gem never moved");
        Assert.True(Engine.FramesUntil(() => Idle() && Same(first.positionTopLeft, home), 60), "the gem did not slide back");

        Assert.Same(first, Board[a.x, a.y]);
        Assert.Same(second, Board[b.x, b.y]);
        Assert.True(first.f_Is(CHECK_TYPE.CAN_BE_MOVE) && second.f_Is(CHECK_TYPE.CAN_BE_MOVE), "the pair did not come to rest");
        Assert.Equal(moves, Moves);
        Assert.Equal(score, Score);
    }

    [Fact]
    public void LineAndBombGemsInAMatchDestroyTheirRowColumnAndNeighbourhood()
    {
        OpenLevel();
        foreach (SPECIAL_GEM_TYPE special in new[] { SPECIAL_GEM_TYPE.HORIZON, SPECIAL_GEM_TYPE.VERTICAL, SPECIAL_GEM_TYPE.BOMB })
        {
            // The cells the rule of a special gem at p names: its row, its column, or its 3x3.
            Func<Vector2i, Vector2i, bool> names = (p, c) => special == SPECIAL_GEM_TYPE.HORIZON ? c.y == p.y
                : special == SPECIAL_GEM_TYPE.VERTICAL ? c.x == p.x : Math.Abs(c.x - p.x) <= 1 && Math.Abs(c.y - p.y) <= 1;
            // A line of three along the gem's own line (a bomb takes any), so refills stay out of the blast, and
            // only plain gems in the blast (a special one there would add its own rule's cells).
            Func<List<Vector2i>, bool> fits = l => (special == SPECIAL_GEM_TYPE.BOMB || l.All(c => special == SPECIAL_GEM_TYPE.HORIZON ? c.y == l[0].y : c.x == l[0].x))
                && Cells().Where(c => names(l[1], c)).All(Basic);
            Vector2i a, step; List<Vector2i> line;
            Assert.True(FindSwap(true, fits, out a, out step, out line), "no move of three for " + special);
            Vector2i b = Add(a, step), at = line[1];   // a partner that stays put becomes the special gem
            cGem partner = Board[at.x, at.y];
            partner.f_SetType(cConverter.Instance.f_ConvertToSpecialGemType(partner.gemType, special));
            List<cGem> hit = new List<cGem>(), spared = new List<cGem>();
            foreach (Vector2i c in Cells())
                (names(at, c) || line.Any(l => Same(l, c)) ? hit : spared).Add(AfterSwap(c, a, b));

            MainScene.Swap(a.x, a.y, Dir(step));
            Assert.True(Engine.FramesUntil(() => hit.All(g => g.gemVisibleState == GEM_VISIBLE_STATE.DESTROYED), 600), special + " left cells standing");
            Assert.True(spared.All(g => g.f_Is(CHECK_TYPE.EXIST)), special + " destroyed cells outside its rule");
            Assert.True(Engine.FramesUntil(() => Idle() && cDroppingController.Instance.f_DroppingDone(), 900), "no rest after " + special);
            AssertBoardFullAndResting();
        }
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void EmptyAndSpaceCellsAreNoGemsToTheExistCheckTheMatcherAndTheHints()
    {
        OpenLevel();
        cMap map = GS_GamePlay.Instance.map;
        // Row 0 keeps Y Y G Y and the rest of the board is emptied, as the game empties a cell that turns into
        // something else: moving the third Y left onto G is the only move.
        foreach (Vector2i c in Cells())
            if (c.y != 0 || c.x > 3) Board[c.x, c.y].f_Destroy_Force_Without_Generate_New_And_Effect();
        GEM_TYPE[] row = { GEM_TYPE.YELLOW, GEM_TYPE.YELLOW, GEM_TYPE.GREEN, GEM_TYPE.YELLOW };
        for (int x = 0; x < 4; x++) Board[x, 0].f_SetType(row[x]);
        Assert.Equal(3, Checker().f_GetHints().Count);

        // G's cell becomes a space cell of the map, built as GS_GamePlay builds a cell from the generator's colour (here YELLOW).
        map.f_GetMapItemInfo(2, 0).f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.SPACE);
        Board[2, 0].f_SetTypeAndStateNormal(GEM_TYPE.YELLOW, map.f_GetMapItemInfo(2, 0));

        Assert.Equal(3, Board.Cast<cGem>().Count(g => g.f_Is(CHECK_TYPE.EXIST)));
        Assert.False(Board[2, 0].f_Is(CHECK_TYPE.EXIST));
        cRuleChecker rc = Checker();
        Assert.False(Lines(rc, new Vector2i(1, 0)), "the space cell counted in a line");
        Assert.Empty(rc.f_GetHints());   // no move left: the game would shuffle
        Assert.Empty(Engine.Exceptions);
    }
}
