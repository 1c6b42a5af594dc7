/*
 * Keeps the player's friend records keyed by user id, a separately refreshed set of non-friend
 * helpers, and one enemy record, and builds the short lists that the helper, ask-friend and battle
 * choices pick from. Server JSON enters through f_SetData and f_SetDataForStrangeHelper, while
 * f_GetSavingString and f_SetSavingString round-trip which friends were used as helpers and when.
 * The three list builders all refill the shared m_FriendListTemp, so index-based calls such as
 * f_SelectHelper, f_SelectAskFriend and f_Battle_GetFriendID refer to whichever list was built
 * last. A helper is picked by index and remembered as m_HelperID, then either unselected or marked
 * used with a timestamp by f_Helper_SettingForSaveGame.
 */
using UnityEngine;
using System.Collections.Generic;
using Ionic.Zlib;


public class cFriendDataManager
{
	/// <summary>
	/// Single opponent record, replaced by f_Enemy_SetData and given its avatar by
	/// f_CallBackFunc_EnemyAvatar.
	/// </summary>
	private FRIEND_INFO m_EnemyInfo;

	/// <summary>
	/// Friends keyed by user id; the ".Mibetor" entry is added in the constructor and nothing here
	/// removes entries, so it stays present.
	/// </summary>
	Dictionary<string, FRIEND_INFO> m_FriendDic = new Dictionary<string, FRIEND_INFO>();
	/// <summary>
	/// Shared result buffer of f_GetHelperList, f_AskFriend_GetFriendList and
	/// f_Battle_GetFriendList; each call clears it, and callers receive this same list object.
	/// </summary>
	List<FRIEND_INFO> m_FriendListTemp = new List<FRIEND_INFO>();
	/// <summary>
	/// Non-friend helpers from the last f_SetDataForStrangeHelper call, keyed by id plus array
	/// index.
	/// </summary>
	Dictionary<string, FRIEND_INFO> m_StrangeHelperDic = new Dictionary<string, FRIEND_INFO>();
	/// <summary>
	/// Id of the chosen helper, looked up in m_FriendDic first and then in m_StrangeHelperDic;
	/// reset to empty when unselected or cleaned.
	/// </summary>
	string m_HelperID = string.Empty;

	public cFriendDataManager()
	{
		m_HelperID = string.Empty;
		m_FriendDic.Clear();
		// Seeds the fixed ".Mibetor" helper so the helper list has an entry even before any server
		// data arrives.
		m_FriendDic.Add(".Mibetor", new FRIEND_INFO(".Mibetor", "Mibetor", "dummy", "0_0_0_0_0_0_0_0_2_0|8_1_2", true));
	}

	public string f_GetSavingString()
	{
		// Builds a JSON object by hand with one member per friend flagged HELPER_USED, named
		// user0, user1 and so on, each holding the id and the used time split into six integer
		// fields.
		string text = "{";
		// Starts at -1 so the first increment names the first member user0.
		int count = -1;

		foreach (KeyValuePair<string, FRIEND_INFO> pair in m_FriendDic)
		{
			// Only m_FriendDic is walked, so used strange helpers never appear in this string.
			if (pair.Value.f_HasFlag(FRIEND_INFO_FLAG.HELPER_USED))
			{
				string text2 = "{";

				text2 += "\"id\":\"" + pair.Value.m_ID + "\",";
				text2 += "\"year\":" + pair.Value.m_UsedDateTime.Year + ",";
				text2 += "\"month\":" + pair.Value.m_UsedDateTime.Month + ",";
				text2 += "\"day\":" + pair.Value.m_UsedDateTime.Day + ",";
				text2 += "\"hour\":" + pair.Value.m_UsedDateTime.Hour + ",";
				text2 += "\"minute\":" + pair.Value.m_UsedDateTime.Minute + ",";
				text2 += "\"second\":" + pair.Value.m_UsedDateTime.Second;

				text2 += "}";

				count++;

				text += "\"user" + count + "\":" + text2 + ",";
			}
		}

		// With no used helpers the text is just "{" and is left alone, giving "{}"; otherwise this
		// drops the comma after the last member.
		if (text.Length > 2)
		{
			text = text.Substring(0, text.Length - 1);
		}

		text += "}";
		
		return text;
	}

