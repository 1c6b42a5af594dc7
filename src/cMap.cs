using System.Collections.Generic;
using ConstantVariable;
using UnityEngine;



/// <summary>
/// Owns every unit it creates: the background tiles in m_SpriteList and the item units attached
/// inside each cMapItemInfo, which f_Unload and f_Retry release. Positions are [column, row]
/// throughout.
/// </summary>
public class cMap
{
    private int m_MapID;                                                        // map id
    private List<cUnit> m_SpriteList = new List<cUnit>();                       // sprites
    private cMapItemInfo[,] m_MapItemMatrix;                                    // map item set [x,y]
    /// <summary>
    /// f_SetTrunk and f_SetMist add a location here at most once, and f_NewMoves drops it once
    /// nothing at that location is counting any more.
    /// </summary>
    private List<Vector2i> m_CountingList = new List<Vector2i>();              // mist, trunk : [counting, counting,...]
    /// <summary>
    /// Spread sources for f_GenerateDesertAnt, which picks from this list by index. Entries leave
    /// through f_SetDestroyDesertAnt or f_ClearMapItem_BlackHole.
    /// </summary>
    private List<Vector2i> m_DesertAntLocationList = new List<Vector2i>();    // desert ant locations
    /// <summary>
    /// Used only for the upper-bound check in f_IsSpaceType; the matrices themselves are sized from
    /// m_BoardColumns and m_BoardRows.
    /// </summary>
    private Vector2i m_BoardSize;                                               // (width, height)
    /// <summary>
    /// Starting gem per cell: BLUE unless the level texture marks the cell as BUSH or CACTUS_BOMB.
    /// </summary>
    private GEM_TYPE[,] m_GemTypeMatrix;
    /// <summary>
    /// Set when an ant is destroyed. The next f_NewMoves skips the ant spread and clears the flag,
    /// so destroying an ant costs the ants one spread.
    /// </summary>
    private bool m_DesertAntHasChange = false;

    // Constructor

    public cMap(int id)
    {
        // Every cell gets its own cMapItemInfo and a BLUE gem before parsing. The parse only adds
        // items and overrides gem types for cells whose colour asks for it.
        m_BoardSize = cGlobalSettings.Instance._BoardSize;
        
        // Initialize map item [column,row]
        m_MapItemMatrix = new cMapItemInfo[cGlobalSettings.Instance.m_BoardColumns, cGlobalSettings.Instance.m_BoardRows];
        for (int i = 0; i < cGlobalSettings.Instance.m_BoardColumns; ++i)
        {
            for (int j = 0; j < cGlobalSettings.Instance.m_BoardRows; ++j)
            {
                m_MapItemMatrix[i, j] = new cMapItemInfo();
            }
        }
        
        // Initialize gem type
        m_GemTypeMatrix = new GEM_TYPE[cGlobalSettings.Instance.m_BoardColumns, cGlobalSettings.Instance.m_BoardRows];
        for (int i = 0; i < cGlobalSettings.Instance.m_BoardColumns; ++i)
        {
            for (int j = 0; j < cGlobalSettings.Instance.m_BoardRows; ++j)
            {
                m_GemTypeMatrix[i, j] = GEM_TYPE.BLUE;
            }
        }

        // Load map texture
        m_MapID = id + 1;
        // The stored id is one above the argument, so id 0 loads "map1" (or "boss1" or "battle1").
        // The parse must run first: f_GenerateSprites asks f_IsSpaceType per cell to choose a
        // floor or space tile, and f_GenerateMapItems creates units for the parsed items.
        f_LoadMapAndParseInfo(m_MapID);
        
        // sprite and map item
        f_GenerateSprites();
        f_GenerateMapItems();
    }

