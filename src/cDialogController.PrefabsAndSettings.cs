/*
 * Creates, pools and removes dialog windows, and drives the settings toggles and drag-scrolling
 * inside them. Each DIALOG_TYPE maps to a prefab name: f_Private_LoadPrefab loads and instantiates
 * it, and f_Private_LoadPrefabFromPool first tries a one-slot-per-type cache.
 * f_DeleteCurrentDialog reverses this by closing the appear effect, unloading the prefab by the
 * same name, destroying the instance and marker, and resetting m_DialogType to NONE. The settings
 * helpers find buttons by name among the direct children of m_Current_Dialog_GameObject, so a
 * dialog must be shown before they run. f_UserScroll turns mouse drags and a decaying fling into a
 * clamped offset that f_ScrollGameObject applies to m_Scroll_GameObject.
 */
using UnityEngine;

using System;

public partial class cDialogController:MonoBehaviour 
{
	/// <summary>
	/// Loads the prefab asset by name through cResourceController and returns a new instance of it.
	/// The names here must match the ones f_DeleteCurrentDialog unloads for the same type, or the
	/// asset is never released.
	/// </summary>
	private GameObject f_Private_LoadPrefab(DIALOG_TYPE dialogType)
	{
		switch(dialogType){
		case DIALOG_TYPE.BUY_MORE_COIN:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_buy_coins"));
				
		case DIALOG_TYPE.BUY_MORE_RUNE:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_buy_rune"));
		
		case DIALOG_TYPE.BUY_ENERGY:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_buy_energy"));
		
		// These three types share one prefab, so all three return an instance of the same asset.
		case DIALOG_TYPE.START_GAMEPLAY:
		case DIALOG_TYPE.START_BOSS:
		case DIALOG_TYPE.START_BATTLE:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_start_level"));
		
		case DIALOG_TYPE.FAILED:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_level_failed"));
		
		case DIALOG_TYPE.GAMEPLAY_COMPLETED:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_level_completed"));
		
		case DIALOG_TYPE.SETTING:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_setting"));
		
		case DIALOG_TYPE.CREDIT:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_credit"));
		
		case DIALOG_TYPE.SKILLBOOK:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_skill_book"));
		
		case DIALOG_TYPE.IN_GAME_MENU:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_ingame_menu"));

		case DIALOG_TYPE.IN_GAME_MENU_BATTLE:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_ingame_battle"));

		case DIALOG_TYPE.MESSAGE:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_message"));
		
		case DIALOG_TYPE.BUY_HAMMER:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_buy_hammer"));
		
		case DIALOG_TYPE.BUY_MAGIC:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_buy_magic_gem"));

		case DIALOG_TYPE.GOAL_TARGET_INFO:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_goal_target"));

		case DIALOG_TYPE.OUT_OF_COIN:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_out_of_coin"));
		
		case DIALOG_TYPE.OUT_OF_MOVE:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_more_move"));
		
		// Both confirm types share the exit-level prefab, and the two tutorial confirm types below
		// share the exit-tutorial prefab.
		case DIALOG_TYPE.EXIT_CONFIRM:
		case DIALOG_TYPE.RETRY_CONFIRM:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_exit_level"));

		case DIALOG_TYPE.EXIT_TUTORIAL_CONFIRM:
		case DIALOG_TYPE.RETRY_AND_EXIT_TUTORIAL_CONFIRM:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_exit_tutorial"));
		
		case DIALOG_TYPE.EXIT_BATTLE_CONFIRM:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_exit_battle"));
		
		case DIALOG_TYPE.UNLOCK_SKILL:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_skill"));

		case DIALOG_TYPE.NO_MORE_SHUFFLE:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_no_shuffle"));
		
		case DIALOG_TYPE.BOSS_EVENT:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_boss_event"));
		
		case DIALOG_TYPE.BOSS_EVENT_TIME_OUT:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_boss_event_time_out"));

		case DIALOG_TYPE.HELPER:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_helper"));
				
		case DIALOG_TYPE.CONNECTING_TO_SERVER_FAIL:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_no_connection"));
				
		case DIALOG_TYPE.CONNECTING_TO_SERVER:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_connecting"));
				
		case DIALOG_TYPE.ASK_FRIEND:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_ask_friend"));
				
		case DIALOG_TYPE.BATTLE:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_battle"));
		
		case DIALOG_TYPE.BATTLE_SELECT_FRIEND:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_battle_select"));

		case DIALOG_TYPE.BATTLE_COMPLETE:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_battle_completed"));
						
		case DIALOG_TYPE.BATTLE_WIN:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_battle_win"));
						
		case DIALOG_TYPE.BATTLE_LOSE:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_battle_lose"));
				
		case DIALOG_TYPE.REQUEST_LOGIN_FACEBOOK:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_request_login_fb"));
				
		case DIALOG_TYPE.FACEBOOK_LOGIN_FAIL:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_fb_login_fail"));
		
		case DIALOG_TYPE.BATTLE_SEARCHING:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_battle_search_enemy"));

		case DIALOG_TYPE.CONFLICT_DATA:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_conflict_data"));

		case DIALOG_TYPE.GIFT_LV5:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_new_player_gift"));
		
		case DIALOG_TYPE.RATE_US:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_rate"));
		
		case DIALOG_TYPE.EXIT_GAME:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_exit_game"));
		
		case DIALOG_TYPE.MORE_GAME:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_more_game"));
		
		case DIALOG_TYPE.FREE_GOLD_RECEIVED:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_free_gold_received"));

		case DIALOG_TYPE.ENTER_GIFTCODE:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_gift_code"));

		case DIALOG_TYPE.GET_GIFTCODE:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_get_gift"));

		case DIALOG_TYPE.GET_IAP:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_get_iap"));

		case DIALOG_TYPE.FAIL_IAP:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_failed_iap"));

		case DIALOG_TYPE.LOCK_ACCOUNT:
			return (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("dialog_lock_account"));
		}
		// Any type without a case, such as NONE, reaches here, and the caller gets null instead of
		// a dialog.
		return null;
	}
	/// <summary>
	/// The pool array is indexed by the enum's integer value and holds at most one instance per
	/// type. Taking an instance clears its slot, so the same object is not handed out twice. For
	/// example, if the SETTING slot is filled, the first call returns that object and the second
	/// call loads a new one.
	/// </summary>
	private GameObject f_Private_LoadPrefabFromPool(DIALOG_TYPE dialogType)
	{
		if(m_DialogGameObjectPool[(int)dialogType] != null) {
			GameObject dialog   = m_DialogGameObjectPool[(int)dialogType];
			m_DialogGameObjectPool[(int)dialogType] = null;
			return dialog;
		}
		return f_Private_LoadPrefab(dialogType);
	}
	/// <summary>
	/// Does nothing when no dialog is open, so a second call in a row has no effect. m_DialogType
	/// must still hold the closing dialog's type while the switch runs, because it picks which
	/// prefab name to unload. That is why the type is reset to NONE only at the end.
	/// </summary>
	private void f_DeleteCurrentDialog(){
		if(m_Current_Dialog_GameObject == null){
			return;
		}

		// Only one effect is closed per call. If the first effect is set, the second is left
		// untouched even when it is also set.
		if(m_DialogAppearEffect != null){
			m_DialogAppearEffect.f_Close();
			m_DialogAppearEffect = null;
		} else  if(m_DialogAppearEffect2){
			m_DialogAppearEffect2.f_Close();
			m_DialogAppearEffect2 = null;
		}

		switch(m_DialogType){
		case DIALOG_TYPE.BUY_MORE_COIN:
			cResourceController.Instance.f_UnloadPrefab("dialog_buy_coins");
			break;
				
		case DIALOG_TYPE.BUY_MORE_RUNE:
			cResourceController.Instance.f_UnloadPrefab("dialog_buy_rune");
			break;
		
		case DIALOG_TYPE.BUY_ENERGY:
			cResourceController.Instance.f_UnloadPrefab("dialog_buy_energy");
			break;
		
		case DIALOG_TYPE.START_GAMEPLAY:
		case DIALOG_TYPE.START_BOSS:
		case DIALOG_TYPE.START_BATTLE:
			cResourceController.Instance.f_UnloadPrefab("dialog_start_level");
			break;
		
		case DIALOG_TYPE.FAILED:
			cResourceController.Instance.f_UnloadPrefab("dialog_level_failed");
			break;
		
		case DIALOG_TYPE.GAMEPLAY_COMPLETED:
			cResourceController.Instance.f_UnloadPrefab("dialog_level_completed");
			break;
		
		case DIALOG_TYPE.SETTING:
			cResourceController.Instance.f_UnloadPrefab("dialog_setting");
			break;
		
		case DIALOG_TYPE.CREDIT:
			cResourceController.Instance.f_UnloadPrefab("dialog_credit");
			break;
		
		case DIALOG_TYPE.SKILLBOOK:
			cResourceController.Instance.f_UnloadPrefab("dialog_skill_book");
			break;
		
		case DIALOG_TYPE.IN_GAME_MENU:
			cResourceController.Instance.f_UnloadPrefab("dialog_ingame_menu");
			break;

		case DIALOG_TYPE.IN_GAME_MENU_BATTLE:
			cResourceController.Instance.f_UnloadPrefab("dialog_ingame_battle");
			break;

		case DIALOG_TYPE.MESSAGE:
			cResourceController.Instance.f_UnloadPrefab("dialog_message");
			break;
		
		case DIALOG_TYPE.BUY_HAMMER:
			cResourceController.Instance.f_UnloadPrefab("dialog_buy_hammer");
			break;
		
		case DIALOG_TYPE.BUY_MAGIC:
			cResourceController.Instance.f_UnloadPrefab("dialog_buy_magic_gem");
			break;

		case DIALOG_TYPE.GOAL_TARGET_INFO:
			cResourceController.Instance.f_UnloadPrefab("dialog_goal_target");
			break;

		case DIALOG_TYPE.OUT_OF_COIN:
			cResourceController.Instance.f_UnloadPrefab("dialog_out_of_coin");
			break;
		
		case DIALOG_TYPE.OUT_OF_MOVE:
			cResourceController.Instance.f_UnloadPrefab("dialog_more_move");
			break;
		
		case DIALOG_TYPE.EXIT_CONFIRM:
			cResourceController.Instance.f_UnloadPrefab("dialog_exit_level");
			break;

		case DIALOG_TYPE.EXIT_TUTORIAL_CONFIRM:
			cResourceController.Instance.f_UnloadPrefab("dialog_exit_tutorial");
			break;
		
		case DIALOG_TYPE.EXIT_BATTLE_CONFIRM:
			cResourceController.Instance.f_UnloadPrefab("dialog_exit_battle");
			break;
		
		case DIALOG_TYPE.UNLOCK_SKILL:
			cResourceController.Instance.f_UnloadPrefab("dialog_skill");
			break;

		case DIALOG_TYPE.NO_MORE_SHUFFLE:
			cResourceController.Instance.f_UnloadPrefab("dialog_no_shuffle");
			break;
		
		case DIALOG_TYPE.BOSS_EVENT:
			cResourceController.Instance.f_UnloadPrefab("dialog_boss_event");
			break;
		
		case DIALOG_TYPE.BOSS_EVENT_TIME_OUT:
			cResourceController.Instance.f_UnloadPrefab("dialog_boss_event_time_out");
			break;

		case DIALOG_TYPE.HELPER:
			// The helper dialog's countdown entries are cleared before its prefab is unloaded, so
			// they do not carry over to the next helper dialog.
			m_HelperCountingDownInfoList.Clear();
			cResourceController.Instance.f_UnloadPrefab("dialog_helper");
			break;
		
		case DIALOG_TYPE.CONNECTING_TO_SERVER_FAIL:
			cResourceController.Instance.f_UnloadPrefab("dialog_no_connection");
			break;
		
		case DIALOG_TYPE.CONNECTING_TO_SERVER:
			cResourceController.Instance.f_UnloadPrefab("dialog_connecting");
			break;
		
		case DIALOG_TYPE.ASK_FRIEND:
			cResourceController.Instance.f_UnloadPrefab("dialog_ask_friend");
			break;
		
		case DIALOG_TYPE.BATTLE:
			cResourceController.Instance.f_UnloadPrefab("dialog_battle");
			break;

		case DIALOG_TYPE.BATTLE_SELECT_FRIEND:
			cResourceController.Instance.f_UnloadPrefab("dialog_battle_select");
			break;

		case DIALOG_TYPE.BATTLE_COMPLETE:
			cResourceController.Instance.f_UnloadPrefab("dialog_battle_completed");
			break;
						
		case DIALOG_TYPE.BATTLE_WIN:
			cResourceController.Instance.f_UnloadPrefab("dialog_battle_win");
			break;
						
		case DIALOG_TYPE.BATTLE_LOSE:
			cResourceController.Instance.f_UnloadPrefab("dialog_battle_lose");
			break;
				
		case DIALOG_TYPE.REQUEST_LOGIN_FACEBOOK:
			cResourceController.Instance.f_UnloadPrefab("dialog_request_login_fb");
			break;
							
		case DIALOG_TYPE.FACEBOOK_LOGIN_FAIL:
			cResourceController.Instance.f_UnloadPrefab("dialog_fb_login_fail");
			break;
		
		case DIALOG_TYPE.BATTLE_SEARCHING:
			cResourceController.Instance.f_UnloadPrefab("dialog_battle_search_enemy");
			break;

		case DIALOG_TYPE.CONFLICT_DATA:
			cResourceController.Instance.f_UnloadPrefab("dialog_conflict_data");
			break;

		case DIALOG_TYPE.GIFT_LV5:
			cResourceController.Instance.f_UnloadPrefab("dialog_new_player_gift");
			break;

		case DIALOG_TYPE.RATE_US:
			cResourceController.Instance.f_UnloadPrefab("dialog_rate");
			break;

		case DIALOG_TYPE.EXIT_GAME:
			cResourceController.Instance.f_UnloadPrefab("dialog_exit_game");
			break;

		case DIALOG_TYPE.MORE_GAME:
			cResourceController.Instance.f_UnloadPrefab("dialog_more_game");
			break;

		case DIALOG_TYPE.FREE_GOLD_RECEIVED:
			cResourceController.Instance.f_UnloadPrefab("dialog_free_gold_received");
			break;

		case DIALOG_TYPE.ENTER_GIFTCODE:
			cResourceController.Instance.f_UnloadPrefab("dialog_gift_code");
			break;
			
		case DIALOG_TYPE.GET_GIFTCODE:
			cResourceController.Instance.f_UnloadPrefab("dialog_get_gift");
			break;	

		case DIALOG_TYPE.GET_IAP:
			cResourceController.Instance.f_UnloadPrefab("dialog_get_iap");
			break;

		case DIALOG_TYPE.FAIL_IAP:
			cResourceController.Instance.f_UnloadPrefab("dialog_failed_iap");
			break;

		case DIALOG_TYPE.LOCK_ACCOUNT:
			cResourceController.Instance.f_UnloadPrefab("dialog_lock_account");
			break;
		}
		// Unity's Destroy is deferred until the end of the frame. The field is nulled at once so
		// that the early-return check above sees no dialog right away.
		Destroy(m_Current_Dialog_GameObject);
		m_Current_Dialog_GameObject = null;
		

		Destroy(m_Current_Dialog_Marker_GameObject);
		m_Current_Dialog_Marker_GameObject = null;
		
		m_DialogType = DIALOG_TYPE.NONE;

		// Ads are hidden whenever a dialog is closed through this path.
		cMain.Instance.f_Public_HideAds();
	}
	/// <summary>
	/// Pushes the stored settings onto a freshly shown dialog's buttons with hasSound false, so no
	/// click sound plays while syncing. _notification means "on", so it is negated into
	/// switchToOff. isStopSFX and isPauseBGMusic already mean "off", so they are passed as they
	/// are.
	/// </summary>
	private void f_LoadSettingData(){
		f_SwitchNotificationOnOff(!cDataManager.Instance._notification, false);
		f_SwitchSoundOnOff(cSoundController.Instance.isStopSFX, false);
		f_SwitchMusicOnOff(cSoundController.Instance.isPauseBGMusic, false);
		f_SwitchLanguage(cDataManager.Instance._language);
	}
	/// <summary>
	/// Sets sound to the requested state whatever the button currently shows. Only direct children
	/// are searched, and the last one named btn4_sound wins. If the dialog has no such button, the
	/// SFX state is left unchanged.
	/// </summary>
	private void f_SwitchSoundOnOff(bool switchToOff, bool hasSound = true){
		GameObject btnSound = null;
		foreach(Transform child in m_Current_Dialog_GameObject.transform)
		{
			if(child.name == "btn4_sound") {
				btnSound = child.gameObject;
			}
		}
		if(btnSound == null) {
			return;
		}

		cButtonController controlBtn = btnSound.GetComponent<cButtonController>();
		// Turning off plays no click. Turning on plays "check" only when hasSound is true, which
		// f_LoadSettingData turns off.
		if(switchToOff) {
			cSoundController.Instance.f_TurnOffSFX();
			controlBtn.f_SetButtonUserState(BUTTON_USER_STATE.OFF);
		} else {
			cSoundController.Instance.f_TurnOnSFX();
			if(hasSound) {
				cSoundController.Instance.f_PlayMusic("check");
			}
			controlBtn.f_SetButtonUserState(BUTTON_USER_STATE.ON);
		}
	}
	/// <summary>
	/// This toggle variant treats the button's userState as the current truth and flips it. For
	/// example, a button in ON turns SFX off and switches to OFF with no sound, while a button in
	/// OFF turns SFX on and plays "check".
	/// </summary>
	private void f_SwitchSoundOnOff(){
		GameObject btnSound = null;
		foreach(Transform child in m_Current_Dialog_GameObject.transform)
		{
			if(child.name == "btn4_sound") {
				btnSound = child.gameObject;
			}
		}
		if(btnSound == null) {
			return;
		}
		
		cButtonController controlBtn = btnSound.GetComponent<cButtonController>();
		if(controlBtn.userState == BUTTON_USER_STATE.ON) {
			cSoundController.Instance.f_TurnOffSFX();
			controlBtn.f_SetButtonUserState(BUTTON_USER_STATE.OFF);
		} else {
			cSoundController.Instance.f_TurnOnSFX();
			cSoundController.Instance.f_PlayMusic("check");
			controlBtn.f_SetButtonUserState(BUTTON_USER_STATE.ON);
		}
	}
	
	
	/// <summary>
	/// Sets background music to the requested state. The "uncheck" or "check" sound is played
	/// before the music is turned off or on, and only when hasSound is true.
	/// </summary>
	private void f_SwitchMusicOnOff(bool switchToOff, bool hasSound = true){
		GameObject btnMusic = null;
		foreach(Transform child in m_Current_Dialog_GameObject.transform)
		{
			if(child.name == "btn4_music") {
				btnMusic = child.gameObject;
			}
		}
		if(btnMusic == null) {
			return;
		}		

		cButtonController controlBtn = btnMusic.GetComponent<cButtonController>();
		if(switchToOff) {
			if(hasSound) {
				cSoundController.Instance.f_PlayMusic("uncheck");
			}
			cSoundController.Instance.f_TurnOffBGMusic();

			controlBtn.f_SetButtonUserState(BUTTON_USER_STATE.OFF);
		} else {
			if(hasSound) {
				cSoundController.Instance.f_PlayMusic("check");
			}
			cSoundController.Instance.f_TurnOnBGMusic();
			controlBtn.f_SetButtonUserState(BUTTON_USER_STATE.ON);
		}
	}
	/// <summary>
	/// This toggle variant flips the music state from the button's userState and always plays the
	/// matching click sound first.
	/// </summary>
	private void f_SwitchMusicOnOff(){
		GameObject btnMusic = null;
		foreach(Transform child in m_Current_Dialog_GameObject.transform)
		{
			if(child.name == "btn4_music") {
				btnMusic = child.gameObject;
			}
		}
		if(btnMusic == null) {
			return;
		}
		
		cButtonController controlBtn = btnMusic.GetComponent<cButtonController>();
		if(controlBtn.userState == BUTTON_USER_STATE.ON) {
			cSoundController.Instance.f_PlayMusic("uncheck");
			cSoundController.Instance.f_TurnOffBGMusic();
			controlBtn.f_SetButtonUserState(BUTTON_USER_STATE.OFF);
		} else {
			cSoundController.Instance.f_PlayMusic("check");
			cSoundController.Instance.f_TurnOnBGMusic();
			controlBtn.f_SetButtonUserState(BUTTON_USER_STATE.ON);
		}
	}
	
