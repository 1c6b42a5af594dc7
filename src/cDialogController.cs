/*
 * Drives the game's modal dialogs, one at a time. f_ShowDialog and the f_ShowDialog_* wrappers
 * take a prefab from a pool, wrap it in a new anchored marker object and set m_DialogType. While
 * that type is not NONE, further dialogs are refused. Update then runs per-frame work for the open
 * type: scrolling, the out-of-move countdown, the boss and helper clocks, and reading the
 * gift-code keyboard. On the frame after a dialog opens, Update calls f_ReplaceInformation.
 * Callbacks such as f_UpdateEnemyInformation and f_Public_SharingFacebookDone find child objects
 * by name inside the open dialog and change them.
 */
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

public partial class cDialogController : MonoBehaviour
{
	/// <summary>
	/// Only SHARING lets f_Public_SharingFacebookDone act, so a result that arrives in any other
	/// state is ignored.
	/// </summary>
	private SHARE_FACEBOOK_STATE m_SharingFacebookState;

    private GameObject m_Current_Dialog_GameObject;
    private GameObject m_Current_Dialog_Marker_GameObject;
    /// <summary>
    /// NONE means no dialog is open; f_ShowDialog and f_HasDialog both read this field.
    /// </summary>
    private DIALOG_TYPE m_DialogType;
    private SUB_TYPE_CONTROLLER m_SubDialogTypeController = new SUB_TYPE_CONTROLLER();

    private GameObject[] m_SkillBook_Skill_GameObject = new GameObject[3];
    private int[] m_SkillBook_Skill_ID_Array = new int[3];
    /// <summary>
    /// Starts at -1, the same value Start writes into every slot of m_SkillBook_Skill_ID_Array.
    /// </summary>
    private int m_SkillIDSelected = -1;
    public GoogleAnalyticsV3 googleAnalytics;
    private Vector2 m_SkillBook_Scroll_Indicator_Position;
    private GameObject m_LastSkillSelectGameObject;
    private string m_GiftCode = string.Empty;
    private Vector2 m_LastClickedPosition = new Vector2(0, 0);
    private bool m_HasUpgrade;

    private TouchScreenKeyboard m_KeyBoard;
    private bool m_ConnectingLayer;

    private MOUSE_STATE m_MouseState;
    private int m_OldChipID;
    private int m_OldElementID;
    private int m_OldBattleID;
    private bool m_IsNeedToReplaceInfo;
    private bool m_IsRetryGame;
    private cDialogAppearEffect m_DialogAppearEffect;
    private cDialogAppearEffect2 m_DialogAppearEffect2;

    /// <summary>
    /// Cached by the Instance getter so the scene search below runs only until a controller is
    /// found or created.
    /// </summary>
    private static cDialogController instance = null;

    public static cDialogController Instance
    {
        get
        {
            if (instance == null)
            {
                // Tries a controller already present in the scene before creating one, so a
                // scene-placed controller keeps its inspector settings.
                instance = (cDialogController)FindObjectOfType(typeof(cDialogController));
            }
            if (instance == null)
            {
                instance = new GameObject("cDialogController").AddComponent<cDialogController>();
            }
            return instance;
        }
    }

    private float m_Maximum_Skillbook_X = -4.203f;
    private GameObject m_Scroll_GameObject;
    private float m_SmoothClicked = 0.0f;
    Vector3 m_ScrollGameObject_Position = new Vector3(0, 0, 0);
    Vector3 m_ScrollGameObject_Position_Original = new Vector3(0, 0, 0);
    private float m_Maximum_Scroll = 0.0f;

    private float m_BuyMoreMove_StartTime;
    /// <summary>
    /// Seconds left on the out-of-move dialog; Update lowers it by one each second and acts at
    /// zero.
    /// </summary>
    private int m_BuyMoreMove_CountDown = 10;
    private cTextController m_BuyMoreMove_TextControl;

    void Start()
    {
        // Each of the three skill slots starts at -1.
        for (int i = 0; i < 3; i++)
        {
            this.m_SkillBook_Skill_ID_Array[i] = -1;
        }

        // One slot per dialog type index; f_Public_ReloadDialogPrefab fills the slots from index 1
        // upward.
        m_DialogGameObjectPool = new GameObject[52];
    }

