/*
 * Holds at most one unit per type. Each type is an int bit that serves as the dictionary key and
 * is mirrored in a bit mask for membership checks. Inserting a type already present logs an error
 * and is ignored. Removing a type also unloads its unit's object.
 */
using System.Collections.Generic;
using UnityEngine;

// cUnitManager sử dụng để quản lý các cUnit
// Mỗi cUnit trong m_UnitDic se duoc khoi tao voi mot key type

public class cUnitManager : object
{
    /// <summary>
    /// OR of all inserted type bits; it must stay in step with the dictionary keys.
    /// </summary>
    private int m_Flags;
    private Dictionary<int, cUnit> m_UnitDic = new Dictionary<int, cUnit>();

    public void f_UnloadResource()
    {
        foreach (KeyValuePair<int, cUnit> kvp in m_UnitDic)
        {
            kvp.Value.f_UnloadResource();
        }
        m_UnitDic.Clear();
        m_Flags = 0;
    }

    /// <summary>
    /// True if any bit of type is set, so types are meant to be distinct single bits such as 1, 2,
    /// 4.
    /// </summary>
    public bool f_HasType(int type)
    {
        return (m_Flags & type) != 0;
    }

    public void f_SetPositionCenter(Vector2i position)
    {
        foreach (KeyValuePair<int, cUnit> kvp in m_UnitDic)
        {
            kvp.Value.f_SetPositionCenter(position);
        }
    }
    public void f_SetPositionCenter(int type, Vector2i position)
    {
        if (!f_HasType(type)) return;
        m_UnitDic[type].f_SetPositionCenter(position);

    }

    public void f_Insert(cUnit unit, int type)
    {
        if (f_HasType(type))
        {
            Debug.LogError("Ton tai type " + type);
            return;
        }
        f_AddTypeToFlag(type);
        m_UnitDic.Add(type, unit);
    }

    public void f_Remove(int type)
    {
        if (!f_HasType(type))
        {
            Debug.LogError("Khong Ton tai type " + type);
            return;
        }
        f_RemoveTypeFromFlag(type);
        m_UnitDic[type].f_UnloadResource();
        m_UnitDic.Remove(type);
    }

    private void f_AddTypeToFlag(int type)
    {
        m_Flags |= type;
    }

    private void f_RemoveTypeFromFlag(int type)
    {
        m_Flags &= ~type;
    }
}
