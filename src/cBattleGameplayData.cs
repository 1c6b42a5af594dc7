/*
 * Turns battle level text into per-level gameplay data and monster skill data, which are stored in
 * dictionaries inherited from cGameplayDataBase. Each line of the text is a separate JSON object,
 * and its 0-based line index is used both as the dictionary key and, plus one, to pick the
 * "BATTLE<n>" section. After parsing, the class also holds the state of one battle: the map ID,
 * whether the local player is the challenger, the opponent's user ID and message, and which
 * monster index the fight has reached. f_GetNextMonsterData moves on from whatever index
 * f_GetMonsterData last set.
 */
using UnityEngine;
using SimpleJSON;

public class cBattleGameplayData : cGameplayDataBase
{
  int m_MapID;

  /// <summary>
  /// Defaults to true, so f_GetBattleGoldType reads the local field until f_SetChallenger(false) is
  /// called.
  /// </summary>
  bool m_IsChallenger = true;

  /// <summary>
  /// Monster index used by f_GetNextMonsterData; starts at 0 until f_GetMonsterData sets it.
  /// </summary>
  int m_CurrentMonsterBattle;

  string m_FromUserID;
  MESSAGE_INFO m_MessageInfo;

  /// <summary>
  /// Read only while the local player is the challenger; otherwise the gold type comes from
  /// m_MessageInfo.
  /// </summary>
  BATTLE_GOLD_TYPE m_BattleGoldType = BATTLE_GOLD_TYPE.FRIEND_AND_MM1;

  public bool _IsChanllenger {get {return m_IsChallenger;}}

