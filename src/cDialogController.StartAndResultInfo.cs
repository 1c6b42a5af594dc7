/*
 * Fills in the child objects of the open dialog (m_Current_Dialog_GameObject) at three points: the
 * start dialog before a level, the level-complete dialog and the battle-complete dialog. Each
 * method reads level, star, booster, skill and friend state from cDataManager.Instance. It then
 * walks the dialog's direct children by name, switching them on or off or writing text and sprites
 * into them. Most children are only switched on under a condition, so a child that is not touched
 * keeps the state it already has in the dialog. A name with no matching case in a switch is simply
 * passed over.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public partial class cDialogController : MonoBehaviour {

    /// <summary>
    /// Builds the start dialog for gameplay data entry id: star icons, the next score goal,
    /// start-up booster checks, mode-specific labels and buttons, selected and helper skill icons,
    /// one goal description, and either item targets or a score target.
    /// </summary>
    private void f_ReplaceInfo_StartGameplay(int id)
    {
        // Only normal levels have stored stars. Every other mode counts as STAR_0, so it shows
        // goal 1 and no yellow stars.
        STAR_TYPE _tStarType = STAR_TYPE.STAR_0;
		if (cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.NORMAL) {
            _tStarType = cDataManager.Instance.m_StarManager.f_GetStarPlayingLevel();
        }

        // Star names collected here are matched later against the dialog's children. The list is
        // cumulative, so STAR_2 turns on star1 and star2, and STAR_3 turns on all three.
        List<string> _tShowList = new List<string>();
        if (_tStarType == STAR_TYPE.STAR_1)
        {
            _tShowList.Add("gui_yellow_star1");
        }
        else if (_tStarType == STAR_TYPE.STAR_2)
        {
            _tShowList.Add("gui_yellow_star1");
            _tShowList.Add("gui_yellow_star2");
        }
        else if (_tStarType == STAR_TYPE.STAR_3)
        {
            _tShowList.Add("gui_yellow_star1");
            _tShowList.Add("gui_yellow_star2");
            _tShowList.Add("gui_yellow_star3");
        }

		// Each of the four start-up boosters that the booster manager reports as in use gets one
		// call, in this fixed order; boosters not in use get no call.
		if (cDataManager.Instance.m_BoosterDataManager.f_IsUseStartUpBooster(BOOSTER_TYPE.ADD_MORE_MANA))
		{
            f_BuyStartUpBooster_TurnOnCheck(BOOSTER_TYPE.ADD_MORE_MANA);
		}

		if (cDataManager.Instance.m_BoosterDataManager.f_IsUseStartUpBooster(BOOSTER_TYPE.SPECIAL_GEM))
		{
            f_BuyStartUpBooster_TurnOnCheck(BOOSTER_TYPE.SPECIAL_GEM);
		}

		if (cDataManager.Instance.m_BoosterDataManager.f_IsUseStartUpBooster(BOOSTER_TYPE.ADD_MORE_MOVES))
		{
            f_BuyStartUpBooster_TurnOnCheck(BOOSTER_TYPE.ADD_MORE_MOVES);
		}

		if (cDataManager.Instance.m_BoosterDataManager.f_IsUseStartUpBooster(BOOSTER_TYPE.ADD_MORE_TIME))
		{
            f_BuyStartUpBooster_TurnOnCheck(BOOSTER_TYPE.ADD_MORE_TIME);
		}

        // Data is looked up by the id passed in here, while the complete dialog reads the level
        // currently being played instead.
        GAMEPLAY_DATA _tGamplayData = cDataManager.Instance.m_GameplayDataManager.f_GetData(id);

        // A level counts as a time game if any entry in its target list has type TIME, wherever it
        // sits; the flag later swaps booster group 3 for group 4.
        bool _tIsTimeGame = false;
        for (int i = 0; i < _tGamplayData.m_TargetDataList.Count; i++)
        {
            TARGET_DATA _tTargetData = _tGamplayData.m_TargetDataList[i];
            if (_tTargetData.m_Type == TARGET_TYPE.TIME)
            {
                _tIsTimeGame = true;
            }
        }

        // Only direct children of the dialog are matched here; nested objects are reached through
        // their parent's case.
        foreach (Transform _tTransform in m_Current_Dialog_GameObject.transform)
        {
            switch (_tTransform.name)
            {
                // The score label shows the next goal above the stars already earned, capped at
                // the three-star goal. With STAR_1 it shows m_GoalStar2, with STAR_2 or STAR_3 it
                // shows m_GoalStar3, and with no stars (which includes every non-normal mode) it
                // shows m_GoalStar1.
                case "txt_031_scores_number":
                    cTextController _tCTextController = _tTransform.GetComponent<cTextController>();
                    if (_tStarType == STAR_TYPE.STAR_1)
                    {   
                        _tCTextController.f_SetText(_tGamplayData.m_GoalStar2.ToString());
                    }
                    else if (_tStarType == STAR_TYPE.STAR_2 || _tStarType == STAR_TYPE.STAR_3)
                    {
                        _tCTextController.f_SetText(_tGamplayData.m_GoalStar3.ToString());
                    }
                    else 
                    {
                        _tCTextController.f_SetText(_tGamplayData.m_GoalStar1.ToString());
                    }
                    break;
                // In ELEMENT mode the level label shows the number; in any other mode it is
                // hidden.
                case "txt_104_level":
                    if (cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.ELEMENT)
                    {
                        cTextController _tTextController = _tTransform.GetComponent<cTextController>();
                        // The id is zero-based, so id 0 is shown as level 1.
                        _tTextController.f_SetValue("" + (id + 1));
                    }
                    else 
                    {
                        _tTransform.gameObject.SetActive(false);
                    }
                    break;
                case "txt_350_boss":
                    if (cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.ELEMENT)
                    {
                        _tTransform.gameObject.SetActive(true);
                    }
                    break;
                case "txt_018_battle":
                    if (cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.BATTLE)
                    {
                        _tTransform.gameObject.SetActive(true);
                    }
                    break;
                case "gui_yellow_star1":
                case "gui_yellow_star2":
                case "gui_yellow_star3":
                    // Only star objects named in _tShowList are switched on; the others are left
                    // as they are.
                    for (int i = 0; i < _tShowList.Count; i++)
                    {
                        if (_tTransform.name == _tShowList[i])
                        {
                            _tTransform.gameObject.SetActive(true);
                            break;
                        }
                    }   
                    break;
                // ELEMENT mode shows this play button and the boss event button; BATTLE mode
                // instead shows the battle button and hides the target button.
                case "btn1_play":
                    if (cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.ELEMENT)
                    {
                        _tTransform.gameObject.SetActive(true);
                    }
                    break;
                // In ELEMENT mode the boss button is shown and its txt_value child gets the
                // level's m_GoldRequest.
                case "btn1_play_boss_event":
                    if (cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.ELEMENT)
                    {
                        _tTransform.gameObject.SetActive(true);
                        foreach (Transform subChildTransform in _tTransform.transform)
                        {
                            if (subChildTransform.name == "txt_value")
                            {
                                cTextController _tTextController = subChildTransform.GetComponent<cTextController>();
                                _tTextController.f_SetValue(_tGamplayData.m_GoldRequest.ToString());
                            }
                        }
                    }
                    break;
                case "btn1_play_battle":
                    if (cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.BATTLE)
                    {
                        _tTransform.gameObject.SetActive(true);
                        foreach (Transform subChildTransform in _tTransform.transform)
                        {
                            if (subChildTransform.name == "txt_value")
                            {
                                cTextController _tTextController = subChildTransform.GetComponent<cTextController>();
                                // The label shows the battle gold type enum cast to its integer
                                // value, read from the battle gameplay data.
                                _tTextController.f_SetValue(((int)(cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetBattleGoldType())).ToString());
                            }
                        }
                    }
                    break;
                case "btn1_target":
                    if (cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.BATTLE)
                    {
                        _tTransform.gameObject.SetActive(false);
                    }
                    break;
                case "gui_helper_bg":
                    // With a helper, its skill id and skill level pick the sprite for the
                    // gui_skill_helper child, and the loop stops at the first such child. Without
                    // a helper, nothing here changes.
                    if(cDataManager.Instance.m_FriendDataManager.f_HasHelper())
                    {
                        FRIEND_INFO _tFriendInfo = cDataManager.Instance.m_FriendDataManager.f_GetHelperInfo();
                        foreach (Transform subChildTransform in _tTransform.gameObject.transform)
                        {
                            if (subChildTransform.name == "gui_skill_helper")
                            {
                                SpriteRenderer _tSpriteRenderer = subChildTransform.gameObject.GetComponent<SpriteRenderer>();
                                _tSpriteRenderer.sprite = cResourceController.Instance.f_LoadSprite(cConverter.Instance.f_ConvertSkillToSpriteName(_tFriendInfo.m_SkillID, _tFriendInfo.m_SkillLevel));
                                break;
                            }
                        }

                    }
                    break;
                case "gui_player_skill_bg0":
                case "gui_player_skill_bg1":
                case "gui_player_skill_bg2":
                    // The slot index is the digit after the 19-character prefix
                    // "gui_player_skill_bg", so "gui_player_skill_bg2" gives 2. That index reads
                    // the selected skill array, where -1 marks an empty slot.
                    int _tPlayerSkillIndex = int.Parse(_tTransform.name.Substring(19));
                    int[] _tSelectedSkillArray = cDataManager.Instance.m_UserSkillDataManager.f_GetSelectedSkill();

                    int _tTotalUnlockedSkill = cDataManager.Instance.m_UserSkillDataManager.f_GetTotalUnlockedSkill();
                    int _tTotalSelectedSkill = cDataManager.Instance.m_UserSkillDataManager.f_GetTotalSelectedSkill();
                    int _tSkillID = _tSelectedSkillArray[_tPlayerSkillIndex];
                    foreach (Transform subChildTransform in _tTransform)
                    {
                        if (subChildTransform.name.Contains("gui_player_skill"))
                        {
                            // A filled slot gets the sprite for its skill at the player's current
                            // level of that skill.
                            if (_tSkillID != -1)
                            {
                                SpriteRenderer _tSpriteRenderer = subChildTransform.gameObject.GetComponent<SpriteRenderer>();
                                int _tSkillLevel = cDataManager.Instance.m_UserSkillDataManager.f_GetLevelSkillID(_tSkillID);
                                _tSpriteRenderer.sprite = cResourceController.Instance.f_LoadSprite(cConverter.Instance.f_ConvertSkillToSpriteName(_tSkillID, _tSkillLevel));
                            }
                            else
                            {   
                                // An empty slot hides its icon only when more skills are unlocked
                                // than selected, so the plus sign shows in its place. If every
                                // unlocked skill is already selected, the icon stays and the plus
                                // is hidden instead. Example: with 3 unlocked, 2 selected and slot
                                // 2 at -1, the icon is hidden and the plus kept.
                                if (_tTotalUnlockedSkill > _tTotalSelectedSkill)
                                {
                                    subChildTransform.gameObject.SetActive(false);
                                }
                            }
                        }
                        else if(subChildTransform.name.Contains("skill_024_plus"))
                        {
                            // The plus sign is hidden when the slot already holds a skill, or when
                            // no unlocked skill is left to pick.
                            if (_tSkillID != -1 || _tTotalUnlockedSkill == _tTotalSelectedSkill)
                            {
                                subChildTransform.gameObject.SetActive(false);
                            }
                        }
                    }
                    break;
                case "gui_player_skill0":
                case "gui_player_skill1":
                case "gui_player_skill2":
                    // Same parsing as the background slots, using the 16-character prefix
                    // "gui_player_skill", so "gui_player_skill1" gives index 1. An empty slot
                    // leaves the sprite unchanged.
                    int _tIndex = int.Parse(_tTransform.name.Substring(16));
                    int[] _tSelectedSkillArray2 = cDataManager.Instance.m_UserSkillDataManager.f_GetSelectedSkill();
                    int _tSkillID2 = _tSelectedSkillArray2[_tIndex];

                    if (_tSkillID2 != -1)
                    {
                        SpriteRenderer _tSpriteRenderer = _tTransform.gameObject.GetComponent<SpriteRenderer>();
                        int _tSkillLevel = cDataManager.Instance.m_UserSkillDataManager.f_GetLevelSkillID(_tSkillID2);
                        _tSpriteRenderer.sprite = cResourceController.Instance.f_LoadSprite(cConverter.Instance.f_ConvertSkillToSpriteName(_tSkillID2, _tSkillLevel));
                    }
                    break;
                case "btn1_booster_info3":
                case "group3":
                    // Time games hide booster group 3 and its info button.
                    if (_tIsTimeGame)
                    {
                        _tTransform.gameObject.SetActive(false);
                    }
                    break;
                case "btn1_booster_info4":
                case "group4":
                    // Time games show group 4 and its info button in place of group 3; other games
                    // leave both groups as they are.
                    if (_tIsTimeGame)
                    {
                        _tTransform.gameObject.SetActive(true);
                    }
                    break;
            }
        }

        Dictionary<string, Sprite> _tSpriteDictionary = new Dictionary<string, Sprite>();
        Dictionary<string, int> _tNumberDictionary = new Dictionary<string, int>();
        Dictionary<string, COLLECT_TYPE> _tCollectTypeDictionary = new Dictionary<string, COLLECT_TYPE>();
        GameObject _tSelectedGroup = null;
        string _tGroupName = string.Empty;
        // Picks the one goal description to show. Each target overwrites _tGroupName, so without a
        // TIME target the last matched target wins. A TIME target ends the loop at once, so it
        // wins wherever it sits. Example: COLLECT_GEMS then SCORE_TARGET gives goal_description4,
        // while TIME then COLLECT_GEMS gives goal_description3. Target types outside these five
        // leave the name as it was.
        for (int i = 0; i < _tGamplayData.m_TargetDataList.Count; i++)
        {
            TARGET_DATA _tTargetData = _tGamplayData.m_TargetDataList[i];
            switch (_tTargetData.m_Type)
            {
                case TARGET_TYPE.TIME:
                    _tGroupName = "txt_085_goal_description3";
                    break;
                case TARGET_TYPE.BRING_DOWN_ITEM:
                    _tGroupName = "txt_083_goal_description1";
                    break;
                case TARGET_TYPE.COLLECT_GEMS:
                    _tGroupName = "txt_082_goal_description0";
                    break;
                case TARGET_TYPE.COLLECT_MAP_ITEMS:
                    _tGroupName = "txt_084_goal_description2";
                    break;
                case TARGET_TYPE.SCORE_TARGET:
                    _tGroupName = "txt_086_goal_description4";
                    break;
            }
            TARGET_DATA _tTargetData2 = _tGamplayData.m_TargetDataList[i];
            if (_tTargetData2.m_Type == TARGET_TYPE.TIME)
            {
                break;
            }
        }

        // With no matching target the name stays empty and no description is switched on.
        if (_tGroupName != string.Empty)
        {
            foreach (Transform _tTransform in m_Current_Dialog_GameObject.transform)
            {
                if (_tTransform.name == _tGroupName)
                {
                    _tTransform.gameObject.SetActive(true);
                    break;
                }
            }
        }

        // Collect items take priority: the bring-down list is read only when the collect list is
        // empty. The group name carries the item count, so two collect items select
        // "group_target2" and fill the keys gui_sprite_target0, gui_sprite_target1,
        // txt_078_target_number0 and txt_078_target_number1.
        int _tCount = _tGamplayData.m_CollectDataList.Count;
        string _tGroup = "group_target" + _tCount;
        if (_tCount > 0)
        {
            for (int i = 0; i < _tCount; i++)
            {
                string _tSpritePath = cConverter.Instance.f_ConvertCollectTypeToSpriteName(_tGamplayData.m_CollectDataList[i].m_CollectType);

                Sprite _tSprite = cResourceController.Instance.f_LoadSprite(_tSpritePath);
                // Keys are built to equal child names inside the target group, so the fill loop
                // below can look each child up by its own name. Each index gives a distinct key.
                _tSpriteDictionary.Add("gui_sprite_target" + i, _tSprite);
                _tCollectTypeDictionary.Add("gui_sprite_target" + i, _tGamplayData.m_CollectDataList[i].m_CollectType);
                _tNumberDictionary.Add("txt_078_target_number" + i, _tGamplayData.m_CollectDataList[i].m_TotalNumber);
            }
        }
        else
        {
            _tCount = _tGamplayData.m_BringDownItemList.Count;
            _tGroup = "group_target" + _tCount;
            if (_tCount > 0)
            {
                for (int i = 0; i < _tCount; i++)
                {
                    string _tSpritePath = cConverter.Instance.f_ConvertCollectTypeToSpriteName(_tGamplayData.m_BringDownItemList[i].m_CollectType);

                    Sprite _tSprite = cResourceController.Instance.f_LoadSprite(_tSpritePath);
                    _tSpriteDictionary.Add("gui_sprite_target" + i, _tSprite);
                    _tCollectTypeDictionary.Add("gui_sprite_target" + i, _tGamplayData.m_BringDownItemList[i].m_CollectType);
                    _tNumberDictionary.Add("txt_078_target_number" + i, _tGamplayData.m_BringDownItemList[i].m_TotalNumber);
                }
            }
        }

        // When neither list has items, the level shows only a score goal in group_target5. The
        // goal is taken from the first SCORE_TARGET entry, or 0 if there is none.
        if (_tCount == 0)
        {
            int _tScore = 0;
            for (int i = 0; i < _tGamplayData.m_TargetDataList.Count; i++)
            {
                TARGET_DATA _tTargetData = _tGamplayData.m_TargetDataList[i];
                if (_tTargetData.m_Type == TARGET_TYPE.SCORE_TARGET)
                {
                    _tScore = _tGamplayData.m_TargetDataList[i].m_Number;
                    break;
                }
            }


            foreach (Transform _tTransform in m_Current_Dialog_GameObject.transform)
            {
                if (_tTransform.name == "group_target5")
                {
                    _tTransform.gameObject.SetActive(true);
                    foreach (Transform childTransform in _tTransform.transform)
                    {
                        if (childTransform.name == "txt_088_goal_score_number")
                        {
                            cTextController _tTextController = childTransform.GetComponent<cTextController>();
                            _tTextController.f_SetValue(_tScore.ToString());
                            break;
                        }
                    }
                    break;
                }
            }
        }
        else if (_tCount > 0)
        {
            foreach (Transform _tTransform in m_Current_Dialog_GameObject.transform)
            {
                if (_tTransform.name == _tGroup)
                {
                    _tSelectedGroup = _tTransform.gameObject;
                    _tTransform.gameObject.SetActive(true);
                    break;
                }
            }

            // Each child of the chosen group gets a sprite if its name is a sprite key, otherwise
            // a number if its name is a number key; all other children are untouched.
            foreach (Transform _tTransform in _tSelectedGroup.transform)
            {
                if (_tSpriteDictionary.ContainsKey(_tTransform.name))
                {
                    SpriteRenderer _tSpriteRenderer = _tTransform.gameObject.GetComponent<SpriteRenderer>();
                    _tSpriteRenderer.sprite = _tSpriteDictionary[_tTransform.name];
                }
                else if (_tNumberDictionary.ContainsKey(_tTransform.name))
                {
                    cTextController _tTextController = _tTransform.GetComponent<cTextController>();
                    _tTextController.f_SetValue(_tNumberDictionary[_tTransform.name].ToString());
                }
            }
        }
    }


    /// <summary>
    /// Builds the level-complete dialog for the level being played: the star of the last game, the
    /// score, mode-specific labels, and one reward panel with its energy, gold, rune and skill book
    /// values.
    /// </summary>
    private void f_ReplaceInfo_Complete()
    {
        GAMEPLAY_DATA _tGamplayData = cDataManager.Instance.m_GameplayDataManager.f_GetData_PlayingLevel();
        STAR_TYPE _tStarType = cDataManager.Instance.m_StarManager.f_GetStarLastGame();

        List<string> _tShowList = new List<string>();

        bool _tIsOld = cDataManager.Instance.m_StarManager.f_IsOld();
        // These defaults apply when the star result has no reward list or the list is empty: panel
        // 5, the replay gold from global settings, 1 energy, 1 rune and book 0.
        string _tPanelName = "gui_reward_panel5";
        int _tGoldNumber = cGlobalSettings.Instance.m_ReplayGold;
        int _tEnergyNumber = 1;
        int _tRuneNumber = 1;
        int _tBookNumber = 0;

		List<REWARD_DATA> _tRewardList = new List<REWARD_DATA>() ;
        // Only STAR_1 to STAR_3 select a reward list and a star object; any other result keeps the
        // empty list and shows no star. Unlike the start dialog, only the single star object named
        // after the result is switched on.
        switch (_tStarType)
        {
            case STAR_TYPE.STAR_1:
                _tRewardList = _tGamplayData.m_Reward1List;
                _tShowList.Add("gui_yellow_star1");
                break;
            case STAR_TYPE.STAR_2:
                _tRewardList = _tGamplayData.m_Reward2List;
                _tShowList.Add("gui_yellow_star2");
                break;
            case STAR_TYPE.STAR_3:
                _tRewardList = _tGamplayData.m_Reward3List;
                _tShowList.Add("gui_yellow_star3");
                break;
        }

		if (_tRewardList.Count != 0)
		{
			// One to three rewards pick panels 1 to 3; four or more keep panel 5, but their values
			// are still taken below.
			switch (_tRewardList.Count) {

			case 1:
					_tPanelName = "gui_reward_panel1";
					break;
			case 2:
					_tPanelName = "gui_reward_panel2";
					break;
			case 3:
					_tPanelName = "gui_reward_panel3";
					break;
			}

			for (int i = 0; i < _tRewardList.Count; i++)
			{

				// Each reward overwrites the default for its type, so if a type appears twice the
				// later entry wins. Types not listed here are ignored.
				switch(_tRewardList[i].m_RewardType)
				{
					case REWARD_TYPE.ENERGY:
                        _tEnergyNumber = _tRewardList[i].m_Total;
						break;
					case REWARD_TYPE.GOLD:
                        _tGoldNumber = _tRewardList[i].m_Total;
						break;
					case REWARD_TYPE.RUNE:
                        _tRuneNumber = _tRewardList[i].m_Total;
						break;
					case REWARD_TYPE.BOOK:
						_tBookNumber = _tRewardList[i].m_Total;
						break;
				}
			}	
		}


        // When the star manager reports f_IsOld, every value from the reward list is dropped:
        // panel 5 shows only the replay gold, with zero energy, rune and book. If
        // f_GetLastUnlockedSkill returns 0 or more, panel 6 is used and that skill id becomes the
        // book value.
        if (_tIsOld)
        {
            _tPanelName = "gui_reward_panel5";
            _tGoldNumber = cGlobalSettings.Instance.m_ReplayGold;
            _tEnergyNumber = 0;
            _tRuneNumber = 0;
            _tBookNumber = 0;

            if (cDataManager.Instance.m_UserSkillDataManager.f_GetLastUnlockedSkill() >= 0)
            {
                _tBookNumber = cDataManager.Instance.m_UserSkillDataManager.f_GetLastUnlockedSkill();
                _tPanelName = "gui_reward_panel6";
            }
        }

        GameObject _tShowPanel = null;
        foreach (Transform _tTransform in m_Current_Dialog_GameObject.transform)
        {
            if (_tTransform.name == _tPanelName)
            {
                _tShowPanel = _tTransform.gameObject;
                _tShowPanel.SetActive(true);
                // The chosen panel is filled after this loop, so its own entry skips the name
                // switch.
                continue;
            }

            switch (_tTransform.name)
            {
                case "txt_105_scores_number":
                    cTextController _tTextController = _tTransform.GetComponent<cTextController>();
                    // The score label shows cDataManager.Instance._scoreNumber as stored.
                    _tTextController.f_SetValue("" + cDataManager.Instance._scoreNumber);
                break;
                case "gui_yellow_star1":
                case "gui_yellow_star2":
                case "gui_yellow_star3":
                    if (_tShowList.Contains(_tTransform.name))
                    {
                        _tTransform.gameObject.SetActive(true);
                    }
                break;
                case "txt_104_level":
                    if (cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.ELEMENT)
                    {
                        cTextController _tTextController2 = _tTransform.GetComponent<cTextController>();
                        // The playing level is shown one-based, as in the start dialog.
                        _tTextController2.f_SetValue("" + (cDataManager.Instance.m_GameplayDataManager.f_GetPlayingLevel() + 1));
                    }
                    else 
                    {
                        _tTransform.gameObject.SetActive(false);
                    }
                break;
                case "txt_350_boss":
                    if (cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.ELEMENT)
                    {
                        _tTransform.gameObject.SetActive(true);
                    }
                break;
                case "btn1_share":
                    // The share button is hidden whenever the Facebook SDK reports no logged-in
                    // user.
                    if (!FB.IsLoggedIn)
                    {
                        _tTransform.gameObject.SetActive(false);
                    }
                break;
                // In ELEMENT mode the normal_level part is hidden and the boss_event part shown;
                // other modes leave both as they are.
                case "normal_level":
                    if (cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.ELEMENT)
                    {
                        _tTransform.gameObject.SetActive(false);
                    }
                break;
                case "boss_event":
                    if (cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.ELEMENT)
                    {
                        _tTransform.gameObject.SetActive(true);
                    }
                break;
            }


        }

        // If no child has the chosen panel name, no reward values are written.
        if (_tShowPanel != null)
        {
            foreach (Transform _tTransform in _tShowPanel.transform)
            {
                if (_tTransform.name == "txt_100_number_energy")
                {
                    cTextController _tTextController = _tTransform.GetComponent<cTextController>();
                    _tTextController.f_SetValue(_tEnergyNumber.ToString());
                }
                else if (_tTransform.name == "txt_101_number_coin")
                {
                    cTextController _tTextController = _tTransform.GetComponent<cTextController>();
                    _tTextController.f_SetValue(_tGoldNumber.ToString());
                }
                else if (_tTransform.name == "txt_102_number_rune")
                {
                    cTextController _tTextController = _tTransform.GetComponent<cTextController>();
                    _tTextController.f_SetValue(_tRuneNumber.ToString());
                }
                else if (_tTransform.name == "txt_103_number_book")
                {
                    cTextController _tTextController = _tTransform.GetComponent<cTextController>();
                    // The book label always shows "1". _tBookNumber is used only below, passed to
                    // the sprite converter as a skill id with level 0 for gui_skill_normal.
                    _tTextController.f_SetValue("1");
                }
                else if (_tTransform.name == "gui_skill_normal")
                {
                    SpriteRenderer _tSpriteRenderer = _tTransform.GetComponent<SpriteRenderer>();
                    _tSpriteRenderer.sprite = cResourceController.Instance.f_LoadSprite(cConverter.Instance.f_ConvertSkillToSpriteName(_tBookNumber, 0));
                }
            }
        }
    }

    /// <summary>
    /// Builds the battle-complete dialog: one star object for the last game's result, the score,
    /// and one of three win panels chosen by the battle gold type.
    /// </summary>
    private void f_ReplaceInfo_BattleComplete()
    {
        STAR_TYPE _tStarType = cDataManager.Instance.m_StarManager.f_GetStarLastGame();

        List<string> _tShowList = new List<string>();
        switch (_tStarType)
        {
            case STAR_TYPE.STAR_1:
                _tShowList.Add("gui_yellow_star1");
                break;
            case STAR_TYPE.STAR_2:
                _tShowList.Add("gui_yellow_star2");
                break;
            case STAR_TYPE.STAR_3:
                _tShowList.Add("gui_yellow_star3");
                break;
        }

        BATTLE_GOLD_TYPE _tBattleGoldType = cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetBattleGoldType();
        // FRIEND_AND_MM1, MM2 and MM3 map to win panels 1 to 3; any other gold type keeps
        // dialog_win1.
        string _tSelectedPanel = "dialog_win1";
        switch (_tBattleGoldType)
        {
            case BATTLE_GOLD_TYPE.FRIEND_AND_MM1:
                _tSelectedPanel = "dialog_win1";
                break;
            case BATTLE_GOLD_TYPE.MM2:
                _tSelectedPanel = "dialog_win2";
                break;
            case BATTLE_GOLD_TYPE.MM3:
                _tSelectedPanel = "dialog_win3";
                break;
        }

        foreach (Transform _tTransform in m_Current_Dialog_GameObject.transform)
        {
            switch (_tTransform.name)
            {
                case "txt_031_scores_number":
                    cTextController _tTextController = _tTransform.gameObject.GetComponent<cTextController>();
                    _tTextController.f_SetValue("" + cDataManager.Instance._scoreNumber);
                    break;
               
                case "gui_yellow_star1":
                case "gui_yellow_star2":
                case "gui_yellow_star3":
                    if (_tShowList.Contains(_tTransform.name))
                    {
                        _tTransform.gameObject.SetActive(true);
                    }
                    break;

                case "dialog_win1":
                case "dialog_win2":
                case "dialog_win3":
                    // Unlike the other children, the three win panels are all set explicitly: the
                    // selected one is switched on and the other two are switched off.
                    if (_tTransform.name == _tSelectedPanel)
                    {
                        _tTransform.gameObject.SetActive(true);
                    }
                    else 
                    {
                        _tTransform.gameObject.SetActive(false);
                    }
                    break;
            }
        }
    }
}