    /// <summary>
    /// Maps an item type to a new unit parented under the gameplay root. Glass without ice (alone
    /// or under sand) draws at S23; ice, glass under ice, sand, trunks, stone and root draw at S28.
    /// Both sit above the S22 floor tiles. Types with no case, such as SPACE, yield null, which is
    /// why f_GenerateMapItems skips SPACE before calling here.
    /// </summary>
    public static cUnit f_CreateUnit(MAP_ITEM_TYPE pieceType, int additional = 0)
    {
        switch (pieceType)
        {
            case MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_ICE_2_LAYER:
            {
                cUnit newUnit = new cUnit("map_item_025glass_2_layer_under_ice_2_layer", "GUI", SORT_ORDER_GUI.S28);
                newUnit.f_SetParent(GS_GamePlay.Instance.parentGO);
                return newUnit;
            }

            case MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_ICE_2_LAYER:
            {
                cUnit newUnit = new cUnit("map_item_023glass_1_layer_under_ice_2_layer", "GUI", SORT_ORDER_GUI.S28);
                newUnit.f_SetParent(GS_GamePlay.Instance.parentGO);
                return newUnit;
            }

            case MAP_ITEM_TYPE.ICE_2_LAYER:
            {
                cUnit newUnit = new cUnit("map_item_021ice_2_layer", "GUI", SORT_ORDER_GUI.S28);
                newUnit.f_SetParent(GS_GamePlay.Instance.parentGO);
                return newUnit;
            }

            case MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_ICE_1_LAYER:
            {
                cUnit newUnit = new cUnit("map_item_024glass_2_layer_under_ice_1_layer", "GUI",
                    SORT_ORDER_GUI.S28);
                newUnit.f_SetParent(GS_GamePlay.Instance.parentGO);
                return newUnit;
            }

            case MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_ICE_1_LAYER:
            {
                cUnit newUnit = new cUnit("map_item_022glass_1_layer_under_ice_1_layer", "GUI",
                    SORT_ORDER_GUI.S28);
                newUnit.f_SetParent(GS_GamePlay.Instance.parentGO);
                return newUnit;
            }

            case MAP_ITEM_TYPE.ICE_1_LAYER:
            {
                cUnit newUnit = new cUnit("map_item_020ice_1_layer", "GUI", SORT_ORDER_GUI.S28);
                newUnit.f_SetParent(GS_GamePlay.Instance.parentGO);
                return newUnit;
            }

            case MAP_ITEM_TYPE.MIST:
            {
                // Mist is a particle whose name ends in the variant number, so additional 2 loads
                // "particle_smoke2"; every other case ignores additional.
                cUnit newUnit = new cUnit(UNIT_TYPE.PARTICLE, "particle_smoke" + additional);
                newUnit.f_SetParent(GS_GamePlay.Instance.parentGO);
                return newUnit;
            }

            case MAP_ITEM_TYPE.DESERT_ANT:
            {
                // The ant is a prefab rather than a GUI sprite, so no sort order is passed here.
                cUnit newUnit = new cUnit(UNIT_TYPE.PREFAB, "map_item_ant");
                newUnit.f_SetParent(GS_GamePlay.Instance.parentGO);
                return newUnit;
            }

            case MAP_ITEM_TYPE.SAND:
            {
                cUnit newUnit = new cUnit("map_item_008sand", "GUI", SORT_ORDER_GUI.S28);
                newUnit.f_SetParent(GS_GamePlay.Instance.parentGO);
                return newUnit;
            }

            case MAP_ITEM_TYPE.GLASS_1_LAYER:
            {
                cUnit newUnit = new cUnit("map_item_004glass_1_layer", "GUI", SORT_ORDER_GUI.S23);
                newUnit.f_SetParent(GS_GamePlay.Instance.parentGO);
                return newUnit;
            }

            case MAP_ITEM_TYPE.GLASS_2_LAYER:
            {
                cUnit newUnit = new cUnit("map_item_005glass_2_layer", "GUI", SORT_ORDER_GUI.S23);
                newUnit.f_SetParent(GS_GamePlay.Instance.parentGO);
                return newUnit;
            }

            case MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_SAND:
            {
                cUnit newUnit = new cUnit("map_item_006glass_1_layer_under_sand", "GUI",
                    SORT_ORDER_GUI.S23);
                newUnit.f_SetParent(GS_GamePlay.Instance.parentGO);
                return newUnit;
            }

            case MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_SAND:
            {
                cUnit newUnit = new cUnit("map_item_007glass_2_layer_under_sand", "GUI",
                    SORT_ORDER_GUI.S23);
                newUnit.f_SetParent(GS_GamePlay.Instance.parentGO);
                return newUnit;
            }

            case MAP_ITEM_TYPE.TRUNK_BOTTOM:
            {
                cUnit newUnit = new cUnit("map_item_001bough1", "GUI", SORT_ORDER_GUI.S28);
                newUnit.f_SetParent(GS_GamePlay.Instance.parentGO);
                return newUnit;
            }

            case MAP_ITEM_TYPE.TRUNK_RIGHT:
            {
                cUnit newUnit = new cUnit("map_item_001bough2", "GUI", SORT_ORDER_GUI.S28);
                newUnit.f_SetParent(GS_GamePlay.Instance.parentGO);
                return newUnit;
            }

            case MAP_ITEM_TYPE.STONE:
            {
                cUnit newUnit = new cUnit("map_item_010stone", "GUI", SORT_ORDER_GUI.S28);
                newUnit.f_SetParent(GS_GamePlay.Instance.parentGO);
                return newUnit;
            }

            case MAP_ITEM_TYPE.ROOT:
            {
                cUnit newUnit = new cUnit("map_item_011root", "GUI", SORT_ORDER_GUI.S28);
                newUnit.f_SetParent(GS_GamePlay.Instance.parentGO);
                return newUnit;
            }
        }

        return null;
    }

    /// <summary>
    /// Resets the level in place. The background tiles in m_SpriteList stay, while counters, ant
    /// state, item units and gem types are rebuilt from the same texture.
    /// </summary>
    public void f_Retry()
    {
        m_DesertAntHasChange = false;
        m_CountingList.Clear();
        m_DesertAntLocationList.Clear();
        
        // unload resource
        for (int i = 0; i < cGlobalSettings.Instance.m_BoardColumns; ++i)
        {
            for (int j = 0; j < cGlobalSettings.Instance.m_BoardRows; ++j)
            {
                m_MapItemMatrix[i, j].f_UnloadResource();
            }
        }

        for (int i = 0; i < cGlobalSettings.Instance.m_BoardColumns; ++i)
        {
            for (int j = 0; j < cGlobalSettings.Instance.m_BoardRows; ++j)
            {
                // Reset before the parse, because the parse only writes BUSH or CACTUS_BOMB cells,
                // and callers can change this array through f_GetGemTypeMatrix.
                m_GemTypeMatrix[i, j] = GEM_TYPE.BLUE;
            }
        }

        
        // Initialize and map item
        f_LoadMapAndParseInfo(m_MapID);
        // Same order as the constructor: parse, then create units. f_GenerateMapItems refills
        // m_DesertAntLocationList through f_SetDesertAnt, which is why that list was cleared
        // above.
        f_GenerateMapItems();
    }

