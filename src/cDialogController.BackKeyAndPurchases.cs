/*
 * Handles the back key for whichever dialog is open and decides if it was consumed. It also
 * credits runes and saves after a store purchase, and picks the analytics category and screen log
 * for each dialog type. It reopens earlier dialogs from a record of sub-dialogs held in
 * m_SubDialogTypeController. m_DialogType is the shared state most methods switch on.
 * f_Private_CheckAndBuyItem records the current dialog before a purchase starts, so
 * f_Private_ShowLastSubDialog can return to it after f_Public_PurchaseSuccess runs. Back-key
 * branches also call the world map, data manager and tutorial singletons, so the order of those
 * calls matters.
 */
using UnityEngine;

public partial class cDialogController : MonoBehaviour
{
	#region New Swtich Booster flow
	/// <summary>
	/// Finds a direct child of the current dialog whose name equals the given object's name and
	/// hides it. Matching is by name, not by reference. The loop stops at the first match, so only
	/// one child is hidden even if several share the name, and nothing changes if none match.
	/// </summary>
	public void f_SwitchBoosterInfo_EffectDone(GameObject t_gameObject)
	{
		foreach(Transform _t in m_Current_Dialog_GameObject.transform)
		{
			if(_t.name == t_gameObject.name)
			{
				_t.gameObject.SetActive(false);
				break;
			}
		}
	}
	#endregion

