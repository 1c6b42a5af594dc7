/*
 * Fills in the contents of several dialogs: a failed-level summary, the skill book, a level's
 * goals and rewards, a newly unlocked skill, and a boss event. Each method walks the direct
 * children of m_Current_Dialog_GameObject and matches them by name. It then sets sprites, text
 * values and active state from the singletons cDataManager, cResourceController and cConverter.
 * m_Current_Dialog_GameObject must already point at the instantiated dialog before any of these
 * methods is called. The skill book fills the scroll and skill-slot fields of this class, and the
 * boss event stores its countdown state in fields.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class cDialogController : MonoBehaviour {
	/// <summary>
	/// Builds three dictionaries, for sprite, "collected/total" text and target-met flag, keyed
	/// "gui_failed_target1".."gui_failed_targetN". It uses the current collect targets, or the
	/// bring-down targets when there are none. It then fills the child named "N_target_fail".
	/// </summary>
	void f_ReplaceInfo_Failed(){
		List<COLLECT_DATA> collectDataList = cDataManager.Instance.m_GameplayDataManager.f_GetCurrentCollectDataList();
		Dictionary<string , Sprite> spriteList = new Dictionary<string, Sprite>();
		Dictionary<string , string> textList = new Dictionary<string, string>();
		Dictionary<string , bool> boolList = new Dictionary<string, bool>();
		int count = collectDataList.Count;
		string target = string.Empty;
		
		if(count > 0){ 
			// The loop runs from 1 so the keys match the 1-based child names, while the lists are
			// read at i-1.
			for(int i=1;i<=count;i++){
				string spriteName = cConverter.Instance.f_ConvertCollectTypeToSpriteName(collectDataList[i-1].m_CollectType);
				Sprite sprite = cResourceController.Instance.f_LoadSprite(spriteName);
				spriteList.Add("gui_failed_target"+i , sprite);
				
				// A met target is clamped for display: 7 collected of 5 shows "5/5" and its flag
				// is set to true.
				if(collectDataList[i-1].m_CollectedNumber >= collectDataList[i-1].m_TotalNumber){
					boolList.Add("gui_failed_target"+i , true);
					textList.Add("gui_failed_target"+i , collectDataList[i-1].m_TotalNumber.ToString()+"/"+collectDataList[i-1].m_TotalNumber.ToString());
				}else{
					boolList.Add("gui_failed_target"+i , false);
					textList.Add("gui_failed_target"+i , collectDataList[i-1].m_CollectedNumber.ToString()+"/"+collectDataList[i-1].m_TotalNumber.ToString());
				}
			}
			// With two collect targets this gives "2_target_fail". When both lists are empty,
			// target stays empty, so no group is activated and the method returns after the header
			// texts.
			target = collectDataList.Count.ToString() + "_target_fail";
		}else{//check bring down item
			List<BRING_DOWN_ITEM_DATA> bringDownDataList = cDataManager.Instance.m_GameplayDataManager.f_GetCurrentBringDownItemDataList();
			count = bringDownDataList.Count;
			if(count > 0){
				for(int i=1;i<=count;i++){
					string spriteName = cConverter.Instance.f_ConvertCollectTypeToSpriteName(bringDownDataList[i-1].m_CollectType);
					Sprite sprite = cResourceController.Instance.f_LoadSprite(spriteName);
					spriteList.Add("gui_failed_target"+i , sprite);
					
					// Unlike the collect branch, the collected number is shown as it is, so 7 of 5
					// displays "7/5".
					if(bringDownDataList[i-1].m_CollectedNumber >= bringDownDataList[i-1].m_TotalNumber){
						boolList.Add("gui_failed_target"+i , true);	
						textList.Add("gui_failed_target"+i , bringDownDataList[i-1].m_CollectedNumber.ToString() + "/" + bringDownDataList[i-1].m_TotalNumber.ToString());
					
					}else{
						boolList.Add("gui_failed_target"+i , false);						
						textList.Add("gui_failed_target"+i , bringDownDataList[i-1].m_CollectedNumber.ToString()+"/"+bringDownDataList[i-1].m_TotalNumber.ToString());
					}
				}
				
				target = count.ToString() + "_target_fail";
			}
		}
		
		//find the game object have the name = target
		GameObject child = null;
		// A single pass activates the target group and fills the score, level, boss label and
		// replay button siblings.
		foreach(Transform t in m_Current_Dialog_GameObject.transform){
			if(t.name == target){
				child = t.gameObject;
				child.SetActive(true);
			}else if(t.name == "txt_031_scores_number"){
				cTextController textControl = t.GetComponent<cTextController>();
				textControl.f_SetText(cDataManager.Instance._scoreNumber.ToString());
			}else if(t.name == "txt_104_level"){
				if(cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.NORMAL){
					cTextController textControl = t.GetComponent<cTextController>();
					// The stored level is 0-based, so playing level 0 is shown as "1"; outside
					// NORMAL mode the level label is hidden.
					textControl.f_SetValue((cDataManager.Instance.m_GameplayDataManager.f_GetPlayingLevel()+1).ToString() );
				}else{
					t.gameObject.SetActive(false);
				}
			}else if(t.name == "txt_105_scores_number"){
				cTextController textControl = t.GetComponent<cTextController>();
				textControl.f_SetValue(cDataManager.Instance._scoreNumber.ToString());
			}else if(t.name == "txt_350_boss"){
				// The boss label is only switched on in ELEMENT mode; in other modes it keeps its
				// prefab state.
				if(cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.ELEMENT){
					t.gameObject.SetActive(true);
				}
			}else if(t.name == "btn1_replay"){
				if(cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.ELEMENT){
					t.gameObject.SetActive(false);
				}
			}
		}
		
		// Without a matching "N_target_fail" group there are no slots to fill.
		if(child == null)
			return;
		
		// Each child1 is a slot named gui_failed_targetN, and its children gem and txt_109_number
		// are filled from the dictionaries. A slot with no dictionary entry makes the lookup throw
		// KeyNotFoundException.
		foreach(Transform child1 in child.transform){
			foreach(Transform child2 in child1.transform){
				if(child2.name == "gem"){
					SpriteRenderer spriteRenderer = child2.GetComponent<SpriteRenderer>();
					spriteRenderer.sprite = spriteList[child1.name];
				}else if(child2.name == "txt_109_number"){
					cTextController textMeshNumaricImageControl = child2.GetComponent<cTextController>();
					textMeshNumaricImageControl.f_SetValue(textList[child1.name]);
					// Met targets are tinted RGB (183,144,91), while unmet ones keep the prefab
					// color.
					if(boolList[child1.name])
						textMeshNumaricImageControl.f_SetColor(new Color(183f/255f,144f/255f,91f/255f,1f));
				}
			}
		}
	}

	/// <summary>
	/// Sets up the skill book: the three equipped slots, the scroll of skill panels, the gold
	/// total, and the description of skill 0.
	/// </summary>
	void f_ReplaceInfo_Skillbook(){
		int[] skillIDArrayEquipped = cDataManager.Instance.m_UserSkillDataManager.f_GetSelectedSkill();
		
		GameObject skill_desc_parent = null;
		bool isSelect = false;
		// Copies exactly three equipped IDs, so both arrays need at least three entries.
		for(int i=0;i<3;i++){
			m_SkillBook_Skill_ID_Array[i] = skillIDArrayEquipped[i];
			// A slot holding 0 means skill 0 is equipped. This isSelect flag later decides whether
			// the remove or the select button is shown for skill 0's description.
			if(skillIDArrayEquipped[i] == 0){
				isSelect = true;
				m_SkillIDSelected = 0; //set to 0, not to -1
			}
		}
		
		foreach(Transform t in m_Current_Dialog_GameObject.transform){
			switch(t.name){
			// The scroll object must be found here because the panel loop below enumerates
			// m_Scroll_GameObject. Its offset starts at zero and its prefab position is kept as
			// the origin.
			case "scroll":
				m_Maximum_Scroll = m_Maximum_Skillbook_X;
				m_Scroll_GameObject = t.gameObject;
				m_ScrollGameObject_Position = new Vector3(0f,0f,0f);
				m_ScrollGameObject_Position_Original = m_Scroll_GameObject.transform.localPosition;
				break;
			case "btn6_skill_book0": case "btn6_skill_book1": case "btn6_skill_book2":
				// Substring(15) drops the 15-character prefix "btn6_skill_book", so
				// "btn6_skill_book2" gives slot 2.
				int skillIndex = int.Parse(t.name.Substring(15));
				m_SkillBook_Skill_GameObject[skillIndex] = t.gameObject;
				
				int skillID = m_SkillBook_Skill_ID_Array[skillIndex];
				// -1 marks an empty slot, which keeps the prefab sprite; otherwise the icon is
				// chosen by skill ID and current level.
				if(skillID != -1){
					SpriteRenderer sr = t.gameObject.GetComponent<SpriteRenderer>();
					int skillLevel = cDataManager.Instance.m_UserSkillDataManager.f_GetLevelSkillID(skillID);
					sr.sprite = cResourceController.Instance.f_LoadSprite(cConverter.Instance.f_ConvertSkillToSpriteName(skillID , skillLevel));
				}
				
				break;
			case "txt_196_gold_total":
				cTextController textControl = t.gameObject.GetComponent<cTextController>();
				textControl.f_SetText(cDataManager.Instance._totalCoins.ToString());
				break;
			case "skill_description":
				skill_desc_parent = t.gameObject;
				break;
			}
		}
		
		foreach(Transform child in m_Scroll_GameObject.transform){
			// Every scroll child must be named with a 15-character prefix and a number, such as
			// "gui_skill_panel0" giving 0, or int.Parse throws.
			int skillIndex = int.Parse(child.name.Substring(15));
			// Despite its name, this holds the skill's level, with -1 meaning locked. Only the
			// matching btn5_lvl_ button stays active: level 1 keeps btn5_lvl_1, and -1 keeps
			// btn5_lvl_0.
			int skillID = cDataManager.Instance.m_UserSkillDataManager.f_GetLevelSkillID(skillIndex);
			string skill_lv_name = "btn5_lvl_" + skillID.ToString(); 
			
			foreach(Transform child1 in child.gameObject.transform){
				switch(child1.name){
				case "btn5_lvl_0": case "btn5_lvl_1" : case "btn5_lvl_2":
					if((skillID == -1 && child1.name != "btn5_lvl_0") ||
						(skillID >=0 && child1.name != skill_lv_name)){
						child1.gameObject.SetActive(false);
					}
					
					// Only panel 0 is highlighted and remembered as the last selected button,
					// matching the description of skill 0 shown below.
					if(child.name == "gui_skill_panel0"){
						if(child1.name == skill_lv_name || 
							(skillID == -1 && child1.name == "btn5_lvl_0")){
							cButtonController buttonControl = child1.GetComponent<cButtonController>();
							buttonControl.f_SetButtonUserState(BUTTON_USER_STATE.HIGHLIGHT);
							
							m_LastSkillSelectGameObject = child1.gameObject;
						}
					}
					
					break;
				case "gui_lock":
					// The lock overlay is only turned on for locked skills and is never turned off
					// here.
					if(skillID == -1){
						child1.gameObject.SetActive(true);
					}
					break;
				case "gui_selected":
					// The selected marker shows when this panel's index sits in any of the three
					// equipped slots.
					for(int i=0;i<3;i++){
						if(m_SkillBook_Skill_ID_Array[i] == skillIndex){
							child1.gameObject.SetActive(true);
							break;
						}
					}
					break;
				}
			}//end foreach level_skill transform
		}
		
		// The description pane always starts on skill 0, and its level drives every case below.
		int skillIDToShowInSkillBook = 0;
		int skillLevelIDToShowInSkillBook = cDataManager.Instance.m_UserSkillDataManager.f_GetLevelSkillID(skillIDToShowInSkillBook);
		// skill_desc_parent is only set when a "skill_description" child exists, so the dialog
		// must contain one.
		foreach(Transform child in skill_desc_parent.transform){
			if(child.name == "gui_skill_description0"){
				foreach(Transform child1 in child.gameObject.transform){
					switch(child1.name){
					case "btn1_remove":
						if(isSelect){
							child1.gameObject.SetActive(true);
						}
						break;
					case "btn1_select":
						if(!isSelect && skillLevelIDToShowInSkillBook >= 0){
							child1.gameObject.SetActive(true);
						}
						break;
					case "gui_lock0": case "gui_lock1": case "gui_lock2":
						// Substring(8) drops "gui_lock", and locks up to the current level are
						// hidden: level 1 hides gui_lock0 and gui_lock1 but keeps gui_lock2.
						int index = int.Parse(child1.name.Substring(8));
						if(index <= skillLevelIDToShowInSkillBook && skillLevelIDToShowInSkillBook >= 0){
							child1.gameObject.SetActive(false);
						}
						break;
					case "btn1_upgrade_enable": case "gui_rune": case "txt_202_rune_upgrade":
						// Upgrade elements are hidden for a locked skill and at level 2, the
						// highest level button. Otherwise the upgrade cost is shown, and the
						// upgrade button is hidden unless skill 0 is equipped.
						if(skillLevelIDToShowInSkillBook < 0 || skillLevelIDToShowInSkillBook == 2){
							child1.gameObject.SetActive(false);
						}else{
							int upgradeCost = cDataManager.Instance.m_UserSkillDataManager.f_GetUpgradeCoins(skillIDToShowInSkillBook);
							if(child1.name == "txt_202_rune_upgrade"){
								cTextController upgradeCostTextControl = child1.gameObject.GetComponent<cTextController>();
								upgradeCostTextControl.f_SetValue(upgradeCost.ToString());
							}else if(child1.name == "btn1_upgrade_enable"){
								if(!isSelect){
									child1.gameObject.SetActive(false);
								}
							}
						}
						
						break;
					
					case "description_skill_lv0": case "description_skill_lv1": case "description_skill_lv2":
						// Only the description panel for the current level stays active. A locked
						// skill falls back to lv0 and the _Force getters, which read its level-0
						// values.
						string description_obj_name = "description_skill_lv" + skillLevelIDToShowInSkillBook.ToString();
						if(skillLevelIDToShowInSkillBook < 0)// not active
							description_obj_name = "description_skill_lv0";
						if(child1.name == description_obj_name){
							child1.gameObject.SetActive(true);
							foreach(Transform child2 in child1.gameObject.transform){
								if(child2.name == "txt_description"){
									cTextController description_content;
									
									description_content = child2.gameObject.GetComponent<cTextController>();
									if(skillLevelIDToShowInSkillBook < 0){
										description_content.f_SetValue(cDataManager.Instance.m_UserSkillDataManager.f_GetAdditionalValue_Force(skillIDToShowInSkillBook , 0).ToString());
									}else{
										description_content.f_SetValue(cDataManager.Instance.m_UserSkillDataManager.f_GetAdditionalValue(skillIDToShowInSkillBook).ToString());
									}
								}else if(child2.name == "txt_206_cost_mp"){
									cTextController cost_MP;
									
									cost_MP = child2.gameObject.GetComponent<cTextController>();
									if(skillLevelIDToShowInSkillBook < 0){
										cost_MP.f_SetValue(cDataManager.Instance.m_UserSkillDataManager.f_GetMana_Force(skillIDToShowInSkillBook , 0).ToString());
									}else{
										cost_MP.f_SetValue(cDataManager.Instance.m_UserSkillDataManager.f_GetMana(skillIDToShowInSkillBook).ToString());
									}
								}else if(child2.name == "txt_158_cool_down"){
									cTextController coolDown;
									
									coolDown = child2.gameObject.GetComponent<cTextController>();
									if(skillLevelIDToShowInSkillBook < 0){
										coolDown.f_SetValue(cDataManager.Instance.m_UserSkillDataManager.f_GetCoolDown_Force(skillIDToShowInSkillBook, 0).ToString());
									}else{
										coolDown.f_SetValue(cDataManager.Instance.m_UserSkillDataManager.f_GetCoolDown(skillIDToShowInSkillBook).ToString());
									}
								}
							}//end foreach skill-info transform
						}else{
							child1.gameObject.SetActive(false);
						}
						break;
					}
				}//end foreach skill-description transform
				
				// Only the first gui_skill_description0 is processed.
				break; //break child in skill_description.transform
			}//end if
		}//end foreach skill_description transform
		
		// During the T03 tutorial, this scrolls by a hundred times the negative maximum offset.
		if(cTutorialController.Instance.f_IsCurrentTutorial(TUTORIAL_TYPE.T03_SELECT_HELPER)){
			f_ScrollGameObject(-m_Maximum_Skillbook_X*100, true);
		}
	}

	/// <summary>
	/// Shows one goal description, the collect or bring-down target icons and counts (or the score
	/// goal), the recommended and reward skills, and the three-star rewards for the playing level.
	/// </summary>
	private void f_ReplaceInfo_GoalTarget(){
		GAMEPLAY_DATA data = cDataManager.Instance.m_GameplayDataManager.f_GetData_PlayingLevel();
		Dictionary<string , Sprite> spriteList = new Dictionary<string, Sprite>();
		Dictionary<string , int> textList = new Dictionary<string, int>();
		Dictionary<string , COLLECT_TYPE> collecTypeList = new Dictionary<string, COLLECT_TYPE>();
		
		//tim target va hien thi target
		string target = string.Empty;
		GameObject child = null;
		GameObject reward3Parent = null;
		// Each target overwrites the choice, so the last type wins, except that TIME stops the
		// loop. For example, [COLLECT_GEMS, TIME, SCORE_TARGET] selects txt_085_goal_description3.
		for(int i=0;i<data.m_TargetDataList.Count;i++){
			TARGET_DATA targetData = data.m_TargetDataList[i];
			switch(targetData.m_Type){
				case TARGET_TYPE.TIME:
				target = "txt_085_goal_description3";
				break;
				case TARGET_TYPE.BRING_DOWN_ITEM:
				target = "txt_083_goal_description1";
				break;
				case TARGET_TYPE.COLLECT_GEMS:
				target = "txt_082_goal_description0";
				break;
				case TARGET_TYPE.COLLECT_MAP_ITEMS:
				target = "txt_084_goal_description2";
				break;
				case TARGET_TYPE.SCORE_TARGET:
				target = "txt_086_goal_description4";
				break;
			}
			
			if(data.m_TargetDataList[i].m_Type == TARGET_TYPE.TIME)
				break;
		}
		
		// gui_reward_panel3 is only looked up when a target type was matched, so the reward panel
		// stays unfilled otherwise.
		if(target != string.Empty){
			foreach(Transform t in m_Current_Dialog_GameObject.transform){
				if(t.name == target){
					t.gameObject.SetActive(true);
				}else if(t.name == "gui_reward_panel3"){
					reward3Parent = t.gameObject;
				}
			}
		}
		
		//hien thi target tren data
		int count = data.m_CollectDataList.Count;
		// Keys here are 0-based, gui_sprite_target0 and txt_078_target_number0, inside a group
		// named after the count, such as group_target3.
		string targetName = "group_target" + count;
		if(count > 0){
			for(int i=0;i<count;i++){
				string spriteName = cConverter.Instance.f_ConvertCollectTypeToSpriteName(data.m_CollectDataList[i].m_CollectType);
				
				Sprite sprite = cResourceController.Instance.f_LoadSprite(spriteName);
				collecTypeList.Add("gui_sprite_target" + i , data.m_CollectDataList[i].m_CollectType);
				spriteList.Add("gui_sprite_target" + i , sprite);
				textList.Add("txt_078_target_number" + i , data.m_CollectDataList[i].m_TotalNumber);
			}
		}else{//check for bring-down-item
			count = data.m_BringDownItemList.Count;
			targetName = "group_target" + count;
			if(count > 0){
				for(int i=0;i<count;i++){
					string spriteName = cConverter.Instance.f_ConvertCollectTypeToSpriteName(data.m_BringDownItemList[i].m_CollectType);
					
					Sprite sprite = cResourceController.Instance.f_LoadSprite(spriteName);
					spriteList.Add("gui_sprite_target" + i , sprite);
					collecTypeList.Add("gui_sprite_target" + i , data.m_BringDownItemList[i].m_CollectType);
					textList.Add("txt_078_target_number" + i , data.m_BringDownItemList[i].m_TotalNumber);
				}
			}
		}
		
		// With no collect or bring-down targets, group_target5 shows the score goal. The score
		// stays 0 when no SCORE_TARGET entry exists.
		if(count == 0){
			//score-target-----------
			int targetScore = 0;
			for(int i=0;i<data.m_TargetDataList.Count;i++){
				if(data.m_TargetDataList[i].m_Type == TARGET_TYPE.SCORE_TARGET){
					targetScore = data.m_TargetDataList[i].m_Number;
					break;
				}
			}
			
			foreach(Transform t in m_Current_Dialog_GameObject.transform){
				if(t.name == "group_target5"){
					t.gameObject.SetActive(true);
					foreach(Transform t1 in t){
						if(t1.name == "txt_088_goal_score_number"){
							cTextController textControl = t1.GetComponent<cTextController>();
							textControl.f_SetValue(targetScore.ToString());
							break;
						}
					}
					break;
				}
			}
		}else if(count > 0){
		
			foreach(Transform t in m_Current_Dialog_GameObject.transform){
				if(t.name == targetName){
					child = t.gameObject;
					t.gameObject.SetActive(true);
					break;
				}
			}
			
			// This assumes the dialog has a group_targetN for the count; only children whose names
			// are dictionary keys are filled.
			foreach(Transform t in child.transform){
				if(spriteList.ContainsKey(t.name)){
					SpriteRenderer spriteRenderer = t.gameObject.GetComponent<SpriteRenderer>();
					spriteRenderer.sprite = spriteList[t.name];
				}else if(textList.ContainsKey(t.name)){
					cTextController textControl = t.GetComponent<cTextController>();
					textControl.f_SetValue(textList[t.name].ToString());
				}
			}
		}
		
		// When this check returns true, txt_skill_unlocked is shown and txt_skill_unlock is
		// hidden, and the other way round when it returns false.
		bool isLocked = cDataManager.Instance.m_UserSkillDataManager.f_CheckASkillIsUnlockedOrNot(data.m_SkillReward.m_SkillID);
		foreach(Transform t in m_Current_Dialog_GameObject.transform){
			if(t.name == "gui_skill_recomment"){
				SpriteRenderer spriteRenderer = t.gameObject.GetComponent<SpriteRenderer>();
				spriteRenderer.sprite = cResourceController.Instance.f_LoadSprite(cConverter.Instance.f_ConvertSkillToSpriteName(data.m_RecommendSkillID , 0));
			}else if(t.name == "gui_skill_unlock"){
				SpriteRenderer spriteRenderer = t.gameObject.GetComponent<SpriteRenderer>();
				spriteRenderer.sprite = cResourceController.Instance.f_LoadSprite(cConverter.Instance.f_ConvertSkillToSpriteName(data.m_SkillReward.m_SkillID , 0));
			}else if(t.name == "txt_skill_unlocked"){
				if(isLocked)
					t.gameObject.SetActive(true);
				else
					t.gameObject.SetActive(false);
			}else if(t.name == "txt_skill_unlock"){
				if(isLocked)
					t.gameObject.SetActive(false);
				else
					t.gameObject.SetActive(true);
			}
		}
		
		// The reward list is read by position (0 energy, 1 coins, 2 runes), so it needs at least
		// three entries.
		if(reward3Parent != null){
			List<REWARD_DATA> reward3List = data.m_Reward3List;
			foreach(Transform t in reward3Parent.transform){
				switch(t.name){
				case "txt_100_number_energy":
					cTextController textControl0 = t.GetComponent<cTextController>();
					textControl0.f_SetValue(reward3List[0].m_Total.ToString());
					break;
				case "txt_101_number_coin":
					cTextController textControl1 = t.GetComponent<cTextController>();
					textControl1.f_SetValue(reward3List[1].m_Total.ToString());
					break;
				case "txt_102_number_rune":
					cTextController textControl2 = t.GetComponent<cTextController>();
					textControl2.f_SetValue(reward3List[2].m_Total.ToString());
					break;
				}
			}
		}
	}
	/// <summary>
	/// Activates the panel "skill_&lt;id&gt;" for the last unlocked skill and fills its value, mana
	/// cost and cooldown.
	/// </summary>
	void f_ReplaceInfo_UnlockSkill(){
		int skillID = cDataManager.Instance.m_UserSkillDataManager.f_GetLastUnlockedSkill();
		// Right after tutorial T01 has finished and no tutorial is running, skill 9 is shown
		// instead of the stored last unlock.
		if(cTutorialController.Instance.f_GetCurrentTutorial() == TUTORIAL_TYPE.NONE && cTutorialController.Instance.f_GetLastTutorial() == TUTORIAL_TYPE.T01_CLICK_CHIP_1_BUTTON){
			skillID = 9;
		}
		
		string objName = "skill_" + skillID.ToString();
		 
		foreach(Transform t in m_Current_Dialog_GameObject.transform){
			if(t.name == objName){
				t.gameObject.SetActive(true);
				
				foreach(Transform t2 in t){
					switch(t2.name){
					case "txt_description":
						cTextController description = t2.gameObject.GetComponent<cTextController>();
						description.f_SetValue(cDataManager.Instance.m_UserSkillDataManager.f_GetAdditionalValue(skillID).ToString());
						break;
					case "txt_157_cost_mana":
						cTextController cost_mana = t2.gameObject.GetComponent<cTextController>();
						cost_mana.f_SetValue(cDataManager.Instance.m_UserSkillDataManager.f_GetMana(skillID).ToString());
						break;
					case "txt_158_cool_down":
						cTextController cooldown = t2.gameObject.GetComponent<cTextController>();
						cooldown.f_SetValue(cDataManager.Instance.m_UserSkillDataManager.f_GetCoolDown(skillID).ToString());
						break;
					}
				}
			}else if(t.name == "btn1_share"){
				// The share button is hidden unless FB.IsLoggedIn is true.
				if(!FB.IsLoggedIn){
					t.gameObject.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Shows the boss for elementID with a formatted countdown, its gold cost and the three-star
	/// rewards.
	/// </summary>
	void f_ReplaceInfo_BossEvent(int elementID , int remainTime){
		string objName = "boss"+elementID.ToString();
		GameObject reward3Parent = null;
		
		foreach(Transform t in m_Current_Dialog_GameObject.transform){
			if(t.name == "txt_036_boss_description2"){
				// The remaining seconds, the start time from Time.time and the text control are
				// kept in fields for the countdown.
				m_BossTimeRemain = remainTime;
				m_BossTimeStart = Time.time;
				m_BossTime_TextControl = t.GetComponent<cTextController>();
				
				// For example, 125 seconds gives 2 and 5, shown as "02 : 05". Minutes are not
				// capped, so 3700 shows "61 : 40".
				int minute = remainTime / 60;
				int second = remainTime - minute*60;
				
				string minuteString = string.Empty;
				if(minute < 10){
					minuteString = "0" + minute.ToString() + " : ";
				}else{
					minuteString = minute.ToString()+ " : ";
				}
				
				if(second < 10){
					minuteString = minuteString + "0" + second.ToString();
				}else{
					minuteString += second.ToString();
				}
				
				m_BossTime_TextControl.f_SetValue(minuteString);
			}else if(t.name == objName){
				t.gameObject.SetActive(true);
			}else if(t.name == "gui_reward_panel3"){
				reward3Parent = t.gameObject;
			}else if(t.name == "btn1_play_boss_event"){
				foreach(Transform child in t){
					if(child.name == "txt_value"){
						// The gold cost comes from elementID's data, while the rewards below come
						// from the playing level's data.
						GAMEPLAY_DATA data = cDataManager.Instance.m_GameplayDataManager.f_GetData(elementID);
						cTextController textControl = child.GetComponent<cTextController>();
						textControl.f_SetValue(data.m_GoldRequest.ToString());
					}
				}
			}
		}
		
		if(reward3Parent != null){
			GAMEPLAY_DATA data = cDataManager.Instance.m_GameplayDataManager.f_GetData_PlayingLevel();
			List<REWARD_DATA> reward3List = data.m_Reward3List;
			foreach(Transform t in reward3Parent.transform){
				switch(t.name){
				case "txt_100_number_energy":
					cTextController textControl0 = t.GetComponent<cTextController>();
					textControl0.f_SetValue(reward3List[0].m_Total.ToString());
					break;
				case "txt_101_number_coin":
					cTextController textControl1 = t.GetComponent<cTextController>();
					textControl1.f_SetValue(reward3List[1].m_Total.ToString());
					break;
				case "txt_102_number_rune":
					cTextController textControl2 = t.GetComponent<cTextController>();
					textControl2.f_SetValue(reward3List[2].m_Total.ToString());
					break;
				}
			}
		}
	}
}
