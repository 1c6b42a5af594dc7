/*
 * Turns a JSON description of timed element levels into GAMEPLAY_DATA records, then answers which
 * of those levels are open at the current server time and how long each has left. f_ParsingData
 * fills the inherited m_GameplayDataDict and m_MonsterSkillDict, keyed by zero-based index. It
 * must run before the schedule queries, which compare the server clock's day of week and time of
 * day against each level's appear days, start hours and duration. f_ResetRewards works on
 * m_CurrentGameplayData, which parsing points at the last level it newly added. Parsing again with
 * the same indices replaces the stored entries in place.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using SimpleJSON;

public class cElementGameplayData : cGameplayDataBase
{
    public void f_ParsingData(string text)
    {
        // Null or empty text returns at once and leaves both dictionaries as they were.
        if (text == null || text.Length == 0)
        {
            return;
        }

        // A top-level array wrapper is removed by dropping the first and last characters, so
        // "[{...}]" becomes "{...}". Only the leading '[' is checked; the last character is
        // dropped whatever it is.
        if (text[0] == '[')
        {
            text = text.Substring(1, text.Length - 2);
        }

        JSONNode gameplayData = JSON.Parse(text);

        char[] spliter = { ',' };
        char[] descriptorSpliter = { ':' };

        // Levels are looked up by name rather than by position. With 3 members, the loop reads
        // ELEMENT1, ELEMENT2 and ELEMENT3 and stores them under keys 0, 1 and 2.
        int count = gameplayData.Count;
        for (int idx = 0; idx < count; ++idx)
        {
            GAMEPLAY_DATA data = new GAMEPLAY_DATA();
            data.f_Initiation();

            string levelName = "ELEMENT" + (idx + 1);
            data.m_GoalStar1 = gameplayData[levelName]["S1"].AsInt;
            data.m_GoalStar2 = gameplayData[levelName]["S2"].AsInt;
            data.m_GoalStar3 = gameplayData[levelName]["S3"].AsInt;
            data.m_GemKind = gameplayData[levelName]["K"].AsInt;
            data.m_GoldRequest = gameplayData[levelName]["GR"].AsInt;
            data.m_NumberOfTarget = gameplayData[levelName]["NOT"].AsInt;
            data.m_NumberOfMoves = gameplayData[levelName]["M"].AsInt;

            // Reward 1
            REWARD_DATA rewardData = new REWARD_DATA();
            // RW1 and RW2 each produce three entries in a fixed order: energy, gold, rune.
            rewardData.m_RewardType = REWARD_TYPE.ENERGY;
            rewardData.m_Total = gameplayData[levelName]["RW1"]["E"].AsInt;
            data.m_Reward1List.Add(rewardData);

            rewardData = new REWARD_DATA();
            rewardData.m_RewardType = REWARD_TYPE.GOLD;
            rewardData.m_Total = gameplayData[levelName]["RW1"]["G"].AsInt;
            data.m_Reward1List.Add(rewardData);

            rewardData = new REWARD_DATA();
            rewardData.m_RewardType = REWARD_TYPE.RUNE;
            rewardData.m_Total = gameplayData[levelName]["RW1"]["RUNE"].AsInt;
            data.m_Reward1List.Add(rewardData);

            // Reward 2
            rewardData = new REWARD_DATA();
            rewardData.m_RewardType = REWARD_TYPE.ENERGY;
            rewardData.m_Total = gameplayData[levelName]["RW2"]["E"].AsInt;
            data.m_Reward2List.Add(rewardData);

            rewardData = new REWARD_DATA();
            rewardData.m_RewardType = REWARD_TYPE.GOLD;
            rewardData.m_Total = gameplayData[levelName]["RW2"]["G"].AsInt;
            data.m_Reward2List.Add(rewardData);

            rewardData = new REWARD_DATA();
            rewardData.m_RewardType = REWARD_TYPE.RUNE;
            rewardData.m_Total = gameplayData[levelName]["RW2"]["RUNE"].AsInt;
            data.m_Reward2List.Add(rewardData);

            // Reward 3
            rewardData = new REWARD_DATA();
            rewardData.m_RewardType = REWARD_TYPE.ENERGY;
            rewardData.m_Total = gameplayData[levelName]["RW3"]["E"].AsInt;
            data.m_Reward3List.Add(rewardData);

            rewardData = new REWARD_DATA();
            rewardData.m_RewardType = REWARD_TYPE.GOLD;
            rewardData.m_Total = gameplayData[levelName]["RW3"]["G"].AsInt;
            data.m_Reward3List.Add(rewardData);

            rewardData = new REWARD_DATA();
            rewardData.m_RewardType = REWARD_TYPE.RUNE;
            rewardData.m_Total = gameplayData[levelName]["RW3"]["RUNE"].AsInt;
            // The third tier's rune record is kept as m_RuneReward and is also appended to
            // m_Reward3List after the skill reward. m_Reward3List therefore ends as energy, gold,
            // rune, and its last entry is the same object as m_RuneReward.
            data.m_RuneReward = rewardData;

            // Skill Reward
            SKILL_REWARD_DATA skillRewardData = new SKILL_REWARD_DATA();
            skillRewardData.m_SkillID = gameplayData[levelName]["SK"]["T"].AsInt;
            skillRewardData.m_Percent = gameplayData[levelName]["SK"]["P"].AsFloat;
            // The unlock state always starts false here; f_ResetRewards sets it later from
            // f_CanRetrieveSkill.
            skillRewardData.m_IsUnlockSkill = false;
            data.m_SkillReward = skillRewardData;

            data.m_Reward3List.Add(rewardData);


            // level description
            data.m_Name = gameplayData[levelName]["N"];
            // TE is a count of minutes, since the schedule methods multiply it by 60 to get the
            // window length in seconds.
            data.m_TimeEvent = gameplayData[levelName]["TE"].AsInt;         // how long does element event continue

            // List of Appear Time
            string timeAppearList = gameplayData[levelName]["TA"];       // List of appearing time (24h format)
            // TA is a comma-separated list of whole hours, so "9,21" gives [9, 21]. Each entry
            // goes through int.Parse, which throws on a blank or non-numeric entry such as one
            // left by a trailing comma.
            string[] separator = timeAppearList.Split(spliter);
            for (int idx2 = 0; idx2 < separator.Length; ++idx2)
            {
                data.m_TimeAppearList.Add(int.Parse(separator[idx2]));
            }

            // List of Appear Day
            string dayAppearList = gameplayData[levelName]["TD"];
            separator = dayAppearList.Split(spliter);
            for (int idx2 = 0; idx2 < separator.Length; ++idx2)
            {
                // Day names must match exactly and are case-sensitive. An entry such as "monday"
                // or " Tuesday" matches no case and is skipped without error.
                switch (separator[idx2])
                {
                    case "Monday":
                        {
                            data.m_DayAppearList.Add(System.DayOfWeek.Monday);
                            break;
                        }
                    case "Tuesday":
                        {
                            data.m_DayAppearList.Add(System.DayOfWeek.Tuesday);
                            break;
                        }
                    case "Wednesday":
                        {
                            data.m_DayAppearList.Add(System.DayOfWeek.Wednesday);
                            break;
                        }
                    case "Thursday":
                        {
                            data.m_DayAppearList.Add(System.DayOfWeek.Thursday);
                            break;
                        }
                    case "Friday":
                        {
                            data.m_DayAppearList.Add(System.DayOfWeek.Friday);
                            break;
                        }
                    case "Saturday":
                        {
                            data.m_DayAppearList.Add(System.DayOfWeek.Saturday);
                            break;
                        }
                    case "Sunday":
                        {
                            data.m_DayAppearList.Add(System.DayOfWeek.Sunday);
                            break;
                        }
                }
            }

            // Only one TARGET_DATA instance is created per level. Every target iteration rewrites
            // its fields, and each add below stores a reference to that same instance.
            TARGET_DATA targetData = new TARGET_DATA();
            targetData.m_Number = 0;

            // Targets are read from the pairs T1/V1 through TN/VN, where N is the NOT value read
            // above.
            for (int idx2 = 0; idx2 < data.m_NumberOfTarget; ++idx2)
            {
                string targetType = gameplayData[levelName]["T" + (idx2 + 1).ToString()];
                string targetValue = gameplayData[levelName]["V" + (idx2 + 1).ToString()];

                switch (targetType)
                {
                    case "none":
                        {
                            targetData.m_Type = TARGET_TYPE.NONE;
                            break;
                        }
                    case "collect_map_items":
                        {
                            targetData.m_Type = TARGET_TYPE.COLLECT_MAP_ITEMS;
                            break;
                        }
                    case "bring_down_item":
                        {
                            targetData.m_Type = TARGET_TYPE.BRING_DOWN_ITEM;
                            targetData.m_Number = int.Parse(targetValue);

                            /////////////////////////
                            // level had only one bring-down-item target.
                            // so need to separate to bring-down-item1 and bring-down-item2.
                            // bring-down-item may have problem in multi bring-down-item target level case.
                            /////////////////////////
                            int bringDownItemNumber1 = Mathf.CeilToInt(targetData.m_Number / 2f);
                            // The total is split with the larger half first: 5 gives
                            // CeilToInt(2.5) = 3 and 2, 4 gives 2 and 2, and 1 gives 1 and 0.
                            int bringDownItemNumber2 = targetData.m_Number - bringDownItemNumber1;

                            // A half of zero adds no record. A total of 1 creates only the
                            // BRING_DOWN_ITEM1 entry, and a total of 0 creates none.
                            if (bringDownItemNumber1 > 0)
                            {
                                BRING_DOWN_ITEM_DATA bringDownItemData1 = new BRING_DOWN_ITEM_DATA();
                                bringDownItemData1.f_Initiation();

                                bringDownItemData1.m_GemType = GEM_TYPE.BRING_DOWN_ITEM1;
                                bringDownItemData1.m_CollectType = COLLECT_TYPE.BRING_DOWN_ITEM1;
                                bringDownItemData1.m_TotalNumber = bringDownItemNumber1;

                                data.m_BringDownItemList.Add(bringDownItemData1);
                            }

                            if (bringDownItemNumber2 > 0)
                            {
                                BRING_DOWN_ITEM_DATA bringDownItemData2 = new BRING_DOWN_ITEM_DATA();
                                bringDownItemData2.f_Initiation();

                                bringDownItemData2.m_GemType = GEM_TYPE.BRING_DOWN_ITEM2;
                                bringDownItemData2.m_CollectType = COLLECT_TYPE.BRING_DOWN_ITEM2;
                                bringDownItemData2.m_TotalNumber = bringDownItemNumber2;

                                data.m_BringDownItemList.Add(bringDownItemData2);
                            }
                            break;
                        }
                    case "time":
                        {
                            targetData.m_Type = TARGET_TYPE.TIME;
                            targetData.m_Number = int.Parse(targetValue);
                            // A time target's value replaces the M value read earlier, so
                            // m_NumberOfMoves holds the time limit for these levels.
                            data.m_NumberOfMoves = targetData.m_Number;
                            break;
                        }
                    case "collect_gems":
                        {
                            targetData.m_Type = TARGET_TYPE.COLLECT_GEMS;
                            break;
                        }
                    case "score_target":
                        {
                            targetData.m_Type = TARGET_TYPE.SCORE_TARGET;
                            targetData.m_Number = int.Parse(targetValue);
                            break;
                        }
                }

                if ((targetData.m_Type == TARGET_TYPE.COLLECT_GEMS) ||
                    (targetData.m_Type == TARGET_TYPE.COLLECT_MAP_ITEMS))
                {
                    // For collect targets, V is a comma list of "name:count" pairs. For example,
                    // "red:10,b_blue:3" yields two COLLECT_DATA entries (RED 10 and BLUE_BOMB 3),
                    // and a target entry is appended once per pair.
                    string[] targetGemList = targetValue.Split(spliter);

                    for (int idx3 = 0; idx3 < targetGemList.Length; ++idx3)
                    {
                        string[] targetGemDescriptor = targetGemList[idx3].Split(descriptorSpliter);

                        COLLECT_DATA collectData = new COLLECT_DATA();
                        collectData.f_Initiation();
                        // The count after ':' is parsed before the name is examined. A pair with
                        // no ':' throws IndexOutOfRangeException, and a non-numeric count throws
                        // FormatException.
                        collectData.m_TotalNumber = int.Parse(targetGemDescriptor[1]);

                        // A name not listed here leaves m_CollectType as f_Initiation left it, and
                        // the entry is still added to the list.
                        switch (targetGemDescriptor[0])
                        {
                            case "cyan":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.CYAN;
                                    break;
                                }
                            case "blue":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.BLUE;
                                    break;
                                }
                            case "yellow":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.YELLOW;
                                    break;
                                }
                            case "green":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.GREEN;
                                    break;
                                }
                            case "red":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.RED;
                                    break;
                                }
                            case "orange":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.ORANGE;
                                    break;
                                }
                            case "purple":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.PURPLE;
                                    break;
                                }
                            case "v_cyan":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.CYAN_VERTICAL;
                                    break;
                                }
                            case "v_blue":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.BLUE_VERTICAL;
                                    break;
                                }
                            case "v_yellow":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.YELLOW_VERTICAL;
                                    break;
                                }
                            case "v_green":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.GREEN_VERTICAL;
                                    break;
                                }
                            case "v_red":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.RED_VERTICAL;
                                    break;
                                }
                            case "v_orange":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.ORANGE_VERTICAL;
                                    break;
                                }
                            case "v_purple":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.PURPLE_VERTICAL;
                                    break;
                                }
                            case "h_cyan":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.CYAN_HORIZON;
                                    break;
                                }
                            case "h_blue":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.BLUE_HORIZON;
                                    break;
                                }
                            case "h_yellow":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.YELLOW_HORIZON;
                                    break;
                                }
                            case "h_green":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.GREEN_HORIZON;
                                    break;
                                }
                            case "h_red":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.RED_HORIZON;
                                    break;
                                }
                            case "h_orange":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.ORANGE_HORIZON;
                                    break;
                                }
                            case "h_purple":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.PURPLE_HORIZON;
                                    break;
                                }
                            case "b_cyan":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.CYAN_BOMB;
                                    break;
                                }
                            case "b_blue":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.BLUE_BOMB;
                                    break;
                                }
                            case "b_yellow":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.YELLOW_BOMB;
                                    break;
                                }
                            case "b_green":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.GREEN_BOMB;
                                    break;
                                }
                            case "b_red":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.RED_BOMB;
                                    break;
                                }
                            case "b_orange":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.ORANGE_BOMB;
                                    break;
                                }
                            case "b_purple":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.PURPLE_BOMB;
                                    break;
                                }
                            case "vh_cyan":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.CYAN_VERTICAL_OR_HORIZON;
                                    break;
                                }
                            case "vh_blue":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.BLUE_VERTICAL_OR_HORIZON;
                                    break;
                                }
                            case "vh_yellow":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.YELLOW_VERTICAL_OR_HORIZON;
                                    break;
                                }
                            case "vh_green":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.GREEN_VERTICAL_OR_HORIZON;
                                    break;
                                }
                            case "vh_red":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.RED_VERTICAL_OR_HORIZON;
                                    break;
                                }
                            case "vh_orange":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.ORANGE_VERTICAL_OR_HORIZON;
                                    break;
                                }
                            case "vh_purple":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.PURPLE_VERTICAL_OR_HORIZON;
                                    break;
                                }
                            case "magic":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.MAGIC;
                                    break;
                                }
                            case "glass":
                                {
                                    collectData.m_CollectType = COLLECT_TYPE.BREAK_ALL_GLASSES;
                                    break;
                                }
                        }

                        data.m_CollectDataList.Add(collectData);
                        data.m_TargetDataList.Add(targetData);
                    }
                }
                else
                {
                    // Every other target type adds exactly one target entry, whatever its value.
                    data.m_TargetDataList.Add(targetData);
                }
            }

            // monster skill info.
            MONSTER_SKILL_INFO monsterSkillInfo = new MONSTER_SKILL_INFO();
            monsterSkillInfo.m_MonsterID = gameplayData[levelName]["MST"]["ID"].AsInt;
            // The monster entry always has three skill slots, filled from MST's S1 to S3, plus the
            // turn value T.
            monsterSkillInfo.m_SkillArray = new int[3];
            monsterSkillInfo.m_SkillArray[0] = gameplayData[levelName]["MST"]["S1"].AsInt;
            monsterSkillInfo.m_SkillArray[1] = gameplayData[levelName]["MST"]["S2"].AsInt;
            monsterSkillInfo.m_SkillArray[2] = gameplayData[levelName]["MST"]["S3"].AsInt;
            monsterSkillInfo.m_Turn = gameplayData[levelName]["MST"]["T"].AsInt;

            // A new index is added to both dictionaries and also becomes m_CurrentGameplayData. An
            // existing index has both entries replaced, but m_CurrentGameplayData is not moved.
            if (m_GameplayDataDict.ContainsKey(idx) == false)
            {
                m_GameplayDataDict.Add(idx, data);
                m_CurrentGameplayData = data;               // default value

                m_MonsterSkillDict.Add(idx, monsterSkillInfo);
            }
            else
            {
                m_GameplayDataDict[idx] = data;
                m_MonsterSkillDict[idx] = monsterSkillInfo;
            }
        }
    }

    public override void f_ResetRewards()
    {
        // The result of f_CanRetrieveSkill for the current level's skill ID and percent decides
        // the unlock flag. The flag is overwritten on every call, so it is never left stale from
        // an earlier call.
        if (f_CanRetrieveSkill(m_CurrentGameplayData.m_SkillReward.m_SkillID,
                                m_CurrentGameplayData.m_SkillReward.m_Percent,
                                true))
        {
            m_CurrentGameplayData.m_SkillReward.m_IsUnlockSkill = true;
        }
        else
        {
            m_CurrentGameplayData.m_SkillReward.m_IsUnlockSkill = false;
        }
    }

    // This function return the list of openning element levels
    public List<string> f_GetOpenningElementNameList()
    {
        DateTime dateTime = cDataManager.Instance.f_GetCurrentServerDateTime();
        // Time of day is reduced to seconds since midnight on the server clock; for example,
        // 09:10:00 gives 9*3600 + 10*60 = 33000.
        int totalTimeInSeconds = dateTime.Hour * 60 * 60 + dateTime.Minute * 60 + dateTime.Second;
        List<string> elementList = new List<string>();

        foreach (KeyValuePair<int, GAMEPLAY_DATA> data in m_GameplayDataDict)
        {
            GAMEPLAY_DATA gameplayData = data.Value;

            for (int idx = 0; idx < gameplayData.m_DayAppearList.Count; ++idx)
            {
                // A level is checked only on its listed days. Each start hour opens a window of TE
                // minutes: hour 9 with TE 30 gives [32400, 34200), where the start is included and
                // the end is excluded.
                if (gameplayData.m_DayAppearList[idx] == dateTime.DayOfWeek)
                {
                    for (int idx2 = 0; idx2 < gameplayData.m_TimeAppearList.Count; ++idx2)
                    {
                        int fromTime = gameplayData.m_TimeAppearList[idx2] * 60 * 60;
                        int toTime = fromTime + gameplayData.m_TimeEvent * 60;

                        if ((totalTimeInSeconds >= fromTime) &&
                            (totalTimeInSeconds < toTime))
                        {
                            // The name is added once for each matching day and hour pair. A day
                            // listed twice, or two overlapping windows, put the same name in the
                            // list more than once.
                            elementList.Add(gameplayData.m_Name);
                        }
                    }
                }
            }
        }

        return (elementList);
    }

    // This function returns remain time of element level
    public int f_GetElementRemainTime(int levelID)
    {
        // levelID is the zero-based key assigned during parsing, so ELEMENT1 is 0. An unknown ID
        // and a level that is not open both return 0.
        if (m_GameplayDataDict.ContainsKey(levelID) == false)
        {
            return (0);
        }

        DateTime dateTime = cDataManager.Instance.f_GetCurrentServerDateTime();
        int totalTimeInSeconds = dateTime.Hour * 60 * 60 + dateTime.Minute * 60 + dateTime.Second;

        GAMEPLAY_DATA gameplayData = m_GameplayDataDict[levelID];
        // The first open window in start-hour order decides the result. At 33000 seconds with a
        // window ending at 34200, the method returns 1200 seconds.
        for (int idx2 = 0; idx2 < gameplayData.m_TimeAppearList.Count; ++idx2)
        {
            for (int idx = 0; idx < gameplayData.m_DayAppearList.Count; ++idx)
            {
                if (gameplayData.m_DayAppearList[idx] == dateTime.DayOfWeek)
                {
                    int fromTime = gameplayData.m_TimeAppearList[idx2] * 60 * 60;
                    int toTime = fromTime + gameplayData.m_TimeEvent * 60;

                    if ((totalTimeInSeconds >= fromTime) &&
                        (totalTimeInSeconds < toTime))
                    {
                        return (toTime - totalTimeInSeconds);
                    }
                }
            }
        }

        return (0);
    }
}