	#region public
	/// <summary>
	/// Returns true when the back key was handled by the open dialog and false otherwise. An active
	/// tutorial always blocks it. An open cross-promote overlay is closed before the dialog type is
	/// checked. Each branch below returns true, so only dialog types not listed reach the final
	/// false.
	/// </summary>
	public bool f_Public_ProcessBackkey()
	{
		if(cTutorialController.Instance.f_IsHasTutorial())
		{
			return false;
		}

		// The overlay is closed and the key consumed without touching the dialog under it, so a
		// second press is needed to act on that dialog.
		if(cCrossPromote.Instance._showingAds)
		{
			cCrossPromote.Instance.f_Close();
			return true;
		}

		switch(m_DialogType)
		{
		case DIALOG_TYPE.UNLOCK_SKILL:
		{
			// Backing out of the skill unlock returns to the level-complete dialog and clears any
			// pending share state.
			f_DeleteCurrentDialog();
			f_ShowDialog(DIALOG_TYPE.GAMEPLAY_COMPLETED);
			
			m_SharingFacebookState = SHARE_FACEBOOK_STATE.NONE;
			return true;
		}
		case DIALOG_TYPE.SKILLBOOK:
		{
			// After the skill book closes, tutorial 05 is checked and tutorial 14 is switched off
			// if it is current, before the previous dialog is reopened.
			f_DeleteCurrentDialog();
			// lock tutorial 05
			cTutorialController.Instance.f_CheckAndShowTutorial(TUTORIAL_TYPE.T05_CLICK_PLAY_BUTTON);
			
			// thiết lập lại tutorial 14
			if(cTutorialController.Instance.f_GetCurrentTutorial() == TUTORIAL_TYPE.T14_BACK_WORLD_MAP_TIME)
			{
				cTutorialController.Instance.f_TurnOffTutorial();
			}
			f_Private_ShowLastSubDialog();
			
			// The save only runs once nothing else is on screen and an upgrade is pending. The
			// flag is cleared before saving, so a later back press does not start a second save.
			// The "btn1_close" argument is what the save callback receives.
			if(!f_HasDialog() && m_HasUpgrade)
			{
				ARGUMENTS _arg = new ARGUMENTS();
				_arg.f_Initiation();
				_arg.f_Add("btn1_close");
				m_HasUpgrade = false;
				cDataManager.Instance.f_Public_SaveData(false, f_CallbackAction_SaveDataToCloud, _arg);
			}
			
			return true;
		}
		case DIALOG_TYPE.OUT_OF_MOVE:
		{
			// Backing out of the out-of-moves offer counts as giving up: the lose music starts and
			// the failed dialog replaces it.
			f_DeleteCurrentDialog();
			cSoundController.Instance.f_PlayMusic("lose", true);
			f_ShowDialog(DIALOG_TYPE.FAILED);
			return true;
		}
		case DIALOG_TYPE.EXIT_CONFIRM:
		case DIALOG_TYPE.EXIT_TUTORIAL_CONFIRM:
		case DIALOG_TYPE.RETRY_CONFIRM:
		case DIALOG_TYPE.RETRY_AND_EXIT_TUTORIAL_CONFIRM:
		{
			// Every confirmation dialog opened from the in-game menu returns to that menu instead
			// of simply closing.
			f_DeleteCurrentDialog();
			f_ShowDialog(DIALOG_TYPE.IN_GAME_MENU);
			return true;
		}
		case DIALOG_TYPE.EXIT_BATTLE_CONFIRM:
		{
			f_DeleteCurrentDialog();
			f_ShowDialog(DIALOG_TYPE.IN_GAME_MENU_BATTLE);
			return true;
		}
		//====================================== dialog: show last subdialog
		case DIALOG_TYPE.BUY_MORE_COIN:
		case DIALOG_TYPE.BUY_ENERGY:
		case DIALOG_TYPE.GOAL_TARGET_INFO:
		case DIALOG_TYPE.OUT_OF_COIN:
		case DIALOG_TYPE.FREE_GOLD_RECEIVED:
		case DIALOG_TYPE.FAIL_IAP:
		{
			// These dialogs are opened on top of another one; going back closes them and reopens
			// whatever was recorded before them.
			f_Private_ShowLastSubDialog();
			return true;
		}
		case DIALOG_TYPE.BUY_MORE_RUNE:
		{
			// If the rune shop was opened from out-of-moves, going back declines the offer. That
			// record entry is dropped and the failed dialog is shown, rather than reopening
			// out-of-moves.
			if (m_SubDialogTypeController._lastSubDialog == DIALOG_TYPE.OUT_OF_MOVE)
			{
				f_DeleteCurrentDialog();
				m_SubDialogTypeController.f_RemoveLastSubDialogType();
				cSoundController.Instance.f_PlayMusic("lose", true);
				f_ShowDialog(DIALOG_TYPE.FAILED);
			}
			else
			{
				f_Private_ShowLastSubDialog();
			}
			
			return true;
		}
		case DIALOG_TYPE.REQUEST_LOGIN_FACEBOOK:
		{
			f_DeleteCurrentDialog();
			// The previous dialog is reopened only when it was FAILED or GAMEPLAY_COMPLETED, and
			// its record entry is removed after showing it. For any other previous dialog, back
			// just closes this one.
			if(
				m_SubDialogTypeController._lastSubDialog == DIALOG_TYPE.FAILED || 
				m_SubDialogTypeController._lastSubDialog == DIALOG_TYPE.GAMEPLAY_COMPLETED 
			)
			{
				f_ShowDialog(m_SubDialogTypeController._lastSubDialog);
				m_SubDialogTypeController.f_RemoveLastSubDialogType();
			}
			return true;
		}
		case DIALOG_TYPE.MORE_GAME:
		{
			f_DeleteCurrentDialog();
			cCrossPromote.Instance.f_Close();
			return true;
		}
		//====================================== dialog: close dialog
		case DIALOG_TYPE.SETTING:
		case DIALOG_TYPE.CREDIT:
		case DIALOG_TYPE.IN_GAME_MENU:
		case DIALOG_TYPE.IN_GAME_MENU_BATTLE:
		case DIALOG_TYPE.MESSAGE:
		case DIALOG_TYPE.BUY_HAMMER:
		case DIALOG_TYPE.BUY_MAGIC:
		case DIALOG_TYPE.BOSS_EVENT:
		case DIALOG_TYPE.BOSS_EVENT_TIME_OUT:
		case DIALOG_TYPE.START_BOSS:
		case DIALOG_TYPE.FACEBOOK_LOGIN_FAIL:
		case DIALOG_TYPE.ASK_FRIEND:
		case DIALOG_TYPE.BATTLE:
		case DIALOG_TYPE.START_BATTLE:
		case DIALOG_TYPE.BATTLE_SELECT_FRIEND:
		case DIALOG_TYPE.BATTLE_SEARCHING:
		case DIALOG_TYPE.EXIT_GAME:
		case DIALOG_TYPE.ENTER_GIFTCODE:
		case DIALOG_TYPE.LOCK_ACCOUNT:
		{
			// These dialogs have nothing to return to, so back only deletes them.
			f_DeleteCurrentDialog();
			return true;
		}
		//====================================== dialog: exit dialog
		case DIALOG_TYPE.START_GAMEPLAY:
		{
			f_DeleteCurrentDialog();
			// Backing out of the start dialog leaves for the world map only while in gameplay,
			// where it was opened for a retry. Opened from the world map, it just closes. The
			// retry flag and start-up boosters are reset before the state changes.
			if (cMain.Instance.f_GetGameState() == GAME_STATE.GAMEPLAY)
			{
				m_IsRetryGame = false;
				cDataManager.Instance.m_BoosterDataManager.f_ResetStartUpBooster();

				cMain.Instance.f_ChangeGameState(GAME_STATE.WORLDMAP);
				GS_WorldMap.Instance.f_Public_NeedToRefreshServerData();
			}
			return true;
		}
		case DIALOG_TYPE.GAMEPLAY_COMPLETED:
		case DIALOG_TYPE.BATTLE_COMPLETE:
		case DIALOG_TYPE.BATTLE_WIN:
		case DIALOG_TYPE.BATTLE_LOSE:
		{
			// Completion and battle-result dialogs end the session. Start-up boosters are reset,
			// the game returns to the world map and fresh server data is requested.
			f_DeleteCurrentDialog();
			
			cDataManager.Instance.m_BoosterDataManager.f_ResetStartUpBooster();
			
			cMain.Instance.f_ChangeGameState(GAME_STATE.WORLDMAP);
			GS_WorldMap.Instance.f_Public_NeedToRefreshServerData();
			
			m_SharingFacebookState = SHARE_FACEBOOK_STATE.NONE;
			
			return true;
		}
		case DIALOG_TYPE.FAILED:
		{
			f_DeleteCurrentDialog();
			
			cDataManager.Instance.m_BoosterDataManager.f_ResetStartUpBooster();
			cMain.Instance.f_ChangeGameState(GAME_STATE.WORLDMAP);
			GS_WorldMap.Instance.f_Public_NeedToRefreshServerData();
			
			return true;
		}
		case DIALOG_TYPE.HELPER:
		{
			f_Private_ShowLastSubDialog();
			// lock tutorial 05.
			cTutorialController.Instance.f_CheckAndShowTutorial(TUTORIAL_TYPE.T05_CLICK_PLAY_BUTTON);
			return true;
		}
		case DIALOG_TYPE.CONFLICT_DATA:
		{
			f_DeleteCurrentDialog();
			cNetworkController.Instance.f_Public_SetSyncData(false);
			return true;
		}
		case DIALOG_TYPE.GIFT_LV5:
		{
			// Back still grants this gift: 5 runes plus the level-5 booster gift, and the world
			// map counters refresh. Closing with the back key therefore does not skip the reward.
			cDataManager.Instance.f_AddRunes(5);
			cDataManager.Instance.m_BoosterDataManager.f_Public_GiftLV5();
			GS_WorldMap.Instance.f_Public_UpdateValues();
			
			f_DeleteCurrentDialog();
			// hiển thị thông báo rateus
			if (
				GS_WorldMap.Instance._IsShowRateUs ||
				cDataManager.Instance.m_GameplayDataManager.f_GetPlayingLevel() == 4
				)
			{
				GS_WorldMap.Instance.f_Public_SetShowRateUs(false);
				f_ShowDialog(DIALOG_TYPE.RATE_US);
			}
			
			m_SharingFacebookState = SHARE_FACEBOOK_STATE.NONE;

			return true;
		}
		case DIALOG_TYPE.RATE_US:
		{
			f_DeleteCurrentDialog();
			return true;
		}
		case DIALOG_TYPE.GET_GIFTCODE:
		{
			// Back claims the gift code just as the claim button does. This runs before the dialog
			// is deleted, so f_Private_Button_Category still sees GET_GIFTCODE and returns
			// "BUTTON_DIALOG_GET_GIFTCODE".
			googleAnalytics.LogEvent(
				f_Private_Button_Category(),
				"CLICK",
				"BTN_CLAIM_REWARD_GIFTCODE",
				0L
			);
			cDataManager.Instance.f_Public_ProcessGiftCode();
			GS_WorldMap.Instance.f_Public_UpdateValues();
			f_DeleteCurrentDialog();
			return true;
		}
		case DIALOG_TYPE.GET_IAP:
		{
			// DIALOG_TYPE.GET_IAP
			f_DeleteCurrentDialog();
			// After the purchase result dialog closes, the world map is asked to check in-app
			// purchases again.
			GS_WorldMap.Instance.f_Public_CheckAgainIAP();
			return true;
		}
		case DIALOG_TYPE.CONNECTING_TO_SERVER:
		{
			// This dialog is not deleted here; the network controller handles back while a
			// connection is in progress, and the key still counts as handled.
			cNetworkController.Instance.f_Series_Backkey();
			return true;
		}
		}

		return false;
	}
		
