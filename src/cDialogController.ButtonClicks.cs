/*
 * Dispatches the release of a dialog button, identified by its name string, to the action that
 * button stands for. Four guards run first and can drop the click. Two name prefixes for skill
 * slots are tested next, and then one large switch holds every other button. Most cases log an
 * analytics click, delete the open dialog, and then show another dialog, change the game state, or
 * spend coins, runes or energy. The cases share a few fields: m_DialogType (the dialog being acted
 * on), m_SubDialogTypeController (dialogs recorded to come back to), m_IsRetryGame (whether play
 * restarts through f_Retry or through a state change), m_SharingFacebookState and
 * m_ConnectingLayer.
 */
using UnityEngine;
using Soomla.Store;

public partial class cDialogController : MonoBehaviour {
	/// <summary>
	/// Reads buttonName mostly by exact match, so a renamed button silently stops working.
	/// iGameObject is only read by the cases that need the pressed object, such as skill slots,
	/// list rows and friend selection.
	/// </summary>
	public void f_ButtonUnClicked(string buttonName, GameObject iGameObject) {

		// The tutorial controller can veto any button, so only the buttons the current tutorial
		// step allows get past this point.
		if(!cTutorialController.Instance.f_CanProcessForDialogButton(buttonName)) {
			return;
		}

		// While a share is running, every button except the two share-result buttons is ignored.
		// Those two set the state back to NONE, so the result layer must be dismissed before
		// anything else responds.
		if(m_SharingFacebookState != SHARE_FACEBOOK_STATE.NONE && buttonName != "btn1_share_success" && buttonName != "btn1_share_failed") {
			return;
		}

		// m_ConnectingLayer is set to true by btn1_send_gift_code. As long as it stays true, every
		// button, close buttons included, is ignored.
		if(m_ConnectingLayer) {
			return;
		}

		// Input is also dropped while the cross-promote ad is showing.
		if (cCrossPromote.Instance._showingAds) {
			return;
		}

		// This uses Contains rather than equality, so any name holding "btn5_lvl" takes this path.
		// It is tested before the switch, so such names never reach a switch case. The tutorial
		// check runs after the skill change, so step T13 sees the new equipment.
		if(buttonName.Contains("btn5_lvl")) {
			f_ChangeSkill(buttonName, iGameObject);
			cTutorialController.Instance.f_CheckAndShowTutorial(TUTORIAL_TYPE.T13_EQUIP_SKILL);
		}
		else if(buttonName.Contains("btn6_skill_book")) {
			// Same prefix rule as above, for names holding "btn6_skill_book".
			f_RemoveSkill(buttonName, iGameObject);
		}
		else {
			// There is no default case, so an unknown button name does nothing at all, not even an
			// analytics log.
			switch (buttonName) {
			case "btn1_resume":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_RESUME");

					// Resume only removes the dialog, and the game underneath carries on.
					f_DeleteCurrentDialog();
				}
				break;
			case "btn1_igm_setting":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_IN_GAME_MENU_SETTING");

					f_DeleteCurrentDialog();

					// The settings dialog replaces the in-game menu instead of stacking on it.
					// Closing settings goes through the plain-delete group of btn1_close, so it
					// does not reopen the menu.
					f_ShowDialog(DIALOG_TYPE.SETTING);
				}
				break;
			case "btn1_next":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_NEXT");

					// The tutorial is switched off before leaving, so no tutorial step stays
					// pending into the world map.
					cTutorialController.Instance.f_TurnOffTutorial();

					f_DeleteCurrentDialog();

					// Clearing the retry flag makes the next btn1_play change the game state
					// instead of calling GS_GamePlay.f_Retry on a level that is no longer loaded.
					// Several exits below repeat this same order: delete the dialog, clear the
					// flag, reset the startup boosters, switch to WORLDMAP, then ask for fresh
					// server data.
					m_IsRetryGame = false;

					cDataManager.Instance.m_BoosterDataManager.f_ResetStartUpBooster();

					// The refresh request comes after the state change, so the world map is the
					// active state when it is told to reload.
					cMain.Instance.f_ChangeGameState(GAME_STATE.WORLDMAP);
					GS_WorldMap.Instance.f_Public_NeedToRefreshServerData();
				}
				break;
			// What close does depends on m_DialogType, read here while it still names the dialog
			// being closed.
			case "btn1_close":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_CLOSE");

					if(cMain.Instance.f_GetGameState() == GAME_STATE.WORLDMAP) {
						// Messages on the world map are updated before the dialog-specific step,
						// for every dialog type.
						GS_WorldMap.Instance.f_Public_UpdateMessage();
					}

