/*
 * The tests build bare map cells from stacked layer types to check what f_Is reports as blocked
 * and how f_DestroyItem peels layers, and only the last test boots the game to check a level's
 * generated starting board. Cells come from Cell, which stacks layers without sprites in argument
 * order, so the first two tests need no scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The board's cells (what a map item blocks, how its layers break) and the level's starting board.
public class BoardSetupTests
{
    [Fact]
    public void MapItemMasksDecideWhatACellBlocks()
    {
        cMapItemInfo stone = Cell(MAP_ITEM_TYPE.STONE);
        cMapItemInfo root = Cell(MAP_ITEM_TYPE.ROOT);
        cMapItemInfo glass = Cell(MAP_ITEM_TYPE.GLASS_1_LAYER);
        cMapItemInfo hole = Cell(MAP_ITEM_TYPE.SPACE);

        // f_Is answers "blocked" (cMap negates IS_CAN_MATCH, IS_CAN_DESTROY_GEM and IS_CAN_DROP_THROUGHT)
        Assert.True(stone.f_Is(MAP_ITEM_CHECK_TYPE.IS_CAN_MATCH));
        Assert.True(stone.f_Is(MAP_ITEM_CHECK_TYPE.IS_CAN_DROP_THROUGHT));
        // A root leaves its gem free to match but blocks destroying it and dropping through.
        Assert.False(root.f_Is(MAP_ITEM_CHECK_TYPE.IS_CAN_MATCH));
        Assert.True(root.f_Is(MAP_ITEM_CHECK_TYPE.IS_CAN_DESTROY_GEM));
        Assert.True(root.f_Is(MAP_ITEM_CHECK_TYPE.IS_CAN_DROP_THROUGHT));
        // A space cell reports IS_SPACE yet lets gems drop through.
        Assert.True(hole.f_Is(MAP_ITEM_CHECK_TYPE.IS_SPACE));
        Assert.False(hole.f_Is(MAP_ITEM_CHECK_TYPE.IS_CAN_DROP_THROUGHT));
        // Every check value is tried, so any check that glass starts to block fails here by name.
        foreach (MAP_ITEM_CHECK_TYPE check in Enum.GetValues(typeof(MAP_ITEM_CHECK_TYPE)))
        {
            Assert.False(glass.f_Is(check), "glass blocks " + check);
        }
    }

    [Fact]
    public void SandUnderGlassBreaksByAMatchBesideItButARootOnlyByADirectHit()
    {
        // Sand is added last, so it sits on top of the glass and is what the near hit below
        // removes.
        cMapItemInfo cell = Cell(MAP_ITEM_TYPE.GLASS_1_LAYER, MAP_ITEM_TYPE.SAND);
        cell.f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.SAND);   // a duplicate is refused: one hit clears it
        Assert.True(cell.f_Is(MAP_ITEM_CHECK_TYPE.IS_CLOSE_DESTROY_ITEM));

        MAP_ITEM_DESTROYED_INFO hit = cell.f_DestroyItem(DESTROY_MAP_ITEM_LAYER_TYPE.NEAR_TOP_LAYER);
        Assert.True(hit.m_IsDestroyed);
        Assert.Equal(MAP_ITEM_TYPE.SAND, hit.m_PieceType);
        Assert.False(cell.f_Is(MAP_ITEM_CHECK_TYPE.IS_CAN_MATCH));
        Assert.True(cell.f_HasType(MAP_ITEM_TYPE.GLASS_1_LAYER));
        // With the sand gone, the glass is the only layer left, so a direct bottom hit removes it
        // and the cell ends empty.
        Assert.Equal(MAP_ITEM_TYPE.GLASS_1_LAYER, cell.f_DestroyItem(DESTROY_MAP_ITEM_LAYER_TYPE.DIRECT_BOTTOM_LAYER).m_PieceType);
        Assert.True(cell.f_IsNone());

        cMapItemInfo root = Cell(MAP_ITEM_TYPE.ROOT);
        Assert.False(root.f_Is(MAP_ITEM_CHECK_TYPE.IS_CLOSE_DESTROY_ITEM));
        // A near hit leaves a root standing; only a direct top hit breaks it, after which it no
        // longer blocks dropping through.
        Assert.False(root.f_DestroyItem(DESTROY_MAP_ITEM_LAYER_TYPE.NEAR_TOP_LAYER).m_IsDestroyed);
        Assert.True(root.f_DestroyItem(DESTROY_MAP_ITEM_LAYER_TYPE.DIRECT_TOP_LAYER).m_IsDestroyed);
        Assert.False(root.f_Is(MAP_ITEM_CHECK_TYPE.IS_CAN_DROP_THROUGHT));
    }

    /// <summary>
    /// Layers stack in argument order, the last ending on top.
    /// </summary>
    static cMapItemInfo Cell(params MAP_ITEM_TYPE[] layers)
    {
        cMapItemInfo cell = new cMapItemInfo();
        foreach (MAP_ITEM_TYPE layer in layers) cell.f_AddNewMapItemWithoutSpriteX(layer);
        return cell;
    }

    [Fact]
    public void ALevelBoardUsesTheFirstKColoursAndStartsWithoutAMatch()
    {
        GameScene.BootToSplash();
        cGameplayDataManager levels = cDataManager.Instance.m_GameplayDataManager;
        // Index 0 is level 1.
        levels.f_SetPlayingLevel_ForNormalGameplay(0);
        Assert.Equal(5, levels.f_GetData_PlayingLevel().m_GemKind);   // level 1: K = 5

        GEM_TYPE[,] board = levels.f_GenerateGemData();
        GEM_TYPE[] firstFive = { GEM_TYPE.YELLOW, GEM_TYPE.GREEN, GEM_TYPE.ORANGE, GEM_TYPE.RED, GEM_TYPE.PURPLE };
        // The distinct colours must equal the first five exactly: a missing colour or a sixth
        // fails.
        Assert.Equal(firstFive.OrderBy(g => g), board.Cast<GEM_TYPE>().Distinct().OrderBy(g => g));
        for (int x = 0; x < board.GetLength(0); x++)
        {
            for (int y = 0; y < board.GetLength(1); y++)
            {
                // Each cell is compared with the two before it in its column and row, so any run
                // of three is caught at its last cell; y > 1 and x > 1 keep the indices in range.
                Assert.False(y > 1 && board[x, y] == board[x, y - 1] && board[x, y] == board[x, y - 2], "column match at " + x + "," + y);
                Assert.False(x > 1 && board[x, y] == board[x - 1, y] && board[x, y] == board[x - 2, y], "row match at " + x + "," + y);
            }
        }

        // the cells a tutorial board leaves unset keep GEM_TYPE's default, which must be a real colour
        List<GEM_TYPE> colours = cDataManager.Instance.f_GetBasicGemList();
        Assert.All(cTutorialController.Instance.f_GetGemTypeArray(0).Cast<GEM_TYPE>(), g => Assert.Contains(g, colours));
    }
}