	/// <summary>
	/// Runs after the store reports a completed purchase. Each product id maps to a buy-button key,
	/// and the rune amount comes from f_GetRunesFromBuyMoreCoinsDialog; for example "pack4.99" maps
	/// to "btn1_buy_rune2", which credits 115 runes. Product ids not listed are ignored.
	/// </summary>
	public void f_Public_PurchaseSuccess(string item_id)
	{
		switch(item_id)
		{
		case "com.mibetor.runemania.pack0.99":
		{
			// This first branch does not call f_DeleteCurrentDialog. Closing the current dialog is
			// left to f_Private_ShowLastSubDialog, which calls f_CloseCurrentDialog before
			// reopening the earlier dialog.
			cDataManager.Instance.f_AddRunes(f_GetRunesFromBuyMoreCoinsDialog("btn1_buy_rune0"));
			cDataManager.Instance.f_IncreaseTotalTimesCashSpend();
			cDataManager.Instance.f_Public_SetAlreadyBuy();
			GS_WorldMap.Instance.f_Public_UpdateValues();
			
			ARGUMENTS _arg = new ARGUMENTS();
			_arg.f_Initiation();
			_arg.f_Add("btn1_buy_rune0");
			// The button key is passed to the save callback as its argument, together with the
			// false flag.
			cDataManager.Instance.f_Public_SaveData(false, f_CallbackAction_SaveDataToCloud, _arg);

			// show lại dialog trước đó.
			f_Private_ShowLastSubDialog();
			
			break;
		}
		case "com.mibetor.runemania.pack1.99":
		{
			// Each branch runs the same steps: credit runes, count a cash spend, mark that the
			// player has bought, refresh the world map values, delete the dialog, save, then
			// reopen the dialog recorded when buying started.
			cDataManager.Instance.f_AddRunes(f_GetRunesFromBuyMoreCoinsDialog("btn1_buy_rune1"));
			cDataManager.Instance.f_IncreaseTotalTimesCashSpend();
			cDataManager.Instance.f_Public_SetAlreadyBuy();
			GS_WorldMap.Instance.f_Public_UpdateValues();
			f_DeleteCurrentDialog();
			
			ARGUMENTS _arg = new ARGUMENTS();
			_arg.f_Initiation();
			_arg.f_Add("btn1_buy_rune1");
			cDataManager.Instance.f_Public_SaveData(false, f_CallbackAction_SaveDataToCloud, _arg);

			f_Private_ShowLastSubDialog();
			break;
		}
		case "com.mibetor.runemania.pack4.99":
		{
			cDataManager.Instance.f_AddRunes(f_GetRunesFromBuyMoreCoinsDialog("btn1_buy_rune2"));
			cDataManager.Instance.f_IncreaseTotalTimesCashSpend();
			cDataManager.Instance.f_Public_SetAlreadyBuy();
			GS_WorldMap.Instance.f_Public_UpdateValues();
			f_DeleteCurrentDialog();
			ARGUMENTS _arg = new ARGUMENTS();
			_arg.f_Initiation();
			_arg.f_Add("btn1_buy_rune2");
			cDataManager.Instance.f_Public_SaveData(false, f_CallbackAction_SaveDataToCloud, _arg);

			f_Private_ShowLastSubDialog();
			break;
		}
		case "com.mibetor.runemania.pack9.99":
		{
			cDataManager.Instance.f_AddRunes(f_GetRunesFromBuyMoreCoinsDialog("btn1_buy_rune3"));
			cDataManager.Instance.f_IncreaseTotalTimesCashSpend();
			cDataManager.Instance.f_Public_SetAlreadyBuy();
			GS_WorldMap.Instance.f_Public_UpdateValues();
			f_DeleteCurrentDialog();
			
			ARGUMENTS _arg = new ARGUMENTS();
			_arg.f_Initiation();
			_arg.f_Add("btn1_buy_rune3");
			cDataManager.Instance.f_Public_SaveData(false, f_CallbackAction_SaveDataToCloud, _arg);

			f_Private_ShowLastSubDialog();
			break;
		}
		case "com.mibetor.runemania.pack19.99":
		{
			cDataManager.Instance.f_AddRunes(f_GetRunesFromBuyMoreCoinsDialog("btn1_buy_rune4"));
			cDataManager.Instance.f_IncreaseTotalTimesCashSpend();
			cDataManager.Instance.f_Public_SetAlreadyBuy();
			GS_WorldMap.Instance.f_Public_UpdateValues();
			f_DeleteCurrentDialog();
			ARGUMENTS _arg = new ARGUMENTS();
			_arg.f_Initiation();
			_arg.f_Add("btn1_buy_rune4");
			cDataManager.Instance.f_Public_SaveData(false, f_CallbackAction_SaveDataToCloud, _arg);

			f_Private_ShowLastSubDialog();
			break;
		}
		}
	}
	#endregion

