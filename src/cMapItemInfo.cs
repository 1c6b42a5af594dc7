/*
 * Keeps the stack of map items on one board cell as a list of entries, each holding a
 * MAP_ITEM_TYPE and an optional cUnit that draws it, plus an int bitmask that ORs together the
 * type values present. Every add or remove goes through f_AddTypeToFlag or f_RemoveTypeFromFlag,
 * which rebuild a cached array of seven check results, so f_Is answers from that cache rather than
 * from the list. Destroy requests pick an entry by layer rules and either delete it or turn a
 * two-layer type into its one-layer form, reporting what was hit in a MAP_ITEM_DESTROYED_INFO.
 */
using System.Collections.Generic;
using UnityEngine;
public struct MAP_ITEM_TYPE_AND_SPRITEX
{
    /// <summary>
    /// Item type this entry stands for; cMapItemInfo also ORs the same value into its bitmask.
    /// </summary>
    public MAP_ITEM_TYPE m_MapItemType;
    /// <summary>
    /// Visual unit for the entry; stays null when cMap.f_CreateUnit returns none or the entry was
    /// added without a sprite.
    /// </summary>
    public cUnit m_Unit;
    public int m_CountingNumber;
    /// <summary>
    /// Grid location set only by f_SetUnit; f_ChangeUnit leaves it as it was, and the desert ant
    /// destroy path reads it.
    /// </summary>
    public Vector2i m_Location;

    /// <summary>
    /// Resets the struct to a SPACE entry with no unit at location (0, 0).
    /// </summary>
    public void f_Initiation()
    {
        m_CountingNumber = 0;
        m_MapItemType = MAP_ITEM_TYPE.SPACE;
        m_Unit = null;
        m_Location = new Vector2i(0, 0);
    }

    public void f_SetMapItemType(MAP_ITEM_TYPE itemType)
    {
        m_MapItemType = itemType;
    }

    /// <summary>
    /// Releases any unit already held before taking the new one and its location, so the old unit's
    /// resources are unloaded instead of dropped.
    /// </summary>
    public void f_SetUnit(cUnit unit, Vector2i location)
    {
        if (m_Unit != null)
        {
            f_UnloadResource();
        }
        m_Unit = unit;
        m_Location = location;
    }

    /// <summary>
    /// Same as f_SetUnit but keeps the stored location, for swapping the visual in place.
    /// </summary>
    public void f_ChangeUnit(cUnit unit)
    {
        if (m_Unit != null)
        {
            f_UnloadResource();
        }
        m_Unit = unit;
    }

    public void f_Counting()
    {
        m_CountingNumber += 1;
    }

    public void f_ResetCounting()
    {
        m_CountingNumber = 0;
    }

    /// <summary>
    /// Unloads the unit and nulls the field, so a second call on the same value does nothing.
    /// </summary>
    public void f_UnloadResource()
    {
        if (m_Unit != null)
        {
            m_Unit.f_UnloadResource();
            m_Unit = null;
        }
    }
}

/// <summary>
/// Result of a destroy request; m_IsDestroyed stays false when nothing was hit.
/// </summary>
public struct MAP_ITEM_DESTROYED_INFO
{
    public DESTROY_MAP_ITEM_LAYER_TYPE m_DestroyMapItemLayerType;
    public MAP_ITEM_TYPE m_PieceType;
    public bool m_IsDestroyed;
    public bool m_IsCollectType;

    public void f_Initiation()
    {
        m_PieceType = MAP_ITEM_TYPE.SPACE;
        m_IsDestroyed = false;
        m_IsCollectType = false;
    }

    /// <summary>
    /// Records the type that was hit, which is the type before any layer downgrade.
    /// </summary>
    public void f_SetDestroyed(MAP_ITEM_TYPE pieceType)
    {
        m_PieceType = pieceType;
        m_IsDestroyed = true;
    }
}

