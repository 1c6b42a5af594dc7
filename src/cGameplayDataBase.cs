/*
 * Defines per-level gameplay settings and the running state of a level's collection goals, and
 * provides level lookup, random gem generation and goal counting on top of them. A level is chosen
 * with f_SetPlayingLevel, and f_GetData caches that level's GAMEPLAY_DATA in
 * m_CurrentGameplayData, which f_GetRandomGemType and f_GenerateGemData read for the gem kind
 * count. f_InitNewCollectDataForCurrentLevel copies the level's collect and bring-down lists into
 * working lists that the f_CalculateCollect methods advance and f_IsCollectDone checks. Because
 * COLLECT_DATA and BRING_DOWN_ITEM_DATA are structs, each change is made on a copy and written
 * back into its list slot.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One collection goal: how many items of a collect type are needed and how many have been
/// gathered.
/// </summary>
public struct COLLECT_DATA
{
	public COLLECT_TYPE m_CollectType;
	public int m_TotalNumber;
	public int m_CollectedNumber;

	/// <summary>
	/// Clears both counts but leaves m_CollectType unchanged.
	/// </summary>
	public void f_Initiation()
	{
		m_TotalNumber = 0;
		m_CollectedNumber = 0;
	}
}

/// <summary>
/// One bring-down item goal: the total to gather, how many are gathered, how many are on the board,
/// and gems spawned since the last item spawn.
/// </summary>
public struct BRING_DOWN_ITEM_DATA
{
	public GEM_TYPE m_GemType;
	public COLLECT_TYPE m_CollectType;
	public int m_TotalNumber;
	public int m_CollectedNumber;
	public int m_OnScreenNumber;

	/// <summary>
	/// Counts gems generated since the last spawn; the first rule of f_IsNeededToGenerate waits for
	/// it to reach 25.
	/// </summary>
	int m_GenerateCount;

	public void f_Initiation()
	{
		m_GemType = GEM_TYPE.BRING_DOWN_ITEM1;
		m_CollectType = COLLECT_TYPE.BRING_DOWN_ITEM1;
		m_OnScreenNumber = 0;
		m_CollectedNumber = 0;
		m_TotalNumber = 0;
		m_GenerateCount = 0;
	}

	/// <summary>
	/// Restarts progress for a new attempt while keeping the type, total and spawn counter.
	/// </summary>
	public void f_Retry()
	{
		m_CollectedNumber = 0;
		m_OnScreenNumber = 0;
	}

	public void f_Counting()
	{
		m_GenerateCount++;
	}

	public void f_ResetCounting()
	{
		m_GenerateCount = 0;
	}

	public GEM_TYPE f_GenerateNewItem()
	{
		m_GenerateCount = 0;
		m_OnScreenNumber++;

		return m_GemType;
	}

	public void f_Collected()
	{
		m_CollectedNumber++;
		// Called once per item gathered, moving it from the on-board count to the collected count.
		m_OnScreenNumber--;
	}

	public void f_CleanOnScreen()
	{
		m_OnScreenNumber = 0;
	}

	/// <summary>
	/// True in two cases: at least 25 gems since the last spawn with items still unplaced and at
	/// most one on the board, or nothing on the board while the goal is unfinished. Example: total
	/// 5, collected 2, on screen 1, counter 25 gives 3 &lt; 5 and 1 &lt;= 1, so true.
	/// </summary>
	public bool f_IsNeededToGenerate()
	{
		if (m_GenerateCount >= 25 && m_CollectedNumber + m_OnScreenNumber < m_TotalNumber && m_OnScreenNumber <= 1)
		{
			return true;
		}

		if (m_OnScreenNumber == 0 && m_CollectedNumber < m_TotalNumber)
		{
			return true;
		}

		return false;
	}
}

/// <summary>
/// Level definition: star score goals, number of gem colours, moves, rewards, appearance times and
/// days, and the lists of targets, collect goals and bring-down items.
/// </summary>
public struct GAMEPLAY_DATA
{
	public int m_GoalStar1;
	public int m_GoalStar2;
	public int m_GoalStar3;
	public int m_GemKind;
	public int m_NumberOfTarget;
	public int m_NumberOfMoves;
	public int m_TimeEvent;
	public string m_Name;
	public int m_GoldRequest;
	public int m_RecommendSkillID;
	public List<TARGET_DATA> m_TargetDataList;
	public List<COLLECT_DATA> m_CollectDataList;
	public List<BRING_DOWN_ITEM_DATA> m_BringDownItemList;
	public List<REWARD_DATA> m_Reward1List;
	public List<REWARD_DATA> m_Reward2List;
	public List<REWARD_DATA> m_Reward3List;
	public List<int> m_TimeAppearList;
	public List<System.DayOfWeek> m_DayAppearList;

	public REWARD_DATA m_RuneReward;
	public SKILL_REWARD_DATA m_SkillReward;

	/// <summary>
	/// The list fields are null in a default struct, so this must run before anything adds to them;
	/// m_TimeEvent starts at 30.
	/// </summary>
	public void f_Initiation()
	{
		m_GoalStar1 = 0;
		m_GoalStar2 = 0;
		m_GoalStar3 = 0;
		m_GemKind = 0;
		m_NumberOfTarget = 0;
		m_NumberOfMoves = 0;
		m_TimeEvent = 30;
		m_Name = string.Empty;
		m_GoldRequest = 0;
		m_RecommendSkillID = 0;

		m_TargetDataList = new List<TARGET_DATA>();
		m_CollectDataList = new List<COLLECT_DATA>();
		m_BringDownItemList = new List<BRING_DOWN_ITEM_DATA>();
		m_Reward1List = new List<REWARD_DATA>();
		m_Reward2List = new List<REWARD_DATA>();
		m_Reward3List = new List<REWARD_DATA>();
		m_TimeAppearList = new List<int>();
		m_DayAppearList = new List<System.DayOfWeek>();
	}

	public bool f_CheckTargetType(TARGET_TYPE targetType)
	{
		// Linear search; true if any target has the given type.
		for (int i = 0; i < m_TargetDataList.Count; i++)
		{
			if (m_TargetDataList[i].m_Type == targetType)
			{
				return true;
			}
		}

		return false;
	}
}

public class cGameplayDataBase
{
#region Variables
	/// <summary>
	/// Copy of the level last fetched by f_GetData; gem generation reads it, so f_GetData must run
	/// for the level first.
	/// </summary>
	protected GAMEPLAY_DATA m_CurrentGameplayData;
	/// <summary>
	/// Gem type last chosen by f_GenerateBoosterX3 and returned by f_GetBoosterX3.
	/// </summary>
	protected GEM_TYPE m_GemTypeBooster;

	protected Dictionary<int, GAMEPLAY_DATA> m_GameplayDataDict = new Dictionary<int, GAMEPLAY_DATA>();
	protected Dictionary<int, MONSTER_SKILL_INFO> m_MonsterSkillDict = new Dictionary<int, MONSTER_SKILL_INFO>();

	/// <summary>
	/// -1 means nothing is cached yet, so the first f_GetData call always looks up the dictionary.
	/// </summary>
	protected int m_CurrentIndexGameplayData = -1;

	protected int m_MaxLevel = 1;
	protected int m_PlayingLevel = 1;

	/// <summary>
	/// Working copies for the level being played, rebuilt by f_InitNewCollectDataForCurrentLevel.
	/// </summary>
	protected List<COLLECT_DATA> m_CurrentCollectDataList = new List<COLLECT_DATA>();
	protected List<BRING_DOWN_ITEM_DATA> m_CurrentBringDownItemDataList = new List<BRING_DOWN_ITEM_DATA>();
#endregion

#region Constructors
	public cGameplayDataBase()
	{

	}
#endregion

#region Some virtual functions
	public virtual void f_ResetRewards()
	{

	}
#endregion

#region Public Functions
	public GAMEPLAY_DATA f_GetData(int level)
	{
		// The cached index is updated even when the level is missing; in that case the error is
		// logged and the previously cached data is returned.
		if (m_CurrentIndexGameplayData != level)
		{
			m_CurrentIndexGameplayData = level;

			if (m_GameplayDataDict.ContainsKey(level))
			{
				m_CurrentGameplayData = m_GameplayDataDict[level];
			}
			else
			{
				Debug.LogError("Khong co data cho level " + level);
			}
		}

		return m_CurrentGameplayData;
	}

	public virtual MONSTER_SKILL_INFO f_GetMonsterData(int level)
	{
		if (m_MonsterSkillDict.ContainsKey(level))
		{
			return m_MonsterSkillDict[level];
		}
		else
		{
			Debug.LogError("Khong co data cho level " + level);
		}

		// Missing levels return a default MONSTER_SKILL_INFO after logging.
		return new MONSTER_SKILL_INFO();
	}

	public int f_GetPlayingLevel()
	{
		return m_PlayingLevel;
	}

	public void f_SetPlayingLevel(int playingLevel)
	{
		m_PlayingLevel = playingLevel;
	}

	/// <summary>
	/// Rolls whether a skill not yet unlocked is granted: percent 1.0 sets the threshold to 1, any
	/// other percent is scaled by f_DecreasePercent, and element skills below 1.0 keep a threshold
	/// of 0, so the roll never succeeds. Example: percent 0.2 with f_DecreasePercent 0.73 gives a
	/// 0.146 threshold.
	/// </summary>
	public bool f_CanRetrieveSkill(int skillID, float percent, bool isElement = false)
	{
		bool isUnlocked = cDataManager.Instance.m_UserSkillDataManager.f_CheckASkillIsUnlockedOrNot(skillID);
		if (isUnlocked)
		{
			return false;
		}

		float random = Random.value;
		float tempResult = 0.0f;
		if (percent == 1.0f)
		{
			tempResult = 1.0f;
		}
		else
		{
			if (!isElement)
			{
				tempResult = percent * f_DecreasePercent();
			}
		}

		if (random < tempResult)
		{
			return true;
		}
		
		return false;
	}

    public bool f_HasData(int levelID)
    {
        return m_GameplayDataDict.ContainsKey(levelID);
    }
#endregion

#region Collect
	/// <summary>
	/// Copies the playing level's goals so gameplay changes only the working lists; each struct is
	/// copied, so the stored level data keeps its original counts.
	/// </summary>
	public void f_InitNewCollectDataForCurrentLevel()
	{
		m_CurrentCollectDataList.Clear();
		m_CurrentBringDownItemDataList.Clear();

		GAMEPLAY_DATA currentData = f_GetData_PlayingLevel();

		for (int i = 0; i < currentData.m_CollectDataList.Count; i++)
		{
			COLLECT_DATA collectData = currentData.m_CollectDataList[i];
			collectData.m_CollectedNumber = 0;

			m_CurrentCollectDataList.Add(collectData);
		}

		for (int i = 0; i < currentData.m_BringDownItemList.Count; i++)
		{
			BRING_DOWN_ITEM_DATA collectData = currentData.m_BringDownItemList[i];
			// f_Retry zeroes the collected and on-screen counts but keeps the spawn counter stored
			// with the level data.
			collectData.f_Retry();

			m_CurrentBringDownItemDataList.Add(collectData);
		}
	}

    public GAMEPLAY_DATA f_GetData_PlayingLevel()
    {
		return f_GetData(m_PlayingLevel);
    }

	/// <summary>
	/// When bring-down spawning is allowed, tries to place an item first and then adds one to every
	/// item's spawn counter; YELLOW from f_GenerateBringDownItem means no item, and a basic gem is
	/// drawn from the first m_GemKind entries instead.
	/// </summary>
	public GEM_TYPE f_GetRandomGemType(bool isGenerateBringDownItem)
	{
		List<GEM_TYPE> basicGemType = cDataManager.Instance.f_GetBasicGemList();
		GEM_TYPE gemType = GEM_TYPE.YELLOW;
		GEM_TYPE bringDownGemType = GEM_TYPE.YELLOW;
		int gemKind = m_CurrentGameplayData.m_GemKind;

		if (isGenerateBringDownItem)
		{
			bringDownGemType = f_GenerateBringDownItem();
			// Runs after generation, which resets the counters to 0 when an item spawns, so after
			// a spawn every counter reads 1.
			f_CountingNewGemForGenerateNewBringDownItem();
		}

		if (bringDownGemType == GEM_TYPE.YELLOW)
		{
			gemType = basicGemType[Random.Range(0, gemKind)];
		}
		else
		{
			gemType = bringDownGemType;
		}

		return gemType;
	}

	/// <summary>
	/// Fills a columns-by-rows grid with random basic gems, rerolling a cell while it equals the
	/// two cells before it in its column or in its row, so the board starts with no three in a
	/// line; bring-down items are never placed here.
	/// </summary>
	public GEM_TYPE[,] f_GenerateGemData()
	{
		int columns = cGlobalSettings.Instance.m_BoardColumns;
		int rows = cGlobalSettings.Instance.m_BoardRows;
		GEM_TYPE[,] gemData = new GEM_TYPE[columns, rows];
		GEM_TYPE gemType = GEM_TYPE.YELLOW;

		for (int i = 0; i < cGlobalSettings.Instance.m_BoardColumns; i++)
		{
			for (int j = 0; j < cGlobalSettings.Instance.m_BoardRows; j++)
			{
				bool isMatched;

				do
				{
					isMatched = false;

					gemType = f_GetRandomGemType(false);

					if (j > 1 && gemType == gemData[i, j - 1] && gemType == gemData[i, j - 2])
					{
						isMatched = true;
					}

					if (i > 1 && !isMatched && gemType == gemData[i - 1, j] && gemType == gemData[i - 2, j])
					{
						isMatched = true;
					}
				}
				while (isMatched);

				gemData[i, j] = gemType;
			}
		}

		return gemData;
	}
	
    /// <summary>
    /// Draws random basic gems until one is not the gem of any collect goal of the playing level,
    /// then stores it in m_GemTypeBooster and returns it; isInvalid is true when the draw is
    /// accepted.
    /// </summary>
    public GEM_TYPE f_GenerateBoosterX3()
    {
        List<GEM_TYPE> basicGemType = cDataManager.Instance.f_GetBasicGemList();

        GAMEPLAY_DATA data = f_GetData_PlayingLevel();

        bool isInvalid = false;
        m_GemTypeBooster = GEM_TYPE.YELLOW;

        int gemKind = f_GetData_PlayingLevel().m_GemKind;

        while (!isInvalid)
        {
            isInvalid = true;

            m_GemTypeBooster = basicGemType[Random.Range(0, gemKind)];

            for (int i = 0; i < data.m_CollectDataList.Count; i++)
            {
                GEM_TYPE collectGemType = cConverter.Instance.f_ConvertCollectType2ToGemType(data.m_CollectDataList[i].m_CollectType);

                if (m_GemTypeBooster == collectGemType)
                {
                    isInvalid = false;
                }
            }
        }

        return m_GemTypeBooster;
    }

    public GEM_TYPE f_GetBoosterX3()
    {
        return m_GemTypeBooster;
    }

    public List<COLLECT_DATA> f_GetCurrentCollectDataList()
    {
        return m_CurrentCollectDataList;
    }
    #endregion

    /// <summary>
    /// Computes 1 - (10 - plays - 5 × cash spends + 10 × unlocked skills) / 100, with plays capped
    /// at 10 and the result not clamped. Example: 3 plays, no cash spends and 2 skills give 1 -
    /// 0.27 = 0.73; 10 plays and 1 cash spend give 1.05.
    /// </summary>
    public float f_DecreasePercent()
    {
        int playCount = cDataManager.Instance._totalTimesPlayGame;
        if (playCount > 10)
        {
            playCount = 10;
        }

        int cashSpendCount = cDataManager.Instance._totalTimesCashSpend;

        int skillCount = cDataManager.Instance.m_UserSkillDataManager.f_GetTotalUnlockedSkill();

        float temp = (10.0f - playCount - 5.0f * cashSpendCount + skillCount * 10.0f) / 100.0f;

        return 1.0f - temp;
    }

	/// <summary>
	/// Spawns the item chosen by f_GetIndexGenerateBringDownItem, raising its on-screen count, and
	/// resets every other item's spawn counter; returns YELLOW when no item is due.
	/// </summary>
	public GEM_TYPE f_GenerateBringDownItem()
	{
		GEM_TYPE gemType = GEM_TYPE.YELLOW;

		int givingBringDownIndex = f_GetIndexGenerateBringDownItem();

		if (givingBringDownIndex >= 0)
		{
			BRING_DOWN_ITEM_DATA data = m_CurrentBringDownItemDataList[givingBringDownIndex];
			gemType = data.f_GenerateNewItem();

			m_CurrentBringDownItemDataList[givingBringDownIndex] = data;

			for (int i = 0; i < m_CurrentBringDownItemDataList.Count; i++)
			{
				if (i != givingBringDownIndex)
				{
					BRING_DOWN_ITEM_DATA tempData = m_CurrentBringDownItemDataList[i];
					tempData.f_ResetCounting();
					m_CurrentBringDownItemDataList[i] = tempData;
				}
			}
		}

		return gemType;
	}

	public List<BRING_DOWN_ITEM_DATA> f_GetCurrentBringDownItemDataList()
	{
		return m_CurrentBringDownItemDataList;
	}

	/// <summary>
	/// Sets every on-screen count to 0, after which any unfinished item is due again under the
	/// second rule of f_IsNeededToGenerate.
	/// </summary>
	public void f_CleanBringDownItemOnScreen()
	{
		for (int i = 0; i < m_CurrentBringDownItemDataList.Count; i++)
		{
			BRING_DOWN_ITEM_DATA data = m_CurrentBringDownItemDataList[i];
			data.f_CleanOnScreen();
			m_CurrentBringDownItemDataList[i] = data;
		}
	}

	/// <summary>
	/// Among items that are due, keeps the one with the most still to place, but an item with none
	/// on the board replaces any earlier pick. Example: item 0 with 3 left and 1 on screen and item
	/// 1 with 1 left and none on screen gives item 1. Returns -1 when none is due.
	/// </summary>
	int f_GetIndexGenerateBringDownItem()
	{
		int selectedItemIndex = -1;
		int selectedItemRemaining = 0;

		for (int i = 0; i < m_CurrentBringDownItemDataList.Count; i++)
		{
			if (m_CurrentBringDownItemDataList[i].f_IsNeededToGenerate())
			{
				int remaining = m_CurrentBringDownItemDataList[i].m_TotalNumber - (m_CurrentBringDownItemDataList[i].m_CollectedNumber + m_CurrentBringDownItemDataList[i].m_OnScreenNumber);

				if (selectedItemRemaining < remaining || m_CurrentBringDownItemDataList[i].m_OnScreenNumber == 0)
				{
					selectedItemRemaining = remaining;
					selectedItemIndex = i;
				}
			}
		}

		return selectedItemIndex;
	}

	void f_CountingNewGemForGenerateNewBringDownItem()
	{
		for (int i = 0; i < m_CurrentBringDownItemDataList.Count; i++)
		{
			BRING_DOWN_ITEM_DATA data = m_CurrentBringDownItemDataList[i];
			data.f_Counting();
			m_CurrentBringDownItemDataList[i] = data;
		}
	}

	/// <summary>
	/// Increments the first goal matching either collect type converted from the gem and returns
	/// true; counts are not capped at the total.
	/// </summary>
	public bool f_CalculateCollectGem(GEM_TYPE gemType)
	{
		COLLECT_TYPE collectType1 = cConverter.Instance.f_ConvertGemTypeToCollectType1(gemType);
		COLLECT_TYPE collectType2 = cConverter.Instance.f_ConvertGemTypeToCollectType2(gemType);

		for (int i = 0; i < m_CurrentCollectDataList.Count; i++)
		{
			if (m_CurrentCollectDataList[i].m_CollectType == collectType1 || m_CurrentCollectDataList[i].m_CollectType == collectType2)
			{
				COLLECT_DATA tempData = m_CurrentCollectDataList[i];
				tempData.m_CollectedNumber++;
				m_CurrentCollectDataList[i] = tempData;

				return true;
			}
		}

		return false;
	}

	public bool f_CalculateCollectBringDownItem(GEM_TYPE gemType)
	{
		// Only the second collect type conversion is matched; the first matching item moves from
		// on-screen to collected.
		COLLECT_TYPE collectType2 = cConverter.Instance.f_ConvertGemTypeToCollectType2(gemType);

		for (int i = 0; i < m_CurrentBringDownItemDataList.Count; i++)
		{
			if (m_CurrentBringDownItemDataList[i].m_CollectType == collectType2)
			{
				BRING_DOWN_ITEM_DATA tempData = m_CurrentBringDownItemDataList[i];
				tempData.f_Collected();
				m_CurrentBringDownItemDataList[i] = tempData;

				return true;
			}
		}

		return false;
	}

	public bool f_CalculateCollectMapItem(MAP_ITEM_TYPE pieceType)
	{
		// The collect type comes from the map item's conversion; the first matching goal is
		// incremented.
		COLLECT_TYPE collectType = cConverter.Instance.f_ConvertPieceTypeToCollectType(pieceType);

		for (int i = 0; i < m_CurrentCollectDataList.Count; i++)
		{
			if (m_CurrentCollectDataList[i].m_CollectType == collectType)
			{
				COLLECT_DATA tempData = m_CurrentCollectDataList[i];
				tempData.m_CollectedNumber++;
				m_CurrentCollectDataList[i] = tempData;

				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Reports whether the first matching goal still accepts the gem: true while collected is at
	/// most total, e.g. 5 of 5 gives true and 6 of 5 gives false; no matching goal gives false.
	/// </summary>
	public bool f_IsCollectGem(GEM_TYPE gemType)
	{
		COLLECT_TYPE collectType1 = cConverter.Instance.f_ConvertGemTypeToCollectType1(gemType);
		COLLECT_TYPE collectType2 = cConverter.Instance.f_ConvertGemTypeToCollectType2(gemType);

		for (int i = 0; i < m_CurrentCollectDataList.Count; i++)
		{
			if (m_CurrentCollectDataList[i].m_CollectType == collectType1 || m_CurrentCollectDataList[i].m_CollectType == collectType2)
			{
				COLLECT_DATA tempData = m_CurrentCollectDataList[i];

				if (tempData.m_CollectedNumber <= tempData.m_TotalNumber)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Done when every collect goal and every bring-down goal has reached its total; with no goals
	/// at all this is true.
	/// </summary>
	public bool f_IsCollectDone()
	{
		for (int i = 0; i < m_CurrentCollectDataList.Count; i++)
		{
			if (m_CurrentCollectDataList[i].m_CollectedNumber < m_CurrentCollectDataList[i].m_TotalNumber)
			{
				return false;
			}
		}

		for (int i = 0; i < m_CurrentBringDownItemDataList.Count; i++)
		{
			if (m_CurrentBringDownItemDataList[i].m_CollectedNumber < m_CurrentBringDownItemDataList[i].m_TotalNumber)
			{
				return false;
			}
		}

		return true;
	}
}