	#region private method
	/// <summary>
	/// Gives the analytics category for a button press on the current dialog, read from
	/// m_DialogType rather than a parameter. Callers therefore log before the dialog is deleted or
	/// replaced. Any type not listed gets "BUTTON_DIALOG_UNKNOWN".
	/// </summary>
	private string f_Private_Button_Category()
	{
		switch(m_DialogType)
		{
			case DIALOG_TYPE.BUY_MORE_COIN:
				return "BUTTON_DIALOG_BUY_MORE_COIN";
			case DIALOG_TYPE.BUY_MORE_RUNE:
				return "BUTTON_DIALOG_BUY_MORE_RUNE";
			case DIALOG_TYPE.BUY_ENERGY:
				return "BUTTON_DIALOG_BUY_ENERGY";
			case DIALOG_TYPE.START_GAMEPLAY:
				return "BUTTON_DIALOG_START_GAMEPLAY";
			case DIALOG_TYPE.OUT_OF_MOVE:
				return "BUTTON_DIALOG_OUT_OF_MOVE";
			case DIALOG_TYPE.FAILED:
				return "BUTTON_DIALOG_FAILED";
			case DIALOG_TYPE.GAMEPLAY_COMPLETED:
				return "BUTTON_DIALOG_COMPLETED";
			case DIALOG_TYPE.SETTING:
				return "BUTTON_DIALOG_SETTING";
			case DIALOG_TYPE.CREDIT:
				return "BUTTON_DIALOG_CREDIT";
			case DIALOG_TYPE.SKILLBOOK:
				return "BUTTON_DIALOG_SKILLBOOK";
			case DIALOG_TYPE.IN_GAME_MENU:
				return "BUTTON_DIALOG_IN_GAME_MENU";
			case DIALOG_TYPE.IN_GAME_MENU_BATTLE:
				return "BUTTON_DIALOG_IN_GAME_MENU_BATTLE";
			case DIALOG_TYPE.MESSAGE:
				return "BUTTON_DIALOG_MESSAGE";
			case DIALOG_TYPE.BUY_HAMMER:
				return "BUTTON_DIALOG_BUY_HAMMER";
			case DIALOG_TYPE.BUY_MAGIC:
				return "BUTTON_DIALOG_BUY_MAGIC";
			case DIALOG_TYPE.GOAL_TARGET_INFO:
				return "BUTTON_DIALOG_GOAL_TARGET_INFO";
			case DIALOG_TYPE.OUT_OF_COIN:
				return "BUTTON_DIALOG_OUT_OF_COIN";
			case DIALOG_TYPE.EXIT_CONFIRM:
				return "BUTTON_DIALOG_EXIT_CONFIRM";
			case DIALOG_TYPE.EXIT_TUTORIAL_CONFIRM:
				return "BUTTON_DIALOG_EXIT_TUTORIAL_CONFIRM";
			case DIALOG_TYPE.RETRY_CONFIRM:
				return "BUTTON_DIALOG_RETRY_CONFIRM";
			case DIALOG_TYPE.RETRY_AND_EXIT_TUTORIAL_CONFIRM:
				return "BUTTON_DIALOG_RETRY_AND_EXIT_TUTORIAL_CONFIRM";
			case DIALOG_TYPE.EXIT_BATTLE_CONFIRM:
				return "BUTTON_DIALOG_EXIT_BATTLE_CONFIRM";
			case DIALOG_TYPE.UNLOCK_SKILL:
				return "BUTTON_DIALOG_UNLOCK_SKILL";
			case DIALOG_TYPE.NO_MORE_SHUFFLE:
				return "BUTTON_DIALOG_NO_MORE_SHUFFLE";
			case DIALOG_TYPE.BOSS_EVENT:
				return "BUTTON_DIALOG_BOSS_EVENT";
			case DIALOG_TYPE.BOSS_EVENT_TIME_OUT:
				return "BUTTON_DIALOG_BOSS_EVENT_TIME_OUT";
			case DIALOG_TYPE.START_BOSS:
				return "BUTTON_DIALOG_START_BOSS";
			case DIALOG_TYPE.FACEBOOK_LOGIN_FAIL:
				return "BUTTON_DIALOG_FACEBOOK_LOGIN_FAIL";
			case DIALOG_TYPE.REQUEST_LOGIN_FACEBOOK:
				return "BUTTON_DIALOG_REQUEST_LOGIN_FACEBOOK";
			case DIALOG_TYPE.HELPER:
				return "BUTTON_DIALOG_HELPER";
			case DIALOG_TYPE.CONNECTING_TO_SERVER_FAIL:
				return "BUTTON_DIALOG_CONNECTING_TO_SERVER_FAIL";
			case DIALOG_TYPE.CONNECTING_TO_SERVER:
				return "BUTTON_DIALOG_CONNECTING_TO_SERVER";
			case DIALOG_TYPE.ASK_FRIEND:
				return "BUTTON_DIALOG_ASK_FRIEND";
			case DIALOG_TYPE.BATTLE:
				return "BUTTON_DIALOG_BATTLE";
			case DIALOG_TYPE.START_BATTLE:
				return "BUTTON_DIALOG_START_BATTLE";
			case DIALOG_TYPE.BATTLE_SELECT_FRIEND:
				return "BUTTON_DIALOG_BATTLE_SELECT_FRIEND";
			case DIALOG_TYPE.BATTLE_COMPLETE:
				return "BUTTON_DIALOG_BATTLE_COMPLETE";
			case DIALOG_TYPE.BATTLE_WIN:
				return "BUTTON_DIALOG_BATTLE_WIN";
			case DIALOG_TYPE.BATTLE_LOSE:
				return "BUTTON_DIALOG_BATTLE_LOSE";
			case DIALOG_TYPE.BATTLE_SEARCHING:
				return "BUTTON_DIALOG_BATTLE_SEARCHING";
			case DIALOG_TYPE.CONFLICT_DATA:
				return "BUTTON_DIALOG_CONFLICT_DATA";
			case DIALOG_TYPE.GIFT_LV5:
				return "BUTTON_DIALOG_GIFT_LV5";
			case DIALOG_TYPE.RATE_US:
				return "BUTTON_DIALOG_RATE_US";
			case DIALOG_TYPE.EXIT_GAME:
				return "BUTTON_DIALOG_EXIT_GAME";
			case DIALOG_TYPE.MORE_GAME:
				return "BUTTON_DIALOG_MORE_GAME";
			case DIALOG_TYPE.FREE_GOLD_RECEIVED:
				return "BUTTON_DIALOG_FREE_GOLD_RECEIVED";
			case DIALOG_TYPE.ENTER_GIFTCODE:
				return "BUTTON_DIALOG_ENTER_GIFTCODE";
			case DIALOG_TYPE.GET_GIFTCODE:
				return "BUTTON_DIALOG_GET_GIFTCODE";
			case DIALOG_TYPE.GET_IAP:
				return "BUTTON_DIALOG_GET_IAP";
			case DIALOG_TYPE.FAIL_IAP:
				return "BUTTON_DIALOG_FAIL_IAP";
			case DIALOG_TYPE.LOCK_ACCOUNT:
				return "BUTTON_DIALOG_LOCK_ACCOUNT";
		}
		
		return "BUTTON_DIALOG_UNKNOWN";
	}
	
