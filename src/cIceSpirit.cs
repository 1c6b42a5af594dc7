/*
 * Board unit for an ice spirit with 1 to 3 HP, whose prefab changes as it loses HP. It also has a
 * per-move countdown from 5, shown on a child text label. Each prefab swap rebuilds the
 * GameObject, so the label reference has to be looked up again afterwards.
 */
using UnityEngine;

public class cIceSpirit : cUnit
{
    private int m_CountDown;
    private int m_HP;
    private cTextController m_TextController;

    public int _countDown
    {
        get
        {
            return m_CountDown;
        }
    }
    public int _HP
    {
        get
        {
            return m_HP;
        }
    }
    /// <summary>
    /// Uses the parameterless base constructor and builds the prefab here; an hp outside 1 to 3
    /// creates no GameObject and no label.
    /// </summary>
    public cIceSpirit(int hp)
    {
        m_CountDown = 5;
        m_HP = hp;
        if (hp == 3)
        {
            f_Create_Prefab("gem_ice_spirit0");
        }
        if (hp == 2)
        {
            f_Create_Prefab("gem_ice_spirit1");
        }
        if (hp == 1)
        {
            f_Create_Prefab("gem_ice_spirit2");
        }

        if (m_GameObject != null)
        {
            foreach (Transform item in m_GameObject.transform)
            {
                if (item.name == "txt_skill_turn")
                {
                    m_TextController = item.gameObject.GetComponent<cTextController>();
                    m_TextController.f_SetValue(m_CountDown.ToString());
                    break;
                }
            }

        }
    }

    public int f_UpdateNewMoves()
    {
        m_CountDown--;
        if (m_TextController != null)
        {
            m_TextController.f_SetValue(m_CountDown.ToString());
        }
        return m_CountDown;
    }

    public void f_ResetCountDown()
    {
        m_CountDown = 5;
        m_TextController.f_SetValue(m_CountDown.ToString());
    }

    /// <summary>
    /// Lowers HP and returns it. At 0 it returns before any swap. Otherwise 3 to 2 swaps to
    /// gem_ice_spirit1 and 2 to 1 swaps to gem_ice_spirit2, and the current countdown is written
    /// onto the new label.
    /// </summary>
    public int f_DescreaseHP()
    {
        m_HP--;
        if (m_HP == 0)
        {
            return m_HP;
        }
        if (m_HP == 2)
        {
            f_SwitchType(UNIT_TYPE.PREFAB, "gem_ice_spirit1");
        }
        if (m_HP == 1)
        {
            f_SwitchType(UNIT_TYPE.PREFAB, "gem_ice_spirit2");
        }
        if (m_GameObject != null)
        {
            foreach (Transform item in m_GameObject.transform)
            {
                if (item.name == "txt_skill_turn")
                {
                    m_TextController = item.gameObject.GetComponent<cTextController>();
                    m_TextController.f_SetValue(m_CountDown.ToString());
                    break;
                }
            }

        }
        return m_HP;
    }

    /// <summary>
    /// True once HP is 1 or less.
    /// </summary>
    public bool f_CanDestroyed()
    {
        if (m_HP <= 1)
            return true;
        return false;
    }
}
