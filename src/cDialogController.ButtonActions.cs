/*
 * Handles the dialog's button actions: skill-book selection and upgrade, start-up booster purchase
 * toggles, helper and ask-friend check marks, message and friend requests, and an Android
 * installed-package check. Nearly every handler finds its widgets by walking
 * m_Current_Dialog_GameObject or m_Scroll_GameObject by child name, so renaming objects in the
 * scene silently disables these paths. The handlers share m_SkillBook_Skill_ID_Array,
 * m_SkillIDSelected, m_LastSkillSelectGameObject and m_HelperID/m_HelperGO, and mirror each change
 * into the cDataManager sub-managers. When the player lacks coins or energy, the current dialog
 * type is pushed to m_SubDialogTypeController before the dialog is closed and a buy dialog is
 * shown.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public partial class cDialogController : MonoBehaviour
{
	#region ---------- Communication with outsite ----------

	/// <summary>
	/// Handles a tap on a skill panel button. The skill id is the text after the first 15
	/// characters of the parent's name, so a parent named "gui_skill_panel7" gives 7. It reads the
	/// unlock state and level, then returns early if this skill is already selected and sits in one
	/// of the three book slots. Otherwise it swaps the highlighted button, may auto-add the skill
	/// to the book, and rebuilds the description panel for the skill.
	/// </summary>
	void f_ChangeSkill (string buttonName, GameObject gObject)
	{
		int skill_id = int.Parse(gObject.transform.parent.name.Substring(15));
		
		bool isUnlock = cDataManager.Instance.m_UserSkillDataManager.f_CheckASkillIsUnlockedOrNot(skill_id);
		
		int level = cDataManager.Instance.m_UserSkillDataManager.f_GetLevelSkillID(skill_id);
		
		//check skill list or not
		bool isInArray = false;	//this is valued to FALSE
		
		// Scans all three book slots. A value of -1 marks an empty slot and never equals a parsed
		// id.
		for(int i = 0; i < 3; i++)
		{
			if(m_SkillBook_Skill_ID_Array[i] == skill_id)
			{
				isInArray = true;
			}
		}
		
		//check has been selected or not
		if(m_SkillIDSelected == skill_id && isInArray)	
		{
			return;
		}
		
		// This must be stored before the description is built, because the text lookups below read
		// m_SkillIDSelected rather than the local skill_id.
		m_SkillIDSelected = skill_id;
		
		//Un-select
		if(gObject.transform.parent.name != m_LastSkillSelectGameObject.transform.parent.name)
		{
			// The old and new selections are compared by parent name, meaning by the panel.
			// f_UpgradeSkill stores a btn5_lvl_ child of the panel, so this comparison still works
			// after an upgrade. m_LastSkillSelectGameObject must already reference an object when
			// this runs.
			cButtonController lastBtn = m_LastSkillSelectGameObject.GetComponent<cButtonController>();
			lastBtn.f_SetButtonUserState(BUTTON_USER_STATE.NORMAL);
			
			m_LastSkillSelectGameObject = gObject;	//update new skill select
		}
		
		GameObject skillDesGO = null;
		string skillDesGOName = "gui_skill_description" + skill_id.ToString();
		
		// Finds the dialog's direct "skill_description" child. The loop further down walks it, so
		// the dialog is expected to contain it.
		foreach(Transform child in m_Current_Dialog_GameObject.transform)
		{
			if(child.name == "skill_description")
			{
				skillDesGO = child.gameObject;
				break;
			}
		}
		
		// isInArray was computed before this call. f_SelectOrRemoveSkill may refill
		// m_SkillBook_Skill_ID_Array and the selected marks on the panels, but the description
		// built below still follows the earlier check.
		if(!isInArray && isUnlock)	//automatically select an unlocked skill that is not in the skill book
		{
			f_SelectOrRemoveSkill(true, gObject);
		}
		
		// Exactly one child stays active, the one named "gui_skill_description" plus the id. Every
		// other skill's description is hidden.
		foreach(Transform child in skillDesGO.transform)
		{
			if(child.name == skillDesGOName)
			{
				child.gameObject.SetActive(true);
				
				foreach(Transform child2 in child.gameObject.transform)
				{
					switch(child2.name)
					{
					case "gui_lock0":
					case "gui_lock1":
					case "gui_lock2":
						// The text after "gui_lock" gives the tier, 0 to 2. A lock is hidden when
						// its tier is at most the level. For example, level 1 hides gui_lock0 and
						// gui_lock1 and leaves gui_lock2, while level -1 hides none. Locks are
						// only ever hidden here, never re-shown.
						int statusOfSkill = int.Parse(child2.name.Substring(8));
						
						if(statusOfSkill <= level && level >= 0)
						{
							child2.gameObject.SetActive(false);
						}
						
						break;
						
					case "btn1_upgrade_enable":
					case "gui_rune":
					case "txt_202_rune_upgrade":
						// When the skill is locked or at level 2, the upgrade button, rune and
						// price are hidden. Otherwise the price text shows f_GetUpgradeCoins and
						// the button is turned back on. gui_rune is left as it is in that branch.
						if(level < 0 || level == 2)	//skill not unlock or upgrade maxed
						{
							child2.gameObject.SetActive(false);	
						}
						else
						{
							int coins = cDataManager.Instance.m_UserSkillDataManager.f_GetUpgradeCoins(skill_id);
							
							if(child2.name == "txt_202_rune_upgrade")
							{
								cTextController upgradeTextController =  child2.gameObject.GetComponent<cTextController>();
								
								upgradeTextController.f_SetValue(coins.ToString());
							}
							else if(child2.name == "btn1_upgrade_enable")
							{
								child2.gameObject.SetActive(true);
							}
						}
						break;
						
					case "description_skill_lv0":
					case "description_skill_lv1":
					case "description_skill_lv2":
						// Picks which level description to show. For example, level 2 shows
						// "description_skill_lv2" and hides lv0 and lv1. A locked skill (-1) is
						// mapped to lv0 just below.
						string lvDesGOName = "description_skill_lv" + level.ToString();
						
						//if skill has been locked
						if(level < 0)
						{
							lvDesGOName = "description_skill_lv0";	//at level 0 (same as level -1)
						}
						
						//turn on / off the description of lv 0 / lv 1 / lv 2 on/off
						if(child2.name == lvDesGOName)
						{
							child2.gameObject.SetActive(true);
							
							foreach(Transform child3 in child2.transform)
							{
								switch(child3.name)
								{
								case "txt_description":			//how much is the additional value of this skill (bomb)
									cTextController textController =  child3.gameObject.GetComponent<cTextController>();
									
									if(level < 0)	//skill lock then display level 0 (force)
									{
										// The *_Force getters are called with level 0, so a locked
										// skill displays its base-level values instead of values
										// for level -1.
										textController.f_SetValue(cDataManager.Instance.m_UserSkillDataManager.f_GetAdditionalValue_Force(m_SkillIDSelected, 0).ToString());
									}
									else
									{
										textController.f_SetValue(cDataManager.Instance.m_UserSkillDataManager.f_GetAdditionalValue(m_SkillIDSelected).ToString());
									}
									break;
									
								case "txt_206_cost_mp":
									cTextController manaTextController =  child3.gameObject.GetComponent<cTextController>();
									
									if(level < 0)	//skill lock then display level 0 (force)
									{
										manaTextController.f_SetValue(cDataManager.Instance.m_UserSkillDataManager.f_GetMana_Force(m_SkillIDSelected, 0).ToString());
									}
									else
									{
										manaTextController.f_SetValue(cDataManager.Instance.m_UserSkillDataManager.f_GetMana(m_SkillIDSelected).ToString());
									}
									break;
									
								case "txt_158_cool_down":
									cTextController cdTextController =  child3.gameObject.GetComponent<cTextController>();
									
									if(level < 0)	//skill lock then display level 0 (force)
									{
										cdTextController.f_SetValue(cDataManager.Instance.m_UserSkillDataManager.f_GetCoolDown_Force(m_SkillIDSelected, 0).ToString());
									}
									else
									{
										cdTextController.f_SetValue(cDataManager.Instance.m_UserSkillDataManager.f_GetCoolDown(m_SkillIDSelected).ToString());
									}
									break;
								}
							}
						}
						else
						{
							child2.gameObject.SetActive(false);
						}
						break;
					}		
				}
			}
			else
			{
				child.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Empties one skill-book slot. The slot index is the text after the first 15 characters of
	/// buttonName, so "btn6_skill_book1" gives 1. An empty slot (-1) returns at once.
	/// </summary>
	void f_RemoveSkill (string buttonName, GameObject gObject)
	{
		int spot = int.Parse(buttonName.Substring(15));
		
		//if skill is -1 (in code not in data)
		if(m_SkillBook_Skill_ID_Array[spot] == -1)
		{
			return;
		}
		
		int skillRemoved = m_SkillBook_Skill_ID_Array[spot];
		
		// The panel is looked up by its own name under the "scroll" child. f_SelectOrRemoveSkill's
		// remove path therefore reads the id from this object's name rather than from its
		// parent's.
		string goName = "gui_skill_panel" + skillRemoved.ToString();
		
		//go down there
		foreach(Transform child in m_Current_Dialog_GameObject.transform)
		{
			if(child.name == "scroll")
			{
				foreach(Transform child2 in child)
				{
					if(child2.name == goName)
					{
						f_SelectOrRemoveSkill(false, child2.gameObject);
						break;
					}
				}
				
				break;
			}
		}

		// The slot is set to -1 even if no panel was found. When a panel was found, this
		// overwrites the value just reloaded from the data manager for this slot.
		m_SkillBook_Skill_ID_Array[spot] = -1;
	}

	/// <summary>
	/// Flips the "switch" integer on the Animator of the child named "group" plus groupID. A value
	/// of 0 or 2 becomes 1 and any other value becomes 2, so repeated taps go 0 → 1 → 2 → 1.
	/// </summary>
	void f_SwitchBoosterInfo (int groupID)
	{
		string groupName = "group" + groupID.ToString();
		
		foreach(Transform child in m_Current_Dialog_GameObject.transform)
		{
			if(child.name == groupName)
			{
				Animator anim = child.gameObject.GetComponent<Animator>();
				
				int intValue = anim.GetInteger("switch");
				
				if(intValue == 0 || intValue == 2)
				{
					anim.SetInteger("switch", 1);
				}
				else
				{
					anim.SetInteger("switch", 2);
				}
				
				break;
			}
		}
	}
	
	/// <summary>
	/// Marks a booster as bought in the UI only. It shows gui_check and hides txt_booster_price
	/// inside the first child whose name contains "btn1_buy_booster", under start_game_booster_a of
	/// the matching group. Types outside the four mapped cases return with nothing changed.
	/// </summary>
	void f_BuyStartUpBooster_TurnOnCheck (BOOSTER_TYPE boosterType)
	{
		string boosterGroupName = string.Empty;
		
		switch(boosterType)
		{
		case BOOSTER_TYPE.ADD_MORE_MANA:
			boosterGroupName = "group1";
			break;
			
		case BOOSTER_TYPE.SPECIAL_GEM:
			boosterGroupName = "group2";
			break;
			
		case BOOSTER_TYPE.ADD_MORE_MOVES:
			boosterGroupName = "group3";
			break;
			
		case BOOSTER_TYPE.ADD_MORE_TIME:
			boosterGroupName = "group4";
			break;
		}
		
		if(boosterGroupName == string.Empty)
		{
			return;
		}
		
		foreach(Transform topChild in m_Current_Dialog_GameObject.transform)
		{
			if(topChild.name == boosterGroupName)
			{
				foreach(Transform child in topChild.transform)
				{
					if(child.name == "start_game_booster_a")
					{
						foreach(Transform grandChild in child.transform)
						{
							if(grandChild.name.Contains("btn1_buy_booster"))
							{
								foreach(Transform boosterChild in grandChild.transform)
								{
									if(boosterChild.name == "gui_check")
									{
										boosterChild.gameObject.SetActive(true);
									}
									else if(boosterChild.name == "txt_booster_price")
									{
										boosterChild.gameObject.SetActive(false);
									}
								}
								
								break;
							}
						}
						
						break;
					}
				}
				
				break;
			}
		}
	}

	/// <summary>
	/// Toggles buying a start-up booster. The same group mapping and path as
	/// f_BuyStartUpBooster_TurnOnCheck locate the check mark and the price text. Whether gui_check
	/// is active decides between buying and un-buying.
	/// </summary>
	void f_BuyStartUpBooster(BOOSTER_TYPE boosterType)
	{
		string boosterGroupName = string.Empty;
		
		switch(boosterType)
		{
		case BOOSTER_TYPE.ADD_MORE_MANA:
			boosterGroupName = "group1";
			break;
			
		case BOOSTER_TYPE.SPECIAL_GEM:
			boosterGroupName = "group2";
			break;
			
		case BOOSTER_TYPE.ADD_MORE_MOVES:
			boosterGroupName = "group3";
			break;
			
		case BOOSTER_TYPE.ADD_MORE_TIME:
			boosterGroupName = "group4";
			break;
		}
		
		if(boosterGroupName == string.Empty)
		{
			return;
		}
		
		// This local shadows the component's own gameObject property for the rest of the method.
		GameObject gameObject = null;
		GameObject gameObjectPrice = null;
		
		foreach(Transform topChild in m_Current_Dialog_GameObject.transform)
		{
			if(topChild.name == boosterGroupName)
			{
				foreach(Transform child in topChild.transform)
				{
					if(child.name == "start_game_booster_a")
					{
						foreach(Transform grandChild in child.transform)
						{
							if(grandChild.name.Contains("btn1_buy_booster"))
							{
								foreach(Transform boosterChild in grandChild.transform)
								{
									if(boosterChild.name == "gui_check")
									{
										gameObject = boosterChild.gameObject;
									}
									else if(boosterChild.name == "txt_booster_price")
									{
										
										gameObjectPrice = boosterChild.gameObject;
									}
								}
								
								break;
							}
						}
						
						break;
					}
				}
				
				break;
			}
		}
		
		// activeInHierarchy is also false when any ancestor is inactive, and that case is treated
		// as not bought. Both objects must have been found on the path above.
		if(!gameObject.activeInHierarchy)
		{
			int goldToBuy = 0;
			
			if(m_DialogType == DIALOG_TYPE.START_BATTLE)
			{
				// A gold amount is passed only for the START_BATTLE dialog. Every other dialog
				// type buys with goldToBuy left at 0.
				goldToBuy = (int)cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetBattleGoldType();
			}
			
			// On failure the current dialog type is queued as a sub-dialog before the dialog is
			// deleted, so the flow can return to it after BUY_MORE_COIN.
			if(!cDataManager.Instance.m_BoosterDataManager.f_BuyStartUpBooster(boosterType, goldToBuy))	//out of money
			{
				//set sub dialog
				m_SubDialogTypeController.f_InsertSubDialogType(m_DialogType);
				
				f_DeleteCurrentDialog();
				
				f_ShowDialog(DIALOG_TYPE.BUY_MORE_COIN);
			}
			else
			{
				gameObject.SetActive(true);
				gameObjectPrice.SetActive(false);
			}
		}
		else
		{
			gameObject.SetActive(false);
			gameObjectPrice.SetActive(true);
			
			// The UI is reverted before the data manager is told to refund or cancel the booster.
			cDataManager.Instance.m_BoosterDataManager.f_UnBuyStartUpBooster(boosterType);
		}
	}
	
	/// <summary>
	/// Keeps at most one helper selected. The id is the text after the first 16 characters of the
	/// parent's name. Tapping the current helper clears the choice; tapping another helper moves
	/// the check mark and the data selection to it.
	/// </summary>
	void f_SelectHelper(GameObject go)
	{
		int id = int.Parse(go.transform.parent.name.Substring(16));	//0 1 2
		
		if(m_HelperID != id)
		{
			//turn of the select of these sign
			if(m_HelperGO != null)
			{
				// Only the stored check-mark object is hidden. m_HelperGO is null when nothing is
				// selected yet.
				m_HelperGO.SetActive(false);
			}
			
			//set new select id for asking friend
			foreach(Transform child in go.transform)
			{
				if(child.name.Contains("gui_check"))
				{
					m_HelperGO = child.gameObject;
					m_HelperGO.SetActive(true);
					
					m_HelperID = id;	//store the helper id
					
					//add to data array asking friend
					cDataManager.Instance.m_FriendDataManager.f_UnSelectHelper();
					// f_UnSelectHelper runs before f_SelectHelper so the data side holds only the
					// new helper, matching the single visible check.
					cDataManager.Instance.m_FriendDataManager.f_SelectHelper(id);
					
					break;
				}
			}
		}
		else
		{
			foreach(Transform child in go.transform)
			{
				if(child.name.Contains("gui_check"))
				{
					//turn off Check sign
					child.gameObject.SetActive(false);
				
					//reset
					m_HelperID = -1;	
					// m_HelperID -1 and a null m_HelperGO together mean that no helper is
					// selected.
					m_HelperGO = null;
					
					//remove to data array asking friend
					cDataManager.Instance.m_FriendDataManager.f_UnSelectHelper();
					
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Toggles one friend in a multi-select list. The on/off state comes from
	/// f_IsChooseAskFriend(spot), not from whether the check mark is visible, and both the mark and
	/// the data are flipped together.
	/// </summary>
	void f_SelectAskFriend(GameObject go)
	{
		int spot =  int.Parse(go.transform.parent.name.Substring(16));
		
		foreach(Transform child in go.transform)
		{
			if(child.name.Contains("gui_check"))
			{
				bool isChecked = cDataManager.Instance.m_FriendDataManager.f_IsChooseAskFriend(spot);
	
				if(isChecked)
				{
					//turn off Check sign
					child.gameObject.SetActive(false);
					
					//remove to data array asking friend
					cDataManager.Instance.m_FriendDataManager.f_UnSelectAskFriend(spot);
				}
				else
				{
					//turn on Check sign
					child.gameObject.SetActive(true);
				
					//add to data array asking friend
					cDataManager.Instance.m_FriendDataManager.f_SelectAskFriend(spot);
				}	
				break;
			}
		}
	}

	/// <summary>
	/// Adds a skill to, or removes it from, the book through the data manager, then redraws the
	/// three slots and the selected marks. The select path is given the tapped button, so the id
	/// comes from its parent's name. The remove path is given the panel itself, so the id comes
	/// from the panel's own name. Both read the text after the first 15 characters.
	/// </summary>
	void f_SelectOrRemoveSkill (bool isSelect, GameObject gameObject)
	{
		int skill_id = -1;	//not initial
		
		if(isSelect)	//Select
		{
			skill_id = int.Parse(gameObject.transform.parent.name.Substring(15));
		}
		else	//Remove
		{
			skill_id = int.Parse(gameObject.name.Substring(15));
		}
		
		int spot = -1;
		
		if(isSelect)
		{
			spot = cDataManager.Instance.m_UserSkillDataManager.f_SelectSkill(skill_id);
		}
		else
		{
			spot = cDataManager.Instance.m_UserSkillDataManager.f_UnSelectSkill(skill_id);
		}
		
		List<string> listSkillGroupName = new List<string>();
		
		// A negative spot means the data manager refused the change. In that case neither
		// m_SkillBook_Skill_ID_Array nor the UI is touched.
		if(spot > -1)
		{
			int[] skill_Book_Skill_ID_Array = cDataManager.Instance.m_UserSkillDataManager.f_GetSelectedSkill();
			
			// Copies the first three entries of f_GetSelectedSkill into the local array. Each slot
			// button gets the sprite for the skill at its current level, or the empty-slot sprite
			// when the slot is -1.
			for(int i = 0; i < 3; i++)
			{
				m_SkillBook_Skill_ID_Array[i] = skill_Book_Skill_ID_Array[i];
				
				//go down there
				foreach(Transform child in m_Current_Dialog_GameObject.transform)
				{
					if(child.name == "btn6_skill_book" + i.ToString())
					{
						SpriteRenderer sr = child.gameObject.GetComponent<SpriteRenderer>();
						
						if(m_SkillBook_Skill_ID_Array[i] != -1)
						{
							int level = cDataManager.Instance.m_UserSkillDataManager.f_GetLevelSkillID(m_SkillBook_Skill_ID_Array[i]);

							sr.sprite = cResourceController.Instance.f_LoadSprite(cConverter.Instance.f_ConvertSkillToSpriteName(m_SkillBook_Skill_ID_Array[i], level));
						}
						else
						{
							sr.sprite = cResourceController.Instance.f_LoadSprite("skill_022empty2");
						}
						
						break;
					}
				}
				
				if(m_SkillBook_Skill_ID_Array[i] != -1)	//not empty
				{
					// Panel names for the occupied slots are collected so the pass below can mark
					// exactly those panels.
					listSkillGroupName.Add("gui_skill_panel" + m_SkillBook_Skill_ID_Array[i].ToString());
				}
			}
			
			//go down there
			foreach(Transform child in m_Scroll_GameObject.transform)
			{
				// For every panel, the first child named gui_selected is shown if the panel's name
				// is in the list and hidden otherwise. For example, with book ids {3, -1, 5}, only
				// gui_skill_panel3 and gui_skill_panel5 are marked.
				foreach(Transform child2 in child.gameObject.transform)
				{
					if(child2.name == "gui_selected")
					{
						if(listSkillGroupName.Contains(child.name))
						{
							child2.gameObject.SetActive(true);
						}
						else
						{
							child2.gameObject.SetActive(false);
						}
						
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Upgrades m_SkillIDSelected. m_HasUpgrade is set before the coin check, so it is true even
	/// when the player is sent to BUY_MORE_COIN. On success the slot sprites, coin total and
	/// description are redrawn, and the panel's level button is switched.
	/// </summary>
	void f_UpgradeSkill ()
	{
		m_HasUpgrade = true;
		
		int coins = cDataManager.Instance.m_UserSkillDataManager.f_GetUpgradeCoins(m_SkillIDSelected);
		
		if(cDataManager.Instance._totalCoins < coins)
		{
			//set sub dialog
			m_SubDialogTypeController.f_InsertSubDialogType(m_DialogType);
			
			f_CloseCurrentDialog();
			
			f_ShowDialog(DIALOG_TYPE.BUY_MORE_COIN);
			
			return;
		}
		
		// coins was read before the upgrade, so the player pays the price of the level being
		// upgraded from. The upgrade is applied before the coins are subtracted.
		int level = cDataManager.Instance.m_UserSkillDataManager.f_UpgradeSkill(m_SkillIDSelected);
		
		cDataManager.Instance.f_SubCoins(coins);
		
		cEffectController.Instance.f_Play_Particle_Effect("particle_skill_upgrade");
		
		GameObject skillDesGO = null;
		string skillDesGOName = "gui_skill_description" + m_SkillIDSelected.ToString();
		
		foreach(Transform child in m_Current_Dialog_GameObject.transform)
		{
			switch(child.name)
			{
			case "btn6_skill_book0":
			case "btn6_skill_book1":
			case "btn6_skill_book2":
				
				// "btn6_skill_book" is 15 characters long, so the digit after it is the slot
				// index. The slot object is re-stored, and its sprite is redrawn at the current
				// level so an upgraded book skill shows its new icon. Empty slots keep their
				// sprite.
				int spot = int.Parse(child.name.Substring(15));
				
				m_SkillBook_Skill_GameObject[spot] = child.gameObject;
				
				int skillID = m_SkillBook_Skill_ID_Array[spot];
				
				if(skillID != -1)
				{
					SpriteRenderer sr = child.gameObject.GetComponent<SpriteRenderer>();
					
					int levelSkillID = cDataManager.Instance.m_UserSkillDataManager.f_GetLevelSkillID(skillID);
					
					sr.sprite = cResourceController.Instance.f_LoadSprite(cConverter.Instance.f_ConvertSkillToSpriteName(skillID, levelSkillID));
				}
				
				break;
				
			case "txt_196_gold_total":
				cTextController textController =  child.gameObject.GetComponent<cTextController>();
				
				// Read after f_SubCoins, so the label shows the reduced total.
				textController.f_SetText(cDataManager.Instance._totalCoins.ToString());
				
				break;	
			case "skill_description":
				skillDesGO = child.gameObject;
				break;
			}
		}
		
		bool isInArray = false;	//this is valued to false
		
		// Recomputed here to choose between btn1_remove and btn1_select. Those buttons are only
		// switched on in this method, never off.
		for(int i = 0; i < 3; i++)
		{
			if(m_SkillBook_Skill_ID_Array[i] == m_SkillIDSelected)
			{
				isInArray = true;
			}
		}
		
		foreach(Transform child in skillDesGO.transform)
		{
			if(child.name == skillDesGOName)
			{
				child.gameObject.SetActive(true);
				
				foreach(Transform child2 in child.gameObject.transform)
				{
					switch(child2.name)
					{
					case "btn1_remove":
						if(isInArray)
						{
							child2.gameObject.SetActive(true);
						}
						
						break;
						
					case "btn1_select":
						if(!isInArray)
						{
							child2.gameObject.SetActive(true);
						}
						
						break;
						
					case "gui_lock0":
					case "gui_lock1":
					case "gui_lock2":
						// Same lock rule as in f_ChangeSkill, applied to the level returned by
						// f_UpgradeSkill.
						int statusOfSkill = int.Parse(child2.name.Substring(8));
						
						if(statusOfSkill <= level && level >= 0)
						{
							child2.gameObject.SetActive(false);
						}
						
						break;
						
					case "btn1_upgrade_enable":
					case "gui_rune":
					case "txt_202_rune_upgrade":
						if(level < 0 || level == 2)	//skill not unlock or upgrade maxed
						{
							child2.gameObject.SetActive(false);	
						}
						else
						{
							// Fetched again after the upgrade, so the label shows the price of the
							// next upgrade rather than the one just paid.
							coins = cDataManager.Instance.m_UserSkillDataManager.f_GetUpgradeCoins(m_SkillIDSelected);
							
							if(child2.name == "txt_202_rune_upgrade")
							{
								cTextController upgradeTextController =  child2.gameObject.GetComponent<cTextController>();
								
								upgradeTextController.f_SetValue(coins.ToString());
							}
							else if(child2.name == "btn1_upgrade_enable")
							{
								child2.gameObject.SetActive(true);
							}
						}
						break;
						
					case "description_skill_lv0":
					case "description_skill_lv1":
					case "description_skill_lv2":
						string lvDesGOName = "description_skill_lv" + level.ToString();
					
						//turn on / off the description of lv 0 / lv 1 / lv 2 on/off
						if(child2.name == lvDesGOName)
						{
							child2.gameObject.SetActive(true);
							
							foreach(Transform child3 in child2.transform)
							{
								switch(child3.name)
								{
								case "icon":
									Animator anim = child3.gameObject.GetComponent<Animator>();
								
									if(anim != null)
									{
										// The icon's Animator is enabled only if the object has
										// one. Icons without an Animator are skipped.
										anim.enabled = true;
									}
									break;
									
								case "txt_description":			//how much is the additional value of this skill (bomb)
									cTextController textController =  child3.gameObject.GetComponent<cTextController>();
									
									textController.f_SetValue(cDataManager.Instance.m_UserSkillDataManager.f_GetAdditionalValue(m_SkillIDSelected).ToString());
									break;
									
								case "txt_206_cost_mp":
									cTextController manaTextController =  child3.gameObject.GetComponent<cTextController>();
									
									manaTextController.f_SetValue(cDataManager.Instance.m_UserSkillDataManager.f_GetMana(m_SkillIDSelected).ToString());
									break;
									
								case "txt_158_cool_down":
									cTextController cdTextController =  child3.gameObject.GetComponent<cTextController>();
									
									cdTextController.f_SetValue(cDataManager.Instance.m_UserSkillDataManager.f_GetCoolDown(m_SkillIDSelected).ToString());
									break;
								}
							}
						}
						else
						{
							child2.gameObject.SetActive(false);
						}
						break;
					}		
				}
			}
			else
			{
				child.gameObject.SetActive(false);
			}
		}
		
		//-------update icon
		string goSkillPanelName = "gui_skill_panel" + m_SkillIDSelected.ToString();
		// Only btn5_lvl_ plus the new level stays on. It is highlighted and becomes
		// m_LastSkillSelectGameObject, so the next f_ChangeSkill un-highlights it correctly.
		string goLevelName = "btn5_lvl_" + level.ToString();

		foreach(Transform child in m_Scroll_GameObject.transform)
		{
			if(child.name == goSkillPanelName)
			{
				foreach(Transform panelChild in child.gameObject.transform)
				{
					switch(panelChild.name)
					{
					case "btn5_lvl_0":
					case "btn5_lvl_1":
					case "btn5_lvl_2":
						//not using SetActive(isOn/off) because we can do that from script BUT we want the object turned off from the beginning (editor)
						if(panelChild.name == goLevelName)
						{
							panelChild.gameObject.SetActive(true);
						}
						else
						{
							panelChild.gameObject.SetActive(false);
						}
						
						if(panelChild.name == goLevelName)
						{
							cButtonController goNewBtn = panelChild.GetComponent<cButtonController>();
							goNewBtn.f_SetButtonUserState(BUTTON_USER_STATE.HIGHLIGHT);
							
							m_LastSkillSelectGameObject = panelChild.gameObject;
						}
						
						break;
					}
				}
				
				break;
			}
		}
	}

	#endregion



	#region ----------isocial stuff

	/// <summary>
	/// Sends one ask-friend request per friend from the last friend list. When isAll is true every
	/// friend gets one; otherwise only friends flagged ASK_FRIEND_SELECTED do. An empty list sends
	/// nothing. Each request reports back to f_CallbackAction_AskFriend.
	/// </summary>
	void f_AskFriends (bool isAll)
	{
		List<FRIEND_INFO> frdList = cDataManager.Instance.m_FriendDataManager.f_AskFriend_GetLastFriendList();
		
		for (int i = 0; i < frdList.Count; i++) {
			bool has_ask_friend = true;	//for all friend
			
			if(!isAll)	//for selected friend
			{
				if(!frdList[i].f_HasFlag(FRIEND_INFO_FLAG.ASK_FRIEND_SELECTED))
				{
					has_ask_friend = false;	//not having flag at that friend
				}
			}
			
			//finally
			if(has_ask_friend)
			{
				cNetworkController.Instance.f_SendAskFriend(frdList[i].m_ID, new CallBackFunc_Action(f_CallbackAction_AskFriend), NETWORK_SERIES_STATE.NONE);
			}
		}
	}

	/// <summary>
	/// Accepts or declines an energy request. The message index is the text after the first 7
	/// characters of the name of the button's grandparent, and it indexes the full message list, so
	/// group order must match list order. Declining, or any type other than REQUEST_ENERGY, simply
	/// deletes the message.
	/// </summary>
	void f_MessageRequestEnergy(bool isAccept, GameObject gameObject)
	{
		List<MESSAGE_INFO> mesList = cDataManager.Instance.m_MessageDataManager.f_GetAllMessage();
		
		GameObject mesGroup = gameObject.transform.parent.transform.parent.gameObject;
		
		int spot = int.Parse(mesGroup.name.Substring(7));
		
		bool deleteMessageAfterFinally = true;
		bool requireSaveData = false;
		
		if(isAccept)
		{		
			MESSAGE_INFO mInfo = mesList[spot];
			
			switch(mInfo.m_MessageType)
			{
			case MESSAGE_TYPE.REQUEST_ENERGY:	//this message is REQUEST ENERGY
				// When energy cannot be spent, the message is kept and the MESSAGE dialog is
				// queued to return to after BUY_ENERGY.
				if(!cDataManager.Instance.f_CheckAndSubEnergy())
				{
					//turn on dialog for buy more energy each 1 energy or full energy
					deleteMessageAfterFinally = false;
					
					m_SubDialogTypeController.f_InsertSubDialogType(DIALOG_TYPE.MESSAGE);
					
					f_DeleteCurrentDialog();
					
					f_ShowDialog(DIALOG_TYPE.BUY_ENERGY);
				}
				else
				{
					//Refresh ENERGY after change DATA
					requireSaveData = true;
					
					// After energy is spent, the world-map counter is refreshed and a response is
					// sent to the requester. The data is then saved once the message is deleted.
					GS_WorldMap.Instance.f_Public_SetTotalEnergy();
					
					cNetworkController.Instance.f_SendResponseFriend(mInfo.m_FromUserID, new CallBackFunc_Action(f_CallbackAction_DeleteMessage), NETWORK_SERIES_STATE.NONE);
				}
				
				break;
				
			default:
				break;
			}
		}
		
		if(deleteMessageAfterFinally)
		{
			// The message id is taken from the list before the local entry at spot is removed. The
			// server delete and the local delete happen together, and the save runs only on the
			// accepted-energy path.
			cNetworkController.Instance.f_DeleteMessage(mesList[spot].m_MessageID, new CallBackFunc_Action(f_CallbackAction_DeleteMessage), new ARGUMENTS(), NETWORK_SERIES_STATE.NONE);
			
			cDataManager.Instance.m_MessageDataManager.f_DeleteMessageInList(spot);
			
			//Refresh Energy (HOME SCENE)
			if(requireSaveData)
			{
				cDataManager.Instance.f_Public_SaveData(false, new CallBackFunc_Action(f_CallbackAction_SaveDataToCloud), new ARGUMENTS());
			}
			
			f_ReplaceInfo_Message();
		}
	}
	
	/// <summary>
	/// Claims one energy from a RESPONSE_ENERGY message. Other message types grant nothing. The
	/// message is deleted on the server and locally, data is always saved, and the list UI is
	/// rebuilt.
	/// </summary>
	void f_MessageResponseEnergy(GameObject gameObject)
	{
		List<MESSAGE_INFO> mesList = cDataManager.Instance.m_MessageDataManager.f_GetAllMessage();
		
		GameObject mesGroup = gameObject.transform.parent.transform.parent.gameObject;
		
		int spot = int.Parse(mesGroup.name.Substring(7));
		
		MESSAGE_INFO mInfo = mesList[spot];
		
		switch(mInfo.m_MessageType)
		{
		case MESSAGE_TYPE.RESPONSE_ENERGY:
			cDataManager.Instance.f_AddEnergy(1);

			break;
		}
		
		cNetworkController.Instance.f_DeleteMessage(mesList[spot].m_MessageID, new CallBackFunc_Action(f_CallbackAction_DeleteMessage), new ARGUMENTS(), NETWORK_SERIES_STATE.NONE);

		cDataManager.Instance.m_MessageDataManager.f_DeleteMessageInList(spot);

		//REFRESH ENERGY (HOME SCENE)
		cDataManager.Instance.f_Public_SaveData(false, new CallBackFunc_Action(f_CallbackAction_SaveDataToCloud), new ARGUMENTS());

		f_ReplaceInfo_Message();
	}
	
	/// <summary>
	/// Starts initialization and login only when the player is not already logged in. The result is
	/// handled in f_CallBackFunc_LoginToFacebook.
	/// </summary>
	void f_LoginFacebook()
	{
		if(!FB.IsLoggedIn)
		{
			cNetworkController.Instance.f_InitAndLoginFacebook(f_CallBackFunc_LoginToFacebook);
		}
	}

	/// <summary>
	/// Removes every message at once. The messages are copied first because each one is deleted
	/// from the data manager inside the loop.
	/// </summary>
	void f_DeleteAllMessages ()
	{
		List<MESSAGE_INFO> mesList = cDataManager.Instance.m_MessageDataManager.f_GetAllMessage();
		
		List<MESSAGE_INFO> mesClone = new List<MESSAGE_INFO>();

		List<MESSAGE_INFO> mesClone2 = new List<MESSAGE_INFO>();
		
		int size = mesList.Count;
		
		if(size > 0)
		{
			//clone the list message
			for(int i = 0; i < size; i++)
			{
				mesClone.Add(mesList[i]);
			}
			
			//get total message string
			string totalMes = "[";

			// Builds a bracketed list of quoted ids. For ids a and b the text becomes ["a","b",
			// during the loop, the last comma is cut, and "]" closes it as ["a","b"]. The size > 0
			// check guarantees there is a comma to cut.
			for(int i = 0; i < size; i++)
			{
				totalMes += "\"" + mesClone[i].m_MessageID + "\"" + ",";
				
				if(mesClone[i].m_MessageType == MESSAGE_TYPE.BATTLE_REQUEST)
				{
					mesClone2.Add(mesClone[i]);
				}
				
				//delete from data in memory
				cDataManager.Instance.m_MessageDataManager.f_DeleteMessage(mesClone[i].m_MessageID);
			}
			
			totalMes = totalMes.Substring(0, totalMes.Length - 1);
			
			totalMes += "]";
			
			//then send
			cNetworkController.Instance.f_DeleteMultiMessage(totalMes, new CallBackFunc_Action(f_CallbackAction_DeleteMessage), new ARGUMENTS(), NETWORK_SERIES_STATE.NONE);
			
			//refuse to accept battle
			for(int i = 0; i < mesClone2.Count; i++)
			{
				// Battle requests are collected in the loop and each one gets its own refusal
				// after the bulk delete request, passing the sender and the battle gold type.
				cNetworkController.Instance.f_SendFriendBattle_Refuse(mesClone2[i].m_FromUserID, (int)mesClone2[i].m_Battle_GoldType, new CallBackFunc_Action(f_CallbackAction_DeleteMessage), NETWORK_SERIES_STATE.NONE);
			}
			
			f_ReplaceInfo_Message();
		}
	}
	
	void f_RefreshMessages()
	{
		// Asks the server for messages. The reply is handled in
		// f_CallbackAction_GetMessageFromRefresh.
		cNetworkController.Instance.f_GetMessage(new CallBackFunc_Action(f_CallbackAction_GetMessageFromRefresh), new ARGUMENTS(), NETWORK_SERIES_STATE.NONE);
	}
	
	/// <summary>
	/// Runs only while m_SharingFacebookState is SHARING. It shows the dialog's fb_sharing child
	/// and the first "sharing" child inside it.
	/// </summary>
	void f_Private_SharingFacebook()
	{
		if(m_SharingFacebookState != SHARE_FACEBOOK_STATE.SHARING)
		{
			return;
		}
		
		foreach(Transform child in m_Current_Dialog_GameObject.transform)
		{
			if(child.name == "fb_sharing")
			{
				child.gameObject.SetActive(true);
				
				foreach(Transform child2 in child)
				{
					if(child2.name == "sharing")
					{
						child2.gameObject.SetActive(true);
						
						break;
					}
				}
				
				break;
			}
		}
	}


	#endregion



	#region ---------- android stuff

	/// <summary>
	/// Looks through the device's installed packages through Android's Java bridge: the current
	/// activity, its package manager, then getInstalledPackages with flags 0. It returns true on
	/// the first packageName that CompareTo finds equal to package, and false after scanning all of
	/// them. AndroidJavaClass works only in the Android player.
	/// </summary>
	bool f_CheckPackageAppIsPresent(string package)
	{
		AndroidJavaClass timcon = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");

		AndroidJavaObject activity = timcon.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
		AndroidJavaObject appList = packageManager.Call<AndroidJavaObject>("getInstalledPackages", 0); 

		int num =  appList.Call<int>("size");

		for (int i = 0; i < num; i++) {  
			AndroidJavaObject appInfo = appList.Call <AndroidJavaObject>("get",i);
			String packageNew = appInfo.Get<String>("packageName");

			if (packageNew.CompareTo(package) == 0)
			{
				return true;
			}
		}
		
		return false;
	}
	
	#endregion
}