					// A dialog type with no case here, such as RATE_US or CONNECTING_TO_SERVER, is
					// left open by btn1_close.
					switch (m_DialogType) {
					case DIALOG_TYPE.UNLOCK_SKILL:
						{
							f_DeleteCurrentDialog();

							// Closing the skill-unlock dialog goes on to the level-complete dialog
							// instead of back to the map.
							f_ShowDialog(DIALOG_TYPE.GAMEPLAY_COMPLETED);
						}
						break;
					case DIALOG_TYPE.SKILLBOOK:
						{
							// The skill book was opened by btn1_change_skill, which recorded the
							// dialog underneath it. That dialog is shown again below.
							f_DeleteCurrentDialog();

							//Tutorial
							if(cTutorialController.Instance.f_GetCurrentTutorial() == TUTORIAL_TYPE.T04_BACK_START_GAME_DIALOG) {
								// The tutorial moves on only from the two steps that lead through
								// the skill book: T04 goes to T05, and T14 goes to T15. Any other
								// step is left as it is.
								cTutorialController.Instance.f_CheckAndShowTutorial(TUTORIAL_TYPE.T05_CLICK_PLAY_BUTTON);
							}
							else if(cTutorialController.Instance.f_GetCurrentTutorial() == TUTORIAL_TYPE.T14_BACK_WORLD_MAP_TIME) {
								cTutorialController.Instance.f_CheckAndShowTutorial(TUTORIAL_TYPE.T15_CLICK_CHIP_2_BUTTON);
							}

							f_Private_ShowLastSubDialog();

							// A save is made only when nothing is open after returning and an
							// upgrade happened while the book was up. m_HasUpgrade is cleared
							// before the save call, so a second close cannot start a second save.
							if(!f_HasDialog() && m_HasUpgrade)
							{
								ARGUMENTS arg = new ARGUMENTS();
		                        arg.f_Initiation();
		                        // The button name travels in ARGUMENTS, so
		                        // f_CallbackAction_SaveDataToCloud can tell which action started
		                        // the save.
		                        arg.f_Add(buttonName);
								m_HasUpgrade = false;

								cDataManager.Instance.f_Public_SaveData(false, f_CallbackAction_SaveDataToCloud, arg);
							}
						}
						break;
					case DIALOG_TYPE.OUT_OF_MOVE:
						{
							f_DeleteCurrentDialog();
							
							// Closing the out-of-moves offer counts as giving up. The "lose" music
							// starts before the FAILED dialog is shown.
							cSoundController.Instance.f_PlayMusic("lose");
							
							f_ShowDialog(DIALOG_TYPE.FAILED);
						}
						break;
					case DIALOG_TYPE.EXIT_CONFIRM:
					case DIALOG_TYPE.EXIT_TUTORIAL_CONFIRM:
					case DIALOG_TYPE.RETRY_CONFIRM:
					case DIALOG_TYPE.RETRY_AND_EXIT_TUTORIAL_CONFIRM:
					case DIALOG_TYPE.EXIT_BATTLE_CONFIRM:
						{
							// Cancelling any exit or retry confirmation returns to an in-game
							// menu. NORMAL data gets the normal menu, and every other data type
							// gets the battle menu.
							f_DeleteCurrentDialog();

							if(cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.NORMAL) {
								f_ShowDialog(DIALOG_TYPE.IN_GAME_MENU);
							}
							else {
								f_ShowDialog(DIALOG_TYPE.IN_GAME_MENU_BATTLE);
							}
						}
						break;
					case DIALOG_TYPE.BUY_MORE_COIN:
					case DIALOG_TYPE.BUY_MORE_RUNE:
					case DIALOG_TYPE.BUY_ENERGY:
					case DIALOG_TYPE.GOAL_TARGET_INFO:
					case DIALOG_TYPE.OUT_OF_COIN:
					case DIALOG_TYPE.FREE_GOLD_RECEIVED:
					case DIALOG_TYPE.FAIL_IAP:
						{
							// These buy and info dialogs are opened after the caller records its
							// own dialog. This case calls f_Private_ShowLastSubDialog without
							// calling f_DeleteCurrentDialog. For example, after a failed btn1_buy1
							// on BUY_HAMMER, closing BUY_MORE_RUNE leads back toward BUY_HAMMER.
							f_Private_ShowLastSubDialog();
						}
						break;
					case DIALOG_TYPE.REQUEST_LOGIN_FACEBOOK:
						{
							f_DeleteCurrentDialog();

							// Only a recorded FAILED or GAMEPLAY_COMPLETED is restored and removed
							// from the record. Any other recorded type, such as one left by
							// btn1_share elsewhere, stays recorded and nothing is shown.
							if(m_SubDialogTypeController._lastSubDialog == DIALOG_TYPE.FAILED || m_SubDialogTypeController._lastSubDialog == DIALOG_TYPE.GAMEPLAY_COMPLETED) {
								f_ShowDialog(m_SubDialogTypeController._lastSubDialog);
								m_SubDialogTypeController.f_RemoveLastSubDialogType();
							}
						}
						break;
					case DIALOG_TYPE.MORE_GAME:
						{
							f_DeleteCurrentDialog();

							// The cross-promote controller is closed together with its dialog.
							cCrossPromote.Instance.f_Close();
						}
						break;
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
							// These dialogs close with no follow-up step.
							f_DeleteCurrentDialog();
						}
						break;
					case DIALOG_TYPE.START_GAMEPLAY:
						{
							f_DeleteCurrentDialog();
							// START_GAMEPLAY is also opened during play by replay and retry.
							// Closing it there leaves the level for the world map, while closing
							// it on the world map only removes it.
							if(cMain.Instance.f_GetGameState() == GAME_STATE.GAMEPLAY) {
								m_IsRetryGame = false;

								cDataManager.Instance.m_BoosterDataManager.f_ResetStartUpBooster();

								cMain.Instance.f_ChangeGameState(GAME_STATE.WORLDMAP);
								GS_WorldMap.Instance.f_Public_NeedToRefreshServerData();
							}
						}
						break;
					case DIALOG_TYPE.GAMEPLAY_COMPLETED:
					case DIALOG_TYPE.BATTLE_COMPLETE:
					case DIALOG_TYPE.BATTLE_WIN:
					case DIALOG_TYPE.BATTLE_LOSE:
						{
							// Closing any result dialog ends the level through the shared
							// world-map exit.
							f_DeleteCurrentDialog();

							m_IsRetryGame = false;

							cDataManager.Instance.m_BoosterDataManager.f_ResetStartUpBooster();

							cMain.Instance.f_ChangeGameState(GAME_STATE.WORLDMAP);
							GS_WorldMap.Instance.f_Public_NeedToRefreshServerData();
						}
						break;
					case DIALOG_TYPE.FAILED:
						{
							// FAILED takes the same exit as the result dialogs above.
							f_DeleteCurrentDialog();

							m_IsRetryGame = false;

							cDataManager.Instance.m_BoosterDataManager.f_ResetStartUpBooster();

							cMain.Instance.f_ChangeGameState(GAME_STATE.WORLDMAP);
							GS_WorldMap.Instance.f_Public_NeedToRefreshServerData();
						}
						break;
					case DIALOG_TYPE.HELPER:
						{
							// The helper list returns to the dialog recorded by btn1_helper, and
							// then tutorial step T05 is checked.
							f_Private_ShowLastSubDialog();

							cTutorialController.Instance.f_CheckAndShowTutorial(TUTORIAL_TYPE.T05_CLICK_PLAY_BUTTON);
						}
						break;
					case DIALOG_TYPE.GET_IAP:
						{
							f_DeleteCurrentDialog();
							// After the IAP dialog closes, the world map is asked to check the
							// purchase state again.
							GS_WorldMap.Instance.f_Public_CheckAgainIAP();
						}
						break;
					}
				}
				break;
			case "btn1_buy0":
				{
					// The rune-to-coin exchanges all run at 25 coins per rune: 20→500, 40→1000,
					// 100→2500, 200→5000 and 400→10000. The last number sent to analytics is the
					// pack index.
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_BUY0", 0);
					// m_DialogType is copied before the delete, so the shortfall branch can still
					// record which dialog to come back to.
					DIALOG_TYPE lSelf = m_DialogType;
					f_DeleteCurrentDialog();	
					// The test is >=, so exactly 20 runes is enough and leaves 0. With 19 runes
					// nothing is spent.
					if(cDataManager.Instance._totalRunes>=20)
					{
						cDataManager.Instance.f_AddCoins(500);
						cDataManager.Instance.f_SubRunes(20);
						GS_WorldMap.Instance.f_Public_UpdateValues();
						// Each purchase is saved locally right away, before the previous dialog is
						// shown again.
						cDataManager.Instance.f_Public_SaveDataToLocal();
						f_Private_ShowLastSubDialog();
					}
					else
					{
						// On a shortfall, the dialog that was just deleted is recorded and the
						// rune shop opens. Closing the shop returns through the buy and info group
						// of btn1_close.
						m_SubDialogTypeController.f_InsertSubDialogType(lSelf);
						f_ShowDialog(DIALOG_TYPE.BUY_MORE_RUNE);
					}
				}
				break;
			case "btn1_buy1":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_BUY1", 1);
					DIALOG_TYPE lSelf = m_DialogType;
					f_DeleteCurrentDialog();	
					// Same flow as btn1_buy0, at 40 runes for 1000 coins.
					if(cDataManager.Instance._totalRunes>=40)
					{
						cDataManager.Instance.f_AddCoins(1000);
						cDataManager.Instance.f_SubRunes(40);
						GS_WorldMap.Instance.f_Public_UpdateValues();
						cDataManager.Instance.f_Public_SaveDataToLocal();
						f_Private_ShowLastSubDialog();
					}
					else
					{
						m_SubDialogTypeController.f_InsertSubDialogType(lSelf);
						f_ShowDialog(DIALOG_TYPE.BUY_MORE_RUNE);
					}
				}
				break;
			case "btn1_buy2":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_BUY2", 2);
					DIALOG_TYPE lSelf = m_DialogType;
					f_DeleteCurrentDialog();	
					// Same flow, at 100 runes for 2500 coins.
					if(cDataManager.Instance._totalRunes>=100)
					{
						cDataManager.Instance.f_AddCoins(2500);
						cDataManager.Instance.f_SubRunes(100);
						GS_WorldMap.Instance.f_Public_UpdateValues();
						cDataManager.Instance.f_Public_SaveDataToLocal();
						f_Private_ShowLastSubDialog();
					}
					else
					{
						m_SubDialogTypeController.f_InsertSubDialogType(lSelf);
						f_ShowDialog(DIALOG_TYPE.BUY_MORE_RUNE);
					}
				}
				break;
			case "btn1_buy3":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_BUY3", 3);
					DIALOG_TYPE lSelf = m_DialogType;
					f_DeleteCurrentDialog();	
					// Same flow, at 200 runes for 5000 coins.
					if(cDataManager.Instance._totalRunes>=200)
					{
						cDataManager.Instance.f_AddCoins(5000);
						cDataManager.Instance.f_SubRunes(200);
						GS_WorldMap.Instance.f_Public_UpdateValues();
						cDataManager.Instance.f_Public_SaveDataToLocal();
						f_Private_ShowLastSubDialog();
					}
					else
					{
						m_SubDialogTypeController.f_InsertSubDialogType(lSelf);
						f_ShowDialog(DIALOG_TYPE.BUY_MORE_RUNE);
					}
				}
				break;
			case "btn1_buy4":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_BUY4", 4);
					DIALOG_TYPE lSelf = m_DialogType;
					f_DeleteCurrentDialog();	
					// Same flow, at 400 runes for 10000 coins.
					if(cDataManager.Instance._totalRunes>=400)
					{
						cDataManager.Instance.f_AddCoins(10000);
						cDataManager.Instance.f_SubRunes(400);
						GS_WorldMap.Instance.f_Public_UpdateValues();
						cDataManager.Instance.f_Public_SaveDataToLocal();
						f_Private_ShowLastSubDialog();
					}
					else
					{
						m_SubDialogTypeController.f_InsertSubDialogType(lSelf);
						f_ShowDialog(DIALOG_TYPE.BUY_MORE_RUNE);
					}
				}
				break;
			case "btn1_buy_rune0":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_BUY_RUNE0", 0);
					// When cGlobalSettings.m_Cheat is set, the purchase-success handler runs at
					// once with a fixed product id and the method returns, so no store request is
					// made.
					if (cGlobalSettings.Instance.m_Cheat == true) {
						f_Public_PurchaseSuccess ("com.mibetor.runemania.pack0.99");
						return;
					}
					// Otherwise the store item id from cStoreImplement goes to
					// f_Private_CheckAndBuyItem. Its result arrives outside this method.
					f_Private_CheckAndBuyItem(cStoreImplement.MIBETOR_PACK0.ItemId);
				}
				break;
			case "btn1_buy_rune1":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_BUY_RUNE1", 1);
					// Same pattern for the second rune pack.
					if (cGlobalSettings.Instance.m_Cheat == true) {
						f_Public_PurchaseSuccess ("com.mibetor.runemania.pack1.99");
						return;
					}
					f_Private_CheckAndBuyItem(cStoreImplement.MIBETOR_PACK1.ItemId);
				}
				break;
			case "btn1_buy_rune2":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_BUY_RUNE2", 2);
					// Same pattern for the third rune pack.
					if (cGlobalSettings.Instance.m_Cheat == true) {
						f_Public_PurchaseSuccess ("com.mibetor.runemania.pack4.99");
						return;
					}
					f_Private_CheckAndBuyItem(cStoreImplement.MIBETOR_PACK2.ItemId);
				}
				break;
			case "btn1_buy_rune3":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_BUY_RUNE3", 3);
					// Same pattern for the fourth rune pack.
					if (cGlobalSettings.Instance.m_Cheat == true) {
						f_Public_PurchaseSuccess ("com.mibetor.runemania.pack9.99");
						return;
					}
					f_Private_CheckAndBuyItem(cStoreImplement.MIBETOR_PACK3.ItemId);
				}
				break;
			case "btn1_buy_rune4":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_BUY_RUNE4", 4);
					// Same pattern for the fifth rune pack.
					if (cGlobalSettings.Instance.m_Cheat == true) {
						f_Public_PurchaseSuccess ("com.mibetor.runemania.pack19.99");
						return;
					}
					f_Private_CheckAndBuyItem(cStoreImplement.MIBETOR_PACK4.ItemId);
				}
				break;
			case "btn1_play":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_PLAY");

					// Any running tutorial is switched off before play starts, whichever dialog
					// holds the button.
					cTutorialController.Instance.f_TurnOffTutorial();

					switch (m_DialogType) {
					// From START_GAMEPLAY the dialog is deleted first. f_CheckAndSubEnergy then
					// both tests the energy and spends it when it returns true.
					case DIALOG_TYPE.START_GAMEPLAY:
						{
							f_DeleteCurrentDialog();	
							if(cDataManager.Instance.f_CheckAndSubEnergy())
							{
								GS_WorldMap.Instance.f_Public_SetTotalEnergy();
								
								// All level data is prepared and saved locally before the state
								// change, so the level starts from reset rewards, new collect data
								// and paid startup boosters.
								cDataManager.Instance.m_GameplayDataManager.f_ResetRewards();
								cDataManager.Instance.m_GameplayDataManager.f_InitNewCollectDataForCurrentLevel();

								cDataManager.Instance.f_SubCoinsStartUpBooster();

								cDataManager.Instance.m_FriendDataManager.f_Helper_SettingForSaveGame();

								cDataManager.Instance.f_Public_SaveDataToLocal();

								// m_IsRetryGame is consumed here. Set by replay or retry, it
								// restarts the loaded level through f_Retry and clears the flag.
								// Otherwise the game state switches to GAMEPLAY.
								if(!m_IsRetryGame) {
									cMain.Instance.f_ChangeGameState(GAME_STATE.GAMEPLAY);
								}
								else {
									m_IsRetryGame = false;
									GS_GamePlay.Instance.f_Retry();
								}
								
							}
							else
							{
								// With no energy, START_GAMEPLAY is recorded before BUY_ENERGY
								// opens, so closing the energy shop leads back to the start
								// dialog.
								m_SubDialogTypeController.f_InsertSubDialogType(DIALOG_TYPE.START_GAMEPLAY);
								f_ShowDialog(DIALOG_TYPE.BUY_ENERGY);
							}
						}
						break;
					case DIALOG_TYPE.GOAL_TARGET_INFO:
					case DIALOG_TYPE.START_BOSS:
						{
							// In this case the dialog is deleted only inside each branch. Success
							// spends energy and starts a cloud save tagged "btn1_play". This case
							// changes no game state itself and leaves that to
							// f_CallbackAction_SaveDataToCloud.
							if(cDataManager.Instance.f_CheckAndSubEnergy())
							{
								f_DeleteCurrentDialog();	
								GS_WorldMap.Instance.f_Public_SetTotalEnergy();

								cDataManager.Instance.m_GameplayDataManager.f_ResetRewards();
								cDataManager.Instance.m_GameplayDataManager.f_InitNewCollectDataForCurrentLevel();

								cDataManager.Instance.f_SubCoinsStartUpBooster();

								cDataManager.Instance.m_FriendDataManager.f_Helper_SettingForSaveGame();

								ARGUMENTS arg = new ARGUMENTS();
		                        arg.f_Initiation();
		                        arg.f_Add(buttonName);
								
								cDataManager.Instance.f_Public_SaveData(false, f_CallbackAction_SaveDataToCloud, arg);
							}
							else
							{
								if(m_DialogType == DIALOG_TYPE.START_GAMEPLAY) {
									m_SubDialogTypeController.f_InsertSubDialogType(DIALOG_TYPE.START_GAMEPLAY);
								}

								f_DeleteCurrentDialog();
								// On an energy shortfall this dialog is replaced by the energy
								// shop.
								f_ShowDialog(DIALOG_TYPE.BUY_ENERGY);
							}
						}
						break;
					case DIALOG_TYPE.START_BATTLE:
						{
							// A battle start has no energy check. It costs coins instead, with the
							// integer value of the battle gold type used as the amount.
							f_DeleteCurrentDialog();

							cDataManager.Instance.m_GameplayDataManager.f_InitNewCollectDataForCurrentLevel();

							// The stake is subtracted here, and the startup boosters just after.
							// Both happen before the cloud save whose callback receives
							// "btn1_play".
							cDataManager.Instance.f_SubCoins((int)cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetBattleGoldType());

							cDataManager.Instance.f_SubCoinsStartUpBooster();

							cDataManager.Instance.m_FriendDataManager.f_Helper_SettingForSaveGame();

							ARGUMENTS arg = new ARGUMENTS();
	                        arg.f_Initiation();
	                        arg.f_Add(buttonName);
							
							cDataManager.Instance.f_Public_SaveData(false, f_CallbackAction_SaveDataToCloud, arg);
						}
						break;
					}
				}
				break;
			case "btn1_play_battle":
				{
					// btn1_play_battle runs the same steps as btn1_play on START_BATTLE, whatever
					// dialog is open.
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_PLAY_BATTLE");

					f_DeleteCurrentDialog();

					cDataManager.Instance.m_GameplayDataManager.f_InitNewCollectDataForCurrentLevel();

					cDataManager.Instance.f_SubCoins((int)cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetBattleGoldType());

					cDataManager.Instance.f_SubCoinsStartUpBooster();

					cDataManager.Instance.m_FriendDataManager.f_Helper_SettingForSaveGame();

					ARGUMENTS arg = new ARGUMENTS();
                    arg.f_Initiation();
                    arg.f_Add(buttonName);
					
					cDataManager.Instance.f_Public_SaveData(false, f_CallbackAction_SaveDataToCloud, arg);
				}
				break;
			case "btn1_play_boss_event":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_PLAY_BOSS_EVENT");

					// Boss play has two steps. From BOSS_EVENT it opens the start dialog for
					// m_OldElementID. From START_BOSS it pays and starts.
					switch (m_DialogType) {
					case DIALOG_TYPE.BOSS_EVENT:
						{
							f_DeleteCurrentDialog();		
							f_ShowDialog_StartBoss(m_OldElementID);
						}
						break;
					case DIALOG_TYPE.START_BOSS:
						{
							f_DeleteCurrentDialog();	
							GAMEPLAY_DATA rGamePlayData = cDataManager.Instance.m_GameplayDataManager.f_GetData_PlayingLevel();
							// The coins must cover the startup boosters and the level's gold
							// request together. For example, with a 300 booster cost, a 200
							// request and 450 coins, 450 < 500, so the coin shop opens and no
							// energy is spent.
							if(cDataManager.Instance._totalCoins < (cDataManager.Instance.m_BoosterDataManager._coinBuyStartUpBooster + rGamePlayData.m_GoldRequest))
							{
								f_ShowDialog(DIALOG_TYPE.BUY_MORE_COIN);
							}
							else {
								// Energy is tested only after the coin check passes. Coins are
								// then subtracted in two parts that add up to the amount checked
								// above.
								if(cDataManager.Instance.f_CheckAndSubEnergy())
								{
									cDataManager.Instance.m_GameplayDataManager.f_ResetRewards();
									cDataManager.Instance.m_GameplayDataManager.f_InitNewCollectDataForCurrentLevel();

									cDataManager.Instance.f_SubCoinsStartUpBooster();

									cDataManager.Instance.f_SubCoins(rGamePlayData.m_GoldRequest);

									cDataManager.Instance.m_FriendDataManager.f_Helper_SettingForSaveGame();

									cDataManager.Instance.f_Public_SaveDataToLocal();

									// Same use of the retry flag as the START_GAMEPLAY play case.
									if(!m_IsRetryGame) {
										cMain.Instance.f_ChangeGameState(GAME_STATE.GAMEPLAY);
									}
									else {
										m_IsRetryGame = false;
										GS_GamePlay.Instance.f_Retry();
									}
								}
								else
								{
									f_ShowDialog(DIALOG_TYPE.BUY_ENERGY);
								}
							}
						}
						break;
					}
				}
				break;
			case "btn1_refill":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_REFILL");

					DIALOG_TYPE lSelf = m_DialogType;
					f_DeleteCurrentDialog();	
					// Refilling energy costs 40 runes. Setting m_Cheat skips the rune test, and
					// the shortfall branch follows the exchange pattern.
					if(cGlobalSettings.Instance.m_Cheat || cDataManager.Instance._totalRunes>=40)
					{
						cDataManager.Instance.f_RefillEnergy();
						GS_WorldMap.Instance.f_Public_SetTotalEnergy();
						cDataManager.Instance.f_SubRunes(40);
						GS_WorldMap.Instance.f_Public_UpdateValues();
						cDataManager.Instance.f_Public_SaveDataToLocal();

						ARGUMENTS arg = new ARGUMENTS();
                        arg.f_Initiation();
                        arg.f_Add(buttonName);
						
						// After the local save, a cloud save is started with "btn1_refill" as its
						// tag.
						cDataManager.Instance.f_Public_SaveData(false, f_CallbackAction_SaveDataToCloud, arg);
					}
					else
					{
						m_SubDialogTypeController.f_InsertSubDialogType(lSelf);
						f_ShowDialog(DIALOG_TYPE.BUY_MORE_RUNE);
					}
				}
				break;
			case "btn4_sound":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_SOUND");

					// The sound, music and notification buttons each only toggle their setting
					// through one method.
					f_SwitchSoundOnOff();
				}
				break;
			case "btn4_music":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_MUSIC");

					f_SwitchMusicOnOff();
				}
				break;
			case "btn4_notification":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_NOTIFICATION");

					f_SwitchNotificationOnOff();
				}
				break;
			case "btn1_buy_hammer":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_BUY_HAMMER");
					
					DIALOG_TYPE lSelf = m_DialogType;
					f_DeleteCurrentDialog();	
					// 20 runes buy one HAMMER. f_UpgradeBoosterValues refreshes the gameplay
					// booster counts before the spend is saved, and the dialog recorded before
					// this one is then shown again.
					if(cGlobalSettings.Instance.m_Cheat || cDataManager.Instance._totalRunes>=20)
					{
						cDataManager.Instance.m_BoosterDataManager.f_BuyBooster(BOOSTER_TYPE.HAMMER);
						GS_GamePlay.Instance.f_UpgradeBoosterValues();
						cDataManager.Instance.f_SubRunes(20);
						GS_WorldMap.Instance.f_Public_UpdateValues();
						cDataManager.Instance.f_Public_SaveDataToLocal();
						f_Private_ShowLastSubDialog();
					}
					else
					{
						m_SubDialogTypeController.f_InsertSubDialogType(lSelf);
						f_ShowDialog(DIALOG_TYPE.BUY_MORE_RUNE);
					}
				}
				break;
			case "btn1_buy_magic_gem":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_BUY_MAGIC_GEM");
					
					DIALOG_TYPE lSelf = m_DialogType;
					f_DeleteCurrentDialog();	
					// Same flow as the hammer purchase, for MAGIC_GEM.
					if(cGlobalSettings.Instance.m_Cheat || cDataManager.Instance._totalRunes>=20)
					{
						cDataManager.Instance.m_BoosterDataManager.f_BuyBooster(BOOSTER_TYPE.MAGIC_GEM);
						GS_GamePlay.Instance.f_UpgradeBoosterValues();
						cDataManager.Instance.f_SubRunes(20);
						GS_WorldMap.Instance.f_Public_UpdateValues();
						cDataManager.Instance.f_Public_SaveDataToLocal();
						f_Private_ShowLastSubDialog();
					}
					else
					{
						m_SubDialogTypeController.f_InsertSubDialogType(lSelf);
						f_ShowDialog(DIALOG_TYPE.BUY_MORE_RUNE);
					}
				}
				break;
			case "btn1_target":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_TARGET");

					// The current dialog is recorded before GOAL_TARGET_INFO opens. Closing the
					// goal info through btn1_close then returns to it.
					m_SubDialogTypeController.f_InsertSubDialogType(m_DialogType);
					f_DeleteCurrentDialog();		
					f_ShowDialog(DIALOG_TYPE.GOAL_TARGET_INFO);
				}
				break;
			case "btn1_booster_info1":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_BOOSTER_INFO1");
					
					// The four booster info buttons differ only in the index passed, 1 to 4.
					f_SwitchBoosterInfo(1);
				}
				break;
			case "btn1_booster_info2":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_BOOSTER_INFO2");
					
					f_SwitchBoosterInfo(2);
				}
				break;
			case "btn1_booster_info3":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_BOOSTER_INFO3");
					
					f_SwitchBoosterInfo(3);
				}
				break;
			case "btn1_booster_info4":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_BOOSTER_INFO4");
					
					f_SwitchBoosterInfo(4);
				}
				break;
			case "btn1_buy_booster1":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_BUY_BOOSTER1");

					// Buying the first startup booster also checks tutorial step T17, which is the
					// play-button step that follows it.
					f_BuyStartUpBooster(BOOSTER_TYPE.ADD_MORE_MANA);

					cTutorialController.Instance.f_CheckAndShowTutorial(TUTORIAL_TYPE.T17_CLICK_PLAY_BUTTON);
				}
				break;
			case "btn1_buy_booster2":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_BUY_BOOSTER2");

					// Startup booster 2 is SPECIAL_GEM, bought through f_BuyStartUpBooster.
					f_BuyStartUpBooster(BOOSTER_TYPE.SPECIAL_GEM);
				}
				break;
			case "btn1_buy_booster3":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_BUY_BOOSTER3");
					
					// Startup booster 3 is ADD_MORE_MOVES.
					f_BuyStartUpBooster(BOOSTER_TYPE.ADD_MORE_MOVES);
				}
				break;
			case "btn1_buy_booster4":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_BUY_BOOSTER4");

					// Startup booster 4 is ADD_MORE_TIME.
					f_BuyStartUpBooster(BOOSTER_TYPE.ADD_MORE_TIME);
				}
				break;
			case "btn1_out_of_coin_ok":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_OUT_OF_COIN_OK");

					// Acknowledging the out-of-coin notice opens the coin shop without recording
					// any dialog to return to.
					f_DeleteCurrentDialog();
					f_ShowDialog(DIALOG_TYPE.BUY_MORE_COIN);
				}
				break;

			case "btn1_igm_exit":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_IGM_EXIT");
					f_DeleteCurrentDialog();	
					// While the tutorial is unfinished, a different confirm dialog opens.
					// btn1_exit_confirm later clears the tutorial flag for it.
					if(cTutorialController.Instance.f_IsDoneTutorial()) {
						f_ShowDialog(DIALOG_TYPE.EXIT_CONFIRM);
					}
					else {
						f_ShowDialog(DIALOG_TYPE.EXIT_TUTORIAL_CONFIRM);
					}
				}
				break;
			case "btn1_igm_battle_exit":
				{
					// The battle menu button asks for a battle-exit confirm only when battle data
					// is loaded. Otherwise it acts exactly like btn1_igm_exit.
					if(cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.BATTLE) {

						googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_IGM_BATTLE_EXIT");

						f_DeleteCurrentDialog();	

						f_ShowDialog(DIALOG_TYPE.EXIT_BATTLE_CONFIRM);
					}
					else {
						
						googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_IGM_EXIT");
						f_DeleteCurrentDialog();	
						if(cTutorialController.Instance.f_IsDoneTutorial()) {
							f_ShowDialog(DIALOG_TYPE.EXIT_CONFIRM);
						}
						else {
							f_ShowDialog(DIALOG_TYPE.EXIT_TUTORIAL_CONFIRM);
						}
					}
				}
				break;
			case "btn1_try_again":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_TRY_AGAIN");
					f_DeleteCurrentDialog();	
					// Retry uses the same tutorial split as exit, opening RETRY_CONFIRM or
					// RETRY_AND_EXIT_TUTORIAL_CONFIRM.
					if(cTutorialController.Instance.f_IsDoneTutorial()) {
						f_ShowDialog(DIALOG_TYPE.RETRY_CONFIRM);
					}
					else {
						f_ShowDialog(DIALOG_TYPE.RETRY_AND_EXIT_TUTORIAL_CONFIRM);
					}
				}
				break;
			case "btn1_replay":
				{
					// Replay resets rewards, collect data and startup boosters, then sets
					// m_IsRetryGame. Pressing play on the start dialog that opens then calls
					// f_Retry on the loaded level instead of loading it again.
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_REPLAY");
					f_DeleteCurrentDialog();
					cDataManager.Instance.m_GameplayDataManager.f_ResetRewards();
					cDataManager.Instance.m_GameplayDataManager.f_InitNewCollectDataForCurrentLevel();
					cDataManager.Instance.m_BoosterDataManager.f_ResetStartUpBooster();
					m_IsRetryGame = true;
					f_ShowDialog_StartGamePlay(m_OldChipID);
				}
				break;
			case "btn1_try_again_level_complete":
				{
					// Does the same reset as btn1_replay, but picks the start dialog from the
					// gameplay data type.
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_TRY_AGAIN_LEVEL_COMPLETE");
					f_DeleteCurrentDialog();
					cDataManager.Instance.m_GameplayDataManager.f_ResetRewards();
					cDataManager.Instance.m_GameplayDataManager.f_InitNewCollectDataForCurrentLevel();
					cDataManager.Instance.m_BoosterDataManager.f_ResetStartUpBooster();
					m_IsRetryGame = true;

					// An ELEMENT level restarts through the boss start dialog. A type that is
					// neither NORMAL nor ELEMENT only resets the data.
					if(cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.NORMAL) {
						f_ShowDialog_StartGamePlay(m_OldChipID);
					}
					else if(cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.ELEMENT) {
						f_ShowDialog_StartBoss(m_OldElementID);
					}
				}
				break;
			case "btn1_buy_move_out_of_move":
				{
					// 20 runes buy extra moves. Unlike the other rune purchases, success continues
					// play through f_BuyMoreMoveAndContinue instead of showing a recorded dialog.
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_BUY_MOVE_OUT_OF_MOVE");
					DIALOG_TYPE lSelf = m_DialogType;
					f_DeleteCurrentDialog();	
					if(cGlobalSettings.Instance.m_Cheat || cDataManager.Instance._totalRunes>=20)
					{

						cDataManager.Instance.f_SubRunes(20);
						GS_WorldMap.Instance.f_Public_UpdateValues();
						cDataManager.Instance.f_Public_SaveDataToLocal();

						GS_GamePlay.Instance.f_BuyMoreMoveAndContinue();
					}
					else
					{
						m_SubDialogTypeController.f_InsertSubDialogType(lSelf);
						f_ShowDialog(DIALOG_TYPE.BUY_MORE_RUNE);
					}
				}
				break;
			case "btn1_exit_confirm":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_EXIT_CONFIRM");

					// Startup boosters are reset for every confirm type before the branch. A
					// dialog type matching no branch gets only this reset and stays open.
					cDataManager.Instance.m_BoosterDataManager.f_ResetStartUpBooster();

					if(m_DialogType == DIALOG_TYPE.EXIT_CONFIRM) {
						f_DeleteCurrentDialog();	
						m_IsRetryGame = false;
						cMain.Instance.f_ChangeGameState(GAME_STATE.WORLDMAP);
						GS_WorldMap.Instance.f_Public_NeedToRefreshServerData();
					}
					else if(m_DialogType == DIALOG_TYPE.EXIT_BATTLE_CONFIRM) {
						f_DeleteCurrentDialog();

						// When the player accepted a challenge, leaving counts as a loss. A
						// connecting dialog is shown, the message is removed locally and on the
						// server, and the callback gets "challenge_lose". A challenger goes
						// straight back to the map.
						if(!cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_IsChallenger()) {
							Instance.f_ShowDialog(DIALOG_TYPE.CONNECTING_TO_SERVER);

							MESSAGE_INFO rMessageInfo = cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetMessageInfo();
							
							cDataManager.Instance.m_MessageDataManager.f_DeleteMessage(rMessageInfo.m_MessageID);
							
							ARGUMENTS rArguments = new ARGUMENTS();
		                    rArguments.f_Initiation();
		                    rArguments.f_Add("challenge_lose");
							
							cNetworkController.Instance.f_DeleteMessage(rMessageInfo.m_MessageID, f_CallbackAction_DeleteMessageChallenge, rArguments);
						}
						else {
							m_IsRetryGame = false;
							cMain.Instance.f_ChangeGameState(GAME_STATE.WORLDMAP);
							GS_WorldMap.Instance.f_Public_NeedToRefreshServerData();
						}
					}
					else if(m_DialogType == DIALOG_TYPE.RETRY_CONFIRM) {
						f_DeleteCurrentDialog();
						
						cDataManager.Instance.m_GameplayDataManager.f_ResetRewards();
						cDataManager.Instance.m_GameplayDataManager.f_InitNewCollectDataForCurrentLevel();
						
						// The in-game retry resets the level data, calls f_RetryFromIngameMenu,
						// and reopens the start dialog with m_IsRetryGame set, so play restarts
						// through f_Retry.
						cDataManager.Instance.f_RetryFromIngameMenu();
						m_IsRetryGame = true;
						f_ShowDialog_StartGamePlay(m_OldChipID);
					}
					else if(m_DialogType == DIALOG_TYPE.EXIT_TUTORIAL_CONFIRM) {
						f_DeleteCurrentDialog();
						
						m_IsRetryGame = false;

						// Differs from the EXIT_CONFIRM branch only by calling
						// f_SetTutorialDone(false) before leaving.
						cTutorialController.Instance.f_SetTutorialDone(false);
						
						cMain.Instance.f_ChangeGameState(GAME_STATE.WORLDMAP);
						GS_WorldMap.Instance.f_Public_NeedToRefreshServerData();
					}
					else if(m_DialogType == DIALOG_TYPE.RETRY_AND_EXIT_TUTORIAL_CONFIRM) {
						f_DeleteCurrentDialog();

						// Combines the tutorial call above with the RETRY_CONFIRM steps, in that
						// order.
						cTutorialController.Instance.f_SetTutorialDone(false);

						cDataManager.Instance.m_GameplayDataManager.f_ResetRewards();
						cDataManager.Instance.m_GameplayDataManager.f_InitNewCollectDataForCurrentLevel();
						
						cDataManager.Instance.f_RetryFromIngameMenu();
						m_IsRetryGame = true;
						f_ShowDialog_StartGamePlay(m_OldChipID);
					}
				}
				break;
			case "btn1_exit_battle_confirm":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_EXIT_BATTLE_CONFIRM");

					cDataManager.Instance.m_BoosterDataManager.f_ResetStartUpBooster();

					// Only a player who accepted a challenge tells GS_GamePlay about the exit
					// before leaving. A challenger leaves without that call.
					if(!cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_IsChallenger()) {
						GS_GamePlay.Instance.f_UserExitBattle();
					}
					f_DeleteCurrentDialog();	
					cMain.Instance.f_ChangeGameState(GAME_STATE.WORLDMAP);
					GS_WorldMap.Instance.f_Public_NeedToRefreshServerData();
				}
				break;
			case "btn1_fail_shuffle":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_FAIL_SHUFFLE");
					f_DeleteCurrentDialog();
					// The shuffle failure notice closes, and gameplay then runs the monster-skill
					// failure.
					GS_GamePlay.Instance.f_FailByMonstersSkill();
				}
				break;
			case "btn1_change_skill":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_CHANGE_SKILL");
					// The current dialog is recorded, so closing the skill book through btn1_close
					// returns to it.
					m_SubDialogTypeController.f_InsertSubDialogType(m_DialogType);
					f_DeleteCurrentDialog();		
					f_ShowDialog(DIALOG_TYPE.SKILLBOOK);
				}
				break;
			case "btn1_helper":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_HELPER");

					// Same recording as btn1_change_skill, for the helper list.
					m_SubDialogTypeController.f_InsertSubDialogType(m_DialogType);
					f_DeleteCurrentDialog();		
					f_ShowDialog(DIALOG_TYPE.HELPER);
				}
				break;
			case "btn1_choose":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_CHOOSE");

					// The pressed row object is handed on to the handler for the open list. On any
					// other dialog type, nothing happens beyond the log.
					if(m_DialogType == DIALOG_TYPE.HELPER) {
						f_SelectHelper(iGameObject);

						// Picking a helper moves the tutorial to step T04, which the skill book
						// close then advances.
						cTutorialController.Instance.f_CheckAndShowTutorial(TUTORIAL_TYPE.T04_BACK_START_GAME_DIALOG);
					}
					else if(m_DialogType == DIALOG_TYPE.ASK_FRIEND) {
						f_SelectAskFriend(iGameObject);
					}
				}
				break;
			case "btn1_fail_login_to_server":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_FAIL_LOGIN_TO_SERVER");

					f_DeleteCurrentDialog();
					// Retries the failed server login once its notice is deleted.
					cNetworkController.Instance.f_Public_TryAgain();
				}
				break;
			case "btn1_vietnam":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_VIETNAM");

					// The language is stored in the data manager first, then applied to the
					// interface.
					cDataManager.Instance._language = LANGUAGE.VIETNAM;
					f_SwitchLanguage(LANGUAGE.VIETNAM);
				}
				break;
			case "btn1_english":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_ENGLISH");

					cDataManager.Instance._language = LANGUAGE.ENGLISH;
					f_SwitchLanguage(cDataManager.Instance._language);
				}
				break;
			case "btn1_gift_code":
				{
					// Unlike most cases, this calls f_CloseCurrentDialog, and it does so before
					// the log and before the gift-code entry opens.
					f_CloseCurrentDialog();

					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_GIFTCODE");

					f_ShowDialog(DIALOG_TYPE.ENTER_GIFTCODE);
				}
				break;
			case "btn1_upgrade_enable":
				{
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_UPGRADE_ENABLE");

					// The skill upgrade is followed by a world-map value refresh, so the spent
					// currency shows at once.
					f_UpgradeSkill();

					GS_WorldMap.Instance.f_Public_UpdateValues();
				}
				break;
			
			case "btn1_askmore":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_ASK_MORE");
				
				f_DeleteCurrentDialog();
				// Asking for more goes to the friend list when FB.IsLoggedIn is true. Otherwise it
				// opens the login request, and closing that request restores nothing unless FAILED
				// or GAMEPLAY_COMPLETED was recorded.
				if(FB.IsLoggedIn)
				{
					f_ShowDialog(DIALOG_TYPE.ASK_FRIEND);
				}
				else
				{
					f_ShowDialog(DIALOG_TYPE.REQUEST_LOGIN_FACEBOOK);
				}
			}
			break;
			
			case "btn1_ask_all":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_ASK_ALL");
				
				// f_AskFriends runs while the ASK_FRIEND dialog still exists and is deleted only
				// afterwards. true asks everyone and false asks the selection.
				f_AskFriends(true);
				f_DeleteCurrentDialog();
			}
			break;
			case "btn1_ask":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_ASK");
				
				f_AskFriends(false);
				f_DeleteCurrentDialog();
			}
			break;
			
			case "btn1_no_message_energy_request":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_NO_MESSAGE_ENERGY_REQUEST");
				
				// The energy-request reply passes false for no and true for yes, together with the
				// row pressed.
				f_MessageRequestEnergy(false, iGameObject);
			}
			break;
			
			case "btn1_yes_message_energy_request":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_YES_MESSAGE_ENERGY_REQUEST");
				
				f_MessageRequestEnergy(true, iGameObject);
			}
			break;

			
			
			case "btn1_ok_message_get_energy":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_OK_MESSAGE_GET_ENERGY");
				
				// Accepting received energy passes the pressed row to f_MessageResponseEnergy.
				f_MessageResponseEnergy(iGameObject);
			}
			break;
			
			case "btn1_friend_battle":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_FRIEND_BATTLE");
				
				f_DeleteCurrentDialog();
				
				// A friend battle needs at least 100 coins.
				if(cDataManager.Instance._totalCoins >= 100)
				{
					// Range with integer bounds excludes the upper one, so the map type is 0, 1 or
					// 2.
					int rNum1 = UnityEngine.Random.Range(0, 3);
					cDataManager.Instance.m_GameplayDataManager.f_SetMapType_ForBattleGameplay(rNum1);
					
					cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_SetChallenger(true);
					cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_SetBattleGoldType(BATTLE_GOLD_TYPE.FRIEND_AND_MM1);
					
					// The player is set as challenger with FRIEND_AND_MM1 stakes before the friend
					// picker opens. On a shortfall, BATTLE is recorded so the coin shop leads back
					// to it.
					f_ShowDialog(DIALOG_TYPE.BATTLE_SELECT_FRIEND);
				}
				else
				{
					m_SubDialogTypeController.f_InsertSubDialogType(DIALOG_TYPE.BATTLE);
					f_ShowDialog(DIALOG_TYPE.BUY_MORE_COIN);
				}
			}
			break;
			
			case "btn1_battle":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_BATTLE");
				
				string rName1 = iGameObject.transform.parent.name;
				// The friend index is the parent object's name after its first 16 characters. A
				// name of 16 or fewer characters, or a non-numeric tail, makes Substring or
				// int.Parse throw.
				int rInt1 = int.Parse(rName1.Substring(16));
				
				string rUserID = cDataManager.Instance.m_FriendDataManager.f_Battle_GetFriendID(rInt1);
				
				cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_SetBattleFromUserID(rUserID);	
				f_DeleteCurrentDialog();
				// The battle start dialog opens with the map id already stored in the battle data.
				f_ShowDialog_StartBattle(cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetMapID());
			}
			break;
			
			case "btn1_battle_mm":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_BATTLE_MM");
				
				// A matchmaking battle uses the enemy already stored by the friend data manager
				// instead of a list row.
				FRIEND_INFO rEnemy = cDataManager.Instance.m_FriendDataManager.f_Enemy_GetData();
				
				cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_SetBattleFromUserID(rEnemy.m_ID);	
				f_DeleteCurrentDialog();
				f_ShowDialog_StartBattle(cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetMapID());
			}
			break;
			
			case "btn1_battle_request_play":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_BATTLE_REQUEST_PLAY");
				
				string rGameObjectName = iGameObject.transform.parent.parent.parent.name;
				// The message index is read from the name of an object three levels above the
				// button, after its first 7 characters. The refuse, revenge and claim rows use
				// parent.parent instead, matching their shallower nesting.
				int rIndex = int.Parse(rGameObjectName.Substring(7));
				MESSAGE_INFO rMessageInfo = cDataManager.Instance.m_MessageDataManager.f_GetMessageInList(rIndex);
				
				f_DeleteCurrentDialog();
				// The integer value of the message's gold type is the coin stake that must be
				// covered. The dialog is already deleted before this test.
				if(cDataManager.Instance._totalCoins >= (int)rMessageInfo.m_Battle_GoldType)
				{
					// An accepted challenge uses the message's own level as the map, not a random
					// one. It stores the message, which the exit confirm and the battle-lose
					// revenge later read.
					cDataManager.Instance.m_GameplayDataManager.f_SetMapType_ForBattleGameplay(rMessageInfo.m_Battle_Level);
					
					cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_SetBattleFromUserID(rMessageInfo.m_FromUserID);
					
					cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_SetChallenger(false);
					cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_SetMessageInfo(rMessageInfo);
					
					f_ShowDialog_StartBattle(rMessageInfo.m_Battle_Level);
				}
				else
				{
					// On a shortfall, MESSAGE is recorded so the coin shop leads back to the
					// inbox.
					m_SubDialogTypeController.f_InsertSubDialogType(DIALOG_TYPE.MESSAGE);
					f_ShowDialog(DIALOG_TYPE.BUY_MORE_COIN);
				}
			}
			break;
			
			
			
			case "btn1_battle_request_refuse":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_BATTLE_REQUEST_REFUSE");
				
				string rGameObjectName = iGameObject.transform.parent.parent.parent.name;
				int rIndex = int.Parse(rGameObjectName.Substring(7));
				// The message is read before its local removal, so rMessageInfo still holds it for
				// the server calls.
				MESSAGE_INFO rMessageInfo = cDataManager.Instance.m_MessageDataManager.f_GetMessageInList(rIndex);
				
				cNetworkController.Instance.f_DeleteMessage(rMessageInfo.m_MessageID, f_CallbackAction_DeleteMessage);
				cDataManager.Instance.m_MessageDataManager.f_DeleteMessageInList(rIndex);
				
				// The refusal is sent together with the stake amount. The view is then rebuilt
				// from the shortened list.
				cNetworkController.Instance.f_SendFriendBattle_Refuse(rMessageInfo.m_FromUserID, (int)rMessageInfo.m_Battle_GoldType, f_CallbackAction_DeleteMessage);
				
				f_ReplaceInfo_Message();
				
			}
			break;
			
			case "btn1_refuse_battle_ok":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_REFUSE_BATTLE_OK");

				string rGameObjectName = iGameObject.transform.parent.parent.name;
				int rIndex = int.Parse(rGameObjectName.Substring(7));
				
				MESSAGE_INFO rMessageInfo = cDataManager.Instance.m_MessageDataManager.f_GetMessageInList(rIndex);
				
				// Refund amounts by stake: FRIEND_AND_MM1 gives 100, MM2 gives 500 and MM3 gives
				// 1000. Any other gold type leaves 0.
				int rNum = 0;
				
				if(rMessageInfo.m_Battle_GoldType == BATTLE_GOLD_TYPE.FRIEND_AND_MM1) { 
					rNum = 100;
				}
				else if(rMessageInfo.m_Battle_GoldType == BATTLE_GOLD_TYPE.MM2) {
					rNum = 500;
				}
				else if(rMessageInfo.m_Battle_GoldType == BATTLE_GOLD_TYPE.MM3) {
					rNum = 1000;
				}
				
				cDataManager.Instance.m_MessageDataManager.f_DeleteMessageInList(rIndex);

				f_ReplaceInfo_Message();

				ARGUMENTS rArguments = new ARGUMENTS();
				
                rArguments.f_Initiation();
                rArguments.f_Add("AddCoins");
                rArguments.f_Add(rNum);
				// No coins are added here. "AddCoins" and the amount go in rArguments to
				// f_CallbackAction_DeleteMessage along with the server delete.
				cNetworkController.Instance.f_DeleteMessage(rMessageInfo.m_MessageID, f_CallbackAction_DeleteMessage, rArguments);
				
			}
			break;
			
			case "btn1_revenge":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_REVENGE");
				
				string rGameObjectName = iGameObject.transform.parent.parent.name;
				int rIndex = int.Parse(rGameObjectName.Substring(7));
				MESSAGE_INFO rMessageInfo = cDataManager.Instance.m_MessageDataManager.f_GetMessageInList(rIndex);
				
				// The message is deleted on the server and locally before the coin check. A player
				// who cannot afford revenge still loses the message.
				cNetworkController.Instance.f_DeleteMessage(rMessageInfo.m_MessageID, f_CallbackAction_DeleteMessage);
				
				//Sub message
				cDataManager.Instance.m_MessageDataManager.f_DeleteMessageInList(rIndex);
				
				f_DeleteCurrentDialog();
				
				if(cDataManager.Instance._totalCoins >= (int)rMessageInfo.m_Battle_GoldType) {
					//Random set map
					int rNum2 = UnityEngine.Random.Range(0, 3);
					cDataManager.Instance.m_GameplayDataManager.f_SetMapType_ForBattleGameplay(rNum2);
					
					cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_SetBattleFromUserID(rMessageInfo.m_FromUserID);
					
					cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_SetChallenger(true);
					
					// Revenge makes this player the challenger on a random map 0 to 2, against the
					// sender of the message.
					f_ShowDialog_StartBattle(rNum2);
				}
				else
				{
					m_SubDialogTypeController.f_InsertSubDialogType(DIALOG_TYPE.MESSAGE);
					f_ShowDialog(DIALOG_TYPE.BUY_MORE_COIN);
				}
			}
			break;
	
			case "btn1_claim_reward_dialog_battle_win":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_CLAIM_REWARD_DIALOG_BATTLE_WIN");
				
				f_DeleteCurrentDialog();
				
				// The win was paid and saved when the battle ended, so the claim leaves as "btn1_close" does.
				cDataManager.Instance.m_BoosterDataManager.f_ResetStartUpBooster();
				
				cMain.Instance.f_ChangeGameState(GAME_STATE.WORLDMAP);
				GS_WorldMap.Instance.f_Public_NeedToRefreshServerData();
			}
			break;
			
			case "btn1_revenge_dialog_battle_lose":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_REVENGE_DIALOG_BATTLE_LOSE");
				
				f_DeleteCurrentDialog();
				
				// Revenge after a lost battle reads the message stored when that challenge was
				// accepted.
				MESSAGE_INFO rMessageInfo = cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetMessageInfo();
				
				if(cDataManager.Instance._totalCoins >= (int)rMessageInfo.m_Battle_GoldType) {
					//Random set map
					int rNum2 = UnityEngine.Random.Range(0, 3);
					cDataManager.Instance.m_GameplayDataManager.f_SetMapType_ForBattleGameplay(rNum2);
					
					cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_SetBattleFromUserID(rMessageInfo.m_FromUserID);
					
					cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_SetChallenger(true);
					
					// The battle lost is still loaded, so the play button restarts it with f_Retry.
					m_IsRetryGame = true;
					f_ShowDialog_StartBattle(rNum2);
				}
				else
				{
					// On a shortfall, BATTLE_LOSE is recorded so the coin shop leads back to the
					// result dialog.
					m_SubDialogTypeController.f_InsertSubDialogType(DIALOG_TYPE.BATTLE_LOSE);
					f_ShowDialog(DIALOG_TYPE.BUY_MORE_COIN);
				}
			}
			break;
			
			case "btn1_login_facebook":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_LOGIN_FACEBOOK");
				
				f_DeleteCurrentDialog();
				// The connecting dialog is shown before login starts, so it covers the screen
				// while f_LoginFacebook runs.
				f_ShowDialog(DIALOG_TYPE.CONNECTING_TO_SERVER);
				
				f_LoginFacebook();
			}
			break;
			
			case "btn1_share":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_SHARE");
				
				if(FB.IsLoggedIn == false)
				{
					// Without a login, the current result dialog is recorded and the login request
					// opens. The close case of that request restores only FAILED or
					// GAMEPLAY_COMPLETED.
					m_SubDialogTypeController.f_InsertSubDialogType(m_DialogType);
					f_DeleteCurrentDialog();
					f_ShowDialog(DIALOG_TYPE.REQUEST_LOGIN_FACEBOOK);
				}
				else
				{
					// Setting SHARING before the upload arms the guard at the top, so only the two
					// share-result buttons respond until one of them is pressed.
					m_SharingFacebookState = SHARE_FACEBOOK_STATE.SHARING;
					cNetworkController.Instance.f_ShareImageToFacebook();
				}
			}
			break;
			
			case "btn1_clear_all":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_CLEAR_ALL");
				
				// Clear-all and refresh each hand the inbox to a single method.
				f_DeleteAllMessages();
			}
			break;
			
			case "btn1_refresh":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_REFRESH");
				
				f_RefreshMessages();
			}
			break;
			
			case "btn1_mm1":
			case "btn1_mm2":
			case "btn1_mm3":
			{
				
				// The three matchmaking buttons share one case. Only the analytics label and the
				// gold type differ.
				if(buttonName == "btn1_mm1") {
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_MM1");
				}
				else if(buttonName == "btn1_mm2") {
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_MM2");
				}
				else if(buttonName == "btn1_mm3") {
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_MM3");
				}
				
				f_DeleteCurrentDialog();
				
				// Stake by button: mm1 uses FRIEND_AND_MM1, mm2 uses MM2 and mm3 uses MM3. The
				// enum's integer value is compared with the coin total.
				BATTLE_GOLD_TYPE rType = BATTLE_GOLD_TYPE.FRIEND_AND_MM1;
				
				if(buttonName == "btn1_mm2") {
					rType = BATTLE_GOLD_TYPE.MM2;
				}
				else if(buttonName == "btn1_mm3") {
					rType = BATTLE_GOLD_TYPE.MM3;
				}
				
				if(cDataManager.Instance._totalCoins >= ((int)rType))
				{
					//Random set map
					int rNum1 = UnityEngine.Random.Range(0, 3);
					cDataManager.Instance.m_GameplayDataManager.f_SetMapType_ForBattleGameplay(rNum1);
					
					cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_SetChallenger(true);
					cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_SetBattleGoldType(rType);
					
					// Searching starts with the challenger flag, a random map 0 to 2 and the stake
					// already stored in the battle data.
					f_ShowDialog(DIALOG_TYPE.BATTLE_SEARCHING);
				}
				else
				{
					m_SubDialogTypeController.f_InsertSubDialogType(DIALOG_TYPE.BATTLE);
					f_ShowDialog(DIALOG_TYPE.BUY_MORE_COIN);
				}
			}
			break;
			
			
			case "btn1_next_opponent":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_NEXT_OPPONENT");
				
				// Only the children named "searching_animation" and "data" are switched. The
				// animation is shown and the old opponent data hidden before the next match
				// request goes out.
				foreach(Transform sub_dialogs in m_Current_Dialog_GameObject.transform) {
					if(sub_dialogs.name == "searching_animation") {
						sub_dialogs.gameObject.SetActive(true);
					}
					else if(sub_dialogs.name == "data") {
						sub_dialogs.gameObject.SetActive(false);
					}
				}
				
				cNetworkController.Instance.f_Series_MatchMatching(f_CallbackAction_MatchMatching);
			}
			break;
			
			case "btn1_claim_reward":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_CLAIM_REWARD");
				
				string rGameObjectName = iGameObject.transform.parent.parent.name;
				int rIndex = int.Parse(rGameObjectName.Substring(7));
				MESSAGE_INFO rMessageInfo = cDataManager.Instance.m_MessageDataManager.f_GetMessageInList(rIndex);
				
				// Win rewards by stake: 190, 950 and 1900, which is 1.9 times each refund amount
				// in btn1_refuse_battle_ok. Any other type gives 0, and the coins again travel
				// only through the delete callback arguments.
				int rNum = 0;
				
				if(rMessageInfo.m_Battle_GoldType == BATTLE_GOLD_TYPE.FRIEND_AND_MM1) { 
					rNum = 190;
				}
				else if(rMessageInfo.m_Battle_GoldType == BATTLE_GOLD_TYPE.MM2) {
					rNum = 950;
				}
				else if(rMessageInfo.m_Battle_GoldType == BATTLE_GOLD_TYPE.MM3) {
					rNum = 1900;
				}
				
				cDataManager.Instance.m_MessageDataManager.f_DeleteMessageInList(rIndex);

				f_ReplaceInfo_Message();

				ARGUMENTS rArguments = new ARGUMENTS();
				
                rArguments.f_Initiation();
                rArguments.f_Add("AddCoins");
                rArguments.f_Add(rNum);
				cNetworkController.Instance.f_DeleteMessage(rMessageInfo.m_MessageID, f_CallbackAction_DeleteMessage, rArguments);
			}
			break;
			
			case "btn1_delete_message_result_lose":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_DELETE_MESSAGE_RESULT_LOSE");
				
				string rGameObjectName = iGameObject.transform.parent.parent.name;
				int rIndex = int.Parse(rGameObjectName.Substring(7));
				MESSAGE_INFO rMessageInfo = cDataManager.Instance.m_MessageDataManager.f_GetMessageInList(rIndex);
				
				// Dismissing a lost-battle result removes it on the server and locally without
				// paying anything.
				cNetworkController.Instance.f_DeleteMessage(rMessageInfo.m_MessageID, f_CallbackAction_DeleteMessage);
				cDataManager.Instance.m_MessageDataManager.f_DeleteMessageInList(rIndex);

				//Update total message
				f_ReplaceInfo_Message();
			}
			break;
			
			case "btn1_info":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_INFO");
				
				f_DeleteCurrentDialog();			
				f_ShowDialog(DIALOG_TYPE.CREDIT);
			}
			break;
			
			case "btn1_like_us":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_LIKE_US");

				// Opens the page in the installed app when f_CheckPackageAppIsPresent finds its
				// package, and otherwise in a web address.
				if(f_CheckPackageAppIsPresent("com.facebook.katana")) {
					Application.OpenURL("fb://page/000000000000000");
				}
				else {
					Application.OpenURL("https://www.facebook.com/example-game-page");
				}
			}
			break;
			
			case "btn1_email":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_EMAIL");

				string subject = WWW.EscapeURL("Rune Mania Support").Replace("+","%20");
				Application.OpenURL("mailto:support@mibetor.example?subject=" + subject);
			}
			break;
			
			case "btn1_offline":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_OFFLINE");
				
				f_DeleteCurrentDialog();
				// Offline play and the sync choice each end with one call to the network
				// controller after the dialog is deleted.
				cNetworkController.Instance.f_Public_GoOffline();
			}
			break;
			
			case "btn1_no_sync":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_NO_SYNC");
				
				f_DeleteCurrentDialog();
				cNetworkController.Instance.f_Public_SetSyncData(false);
			}
			break;
			
			case "btn1_yes_sync":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_YES_SYNC");
				
				f_DeleteCurrentDialog();
				cNetworkController.Instance.f_Public_SetSyncData(true);
			}
			break;
			
			case "btn1_share_success":
			case "btn1_share_failed":
			{
				if(buttonName == "btn1_share_success") {
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_SHARE_SUCCESS");
				}
				else if(buttonName == "btn1_share_failed") {
					googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_SHARE_FAILED");
				}

				// The share state goes back to NONE, which releases the input guard. Then the
				// first "fb_sharing" layer has its three result children and itself hidden, and
				// the loop stops there.
				m_SharingFacebookState = SHARE_FACEBOOK_STATE.NONE;
				foreach(Transform layers in m_Current_Dialog_GameObject.transform) {
					if(layers.name == "fb_sharing") {
						foreach(Transform sub_layers in layers) {
							if(sub_layers.name == "sharing") {
								sub_layers.gameObject.SetActive(false);
							}
							else if(sub_layers.name == "share_failed") {
								sub_layers.gameObject.SetActive(false);
							}
							else if(sub_layers.name == "share_success") {
								sub_layers.gameObject.SetActive(false);
							}
						}
						
						layers.gameObject.SetActive(false);
						break;
					}
				}
			}
			break;
			
			case "btn1_claim_reward_gift":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_CLAIM_REWARD_GIFT");
				
				// The level-5 gift adds 5 runes and the booster gift, and shows the new totals
				// before the dialog closes.
				cDataManager.Instance.f_AddRunes(5);
				
				//Gift 5
				cDataManager.Instance.m_BoosterDataManager.f_Public_GiftLV5();
				
				GS_WorldMap.Instance.f_Public_UpdateValues();
				
				f_DeleteCurrentDialog();
				
				// Rate-us opens when the world map flag is set or the playing level is exactly 4.
				// The flag is cleared first so it fires once.
				if((GS_WorldMap.Instance._IsShowRateUs) || (cDataManager.Instance.m_GameplayDataManager.f_GetPlayingLevel() == 4)) {
					GS_WorldMap.Instance.f_Public_SetShowRateUs(false);
					f_ShowDialog(DIALOG_TYPE.RATE_US);
				}
			}
			break;
			
			case "btn1_claim_reward_giftcode":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_CLAIM_REWARD_GIFTCODE");

				// The gift code reward is applied by the data manager, and the map values are
				// refreshed before the dialog closes.
				cDataManager.Instance.f_Public_ProcessGiftCode();

				GS_WorldMap.Instance.f_Public_UpdateValues();
				
				f_DeleteCurrentDialog();
			}
			break;
			
			case "btn1_no_thank":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_NO_THANK");
				
				f_DeleteCurrentDialog();
				// "No thanks" and "comment" both switch off the rate-us prompt. btn1_remind only
				// closes and leaves that setting as it is.
				cDataManager.Instance.f_Public_SetDisableRateUs();
			}
			break;
			
			case "btn1_remind":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_REMIND");
				
				f_DeleteCurrentDialog();
			}
			break;
			
			case "btn1_comment":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_COMMENT");
				
				f_DeleteCurrentDialog();

				// The store page opens before the prompt is disabled.
				Application.OpenURL("market://details?id=com.mibetor.runemania");
				
				cDataManager.Instance.f_Public_SetDisableRateUs();
			}
			break;
			
			case "btn1_exit_game_confirm":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_EXIT_GAME_CONFIRM");
				
				// Data is saved locally before Application.Quit, since nothing after the quit call
				// can be relied on to run.
				cDataManager.Instance.f_Public_SaveDataToLocal();
				
				Application.Quit();
			}
			break;
			
			case "btn1_invite":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_INVITE");
				
				f_DeleteCurrentDialog();

				// Inviting needs FB.IsLoggedIn. Otherwise the login request opens, with no dialog
				// recorded to return to.
				if(FB.IsLoggedIn)
				{
					cNetworkController.Instance.f_InviteFriends();
				}
				else
				{
					Instance.f_ShowDialog(DIALOG_TYPE.REQUEST_LOGIN_FACEBOOK);
				}
			}
			break;
			
			case "btn1_tapjoy":
			{	
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_TAPJOY");
				
				// This button and btn1_yes_more_free_gold both show the placement through cMain.
				// The free-gold button first closes its own dialog.
				cMain.Instance.f_Public_Tapjoy_ShowPlacement();
			}
			break;
			
			case "btn4_feature_image":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_FEATURE_IMAGE");
				
				f_CloseCurrentDialog();
				
				CROSS_PROMOTE_INFO rPromotedApp = cCrossPromote.Instance.f_Public_GetCurrentCrossPromoteInfo();
				
				// With an empty link, only the first close happens. With a link, the page opens
				// and the cross-promote controller is closed as well.
				if(rPromotedApp.m_Link != string.Empty) {
					Application.OpenURL(rPromotedApp.m_Link);
					
					f_CloseCurrentDialog();
					cCrossPromote.Instance.f_Close();
				}
			}
			break;
			
			case "btn1_send_gift_code":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_SEND_GIFT_CODE");

				// An empty code sends nothing. Otherwise the "connecting" layer is shown and
				// m_ConnectingLayer is set, which blocks every button through the guard at the top
				// while validation runs.
				if(m_GiftCode.Length > 0) {
					foreach (Transform layers in m_Current_Dialog_GameObject.transform) {
						if (layers.name == "connecting") {
							m_ConnectingLayer = true;
							layers.gameObject.SetActive(true);
							break;
						}
					}

					cNetworkController.Instance.f_ValidateGiftCode(m_GiftCode, f_CallbackAction_ValidateGiftCode);
				}
			}
			break;
			case "btn1_enter_new":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_ENTER_GIFTCODE");

				// The invalid-code text is hidden and the normal prompt shown again. m_GiftCode is
				// cleared before a new keyboard opens with empty text.
				foreach(Transform layers in m_Current_Dialog_GameObject.transform) {
					if(layers.name == "text_invalid") {
						layers.gameObject.SetActive(false);
					}
					else if(layers.name == "text_valid") {
						layers.gameObject.SetActive(true);
					}
				}

				m_GiftCode = string.Empty;

				m_KeyBoard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default);
			}
			break;
			
			case "btn1_yes_more_free_gold":
			{
				googleAnalytics.LogEvent(f_Private_Button_Category(), "CLICK", "BTN_GET_MORE_FREE_COIN");
				
				f_CloseCurrentDialog();
				
				// Closes the free-gold dialog and then shows the same placement as btn1_tapjoy.
				cMain.Instance.f_Public_Tapjoy_ShowPlacement();
			}
			break;
			}
		}
	}
}
