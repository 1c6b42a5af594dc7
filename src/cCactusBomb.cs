/*
 * Board unit for a cactus bomb prefab. It counts down by one per move, starting from 5, and shows
 * the remaining count on a nested text label.
 */
using UnityEngine;

public class cCactusBomb : cUnit
{
    private int m_CountDown;
    private cTextController m_TextController;

    public int _countDown
    {
        get
        {
            return m_CountDown;
        }
    }

    public cCactusBomb()
        : base(UNIT_TYPE.PREFAB, "gem_cactus_bomb")
    {

        m_CountDown = 5;

        if (m_GameObject != null)
        {
            // The label is searched two levels down, under a child named gem_cactus_bomb. If it is
            // missing, the counter still runs but nothing is shown.
            foreach (Transform item in m_GameObject.transform)
            {
                if (item.name == "gem_cactus_bomb")
                {
                    foreach (Transform child in item.transform)
                    {
                        if (child.name == "txt_286_cactus_turn")
                        {
                            m_TextController = child.gameObject.GetComponent<cTextController>();
                            m_TextController.f_SetValue(m_CountDown.ToString());
                            break;
                        }
                    }
                    break;
                }
            }
        }

    }



    /// <summary>
    /// Returns the decremented count, e.g. 5 becomes 4; the value is not clamped and can go below
    /// zero.
    /// </summary>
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

    public bool f_CanDestroyed()
    {
        return true;
    }
}