  public void f_ParsingData(int battleID, string text)
  {
    // The map ID is set before parsing, so it is recorded even when the text is empty and parsing
    // returns at once.
    m_MapID = battleID;
    f_ParsingData(text);
  }
  public void f_ParsingData(string text)
  {
    // Check
    if (text == null || text.Length == 0) return;

    char[] delimitersLine = { '\n' };
    // Each line is one level. A line that parses to null is skipped but still uses up its index,
    // so the keys in the dictionaries can have gaps.
    string[] lineList = text.Split(delimitersLine);
    for (int i = 0; i < lineList.Length; ++i)
    {
      SimpleJSON.JSONNode data = SimpleJSON.JSON.Parse(lineList[i]);
      if (data == null) continue;

      GAMEPLAY_DATA gameplayData = new GAMEPLAY_DATA();
      gameplayData.f_Initiation();

      string levelKey = "BATTLE" + (i + 1).ToString();

      gameplayData.m_GoalStar1 = data[levelKey]["S1"].AsInt;
      gameplayData.m_GoalStar2 = data[levelKey]["S2"].AsInt;
      gameplayData.m_GoalStar3 = data[levelKey]["S3"].AsInt;

      gameplayData.m_GemKind = data[levelKey]["K"].AsInt;

      gameplayData.m_NumberOfTarget = data[levelKey]["NOT"].AsInt;
      gameplayData.m_NumberOfMoves = data[levelKey]["M"].AsInt;

      // One TARGET_DATA is made per level, before the target loop, and m_Number is zeroed only
      // here.
      TARGET_DATA target = new TARGET_DATA();
      target.m_Number = 0;
      for (int j = 0; j < gameplayData.m_NumberOfTarget; ++j)
      {
        // Target j is described by the keys T<j+1> and V<j+1>. A type not listed below leaves the
        // target type unchanged.
        string strTarget = data[levelKey]["T" + (j + 1).ToString()];
        string strValue = data[levelKey]["V" + (j + 1).ToString()];

        // Convert target type
        switch (strTarget)
        {
          // NONE
          case "none":
            target.m_Type = TARGET_TYPE.NONE;
            break;

            // COLLECT_MAP_ITEMS
          case "collect_map_items":
            target.m_Type = TARGET_TYPE.COLLECT_MAP_ITEMS;
            break;

            // BRING_DOWN_ITEM
          case "bring_down_item":
            target.m_Type = TARGET_TYPE.BRING_DOWN_ITEM;
            target.m_Number = int.Parse(strValue);

            // The count is split between the two item kinds, rounding up for the first. For
            // example, 5 gives 3 and 2, and 1 gives 1 and 0, so only one entry is added.
            int num1 = Mathf.CeilToInt(target.m_Number / 2f);
            int num2 = target.m_Number - num1;
            if (num1 > 0)
            {
              BRING_DOWN_ITEM_DATA data1 = new BRING_DOWN_ITEM_DATA();
              data1.f_Initiation();
              data1.m_GemType = GEM_TYPE.BRING_DOWN_ITEM1;
              data1.m_CollectType = COLLECT_TYPE.BRING_DOWN_ITEM1;
              data1.m_TotalNumber = num1;
              gameplayData.m_BringDownItemList.Add(data1);
            }
            if (num2 > 0)
            {
              BRING_DOWN_ITEM_DATA data2 = new BRING_DOWN_ITEM_DATA();
              data2.f_Initiation();
              data2.m_GemType = GEM_TYPE.BRING_DOWN_ITEM2;
              data2.m_CollectType = COLLECT_TYPE.BRING_DOWN_ITEM2;
              data2.m_TotalNumber = num2;
              gameplayData.m_BringDownItemList.Add(data2);
            }
            break;

            // TIME
          case "time":
            target.m_Type = TARGET_TYPE.TIME;
            target.m_Number = int.Parse(strValue);
            // For a time target, its value replaces the move count read from "M".
            gameplayData.m_NumberOfMoves = target.m_Number;
            break;

            // COLLECT_GEMS
          case "collect_gems":
            target.m_Type = TARGET_TYPE.COLLECT_GEMS;
            break;

            // SCORE_TARGET
          case "score_target":
            target.m_Type = TARGET_TYPE.SCORE_TARGET;
            target.m_Number = int.Parse(strValue);
            break;
        }

        // Check [must add a list too]
        if (target.m_Type == TARGET_TYPE.COLLECT_GEMS || target.m_Type == TARGET_TYPE.COLLECT_MAP_ITEMS)
        {
          char[] delimitersParam = { ',' };
          char[] delimitersDetail = { ':' };
          // The value is a comma list of name:count pairs, such as "red:10,blue:5", which gives
          // two COLLECT_DATA entries. A pair with no ':' throws when detail[1] is read, and a
          // count that is not a number makes int.Parse throw.
          string[] paramList = strValue.Split(delimitersParam);
          for (int k = 0; k < paramList.Length; ++k)
          {
            string[] detail = paramList[k].Split(delimitersDetail);
            COLLECT_DATA collect_data = new COLLECT_DATA();
            collect_data.f_Initiation();
            collect_data.m_TotalNumber = int.Parse(detail[1]);
            switch (detail[0])
            {
              case "cyan":
                collect_data.m_CollectType = COLLECT_TYPE.CYAN;
                break;
              case "blue":
                collect_data.m_CollectType = COLLECT_TYPE.BLUE;
                break;
              case "yellow":
                collect_data.m_CollectType = COLLECT_TYPE.YELLOW;
                break;
              case "green":
                collect_data.m_CollectType = COLLECT_TYPE.GREEN;
                break;
              case "red":
                collect_data.m_CollectType = COLLECT_TYPE.RED;
                break;
              case "orange":
                collect_data.m_CollectType = COLLECT_TYPE.ORANGE;
                break;
              case "purple":
                collect_data.m_CollectType = COLLECT_TYPE.PURPLE;
                break;
              case "v_cyan":
                collect_data.m_CollectType = COLLECT_TYPE.CYAN_VERTICAL;
                break;
              case "v_blue":
                collect_data.m_CollectType = COLLECT_TYPE.BLUE_VERTICAL;
                break;
              case "v_yellow":
                collect_data.m_CollectType = COLLECT_TYPE.YELLOW_VERTICAL;
                break;
              case "v_green":
                collect_data.m_CollectType = COLLECT_TYPE.GREEN_VERTICAL;
                break;
              case "v_red":
                collect_data.m_CollectType = COLLECT_TYPE.RED_VERTICAL;
                break;
              case "v_orange":
                collect_data.m_CollectType = COLLECT_TYPE.ORANGE_VERTICAL;
                break;
              case "v_purple":
                collect_data.m_CollectType = COLLECT_TYPE.PURPLE_VERTICAL;
                break;
              case "h_cyan":
                collect_data.m_CollectType = COLLECT_TYPE.CYAN_HORIZON;
                break;
              case "h_blue":
                collect_data.m_CollectType = COLLECT_TYPE.BLUE_HORIZON;
                break;
              case "h_yellow":
                collect_data.m_CollectType = COLLECT_TYPE.YELLOW_HORIZON;
                break;
              case "h_green":
                collect_data.m_CollectType = COLLECT_TYPE.GREEN_HORIZON;
                break;
              case "h_red":
                collect_data.m_CollectType = COLLECT_TYPE.RED_HORIZON;
                break;
              case "h_orange":
                collect_data.m_CollectType = COLLECT_TYPE.ORANGE_HORIZON;
                break;
              case "h_purple":
                collect_data.m_CollectType = COLLECT_TYPE.PURPLE_HORIZON;
                break;
              case "b_cyan":
                collect_data.m_CollectType = COLLECT_TYPE.CYAN_BOMB;
                break;
              case "b_blue":
                collect_data.m_CollectType = COLLECT_TYPE.BLUE_BOMB;
                break;
              case "b_yellow":
                collect_data.m_CollectType = COLLECT_TYPE.YELLOW_BOMB;
                break;
              case "b_green":
                collect_data.m_CollectType = COLLECT_TYPE.GREEN_BOMB;
                break;
              case "b_red":
                collect_data.m_CollectType = COLLECT_TYPE.RED_BOMB;
                break;
              case "b_orange":
                collect_data.m_CollectType = COLLECT_TYPE.ORANGE_BOMB;
                break;
              case "b_purple":
                collect_data.m_CollectType = COLLECT_TYPE.PURPLE_BOMB;
                break;
              case "vh_cyan":
                collect_data.m_CollectType = COLLECT_TYPE.CYAN_VERTICAL_OR_HORIZON;
                break;
              case "vh_blue":
                collect_data.m_CollectType = COLLECT_TYPE.BLUE_VERTICAL_OR_HORIZON;
                break;
              case "vh_yellow":
                collect_data.m_CollectType = COLLECT_TYPE.YELLOW_VERTICAL_OR_HORIZON;
                break;
              case "vh_green":
                collect_data.m_CollectType = COLLECT_TYPE.GREEN_VERTICAL_OR_HORIZON;
                break;
              case "vh_red":
                collect_data.m_CollectType = COLLECT_TYPE.RED_VERTICAL_OR_HORIZON;
                break;
              case "vh_orange":
                collect_data.m_CollectType = COLLECT_TYPE.ORANGE_VERTICAL_OR_HORIZON;
                break;
              case "vh_purple":
                collect_data.m_CollectType = COLLECT_TYPE.PURPLE_VERTICAL_OR_HORIZON;
                break;
              case "magic":
                collect_data.m_CollectType = COLLECT_TYPE.MAGIC;
                break;
              case "glass":
                collect_data.m_CollectType = COLLECT_TYPE.BREAK_ALL_GLASSES;
                // A name not matched above keeps whatever collect type f_Initiation set.
                break;
            }
            gameplayData.m_CollectDataList.Add(collect_data);
            // The target is added once per pair, so a two-colour value puts it in the target list
            // twice.
            gameplayData.m_TargetDataList.Add(target);
          }
        }
        else
        {
          gameplayData.m_TargetDataList.Add(target);
        }
      }

      // The monster section "MST" gives one monster ID, exactly three skill slots and a turn
      // value.
      MONSTER_SKILL_INFO monsterSkill = new MONSTER_SKILL_INFO();
      monsterSkill.m_MonsterID = data[levelKey]["MST"]["ID"].AsInt;
      monsterSkill.m_SkillArray = new int[3];
      monsterSkill.m_SkillArray[0] = data[levelKey]["MST"]["S1"].AsInt;
      monsterSkill.m_SkillArray[1] = data[levelKey]["MST"]["S2"].AsInt;
      monsterSkill.m_SkillArray[2] = data[levelKey]["MST"]["S3"].AsInt;
      monsterSkill.m_Turn = data[levelKey]["MST"]["T"].AsInt;

      // Check not contain
      if (!m_GameplayDataDict.ContainsKey(i))
      {
        m_GameplayDataDict.Add(i, gameplayData);
        // Overwritten for each new level, so after parsing it points to the last level that was
        // added.
        m_CurrentGameplayData = gameplayData;

        m_MonsterSkillDict.Add(i, monsterSkill);
      }
      else
      {
        Debug.LogError("Co data roi ma con parsing levelID =" + i);
      }
    }
  }


