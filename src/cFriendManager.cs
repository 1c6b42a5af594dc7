/*
 * Holds one friend's or helper's identity, display name, login and last-used times, a skill picked
 * from a packed book string, and a bit set of FRIEND_INFO_FLAG values. The friend constructor and
 * f_Update parse a fixed-position login timestamp and the book string. The helper constructor and
 * f_UpdateUsedDateTime set HELPER_USED, and clear it again when the login time is more than
 * m_HelperTime seconds after the use time.
 */
using UnityEngine;

/// <summary>
/// Each value is a distinct power of two, so several can be held together in one integer.
/// </summary>
public enum FRIEND_INFO_FLAG
{
    HELPER_USED = 1,
    HELPER_SELECTED = 2,
    ASK_FRIEND_SELECTED = 4,
}
public class FRIEND_INFO
{
    public string m_ID;
    public string m_Name;
    public string m_ShortName;
    public System.DateTime m_UsedDateTime;
    public System.DateTime m_LoginDateTime;
    public int m_SkillID;
    public int m_SkillLevel;
    public int m_Level;
    public Sprite m_Sprite;

    /// <summary>
    /// A bit set of FRIEND_INFO_FLAG values, read and changed only through f_HasFlag, f_AddFlag and
    /// f_RemoveFlag.
    /// </summary>
    private int m_Flags;

    // for friend
    public FRIEND_INFO(string id, string name, string lastLoginTime, string bookList, bool isDefault = false)
    {
        // The default book list has ten levels and three completed slots, all -1. That leaves
        // m_SkillID at 0 and m_SkillLevel at 0.
        if (bookList == null)
        {
            bookList = "-1_-1_-1_-1_-1_-1_-1_-1_-1_-1|-1_-1_-1";
        }

        m_Flags = 0;
        m_ID = id;
        m_Name = name;
        m_SkillLevel = 0;
        m_Level = 1;

        m_Sprite = null;

        m_UsedDateTime = cDataManager.Instance.f_GetCurrentDateTime();
        if (isDefault)
        {
            m_LoginDateTime = cDataManager.Instance.f_GetCurrentDateTime();
        }
        else
        {
            // The timestamp is read by fixed character positions: year 0-3, month 5-6, day 8-9,
            // hour 11-12, minute 14-15, second 17-18. Characters in between are ignored, and a
            // string shorter than 19 characters throws.
            int year = int.Parse(lastLoginTime.Substring(0, 4));
            int month = int.Parse(lastLoginTime.Substring(5, 2));
            int day = int.Parse(lastLoginTime.Substring(8, 2));
            int hour = int.Parse(lastLoginTime.Substring(11, 2));
            int minute = int.Parse(lastLoginTime.Substring(14, 2));
            int second = int.Parse(lastLoginTime.Substring(17, 2));
            m_LoginDateTime = new System.DateTime(year, month, day, hour, minute, second);
        }

        // The part before the first '|' lists levels indexed by skill ID; the part after lists
        // completed skill IDs.
        int barPos = bookList.IndexOf("|");
        string levelList = bookList.Substring(0, barPos);
        string completedLevelList = bookList.Substring(barPos + 1);

        char[] separator = { '_' };
        string[] levelArray = levelList.Split(separator);
        string[] completedLevelArray = completedLevelList.Split(separator);

        // find skill id
        m_SkillID = 0;
        // The first of the three completed slots that is non-negative becomes the skill ID, and
        // its level is read at that index. For example, "-1_4_-1" picks 4 and takes levelArray[4].
        for (int idx = 0; idx < 3; ++idx)
        {
            int completedLevel = int.Parse(completedLevelArray[idx]);

            if (completedLevel >= 0)
            {
                m_SkillID = completedLevel;
                m_SkillLevel = int.Parse(levelArray[m_SkillID]);
                break;
            }
        }

        if (m_SkillID == -1)
        {
            m_SkillID = 0;
        }

        // Names longer than 14 characters are cut to 14 and followed by "...".
        if (m_Name.Length > 14)
        {
            m_ShortName = m_Name.Substring(0, 14) + "...";
        }
        else
        {
            m_ShortName = m_Name;
        }
    }