	/// <summary>
	/// Reads back the layout f_GetSavingString writes, taken from the node's "helper" child,
	/// restoring the used time on known friends or creating a bare entry for ids not yet loaded.
	/// </summary>
	public void f_SetSavingString(SimpleJSON.JSONNode node)
	{
		int num = node["helper"].Count;

		// Members are looked up as user0 to user(Count-1), so they must be numbered without gaps,
		// as f_GetSavingString produces them.
		for (int i = 0; i < num; i++)
		{
			string text = "user" + i;
			string id = node["helper"][text]["id"];
			int year = node["helper"][text]["year"].AsInt;
			int month = node["helper"][text]["month"].AsInt;
			int day = node["helper"][text]["day"].AsInt;
			int hour = node["helper"][text]["hour"].AsInt;
			int minute = node["helper"][text]["minute"].AsInt;
			int second = node["helper"][text]["second"].AsInt;

			// System.DateTime throws ArgumentOutOfRangeException for out-of-range parts, for
			// example a month of 0.
			System.DateTime saveTime = new System.DateTime(year, month, day, hour, minute, second);

			if (m_FriendDic.ContainsKey(id))
			{
				FRIEND_INFO info = m_FriendDic[id];
				info.f_UpdateUsedDateTime(saveTime);
				m_FriendDic[id] = info;
			}
			else
			{
				m_FriendDic.Add(id, new FRIEND_INFO(id, saveTime));
			}
		}
	}

	public void f_SetData(string text)  
	{  
		// Null or empty input leaves every record untouched.
		if (null == text || text.Length == 0)
		{
			return;
		}

		SimpleJSON.JSONNode jsonNode = SimpleJSON.JSON.Parse(text);
		int count = jsonNode.Count;

		// Each array element updates a known friend or adds a new one; friends missing from this
		// response are kept.
		for (int i = 0; i < count; i++)
		{
			if (m_FriendDic.ContainsKey(jsonNode[i]["_id"]))
			{
				// The record is read, updated and written back under the same key.
				FRIEND_INFO temp = m_FriendDic[jsonNode[i]["_id"]];
				temp.f_Update(jsonNode[i]["name"], jsonNode[i]["last_login"], jsonNode[i]["book_list"]);
				m_FriendDic[jsonNode[i]["_id"]] = temp;
			}
			else
			{
				m_FriendDic.Add(jsonNode[i]["_id"], new FRIEND_INFO(jsonNode[i]["_id"], jsonNode[i]["name"], jsonNode[i]["last_login"], jsonNode[i]["book_list"]));
			}
		}
	}

	public void f_SetDataForStrangeHelper(string text)
	{
		if (null == text || text.Length == 0)
		{
			return;
		}

		SimpleJSON.JSONNode jsonNode = SimpleJSON.JSON.Parse(text);
		int count = jsonNode.Count;
		// Strange helpers are replaced wholesale on every call, so a helper selected from the
		// previous set may no longer be found.
		m_StrangeHelperDic.Clear();
		for (int i = 0; i < count; i++)
		{
			// Appends the array index to the id, e.g. id abc at index 3 is keyed abc3, so the same
			// user listed twice gets separate keys.
			string id = jsonNode[i]["_id"] + i;
			m_StrangeHelperDic.Add(id, new FRIEND_INFO(id, jsonNode[i]["name"], jsonNode[i]["last_login"], jsonNode[i]["book_list"]));
		}
	}


	public void f_SetLevel(string id, int level)
	{
		// Only the upper bound is clamped; unknown ids are ignored.
		if (level > cGlobalSettings.Instance.maxLevel) level = cGlobalSettings.Instance.maxLevel;

		if (m_FriendDic.ContainsKey(id))
		{
			FRIEND_INFO info = m_FriendDic[id];
			info.f_SetLevel(level);
			m_FriendDic[id] = info;
		}
	}

	public string f_GetName(string id)
	{
		if (m_FriendDic.ContainsKey(id))
		{
			// Ids that are not friends, such as strange helpers, get the fixed fallback text.
			return m_FriendDic[id].m_ShortName;
		}
		else
		{
			return "Unknown Player";
		}
	}

	public List<FRIEND_INFO> f_GetLeaderBoard()
	{
		List<FRIEND_INFO> list = new List<FRIEND_INFO>();

		foreach (KeyValuePair<string, FRIEND_INFO> pair in m_FriendDic)
		{
			// Every friend except the ".Mibetor" entry, in dictionary enumeration order with no
			// sorting.
			if (pair.Value.m_ID != ".Mibetor")
			{
				list.Add(pair.Value);
			}
		}

		return list;
	}