    void Update()
    {
        switch (m_DialogType)
        {
            case DIALOG_TYPE.SKILLBOOK:
            {
                if(!cTutorialController.Instance.f_IsHasTutorial())
                    f_UserScroll(true);
                else if (Input.GetMouseButtonDown(0))
                    cTutorialController.Instance.f_CloseAnyClick();
                break;
            }
            case DIALOG_TYPE.MESSAGE:
            case DIALOG_TYPE.ASK_FRIEND:
            case DIALOG_TYPE.BATTLE_SELECT_FRIEND:
            {
                if(!cTutorialController.Instance.f_IsHasTutorial())
                    f_UserScroll(false);
                break;
            }
            case DIALOG_TYPE.OUT_OF_MOVE:
            {
                // Ticks at most once per frame and only after a full second has passed, so a long
                // frame still lowers the count by one. From 10, the text reads 9, 8 … 0 over about
                // ten seconds.
                if (this.m_BuyMoreMove_TextControl != null && (Time.time - m_BuyMoreMove_StartTime) >= 1.0f)
                {
                    m_BuyMoreMove_StartTime = Time.time;
                    m_BuyMoreMove_CountDown--;
                    m_BuyMoreMove_TextControl.f_SetValue(m_BuyMoreMove_CountDown.ToString());
                }

                // This runs every frame while the dialog is OUT_OF_MOVE. A count that has run out
                // is set back to its start, so the next OUT_OF_MOVE does not fail as it opens.
                if (m_BuyMoreMove_CountDown == 0)
                {
                    m_BuyMoreMove_CountDown = 10;
                    cSoundController.Instance.f_PlayMusic("lose", true);
                    f_DeleteCurrentDialog();
                    f_ShowDialog(DIALOG_TYPE.FAILED);
                }

                break;
            }
            case DIALOG_TYPE.BOSS_EVENT:
            {
                // Whole seconds since f_UpdateTime last set m_BossTimeStart. The cast truncates,
                // so 4.9 s counts as 4.
                int playTime = (int)(Time.time - m_BossTimeStart);

                if (playTime > m_BossTimeRemain)
                {
                    // time out
                    f_DeleteCurrentDialog();
                    f_ShowDialog(DIALOG_TYPE.BOSS_EVENT_TIME_OUT);
                }
                else
                {
                    // Example: remain 125 and playTime 3 give elapse 122, which is 2 minutes and 2
                    // seconds. The padding below turns that into "02 : 02".
                    int elapse = m_BossTimeRemain - playTime;
                    int elapseMinute = elapse / 60;
                    int elapseSecond = elapse - (elapseMinute * 60);

                    string clock = string.Empty;
                    if (elapseMinute < 10)
                        clock = "0" + elapseMinute.ToString() + " : ";
                    else
                        clock = elapseMinute.ToString() + " : ";

                    if (elapseSecond < 10)
                        clock = clock + "0" + elapseSecond.ToString();
                    else
                        clock += elapseSecond.ToString();

                    m_BossTime_TextControl.f_SetValue(clock);
                }
            }
                break;
            case DIALOG_TYPE.HELPER:
            {
                // Each helper entry has its own start time, and all share the m_HelperTime length
                // from the global settings.
                for (int i = 0; i < m_HelperCountingDownInfoList.Count; i++)
                {
                    float time = Time.time;
                    var info = m_HelperCountingDownInfoList[i];
                    var next= time - info.m_StartTime;

                    // 計數完成
                    if (next > cGlobalSettings.Instance.m_HelperTime)
                    {
                        var item = m_HelperCountingDownInfoList[i];
                        item.m_TxtCtrl.f_SetText("00:00");
                    }
                    else
                    {
                        // Example: m_HelperTime 3725 with next 0 gives delta 3725, so hour 1,
                        // minute 2, second 5 and text "01:02:05".
                        int delta = (int)(cGlobalSettings.Instance.m_HelperTime - next);
                        int hour = delta / 3600;
                        int minute = (delta - hour * 3600) / 60;
                        int second = delta - hour * 3600 - minute * 60;

                        string text = string.Empty;
                        if (hour < 10)
                            text = "0" + hour.ToString() + ":";
                        else
                            text = hour.ToString() + ":";

                        if (minute < 10)
                            text = text + "0" + minute.ToString() + ":";
                        else
                            text = text + minute.ToString() + ":";

                        if (second < 10)
                            text = text + "0" + second.ToString();
                        else
                            text += second.ToString();

                        var item = m_HelperCountingDownInfoList[i];
                        item.m_TxtCtrl.f_SetText(text);
                    }
                }


                if (!cTutorialController.Instance.f_IsHasTutorial())
                    f_UserScroll(false);

                break;
            }

            case DIALOG_TYPE.ENTER_GIFTCODE:
            {
                // Only a keyboard that reports done is read, and the field is cleared once its
                // text is copied. This stops later frames from reading it again.
                if (m_KeyBoard != null && m_KeyBoard.done)
                {
                    foreach (Transform child in m_Current_Dialog_GameObject.transform)
                    {
                        if (child.name == "txt_gift")
                        {
                            m_GiftCode = m_KeyBoard.text;
                            var text = child.GetComponent<cTextController>();
                            text.f_SetText(m_GiftCode);

                            m_KeyBoard = null;
                            break;
                        }
                    }
                }
            }
                break;
        }

        // Set by f_ShowDialog, so the dialog's contents are filled once, on the next Update after
        // it opens, and not again.
        if (m_IsNeedToReplaceInfo)
        {
            m_IsNeedToReplaceInfo = false;
            f_ReplaceInformation();
        }
    }