    public FRIEND_INFO(string id, System.DateTime dateTime)         // for helper class
    {
        m_Flags = 0;
        m_ID = id;
        m_UsedDateTime = dateTime;
        f_AddFlag(FRIEND_INFO_FLAG.HELPER_USED);

        m_LoginDateTime = cDataManager.Instance.f_GetCurrentDateTime();
        m_Name = string.Empty;
        m_ShortName = string.Empty;
        m_SkillID = -1;
        m_SkillLevel = 0;
        m_Level = 1;
        m_Sprite = null;

        // The login time was just set to now, so the used time passed in is checked against the
        // current time.
        f_UpdateUsedDateTime(m_UsedDateTime);
    }

    public void f_Update(string name, string lastLoginTime, string bookList)
    {
        m_Name = name;
        m_SkillLevel = 0;

        int year = int.Parse(lastLoginTime.Substring(0, 4));
        int month = int.Parse(lastLoginTime.Substring(5, 2));
        int day = int.Parse(lastLoginTime.Substring(8, 2));
        int hour = int.Parse(lastLoginTime.Substring(11, 2));
        int minute = int.Parse(lastLoginTime.Substring(14, 2));
        int second = int.Parse(lastLoginTime.Substring(17, 2));
        m_LoginDateTime = new System.DateTime(year, month, day, hour, minute, second);

        int barPos = bookList.IndexOf("|");
        string levelList = bookList.Substring(0, barPos);
        string completedLevelList = bookList.Substring(barPos + 1);

        char[] separator = { '_' };
        string[] levelArray = levelList.Split(separator);
        string[] completedLevelArray = completedLevelList.Split(separator);

        // find skill id
        m_SkillID = -1;
        // Here the search starts from -1, so if no slot is non-negative, m_SkillID stays -1
        // instead of 0.
        for (int idx = 0; idx < 3; ++idx)
        {
            int completedLevel = int.Parse(completedLevelArray[idx]);

            if (completedLevel >= 0)
            {
                m_SkillID = completedLevel;
                m_SkillLevel = int.Parse(levelArray[m_SkillID]);
                break;
            }
        }

        if (m_Name.Length > 14)
        {
            m_ShortName = m_Name.Substring(0, 14) + "...";
        }
        else
        {
            m_ShortName = m_Name;
        }

        // The helper mark is dropped once the friend has logged in more than m_HelperTime seconds
        // after being used.
        if (f_HasFlag(FRIEND_INFO_FLAG.HELPER_USED) == true)        // if a friend is used as a helper
        {
            if ((m_LoginDateTime - m_UsedDateTime).TotalSeconds > cGlobalSettings.Instance.m_HelperTime)  // if the used time is greater than helper time.
            {
                f_RemoveFlag(FRIEND_INFO_FLAG.HELPER_USED);
            }
        }
    }

    public void f_UpdateUsedDateTime(System.DateTime datetime)      // when an user use a friend as a helper.
    {
        f_AddFlag(FRIEND_INFO_FLAG.HELPER_USED);
        m_UsedDateTime = datetime;

        if ((m_LoginDateTime - m_UsedDateTime).TotalSeconds > cGlobalSettings.Instance.m_HelperTime)  // if the used time is greater than helper time.
        {
            f_RemoveFlag(FRIEND_INFO_FLAG.HELPER_USED);
        }
    }

    public bool f_IsOnlineHelperTime()
    {
        // The time elapsed since the last login must be less than m_HelperTime seconds for this
        // check to pass.
        if ((cDataManager.Instance.f_GetCurrentDateTime() - m_LoginDateTime).TotalSeconds < cGlobalSettings.Instance.m_HelperTime)
        {
            return (true);
        }

        return (false);
    }

    public float f_GetStartTime()
    {
        System.TimeSpan timeSpan = cDataManager.Instance.f_GetCurrentDateTime() - m_UsedDateTime;
        // Maps the moment of use onto Unity's Time.time clock. With Time.time at 100 and the
        // friend used 30 seconds ago, it returns 70.
        return (Time.time - (float)timeSpan.TotalSeconds);
    }

    public void f_SetLevel(int level)
    {
        m_Level = level;
    }

    public bool f_HasFlag(FRIEND_INFO_FLAG flag)
    {
        // Returns true if any bit of the given flag is set in m_Flags.
        return ((m_Flags & (int)flag) == 0) ? false : true;
    }

    public void f_AddFlag(FRIEND_INFO_FLAG flag)
    {
        m_Flags = m_Flags | (int)flag;
    }

    public void f_RemoveFlag(FRIEND_INFO_FLAG flag)
    {
        m_Flags = m_Flags & ~(int)flag;
    }
}