    /// <summary>
    /// Releases the floor tiles first and empties m_SpriteList, then releases each cell's
    /// resources. Unlike f_Retry, nothing is rebuilt, and both matrices stay allocated.
    /// </summary>
    public void f_Unload()
    {
        // unload resource
        for (int i = 0; i < m_SpriteList.Count; ++i)
        {
            m_SpriteList[i].f_UnloadResource();
        }

        m_SpriteList.Clear();

        for (int i = 0; i < cGlobalSettings.Instance.m_BoardColumns; ++i)
        {
            for (int j = 0; j < cGlobalSettings.Instance.m_BoardRows; ++j)
            {
                m_MapItemMatrix[i, j].f_UnloadResource();
            }
        }
        
        
    }

    /// <summary>
    /// Returns the live array rather than a copy, so callers read and can change this map's
    /// starting gem types.
    /// </summary>
    public GEM_TYPE[,] f_GetGemTypeMatrix()
    {
        return m_GemTypeMatrix;
    }

    // mist
    public void f_NewMoves()
    {
        // mist, trunk : countingList = [(x, y), (x, y), ...]
        for (int i = 0; i < m_CountingList.Count; ++i)
        {
            // Each counted location is visited in turn. A trunk is removed when, after f_Counting,
            // its m_CountingNumber equals 5, and mist when it equals 4.
            int x = m_CountingList[i].x;
            int y = m_CountingList[i].y;

            // Set true even when the item is removed this turn, so the location stays one more
            // call and is dropped the next time it holds no trunk or mist, for example after a
            // black hole cleared it.
            bool needCountNextTime = false;
            for (int j = 0; j < m_MapItemMatrix[x, y].m_PieceTypeAndSpriteXList.Count; ++j)
            {
                MAP_ITEM_TYPE_AND_SPRITEX item = m_MapItemMatrix[x, y].m_PieceTypeAndSpriteXList[j];
                switch (item.m_MapItemType)
                {
                    case MAP_ITEM_TYPE.TRUNK_RIGHT:
                    case MAP_ITEM_TYPE.TRUNK_BOTTOM:
                        needCountNextTime = true;
                        item.f_Counting();
                        if (item.m_CountingNumber == 5)
                        {
                            m_MapItemMatrix[x, y].f_RemoveMapItem(item.m_MapItemType);
                        }

                        else
                        {
                            // Writes the counted item back into slot j so the new count is there
                            // on the next call.
                            m_MapItemMatrix[x, y].m_PieceTypeAndSpriteXList[j] = item;
                        }

                        break;

                    case MAP_ITEM_TYPE.MIST:
                        needCountNextTime = true;
                        item.f_Counting();
                        if (item.m_CountingNumber == 4)
                        {
                            m_MapItemMatrix[x, y].f_RemoveMapItem(item.m_MapItemType);
                        }

                        else
                        {
                            m_MapItemMatrix[x, y].m_PieceTypeAndSpriteXList[j] = item;
                        }

                        break;
                }
            }

            // Removing at i and stepping i back keeps the next location from being skipped. With
            // [(1,2),(3,4)] and nothing left at (1,2), i becomes -1, the loop raises it to 0, and
            // (3,4) is visited.
            if (!needCountNextTime)
            {
                m_CountingList.RemoveAt(i);
                --i;
            }
        }

        // Ants spread at most once per call, and not at all in a call that follows an ant being
        // destroyed. The flag is cleared here so the call after that spreads again.
        if (m_DesertAntLocationList.Count > 0)
        {
            if (!m_DesertAntHasChange)
            {
                f_GenerateDesertAnt();
            }

            else
            {
                m_DesertAntHasChange = false;
            }
        }
    }

    public void f_ClearMapItem_BlackHole(Vector2i location)
    {
        // Clears the cell through its black-hole path and forgets any ant there, so
        // f_GenerateDesertAnt no longer spreads from it. Unlike f_SetDestroyDesertAnt, this does
        // not skip the next spread.
        m_MapItemMatrix[location.x, location.y].f_ClearMapItem_BlackHole();

        if (m_DesertAntLocationList.Contains(location))
        {
            m_DesertAntLocationList.Remove(location);
        }
    }

    public void f_SetStone(Vector2i location)
    {
        // Stone and root are added with their unit but never join m_CountingList, so they do not
        // count down.
        m_MapItemMatrix[location.x, location.y].f_AddNewMapItemWithSpriteX(MAP_ITEM_TYPE.STONE, location);
    }

    public void f_SetRoot(Vector2i location)
    {
        m_MapItemMatrix[location.x, location.y].f_AddNewMapItemWithSpriteX(MAP_ITEM_TYPE.ROOT, location);
    }