	/// <summary>
	/// The preference is stored before the button is looked up, so it changes even when the current
	/// dialog has no notification button. Turning on also calls f_Public_CreateNotification, and
	/// turning off only changes the stored flag and the button.
	/// </summary>
	private void f_SwitchNotificationOnOff(bool switchToOff, bool hasSound = true){
		cDataManager.Instance._notification = !switchToOff;

		GameObject btnMusic = null;
		foreach(Transform child in m_Current_Dialog_GameObject.transform)
		{
			if(child.name == "btn4_notification") {
				btnMusic = child.gameObject;
			}
		}
		if(btnMusic == null) {
			return;
		}		
		
		cButtonController controlBtn = btnMusic.GetComponent<cButtonController>();
		if(switchToOff) {
			if(hasSound) {
				cSoundController.Instance.f_PlayMusic("uncheck");
			}
			controlBtn.f_SetButtonUserState(BUTTON_USER_STATE.OFF);
		} else {
			if(hasSound) {
				cSoundController.Instance.f_PlayMusic("check");
			}
			controlBtn.f_SetButtonUserState(BUTTON_USER_STATE.ON);

			cDataManager.Instance.f_Public_CreateNotification();
		}
	}
	/// <summary>
	/// This toggle variant flips _notification from the button's userState. Unlike the variant
	/// above, it does not call f_Public_CreateNotification when switching on.
	/// </summary>
	private void f_SwitchNotificationOnOff(){
		GameObject btnMusic = null;
		foreach(Transform child in m_Current_Dialog_GameObject.transform)
		{
			if(child.name == "btn4_notification") {
				btnMusic = child.gameObject;
			}
		}
		if(btnMusic == null) {
			return;
		}
		
		cButtonController controlBtn = btnMusic.GetComponent<cButtonController>();
		if(controlBtn.userState == BUTTON_USER_STATE.ON) {
			cDataManager.Instance._notification = false;
			cSoundController.Instance.f_PlayMusic("uncheck");
			controlBtn.f_SetButtonUserState(BUTTON_USER_STATE.OFF);
		} else {
			cDataManager.Instance._notification = true;
			cSoundController.Instance.f_PlayMusic("check");
			controlBtn.f_SetButtonUserState(BUTTON_USER_STATE.ON);
		}
	}
	
