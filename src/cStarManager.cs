/*
 * Tracks the best star rating earned on each level in a list indexed by level, along with the
 * rating of the latest run. A completion result overwrites a level's entry only when that level
 * was locked or the new rating is higher. m_IsOld tells callers that the run set no new best. The
 * list is saved as '_'-joined enum ints and rebuilt from that string, or seeded with maxLevel
 * entries when the string is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class cStarManager 
{
	/// <summary>
	/// The index is the level number; STAR_LOCK marks a level that is not open yet.
	/// </summary>
	private System.Collections.Generic.List<STAR_TYPE> m_StarNormalList = new List<STAR_TYPE>();

	private STAR_TYPE m_StarLastGame = STAR_TYPE.STAR_LOCK;
	private bool m_IsOld = false;
	/// <summary>
	/// Starts with only level 0 open; f_SetStarListFromSavedString replaces the contents.
	/// </summary>
	public cStarManager()
	{
		m_StarNormalList.Clear();
		m_StarNormalList.Add (STAR_TYPE.STAR_0);
	}

	public STAR_TYPE f_GetStarLastGame()
	{
		return m_StarLastGame;
	}

	public bool f_IsOld()
	{
		return m_IsOld;
	}

	/// <summary>
	/// Takes the level from the gameplay manager, and that level must be below the list count.
	/// </summary>
	public STAR_TYPE f_GetStarPlayingLevel()
	{
		int playingLevel = cDataManager.Instance.m_GameplayDataManager.f_GetPlayingLevel();
		return m_StarNormalList[playingLevel];
	}

	/// <summary>
	/// The comparison uses the enum's underlying values, so higher ratings need higher values.
	/// Element runs record only m_StarLastGame. For example, a stored STAR_2 with a result of
	/// STAR_1 keeps STAR_2 and sets m_IsOld.
	/// </summary>
	public void f_SetStarPlayingLevelWhenComplete(STAR_TYPE starType, bool isElement = false)
	{
		m_StarLastGame = starType;
		m_IsOld = false;

		if (isElement == false)
		{
			int playingLevel = cDataManager.Instance.m_GameplayDataManager.f_GetPlayingLevel();
			if(m_StarNormalList[playingLevel] == STAR_TYPE.STAR_LOCK)
			{
				m_StarNormalList[playingLevel] = starType;
			}
			else
			{
				if(starType > m_StarNormalList[playingLevel])
					m_StarNormalList[playingLevel] = starType;
				else
				{
					m_IsOld = true;
				}
			}
		}
	}
	public void f_SetStarPlayingLevelWhenPlaying(STAR_TYPE starType)
	{
		m_StarLastGame = starType;
	}

	public STAR_TYPE f_GetStarAtLevel(int level)
	{
		return m_StarNormalList[level];
	}

	/// <summary>
	/// An index past the end appends at the end instead; with 5 entries, level 8 lands at index 5.
	/// </summary>
	public void f_SetStarAtLevel(int level, STAR_TYPE starType)
	{
		if(level >= m_StarNormalList.Count)
		{
			m_StarNormalList.Add(starType);
		}
		else
		{
			m_StarNormalList[level] = starType;
		}
	}

	public List<STAR_TYPE> f_GetStarList_ForNormalGameplay()
	{
		return m_StarNormalList;
	}

	public string f_GetStarListForSaving()
	{
		string all = string.Empty;
		for(int i=0 ; i < m_StarNormalList.Count ; i++)
		{
			if(i!=0)
			{
				all+="_";
			}
			all+=((int)m_StarNormalList[i]).ToString();
		}
		return all;
	}

	public void f_SetStarListFromSavedString(string savedString)
	{
		m_StarNormalList.Clear();
		// For an empty save, level 0 opens at STAR_0 and every other level up to maxLevel is
		// locked.
		if(savedString == null || savedString == string.Empty)
		{
			for(int n = 0 ; n < cGlobalSettings.Instance.maxLevel ; n++)
			{
				if(n == 0)
					m_StarNormalList.Add(STAR_TYPE.STAR_0);
				else
					m_StarNormalList.Add(STAR_TYPE.STAR_LOCK);
			}
		}
		else
		{
			char delimiter = '_';
			string[] starListString = savedString.Split(delimiter);
			for(int i = 0 ; i < starListString.Length ; i++)
			{
				int starValue = int.Parse(starListString[i]);
				// Values outside 0..3, including the int of STAR_LOCK written by saving, add no
				// entry. Locked levels only follow the open ones, so the list keeps the open levels.
				switch(starValue)
				{
				case 0: m_StarNormalList.Add(STAR_TYPE.STAR_0); break;
				case 1: m_StarNormalList.Add(STAR_TYPE.STAR_1);break;
				case 2: m_StarNormalList.Add(STAR_TYPE.STAR_2);break;
				case 3: m_StarNormalList.Add(STAR_TYPE.STAR_3);break;
				}
			}
		}

	}

	/// <summary>
	/// Equals the number of stored entries: the open levels after a load, all maxLevel entries
	/// after an empty save.
	/// </summary>
	public int f_GetMaxOpenChip()
	{
		return m_StarNormalList.Count;
	}
}