    public void f_SetTrunk(Vector2i location, bool isRight)
    {
        // Trunks count down in f_NewMoves, so the cell joins m_CountingList. The Contains check
        // keeps a single entry when a cell gets both trunk kinds, or a trunk and mist.
        if (!m_CountingList.Contains(location)) m_CountingList.Add(location);

        if (isRight)
        {
            m_MapItemMatrix[location.x, location.y].f_AddNewMapItemWithSpriteX(MAP_ITEM_TYPE.TRUNK_RIGHT, location);
        }

        else
        {
            m_MapItemMatrix[location.x, location.y].f_AddNewMapItemWithSpriteX(MAP_ITEM_TYPE.TRUNK_BOTTOM, location);
        }
    }

    public void f_SetSand(Vector2i location)
    {
        m_MapItemMatrix[location.x, location.y].f_AddNewMapItemWithSpriteX(MAP_ITEM_TYPE.SAND, location);
    }

    public void f_SetDesertAnt(Vector2i location)
    {
        // Registers the location as a spread source, then adds the item with its unit.
        // f_GenerateMapItems and f_GenerateDesertAnt both place ants through here.
        m_DesertAntLocationList.Add(location);
        m_MapItemMatrix[location.x, location.y].f_AddNewMapItemWithSpriteX(MAP_ITEM_TYPE.DESERT_ANT, location);
    }

    public void f_SetDestroyDesertAnt(Vector2i location)
    {
        // List.Remove drops only the first matching entry. The flag is set even if the location
        // was not listed, so the next f_NewMoves skips its spread either way.
        if (m_DesertAntLocationList.Contains(location))
        {
            m_DesertAntLocationList.Remove(location);
        }

        m_DesertAntHasChange = true;
    }

    public void f_SetMist(Vector2i location, int mistType)
    {
        // Mist counts down like trunks, so the cell joins m_CountingList at most once.
        if (!m_CountingList.Contains(location)) m_CountingList.Add(location);
        m_MapItemMatrix[location.x, location.y].f_AddNewMapItemWithSpriteX(
            MAP_ITEM_TYPE.MIST,
            location,
            mistType);
    }

    /// <summary>
    /// Returns the cell object itself, so callers act on the live map state.
    /// </summary>
    public cMapItemInfo f_GetMapItemInfo(int locX, int locY)
    {
        return m_MapItemMatrix[locX, locY];
    }

    public MAP_ITEM_DESTROYED_INFO f_DestroyMapItem(Vector2i location, DESTROY_MAP_ITEM_LAYER_TYPE type)
    {
        // Both overloads hand the layer choice to the cell's f_DestroyItem and return its report
        // unchanged.
        return m_MapItemMatrix[location.x, location.y].f_DestroyItem(type);
    }

    public MAP_ITEM_DESTROYED_INFO f_DestroyMapItem(int x, int y, DESTROY_MAP_ITEM_LAYER_TYPE type)
    {
        return m_MapItemMatrix[x, y].f_DestroyItem(type);
    }

    public void f_DestroyMapItemAffectByBlackHole()
    {
        // Visits every cell; each cMapItemInfo decides for itself what a black hole destroys.
        for (int i = 0; i < cGlobalSettings.Instance.m_BoardColumns; ++i)
        {
            for (int j = 0; j < cGlobalSettings.Instance.m_BoardRows; ++j)
            {
                m_MapItemMatrix[i, j].f_DestroyMapItemAffectByBlackHole();
            }
        }
    }

    public bool f_HasType(int x, int y, MAP_ITEM_TYPE type)
    {
        // Only negative coordinates are checked here, so callers keep x and y below the board
        // size.
        if (x < 0 || y < 0)
        {
            Debug.LogError(" f_IsSpaceType = x = " + x + " y = " + y);
            return false;
        }

        return m_MapItemMatrix[x, y].f_HasType(type);
    }

    public bool f_HasType(Vector2i location, MAP_ITEM_TYPE type)
    {
        return f_HasType(location.x, location.y, type);
    }

    public bool f_IsCanMoveType(int locX, int locY, DIRECTION direction = DIRECTION.CENTER)
    {
        if (locX < 0 || locY < 0)

        {
            // out off the map, can not move
            Debug.LogError("f_IsCanMoveType: x = " + locX + " y = " + locY);
            return false;
        }

        // A cell fails when its non-trunk blockers say so. Trunks block only an edge, so they
        // matter only for the direction that crosses them, and CENTER ignores them.
        if (m_MapItemMatrix[locX, locY].f_Is(MAP_ITEM_CHECK_TYPE.IS_CAN_MOVE_TYPE_EXCEPT_TRUNK)) return false;

        // direction right: check TRUNK_RIGHT
        if (direction == DIRECTION.RIGHT && m_MapItemMatrix[locX, locY].f_HasType(MAP_ITEM_TYPE.TRUNK_RIGHT))
        {
            return false;
        }

        // direction down: check TRUNK_BOTTOM
        if (direction == DIRECTION.DOWN && m_MapItemMatrix[locX, locY].f_HasType(MAP_ITEM_TYPE.TRUNK_BOTTOM))
        {
            return false;
        }

        // direction left: check TRUNK_RIGHT, position (locX - 1, locY)
        if (direction == DIRECTION.LEFT)
        {
            // A trunk on the right edge of the left neighbour blocks a move left, so the check
            // shifts one column and asks for RIGHT. For example, (3,2) LEFT becomes (2,2) RIGHT,
            // which fails on a TRUNK_RIGHT or a non-trunk blocker at (2,2). At column 0 the
            // neighbour is -1, which logs an error and returns false.
            return f_IsCanMoveType(locX - 1, locY, DIRECTION.RIGHT);
        }

        if (direction == DIRECTION.UP)
        {
            // The same idea upward: (3,2) UP becomes (3,1) DOWN and fails on a TRUNK_BOTTOM at
            // (3,1). From row 0 the neighbour row is -1, giving false.
            return f_IsCanMoveType(locX, locY - 1, DIRECTION.DOWN);
        }

        return true;
    }