public class cMapItemInfo
{
    public List<MAP_ITEM_TYPE_AND_SPRITEX> m_PieceTypeAndSpriteXList = new List<MAP_ITEM_TYPE_AND_SPRITEX>();
    /// <summary>
    /// Bitwise OR of the int values of all types in the list; duplicates are refused on add, so
    /// each bit maps to one entry.
    /// </summary>
    private int m_Flags;
    /// <summary>
    /// Cached results of the seven MAP_ITEM_CHECK_TYPE tests, indexed by the enum's int value and
    /// rebuilt on every flag change.
    /// </summary>
    private bool[] m_CheckTypeFlags = new bool[7];

    public cMapItemInfo()
    {
    }

    /// <summary>
    /// Unloads every entry's unit, empties the list and zeroes the mask; the cache is then rebuilt
    /// so f_Is matches an empty cell.
    /// </summary>
    public void f_UnloadResource()
    {
        for (int i = 0; i < m_PieceTypeAndSpriteXList.Count; i++)
        {
            m_PieceTypeAndSpriteXList[i].f_UnloadResource();
        }
        m_PieceTypeAndSpriteXList.Clear();

        m_Flags = 0;
        f_Private_UpdateCheckType();
    }

    /// <summary>
    /// True when any bit of the type's value is set in the mask.
    /// </summary>
    public bool f_HasType(MAP_ITEM_TYPE type)
    {
        if ((m_Flags & (int)type) != 0)
        {
            return true;
        }
        return false;
    }

    public bool f_HasType(int type)
    {
        if ((m_Flags & type) != 0)
        {
            return true;
        }
        return false;
    }

