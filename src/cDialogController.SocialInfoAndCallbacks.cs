/*
 * Fills the helper, ask-friend, message and battle-select dialogs and handles the network
 * callbacks that those and related dialogs trigger. Each fill method finds the child named
 * "scroll" under m_Current_Dialog_GameObject, resets the shared scroll fields
 * (m_Scroll_GameObject, m_Maximum_Scroll, m_ScrollGameObject_Position and its original) and then
 * writes list data into numbered panel children, matching their sub-children by name. The
 * callbacks chain requests together: a coin-granting message delete or a challenge result ends in
 * a save whose reply reaches f_CallbackAction_SaveDataToCloud. The Facebook login leads to a
 * server login and a world-map reload, and a message refresh rebuilds the message dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public partial class cDialogController : MonoBehaviour {
    #region Helper
    /// <summary>
    /// Builds the helper list from f_GetHelperList. Panel i shows friend i's skill sprite, name,
    /// skill name, level and stars. It also records the selected helper in m_HelperID/m_HelperGO
    /// and queues a countdown entry in m_HelperCountingDownInfoList for each helper already used.
    /// </summary>
    private void f_ReplaceInfo_Helper() {
        List<FRIEND_INFO> lFriendList = cDataManager.Instance.m_FriendDataManager.f_GetHelperList();
        // Cleared up front so that countdown entries from an earlier fill are not kept; the
        // used-helper branch below adds one entry per used friend.
        m_HelperCountingDownInfoList.Clear();
        int lCount = 0;

        // Fill data on content
        GameObject lScrollGameObject = null;
        // Get Scroll GameObject
        foreach (Transform lTransform in m_Current_Dialog_GameObject.transform) {
            if (lTransform.name == "scroll") {
                lScrollGameObject = lTransform.gameObject;

                // Five rows fit without scrolling, and each extra row adds 1.3 units times the
                // global scale. With 8 friends at scale 1 the limit is (8-5)*1.3 = 3.9. With 3
                // friends the result is negative and is clamped to 0 just below.
                m_Maximum_Scroll = ((float)(lFriendList.Count - 5) * 1.3f * cGlobalSettings.Instance._Scale);
                if (m_Maximum_Scroll < 0f) {
                    m_Maximum_Scroll = 0f;
                }

                m_Scroll_GameObject = lTransform.gameObject;

                // Resets the scroll offset and records the scroll object's current local position
                // as its original position for this fill.
                m_ScrollGameObject_Position = new Vector3(0, 0, 0);

                m_ScrollGameObject_Position_Original = m_Scroll_GameObject.transform.localPosition;

                break;
            }
        }

        // Without a "scroll" child nothing is filled, and the scroll fields keep whatever values
        // an earlier dialog left in them.
        if (lScrollGameObject == null) {
            return;
        }

        // Clear info
        GameObject[] lFriendGameObject = new GameObject[20];

        // Get friend panel game object
        foreach (Transform lTransform in lScrollGameObject.transform) {
            if (lTransform.name.Contains("gui_helper_panel")) {
                // "gui_helper_panel" is 16 characters long, so Substring(16) leaves only the
                // index: "gui_helper_panel3" gives 3.
                int lIndex = int.Parse(lTransform.name.Substring(16));
                lFriendGameObject[lIndex] = lTransform.gameObject;

                // Panels past the end of the list are hidden. Panels within range are not
                // reactivated here, so they keep their current active state.
                if (lIndex >= lFriendList.Count) {
                    lFriendGameObject[lIndex].SetActive(false);
                }
            }
        }

        // Set available for using helper
        m_HelperID = -1;

        // Fill Friend info
        for (int i = 0; i < lFriendList.Count; i++) {
            // Looked up once per friend and compared against each gui_skill_star child below.
            int lSkillStar = cDataManager.Instance.m_UserSkillDataManager.f_GetSkillStar(lFriendList[i].m_SkillID);

            // Get Game object
            GameObject lCurrentFriendPanelGO = lFriendGameObject[lCount];

            foreach (Transform lChildTransform in lCurrentFriendPanelGO.transform) {
                switch (lChildTransform.name) {
                    case "gui_helper_skill":
                        // Set skill image
                        SpriteRenderer lSpriteRenderer = lChildTransform.gameObject.GetComponent<SpriteRenderer>();
                        lSpriteRenderer.sprite = cResourceController.Instance.f_LoadSprite(cConverter.Instance.f_ConvertSkillToSpriteName(lFriendList[i].m_SkillID, lFriendList[i].m_SkillLevel));

                        break;
                    case "txt_093_helper_name":
                        cTextController lTxtCtrl = lChildTransform.gameObject.GetComponent<cTextController>();
                        lTxtCtrl.f_SetValue(lFriendList[i].m_ShortName);

                        break;
                    case "txt_095_helper_skill_name":
                        cTextController lSkillName = lChildTransform.gameObject.GetComponent<cTextController>();
                        lSkillName.f_SetValue(cDataManager.Instance.m_UserSkillDataManager.f_GetSkillName(lFriendList[i].m_SkillID));
                        break;
                    case "txt_094_helper_skill_level":
                        cTextController lTxtCtrl1 = lChildTransform.gameObject.GetComponent<cTextController>();
                        // The stored level is shown plus one, so a stored 0 is displayed as "1".
                        lTxtCtrl1.f_SetValue((lFriendList[i].m_SkillLevel + 1).ToString());

                        break;
                    // A used helper loses its choose button. A selected one becomes m_HelperID and
                    // has its gui_check child shown. A friend with neither flag leaves the button
                    // as it is.
                    case "btn1_choose":
                        if (lFriendList[i].f_HasFlag(FRIEND_INFO_FLAG.HELPER_USED)) {
                            lChildTransform.gameObject.SetActive(false);
                        }
                        else if (lFriendList[i].f_HasFlag(FRIEND_INFO_FLAG.HELPER_SELECTED)) {
                            m_HelperID = i;
                            foreach (Transform lChildTransform1 in lChildTransform) {
                                if (lChildTransform1.name == "gui_check") {
                                    m_HelperGO = lChildTransform1.gameObject;
                                    lChildTransform1.gameObject.SetActive(true);
                                }
                            }
                        }

                        break;
                    case "gui_skill_star1":
                    case "gui_skill_star2":
                    case "gui_skill_star3":
                        // "gui_skill_star" is 14 characters, so the suffix is the star number.
                        // With a star count of 2, star1 and star2 are activated and star3 is left
                        // untouched rather than hidden.
                        int lIndex = int.Parse(lChildTransform.name.Substring(14));

                        if (lIndex <= lSkillStar) {
                            lChildTransform.gameObject.SetActive(true);
                        }
                        break;
                    case "gui_helper_lock":
                        // A used helper shows its lock overlay. Its first "txt_helper_coldown"
                        // child gets a countdown entry holding that text controller and the
                        // friend's start time.
                        if (lFriendList[i].f_HasFlag(FRIEND_INFO_FLAG.HELPER_USED)) {
                            lChildTransform.gameObject.SetActive(true);

                            foreach (Transform lTransform1 in lChildTransform) {
                                if (lTransform1.name == "txt_helper_coldown") {
                                    // Add to counting info to manager
                                    HELPER_COUNTING_DOWN_INFO lInfo = new HELPER_COUNTING_DOWN_INFO();

                                    lInfo.m_TxtCtrl = lTransform1.GetComponent<cTextController>();
                                    lInfo.m_StartTime = lFriendList[i].f_GetStartTime();

                                    m_HelperCountingDownInfoList.Add(lInfo);
                                    break;
                                }
                            }
                        }
                        break;
                }
            }

            lCount++;
        }
    }
    #endregion

    #region Ask Friend
    /// <summary>
    /// Fills the ask-friend list from f_AskFriend_GetFriendList, writing name, level and avatar
    /// into the gui_friend_panel slots in list order.
    /// </summary>
    private void f_ReplaceInfo_AskFriend() {
        List<FRIEND_INFO> lFriendList = cDataManager.Instance.m_FriendDataManager.f_AskFriend_GetFriendList();
        int lCount = 0;

        // Get Scroll GameObject
        GameObject lScrollGameObject = null;
        foreach (Transform lTransform in m_Current_Dialog_GameObject.transform) {
            if (lTransform.name == "scroll") {
                lScrollGameObject = lTransform.gameObject;

                // Same rule as the helper list: rows beyond five add 1.3 scaled units each, and
                // fewer than five rows clamp the limit to 0.
                m_Maximum_Scroll = ((float)(lFriendList.Count - 5) * 1.3f * cGlobalSettings.Instance._Scale);
                if (m_Maximum_Scroll < 0f) {
                    m_Maximum_Scroll = 0f;
                }

                m_Scroll_GameObject = lTransform.gameObject;

                m_ScrollGameObject_Position = new Vector3(0, 0, 0);

                m_ScrollGameObject_Position_Original = m_Scroll_GameObject.transform.localPosition;

                break;
            }
        }

        // Stops before touching any panel when the dialog has no "scroll" child.
        if (lScrollGameObject == null) {
            return;
        }

        // Clear info field
        GameObject[] lFriendGameObject = new GameObject[20];

        // Get friend panel game object
        foreach (Transform lTransform in lScrollGameObject.transform) {
            if (lTransform.name.Contains("gui_friend_panel")) {
                // "gui_friend_panel" is also 16 characters, so the suffix after it is the slot
                // index from 0 to 19.
                int lIndex = int.Parse(lTransform.name.Substring(16));
                lFriendGameObject[lIndex] = lTransform.gameObject;

                // Every panel is hidden first, and only the first Count panels are shown again
                // below. Leftover rows from a longer earlier list therefore disappear.
                lFriendGameObject[lIndex].SetActive(false);
            }
        }

        // Fill Friend info
        for (int i = 0; i < lFriendList.Count; i++) {
            // Friend i uses panel i, so the list must not be longer than the number of panels
            // found.
            GameObject lCurrentFriendPanelGO = lFriendGameObject[lCount];
            lCurrentFriendPanelGO.SetActive(true);

            foreach (Transform lChildTransform in lCurrentFriendPanelGO.transform) {
                switch (lChildTransform.name) {
                    case "txt_005_player_name":
                        cTextController lTxtCtrl = lChildTransform.gameObject.GetComponent<cTextController>();
                        lTxtCtrl.f_SetValue(lFriendList[i].m_ShortName);
                        break;
                    case "txt_004_player_level":
                        cTextController lTxtCtrl1 = lChildTransform.gameObject.GetComponent<cTextController>();
                        lTxtCtrl1.f_SetValue(lFriendList[i].m_Level.ToString());
                        break;
                    case "gui_player_avatar":
                        // A friend without a sprite keeps whatever avatar sprite the panel already
                        // had.
                        if (lFriendList[i].m_Sprite != null) {
                            if (lFriendList[i].m_Sprite != null) {
                                SpriteRenderer lSpriteRenderer = lChildTransform.GetComponent<SpriteRenderer>();
                                lSpriteRenderer.sprite = lFriendList[i].m_Sprite;
                            }
                        }
                        break;
                }
            }

            lCount++;
        }
    }
    #endregion

    #region Message
    /// <summary>
    /// Rebuilds the message dialog by instantiating a prefab per message type into the "message"
    /// slots. It is also called again after a refresh from the server.
    /// </summary>
    private void f_ReplaceInfo_Message() {
        if (m_Current_Dialog_GameObject == null) {
            return;
        }

        List<MESSAGE_INFO> lMessageList = cDataManager.Instance.m_MessageDataManager.f_GetAllMessage();

        // Only the first ten messages are shown, matching the ten slots allocated below. For
        // example, 14 messages give lCount 10.
        int lCount = lMessageList.Count;
        if (lCount >= 10) {
            lCount = 10;
        }

        // Get Scroll GameObject
        GameObject lScrollGameObject = null;
        // Get Scroll GameObject
        foreach (Transform lTransform in m_Current_Dialog_GameObject.transform) {
            if (lTransform.name == "scroll") {
                lScrollGameObject = lTransform.gameObject;
                break;
            }
        }

        if (lScrollGameObject == null) {
            return;
        }

        m_Scroll_GameObject = lScrollGameObject;

        m_ScrollGameObject_Position = new Vector3(0, 0, 0);

        m_ScrollGameObject_Position_Original = m_Scroll_GameObject.transform.localPosition;

        // Two messages fit without scrolling, and each further one adds 3 units, with no global
        // scale factor. For example, 5 messages give 3*(5-2) = 9, and 0 to 2 messages give 0.
        if (lCount > 2) {
            m_Maximum_Scroll = 3*((float)(lCount - 2));
        }
        else {
            m_Maximum_Scroll = 0f;
        }

        // Clear info field
        GameObject[] lMessageGameObject = new GameObject[10];

        // Get message panel game object
        foreach (Transform lTransform in lScrollGameObject.transform) {
            if (lTransform.name.Contains("message")) {
                // "message" is 7 characters, so "message4" maps to slot 4. Any child whose name
                // contains "message" is parsed this way.
                int lIndex = int.Parse(lTransform.name.Substring(7));
                lMessageGameObject[lIndex] = lTransform.gameObject;

                // Destroy all child
                foreach (Transform lTransform1 in lTransform.transform) {
                    Destroy(lTransform1.gameObject);
                }
            }
        }

        for (int i = 0; i < lCount; i++) {
            MESSAGE_INFO lMessage = lMessageList[i];

            GameObject lMessagePrefab = null;

            // Picks a prefab by message type and fills its named children. A type with no case
            // here leaves lMessagePrefab null, so its slot stays empty.
            switch (lMessage.m_MessageType) {
                case MESSAGE_TYPE.REQUEST_ENERGY:
                    lMessagePrefab = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("message_energy_request"));
                    if (lMessagePrefab != null) {
                        // Set name
                        foreach (Transform lTransform in lMessagePrefab.transform) {
                            if (lTransform.name.Contains("txt_005_player_name")) {
                                cTextController lTxtCtrl = lTransform.gameObject.GetComponent<cTextController>();
                                if (lTxtCtrl != null) {
                                    // Energy messages look up the sender's name through the friend
                                    // data manager by user ID. The battle cases below use the name
                                    // carried in the message.
                                    lTxtCtrl.f_SetValue(cDataManager.Instance.m_FriendDataManager.f_GetName(lMessage.m_FromUserID));
                                }
                            }
                        }
                    }
                    break;
                case MESSAGE_TYPE.RESPONSE_ENERGY:
                    lMessagePrefab = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("message_get_energy"));
                    if (lMessagePrefab != null) {
                        // Set name
                        foreach (Transform lTransform in lMessagePrefab.transform) {
                            if (lTransform.name.Contains("txt_005_player_name")) {
                                cTextController lTxtCtrl = lTransform.gameObject.GetComponent<cTextController>();
                                if (lTxtCtrl != null) {
                                    lTxtCtrl.f_SetValue(cDataManager.Instance.m_FriendDataManager.f_GetName(lMessage.m_FromUserID));
                                }
                            }
                        }
                    }
                    break;
                case MESSAGE_TYPE.BATTLE_REQUEST:
                    // Holds whichever of the three dialog_win variants matches the gold type, so
                    // that the sender's avatar can be set inside it after the loop.
                    GameObject lMessageObjectChild = null;
                    lMessagePrefab = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("message_battle_request"));
                    if (lMessagePrefab != null) {
                        foreach (Transform lTransform in lMessagePrefab.transform) {
                            if (lTransform.name.Contains("txt_005_player_name")) {
                                cTextController lTxtCtrl = lTransform.gameObject.GetComponent<cTextController>();
                                if (lTxtCtrl != null) {
                                    lTxtCtrl.f_SetValue(lMessage.m_FromUserName);
                                }
                            }
                            else if (lTransform.name.Contains("dialog_win1")) {
                                // FRIEND_AND_MM1 shows dialog_win1, MM2 shows dialog_win2 and MM3
                                // shows dialog_win3. The other two variants are hidden.
                                if (lMessage.m_Battle_GoldType == BATTLE_GOLD_TYPE.FRIEND_AND_MM1) {
                                    lTransform.gameObject.SetActive(true);
                                    lMessageObjectChild = lTransform.gameObject;
                                }
                                else {
                                    lTransform.gameObject.SetActive(false);
                                }
                            }
                            else if (lTransform.name.Contains("dialog_win2")) {
                                if (lMessage.m_Battle_GoldType == BATTLE_GOLD_TYPE.MM2) {
                                    lTransform.gameObject.SetActive(true);
                                    lMessageObjectChild = lTransform.gameObject;
                                }
                                else {
                                    lTransform.gameObject.SetActive(false);
                                }
                            }
                            else if (lTransform.name.Contains("dialog_win3")) {
                                if (lMessage.m_Battle_GoldType == BATTLE_GOLD_TYPE.MM3) {
                                    lTransform.gameObject.SetActive(true);
                                    lMessageObjectChild = lTransform.gameObject;
                                }
                                else {
                                    lTransform.gameObject.SetActive(false);
                                }
                            }
                        }

                        // Null when the gold type matched none of the three variants, in which
                        // case no avatar is set.
                        if (lMessageObjectChild != null) {
                            foreach (Transform lTransform in lMessageObjectChild.transform) {
                                // The avatar is only replaced when the message carries one;
                                // otherwise the prefab's own sprite remains.
                                if (lTransform.name == "dialog_player_avatar" && lMessage.m_FromUserAvatar != null) {
                                    SpriteRenderer lSpriteRenderer = lTransform.gameObject.GetComponent<SpriteRenderer>();

                                    lSpriteRenderer.sprite = lMessage.m_FromUserAvatar;
                                }
                            }
                        }
                    }
                    break;
                case MESSAGE_TYPE.BATTLE_REFUSE:
                    lMessagePrefab = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("message_refuse_battle"));
                    if (lMessagePrefab != null) {
                        foreach (Transform lTransform in lMessagePrefab.transform) {
                            if (lTransform.name.Contains("txt_005_player_name")) {
                                cTextController lTxtCtrl = lTransform.gameObject.GetComponent<cTextController>();
                                if (lTxtCtrl != null) {
                                    lTxtCtrl.f_SetValue(lMessage.m_FromUserName);
                                }
                            }
                            else if (lTransform.name.Contains("txt_125_message_info4")) {
                                cTextController lTxtCtrl = lTransform.gameObject.GetComponent<cTextController>();
                                if (lTxtCtrl != null) {
                                    // Shows the numeric value of the gold type enum, not its name.
                                    lTxtCtrl.f_SetValue(((int)lMessage.m_Battle_GoldType).ToString());
                                }
                            }
                        }
                    }
                    break;
                case MESSAGE_TYPE.BATTLE_ME_LOSE:
                    lMessagePrefab = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("message_result_lose"));
                    if (lMessagePrefab != null) {
                        foreach (Transform lTransform in lMessagePrefab.transform) {
                            if (lTransform.name.Contains("txt_005_enemy_name")) {
                                cTextController lTxtCtrl = lTransform.gameObject.GetComponent<cTextController>();
                                if (lTxtCtrl != null) {
                                    lTxtCtrl.f_SetValue(lMessage.m_FromUserName);
                                }
                            }
                            else if (lTransform.name.Contains("txt_131_score1")) {
                                cTextController lTxtCtrl = lTransform.gameObject.GetComponent<cTextController>();
                                if (lTxtCtrl != null) {
                                    lTxtCtrl.f_SetValue(lMessage.m_Battle_MyScore.ToString());
                                }
                            }
                            else if (lTransform.name.Contains("txt_132_score2")) {
                                cTextController lTxtCtrl = lTransform.gameObject.GetComponent<cTextController>();
                                if (lTxtCtrl != null) {
                                    lTxtCtrl.f_SetValue(lMessage.m_Battle_EnemyScore.ToString());
                                }
                            }
                            else if (lTransform.name.Contains("dialog_player_avatar2")) {
                                // Avatar slot 2 shows the opponent's sprite from the message, and
                                // slot 1 shows the player's own sprite from the world map.
                                SpriteRenderer lSpriteRenderer = lTransform.gameObject.GetComponent<SpriteRenderer>();
                                if (lSpriteRenderer != null) {
                                    lSpriteRenderer.sprite = lMessage.m_FromUserAvatar;
                                }
                            }
                            else if (lTransform.name.Contains("dialog_player_avatar1")) {
                                SpriteRenderer lSpriteRenderer = lTransform.gameObject.GetComponent<SpriteRenderer>();
                                if (lSpriteRenderer != null) {
                                    lSpriteRenderer.sprite = GS_WorldMap.Instance.f_Public_GetMySprite();
                                }
                            }
                        }
                    }
                    break;
                case MESSAGE_TYPE.BATTLE_ME_WIN:
                    lMessagePrefab = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("message_result_win"));
                    if (lMessagePrefab != null) {
                        foreach (Transform lTransform in lMessagePrefab.transform) {
                            // Unlike the lose case, children here are matched by exact name rather
                            // than Contains.
                            switch (lTransform.name) {
                                case "txt_005_enemy_name":
                                    cTextController lTxtCtrl = lTransform.gameObject.GetComponent<cTextController>();
                                    if (lTxtCtrl != null) {
                                        lTxtCtrl.f_SetValue(lMessage.m_FromUserName);
                                    }
                                    break;
                                case "txt_131_score1":
                                    cTextController lTxtCtrl1 = lTransform.gameObject.GetComponent<cTextController>();
                                    if (lTxtCtrl1 != null) {
                                        lTxtCtrl1.f_SetValue(lMessage.m_Battle_MyScore.ToString());
                                    }
                                    break;
                                case "txt_132_score2":
                                    cTextController lTxtCtrl2 = lTransform.gameObject.GetComponent<cTextController>();
                                    if (lTxtCtrl2 != null) {
                                        lTxtCtrl2.f_SetValue(lMessage.m_Battle_EnemyScore.ToString());
                                    }
                                    break;
                                case "dialog_player_avatar1":
                                    SpriteRenderer lSpriteRenderer = lTransform.gameObject.GetComponent<SpriteRenderer>();
                                    if (lSpriteRenderer != null) {
                                        lSpriteRenderer.sprite = GS_WorldMap.Instance.f_Public_GetMySprite();
                                    }
                                    break;
                                case "dialog_player_avatar2":
                                    SpriteRenderer lSpriteRenderer1 = lTransform.gameObject.GetComponent<SpriteRenderer>();
                                    if (lSpriteRenderer1 != null) {
                                        lSpriteRenderer1.sprite = lMessage.m_FromUserAvatar;
                                    }
                                    break;
                                // Exactly one reward panel stays visible: panel0 for
                                // FRIEND_AND_MM1, panel1 for MM2 and panel2 for MM3. All three are
                                // hidden for any other gold type.
                                case "gui_reward_panel0":
                                    if (lMessage.m_Battle_GoldType == BATTLE_GOLD_TYPE.FRIEND_AND_MM1) {
                                        lTransform.gameObject.SetActive(true);
                                    }
                                    else {
                                        lTransform.gameObject.SetActive(false);
                                    }
                                    break;
                                case "gui_reward_panel1":
                                    if (lMessage.m_Battle_GoldType == BATTLE_GOLD_TYPE.MM2) {
                                        lTransform.gameObject.SetActive(true);
                                    }
                                    else { 
                                        lTransform.gameObject.SetActive(false);
                                        }
                                    break;
                                case "gui_reward_panel2":
                                    if (lMessage.m_Battle_GoldType == BATTLE_GOLD_TYPE.MM3) {
                                        lTransform.gameObject.SetActive(true);
                                    }
                                    else {
                                        lTransform.gameObject.SetActive(false);
                                    }
                                    break;
                            }
                        }
                    }
                    break;
            }

            if (lMessagePrefab != null) {
                // Assigning transform.parent keeps the world position and scale, so both are reset
                // afterwards to place the prefab at the slot's origin at unit scale.
                lMessagePrefab.transform.parent = lMessageGameObject[i].transform;
                lMessagePrefab.transform.localPosition = new Vector3(0f, 0f, 0f);
                lMessagePrefab.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
    }
    #endregion

    #region Battle Select
    /// <summary>
    /// Fills the battle opponent list from f_Battle_GetFriendList using the same panel layout,
    /// hiding rule and scroll limit as the ask-friend dialog.
    /// </summary>
    private void f_ReplaceInfo_BattleSelect() {
        List<FRIEND_INFO> lFriendList = cDataManager.Instance.m_FriendDataManager.f_Battle_GetFriendList();
        int lCount = 0;

        // Get Scroll GameObject
        GameObject lScrollGameObject = null;
        foreach (Transform lTransform in m_Current_Dialog_GameObject.transform) {
            if (lTransform.name == "scroll") {
                lScrollGameObject = lTransform.gameObject;

                // Five visible rows, 1.3 scaled units per extra row, and clamped at 0 for short
                // lists.
                m_Maximum_Scroll = ((float)(lFriendList.Count - 5) * 1.3f * cGlobalSettings.Instance._Scale);
                if (m_Maximum_Scroll < 0f) {
                    m_Maximum_Scroll = 0f;
                }

                m_Scroll_GameObject = lTransform.gameObject;

                m_ScrollGameObject_Position = new Vector3(0, 0, 0);

                m_ScrollGameObject_Position_Original = m_Scroll_GameObject.transform.localPosition;

                break;
            }
        }

        if (lScrollGameObject == null) {
            return;
        }

        // Clear info field
        GameObject[] lFriendGameObject = new GameObject[20];

        // Get friend panel game object
        foreach (Transform lTransform in lScrollGameObject.transform) {
            if (lTransform.name.Contains("gui_friend_panel")) {
                int lIndex = int.Parse(lTransform.name.Substring(16));
                lFriendGameObject[lIndex] = lTransform.gameObject;

                // All panels are hidden before the first Count are reactivated, so rows from a
                // longer earlier list do not stay visible.
                lFriendGameObject[lIndex].SetActive(false);
            }
        }

        // Fill Friend info
        for (int i = 0; i < lFriendList.Count; i++) {
            // Friend i fills panel i, so there must be at least as many panels as friends.
            GameObject lCurrentFriendPanelGO = lFriendGameObject[lCount];
            lCurrentFriendPanelGO.SetActive(true);

            foreach (Transform lChildTransform in lCurrentFriendPanelGO.transform) {
                switch (lChildTransform.name) {
                    case "txt_005_player_name":
                        cTextController lTxtCtrl = lChildTransform.gameObject.GetComponent<cTextController>();
                        lTxtCtrl.f_SetValue(lFriendList[i].m_ShortName);
                        break;
                    case "txt_004_player_level":
                        cTextController lTxtCtrl1 = lChildTransform.gameObject.GetComponent<cTextController>();
                        lTxtCtrl1.f_SetValue(lFriendList[i].m_Level.ToString());
                        break;
                    case "gui_player_avatar":
                        if (lFriendList[i].m_Sprite != null) {
                            if (lFriendList[i].m_Sprite != null) {
                                SpriteRenderer lSpriteRenderer = lChildTransform.GetComponent<SpriteRenderer>();
                                lSpriteRenderer.sprite = lFriendList[i].m_Sprite;
                            }
                        }
                        break;
                }
            }

            lCount++;
        }
    }
    #endregion

    #region Callbacks
    /// <summary>
    /// Handles the reply to a cloud save. It closes the current dialog first, then acts on the
    /// button name passed as the first argument of the save.
    /// </summary>
    private void f_CallbackAction_SaveDataToCloud(cRequestDataBase requestData, RESPONSE_TYPE responseType, object result) {
        Instance.f_CloseCurrentDialog();

        switch (responseType) {
            case RESPONSE_TYPE.SUCCESS:
            // Continuing in offline mode is handled exactly like a successful save.
            case RESPONSE_TYPE.NETWORK_CONTINUE_OFFLINE_MODE:
                // Saves started with no arguments, or with a name not listed below, only close the
                // dialog.
                if (requestData.m_Args.m_ArgumentsList != null && requestData.m_Args.m_ArgumentsList.Count > 0) {
                    switch (requestData.m_Args.m_ArgumentsList[0].m_String) {
                        case "btn1_refill":
                            // After a refill from the in-game menu, the failed screen or the
                            // completed screen, that dialog is shown again and popped from the
                            // sub-dialog stack. The START_GAMEPLAY branch reopens the start dialog
                            // for m_OldChipID without popping anything.
                            if (m_SubDialogTypeController._lastSubDialog == DIALOG_TYPE.IN_GAME_MENU || m_SubDialogTypeController._lastSubDialog == DIALOG_TYPE.FAILED || m_SubDialogTypeController._lastSubDialog == DIALOG_TYPE.GAMEPLAY_COMPLETED) {
                                f_ShowDialog(m_SubDialogTypeController._lastSubDialog);
                                m_SubDialogTypeController.f_RemoveLastSubDialogType();
                            }
                            else if (m_SubDialogTypeController._lastSubDialog == DIALOG_TYPE.START_GAMEPLAY) {
                                f_ShowDialog_StartGamePlay(m_OldChipID);
                            }
                            else {
                                GS_WorldMap.Instance.f_Public_UpdateValues();
                            }
                            break;
                        case "btn1_buy_rune0":
                        case "btn1_buy_rune1":
                        case "btn1_buy_rune2":
                        case "btn1_buy_rune3":
                        case "btn1_buy_rune4":
                            GS_WorldMap.Instance.f_Public_UpdateValues();
                            break;
                        case "btn1_play_battle":
                        case "btn1_play":
                            // m_IsRetryGame is consumed here: a retry restarts the current
                            // gameplay through f_Retry and clears the flag, and otherwise the game
                            // switches to the gameplay state.
                            if (!m_IsRetryGame) {
                                cMain.Instance.f_ChangeGameState(GAME_STATE.GAMEPLAY);
                            }
                            else {
                                m_IsRetryGame = false;
                                GS_GamePlay.Instance.f_Retry();
                            }
                            break;
                        case "btn1_play_boss_event":
                            cMain.Instance.f_ChangeGameState(GAME_STATE.GAMEPLAY);
                            break;
                    }
                }
                break;
            default:
                // Any response other than success or offline continuation logs the error and shows
                // the connection-failure dialog.
                Debug.LogError("Can't Save Data to Server!" + (string)result);
                Instance.f_ShowDialog(DIALOG_TYPE.CONNECTING_TO_SERVER_FAIL);
                break;
        }
    }

    /// <summary>
    /// Only reports failure; a successful ask needs no follow-up here.
    /// </summary>
    private void f_CallbackAction_AskFriend(cRequestDataBase requestData, RESPONSE_TYPE responseType, object result) {
        if (responseType != RESPONSE_TYPE.SUCCESS) {
            Debug.LogError("Can't Ask Friend!" + (string)result);
        }
    }

    /// <summary>
    /// Handles the reply to deleting a message. If the first argument is "AddCoins", the second
    /// argument's integer is added to the coins, the world map values are refreshed and the data is
    /// saved.
    /// </summary>
    private void f_CallbackAction_DeleteMessage(cRequestDataBase requestData, RESPONSE_TYPE responseType, object result) {
        if (responseType == RESPONSE_TYPE.SUCCESS) {
            if (requestData.m_Args.m_ArgumentsList != null && requestData.m_Args.m_ArgumentsList.Count > 0) {
                // Reads argument 1 as the coin amount, so an "AddCoins" request needs at least two
                // arguments.
                if (requestData.m_Args.m_ArgumentsList[0].m_String == "AddCoins") {
                    cDataManager.Instance.f_AddCoins(requestData.m_Args.m_ArgumentsList[1].m_Int);
                    GS_WorldMap.Instance.f_Public_UpdateValues();
                    // The save passes default arguments rather than a button name, so its reply
                    // only closes the dialog when those arguments match none of the listed cases.
                    cDataManager.Instance.f_Public_SaveData(false, new CallBackFunc_Action(f_CallbackAction_SaveDataToCloud), default(ARGUMENTS));
                }
            }
        }
        else {
            Debug.LogError("Can't Delete Message!" + (string)result);
        }
    }

    /// <summary>
    /// Handles the reply to deleting a challenge message. On "challenge_lose" it reports the battle
    /// result to the server, and on failure it closes the dialog and shows the connection-failure
    /// dialog.
    /// </summary>
    private void f_CallbackAction_DeleteMessageChallenge(cRequestDataBase requestData, RESPONSE_TYPE responseType, object result) {
        if (responseType == RESPONSE_TYPE.SUCCESS) {
            switch (requestData.m_Args.m_ArgumentsList[0].m_String) {
                case "challenge_win":
                    Debug.LogError("KHong co");
                    break;
                case "challenge_lose":
                    MESSAGE_INFO lMessage = cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetMessageInfo();
                    // Sends the enemy-win result with the player's score as 0 and the enemy's
                    // score from the stored battle message. It passes the same arguments along, so
                    // f_CallbackAction_SendFriendBattle sees "challenge_lose" again.
                    cNetworkController.Instance.f_SendFriendBattle_EnemyWin(cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetBattleFromUserID(), cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetMapID(), 0, lMessage.m_Battle_EnemyScore, cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetBattleGoldType(), new CallBackFunc_Action(f_CallbackAction_SendFriendBattle), requestData.m_Args, NETWORK_SERIES_STATE.NONE);
                    break;
            }
        }
        else {
            Instance.f_CloseCurrentDialog();
            Instance.f_ShowDialog(DIALOG_TYPE.CONNECTING_TO_SERVER_FAIL);
            Debug.LogError("Can't Delete Message!" + (string)result);
        }
    }

    /// <summary>
    /// Handles the reply to a friend-battle result. "battle_complete" swaps to the battle-complete
    /// dialog. The two challenge cases save data, drop the dialog and return to the world map.
    /// </summary>
    private void f_CallbackAction_SendFriendBattle(cRequestDataBase requestData, RESPONSE_TYPE responseType, object result) {
        if (responseType == RESPONSE_TYPE.SUCCESS) {
            switch (requestData.m_Args.m_ArgumentsList[0].m_String) {
                case "battle_complete":
                    Instance.f_CloseCurrentDialog();
                    Instance.f_ShowDialog(DIALOG_TYPE.BATTLE_COMPLETE);
                    break;
                case "challenge_lose":
                case "challenge_win":
                    // The save receives the challenge arguments, which match no case in
                    // f_CallbackAction_SaveDataToCloud, so that reply only closes the current
                    // dialog.
                    cDataManager.Instance.f_Public_SaveData(false, new CallBackFunc_Action(f_CallbackAction_SaveDataToCloud), requestData.m_Args);
                    f_DeleteCurrentDialog();
                    cMain.Instance.f_ChangeGameState(GAME_STATE.WORLDMAP);
                    // Flags the world map to fetch fresh server data, since the battle outcome
                    // changed it.
                    GS_WorldMap.Instance.f_Public_NeedToRefreshServerData();
                    break;
            }
        }
        else {
            Instance.f_CloseCurrentDialog();
            Instance.f_ShowDialog(DIALOG_TYPE.CONNECTING_TO_SERVER_FAIL);
            Debug.LogError("Can't Send Friend Battle!" + (string)result);
        }
    }

    /// <summary>
    /// Reacts to the Facebook SDK step. Only INIT_AND_LOGIN_FACEBOOK_DONE moves on to the server
    /// login; any other command shows the Facebook login failure dialog.
    /// </summary>
    private void f_CallBackFunc_LoginToFacebook(COMMAND_TYPE commandType) {
        switch (commandType) {
            case COMMAND_TYPE.INIT_AND_LOGIN_FACEBOOK_DONE:
                cDataManager.Instance.f_SetLoginFacebook();
                // Starts a network series whose reply arrives in
                // f_CallBackFunc_LoginServerWithFacebookAccessToken, which ends that series.
                cNetworkController.Instance.f_Series_LoginServerByFacebookAccount(new CallBackFunc_Action(f_CallBackFunc_LoginServerWithFacebookAccessToken), default(ARGUMENTS));
                break;
            default:
                Instance.f_CloseCurrentDialog();
                Instance.f_ShowDialog(DIALOG_TYPE.FACEBOOK_LOGIN_FAIL);
                break;
        }
    }

    /// <summary>
    /// Ends the login series and closes the dialog whatever the outcome. Only a successful login
    /// reloads the world map; a failure shows no further dialog here.
    /// </summary>
    private void f_CallBackFunc_LoginServerWithFacebookAccessToken(cRequestDataBase requestData, RESPONSE_TYPE responseType, object result) {
        cNetworkController.Instance.f_Series_EndOfSeries();
        Instance.f_CloseCurrentDialog();

        if (responseType == RESPONSE_TYPE.SUCCESS) {
            cMain.Instance.f_Public_Reload_World_Map();
        }
    }

    private void f_CallbackAction_GetMessageFromRefresh(cRequestDataBase requestData, RESPONSE_TYPE responseType, object result) {
        if (responseType == RESPONSE_TYPE.SUCCESS) {
            // The raw reply string is parsed into the message data manager before the message
            // dialog is rebuilt from it.
            cDataManager.Instance.m_MessageDataManager.f_ParsingMessageFromServer((string)result);
            f_ReplaceInfo_Message();
        }
        else {
            Debug.LogError("Can't get message from Server!" + (string)result);
        }
    }

    /// <summary>
    /// Handles the matchmaking reply. It ends the network series, stores the enemy data from the
    /// JSON, updates the enemy display and requests the enemy's avatar.
    /// </summary>
    private void f_CallbackAction_MatchMatching(cRequestDataBase requestData, RESPONSE_TYPE responseType, object result) {
        cNetworkController.Instance.f_Series_EndOfSeries();
        string lResult = (string)result;

        if (responseType == RESPONSE_TYPE.SUCCESS) {
            // A successful but empty reply does nothing further.
            if (lResult != null && lResult.Length > 0) {
                JSONNode lNode = JSON.Parse(lResult);
                cDataManager.Instance.m_FriendDataManager.f_Enemy_SetData(lNode);

                string lID = (string)lNode["m_ID"];
                // A Facebook ID such as "facebook:123" yields "123". An ID without that prefix
                // yields the text before its first colon, or the whole ID when it has no colon.
                string[] lSplit = lID.Split(new char[] { ':' });
                string lUserID = string.Empty;
                if (lID.Contains("facebook:")) {
                    lUserID = lSplit[1];
                }
                else {
                    lUserID = lSplit[0];
                }

                f_UpdateEnemyInformation(cDataManager.Instance.m_FriendDataManager.f_Enemy_GetData());
                // Uses the bare user ID and the full ID to fetch the avatar. The result goes to
                // the friend data manager's enemy avatar callback rather than to this controller.
                cNetworkController.Instance.f_GetAvatar(lUserID, lID, new CallBackFunc_LoadAvatarDone(cDataManager.Instance.m_FriendDataManager.f_CallBackFunc_EnemyAvatar));
            }
        }
        else {
            Debug.LogError("Can't get message from Server!" + lResult);
        }
    }
    #endregion
}