    private GameObject[] m_DialogGameObjectPool = null;

    /// <summary>
    /// Loads at most one missing prefab per call, starting at index 1, and parks it inactive in the
    /// pool. It returns true only when it loaded one. It returns false when every slot is filled,
    /// when a dialog appear effect is still moving, or when a load fails. After a failed load,
    /// later slots are not tried in that call. Calling it repeatedly spreads the loading over
    /// several frames.
    /// </summary>
    public bool f_Public_ReloadDialogPrefab()
    {
        for (int i = 1; i < 52; i++)
        {
            DIALOG_TYPE dialogType = (DIALOG_TYPE) i;
            if (m_DialogGameObjectPool[i] == null)
            {
                // No load starts while either appear effect reports _IsMoving.
                if (m_DialogAppearEffect != null && m_DialogAppearEffect._IsMoving)
                    break;

                if (m_DialogAppearEffect2 != null && m_DialogAppearEffect2._IsMoving)
                    break;

                m_DialogGameObjectPool[i] = f_Private_LoadPrefab(dialogType);
                if (m_DialogGameObjectPool[i] != null)
                {
                    m_DialogGameObjectPool[i].SetActive(false);
                    return true;
                }
                else
                {
                    Debug.Log("t_dialogType = " + dialogType);
                    break;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Acts only while the battle-searching dialog is open. It swaps the searching animation for
    /// the "data" group and fills in the enemy's name and avatar. It then shows whichever of
    /// dialog_win1, dialog_win2 and dialog_win3 matches the current battle gold type and hides the
    /// other two.
    /// </summary>
    public void f_UpdateEnemyInformation(FRIEND_INFO enemyInfo)
    {
        if (m_DialogType == DIALOG_TYPE.BATTLE_SEARCHING)
        {
            foreach (Transform child in m_Current_Dialog_GameObject.transform)
            {
                if (child.name == "searching_animation")
                {
                    child.gameObject.SetActive(false);
                }
                else if (child.name == "data")
                {
                    child.gameObject.SetActive(true);

                    BATTLE_GOLD_TYPE battle_gold_type = cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetBattleGoldType();

                    // SET NAME
                    foreach (Transform child2 in child.transform)
                    {
                        switch (child2.name)
                        {
                            case "txt_005_enemy_name":
                                {
                                    var textCtrl = child2.GetComponent<cTextController>();
                                    textCtrl.f_SetValue(enemyInfo.m_Name);
                                }
                                break;
                            case "dialog_player_avatar2":
                                {
                                    SpriteRenderer spr = child2.GetComponent<SpriteRenderer>();
                                    spr.sprite = enemyInfo.m_Sprite;
                                }
                                break;
                            case "dialog_win1":
                                // FRIEND_AND_MM1 shows the first win label. MM2 and MM3 below show
                                // the second and third.
                                if (battle_gold_type == BATTLE_GOLD_TYPE.FRIEND_AND_MM1)
                                    child2.gameObject.SetActive(true);
                                else
                                    child2.gameObject.SetActive(false);
                                break;
                            case "dialog_win2":
                                if (battle_gold_type == BATTLE_GOLD_TYPE.MM2)
                                    child2.gameObject.SetActive(true);
                                else
                                    child2.gameObject.SetActive(false);
                                break;
                            case "dialog_win3":
                                if (battle_gold_type == BATTLE_GOLD_TYPE.MM3)
                                    child2.gameObject.SetActive(true);
                                else
                                    child2.gameObject.SetActive(false);
                                break;
                        }
                    }
                }
            }
        }
    }

    private cTextController m_BossTime_TextControl;
    private float m_BossTimeStart;
    private int m_BossTimeRemain;

    /// <summary>
    /// Restarts the boss countdown from the element's remaining time as stored by the gameplay data
    /// manager. Update then measures elapsed seconds from this moment. Outside the boss event
    /// dialog it does nothing.
    /// </summary>
    public void f_UpdateTime()
    {
        if (m_DialogType == DIALOG_TYPE.BOSS_EVENT)
        {
            m_BossTimeRemain = cDataManager.Instance.m_GameplayDataManager.f_GetElementRemainTime(m_OldElementID);
            m_BossTimeStart = Time.time;
        }
    }

    public void f_Public_SharingFacebook()
    {
        f_Private_SharingFacebook();
    }

    // 是否正在開啟dialog, 禁止其他按鈕反應
    public DIALOG_TYPE f_Public_GetCurrentDialogType()
    {
        return this.m_DialogType;
    }

    private List<HELPER_COUNTING_DOWN_INFO> m_HelperCountingDownInfoList = new List<HELPER_COUNTING_DOWN_INFO>();
    private int m_HelperID = -1;
    private GameObject m_HelperGO;

    /// <summary>
    /// The state check lets only the first result after sharing begins change the dialog. It hides
    /// the "sharing" child and shows either "share_failed" or "share_success".
    /// </summary>
    public void f_Public_SharingFacebookDone(bool isSuccess)
    {
        if (m_SharingFacebookState != SHARE_FACEBOOK_STATE.SHARING)
        {
            return;
        }

        if (isSuccess)
            m_SharingFacebookState = SHARE_FACEBOOK_STATE.SUCCESS;
        else
            m_SharingFacebookState = SHARE_FACEBOOK_STATE.FAILED;

        foreach (Transform child in m_Current_Dialog_GameObject.transform)
        {
            if (child.name == "fb_sharing")
            {
                foreach (Transform child2 in child)
                {
                    if (child2.name == "sharing")
                    {
                        child2.gameObject.SetActive(false);
                        continue;
                    }
                    else if (child2.name == "share_failed" && !isSuccess)
                    {
                        child2.gameObject.SetActive(true);
                        continue;
                    }
                    else if (child2.name == "share_success" && isSuccess)
                    {
                        child2.gameObject.SetActive(true);
                        continue;
                    }
                }

                // Only the first child named fb_sharing is handled.
                break;
            }
        }
    }

    public bool f_HasDialog()
    {
        if (this.m_DialogType == DIALOG_TYPE.NONE)
            return false;

        return true;
    }

    /// <summary>
    /// The chip ID is stored before the dialog opens, and the dialog's details are filled only if
    /// f_ShowDialog accepted it. The other f_ShowDialog_* wrappers follow the same order.
    /// </summary>
    public bool f_ShowDialog_StartGamePlay(int chipID)
    {
        this.m_OldChipID = chipID;
        bool isSucceed = f_ShowDialog(DIALOG_TYPE.START_GAMEPLAY);
        if (isSucceed)
        {
            f_ReplaceInfo_StartGameplay(chipID);
        }

        return isSucceed;
    }

    public bool f_ShowDialog_StartBoss(int elementID)
    {
        this.m_OldElementID = elementID;
        // The boss start dialog is filled through the same f_ReplaceInfo_StartGameplay call,
        // passing the element ID.
        bool isSucceed = f_ShowDialog(DIALOG_TYPE.START_BOSS);
        if (isSucceed)
        {
            f_ReplaceInfo_StartGameplay(elementID);
        }

        return isSucceed;
    }

    public bool f_ShowDialog_BossEvent(int elementID, int remainTime)
    {
        this.m_OldElementID = elementID;
        bool isSucceed = f_ShowDialog(DIALOG_TYPE.BOSS_EVENT);
        if (isSucceed)
        {
            // The "tap" music is played only after the boss dialog has actually opened.
            cSoundController.Instance.f_PlayMusic("tap", true);
            f_ReplaceInfo_BossEvent(elementID, remainTime);
        }

        return isSucceed;
    }

    public bool f_ShowDialog_StartBattle(int battleID)
    {
        this.m_OldBattleID = battleID;
        bool isSucceed = f_ShowDialog(DIALOG_TYPE.START_BATTLE);
        if (isSucceed)
        {
            // The battle ID is stored, but the details are filled from the level the gameplay data
            // manager reports as playing.
            f_ReplaceInfo_StartGameplay(cDataManager.Instance.m_GameplayDataManager.f_GetPlayingLevel());
        }

        return isSucceed;
    }

    /// <summary>
    /// Returns false without changes when a dialog is already open or a cross-promotion ad is
    /// showing. Otherwise it always returns true after opening the new dialog. Opening sets the
    /// type, takes the object from the pool, records tracking and wraps the object in a fresh
    /// anchored parent.
    /// </summary>
    public bool f_ShowDialog(DIALOG_TYPE dialogType)
    {
        if (this.m_DialogType != DIALOG_TYPE.NONE)
            return false;

        // cross promote is showing
        if (cCrossPromote.Instance._showingAds)
            return false;

        // Every dialog except the server-connecting one plays the slide-in sound.
        if (dialogType != DIALOG_TYPE.CONNECTING_TO_SERVER)
        {
            cSoundController.Instance.f_PlayMusic("menu_slide_in", true);
        }

        this.m_DialogType = dialogType;
        // The dialog type is set before the prefab is fetched, so f_HasDialog reports true from
        // here on.
        this.m_IsNeedToReplaceInfo = true;

        this.m_Current_Dialog_GameObject = f_Private_LoadPrefabFromPool(m_DialogType);
        this.m_Current_Dialog_GameObject.SetActive(true);

        f_Private_TrackingAndAdmob(m_DialogType);

        m_DialogAppearEffect = m_Current_Dialog_GameObject.GetComponent<cDialogAppearEffect>();
        // m_DialogAppearEffect2 is looked up only when the dialog has no cDialogAppearEffect.
        // f_Public_ReloadDialogPrefab reads whichever of the two is set.
        if (m_DialogAppearEffect == null)
            m_DialogAppearEffect2 = m_Current_Dialog_GameObject.GetComponent<cDialogAppearEffect2>();

        // Create parent object
        this.m_Current_Dialog_Marker_GameObject = new GameObject(this.m_Current_Dialog_GameObject.name + "_maker");
        this.m_Current_Dialog_GameObject.transform.parent = this.m_Current_Dialog_Marker_GameObject.transform;

        // Add script
        cAnchor anchor = this.m_Current_Dialog_Marker_GameObject.AddComponent<cAnchor>();
        // Fresh anchor data objects are assigned so the new cAnchor never holds null anchor data.
        anchor.m_X_AnchorData = new X_ANCHOR_DATA();
        anchor.m_Y_AnchorData = new Y_ANCHOR_DATA();

        return true;
    }
}