	/// <summary>
	/// Shows the button for the other language. If the current language is ENGLISH, btn1_vietnam is
	/// shown and btn1_english is hidden, and the reverse for VIETNAM. Any other language keeps the
	/// default, btn1_english. Texts on the dialog are then reloaded so they follow the current
	/// language.
	/// </summary>
	private void f_SwitchLanguage(LANGUAGE language){
		string gameObjectName = "btn1_english";
		switch(language) {
		case LANGUAGE.ENGLISH:
			gameObjectName = "btn1_vietnam";
			break;
		case LANGUAGE.VIETNAM:
			gameObjectName = "btn1_english";
			break;
		}

		foreach(Transform child in m_Current_Dialog_GameObject.transform)
		{
			// Only direct children are matched by name. Each text child named here must carry a
			// cTextController, since its result is used without a check.
			switch(child.name) {
			case "btn1_vietnam":
			case "btn1_english":
				if(child.name == gameObjectName) {
					child.gameObject.SetActive(true);				
				} else {
					child.gameObject.SetActive(false);
				}
				break;
			case "txt_154_setting":
				cTextController controlText = child.GetComponent<cTextController>();
				controlText.f_ReloadText();
				break;
			case "btn1_close":
		 	case "btn1_connect":
			case "btn1_info":
				foreach(Transform childOfChild in child.transform)
				{
					// Matches any grandchild whose name contains "txt_" anywhere, not only as a
					// prefix.
					if(childOfChild.name.Contains("txt_")) {
						cTextController controlTextOfChild = childOfChild.GetComponent<cTextController>();
						controlTextOfChild.f_ReloadText();
					}
				}
				break;
			}
		}
	}
	/// <summary>
	/// A two-state drag machine meant to run once per frame. A press stores the pointer with y
	/// flipped to top-down coordinates. Dragging scrolls by the per-frame movement, and release
	/// leaves a fling speed that IDLE decays.
	/// </summary>
	private void f_UserScroll(bool xPosition){
		switch(m_MouseState) {
		case MOUSE_STATE.IDLE:
			if(Input.GetMouseButtonDown(0)) {
				m_LastClickedPosition.x = Input.mousePosition.x;
				m_LastClickedPosition.y = Screen.height - Input.mousePosition.y;

				m_MouseState = MOUSE_STATE.CLICKED;
			} else if(Mathf.Abs(m_SmoothClicked) >= 1)  {
				m_SmoothClicked/=1.2f;
				f_ScrollGameObject(m_SmoothClicked, xPosition);
			} else {
				m_SmoothClicked = 0;
			}
			break;
		case MOUSE_STATE.CLICKED:
			// The delta is measured from the previous frame's position, which is replaced below.
			// Each frame therefore scrolls only by the movement since the last frame.
			Vector2 delta = new Vector2(0,0);
			Vector2 clickedPosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			delta.x = Input.mousePosition.x - m_LastClickedPosition.x;
			// In the flipped coordinates, moving the pointer up gives a negative delta.y.
			// f_ScrollGameObject negates it, so the content follows the pointer.
			delta.y = Screen.height - Input.mousePosition.y - m_LastClickedPosition.y;
			if(xPosition) {
				f_ScrollGameObject(delta.x, xPosition);
			} else {
				f_ScrollGameObject(delta.y, xPosition);
			}
			
			m_LastClickedPosition = clickedPosition;
			// The last frame's movement becomes the fling speed. A movement of 3 pixels or less in
			// either direction counts as no fling, and anything larger is doubled. For example, a
			// final delta of 10 becomes a fling of 20.
			if(Input.GetMouseButtonUp(0)) {
				if(xPosition){
					m_SmoothClicked = delta.x;
				} else {
					m_SmoothClicked = delta.y;
				}
				if(-3 <= m_SmoothClicked &&
					m_SmoothClicked <= 3) {
					m_SmoothClicked = 0;
				} else {
					m_SmoothClicked*=2;
				}
				
				m_MouseState = MOUSE_STATE.IDLE;
			}
			break;
		}
	}
	/// <summary>
	/// Ignores movements whose size is below about 0.32 pixels, since delta squared must reach 0.1.
	/// Otherwise it converts pixels to world units by m_PixelPerUnit; for example, 50 pixels at 100
	/// pixels per unit moves 0.5 units.
	/// </summary>
	private void f_ScrollGameObject(float delta, bool xPosition){
		if(delta * delta < 0.1f){
			return;
		}
		// The horizontal offset is clamped between m_Maximum_Scroll and 0, so m_Maximum_Scroll is
		// read as a non-positive limit here.
		if(xPosition) {
			float xScroll = delta / cGlobalSettings.Instance.m_PixelPerUnit;
			m_ScrollGameObject_Position.x+=xScroll;
			if(m_ScrollGameObject_Position.x >= 0) {
				m_ScrollGameObject_Position.x = 0 ;
			}
			if(m_ScrollGameObject_Position.x <= m_Maximum_Scroll){
				m_ScrollGameObject_Position.x = m_Maximum_Scroll;
			}
		} else {
			// The vertical offset is clamped between 0 and m_Maximum_Scroll, so m_Maximum_Scroll
			// is read as a non-negative limit here. The lower bound is checked last, so it wins if
			// the two conflict.
			float yScroll = -delta / cGlobalSettings.Instance.m_PixelPerUnit;
			m_ScrollGameObject_Position.y+=yScroll;
			if(m_ScrollGameObject_Position.y >= m_Maximum_Scroll) {
				m_ScrollGameObject_Position.y = m_Maximum_Scroll;
			}
			if(m_ScrollGameObject_Position.y <= 0){
				m_ScrollGameObject_Position.y = 0;
			}
		}

		// The clamped value is an offset from the stored original position, which is why the two
		// are added rather than the offset being assigned directly.
		m_Scroll_GameObject.transform.localPosition = m_ScrollGameObject_Position + m_ScrollGameObject_Position_Original;
	}
}