	/// <summary>
	/// Logs a screen view for the given dialog type, and for some types also asks cMain to show the
	/// banner ad. Types not listed here log nothing and show no banner.
	/// </summary>
	private void f_Private_TrackingAndAdmob(DIALOG_TYPE dialogType)
	{
		switch(dialogType)
		{
		
		case DIALOG_TYPE.BUY_MORE_COIN:
		{
			cMain.Instance.f_Public_ShowAds_Banner();
			googleAnalytics.LogScreen("DIALOG_BUY_MORE_COIN");
			break;
		}
		case DIALOG_TYPE.BUY_MORE_RUNE:
		{
			googleAnalytics.LogScreen("DIALOG_BUY_MORE_RUNE");
			break;
		}
		case DIALOG_TYPE.BUY_ENERGY:
		{
			cMain.Instance.f_Public_ShowAds_Banner();
			googleAnalytics.LogScreen("DIALOG_BUY_ENERGY");
			break;
		}
		case DIALOG_TYPE.START_GAMEPLAY:
		case DIALOG_TYPE.START_BOSS:
		case DIALOG_TYPE.START_BATTLE:
		{
			// These three types share one case; only START_GAMEPLAY also shows the banner.
			if(dialogType == DIALOG_TYPE.START_BATTLE)
			{
				googleAnalytics.LogScreen("DIALOG_START_BATTLE");
			}
			else
			if(dialogType == DIALOG_TYPE.START_BOSS)
			{
				googleAnalytics.LogScreen("DIALOG_START_BOSS");
			}
			else
			if(dialogType == DIALOG_TYPE.START_GAMEPLAY)
			{
				cMain.Instance.f_Public_ShowAds_Banner();
				googleAnalytics.LogScreen("DIALOG_START_GAMEPLAY");
			}

			break;
		}
		case DIALOG_TYPE.FAILED:
		{
			googleAnalytics.LogScreen("DIALOG_FAILED");
			break;
		}
		case DIALOG_TYPE.GAMEPLAY_COMPLETED:
		{
			googleAnalytics.LogScreen("DIALOG_COMPLETE");
			break;
		}
		case DIALOG_TYPE.SETTING:
		{
			cMain.Instance.f_Public_ShowAds_Banner();
			googleAnalytics.LogScreen("DIALOG_SETTING");
			break;
		}
		case DIALOG_TYPE.CREDIT:
		{
			cMain.Instance.f_Public_ShowAds_Banner();
			googleAnalytics.LogScreen("DIALOG_CREDIT");
			break;
		}
		case DIALOG_TYPE.SKILLBOOK:
		{
			cMain.Instance.f_Public_ShowAds_Banner();
			googleAnalytics.LogScreen("DIALOG_SKILLBOOK");
			break;
		}
		case DIALOG_TYPE.IN_GAME_MENU:
		{
			// The in-game menu logs its screen without a banner; the battle version of the menu
			// shows one.
			googleAnalytics.LogScreen("DIALOG_IGM");
			break;
		}
		case DIALOG_TYPE.IN_GAME_MENU_BATTLE:
		{
			cMain.Instance.f_Public_ShowAds_Banner();
			googleAnalytics.LogScreen("DIALOG_IGM_BATTLE");
			break;
		}
		case DIALOG_TYPE.MESSAGE:
		{
			cMain.Instance.f_Public_ShowAds_Banner();
			googleAnalytics.LogScreen("DIALOG_MESSAGE");
			break;
		}
		case DIALOG_TYPE.BUY_HAMMER:
		{
			googleAnalytics.LogScreen("DIALOG_BUY_HAMMER");
			break;
		}
		case DIALOG_TYPE.BUY_MAGIC:
		{
			googleAnalytics.LogScreen("DIALOG_BUY_MAGIC");
			break;
		}
		case DIALOG_TYPE.GOAL_TARGET_INFO:
		{
			cMain.Instance.f_Public_ShowAds_Banner();
			googleAnalytics.LogScreen("DIALOG_GOAL_TARGET_INFO");
			break;
		}
		case DIALOG_TYPE.OUT_OF_COIN:
		{
			googleAnalytics.LogScreen("DIALOG_OUT_OF_COIN");
			break;
		}
		case DIALOG_TYPE.OUT_OF_MOVE:
		{
			googleAnalytics.LogScreen("DIALOG_OUT_OF_MOVE");
			break;
		}
		case DIALOG_TYPE.EXIT_CONFIRM:
		case DIALOG_TYPE.RETRY_CONFIRM:
		{
			// A shared case where each type logs its own screen name; neither shows a banner.
			if(dialogType == DIALOG_TYPE.RETRY_CONFIRM)
			{
				googleAnalytics.LogScreen("DIALOG_RETRY_CONFIRM");
			}
			else
			if(dialogType == DIALOG_TYPE.EXIT_CONFIRM)
			{
				googleAnalytics.LogScreen("DIALOG_EXIT_CONFIRM");
			}
			break;
		}
		case DIALOG_TYPE.EXIT_TUTORIAL_CONFIRM:
		case DIALOG_TYPE.RETRY_AND_EXIT_TUTORIAL_CONFIRM:
		{
			if(dialogType == DIALOG_TYPE.RETRY_AND_EXIT_TUTORIAL_CONFIRM)
			{
				googleAnalytics.LogScreen("DIALOG_RETRY_AND_EXIT_TUTORIAL_CONFIRM");
			}
			else
			if(dialogType == DIALOG_TYPE.EXIT_TUTORIAL_CONFIRM)
			{
				googleAnalytics.LogScreen("DIALOG_EXIT_TUTORIAL_CONFIRM");
			}
			break;
		}
		case DIALOG_TYPE.EXIT_BATTLE_CONFIRM:
		{
			googleAnalytics.LogScreen("DIALOG_EXIT_BATTLE_CONFIRM");
			break;
		}
		case DIALOG_TYPE.UNLOCK_SKILL:
		{
			googleAnalytics.LogScreen("DIALOG_UNLOCK_SKILL");
			break;
		}
		case DIALOG_TYPE.NO_MORE_SHUFFLE:
		{
			googleAnalytics.LogScreen("DIALOG_NO_MORE_SHUFFLE");
			break;
		}
		case DIALOG_TYPE.BOSS_EVENT:
		{
			googleAnalytics.LogScreen("DIALOG_BOSS_EVENT");
			break;
		}
		case DIALOG_TYPE.BOSS_EVENT_TIME_OUT:
		{
			googleAnalytics.LogScreen("DIALOG_BOSS_EVENT_TIME_OUT");
			break;
		}
		case DIALOG_TYPE.HELPER:
		{
			cMain.Instance.f_Public_ShowAds_Banner();
			googleAnalytics.LogScreen("DIALOG_HELPER");
			break;
		}
		case DIALOG_TYPE.CONNECTING_TO_SERVER_FAIL:
		{
			googleAnalytics.LogScreen("DIALOG_CONNECTING_TO_SERVER_FAIL");
			break;
		}
		case DIALOG_TYPE.CONNECTING_TO_SERVER:
		{
			googleAnalytics.LogScreen("DIALOG_CONNECTING_TO_SERVER");
			break;
		}
		case DIALOG_TYPE.ASK_FRIEND:
		{
			googleAnalytics.LogScreen("DIALOG_ASK_FRIEND");
			break;
		}
		case DIALOG_TYPE.BATTLE:
		{
			googleAnalytics.LogScreen("DIALOG_BATTLE");
			break;
		}
		case DIALOG_TYPE.BATTLE_SELECT_FRIEND:
		{
			googleAnalytics.LogScreen("DIALOG_BATTLE_SELECT_FRIEND");
			break;
		}
		case DIALOG_TYPE.BATTLE_COMPLETE:
		{
			googleAnalytics.LogScreen("DIALOG_BATTLE_COMPLETE");
			break;
		}
		case DIALOG_TYPE.BATTLE_WIN:
		{
			googleAnalytics.LogScreen("DIALOG_BATTLE_WIN");
			break;
		}
		case DIALOG_TYPE.BATTLE_LOSE:
		{
			googleAnalytics.LogScreen("DIALOG_BATTLE_LOSE");
			break;
		}
		case DIALOG_TYPE.REQUEST_LOGIN_FACEBOOK:
		{
			googleAnalytics.LogScreen("DIALOG_REQUEST_LOGIN_FACEBOOK");
			break;
		}
		case DIALOG_TYPE.FACEBOOK_LOGIN_FAIL:
		{
			googleAnalytics.LogScreen("DIALOG_FACEBOOK_LOGIN_FAIL");
			break;
		}
		case DIALOG_TYPE.BATTLE_SEARCHING:
		{
			googleAnalytics.LogScreen("DIALOG_BATTLE_SEARCHING");
			break;
		}
		case DIALOG_TYPE.CONFLICT_DATA:
		{
			googleAnalytics.LogScreen("DIALOG_CONFLICT_DATA");
			break;
		}
		case DIALOG_TYPE.GIFT_LV5:
		{
			googleAnalytics.LogScreen("DIALOG_GIFT_LV5");
			break;
		}
		case DIALOG_TYPE.RATE_US:
		{
			googleAnalytics.LogScreen("DIALOG_RATE_US");
			break;
		}
		case DIALOG_TYPE.EXIT_GAME:
		{
			googleAnalytics.LogScreen("DIALOG_EXIT_GAME");
			break;
		}
		case DIALOG_TYPE.MORE_GAME:
		{
			googleAnalytics.LogScreen("DIALOG_MORE_GAME");
			break;
		}
		case DIALOG_TYPE.FREE_GOLD_RECEIVED:
		{
			googleAnalytics.LogScreen("DIALOG_FREE_GOLD_RECEIVED");
			break;
		}
		case DIALOG_TYPE.ENTER_GIFTCODE:
		{
			googleAnalytics.LogScreen("DIALOG_ENTER_GIFTCODE");
			break;
		}
		case DIALOG_TYPE.GET_GIFTCODE:
		{
			cMain.Instance.f_Public_ShowAds_Banner();
			googleAnalytics.LogScreen("DIALOG_GET_GIFTCODE");
			break;
		}
		case DIALOG_TYPE.GET_IAP:
		{
			cMain.Instance.f_Public_ShowAds_Banner();
			googleAnalytics.LogScreen("DIALOG_GET_IAP");
			break;
		}
		case DIALOG_TYPE.FAIL_IAP:
		{
			googleAnalytics.LogScreen("DIALOG_FAIL_IAP");
			break;
		}
		case DIALOG_TYPE.LOCK_ACCOUNT:
		{
			googleAnalytics.LogScreen("DIALOG_LOCK_ACCOUNT");
			break;
		}

		}
	}
	
