/*
 * Holds skill definitions parsed from JSON lines and the player's progress on each skill. Progress
 * is a level list, where -1 means locked, 0 unlocked and 1 or 2 upgraded, plus three selection
 * slots that hold skill IDs or -1. Skill IDs index both lists, so f_SetData must load the
 * definitions before any stat getter runs. The getters read each stat array at the skill's current
 * level. Progress is written by f_GetDataForSaving and restored by f_SetDataFromSaving.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The arrays stay null until f_Initiation gives each of them three entries, one for each level
/// from 0 to 2.
/// </summary>
public struct SKILL_DATA
{
	public int m_SkillID;
	public string m_SkillName;
	public int m_SkillStar;
	
	public int[] m_ManaRequireArray;
	public int[] m_CountDownArray;
	public int[] m_AdditionalValuesArray;
	public int[] m_UpgradeValuesArray;
	
	public void f_Initiation()
	{
		m_SkillID = 0;
		m_SkillStar = 1;
		m_SkillName = string.Empty;
		
		m_ManaRequireArray = new int[3];
		m_CountDownArray = new int[3];
		m_AdditionalValuesArray = new int[3];
		m_UpgradeValuesArray = new int[3];
	}
}

public class cUserSkillDataManager
{
	private List<SKILL_DATA> m_SkillDataList = new List<SKILL_DATA>();
	private List<int> m_CurrentSkillLevelList = new List<int>();
	private int m_TotalSkill;
	private int[] m_SelectSkill_Array = new int[3];
	
	/// <summary>
	/// Set only when f_UnlockSkill moves a skill from locked to unlocked; -1 means none since the
	/// last reset.
	/// </summary>
	private int m_LastUnlockSkillID = -1;
	public cUserSkillDataManager()
	{
		// The level list gets one -1 (locked) entry per skill, and all selection slots start at
		// -1, meaning empty.
		m_TotalSkill = cGlobalSettings.Instance.m_TotalSkill;
		
		for(int n=0 ; n < m_TotalSkill ; n++)
		{
			m_CurrentSkillLevelList.Add (-1);
		}


		for(int i=0 ; i < 3;i++)
		{
			m_SelectSkill_Array[i] = -1;
		}
	}
	
	/// <summary>
	/// Each line is one skill, and its line index becomes the skill ID. Each call appends to the
	/// definition list, so list index matches skill ID only for the first load.
	/// </summary>
	public void f_SetData(string data)
	{
		char delimiter = '\n';
		string[] lines = data.Split(delimiter);
		
		for(int i=0;i< lines.Length ; i++)
		{
			f_Parsing(i,lines[i]);
		}
	}
	
	void f_Parsing(int line,string text)
	{	
		var readInfo  = SimpleJSON.JSON.Parse (text);
		
		// Line i must hold a JSON object under the key "ID" followed by i, for example "ID3" for
		// the fourth line.
		string nodeName = "ID" + line;
		
		SKILL_DATA skill_Data;
		skill_Data = new SKILL_DATA();
		skill_Data.f_Initiation();
		skill_Data.m_SkillID = line;
		
		skill_Data.m_SkillName = readInfo[nodeName]["N"];
		skill_Data.m_SkillStar = readInfo[nodeName]["S"].AsInt;
		
		skill_Data.m_ManaRequireArray[0] = readInfo[nodeName]["M1"].AsInt;
		skill_Data.m_ManaRequireArray[1] = readInfo[nodeName]["M2"].AsInt;
		skill_Data.m_ManaRequireArray[2] = readInfo[nodeName]["M3"].AsInt;
		
		skill_Data.m_AdditionalValuesArray[0] = readInfo[nodeName]["V1"].AsInt;
		skill_Data.m_AdditionalValuesArray[1] = readInfo[nodeName]["V2"].AsInt;
		skill_Data.m_AdditionalValuesArray[2] = readInfo[nodeName]["V3"].AsInt;
		
		skill_Data.m_CountDownArray[0] = readInfo[nodeName]["C1"].AsInt;
		skill_Data.m_CountDownArray[1] = readInfo[nodeName]["C2"].AsInt;
		skill_Data.m_CountDownArray[2] = readInfo[nodeName]["C3"].AsInt;
		
		// Index 0 stays 0 and is read by f_GetUpgradeCoins only when the level is -1, where level
		// + 1 gives index 0.
		skill_Data.m_UpgradeValuesArray[0] = 0;
		skill_Data.m_UpgradeValuesArray[1] = readInfo[nodeName]["U1"].AsInt;
		skill_Data.m_UpgradeValuesArray[2] = readInfo[nodeName]["U2"].AsInt;
		
		m_SkillDataList.Add(skill_Data);
		
	}


	/// <summary>
	/// Writes the levels joined by '_', then a '|', then the three slots joined by '_'. With three
	/// skills at levels 0, -1 and 2 and no selection, this gives "0_-1_2|-1_-1_-1".
	/// </summary>
	public string f_GetDataForSaving()
	{
		string all = string.Empty;
		for(int i=0 ; i < m_TotalSkill ; i++)
		{
			if(i > 0)
				all+="_";
			all+=m_CurrentSkillLevelList[i].ToString();
		}
		all+="|";
		for(int n = 0 ; n < 3 ; n++)
		{
			if(n > 0)
				all+="_";
			all+=m_SelectSkill_Array[n].ToString();
		}
		return all;
	}
	/// <summary>
	/// Expects the format written by f_GetDataForSaving, with at least m_TotalSkill levels and
	/// three slots; null or empty input keeps the current state.
	/// </summary>
	public void f_SetDataFromSaving(string data)
	{
		if(data == null || data == string.Empty)
			return;
		
		int startIndex = data.IndexOf("|");
		string skillLevelString= data.Substring(0,startIndex);
		string selectString= data.Substring(startIndex + 1);
		
		char delimiter = '_';
		string[] skillLevelArray = skillLevelString.Split(delimiter);
		
		for(int i =0 ; i < m_TotalSkill ; i++)
		{
			int level = int.Parse(skillLevelArray[i]);
			m_CurrentSkillLevelList[i] = level;
		}
		
		skillLevelArray = selectString.Split(delimiter);
		for(int i =0 ; i < 3 ; i++)
		{
			int skillID = int.Parse(skillLevelArray[i]);
			m_SelectSkill_Array[i] = skillID;
		}
	}






	public int f_GetLevelSkillID(int skillID)
	{
		return m_CurrentSkillLevelList[skillID];
	}
	
	
	/// <summary>
	/// Raises level 0 to 1 and level 1 to 2. Locked (-1) and maxed (2) skills are left unchanged,
	/// and the resulting level is returned.
	/// </summary>
	public int f_UpgradeSkill(int skillID)
	{
		// Nếu skill chưa upgrade cap or chưa upgrade 1 lần nào
		if(m_CurrentSkillLevelList[skillID] == 0 || m_CurrentSkillLevelList[skillID] == 1)
		{
			m_CurrentSkillLevelList[skillID] ++;
		}
		return m_CurrentSkillLevelList[skillID];
	}



	/// <summary>
	/// Lay ra danh sach skill dang duoc select
	/// </summary>
	/// <returns>The selected skill.</returns>
	public int[] f_GetSelectedSkill()
	{
		return m_SelectSkill_Array;
	}

	/// <summary>
	/// Counts the slots not holding -1; the filled slots need not be contiguous after
	/// f_UnSelectSkill.
	/// </summary>
	public int f_GetTotalSelectedSkill()
	{
		int index = 0;
		for(int i = 0 ; i < m_SelectSkill_Array.Length ; i++)
		{
			if(m_SelectSkill_Array[i] != -1)
				index ++;
		}
		return index;
	}
	
	/// <summary>
	/// Fills the first empty slot and returns its index. When all three slots are full they shift
	/// left, dropping slot 0: [4,7,9] with 5 becomes [7,9,5] and returns 2. The ID is not checked
	/// against the other slots.
	/// </summary>
	public int f_SelectSkill(int skillID)
	{
		for(int i = 0 ; i < 3 ; i++)
		{
			if(m_SelectSkill_Array[i] == -1)
			{
				// Khong thay skill nao da select
				m_SelectSkill_Array[i] = skillID;
				return i;
			}
		}
		for(int i = 1 ; i < 3 ; i++)
		{
			m_SelectSkill_Array[i-1] = m_SelectSkill_Array[i];
		}	
		m_SelectSkill_Array[2] = skillID;
		return 2;
	}
	
	/// <summary>
	/// Clears only the first slot holding the ID, leaving a gap that the next f_SelectSkill fills
	/// first. Returns -1 when no slot matches.
	/// </summary>
	public int f_UnSelectSkill(int skillID)
	{
		for(int i = 0 ; i < 3 ; i++)
		{
			if(m_SelectSkill_Array[i] == skillID)
			{
				m_SelectSkill_Array[i] = -1;
				return i;
			}
		}
		return -1;
	}
	
	
	/// <summary>
	/// Acts only on locked skills, so unlocking the same skill again leaves m_LastUnlockSkillID
	/// unchanged.
	/// </summary>
	public void f_UnlockSkill(int skillID)
	{
		if(m_CurrentSkillLevelList[skillID] == -1)
		{		
			m_CurrentSkillLevelList[skillID] = 0;
			m_LastUnlockSkillID = skillID;
		}
	}
	public bool f_CheckASkillIsUnlockedOrNot(int skillID)
	{
		if(m_CurrentSkillLevelList[skillID] == -1)
		{
			return false;
		}
		return true;
	}
	
	public List<SKILL_DATA> f_GetUserSkillList()
	{
		return m_SkillDataList;
	}
	
	public SKILL_DATA f_GetUserSkill(int skillID)
	{
		return m_SkillDataList[skillID];
	}
	
	
	/// <summary>
	/// The current level indexes the three-entry stat array, so the skill must be unlocked (level 0
	/// to 2). The _Force variants take the level from the caller instead.
	/// </summary>
	public int f_GetMana(int skillID)
	{
		return m_SkillDataList[skillID].m_ManaRequireArray[m_CurrentSkillLevelList[skillID]];
	}

	public int f_GetMana_Force(int skillID, int level)
	{
		return m_SkillDataList[skillID].m_ManaRequireArray[level];
	}
	
	public int f_GetCoolDown(int skillID)
	{
		return m_SkillDataList[skillID].m_CountDownArray[m_CurrentSkillLevelList[skillID]];
	}

	public int f_GetCoolDown_Force(int skillID, int level)
	{
		return m_SkillDataList[skillID].m_CountDownArray[level];
	}
	
	public int f_GetAdditionalValue(int skillID)
	{
		return m_SkillDataList[skillID].m_AdditionalValuesArray[m_CurrentSkillLevelList[skillID]];
	}

	public int f_GetAdditionalValue_Force(int skillID, int level)
	{
		return m_SkillDataList[skillID].m_AdditionalValuesArray[level];
	}
	
	/// <summary>
	/// Returns the cost of the next level: level 0 reads U1, level 1 reads U2, and level 2 returns
	/// 0.
	/// </summary>
	public int f_GetUpgradeCoins(int skillID)
	{
		int level = f_GetLevelSkillID(skillID);
		if(level == 2)
			return 0;
		return m_SkillDataList[skillID].m_UpgradeValuesArray[level + 1];
	}
	
	public string f_GetSkillName(int skillID)
	{
		return m_SkillDataList[skillID].m_SkillName;
	}
	
	public int f_GetSkillStar(int skillID)
	{
		return m_SkillDataList[skillID].m_SkillStar;
	}

	/// <summary>
	/// Counts every level of 0 or more, that is, each unlocked skill.
	/// </summary>
	public int f_GetTotalUnlockedSkill()
	{
		int count = 0;
		for(int i=0 ; i < m_TotalSkill ; i++)
		{
			if(m_CurrentSkillLevelList[i] >= 0)
				count ++;
		}
		return count;
	}


	public void  f_ResetLastUnlockedSkill()
	{
		m_LastUnlockSkillID = -1;
	}
	public int f_GetLastUnlockedSkill()
	{
		return m_LastUnlockSkillID;
	}
}