    public bool f_IsCanMoveType(Vector2i location, DIRECTION direction = DIRECTION.CENTER)
    {
        return f_IsCanMoveType(location.x, location.y, direction);
    }

    public bool f_IsNone(int locX, int locY)
    {
        if (locX < 0 || locY < 0)

        {
            // out off the map, can not move
            Debug.LogError("f_IsGemType: x = " + locX + " y = " + locY);
            return false;
        }

        if (m_MapItemMatrix[locX, locY].f_IsNone())
        {
            return true;
        }

        return false;
    }

    public bool f_IsNone(Vector2i location)
    {
        return f_IsNone(location.x, location.y);
    }

    public bool f_IsCanMatchType(int x, int y)
    {
        if (x < 0 || y < 0)
        {
            Debug.LogError("f_IsCanMatchType: x = " + x + " y = " + y);
            return false;
        }

        // Returns the negation of the cell's IS_CAN_MATCH check, so true means f_Is reported false
        // for that flag. f_IsCanDestroyGem and f_IsCanDropThrow follow the same inverted pattern.
        return !m_MapItemMatrix[x, y].f_Is(MAP_ITEM_CHECK_TYPE.IS_CAN_MATCH);
    }

    public bool f_IsCanMatchType(Vector2i location)
    {
        return f_IsCanMatchType(location.x, location.y);
    }

    public bool f_IsSpaceType(int x, int y)
    {
        // The only query here that also rejects x or y at or beyond m_BoardSize width or height;
        // those log an error and return false.
        if (x < 0 || y < 0 || x >= m_BoardSize.width || y >= m_BoardSize.height)
        {
            Debug.LogError(" f_IsSpaceType = x = " + x + " y = " + y);
            return false;
        }

        return m_MapItemMatrix[x, y].f_Is(MAP_ITEM_CHECK_TYPE.IS_SPACE);
    }

    public bool f_IsSpaceType(Vector2i location)
    {
        return f_IsSpaceType(location.x, location.y);
    }

    public bool f_IsCanSwitch(Vector2i location1, Vector2i location2)
    {
        // Both cells must first pass the move check with no direction, and the tests below then
        // reject a swap across a trunk edge. Adjacency itself is not tested here.
        if (!f_IsCanMoveType(location1))
        {
            return false;
        }

        // With a TRUNK_RIGHT on (2,3), swapping (2,3) and (3,3) fails in either argument order.
        // The first trunk test catches the pair when (2,3) comes first, and the third test catches
        // it when (3,3) comes first.
        if (!f_IsCanMoveType(location2))
        {
            return false;
        }

        // trunk right
        if (m_MapItemMatrix[location1.x, location1.y].f_HasType(MAP_ITEM_TYPE.TRUNK_RIGHT) &&
            location1.x + 1 == location2.x && location1.y == location2.y)
        {
            return false;
        }

        // trunk bottom
        if (m_MapItemMatrix[location1.x, location1.y].f_HasType(MAP_ITEM_TYPE.TRUNK_BOTTOM) &&
            location1.y + 1 == location2.y && location1.x == location2.x)
        {
            return false;
        }

        // trunk right
        if (m_MapItemMatrix[location2.x, location2.y].f_HasType(MAP_ITEM_TYPE.TRUNK_RIGHT) &&
            location2.x + 1 == location1.x && location1.y == location2.y)
        {
            return false;
        }

        // trunk bottom
        if (m_MapItemMatrix[location2.x, location2.y].f_HasType(MAP_ITEM_TYPE.TRUNK_BOTTOM) &&
            location2.y + 1 == location1.y && location1.x == location2.x)
        {
            return false;
        }


        return true;
    }

    public bool f_IsCanDestroyGem(int x, int y)
    {
        if (x < 0 || y < 0)
        {
            Debug.LogError("f_IsCanDestroyMap = x = " + x + " y = " + y);
            return false;
        }

        return !m_MapItemMatrix[x, y].f_Is(MAP_ITEM_CHECK_TYPE.IS_CAN_DESTROY_GEM);
    }

    public bool f_IsCanDestroyGem(Vector2i location)
    {
        return f_IsCanDestroyGem(location.x, location.y);
    }

    public bool f_IsCanDropThrow(int x, int y)
    {
        if (x < 0 || y < 0)
        {
            Debug.LogError(" f_IsCanDestroyMap = x = " + x + " y = " + y);
            return false;
        }

        return !m_MapItemMatrix[x, y].f_Is(MAP_ITEM_CHECK_TYPE.IS_CAN_DROP_THROUGHT);
    }