	/// <summary>
	/// Turns a buy-button key into a rune amount: rune0 gives 20, rune1 45, rune2 115, rune3 240
	/// and rune4 500. Any other key returns 0, so an unknown key credits nothing.
	/// </summary>
	private int f_GetRunesFromBuyMoreCoinsDialog(string buyButton)
	{
		switch(buyButton)
		{
			case "btn1_buy_rune0":
			{
				return 20;
			}
			case "btn1_buy_rune1":
			{
				return 45;
			}
			case "btn1_buy_rune2":
			{
				return 115;
			}
			case "btn1_buy_rune3":
			{
				return 240;
			}
			case "btn1_buy_rune4":
			{
				return 500;
			}
		}
		return 0;
	}
	
	private void f_Private_CheckAndBuyItem(string sku)
	{
		// The current dialog is recorded first, so after a successful purchase
		// f_Private_ShowLastSubDialog can come back to it.
		m_SubDialogTypeController.f_InsertSubDialogType(m_DialogType);
		
		// If the purchase manager already holds this SKU, its stored server name and token are
		// sent for verification instead of buying again. Otherwise a new store purchase starts
		// with the developer payload from the global settings.
		if(cDataManager.Instance.m_PurchaseManager.f_Public_HasItem_SKU(sku))
		{
			string _server_name = string.Empty;
			string _token = string.Empty;
			cDataManager.Instance.m_PurchaseManager.f_Public_GetItem_SKU(sku,ref _server_name,ref _token);
			cMain.Instance.f_Public_VerifyAndLogIAP(sku,_server_name,_token,false);
		}
		else
		{
			Soomla.Store.StoreInventory.BuyItem(sku,cGlobalSettings.Instance.m_DeveloperPayload);
		}
	}
	
