/*
 * Implements the skill controller's behaviour. The setup calls (gem matrix, map, button and effect
 * objects, monster) must run before f_StartNewGame, which reads the selected skills and the helper
 * and resets each button's state. Activation flows from f_UserPlaySkill or f_UserPlayHelperSkill
 * into an f_Skill_N method. That method picks target cells, starts an effect and locks the button.
 * When the effect finishes, it calls f_CallBackFunc_Skill_N, which changes the board and reports a
 * COMMAND_TYPE through the stored callback. Between moves, f_NewMoves ticks cooldowns and double
 * score, and f_MoveFreeze_UpdateCountingAndCheckDone ticks frozen moves. Mana changes and skill
 * playback lock or unlock the buttons through f_ChangeButtonState_Mana and f_SetActiveButtons.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class cUserSkillController
{
	public void f_SetGemMatrix(cGem[,] gemMatrix)
	{
		m_GemMatrix = gemMatrix;
	}
	
	/// <summary>
	/// Must run before any skill picks random cells, because the board size and position controller
	/// used for that come from here.
	/// </summary>
	public void f_Setmap(cMap map)
	{
		m_Map = map;
		
		m_BoardSize = cGlobalSettings.Instance._BoardSize;
		
		m_PositionController = cPositionController.Instance;
	}
	
	public int f_GetSelectedSkillID()
	{
		return m_SelectedSkillID;
	}
	
	/// <summary>
	/// Needs the button objects already set and a selected-skill array of at least three entries.
	/// Cooldowns are cleared. Every selected skill starts LOCKING for OUT_OF_MANA and disabled. The
	/// f_ChangeButtonState_Mana(0) call then reopens only the skills whose mana cost is zero or
	/// less.
	/// </summary>
	public void f_StartNewGame()
	{
		m_IsPlayingGame = false;
		
		m_CountingDownSkillList.Clear();
		
		m_SelectedSkillArray = cDataManager.Instance.m_UserSkillDataManager.f_GetSelectedSkill();
		for(int i = 0; i < 3; i++)
		{
			if(m_SelectedSkillArray[i] >= 0)
			{
				m_ButtonStateArray[i] = BUTTON_SKILL_STATE.LOCKING;
				m_ButtonLockingTypeArray[i] = BUTTON_LOCKING_TYPE.OUT_OF_MANA;
			}
			else
				m_ButtonStateArray[i] = BUTTON_SKILL_STATE.NO_BUTTON;
			
			m_UserSkillButtonDataArray[i].m_ButtonClickedController.f_SetButtonUserState(BUTTON_USER_STATE.DISABLED);
		}
		
		f_ChangeButtonState_Mana(0);
		
		//set helper button:
		m_HasHelper = cDataManager.Instance.m_FriendDataManager.f_HasHelper();

		if(m_HasHelper)
		{
			m_HelperInfo = cDataManager.Instance.m_FriendDataManager.f_GetHelperInfo();
			// The helper is taken out of the friend data once read, so it is available for this
			// game only.
			cDataManager.Instance.m_FriendDataManager.f_Helper_Remove();
			
			m_ButtonStateArray[m_HelperButtonID] = BUTTON_SKILL_STATE.IDLE;
			m_UserSkillButtonDataArray[m_HelperButtonID].m_ButtonClickedController.f_SetButtonUserState(BUTTON_USER_STATE.NORMAL);
		}
		else
		{
			m_HelperInfo = null;
			
			m_ButtonStateArray[m_HelperButtonID] = BUTTON_SKILL_STATE.NO_BUTTON;
			m_UserSkillButtonDataArray[m_HelperButtonID].m_ButtonClickedController.f_SetButtonUserState(BUTTON_USER_STATE.DISABLED);
		}
		m_SkillAffectCountingDownList.Clear();
	}
	
	public void f_SetMonsterGameObject(GameObject gameObject)
	{
		m_GameObject_Monster = gameObject;
		
		// Pixel position on the monster. For x, the unit value is multiplied by pixels per unit
		// and 30*scale is added. For y, the unit value is negated to grow downward and 60*scale is
		// subtracted. Example: x 2, 100 pixels per unit, scale 1 gives 230.
		m_MonsterPosition = new Vector2i(m_GameObject_Monster.transform.position.x * cGlobalSettings.Instance.m_PixelPerUnit + 30 * cGlobalSettings.Instance._Scale, 
										-m_GameObject_Monster.transform.position.y * cGlobalSettings.Instance.m_PixelPerUnit - 60 * cGlobalSettings.Instance._Scale);
	}
	
	
	/// <summary>
	/// For the selected-skill slots 0–2; the helper slot is filled by f_SetButtonHelperGameObject.
	/// </summary>
	public void f_SetButtonGameObject(GameObject gameObject, int buttonID)
	{
		USER_SKILL_BUTTON_DATA l_button = new USER_SKILL_BUTTON_DATA();
		
		l_button.m_GameObject = gameObject;
		l_button.m_ButtonClickedController = gameObject.GetComponent<cButtonController>();
		
		m_UserSkillButtonDataArray[buttonID] = l_button;
	}
	
	public void f_SetButtonHelperGameObject(GameObject gameObject)
	{
		USER_SKILL_BUTTON_DATA l_button = new USER_SKILL_BUTTON_DATA();
		
		l_button.m_GameObject = gameObject;
		l_button.m_ButtonClickedController = gameObject.GetComponent<cButtonController>();
		
		m_UserSkillButtonDataArray[3] = l_button;
	}
	
	public void f_SetBoardEffect(GameObject boardEffect)
	{
		m_GameObject_BoardEffect = boardEffect;
	}
	
	public void f_SetBlackHoleEffect(GameObject blackHoleEffect)
	{
		m_GameObject_BlackHoleEffect = blackHoleEffect;
	}
	
	public void f_SetPassiveSkillUnitPosition(Vector3 unitPosition)
	{
		m_SkillPassivePosition = unitPosition;
	}
	
	/// <summary>
	/// Called once per player move. Each cooldown is ticked. An entry that expires restores its
	/// button and is removed, and the index steps back so the entry that slid into its place is not
	/// skipped. Surviving copies are written back. After that, only the last timed effect is
	/// ticked, and only when it is double score, so a freeze added after it holds the double-score
	/// count until the freeze ends.
	/// </summary>
	public void f_NewMoves()
	{
		for(int i = 0; i < m_CountingDownSkillList.Count; i++)
		{
			COUNT_DOWN_INFO l_countDown = m_CountingDownSkillList[i];
			
			if(l_countDown.f_Counting() == false)
			{
				f_UpgradeButtonStateAfterCountingDown(l_countDown.m_SkillID, l_countDown.m_ButtonID);
					
				m_CountingDownSkillList.RemoveAt(i);
				i--;
			}
			else
				m_CountingDownSkillList[i] = l_countDown;
		}
		
		if(m_SkillAffectCountingDownList.Count >0)
		{
			int l_size = m_SkillAffectCountingDownList.Count;
			SKILL_AFFECT_COUNT_DOWN_INFO l_X2 = m_SkillAffectCountingDownList[l_size - 1];
			
			if(l_X2.m_Type == SKILL_AFFECT_COUNT_DOWN_TYPE.X2)
			{
				if(l_X2.f_Counting() == false)
				{
					// The end of double score is reported before the entry is removed.
					l_X2.m_CallbackFunc(COMMAND_TYPE.END_OF_X2_SCORE);
					
					m_SkillAffectCountingDownList.RemoveAt(l_size - 1);
				}
				else
					m_SkillAffectCountingDownList[l_size - 1] = l_X2;
			}
		}
	}
	
	/// <summary>
	/// The button ID is stored before dispatch, because the skill methods and their callbacks
	/// compare it with the helper index to choose the level source and how to lock the button.
	/// Skill 4 only shows the board effect and updates the buttons; IDs outside 0–9 do nothing.
	/// </summary>
	public void f_UserPlaySkill(int skillID, int buttonID, CallBackFunc_DoneWithCommand callbackFunc)
	{
		m_SelectedButtonID = buttonID;
		m_CallbackFunc = callbackFunc;

		switch(skillID)
		{
		#region SKILL 0:
		case 0:
			f_Skill_0(buttonID);
			break;
		#endregion
		#region SKILL 1:
		case 1:
			f_Skill_1(buttonID);
			break;
		#endregion
		#region SKILL 2:
		case 2:
			f_Skill_2(buttonID);
			break;
		#endregion
		#region SKILL 3:
			case 3:
			f_Skill_3(buttonID);
			break;
		#endregion
		#region SKILL 4:
			case 4:
			m_GameObject_BoardEffect.SetActive(true);
			f_UpgradeButtonStateAfterPlaySkill(m_SelectedButtonID);
			break;
		#endregion
		#region SKILL 5:
		case 5:
			f_Skill_5(buttonID);
			break;
		#endregion
		#region SKILL 6:
		case 6:
			f_Skill_6(buttonID);
			break;
		#endregion
		#region SKILL 7:
		case 7:
			f_Skill_7(buttonID);
			break;
		#endregion
		#region SKILL 8:
		case 8:
			f_Skill_8(buttonID);
			break;
		#endregion
		#region SKILL 9:
		case 9:
			f_Skill_9(buttonID);
			break;
		#endregion
		}	
	}
	
	/// <summary>
	/// Handles the board click for skill 9 using a level-based pattern. Level 0 hits a plus of 5
	/// cells, level 1 a 3x3 block of 9, and any other level the 3x3 block plus the four cells two
	/// steps away (13). Each cell is destroyed only if it lies on the board, is not space and holds
	/// a gem. Example: at (0,0), level 0 keeps only (0,0), (0,1) and (1,0).
	/// </summary>
	public void f_UserPlaySecondClick(Vector2i location)
	{
		m_UserSkillButtonDataArray[m_SelectedButtonID].m_ButtonClickedController.f_SetButtonUserState(BUTTON_USER_STATE.NORMAL);
		
		// The level comes from the player's own data for the pending skill.
		int l_levelSkillID = cDataManager.Instance.m_UserSkillDataManager.f_GetLevelSkillID(m_SelectedSkillID);

		switch(m_SelectedSkillID)
		{
		#region SKILL 9:
		case 9:
			{
				int l_temp = 1;
				int[] l_x = new int[1];
				int[] l_y = new int[1];
				
				if(l_levelSkillID == 0)
				{
					l_temp = 5;
					l_x = new int[]{0, -1, 0, 0 , 1};
					l_y = new int[]{0, 0, -1, 1 , 0};
				}
				else if(l_levelSkillID == 1)
				{
					l_temp = 9;
					l_x = new int[]{0, -1, 0, 1, 1, 1, 0, -1, -1};
					l_y = new int[]{0, -1, -1, -1, 0, 1 , 1, 1 , 0};
				}
					
				else
				{
					l_temp = 13;
					l_x = new int[]{0, -1, 0,   1, 1, 1, 0, -1, -1, 0, 2, 0, -2};
					l_y = new int[]{0, -1, -1, -1, 0, 1, 1, 1, 0, -2, 0, 2,  0};
				}

				cSoundController.Instance.f_PlayMusic("thunder_storm", true);
				
				Vector2i l_target = cPositionController.Instance.f_ConvertLocationToCenterPosition(location);
				cEffectController.Instance.f_Lightning_Particle_Effect(l_target, l_levelSkillID);
				
				for(int i = 0; i < l_temp; i++)
				{
					Vector2i container = new Vector2i(location.x + l_x[i], location.y + l_y[i]);
					
					if(container.x >= 0 && container.x < m_BoardSize.width &&
						container.y >= 0	&& container.y < m_BoardSize.height && !m_Map.f_IsSpaceType(container) &&
						m_GemMatrix[container.x,container.y].f_Is(CHECK_TYPE.EXIST))
					{
						cDestroyController.Instance.f_DestroyGemAtLocation_Normal(container);
					}
				}
				
				// A helper use locks the helper slot; any other button goes through the normal
				// cooldown and mana update.
				if(m_SelectedButtonID != m_HelperButtonID)
					f_UpgradeButtonStateAfterPlaySkill(m_SelectedButtonID);
				else
					f_LockHelperButton();
			}
			break;
		#endregion
		}
	}
	
	public void f_UserCancelSecondClick()
	{
		m_UserSkillButtonDataArray[m_SelectedButtonID].m_ButtonClickedController.f_SetButtonUserState(BUTTON_USER_STATE.NORMAL);
	}
	
	
	/// <summary>
	/// Same dispatch as f_UserPlaySkill, but the skill comes from the helper info, which is only
	/// set when f_StartNewGame found a helper.
	/// </summary>
	public void f_UserPlayHelperSkill(CallBackFunc_DoneWithCommand callbackFunc)
	{
		m_SelectedButtonID = m_HelperButtonID;
		m_CallbackFunc = callbackFunc;
		
		switch(m_HelperInfo.m_SkillID)
		{
		#region SKILL 0:
		case 0:
			f_Skill_0(m_SelectedButtonID);
			break;
		#endregion
		#region SKILL 1:
		case 1:
			f_Skill_1(m_SelectedButtonID);
			break;
		#endregion
		#region SKILL 2:
		case 2:
			f_Skill_2(m_SelectedButtonID);
			break;
		#endregion
		#region SKILL 3:
			case 3:
			f_Skill_3(m_SelectedButtonID);
			break;
		#endregion
		#region SKILL 4:
			case 4:
			m_GameObject_BoardEffect.SetActive(true);
			f_LockHelperButton();
			break;
		#endregion
		#region SKILL 5:
		case 5:
			f_Skill_5(m_SelectedButtonID);
			break;
		#endregion
		#region SKILL 6:
		case 6:
			f_Skill_6(m_SelectedButtonID);
			break;
		#endregion
		#region SKILL 7:
		case 7:
			f_Skill_7(m_SelectedButtonID);
			break;
		#endregion
		#region SKILL 8:
		case 8:
			f_Skill_8(m_SelectedButtonID);
			break;
		#endregion
		#region SKILL 9:
		case 9:
			f_Skill_9(m_SelectedButtonID);
			break;
		#endregion
		}
	}
	
	/// <summary>
	/// Returns false while a freeze still has moves left. Otherwise it returns true: when the list
	/// is empty, when the last entry is double score, or when the freeze has just ended. When it
	/// ends, the board effect is hidden. A lone freeze reports END_OF_FREEZE_MOVES. With two
	/// entries whose first is double score, it reports END_OF_FREEZE_MOVES_HAVE_X2_SCORE. Example:
	/// a freeze of 2 returns false and then true.
	/// </summary>
	public bool f_MoveFreeze_UpdateCountingAndCheckDone()
	{
		if(m_SkillAffectCountingDownList.Count > 0)
		{
			int l_size = m_SkillAffectCountingDownList.Count;
			SKILL_AFFECT_COUNT_DOWN_INFO l_skill = m_SkillAffectCountingDownList[l_size - 1];
			
			if(l_skill.m_Type == SKILL_AFFECT_COUNT_DOWN_TYPE.FREEZE_MOVES)
			{
				if(l_skill.f_Counting() == false)
				{
					m_GameObject_BoardEffect.SetActive(false);
					
					if(l_size == 1)
						l_skill.m_CallbackFunc(COMMAND_TYPE.END_OF_FREEZE_MOVES);
					else if(l_size == 2)
					{
						if(m_SkillAffectCountingDownList[0].m_Type == SKILL_AFFECT_COUNT_DOWN_TYPE.X2)
							l_skill.m_CallbackFunc(COMMAND_TYPE.END_OF_FREEZE_MOVES_HAVE_X2_SCORE);
					}
					
					m_SkillAffectCountingDownList.RemoveAt(l_size - 1);
					return true;
				}
				else
				{
					m_SkillAffectCountingDownList[l_size - 1] = l_skill;
					return false;
				}
			}
		}
		
		return true;
	}
	
	
	
	/// <summary>
	/// Remaining frozen moves of the last entry, or 0 when no freeze is on top.
	/// </summary>
	public int f_MoveFreeze_GetCountingRemain()
	{
		if(m_SkillAffectCountingDownList.Count > 0)
		{
			int l_size = m_SkillAffectCountingDownList.Count;
			SKILL_AFFECT_COUNT_DOWN_INFO l_skill = m_SkillAffectCountingDownList[l_size - 1];
			
			if(l_skill.m_Type == SKILL_AFFECT_COUNT_DOWN_TYPE.FREEZE_MOVES)
				return l_skill.m_RemainMoves;
		}
		
		return 0;
	}
	
	/// <summary>
	/// When isHelper is true, buttonID is ignored and the helper slot is checked.
	/// </summary>
	public bool f_IsCanPlaySkill(int buttonID, bool isHelper = false)
	{
		if(isHelper == false)
		{
			if(m_ButtonStateArray[buttonID] == BUTTON_SKILL_STATE.IDLE)
				return true;
		}
		else
		{
			if(m_ButtonStateArray[m_HelperButtonID] == BUTTON_SKILL_STATE.IDLE)
				return true;
		}
		
		return false;
	}
	
	public FRIEND_INFO f_GetCurrentHelperInfo()
	{
		return m_HelperInfo;
	}
	
	public bool f_IsTwoClickTypeSkill(int skillID)
	{
		if(skillID == 9)
			return true;
		
		return false;
	}
	
	public bool f_IsRichWorld()
	{
		if(m_PlayingSkillState == PLAYING_SKILL_STATE.RICK_WORLD)
			return true;
		
		return false;
	}
	
	public void f_TurnOffBoardEffect()
	{
		m_GameObject_BoardEffect.SetActive(false);
	}
	
	/// <summary>
	/// Runs for buttons 0–2 only. When mana covers the cost and the button is locked for
	/// OUT_OF_MANA, it opens if no skill is playing; otherwise its reason becomes PLAYING_SKILL so
	/// f_SetActiveButtons reopens it later. When mana falls short, an IDLE button is disabled.
	/// Buttons locked for a cooldown keep their state. Example: cost 5 opens at mana 5 and locks at
	/// mana 4.
	/// </summary>
	public void f_ChangeButtonState_Mana(int totalMana)
	{
		for(int i = 0; i < 3; i++)
		{
			int l_skillID = m_SelectedSkillArray[i];
			
			if(l_skillID >= 0)
			{
				int l_mana = cDataManager.Instance.m_UserSkillDataManager.f_GetMana(l_skillID);
				
				if(totalMana >= l_mana)
				{
					if(m_ButtonStateArray[i] == BUTTON_SKILL_STATE.LOCKING
						&& m_ButtonLockingTypeArray[i] == BUTTON_LOCKING_TYPE.OUT_OF_MANA)
						{
							if(m_IsPlayingGame == false)
							{
								m_UserSkillButtonDataArray[i].m_ButtonClickedController.f_SetButtonUserState(BUTTON_USER_STATE.NORMAL);
								m_ButtonStateArray[i] = BUTTON_SKILL_STATE.IDLE;
							}
							else
								m_ButtonLockingTypeArray[i] = BUTTON_LOCKING_TYPE.PLAYING_SKILL;
						}
				}
				else
				{
					if(totalMana < l_mana
						&& m_ButtonStateArray[i] == BUTTON_SKILL_STATE.IDLE)
					{
						m_UserSkillButtonDataArray[i].m_ButtonClickedController.f_SetButtonUserState(BUTTON_USER_STATE.DISABLED);;
						m_ButtonStateArray[i] = BUTTON_SKILL_STATE.LOCKING;
						
						if(m_IsPlayingGame == false)
							m_ButtonLockingTypeArray[i] = BUTTON_LOCKING_TYPE.OUT_OF_MANA;
						else
							m_ButtonLockingTypeArray[i] = BUTTON_LOCKING_TYPE.PLAYING_SKILL;
					}
				}
			}			
		}
	}
	
	/// <summary>
	/// Passing false marks a skill as playing: idle buttons are locked with PLAYING_SKILL. Passing
	/// true moves those buttons back to OUT_OF_MANA and re-checks them against current mana. The
	/// helper is reopened directly, because it has no mana cost.
	/// </summary>
	public void f_SetActiveButtons(bool active)
	{
		m_IsPlayingGame = !active;
		
		for(int i = 0; i < 3; i++)
		{
			int l_skillID = m_SelectedSkillArray[i];
			
			if(l_skillID >= 0)
			{
				if(active)
				{
					if(m_ButtonStateArray[i] == BUTTON_SKILL_STATE.LOCKING
						&& m_ButtonLockingTypeArray[i] == BUTTON_LOCKING_TYPE.PLAYING_SKILL)
					{
						m_ButtonLockingTypeArray[i] = BUTTON_LOCKING_TYPE.OUT_OF_MANA;
						f_ChangeButtonState_Mana(GS_GamePlay.Instance.m_ManaSupporter.f_GetCurrentMana());
					}
				}
				else
				{
					if(m_ButtonStateArray[i] == BUTTON_SKILL_STATE.IDLE)
					{
						m_UserSkillButtonDataArray[i].m_ButtonClickedController.f_SetButtonUserState(BUTTON_USER_STATE.DISABLED);
						m_ButtonStateArray[i] = BUTTON_SKILL_STATE.LOCKING;
						m_ButtonLockingTypeArray[i] = BUTTON_LOCKING_TYPE.PLAYING_SKILL;
					}
				}
			}			
		}
		//----------------set helper skill-----------------------------------
		if(m_HasHelper)
		{
			if(active)
			{
				if(m_ButtonStateArray[m_HelperButtonID] == BUTTON_SKILL_STATE.LOCKING
					&& m_ButtonLockingTypeArray[m_HelperButtonID] == BUTTON_LOCKING_TYPE.PLAYING_SKILL)
					{
						m_UserSkillButtonDataArray[m_HelperButtonID].m_ButtonClickedController.f_SetButtonUserState(BUTTON_USER_STATE.NORMAL);
						m_ButtonStateArray[m_HelperButtonID] = BUTTON_SKILL_STATE.IDLE;
					}
			}
			else
			{
				if(m_ButtonStateArray[m_HelperButtonID] == BUTTON_SKILL_STATE.IDLE)
				{
					m_UserSkillButtonDataArray[m_HelperButtonID].m_ButtonClickedController.f_SetButtonUserState(BUTTON_USER_STATE.DISABLED);;
					m_ButtonStateArray[m_HelperButtonID] = BUTTON_SKILL_STATE.LOCKING;
					m_ButtonLockingTypeArray[m_HelperButtonID] = BUTTON_LOCKING_TYPE.PLAYING_SKILL;
				}
			}
		}
	}
	
	/// <summary>
	/// Unit to pixel with y flipped; with 100 pixels per unit, (1.5, 2) becomes (150, -200).
	/// </summary>
	Vector2 f_ConvertUnitToPosition(Vector2 unit)
	{
		unit.x = cGlobalSettings.Instance.m_PixelPerUnit * unit.x;
		unit.y = -cGlobalSettings.Instance.m_PixelPerUnit * unit.y;
		
		return unit;
	}
	
	
	/// <summary>
	/// If the played button has a cooldown above zero, its child named "txt_countdown" is found
	/// (the last match wins), a countdown is added and the button shows COUNTING_DOWN. Other idle
	/// buttons that can no longer be paid for are marked OUT_OF_MANA. The closing call with mana 0
	/// disables every idle button that has a positive cost.
	/// </summary>
	void f_UpgradeButtonStateAfterPlaySkill(int buttonID)
	{
		int l_totalMana = GS_GamePlay.Instance.m_ManaSupporter.f_GetCurrentMana();
		
		for(int i = 0; i < 3; i++)
		{
			int l_skillID = m_SelectedSkillArray[i];
			
			if(l_skillID >= 0)
			{
				int l_mana = cDataManager.Instance.m_UserSkillDataManager.f_GetMana(l_skillID);
				int l_cooldown = cDataManager.Instance.m_UserSkillDataManager.f_GetCoolDown(l_skillID);
				
				if(buttonID == i)
				{
					if(l_cooldown > 0)
					{
						cTextController buttonText = null;
						
						foreach(Transform child in m_UserSkillButtonDataArray[i].m_GameObject.transform)
						{
							if(child.name == "txt_countdown")
							{
								buttonText = child.gameObject.GetComponent<cTextController>();
							}
						}
						
						COUNT_DOWN_INFO l_countDown = new COUNT_DOWN_INFO(l_skillID, buttonID, l_cooldown, buttonText);
						m_CountingDownSkillList.Add(l_countDown);
						
						m_UserSkillButtonDataArray[i].m_ButtonClickedController.f_SetButtonUserState(BUTTON_USER_STATE.COUNTING_DOWN);
						m_ButtonStateArray[i] = BUTTON_SKILL_STATE.LOCKING;
						m_ButtonLockingTypeArray[i] = BUTTON_LOCKING_TYPE.COUNTING_DOWN;
					}
				}
				else
				{
					if(l_totalMana < l_mana && m_ButtonStateArray[i] == BUTTON_SKILL_STATE.IDLE)
					{
						m_ButtonStateArray[i] = BUTTON_SKILL_STATE.LOCKING;
						m_ButtonLockingTypeArray[i] = BUTTON_LOCKING_TYPE.OUT_OF_MANA;
					}
				}
			}
		}
		
		f_ChangeButtonState_Mana(0);
	}
	
	/// <summary>
	/// After a cooldown ends: too little mana locks the button for OUT_OF_MANA. With enough mana,
	/// it locks as PLAYING_SKILL while a skill is playing, so f_SetActiveButtons can reopen it, and
	/// otherwise it opens at once.
	/// </summary>
	void f_UpgradeButtonStateAfterCountingDown(int skillID, int buttonID)
	{
		int l_totalMana = GS_GamePlay.Instance.m_ManaSupporter.f_GetCurrentMana();
		int l_mana = cDataManager.Instance.m_UserSkillDataManager.f_GetMana(skillID);
		
		if(l_totalMana < l_mana)
		{
			m_UserSkillButtonDataArray[buttonID].m_ButtonClickedController.f_SetButtonUserState(BUTTON_USER_STATE.DISABLED);
			m_ButtonLockingTypeArray[buttonID] = BUTTON_LOCKING_TYPE.OUT_OF_MANA;
			m_ButtonStateArray[buttonID] = BUTTON_SKILL_STATE.LOCKING;
		}
		else
		{
			if(m_IsPlayingGame)
			{
				m_ButtonLockingTypeArray[buttonID] = BUTTON_LOCKING_TYPE.PLAYING_SKILL;
				
				m_UserSkillButtonDataArray[buttonID].m_ButtonClickedController.f_SetButtonUserState(BUTTON_USER_STATE.DISABLED);
				m_ButtonStateArray[buttonID] = BUTTON_SKILL_STATE.LOCKING;
			}
			else
			{
				m_UserSkillButtonDataArray[buttonID].m_ButtonClickedController.f_SetButtonUserState(BUTTON_USER_STATE.NORMAL);
				m_ButtonStateArray[buttonID] = BUTTON_SKILL_STATE.IDLE;
			}
		}
	}

	

	
	/// <summary>
	/// The shot flies from the button to the monster; the stun is applied in the completion
	/// callback, while the button state is updated now.
	/// </summary>
	void f_Skill_0(int buttonID)
	{
			//set seft effect
		m_GameObject_BoardEffect.SetActive(true);
		Vector2 l_start = f_ConvertUnitToPosition(m_UserSkillButtonDataArray[buttonID].m_GameObject.transform.position);
		
		cSoundController.Instance.f_PlayMusic("player_bullet_shot", true);
		cEffectController.Instance.f_Create_Shot_Effect(new Vector2i(l_start), 
														m_MonsterPosition, 
														"particle_boulder_throw",
														f_CallBackFunc_Skill_0);

		if(m_SelectedButtonID == m_HelperButtonID)
			f_LockHelperButton();
		else
			f_UpgradeButtonStateAfterPlaySkill(m_SelectedButtonID);
	}
	
	/// <summary>
	/// The number of targets is m_AdditionalValuesArray at the level, taken from the helper's level
	/// when the helper button is used. The loop draws random cells until that many distinct cells
	/// are found. Each accepted cell must not be space, must have no trunk, must hold a NORMAL
	/// visible gem, and must not hold a bring-down item.
	/// </summary>
	void f_Skill_1(int buttonID)
	{
		m_GameObject_BoardEffect.SetActive(true);
		
		SKILL_DATA l_skillData = cDataManager.Instance.m_UserSkillDataManager.f_GetUserSkill(1);
		
		int l_level = 0;
		
		if(m_SelectedButtonID == m_HelperButtonID)
			l_level = m_HelperInfo.m_SkillLevel;
		else
			l_level = cDataManager.Instance.m_UserSkillDataManager.f_GetLevelSkillID(1);
		
		
		int l_totalAttacked = l_skillData.m_AdditionalValuesArray[l_level];
		
		bool l_result = false;
		List<Vector2i> gemLocation = new List<Vector2i>();
		
		m_GemLocationList.Clear();
		while(l_result == false)
		{
			int l_x = UnityEngine.Random.Range(0, m_BoardSize.width);
			int l_y = UnityEngine.Random.Range(0, m_BoardSize.height);
			
			if(m_Map.f_IsSpaceType(l_x, l_y) == false
				&& m_Map.f_HasType(l_x, l_y, MAP_ITEM_TYPE.TRUNK_BOTTOM) == false
				&& m_Map.f_HasType(l_x, l_y, MAP_ITEM_TYPE.TRUNK_RIGHT) == false
				&& m_GemMatrix[l_x, l_y].gemVisibleState == GEM_VISIBLE_STATE.NORMAL
				&& m_GemMatrix[l_x, l_y].gemInsideState != GEM_INSIDE_STATE.BRING_DOWN_ITEM)
			{
				Vector2i l_location = new Vector2i(l_x,l_y);
				if(m_GemLocationList.Contains(l_location) == false)
				{
					m_GemLocationList.Add(l_location);
					gemLocation.Add(m_GemMatrix[l_x,l_y].center);
					if(m_GemLocationList.Count == l_totalAttacked)
						l_result = true;
				}
			}
		}

		List<Vector2i> gemTarget = new List<Vector2i>();
		// Each shot starts above its target, at the gem's x plus 30*scale and a y of -30, and
		// falls onto the gem's centre.
		for(int i = 0; i < gemLocation.Count; i++)
			gemTarget.Add(new Vector2i(gemLocation[i].x + 30 * cGlobalSettings.Instance._Scale, -30));

		cSoundController.Instance.f_PlayMusic("gem_strike", true);
		cEffectController.Instance.f_Create_Shot_Effect( 	gemTarget, 
															gemLocation, 
															"particle_boulder_throw", 
															f_CallBackFunc_Skill_1_RealTime, 
															f_CallBackFunc_Skill_1);
		
		if(m_SelectedButtonID == m_HelperButtonID)
			f_LockHelperButton();
		else
			f_UpgradeButtonStateAfterPlaySkill(m_SelectedButtonID);
	}
	
	/// <summary>
	/// Targets are distinct random cells that are movable at centre, hold a basic gem and can be
	/// matched; the completion callback turns them into special gems.
	/// </summary>
	void f_Skill_2(int buttonID)
	{//chuyen X gem thanh special gem
		//x ngau nhien
		//shot, chuyen thanh x vien special gem
		
		m_GameObject_BoardEffect.SetActive(true);
		
		SKILL_DATA l_skillData = cDataManager.Instance.m_UserSkillDataManager.f_GetUserSkill(2);
		
		int l_level = 0;
		
		if(m_SelectedButtonID == m_HelperButtonID)
			l_level = m_HelperInfo.m_SkillLevel;
		else
			l_level = cDataManager.Instance.m_UserSkillDataManager.f_GetLevelSkillID(2);
		
		
		int l_totalAttacked = l_skillData.m_AdditionalValuesArray[l_level];
		
		bool l_result = false;
		List<Vector2i> gemLocation = new List<Vector2i>();
		
		m_GemLocationList.Clear();
		
		int l_x = 0; 
		int l_y = 0;
		while(l_result == false)
		{
			l_x = UnityEngine.Random.Range(0, m_BoardSize.width);
			l_y = UnityEngine.Random.Range(0, m_BoardSize.height);
			
			if(m_Map.f_IsCanMoveType(l_x, l_y, DIRECTION.CENTER)
				&& cConverter.Instance.f_IsBasicType(m_GemMatrix[l_x,l_y].gemType))
			{
				Vector2i l_location = new Vector2i(l_x,l_y);
				if( m_GemLocationList.Contains(l_location) == false
					&& m_GemMatrix[l_location.x,l_location.y].f_Is(CHECK_TYPE.CAN_BE_MATCH))
				{
					m_GemLocationList.Add(l_location);
					gemLocation.Add(m_GemMatrix[l_x,l_y].center);
					if(m_GemLocationList.Count == l_totalAttacked)
						l_result = true;
				}
			}
		}

		Vector2 l_start = f_ConvertUnitToPosition(m_UserSkillButtonDataArray[buttonID].m_GameObject.transform.position);

		cSoundController.Instance.f_PlayMusic("player_bullet_shot", true);
		cEffectController.Instance.f_Create_Shot_Effect(new Vector2i(l_start), 
														gemLocation, 
														f_CallBackFunc_Skill_2);
		
		if(m_SelectedButtonID == m_HelperButtonID)
			f_LockHelperButton();
		else
			f_UpgradeButtonStateAfterPlaySkill(m_SelectedButtonID);
	}
	
	/// <summary>
	/// Sets RICK_WORLD, which f_IsRichWorld reports, and adds a double-score entry that f_NewMoves
	/// ticks once per move and ends with END_OF_X2_SCORE.
	/// </summary>
	void f_Skill_3(int buttonID)
	{//nhan doi diem score
		
		m_PlayingSkillState = PLAYING_SKILL_STATE.RICK_WORLD;
		
		SKILL_DATA l_skillData = cDataManager.Instance.m_UserSkillDataManager.f_GetUserSkill(3);
		
		int l_level = 0;
		
		if(m_SelectedButtonID == m_HelperButtonID)
			l_level = m_HelperInfo.m_SkillLevel;
		else
			l_level = cDataManager.Instance.m_UserSkillDataManager.f_GetLevelSkillID(3);
		
		int l_totalAffected = l_skillData.m_AdditionalValuesArray[l_level];
		
		SKILL_AFFECT_COUNT_DOWN_INFO l_CountingInfo = new SKILL_AFFECT_COUNT_DOWN_INFO( SKILL_AFFECT_COUNT_DOWN_TYPE.X2, l_totalAffected, m_CallbackFunc);
		m_SkillAffectCountingDownList.Add(l_CountingInfo);
		
		f_UpgradeButtonStateAfterPlaySkill(buttonID);
		
		//set skill effect:
			
		
		cEffectController.Instance.f_Create_Passive_Skill_Effect(m_SkillPassivePosition, 
																cConverter.Instance.f_ConvertSkillToSpriteName(3, l_level), 
																f_CallBackFunc_Skill_3);
		
		if(m_SelectedButtonID == m_HelperButtonID)
			f_LockHelperButton();
		else
			f_UpgradeButtonStateAfterPlaySkill(m_SelectedButtonID);
	}
	
	/// <summary>
	/// Up to the target count is picked at random from bad locations, and each pick is removed from
	/// the list so it cannot repeat. Any remaining targets are filled with random distinct,
	/// matchable cells. Example: 3 targets with 1 bad location gives 1 bad cell and 2 random ones.
	/// Destruction happens in the final callback.
	/// </summary>
	void f_Skill_5(int buttonID)
	{//destroy bad object: if not then destroy 2 random gem
		
		m_GameObject_BoardEffect.SetActive(true);
		
		SKILL_DATA l_skillData = cDataManager.Instance.m_UserSkillDataManager.f_GetUserSkill(5);
		
		int l_level = 0;
		
		if(m_SelectedButtonID == m_HelperButtonID)
			l_level = m_HelperInfo.m_SkillLevel;
		else
			l_level = cDataManager.Instance.m_UserSkillDataManager.f_GetLevelSkillID(5);
		
		
		int l_totalAttacked = l_skillData.m_AdditionalValuesArray[l_level];
		
		List<Vector2i> l_BadLocation = f_FindBadLocations();
		
		m_GemLocationList.Clear();
		
		List<Vector2i> l_gemLocation = new List<Vector2i>();;
		
		int l_size = l_BadLocation.Count;
		if(l_size > l_totalAttacked)
			l_size = l_totalAttacked;
		
		for(int i = 0; i < l_size; i ++)
		{
			int l_index = UnityEngine.Random.Range(0, l_BadLocation.Count);
			
			l_gemLocation.Add(m_GemMatrix[l_BadLocation[l_index].x,l_BadLocation[l_index].y].center);
			
			m_GemLocationList.Add(l_BadLocation[l_index]);
			
			l_BadLocation.RemoveAt(l_index);
		}
		
		if(l_totalAttacked > l_size)
		{
			bool l_result = false;
			int l_x = 0; 
			int l_y = 0;
			while(l_result == false)
			{
				l_x = UnityEngine.Random.Range(0, m_BoardSize.width);
				l_y = UnityEngine.Random.Range(0, m_BoardSize.height);
				
				if(m_Map.f_IsCanMoveType(l_x, l_y, DIRECTION.CENTER))
				{
					Vector2i l_location = new Vector2i(l_x,l_y);
					if( m_GemLocationList.Contains(l_location) == false
						&& m_GemMatrix[l_location.x,l_location.y].f_Is(CHECK_TYPE.CAN_BE_MATCH))
					{
						l_gemLocation.Add(m_GemMatrix[l_x,l_y].center);
						m_GemLocationList.Add(l_location);
						if(m_GemLocationList.Count == l_totalAttacked)
							l_result = true;
					}
				}
			}
		}
		
		cSoundController.Instance.f_PlayMusic("player_bullet_shot", true);

		Vector2 l_start = f_ConvertUnitToPosition(m_UserSkillButtonDataArray[buttonID].m_GameObject.transform.position);

		cEffectController.Instance.f_Create_Shot_Effect(new Vector2i(l_start), 
														l_gemLocation, 
														"particle_boulder_throw",
														f_CallBackFunc_Skill_5_RealTime, 
														f_CallBackFunc_Skill_5);
		
		if(m_SelectedButtonID == m_HelperButtonID)
			f_LockHelperButton();
		else
			f_UpgradeButtonStateAfterPlaySkill(m_SelectedButtonID);
	}
	
	/// <summary>
	/// Appends a freeze entry. f_MoveFreeze_UpdateCountingAndCheckDone ticks it, and that method
	/// only looks at the last entry.
	/// </summary>
	void f_Skill_6(int buttonID)
	{//freezen moves
		
		m_GameObject_BoardEffect.SetActive(true);
		
		SKILL_DATA l_skillData = cDataManager.Instance.m_UserSkillDataManager.f_GetUserSkill(6);
		
		int l_level = 0;
		
		if(m_SelectedButtonID == m_HelperButtonID)
			l_level = m_HelperInfo.m_SkillLevel;
		else
			l_level = cDataManager.Instance.m_UserSkillDataManager.f_GetLevelSkillID(6);
		
		
		int l_totalAffected = l_skillData.m_AdditionalValuesArray[l_level];
		
		SKILL_AFFECT_COUNT_DOWN_INFO l_CountingInfo = new SKILL_AFFECT_COUNT_DOWN_INFO(SKILL_AFFECT_COUNT_DOWN_TYPE.FREEZE_MOVES, l_totalAffected, m_CallbackFunc);
		
		m_SkillAffectCountingDownList.Add(l_CountingInfo);
		
		//set skill effect:
		cEffectController.Instance.f_Create_Passive_Skill_Effect(m_SkillPassivePosition, 
																cConverter.Instance.f_ConvertSkillToSpriteName(6, l_level), 
																f_CallBackFunc_Skill_6);
		
		if(m_SelectedButtonID == m_HelperButtonID)
			f_LockHelperButton();
		else
			f_UpgradeButtonStateAfterPlaySkill(m_SelectedButtonID);
	}
	
	/// <summary>
	/// Uses the same cell rules as skill 2, with one more: no two chosen cells may share a row or a
	/// column.
	/// </summary>
	void f_Skill_7(int buttonID)
	{//tao 8 gem special
		//shot, chuyen thanh x vien special gem
		
		m_GameObject_BoardEffect.SetActive(true);
		
		SKILL_DATA l_skillData = cDataManager.Instance.m_UserSkillDataManager.f_GetUserSkill(7);
		
		int l_level = 0;
		
		if(m_SelectedButtonID == m_HelperButtonID)
			l_level = m_HelperInfo.m_SkillLevel;
		else
			l_level = cDataManager.Instance.m_UserSkillDataManager.f_GetLevelSkillID(7);
		
		
		int l_totalAttacked = l_skillData.m_AdditionalValuesArray[l_level];
		
		bool l_result = false;
		List<Vector2i> gemLocation = new List<Vector2i>();
		
		m_GemLocationList.Clear();
		
		int l_x = 0; 
		int l_y = 0;
		while(l_result == false)
		{
			l_x = UnityEngine.Random.Range(0, m_BoardSize.width);
			l_y = UnityEngine.Random.Range(0, m_BoardSize.height);
			
			if(m_Map.f_IsCanMoveType(l_x, l_y, DIRECTION.CENTER)
				&& cConverter.Instance.f_IsBasicType(m_GemMatrix[l_x,l_y].gemType))
			{
				Vector2i l_location = new Vector2i(l_x,l_y);
				if( m_GemLocationList.Contains(l_location) == false
					&& m_GemMatrix[l_location.x,l_location.y].f_Is(CHECK_TYPE.CAN_BE_MATCH))
				{
					bool l_check = false;
					for(int i = 0; i < m_GemLocationList.Count; i++)
					{
						if(m_GemLocationList[i].x == l_location.x ||
							m_GemLocationList[i].y == l_location.y)
						{
							l_check = true;
							break;
						}
					}
					
					if(l_check == false)
					{
						m_GemLocationList.Add(l_location);
						gemLocation.Add(m_GemMatrix[l_x,l_y].center);
						if(m_GemLocationList.Count == l_totalAttacked)
							l_result = true;
					}
				}
			}
		}

		Vector2 l_start = f_ConvertUnitToPosition(m_UserSkillButtonDataArray[buttonID].m_GameObject.transform.position);

		cSoundController.Instance.f_PlayMusic("player_bullet_shot", true);
		cEffectController.Instance.f_Create_Shot_Effect(new Vector2i(l_start), 
														gemLocation, 
														f_CallBackFunc_Skill_7);
		
		if(m_SelectedButtonID == m_HelperButtonID)
			f_LockHelperButton();
		else
			f_UpgradeButtonStateAfterPlaySkill(m_SelectedButtonID);
	}
	
	/// <summary>
	/// Spawns the black-hole effect at the marker's position and builds the move records.
	/// BLACK_HOLE makes f_Update animate the pull every frame and finish it through
	/// f_CallBackFunc_Skill_8.
	/// </summary>
	void f_Skill_8(int buttonID)
	{//quai vat hit -> destroy cac gem bi troi toi black hole -> look at black hole //đổi trạng thái phím
		
		m_BlackHole = (GameObject)UnityEngine.Object.Instantiate(cResourceController.Instance.f_LoadParticle("effect_blackhole"));
		
		m_BlackHole.transform.position = m_GameObject_BlackHoleEffect.transform.position;
		
		f_InitiationForBlackHole();
		
		cSoundController.Instance.f_PlayMusic("black_hole", true);
		
		m_PlayingSkillState = PLAYING_SKILL_STATE.BLACK_HOLE;

		if(m_SelectedButtonID == m_HelperButtonID)
			f_LockHelperButton();
		else
			f_UpgradeButtonStateAfterPlaySkill(m_SelectedButtonID);
	}
	
	/// <summary>
	/// Only arms the skill: it stores ID 9 and highlights the button. The strike happens on a later
	/// board click through f_UseSelectedSkill or f_UserPlaySecondClick.
	/// </summary>
	void f_Skill_9(int buttonID)
	{//cho phep user click vao Vi tri destroy 8 gem xung quanh ==> phim den 
		//phim bam se den len
		//bam 1 vi tri bat ky -> phóng sét -> destroy 8 gem xung quanh vi tri bi click
		//doi trang thai phím
		
		m_SelectedButtonID = buttonID;
		
		m_SelectedSkillID = 9;
		
		m_UserSkillButtonDataArray[buttonID].m_ButtonClickedController.f_SetButtonUserState(BUTTON_USER_STATE.HIGHLIGHT);
		
		if(m_SelectedButtonID == m_HelperButtonID)
			f_LockHelperButton();
		else
			f_UpgradeButtonStateAfterPlaySkill(m_SelectedButtonID);
	}
	
	/// <summary>
	/// Polled every frame from f_Update. For skill 9, a left-button press is turned into a board
	/// location, and a negative x counts as outside the board. A thunder effect starts on each
	/// non-space cell of the 3x3 block. Only the first effect carries the callback, so the
	/// destruction runs once.
	/// </summary>
	void f_UseSelectedSkill()
	{
		if(m_SelectedSkillID == -1)
			return;

		switch(m_SelectedSkillID)
		{
		#region Skill 9:
		case 9:
			if(Input.GetMouseButtonDown(0))
			{
				// Input.mousePosition counts y from the bottom of the screen, so it is flipped to
				// count from the top before conversion.
				m_SelectedLocation = m_PositionController.f_ConvertPositionToLocation(new Vector2i((int)Input.mousePosition.x, Screen.height - (int)Input.mousePosition.y));

				if(m_SelectedLocation.x >= 0 
					&& m_Map.f_IsCanMoveType(m_SelectedLocation.x, m_SelectedLocation.y, DIRECTION.CENTER))
				{
					m_UserSkillButtonDataArray[m_SelectedButtonID].m_ButtonClickedController.f_SetButtonUserState(BUTTON_USER_STATE.NORMAL);
					m_SelectedButtonID = -1;
					
					bool l_check = false;
					for(int i = -1; i < 2; i++)
					{
						for(int j = -1; j < 2; j++)
						{
							Vector2i container = new Vector2i(m_SelectedLocation.x + i, m_SelectedLocation.y + j);
							
							if(m_Map.f_IsSpaceType(container) == false )
							{
								if(l_check == false)
								{
									l_check = true;
									cEffectController.Instance.f_Create_Thunder_Effect(	m_PositionController.f_ConvertLocationToCenterPosition(container), 
																						f_CallBackFunc_Skill_9);
								}
								else
								{
									cEffectController.Instance.f_Create_Thunder_Effect(	m_PositionController.f_ConvertLocationToCenterPosition(container), 
																						null);
								}
							}
						}
					}
				}
			}
			break;
		#endregion
		}
	}
	
	/// <summary>
	/// Picks a random cell holding a gem of any collect goal that is not yet complete. A goal index
	/// is added once for every matching gem, so goals with more gems on the board are more likely
	/// to be chosen. Returns (-1,-1) when no such gem exists.
	/// </summary>
	Vector2i f_GetCollectTarget()
	{
		Vector2i l_returnLocation = new Vector2i(-1,-1);
		
		GAMEPLAY_DATA l_playingLevelGamplayData = cDataManager.Instance.m_GameplayDataManager.f_GetData_PlayingLevel();
		
		int l_totalCollectType = l_playingLevelGamplayData.m_CollectDataList.Count;
		
		
		List<int> l_collect  = new List<int>();
		
		for(int i = 0; i < l_totalCollectType; i++)
		{
			if(l_playingLevelGamplayData.m_CollectDataList[i].m_TotalNumber > l_playingLevelGamplayData.m_CollectDataList[i].m_CollectedNumber)
			{
				for(int x = 0; x < m_BoardSize.width; x++)
				{
					for(int y = 0; y < m_BoardSize.height; y++)
					{
						if(m_Map.f_IsCanMoveType(x, y, DIRECTION.CENTER))
						{
								COLLECT_TYPE l_type = cConverter.Instance.f_ConvertGemTypeToCollectType2(m_GemMatrix[x,y].gemType);
								if(l_type == l_playingLevelGamplayData.m_CollectDataList[i].m_CollectType)
								{
									l_collect.Add(i);
								}
						}
					}
				}
				
			}
		}
		
		if(l_collect.Count == 0)
			return l_returnLocation;
		
		int l_rand = l_collect[UnityEngine.Random.Range(0, l_collect.Count)];
		
		List<Vector2i> l_list = new List<Vector2i>();
		
		for(int x = 0; x < m_BoardSize.width; x++)
		{
			for(int y = 0; y < m_BoardSize.height; y++)
			{
				if(m_Map.f_IsCanMoveType(x, y, DIRECTION.CENTER))
				{
						COLLECT_TYPE l_type = cConverter.Instance.f_ConvertGemTypeToCollectType2(m_GemMatrix[x,y].gemType);
						if(l_type == l_playingLevelGamplayData.m_CollectDataList[l_rand].m_CollectType)
						{
							l_list.Add(new Vector2i(x,y));
						}
				}
			}
		}
		
		l_returnLocation = l_list[UnityEngine.Random.Range(0, l_list.Count)];
		
		return l_returnLocation;
	}
	
	/// <summary>
	/// Only the state arrays change here. f_SetActiveButtons reopens only PLAYING_SKILL locks and
	/// f_ChangeButtonState_Mana covers buttons 0–2, so neither reopens a HELPER lock.
	/// </summary>
	void f_LockHelperButton()
	{
		m_ButtonStateArray[m_HelperButtonID] = BUTTON_SKILL_STATE.LOCKING;
		m_ButtonLockingTypeArray[m_HelperButtonID] = BUTTON_LOCKING_TYPE.HELPER;
	}

	/// <summary>
	/// Scans every cell and collects those with a bad gem or a bad map item.
	/// </summary>
	List<Vector2i> f_FindBadLocations()
	{
		List<Vector2i> l_list = new List<Vector2i>();
		
		for(int x = 0; x < m_BoardSize.width; x++)
		{
			for(int y = 0; y < m_BoardSize.height; y++)
			{
				if(m_GemMatrix[x,y].f_Is(CHECK_TYPE.BAD_GEM) || m_Map.f_IsBadMapItem(x, y))
				{
					l_list.Add(new Vector2i(x,y));
				}
			}
		}
		
		return l_list;
	}
	
	#region call back func:
	/// <summary>
	/// The stun value is taken from skill 0's values at the helper's level or at the player's
	/// level, then NONE is reported.
	/// </summary>
	void f_CallBackFunc_Skill_0()
	{
		m_GameObject_BoardEffect.SetActive(false);

		if(m_SelectedButtonID == m_HelperButtonID)
		{
			SKILL_DATA l_skillData = cDataManager.Instance.m_UserSkillDataManager.f_GetUserSkill(0);
			GS_GamePlay.Instance.monsterSkillController.f_StunMonster(l_skillData.m_AdditionalValuesArray[m_HelperInfo.m_SkillLevel]);
		}
		else
		{
			SKILL_DATA l_skillData = cDataManager.Instance.m_UserSkillDataManager.f_GetUserSkill(0);
			int l_level = cDataManager.Instance.m_UserSkillDataManager.f_GetLevelSkillID(0);
			GS_GamePlay.Instance.monsterSkillController.f_StunMonster(l_skillData.m_AdditionalValuesArray[l_level]);
		}

		cEffectController.Instance.f_Monster_Hurt_Particle_Effect(m_MonsterPosition);
		
		m_CallbackFunc(COMMAND_TYPE.NONE);
	}
	
	
	/// <summary>
	/// Runs as each falling shot lands: the hit pixel position is turned into a cell and that gem
	/// is destroyed.
	/// </summary>
	void f_CallBackFunc_Skill_1_RealTime(Vector2i position)
	{
		Vector2i l_start = cPositionController.Instance.f_ConvertPositionToLocation(position);
		cEffectController.Instance.f_Monster_Hurt_Particle_Effect(position);
		cSoundController.Instance.f_PlayMusic("gem_strike_exploire", false);
		cDestroyController.Instance.f_DestroyGemAtLocation_Normal(l_start);
	}
		
	void f_CallBackFunc_Skill_1()
	{
		m_GameObject_BoardEffect.SetActive(false);
		m_CallbackFunc(COMMAND_TYPE.DESTROY_GEM);
	}
	
	/// <summary>
	/// The level sets the odds. Level 0 is 50/50 vertical or horizontal. Level 1 is 40% vertical,
	/// 40% horizontal and 20% bomb. Level 2 is 35%, 35%, 20% bomb and 10% magic. Any other level
	/// keeps BASIC. Example: a roll of 0.85 at level 2 gives a bomb.
	/// </summary>
	void f_CallBackFunc_Skill_2()
	{
		m_GameObject_BoardEffect.SetActive(false);
		
		int l_level = 0;
		
		if(m_SelectedButtonID == m_HelperButtonID)
			l_level = m_HelperInfo.m_SkillLevel;
		else
			l_level = cDataManager.Instance.m_UserSkillDataManager.f_GetLevelSkillID(2);
		
		for(int i = 0; i < m_GemLocationList.Count; i++)
		{
			cEffectController.Instance.f_Create_Change_Gem_Effect(m_GemMatrix[m_GemLocationList[i].x,m_GemLocationList[i].y].center, null);
			
			SPECIAL_GEM_TYPE l_type = SPECIAL_GEM_TYPE.BASIC;
			float l_rand = UnityEngine.Random.value;
			
			if(l_level == 0)
			{
				if(l_rand > 0.5f)
					l_type = SPECIAL_GEM_TYPE.VERTICAL;
				else
					l_type = SPECIAL_GEM_TYPE.HORIZON;
			}
			else if(l_level == 1)
			{
				if(l_rand < 0.4f)
					l_type = SPECIAL_GEM_TYPE.VERTICAL;
				else if(l_rand < 0.8f)
					l_type = SPECIAL_GEM_TYPE.HORIZON;
				else
					l_type = SPECIAL_GEM_TYPE.BOMB;
			}
			else if(l_level == 2)
			{
				if(l_rand < 0.35f)
					l_type = SPECIAL_GEM_TYPE.VERTICAL;
				else if(l_rand < 0.7f)
					l_type = SPECIAL_GEM_TYPE.HORIZON;
				else if(l_rand < 0.9f)
					l_type = SPECIAL_GEM_TYPE.BOMB;
				else
					l_type = SPECIAL_GEM_TYPE.MAGIC;
			}
				
			cConverter.Instance.f_ChangeToSpecial(m_GemLocationList[i], m_GemMatrix, l_type);
		}
		
		m_CallbackFunc(COMMAND_TYPE.NONE);
	}
	
	void f_CallBackFunc_Skill_3()
	{
		m_CallbackFunc(COMMAND_TYPE.EFFECT_SKILL_3_DONE);
	}
		
	void f_CallBackFunc_Skill_5_RealTime(Vector2i position)
	{
	}
	
	/// <summary>
	/// Destroys every stored target at once after the shot ends, then reports DESTROY_GEM.
	/// </summary>
	void f_CallBackFunc_Skill_5()
	{
		cSoundController.Instance.f_PlayMusic("gem_strike_exploire", true);
		
		m_GameObject_BoardEffect.SetActive(false);
		
		for(int i = 0; i < m_GemLocationList.Count; i++)
		{
			Vector2i l_container = m_GemLocationList[i];
			
				cDestroyController.Instance.f_DestroyGemAtLocation_Normal(l_container);
		}
		
		m_CallbackFunc(COMMAND_TYPE.DESTROY_GEM);
	}
		
	void f_CallBackFunc_Skill_6()
	{
		m_CallbackFunc(COMMAND_TYPE.EFFECT_SKILL_6_DONE);
	}
		
	/// <summary>
	/// Each chosen gem becomes a random vertical or horizontal special and is then destroyed
	/// straight away.
	/// </summary>
	void f_CallBackFunc_Skill_7()
	{
		m_GameObject_BoardEffect.SetActive(false);
		
		for(int i = 0; i < m_GemLocationList.Count; i++)
		{
			cEffectController.Instance.f_Create_Change_Gem_Effect(m_GemMatrix[m_GemLocationList[i].x,m_GemLocationList[i].y].center, null);
			
			if(UnityEngine.Random.value > 0.5f)
				cConverter.Instance.f_ChangeToSpecial(m_GemLocationList[i], m_GemMatrix, SPECIAL_GEM_TYPE.VERTICAL);
			else
				cConverter.Instance.f_ChangeToSpecial(m_GemLocationList[i], m_GemMatrix, SPECIAL_GEM_TYPE.HORIZON);
			
			cDestroyController.Instance.f_DestroyGemAtLocation_Normal(m_GemLocationList[i]);
		}
		
		m_CallbackFunc(COMMAND_TYPE.DESTROY_GEM);
	}
	
	/// <summary>
	/// Runs after every pulled object has arrived. It removes the effect and its sound, clears the
	/// map items and gems taken by the black hole, and reports DESTROY_GEM.
	/// </summary>
	void f_CallBackFunc_Skill_8()
	{
		UnityEngine.Object.Destroy(m_BlackHole);
		cSoundController.Instance.f_StopAndDestroyMusic("black_hole");
		
		m_Map.f_DestroyMapItemAffectByBlackHole();
		
		cDestroyController.Instance.f_Destroy_Gem_By_Black_Hole();
		
		m_CallbackFunc(COMMAND_TYPE.DESTROY_GEM);
	}
	
	/// <summary>
	/// Destroys every non-space cell in the 3x3 block around the clicked location.
	/// </summary>
	void f_CallBackFunc_Skill_9()
	{
		m_GameObject_BoardEffect.SetActive(false);
		
		for(int i = -1; i < 2; i++)
		{
			for(int j = -1; j < 2; j++)
			{
				Vector2i container = new Vector2i(m_SelectedLocation.x + i, m_SelectedLocation.y + j);
				
				if(m_Map.f_IsSpaceType(container) == false )
				{
					cDestroyController.Instance.f_DestroyGemAtLocation_Normal(container);
				}
			}
		}
		
		
		m_CallbackFunc(COMMAND_TYPE.DESTROY_GEM);
	}
	#endregion
	
	/// <summary>
	/// Builds one move per visible gem, and one per map-item piece other than glass layers and
	/// space. A gem starts at its top-left plus half a gem; a piece starts at its centre plus half
	/// a gem. The time is distance divided by (speed*scale), and the deltas are pixels per second.
	/// Example: 300 pixels at speed 100 and scale 1 takes 3 s at 100 px/s.
	/// </summary>
	void f_InitiationForBlackHole()
	{
		m_MoveObjectList.Clear();
		
		Vector2i l_gemSize = cGlobalSettings.Instance._GemSize;
		
		Vector2i l_blackholePos = cGlobalSettings.f_ConvertUnitToPixel(new Vector2(m_GameObject_BlackHoleEffect.transform.position.x, m_GameObject_BlackHoleEffect.transform.position.y));
		
		
		for(int x = 0; x < m_BoardSize.width; x++)
		{
			for(int y = 0; y < m_BoardSize.height; y++)
			{	
				if(m_GemMatrix[x,y].f_Is(CHECK_TYPE.VISIBLE))
				{
					
					MOVE_OBJECT_STRUCT l_move = new MOVE_OBJECT_STRUCT();
					l_move.f_Initiation();
					
					l_move.m_Location = new Vector2i(x, y);
					
					Vector2i l_vitri = m_GemMatrix[x, y].positionTopLeft;
					l_vitri.x += l_gemSize.width / 2;
					l_vitri.y += l_gemSize.height / 2;
					l_move.m_StartPosition = l_vitri;
					
					Vector2 l_sub = new Vector2(l_blackholePos.x -l_vitri.x, l_blackholePos.y - l_vitri.y);
					l_move.m_TotalTimeToMove = l_sub.magnitude / ( m_BlackHole_GemMoveSpeed * cGlobalSettings.Instance._Scale);
					l_move.m_DeltaX = (l_blackholePos.x -l_vitri.x) / l_move.m_TotalTimeToMove;
					l_move.m_DeltaY = (l_blackholePos.y -l_vitri.y) / l_move.m_TotalTimeToMove;
					
					l_move.m_IsGemType = true;
					
					m_MoveObjectList.Add(l_move);
				}
				
				cMapItemInfo l_mapItemInfo = m_Map.f_GetMapItemInfo(x,y);
				
				m_PieceTypeAndSpriteXList = l_mapItemInfo.m_PieceTypeAndSpriteXList;
				
				for(int i = 0; i < m_PieceTypeAndSpriteXList.Count; i++)
				{
					if(m_PieceTypeAndSpriteXList[i].m_MapItemType != MAP_ITEM_TYPE.GLASS_1_LAYER
						&& m_PieceTypeAndSpriteXList[i].m_MapItemType != MAP_ITEM_TYPE.GLASS_2_LAYER
						&& m_PieceTypeAndSpriteXList[i].m_MapItemType != MAP_ITEM_TYPE.SPACE)
					{
						
						MOVE_OBJECT_STRUCT l_move = new MOVE_OBJECT_STRUCT();
						l_move.f_Initiation();
						
						l_move.m_Location = new Vector2i(x, y);
					
						Vector2i l_vitri = m_PieceTypeAndSpriteXList[i].m_Unit._positionCenter;
						
						l_vitri.x += l_gemSize.width / 2;
						l_vitri.y += l_gemSize.height / 2;
						
						l_move.m_StartPosition = l_vitri;
						
						Vector2 l_sub = new Vector2(l_blackholePos.x -l_vitri.x, l_blackholePos.y - l_vitri.y);
						l_move.m_TotalTimeToMove = l_sub.magnitude / ( m_BlackHole_GemMoveSpeed * cGlobalSettings.Instance._Scale);
						l_move.m_DeltaX = (l_blackholePos.x -l_vitri.x) / l_move.m_TotalTimeToMove;
						l_move.m_DeltaY = (l_blackholePos.y -l_vitri.y) / l_move.m_TotalTimeToMove;
						
						l_move.m_IsGemType = false;
						l_move.m_SpriteX = m_PieceTypeAndSpriteXList[i].m_Unit;
						
						m_MoveObjectList.Add(l_move);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns true while any object is still moving and false once all have arrived, including
	/// when there are none. The position is start plus elapsed time times delta, truncated. On
	/// arrival, a piece's sprite is unloaded and its map item cleared, while a gem stays where it
	/// is. The struct is written back only when a move finishes.
	/// </summary>
	public bool f_UpdateBlackHole()
	{
		bool l_result = true;
		
		for(int i = 0; i < m_MoveObjectList.Count; i++)
		{
			MOVE_OBJECT_STRUCT l_move = m_MoveObjectList[i];
			
			if(l_move.m_IsDone)
				continue;
				
			l_result = false;

			float l_timePass = Time.time - l_move.m_MoveStartTime;
			
			Vector2i l_position = new Vector2i(0,0);
			l_position.x = l_move.m_StartPosition.x + (int) (l_timePass * l_move.m_DeltaX);
			l_position.y = l_move.m_StartPosition.y + (int)(l_timePass * l_move.m_DeltaY);
			
			if(l_move.m_IsGemType)
				m_GemMatrix[l_move.m_Location.x,l_move.m_Location.y].f_SetPositionCenter(l_position);
			else
				l_move.m_SpriteX.f_SetPositionCenter(l_position);
			
			if(l_timePass >= l_move.m_TotalTimeToMove)
			{
				if(!l_move.m_IsGemType)
				{
					l_move.m_SpriteX.f_UnloadResource();
					l_move.m_SpriteX = null;
					
					m_Map.f_ClearMapItem_BlackHole(l_move.m_Location);
				}
				
				l_move.m_IsDone = true;
				
				m_MoveObjectList[i] = l_move;
			}
		}
		
		if(l_result)
			return false;
		
		return true;
	}
	
}
