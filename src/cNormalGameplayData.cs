/*
 * Parses one normal-mode level from JSON into a GAMEPLAY_DATA record and stores it under its level
 * ID, together with the level's monster skill data, in the inherited dictionaries.
 * f_ParsingFullData feeds each newline-separated line in as its own level, using the line index as
 * the level ID. Each level reads star goals and moves, three reward tiers plus a rune and a skill
 * chance, then a variable number of targets. The string values of those targets become collect
 * entries, bring-down item counts, time limits or score goals. f_ResetRewards later uses the
 * current level's skill reward to decide whether that skill unlocks for the play.
 */
using SimpleJSON;
using UnityEngine;

public class cNormalGameplayData : cGameplayDataBase
{
    public cNormalGameplayData()
    {
    }

    public void f_ParsingFullData(string text)
    {
        char[] separators = new char[] { '\n' };
        string[] tokens = text.Split(separators);
        for (int i = 0; i < tokens.Length; i++)
        {
            f_ParsingData(i, tokens[i]);
        }
    }

         public void f_ParsingData(int levelID, string text)
         {
             // Trim removes surrounding whitespace, including a carriage return left by CRLF line
             // endings, so the bracket check sees the real first and last characters.
             text = text.Trim();
             if (text.Length == 0)
             {
                 return;
             }
             // A level wrapped in a JSON array loses its first and last characters, leaving the
             // single object inside; this relies on the last character being the closing bracket.
             if (text[0] == '[')
             {
                 text = text.Substring(1, text.Length - 2);
             }

             // parsing json
             JSONNode node = JSON.Parse(text);

             GAMEPLAY_DATA gameplayData = new GAMEPLAY_DATA();

             gameplayData.f_Initiation();

             // Level IDs start at 0 but keys start at 1, so levelID 0 reads the "LV1" object.
             string idString = "LV" + (levelID + 1).ToString();
             gameplayData.m_GoalStar1 = node[idString]["S1"].AsInt;
             gameplayData.m_GoalStar2 = node[idString]["S2"].AsInt;
             gameplayData.m_GoalStar3 = node[idString]["S3"].AsInt;

             // New skill data
             gameplayData.m_RecommendSkillID = node[idString]["RS"].AsInt;
             // NOT sets how many numbered T/V pairs the target loop below reads.
             gameplayData.m_GemKind = node[idString]["K"].AsInt;
             gameplayData.m_NumberOfTarget = node[idString]["NOT"].AsInt;
             gameplayData.m_NumberOfMoves = node[idString]["M"].AsInt;

             // Tier 1 gives energy only; tiers 2 and 3 each give energy then gold, in that order
             // within their lists.
             REWARD_DATA reward = new REWARD_DATA();
             reward.m_RewardType = REWARD_TYPE.ENERGY;
             reward.m_Total = node[idString]["RW1"]["E"].AsInt;
             gameplayData.m_Reward1List.Add(reward);

             reward = new REWARD_DATA();
             reward.m_RewardType = REWARD_TYPE.ENERGY;
             reward.m_Total = node[idString]["RW2"]["E"].AsInt;
             gameplayData.m_Reward2List.Add(reward);
             reward = new REWARD_DATA();
             reward.m_RewardType = REWARD_TYPE.GOLD;
             reward.m_Total = node[idString]["RW2"]["G"].AsInt;
             gameplayData.m_Reward2List.Add(reward);

             reward = new REWARD_DATA();
             reward.m_RewardType = REWARD_TYPE.ENERGY;
             reward.m_Total = node[idString]["RW3"]["E"].AsInt;
             gameplayData.m_Reward3List.Add(reward);
             reward = new REWARD_DATA();
             reward.m_RewardType = REWARD_TYPE.GOLD;
             reward.m_Total = node[idString]["RW3"]["G"].AsInt;
             gameplayData.m_Reward3List.Add(reward);

             //Ban than skill reward cung la mot reward
             reward = new REWARD_DATA();
             // The rune amount is read from the tier 3 object, beside its energy and gold.
             reward.m_RewardType = REWARD_TYPE.RUNE;
             reward.m_Total = node[idString]["RW3"]["RUNE"].AsInt;
             gameplayData.m_RuneReward = reward;

             SKILL_REWARD_DATA skillReward = new SKILL_REWARD_DATA();
             skillReward.m_SkillID = node[idString]["SK"]["T"].AsInt;
             skillReward.m_Percent = node[idString]["SK"]["P"].AsFloat;
             // The unlock flag starts false; f_ResetRewards sets it again for each play.
             skillReward.m_IsUnlockSkill = false;
             gameplayData.m_SkillReward = skillReward;
             // reward still refers to the rune entry, so Reward3List ends as energy, gold, rune,
             // and m_RuneReward points to that same entry.
             gameplayData.m_Reward3List.Add(reward);


             // One target variable is filled and added on each pass, so values set on an earlier
             // pass, such as m_Number or a type left unchanged by an unknown T string, carry into
             // later passes unless they are overwritten.
             TARGET_DATA target = new TARGET_DATA();
             target.m_Number = 0;

             //Bây giờ mới bắt tới mục tiêu màn chơi.
             //Total target แสดงว่า bắt đầu số lượng target đã biết trước rồi
             for (int i = 0; i < gameplayData.m_NumberOfTarget; i++)
             {
                 // Targets are numbered from 1: pass 0 reads T1 and V1.
                 string strTarget = node[idString]["T" + (i + 1).ToString()];
                 string strValue = node[idString]["V" + (i + 1).ToString()];
                 switch (strTarget)
                 {
                     case "none":
                         {
                             target.m_Type = TARGET_TYPE.NONE;
                         }
                         break;
                     case "collect_map_items":
                         {
                             target.m_Type = TARGET_TYPE.COLLECT_MAP_ITEMS;
                         }
                         break;
                     case "bring_down_item":
                         {
                             target.m_Type = TARGET_TYPE.BRING_DOWN_ITEM;
                             target.m_Number = int.Parse(strValue);

                             // The count is split between two item kinds, rounding up for the
                             // first: V=5 gives 3 of item 1 and 2 of item 2, V=1 gives only item
                             // 1, and V=0 adds neither.
                             int total1 = Mathf.CeilToInt(target.m_Number / 2.0f);
                             int total2 = target.m_Number - total1;
                             if (total1 > 0)
                             {
                                 BRING_DOWN_ITEM_DATA data1;
                                 data1 = new BRING_DOWN_ITEM_DATA();
                                 data1.f_Initiation();
                                 data1.m_GemType = GEM_TYPE.BRING_DOWN_ITEM1;
                                 data1.m_CollectType = COLLECT_TYPE.BRING_DOWN_ITEM1;
                                 data1.m_TotalNumber = total1;
                                 gameplayData.m_BringDownItemList.Add(data1);
                             }

                             if (total2 > 0)
                             { 
                                 BRING_DOWN_ITEM_DATA data2;
                                 data2 = new BRING_DOWN_ITEM_DATA();
                                 data2.f_Initiation();
                                 data2.m_GemType = GEM_TYPE.BRING_DOWN_ITEM2;
                                 data2.m_CollectType = COLLECT_TYPE.BRING_DOWN_ITEM2;
                                 data2.m_TotalNumber = total2;
                                 gameplayData.m_BringDownItemList.Add(data2);
                             }
                         }
                         break;
                     case "time":
                         {
                             target.m_Type = TARGET_TYPE.TIME;
                             target.m_Number = int.Parse(strValue);
                             // A time target overwrites the move count read from M, so
                             // m_NumberOfMoves then holds the time value.
                             gameplayData.m_NumberOfMoves = target.m_Number;
                         }
                         break;
                     case "collect_gems":
                         {
                             target.m_Type = TARGET_TYPE.COLLECT_GEMS;
                         }
                         break;
                     case "score_target":
                         {
                             //Đây là màn tính theo điểm
                             target.m_Type = TARGET_TYPE.SCORE_TARGET;
                             target.m_Number = int.Parse(strValue);
                         }
                         break;
                 }

                 // Collect targets read V as comma-separated name:count pairs; e.g.
                 // "red:5,v_blue:3" yields two collect entries, 5 red and 3 vertical blue.
                 if (target.m_Type == TARGET_TYPE.COLLECT_GEMS || target.m_Type == TARGET_TYPE.COLLECT_MAP_ITEMS)
                 {
                     string str = strValue;
                     char[] separators = new char[] { ',' };
                     char[] separators2 = new char[] { ':' };
                     string[] tokens = str.Split(separators);
                     for (int j = 0; j < tokens.Length; j++)
                     {
                         string[] tokens2 = tokens[j].Split(separators2);
                         COLLECT_DATA collect = new COLLECT_DATA();
                         collect.f_Initiation();
                         // The count is parsed before the name is matched; a pair without ':'
                         // throws IndexOutOfRangeException and a non-numeric count throws
                         // FormatException.
                         collect.m_TotalNumber = int.Parse(tokens2[1]);
                         // The prefixes v_, h_, b_ and vh_ select the vertical, horizontal, bomb
                         // and vertical-or-horizontal variant of a colour; a name not listed keeps
                         // the type f_Initiation set.
                         switch (tokens2[0])
                         {
                             case "cyan":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.CYAN;
                                 }
                                 break;
                             case "blue":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.BLUE;
                                 }
                                 break;
                             case "yellow":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.YELLOW;
                                 }
                                 break;
                             case "green":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.GREEN;
                                 }
                                 break;
                             case "red":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.RED;
                                 }
                                 break;
                             case "orange":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.ORANGE;
                                 }
                                 break;
                             case "purple":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.PURPLE;
                                 }
                                 break;
                             case "v_cyan":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.CYAN_VERTICAL;
                                 }
                                 break;
                             case "v_blue":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.BLUE_VERTICAL;
                                 }
                                 break;
                             case "v_yellow":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.YELLOW_VERTICAL;
                                 }
                                 break;
                             case "v_green":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.GREEN_VERTICAL;
                                 }
                                 break;
                             case "v_red":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.RED_VERTICAL;
                                 }
                                 break;
                             case "v_orange":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.ORANGE_VERTICAL;
                                 }
                                 break;
                             case "v_purple":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.PURPLE_VERTICAL;
                                 }
                                 break;
                             case "h_cyan":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.CYAN_HORIZON;
                                 }
                                 break;
                             case "h_blue":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.BLUE_HORIZON;
                                 }
                                 break;
                             case "h_yellow":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.YELLOW_HORIZON;
                                 }
                                 break;
                             case "h_green":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.GREEN_HORIZON;
                                 }
                                 break;
                             case "h_red":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.RED_HORIZON;
                                 }
                                 break;
                             case "h_orange":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.ORANGE_HORIZON;
                                 }
                                 break;
                             case "h_purple":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.PURPLE_HORIZON;
                                 }
                                 break;
                             case "b_cyan":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.CYAN_BOMB;
                                 }
                                 break;
                             case "b_blue":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.BLUE_BOMB;
                                 }
                                 break;
                             case "b_yellow":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.YELLOW_BOMB;
                                 }
                                 break;
                             case "b_green":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.GREEN_BOMB;
                                 }
                                 break;
                             case "b_red":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.RED_BOMB;
                                 }
                                 break;
                             case "b_orange":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.ORANGE_BOMB;
                                 }
                                 break;
                             case "b_purple":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.PURPLE_BOMB;
                                 }
                                 break;
                             case "vh_cyan":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.CYAN_VERTICAL_OR_HORIZON;
                                 }
                                 break;
                             case "vh_blue":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.BLUE_VERTICAL_OR_HORIZON;
                                 }
                                 break;
                             case "vh_yellow":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.YELLOW_VERTICAL_OR_HORIZON;
                                 }
                                 break;
                             case "vh_green":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.GREEN_VERTICAL_OR_HORIZON;
                                 }
                                 break;
                             case "vh_red":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.RED_VERTICAL_OR_HORIZON;
                                 }
                                 break;
                             case "vh_orange":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.ORANGE_VERTICAL_OR_HORIZON;
                                 }
                                 break;
                             case "vh_purple":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.PURPLE_VERTICAL_OR_HORIZON;
                                 }
                                 break;
                             case "magic":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.MAGIC;
                                 }
                                 break;
                             case "glass":
                                 {
                                     collect.m_CollectType = COLLECT_TYPE.BREAK_ALL_GLASSES;
                                 }
                                 break;
                         }
                         // The target is added once per collect pair, so m_TargetDataList and
                         // m_CollectDataList grow together; "red:5,v_blue:3" adds the same collect
                         // target twice.
                         gameplayData.m_CollectDataList.Add(collect);
                         gameplayData.m_TargetDataList.Add(target);
                     }
                 }
                 else
                 {
                     // Every other target type is added once per T/V pair.
                     gameplayData.m_TargetDataList.Add(target);
                 }
             }
             //Sau khi xong da co day day du data, khong ke nao duoc luu duoi dang text num khac trong file text nua

              MONSTER_SKILL_INFO monsterData = new MONSTER_SKILL_INFO();
              // Monster info comes from the MST object: ID, the three skill slots S1 to S3 in
              // order, and T.
              monsterData.m_MonsterID = node[idString]["MST"]["ID"].AsInt;
              monsterData.m_SkillArray = new int[3];
              monsterData.m_SkillArray[0] = node[idString]["MST"]["S1"].AsInt;
              monsterData.m_SkillArray[1] = node[idString]["MST"]["S2"].AsInt;
              monsterData.m_SkillArray[2] = node[idString]["MST"]["S3"].AsInt;
              monsterData.m_Turn = node[idString]["MST"]["T"].AsInt;

             // The first parse of a level wins; a repeat only logs an error and leaves both
             // dictionaries and m_CurrentGameplayData unchanged.
             if (!m_GameplayDataDict.ContainsKey(levelID))
             {
                 m_GameplayDataDict.Add(levelID, gameplayData);
                 // The newest level that was not a repeat becomes current, so after
                 // f_ParsingFullData the last such line is selected until another call changes it.
                 m_CurrentGameplayData = gameplayData;

                 // Monster data is stored under the same key here, so both dictionaries gain the
                 // level together.
                 m_MonsterSkillDict.Add(levelID, monsterData);
             }
             else
             {
                 Debug.LogError("Co data roi ma con parsing levelID =" + levelID);
             }
         }

    public override void f_ResetRewards()
    {
        // The unlock flag is recomputed on every reset from f_CanRetrieveSkill's answer for the
        // current level's skill ID and percent, so a previous play's result does not carry over;
        // m_CurrentGameplayData must already be set.
        if (this.f_CanRetrieveSkill(m_CurrentGameplayData.m_SkillReward.m_SkillID, m_CurrentGameplayData.m_SkillReward.m_Percent, false))
        {
            m_CurrentGameplayData.m_SkillReward.m_IsUnlockSkill = true;
        }
        else
        {
            m_CurrentGameplayData.m_SkillReward.m_IsUnlockSkill = false;
        }
    }
}