	private void f_Private_ShowLastSubDialog()
	{
		// The type is copied before closing because the close may change m_DialogType. The loop
		// below compares against this copy.
		DIALOG_TYPE _continue_popup = (DIALOG_TYPE)m_DialogType;
		f_CloseCurrentDialog();
		
		#region các popup cần mở lại lần 2. vì ở lần đầu tiên hiển thị, có add dữ liệu. nếu mở lại đầu tiên thì lại add thêm. ko biết pp nào hay hơn.
		// BATTLE, START_GAMEPLAY, FAILED, START_BOSS and START_BATTLE are reopened through their
		// own show calls, using the remembered chip, element or battle id. A recorded FAILED
		// reopens the start-gameplay dialog, not the failed one.
		if(m_SubDialogTypeController._lastSubDialog == DIALOG_TYPE.BATTLE)
		{
			m_SubDialogTypeController.f_RemoveLastSubDialogType();
			f_ShowDialog(DIALOG_TYPE.BATTLE);
		}
		else
		if(
			m_SubDialogTypeController._lastSubDialog == DIALOG_TYPE.START_GAMEPLAY ||
			m_SubDialogTypeController._lastSubDialog == DIALOG_TYPE.FAILED
			)
		{
			m_SubDialogTypeController.f_RemoveLastSubDialogType();
			f_ShowDialog_StartGamePlay(m_OldChipID);
		}
		else
		if(m_SubDialogTypeController._lastSubDialog == DIALOG_TYPE.START_BOSS)
		{
			m_SubDialogTypeController.f_RemoveLastSubDialogType();
			f_ShowDialog_StartBoss(m_OldElementID);
		}
		else
		if(m_SubDialogTypeController._lastSubDialog == DIALOG_TYPE.START_BATTLE)
		{
			m_SubDialogTypeController.f_RemoveLastSubDialogType();
			f_ShowDialog_StartBattle(m_OldBattleID);
		}
		//==================================
		else
		#endregion
		if(m_SubDialogTypeController._hasSubDialog)
		{
			// Removes recorded entries from the end until it finds one that differs from the
			// dialog just closed, shows that one, and stops; reaching NONE also stops the loop.
			// For example, closing BUY_MORE_COIN with a record of SETTING, BUY_MORE_COIN drops the
			// duplicate entry and then shows SETTING.
			bool _isEnd = false;
			while(_isEnd == false)
			{
				DIALOG_TYPE _temp_dialog_type = m_SubDialogTypeController._lastSubDialog;
				if(_temp_dialog_type != DIALOG_TYPE.NONE)
				{
					m_SubDialogTypeController.f_RemoveLastSubDialogType();
					if(_continue_popup != _temp_dialog_type)
					{
						_isEnd = true;
						f_ShowDialog(_temp_dialog_type);	
					}
				}
				else
				{
					_isEnd = true;
				}
			}
		}
	}
	#endregion
}