    public bool f_IsCanDropThrow(Vector2i location)
    {
        return f_IsCanDropThrow(location.x, location.y);
    }

    public bool f_IsAlreadyHasTrunkType(int x, int y, bool isRight)
    {
        // Has no negative check, and looks only for the trunk kind on the requested edge.
        if (isRight)
        {
            if (m_MapItemMatrix[x, y].f_HasType(MAP_ITEM_TYPE.TRUNK_RIGHT))
            {
                return true;
            }
        }

        else
        {
            if (m_MapItemMatrix[x, y].f_HasType(MAP_ITEM_TYPE.TRUNK_BOTTOM))
            {
                return true;
            }
        }


        return false;
    }

    public bool f_IsBadMapItem(int x, int y)
    {
        if (x < 0 || y < 0)
        {
            Debug.LogError("f_IsCanDestroyMap = x = " + x + " y = " + y);
            return false;
        }

        // Not inverted, unlike f_IsCanMatchType: the cell's IS_BAD_MAP_ITEM result is passed
        // straight through, as is IS_CLOSE_DESTROY_ITEM below.
        return m_MapItemMatrix[x, y].f_Is(MAP_ITEM_CHECK_TYPE.IS_BAD_MAP_ITEM);
    }

    public bool f_IsBadMapItem(Vector2i location)
    {
        return f_IsBadMapItem(location.x, location.y);
    }

    public bool f_IsCloseDestroyItem(int x, int y)
    {
        if (x < 0 || y < 0)
        {
            Debug.LogError("f_IsCanDestroyMap = x = " + x + " y = " + y);
            return false;
        }

        return m_MapItemMatrix[x, y].f_Is(MAP_ITEM_CHECK_TYPE.IS_CLOSE_DESTROY_ITEM);
    }

    public bool f_IsCloseDestroyItem(Vector2i location)
    {
        return f_IsCloseDestroyItem(location.x, location.y);
    }

    // map
    private void f_LoadMapAndParseInfo(int id)
    {
        // The texture prefix follows the gameplay mode: ELEMENT loads "boss" plus id, BATTLE loads
        // "battle" plus id, and any other mode loads "map" plus id.
        Texture2D map = null;
        if (cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.ELEMENT)
        {
            map = cResourceController.Instance.f_LoadTexture2D("boss" + id);
        }

        else if (cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.BATTLE)
        {
            map = cResourceController.Instance.f_LoadTexture2D("battle" + id);
        }

        else
        {
            map = cResourceController.Instance.f_LoadTexture2D("map" + id);
        }

        // Pixel (j, i) describes cell [column j, row i]. Each channel is scaled to 0-255, and only
        // one channel decides a cell: red if below 240, else green if below 240, else blue if
        // below 240. A pixel with all three at 240 or more adds nothing and keeps its BLUE gem.
        for (int j = 0; j < cGlobalSettings.Instance.m_BoardColumns; ++j)
        {
            for (int i = 0; i < cGlobalSettings.Instance.m_BoardRows; ++i)
            {
                int red = (int) (map.GetPixel(j, i).r * 255);
                int green = (int) (map.GetPixel(j, i).g * 255);
                int blue = (int) (map.GetPixel(j, i).b * 255);


                // Red picks a band 20 wide: below 20 is SPACE, then glass 1, glass 2, sand, glass
                // 1 plus sand, glass 2 plus sand, ice 1, glass 1 plus ice 1, glass 2 plus ice 1,
                // ice 2, and glass 1 or 2 plus ice 2. For example, red 85 falls in the 80 band and
                // adds GLASS_1_LAYER then SAND.
                if (red < 240)
                {
                    if (red < 20)
                    {
                        // 0
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.SPACE);
                    }

                    else if (red < 40)
                    {
                        // 20
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.GLASS_1_LAYER);
                    }

                    else if (red < 60)
                    {
                        // 40
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.GLASS_2_LAYER);
                    }

                    else if (red < 80)
                    {
                        // 60
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.SAND);
                    }