	public void f_CallBackFunc_Avatar(string facebookID, string fullUserID, Texture2D texture)
	{
		if (m_FriendDic.ContainsKey(fullUserID))
		{
			FRIEND_INFO info = m_FriendDic[fullUserID];
			// Uses the whole texture with a centred pivot and the global pixels-per-unit setting.
			Sprite temp = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), cGlobalSettings.Instance.m_PixelPerUnit);
			info.m_Sprite = temp;
			m_FriendDic[fullUserID] = info;

			// The world map is refreshed only when it is the active state; otherwise the sprite is
			// just stored for f_GetSpriteAvatar.
			if (cMain.Instance.f_GetGameState() == GAME_STATE.WORLDMAP)
			{
				GS_WorldMap.Instance.f_Public_UpdateAvatar(fullUserID, temp);
			}
		}
		else
		{
			// For ids that are not friends the texture is not kept; only an error is logged.
			Debug.LogError("Khong ton tai userID = " + fullUserID + " trong Friend List");
		}
	}

	public Sprite f_GetSpriteAvatar(string userID)
	{
		if (m_FriendDic.ContainsKey(userID))
		{
			return m_FriendDic[userID].m_Sprite;
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Builds up to 20 helpers in priority order: the unused ".Mibetor" entry, then randomly drawn
	/// unused friends with a skill (m_SkillID not -1), then strange helpers, then already-used
	/// helpers to fill the rest.
	/// </summary>
	public List<FRIEND_INFO> f_GetHelperList()
	{
		m_FriendListTemp.Clear();

		List<FRIEND_INFO> normalFriendList = new List<FRIEND_INFO>();
		List<FRIEND_INFO> usedList = new List<FRIEND_INFO>();

		foreach (KeyValuePair<string, FRIEND_INFO> pair in m_FriendDic)
		{
			if (!pair.Value.f_HasFlag(FRIEND_INFO_FLAG.HELPER_USED))
			{
				if (pair.Value.m_ID == ".Mibetor")
				{
					m_FriendListTemp.Add(pair.Value);
				}
				else
				{
					if (pair.Value.m_SkillID != -1)
					{
						normalFriendList.Add(pair.Value);
					}
				}
			}
			else
			{
				if (pair.Value.m_ID == ".Mibetor")
				{
					// A used ".Mibetor" goes to the head of the used list so it fills the first
					// leftover slot.
					usedList.Insert(0, pair.Value);
				}
				else
				{
					if (pair.Value.m_SkillID != -1)
					{
						usedList.Add(pair.Value);
					}
				}
			}
		}

		// Example: unused ".Mibetor" plus 25 eligible friends gives 1 + 25 > 20, so only 19
		// friends are drawn and the list is full.
		int addFacebookFriendNumber = normalFriendList.Count;
		if (addFacebookFriendNumber + m_FriendListTemp.Count > 20)
		{
			addFacebookFriendNumber = 20 - m_FriendListTemp.Count;
		}

		for (int i = 0; i < addFacebookFriendNumber; i++)
		{
			// Drawing a random index and removing it picks without repeats; the int overload of
			// Random.Range excludes the upper bound.
			int random = Random.Range(0, normalFriendList.Count);

			m_FriendListTemp.Add(normalFriendList[random]);
			normalFriendList.RemoveAt(random);
		}

		addFacebookFriendNumber = m_FriendListTemp.Count;

		if (addFacebookFriendNumber < 20)
		{
			// Example: 6 entries so far and 30 strange helpers adds 14, taken in dictionary
			// enumeration order rather than at random.
			int addStrangeNumber = m_StrangeHelperDic.Count;
			if (addStrangeNumber + addFacebookFriendNumber >= 20)
			{
				addStrangeNumber = 20 - addFacebookFriendNumber;
			}

			if (addStrangeNumber > 0)
			{
				int counter = 0;
				foreach (KeyValuePair<string, FRIEND_INFO> pair in m_StrangeHelperDic)
				{
					m_FriendListTemp.Add(pair.Value);
					counter++;
					if (counter >= addStrangeNumber)
					{
						break;
					}
				}
			}

			addFacebookFriendNumber += addStrangeNumber;

			if (addFacebookFriendNumber < 20)
			{
				// Remaining slots come from the used list in order, capped by its size, so the
				// result can stay below 20.
				addStrangeNumber = 20 - addFacebookFriendNumber;
				if (usedList.Count < addStrangeNumber)
				{
					addStrangeNumber = usedList.Count;
				}

				for (int i = 0; i < addStrangeNumber; i++)
				{
					m_FriendListTemp.Add(usedList[i]);
				}
			}
		}

		return m_FriendListTemp;
	}

	public void f_SelectHelper(int id)
	{
		// The index must be valid for the latest f_GetHelperList result; an id found in neither
		// dictionary makes the second lookup throw KeyNotFoundException.
		m_HelperID = m_FriendListTemp[id].m_ID;

		if (m_FriendDic.ContainsKey(m_HelperID))
		{
			FRIEND_INFO info = m_FriendDic[m_HelperID];
			info.f_AddFlag(FRIEND_INFO_FLAG.HELPER_SELECTED);
			m_FriendDic[m_HelperID] = info;
		}
		else
		{
			FRIEND_INFO info = m_StrangeHelperDic[m_HelperID];
			info.f_AddFlag(FRIEND_INFO_FLAG.HELPER_SELECTED);
			m_StrangeHelperDic[m_HelperID] = info;
		}
	}

	public void f_UnSelectHelper()
	{
		// Clears the flag in whichever dictionary holds the id, then forgets the id even if
		// neither does.
		if (m_FriendDic.ContainsKey(m_HelperID))
		{
			FRIEND_INFO info = m_FriendDic[m_HelperID];
			info.f_RemoveFlag(FRIEND_INFO_FLAG.HELPER_SELECTED);
			m_FriendDic[m_HelperID] = info;
		}
		else if (m_StrangeHelperDic.ContainsKey(m_HelperID))
		{
			FRIEND_INFO info = m_StrangeHelperDic[m_HelperID];
			info.f_RemoveFlag(FRIEND_INFO_FLAG.HELPER_SELECTED);
			m_StrangeHelperDic[m_HelperID] = info;
		}

		m_HelperID = string.Empty;
	}

	public bool f_HasHelper()
	{
		if (m_FriendDic.ContainsKey(m_HelperID))
		{
			return true;
		}
		else if (m_StrangeHelperDic.ContainsKey(m_HelperID))
		{
			return true;
		}
		
		return false;
	}

	public FRIEND_INFO f_GetHelperInfo()
	{
		if (m_FriendDic.ContainsKey(m_HelperID))
		{
			return m_FriendDic[m_HelperID];
		}

		// Call only when f_HasHelper is true; otherwise this lookup throws KeyNotFoundException.
		return m_StrangeHelperDic[m_HelperID];
	}

	/// <summary>
	/// Turns the current selection into a used helper stamped with the current time; m_HelperID
	/// stays set, and only the m_FriendDic entry is later written by f_GetSavingString.
	/// </summary>
	public void f_Helper_SettingForSaveGame()
	{
		if (m_FriendDic.ContainsKey(m_HelperID))
		{
			FRIEND_INFO info = m_FriendDic[m_HelperID];
			info.f_AddFlag(FRIEND_INFO_FLAG.HELPER_USED);
			info.f_RemoveFlag(FRIEND_INFO_FLAG.HELPER_SELECTED);
			info.m_UsedDateTime = cDataManager.Instance.f_GetCurrentDateTime();
			m_FriendDic[m_HelperID] = info;
		}

		if (m_StrangeHelperDic.ContainsKey(m_HelperID))
		{
			FRIEND_INFO info = m_StrangeHelperDic[m_HelperID];
			info.f_AddFlag(FRIEND_INFO_FLAG.HELPER_USED);
			info.f_RemoveFlag(FRIEND_INFO_FLAG.HELPER_SELECTED);
			info.m_UsedDateTime = cDataManager.Instance.f_GetCurrentDateTime();
			m_StrangeHelperDic[m_HelperID] = info;
		}
	}

	public void f_Helper_CleanAll()
	{
		// Forgets the selection without clearing HELPER_SELECTED, unlike f_UnSelectHelper.
		m_HelperID = string.Empty;
	}

	public void f_Helper_Remove()
	{
		// Only strange helpers are removed; a selected friend stays in m_FriendDic, and m_HelperID
		// is kept.
		if (m_StrangeHelperDic.ContainsKey(m_HelperID))
		{
			m_StrangeHelperDic.Remove(m_HelperID);
		}
	}

	// ASK FRIEND -------------------------
	public List<FRIEND_INFO> f_AskFriend_GetFriendList()
	{
		m_FriendListTemp.Clear();

		List<FRIEND_INFO> normalFriendList = new List<FRIEND_INFO>();

		foreach (KeyValuePair<string, FRIEND_INFO> pair in m_FriendDic)
		{
			// Flags from an earlier ask-friend round are cleared on every friend, not only on
			// those drawn below.
			pair.Value.f_RemoveFlag(FRIEND_INFO_FLAG.ASK_FRIEND_SELECTED);

			// Candidates are friends passing f_IsOnlineHelperTime, excluding ".Mibetor"; up to 20
			// are drawn at random without repeats.
			if (pair.Value.f_IsOnlineHelperTime() && pair.Value.m_ID != ".Mibetor")
			{
				normalFriendList.Add(pair.Value);
			}
		}

		int friendNumber = normalFriendList.Count;

		if (friendNumber > 20)
		{
			friendNumber = 20;
		}

		for (int i = 0; i < friendNumber; i++)
		{
			int random = Random.Range(0, normalFriendList.Count);

			m_FriendListTemp.Add(normalFriendList[random]);
			normalFriendList.RemoveAt(random);
		}

		return m_FriendListTemp;
	}

	/// <summary>
	/// Returns the last built list without redrawing, so selections made on it are kept.
	/// </summary>
	public List<FRIEND_INFO> f_AskFriend_GetLastFriendList()
	{
		return m_FriendListTemp;
	}

	public void f_SelectAskFriend(int id)
	{
		// The flag changes on the list entry, which is written back to its slot; the index refers
		// to the last built list.
		FRIEND_INFO info = m_FriendListTemp[id];
		info.f_AddFlag(FRIEND_INFO_FLAG.ASK_FRIEND_SELECTED);
		m_FriendListTemp[id] = info;
	}

	public void f_UnSelectAskFriend(int id)
	{
		FRIEND_INFO info = m_FriendListTemp[id];
		info.f_RemoveFlag(FRIEND_INFO_FLAG.ASK_FRIEND_SELECTED);
		m_FriendListTemp[id] = info;
	}

	public bool f_IsChooseAskFriend(int id)
	{
		FRIEND_INFO info = m_FriendListTemp[id];

		return info.f_HasFlag(FRIEND_INFO_FLAG.ASK_FRIEND_SELECTED);
	}

	// BATTLE-------------------------------------
	public List<FRIEND_INFO> f_Battle_GetFriendList()
	{
		// Builds the list the same way as f_AskFriend_GetFriendList, including clearing
		// ASK_FRIEND_SELECTED, and fills the same shared buffer.
		m_FriendListTemp.Clear();

		List<FRIEND_INFO> normalFriendList = new List<FRIEND_INFO>();

		foreach (KeyValuePair<string, FRIEND_INFO> pair in m_FriendDic)
		{
			pair.Value.f_RemoveFlag(FRIEND_INFO_FLAG.ASK_FRIEND_SELECTED);

			if (pair.Value.f_IsOnlineHelperTime() && pair.Value.m_ID != ".Mibetor")
			{
				normalFriendList.Add(pair.Value);
			}
		}

		int friendNumber = normalFriendList.Count;

		if (friendNumber > 20)
		{
			friendNumber = 20;
		}

		for (int i = 0; i < friendNumber; i++)
		{
			int random = Random.Range(0, normalFriendList.Count);

			m_FriendListTemp.Add(normalFriendList[random]);
			normalFriendList.RemoveAt(random);
		}

		return m_FriendListTemp;
	}

	public string f_Battle_GetFriendID(int id)
	{
		// Index into the list from the last build, whichever builder ran.
		return m_FriendListTemp[id].m_ID;
	}

	/// <summary>
	/// Replaces the enemy record using the node's m_ID, m_Name and m_LastLogin fields.
	/// </summary>
	public void f_Enemy_SetData(SimpleJSON.JSONNode node)
	{
		// The enemy's book list is read from the nested Mibetor_Puzzle user data, not from a
		// top-level field as with friends.
		m_EnemyInfo = new FRIEND_INFO(node["m_ID"], node["m_Name"], node["m_LastLogin"], node["m_UserData"]["Mibetor_Puzzle"]["book_list"]);
	}

	public void f_CallBackFunc_EnemyAvatar(string facebookID, string fullUserID, Texture2D texture)
	{
		// Expects f_Enemy_SetData to have run so the avatar attaches to the current enemy; the
		// dialog then receives the updated record.
		m_EnemyInfo.m_Sprite = cDataManager.Instance.m_AvatarManager.f_Public_CreateAvatar(facebookID, texture);

		cDialogController.Instance.f_UpdateEnemyInformation(m_EnemyInfo);
	}

	public FRIEND_INFO f_Enemy_GetData()
	{
		return m_EnemyInfo;
	}
}