  public void f_SetChallenger(bool isChallenger)
  {
    m_IsChallenger = isChallenger;
  }
  public bool f_IsChallenger()
  {
    return m_IsChallenger;
  }

  public void f_SetBattleFromUserID(string fromUserID)
  {
    m_FromUserID = fromUserID;
  }
  public string f_GetBattleFromUserID()
  {
    return m_FromUserID;
  }
  public void f_SetMessageInfo(MESSAGE_INFO messageInfo)
  {
    m_MessageInfo = messageInfo;
  }
  public MESSAGE_INFO f_GetMessageInfo()
  {
    return m_MessageInfo;
  }

  public void f_SetBattleGoldType(BATTLE_GOLD_TYPE type)
  {
    m_BattleGoldType = type;
  }
  public BATTLE_GOLD_TYPE f_GetBattleGoldType()
  {
    // The challenger uses the gold type set locally. The other side reads it from the message it
    // received, so f_SetMessageInfo has to be called first.
    if (m_IsChallenger)
      return m_BattleGoldType;
    else
      return m_MessageInfo.m_Battle_GoldType;
  }


  #region Overload parent functions
  public int f_GetMapID()
  {
    return m_MapID;
  }

  // Overload
  public override MONSTER_SKILL_INFO f_GetMonsterData(int level)
  {
    // Records the level so that later calls to f_GetNextMonsterData continue from here.
    m_CurrentMonsterBattle = level;
    return base.f_GetMonsterData(m_CurrentMonsterBattle);
  }
  public MONSTER_SKILL_INFO f_GetNextMonsterData()
  {
    // Without an earlier call to f_GetMonsterData, the first call returns monster 1, since the
    // index starts at 0. The playing level is moved to the same index before the monster is
    // fetched.
    m_CurrentMonsterBattle += 1;
    f_SetPlayingLevel(m_CurrentMonsterBattle);
    return base.f_GetMonsterData(m_CurrentMonsterBattle);
  }
  #endregion
}