                    else if (red < 100)
                    {
                        // 80
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.GLASS_1_LAYER);
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.SAND);
                    }

                    else if (red < 120)
                    {
                        // 100
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.GLASS_2_LAYER);
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.SAND);
                    }

                    else if (red < 140)
                    {
                        // 120
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.ICE_1_LAYER);
                    }

                    else if (red < 160)
                    {
                        // 140
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.GLASS_1_LAYER);
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.ICE_1_LAYER);
                    }

                    else if (red < 180)
                    {
                        // 160
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.GLASS_2_LAYER);
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.ICE_1_LAYER);
                    }

                    else if (red < 200)
                    {
                        // 180
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.ICE_2_LAYER);
                    }

                    else if (red < 220)
                    {
                        // 200
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.GLASS_1_LAYER);
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.ICE_2_LAYER);
                    }

                    else if (red < 240)
                    {
                        // 220
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.GLASS_2_LAYER);
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.ICE_2_LAYER);
                    }
                }

                else if (green < 240)
                {
                    // Green bands of 20 give ROOT, STONE and DESERT_ANT, each alone, with glass 1
                    // or with glass 2, then BUSH gems. For example, red 255 and green 150 adds
                    // GLASS_1_LAYER then DESERT_ANT.
                    if (green < 20)
                    {
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.ROOT);
                    }

                    else if (green < 40)
                    {
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.GLASS_1_LAYER);
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.ROOT);
                    }

                    else if (green < 60)
                    {
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.GLASS_2_LAYER);
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.ROOT);
                    }

                    else if (green < 80)
                    {
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.STONE);
                    }

                    else if (green < 100)
                    {
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.GLASS_1_LAYER);
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.STONE);
                    }

                    else if (green < 120)
                    {
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.GLASS_2_LAYER);
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.STONE);
                    }

                    else if (green < 140)
                    {
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.DESERT_ANT);
                    }

                    else if (green < 160)
                    {
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.GLASS_1_LAYER);
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.DESERT_ANT);
                    }

                    else if (green < 180)
                    {
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.GLASS_2_LAYER);
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.DESERT_ANT);
                    }

                    else if (green < 200)
                    {
                        // BUSH and CACTUS_BOMB change only the gem matrix, so any glass added with
                        // them is the only map item in that cell.
                        m_GemTypeMatrix[j, i] = GEM_TYPE.BUSH;
                    }

                    else if (green < 220)
                    {
                        m_GemTypeMatrix[j, i] = GEM_TYPE.BUSH;
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.GLASS_1_LAYER);
                    }

                    else if (green < 240)
                    {
                        m_GemTypeMatrix[j, i] = GEM_TYPE.BUSH;
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.GLASS_2_LAYER);
                    }
                }

                else if (blue < 240)
                {
                    // Blue below 60 gives a CACTUS_BOMB gem, alone or with glass 1 or 2. Blue from
                    // 60 up to 239 matches no band and leaves the cell untouched.
                    if (blue < 20)
                    {
                        m_GemTypeMatrix[j, i] = GEM_TYPE.CACTUS_BOMB;
                    }

                    else if (blue < 40)
                    {
                        m_GemTypeMatrix[j, i] = GEM_TYPE.CACTUS_BOMB;
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.GLASS_1_LAYER);
                    }

                    else if (blue < 60)
                    {
                        m_GemTypeMatrix[j, i] = GEM_TYPE.CACTUS_BOMB;
                        m_MapItemMatrix[j, i].f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE.GLASS_2_LAYER);
                    }
                }
            }
        }
    }

    // generate only sprites, not include map items
    private void f_GenerateSprites()
    {
        // y starts half a gem above m_BoardY's offset and gains one gem height before each row, so
        // row 0 is centred at m_BoardY plus half a gem. With an 80 by 80 gem and m_BoardX 40, the
        // first centre is (80, m_BoardY + 40) and the next column's is (160, m_BoardY + 40).
        Vector2i gemSize = cGlobalSettings.Instance._GemSize;
        int x = cGlobalSettings.Instance.m_BoardX;
        int y = cGlobalSettings.Instance.m_BoardY - gemSize.height / 2;

        int level = cDataManager.Instance.m_GameplayDataManager.f_GetPlayingLevel();
        int rowID = 0;
        // The tile style comes from progress: NORMAL uses level / 20, ELEMENT uses level / 4, and
        // BATTLE uses the battle map id. NORMAL level 25 therefore gives style 1. Any style other
        // than 0, 1 or 2 keeps the default set, which is the same as style 0.
        switch (cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType())
        {
            case GAMEPLAY_DATA_TYPE.NORMAL:
            {
                rowID = level / 20;
            }
                break;
            case GAMEPLAY_DATA_TYPE.ELEMENT:
            {
                rowID = level / 4; // 4 tiles each map
            }
                break;
            case GAMEPLAY_DATA_TYPE.BATTLE:
            {
                rowID = cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetMapID();
            }
                break;
        }

        string name1 = "gui_026square";
        string name2 = "gui_026square1";
        string name3 = "gui_027square_space";

        switch (rowID)
        {
            case 0:
                name1 = "gui_026square";
                name2 = "gui_026square1";
                break;

            case 1:
                name1 = "gui_041square";
                name2 = "gui_041square1";
                break;

            case 2:
                name1 = "gui_042square";
                name2 = "gui_042square1";
                break;
        }

        for (int i = 0; i < cGlobalSettings.Instance.m_BoardRows; ++i)
        {
            x = cGlobalSettings.Instance.m_BoardX + gemSize.width / 2;
            y += gemSize.height;
            for (int j = 0; j < cGlobalSettings.Instance.m_BoardColumns; ++j)
            {
                if (!f_IsSpaceType(j, i))
                {
                    string name = name1;
                    // Checkerboard: cells whose column plus row is odd use the second tile, so
                    // [0,0] and [1,1] share a tile while [1,0] differs.
                    if ((j + i) % 2 == 1)
                    {
                        name = name2;
                    }

                    cUnit unit = new cUnit(name, "GUI", SORT_ORDER_GUI.S22);
                    unit.f_SetParent(GS_GamePlay.Instance.parentGO);
                    unit.f_SetPositionCenter(x, y);
                    m_SpriteList.Add(unit);
                }

                else
                {
                    // Space cells still get a tile, so m_SpriteList holds one unit per cell in
                    // row-major order.
                    cUnit unit = new cUnit(name3, "GUI", SORT_ORDER_GUI.S22);
                    unit.f_SetParent(GS_GamePlay.Instance.parentGO);
                    unit.f_SetPositionCenter(x, y);
                    m_SpriteList.Add(unit);
                }

                x += gemSize.width;
            }
        }
    }

    // generate only map items
    private void f_GenerateMapItems()
    {
        // Uses the same centre grid as f_GenerateSprites, so each item unit sits over its floor
        // tile.
        Vector2i gemSize = cGlobalSettings.Instance._GemSize;
        int x = cGlobalSettings.Instance.m_BoardX;
        int y = cGlobalSettings.Instance.m_BoardY - gemSize.height / 2;

        for (int i = 0; i < cGlobalSettings.Instance.m_BoardRows; ++i)
        {
            x = cGlobalSettings.Instance.m_BoardX + gemSize.width / 2;
            y += gemSize.height;
            for (int j = 0; j < cGlobalSettings.Instance.m_BoardColumns; ++j)
            {
                List<MAP_ITEM_TYPE_AND_SPRITEX> items = m_MapItemMatrix[j, i].m_PieceTypeAndSpriteXList;
                for (int k = 0; k < items.Count; ++k)
                {
                    MAP_ITEM_TYPE_AND_SPRITEX item = items[k];
                    // Parsed ants are removed and re-added through f_SetDesertAnt, which records
                    // the location for spreading and creates the ant unit itself.
                    if (item.m_MapItemType == MAP_ITEM_TYPE.DESERT_ANT)
                    {
                        m_MapItemMatrix[j, i].f_RemoveMapItem(MAP_ITEM_TYPE.DESERT_ANT);
                        f_SetDesertAnt(new Vector2i(j, i));
                    }

                    else if (item.m_MapItemType != MAP_ITEM_TYPE.SPACE)
                    {
                        // SPACE has no unit, so it is skipped. Every other item gets a unit stored
                        // on the item, and the item is written back into slot k.
                        cUnit newUnit = f_CreateUnit(item.m_MapItemType);
                        newUnit.f_SetPositionCenter(x, y);
                        item.f_SetUnit(newUnit, new Vector2i(j, i));
                        m_MapItemMatrix[j, i].m_PieceTypeAndSpriteXList[k] = item;
                    }
                }

                x += gemSize.width;
            }
        }
    }

    /// <summary>
    /// Spreads ants by one cell. Ant sources are tried in random order without repeats until one
    /// has a free neighbour or every source has been tried. f_NewMoves calls this only when
    /// m_DesertAntLocationList is non-empty.
    /// </summary>
    private void f_GenerateDesertAnt()
    {
        bool isDone = false;
        Vector2i boardSize = cGlobalSettings.Instance._BoardSize;
        cGem[,] gemMatrix = GS_GamePlay.Instance.gemMatrix;
        List<int> findList = new List<int>();
        while (!isDone)
        {
            int index = 0;
            bool findIndexDone = false;
            while (!findIndexDone)
            {
                // Random.Range with int bounds excludes the upper bound, so index is a valid list
                // position. Draws repeat until an untried index appears.
                index = UnityEngine.Random.Range(0, m_DesertAntLocationList.Count);
                if (!findList.Contains(index))
                {
                    findList.Add(index);
                    findIndexDone = true;
                }
            }

            // Neighbours are checked in a fixed order: (x-1, y), (x, y-1), (x, y+1), (x+1, y). The
            // first one that is on the board, passes f_IsCanMoveType with no direction, and holds
            // a gem whose inside and visible states are both NORMAL receives the ant.
            int[] arrayX = new int[] {-1, 0, 0, 1};
            int[] arrayY = new int[] {0, -1, 1, 0};
            for (int j = 0; j < 4; ++j)
            {
                int newX = m_DesertAntLocationList[index].x + arrayX[j];
                int newY = m_DesertAntLocationList[index].y + arrayY[j];
                if (newX >= 0 && newY >= 0 && newX < boardSize.width && newY < boardSize.y && f_IsCanMoveType(newX, newY) &&
                    gemMatrix[newX, newY].gemInsideState == GEM_INSIDE_STATE.NORMAL &&
                    gemMatrix[newX, newY].gemVisibleState == GEM_VISIBLE_STATE.NORMAL)
                {
                    cSoundController.Instance.f_PlayMusic("monster_change_gems");

                    // Registering the ant grows m_DesertAntLocationList, but isDone ends the
                    // search right after, so the larger count does not affect this call.
                    f_SetDesertAnt(new Vector2i(newX, newY));

                    cDestroyController.Instance.f_Destroy_Gem_Switch_To_Others(new Vector2i(newX, newY));
                    cEffectController.Instance.f_Create_Gem_Change_To_Stone_Effect(gemMatrix[newX, newY].center);

                    isDone = true;
                    break;
                }
            }

            // With ants at (2,2) and (5,5) and no free neighbour around either, both indices end
            // up in findList and the loop stops without spreading.
            if (findList.Count == m_DesertAntLocationList.Count)
            {
                isDone = true;
            }
        }
    }
}