    public bool f_IsNone()
    {
        if (m_Flags == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Removes every entry except GLASS_1_LAYER, GLASS_2_LAYER and SPACE; for example [SPACE, SAND,
    /// STONE] removes SAND at index 1, STONE then shifts to index 1 and is removed too, leaving
    /// [SPACE].
    /// </summary>
    public void f_ClearMapItem_BlackHole()
    {
        int i = 0;
        while (i < m_PieceTypeAndSpriteXList.Count)
        {
            MAP_ITEM_TYPE type = m_PieceTypeAndSpriteXList[i].m_MapItemType;
            if (type != MAP_ITEM_TYPE.GLASS_1_LAYER && type != MAP_ITEM_TYPE.GLASS_2_LAYER && type != MAP_ITEM_TYPE.SPACE)
            {
                f_RemoveTypeFromFlag(type);
                m_PieceTypeAndSpriteXList[i].f_UnloadResource();
                m_PieceTypeAndSpriteXList.RemoveAt(i);
            }
            else
            {
                // The index advances only when an entry is kept, because RemoveAt shifts the next
                // entry into the current slot.
                i++;
            }
        }
    }

    /// <summary>
    /// Adds a type with no unit; a type already in the mask is logged and ignored, which keeps one
    /// entry per type.
    /// </summary>
    public void f_AddNewMapItemWithoutSpriteX(MAP_ITEM_TYPE type)
    {
        if (f_HasType(type))
        {
            Debug.LogError("f_AddTypeWithoutSpriteX: Duplicate Type " + type);
            return;
        }
        f_AddTypeToFlag(type);
        MAP_ITEM_TYPE_AND_SPRITEX item;
        item = new MAP_ITEM_TYPE_AND_SPRITEX();
        item.f_Initiation();
        item.f_SetMapItemType(type);
        m_PieceTypeAndSpriteXList.Add(item);
    }

    /// <summary>
    /// Adds a type and, when cMap gives a unit for it, centres the unit on the location's cell;
    /// additional is passed on to f_CreateUnit.
    /// </summary>
    public void f_AddNewMapItemWithSpriteX(MAP_ITEM_TYPE type, Vector2i location, int additional = 0)
    {
        if (f_HasType(type))
        {
            Debug.LogError("f_AddTypeWithoutSpriteX: Duplicate Type " + type + " at " + location.f_ToString());
            return;
        }
        f_AddTypeToFlag(type);

        MAP_ITEM_TYPE_AND_SPRITEX item;
        item = new MAP_ITEM_TYPE_AND_SPRITEX();
        item.f_Initiation();
        item.f_SetMapItemType(type);

        cUnit unit = cMap.f_CreateUnit(type, additional);
        if (unit != null)
        {
            Vector2i position = cPositionController.Instance.f_ConvertLocationToCenterPosition(location);
            // Trunk pieces sit on a cell edge: TRUNK_RIGHT moves right by half a gem width and
            // TRUNK_BOTTOM moves down by half a gem height, so a gem width of 64 moves x by 32.
            if (type == MAP_ITEM_TYPE.TRUNK_RIGHT)
            {
                position.x += cGlobalSettings.Instance._GemSize.x / 2;
            }else if (type == MAP_ITEM_TYPE.TRUNK_BOTTOM)
            {
                position.y += cGlobalSettings.Instance._GemSize.y / 2;
            }
            unit.f_SetPositionCenter(position);
            item.f_SetUnit(unit, location);
        }

        m_PieceTypeAndSpriteXList.Add(item);
    }

    /// <summary>
    /// Deletes the first entry of the given type, clearing its bit and unloading its unit; a type
    /// missing from the mask is logged and skipped.
    /// </summary>
    public void f_RemoveMapItem(MAP_ITEM_TYPE type)
    {
        // Ensure the raw item is existed
        if (f_HasType(type) == false)
        {
            Debug.LogError("f_RemoveMapItem, there is not map item type = " + type);
            return;
        }

        for (int index = 0; index < m_PieceTypeAndSpriteXList.Count; index++)
        {
            if (m_PieceTypeAndSpriteXList[index].m_MapItemType == type)
            {
                f_DeleteMapItem(index);
                break;
            }
        }
    }

    public MAP_ITEM_DESTROYED_INFO f_DestroyItem(DESTROY_MAP_ITEM_LAYER_TYPE type)
    {
        int indexOfHighestMapItem = m_PieceTypeAndSpriteXList.Count;
        // this map item has no map item
        MAP_ITEM_DESTROYED_INFO result;
        result = new MAP_ITEM_DESTROYED_INFO();
        result.f_Initiation();

        // An empty cell, or one whose last entry is SPACE, has nothing to destroy and returns the
        // unset result.
        if (indexOfHighestMapItem == 0)
        {
            return result;
        }
        else if (m_PieceTypeAndSpriteXList[indexOfHighestMapItem - 1].m_MapItemType == MAP_ITEM_TYPE.SPACE)
        {
            return result;
        }

        int mapItemIndexToDestroy = -1;
        // 1. List map item can destroy
        List<MAP_ITEM_TYPE> canDestroyMapItemTypeList = new List<MAP_ITEM_TYPE>();
        // Each request type lists the types it may hit: the top layer includes ROOT while the near
        // top layer does not, and the bottom layer hits only glass; any other request value leaves
        // the list empty, so nothing is destroyed.
        switch (type)
        {
            case DESTROY_MAP_ITEM_LAYER_TYPE.DIRECT_TOP_LAYER:
                canDestroyMapItemTypeList.Add(MAP_ITEM_TYPE.ICE_2_LAYER);
                canDestroyMapItemTypeList.Add(MAP_ITEM_TYPE.ICE_1_LAYER);
                canDestroyMapItemTypeList.Add(MAP_ITEM_TYPE.SAND);
                canDestroyMapItemTypeList.Add(MAP_ITEM_TYPE.ROOT);
                canDestroyMapItemTypeList.Add(MAP_ITEM_TYPE.STONE);
                canDestroyMapItemTypeList.Add(MAP_ITEM_TYPE.DESERT_ANT);
                break;
            case DESTROY_MAP_ITEM_LAYER_TYPE.DIRECT_BOTTOM_LAYER:
                canDestroyMapItemTypeList.Add(MAP_ITEM_TYPE.GLASS_1_LAYER);
                canDestroyMapItemTypeList.Add(MAP_ITEM_TYPE.GLASS_2_LAYER);
                break;
            case DESTROY_MAP_ITEM_LAYER_TYPE.NEAR_TOP_LAYER:
                canDestroyMapItemTypeList.Add(MAP_ITEM_TYPE.ICE_2_LAYER);
                canDestroyMapItemTypeList.Add(MAP_ITEM_TYPE.ICE_1_LAYER);
                canDestroyMapItemTypeList.Add(MAP_ITEM_TYPE.SAND);
                canDestroyMapItemTypeList.Add(MAP_ITEM_TYPE.STONE);
                canDestroyMapItemTypeList.Add(MAP_ITEM_TYPE.DESERT_ANT);
                break;
        }

        // The last matching entry in the list wins; for [GLASS_1_LAYER, ICE_2_LAYER] a
        // DIRECT_TOP_LAYER request picks index 1 and a DIRECT_BOTTOM_LAYER request picks index 0.
        for (int i = 0; i < m_PieceTypeAndSpriteXList.Count; i++)
        {
            for (int j = 0; j < canDestroyMapItemTypeList.Count; j++)
            {
                if (m_PieceTypeAndSpriteXList[i].m_MapItemType == canDestroyMapItemTypeList[j])
                {
                    mapItemIndexToDestroy = i;
                }
            }
        }

        if (mapItemIndexToDestroy == -1)
        {
            return result;
        }

        return f_DestroyMapItemAtIndex(mapItemIndexToDestroy);
    }

    /// <summary>
    /// Gives the same result as f_ClearMapItem_BlackHole, but steps the index back after each
    /// removal so the shifted entry gets checked.
    /// </summary>
    public void f_DestroyMapItemAffectByBlackHole()
    {
        for (int index = 0; index < m_PieceTypeAndSpriteXList.Count; index++)
        {
            if (m_PieceTypeAndSpriteXList[index].m_MapItemType != MAP_ITEM_TYPE.GLASS_1_LAYER &&
                m_PieceTypeAndSpriteXList[index].m_MapItemType != MAP_ITEM_TYPE.GLASS_2_LAYER &&
                m_PieceTypeAndSpriteXList[index].m_MapItemType != MAP_ITEM_TYPE.SPACE)
            {
                f_RemoveTypeFromFlag(m_PieceTypeAndSpriteXList[index].m_MapItemType);
                m_PieceTypeAndSpriteXList[index].f_UnloadResource();
                m_PieceTypeAndSpriteXList.RemoveAt(index);
                index--;
            }
        }
    }

    /// <summary>
    /// Replaces the entry's type and unit in place, keeping its list index and drawing the new unit
    /// at the old unit's centre.
    /// </summary>
    private void f_ChangeToAnotherMapItemType(int indexInList, MAP_ITEM_TYPE newItemType)
    {
        // Unload current map item type and keep the type
        MAP_ITEM_TYPE_AND_SPRITEX mapItemAndSpriteX = m_PieceTypeAndSpriteXList[indexInList];
        // The centre is read before the unload, because unloading nulls m_Unit.
        Vector2i positionCenter = mapItemAndSpriteX.m_Unit._positionCenter;
        f_RemoveTypeFromFlag(mapItemAndSpriteX.m_MapItemType);
        mapItemAndSpriteX.f_UnloadResource();

        f_AddTypeToFlag(newItemType);
        mapItemAndSpriteX.f_SetMapItemType(newItemType);
        cUnit unit = cMap.f_CreateUnit(newItemType, 0);
        if (unit != null)
        {
            unit.f_SetPositionCenter(positionCenter);
            mapItemAndSpriteX.f_ChangeUnit(unit);
        }

        // The entry is a struct copied out of the list, so the changed copy must be written back
        // or the list keeps the old type and unloaded unit.
        m_PieceTypeAndSpriteXList[indexInList] = mapItemAndSpriteX;
    }

    /// <summary>
    /// Ranks types for f_GetMapItemDestroyID: ice, sand, root and stone rank 2, glass and desert
    /// ant rank 1, and everything else ranks 0.
    /// </summary>
    private int f_GetMapItemDestroyPriority(MAP_ITEM_TYPE type)
    {
        switch (type)
        {
            case MAP_ITEM_TYPE.ICE_2_LAYER:
            case MAP_ITEM_TYPE.ICE_1_LAYER:
            case MAP_ITEM_TYPE.SAND:
            case MAP_ITEM_TYPE.ROOT:
            case MAP_ITEM_TYPE.STONE:
                return 2;
            case MAP_ITEM_TYPE.GLASS_1_LAYER:
            case MAP_ITEM_TYPE.GLASS_2_LAYER:
            case MAP_ITEM_TYPE.DESERT_ANT:
                return 1;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Returns the first index with the highest rank; since the starting rank is -1, index 0 always
    /// replaces the default, so for [SPACE, GLASS_1_LAYER, SAND, ICE_1_LAYER] the result is 2, and
    /// for an empty list it is -1.
    /// </summary>
    private int f_GetMapItemDestroyID()
    {
        int id = m_PieceTypeAndSpriteXList.Count - 1; // default destroy the top level
        int currentPirority = -1;

        for (int i = 0; i < m_PieceTypeAndSpriteXList.Count; i++)
        {
            int priotity = f_GetMapItemDestroyPriority(m_PieceTypeAndSpriteXList[i].m_MapItemType);
            if (priotity > currentPirority)
            {
                currentPirority = priotity;
                id = i;
            }
        }

        return id;
    }

    /// <summary>
    /// Both flag helpers refresh the check cache, so every path that changes the mask keeps f_Is in
    /// step.
    /// </summary>
    private void f_AddTypeToFlag(MAP_ITEM_TYPE type)
    {
        m_Flags |= (int)type;
        f_Private_UpdateCheckType();
    }

    private void f_RemoveTypeFromFlag(MAP_ITEM_TYPE type)
    {
        m_Flags &= ~((int)type);
        f_Private_UpdateCheckType();
    }

    /// <summary>
    /// Clears the bit before removing the entry, so the mask and the list change together.
    /// </summary>
    private void f_DeleteMapItem(int indexInList)
    {
        MAP_ITEM_TYPE_AND_SPRITEX mapItemAndSpriteX = m_PieceTypeAndSpriteXList[indexInList];
        f_RemoveTypeFromFlag(mapItemAndSpriteX.m_MapItemType);
        mapItemAndSpriteX.f_UnloadResource();
        m_PieceTypeAndSpriteXList.RemoveAt(indexInList);
    }

    /// <summary>
    /// GLASS_2_LAYER and ICE_2_LAYER drop to their one-layer form rather than being removed; the
    /// listed one-layer types and the desert ant are deleted, and any other type leaves the result
    /// unset.
    /// </summary>
    private MAP_ITEM_DESTROYED_INFO f_DestroyMapItemAtIndex(int indexInList)
    {
        MAP_ITEM_DESTROYED_INFO result;
        result = new MAP_ITEM_DESTROYED_INFO();
        result.f_Initiation();

        switch (m_PieceTypeAndSpriteXList[indexInList].m_MapItemType)
        {
            case MAP_ITEM_TYPE.GLASS_2_LAYER:
                result.f_SetDestroyed(m_PieceTypeAndSpriteXList[indexInList].m_MapItemType);
                f_ChangeToAnotherMapItemType(indexInList, MAP_ITEM_TYPE.GLASS_1_LAYER);
                break;
            case MAP_ITEM_TYPE.ICE_2_LAYER:
                result.f_SetDestroyed(m_PieceTypeAndSpriteXList[indexInList].m_MapItemType);
                f_ChangeToAnotherMapItemType(indexInList, MAP_ITEM_TYPE.ICE_1_LAYER);
                break;
            case MAP_ITEM_TYPE.DESERT_ANT:
                result.f_SetDestroyed(m_PieceTypeAndSpriteXList[indexInList].m_MapItemType);
                // The map is told about the ant using this entry's location before the delete,
                // since after RemoveAt the index points at a different entry.
                GS_GamePlay.Instance.map.f_SetDestroyDesertAnt(m_PieceTypeAndSpriteXList[indexInList].m_Location);
                f_DeleteMapItem(indexInList);
                break;
            case MAP_ITEM_TYPE.GLASS_1_LAYER:
            case MAP_ITEM_TYPE.SAND:
            case MAP_ITEM_TYPE.STONE:
            case MAP_ITEM_TYPE.ROOT:
            case MAP_ITEM_TYPE.ICE_1_LAYER:
                result.f_SetDestroyed(m_PieceTypeAndSpriteXList[indexInList].m_MapItemType);
                f_DeleteMapItem(indexInList);
                break;
        }

        return result;
    }

    public bool f_Is(MAP_ITEM_CHECK_TYPE type)
    {
        // Reads the cache and does not touch the list, so it is only as current as the last flag
        // change.
        return m_CheckTypeFlags[(int)type];
    }

    private void f_Private_UpdateCheckType()
    {
        // Walks the seven check kinds by casting each index to MAP_ITEM_CHECK_TYPE and storing
        // each result at that same index.
        for (int i = 0; i < 7; i++)
        {
            switch ((MAP_ITEM_CHECK_TYPE)i)
            {
                case MAP_ITEM_CHECK_TYPE.IS_SPACE:
                    m_CheckTypeFlags[i] = f_IsSpace();
                    break;
                case MAP_ITEM_CHECK_TYPE.IS_CAN_MATCH:
                    m_CheckTypeFlags[i] = f_IsCanMatch();
                    break;
                case MAP_ITEM_CHECK_TYPE.IS_CAN_DESTROY_GEM:
                    m_CheckTypeFlags[i] = f_IsCanDestroyGem();
                    break;
                case MAP_ITEM_CHECK_TYPE.IS_CAN_DROP_THROUGHT:
                    m_CheckTypeFlags[i] = f_IsCanDropThrought();
                    break;
                case MAP_ITEM_CHECK_TYPE.IS_BAD_MAP_ITEM:
                    m_CheckTypeFlags[i] = f_IsBadMapItem();
                    break;
                case MAP_ITEM_CHECK_TYPE.IS_CLOSE_DESTROY_ITEM:
                    m_CheckTypeFlags[i] = f_IsCloseDestroyItem();
                    break;
                case MAP_ITEM_CHECK_TYPE.IS_CAN_MOVE_TYPE_EXCEPT_TRUNK:
                    m_CheckTypeFlags[i] = f_IsCanMoveTypeExceptTrunk();
                    break;
            }
        }
    }

    /// <summary>
    /// Each check below ANDs the mask with a fixed constant and is true when any bit overlaps;
    /// f_IsCanDestroyGem and f_IsCanMoveTypeExceptTrunk use the same constant, so they always
    /// agree.
    /// </summary>
    bool f_IsSpace()
    {
        int type = 1;
        if ((m_Flags & type) != 0)
        {
            return true;
        }
        return false;
    }

    bool f_IsCanMatch()
    {
        int type = 3401;
        if ((m_Flags & type) != 0)
        {
            return true;
        }
        return false;
    }

    bool f_IsCanDestroyGem()
    {
        int type = 3529;
        if ((m_Flags & type) != 0)
        {
            return true;
        }
        return false;
    }

    bool f_IsCanDropThrought()
    {
        int type = 192;
        if ((m_Flags & type) != 0)
        {
            return true;
        }
        return false;
    }

    bool f_IsBadMapItem()
    {
        int type = 3528;
        if ((m_Flags & type) != 0)
        {
            return true;
        }
        return false;
    }

    bool f_IsCloseDestroyItem()
    {
        int type = 3400;
        if ((m_Flags & type) != 0)
        {
            return true;
        }
        return false;
    }

    bool f_IsCanMoveTypeExceptTrunk()
    {
        int type = 3529;
        if ((m_Flags & type) != 0)
        {
            return true;
        }
        return false;
    }
}
