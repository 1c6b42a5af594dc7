/*
 * Runs the world map screen as a Unity MonoBehaviour. A staged loader builds the map, the button
 * bar, chip markers, monsters, element gates and avatars. After that, Update handles vertical drag
 * scrolling with inertia, the energy countdown and a tutorial check. Loading is driven by repeated
 * calls to f_Loading, one step per call, and ends by switching m_GS_State to GAMEPLAY, the only
 * state in which Update does anything. Button presses arrive by name through
 * f_Public_ButtonUnClicked and are routed to level, boss element, purchase, social and settings
 * dialogs, while f_Unload destroys the screen's objects and empties the resource caches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//=========================================================================================
//GENERAL GAMESTATE
//=========================================================================================
public class GS_WorldMap : MonoBehaviour
{
    //=========================================================================================
    //Public parameters
    //=========================================================================================
    public GoogleAnalyticsV3 googleAnalytics;
    /// <summary>
    /// Instantiated from the world map prefab in f_Private_ReplacePrefabs and reused while
    /// non-null. f_Unload destroys and nulls it, so the next load builds a new one. Chip, monster
    /// and element objects are looked up among its direct children.
    /// </summary>
    private GameObject m_WorldMap_Map_GameObject = null;
    /// <summary>
    /// Button bar instance, created anew on every load. The timer, currency text controllers,
    /// more-games mark and message marker are all found under it.
    /// </summary>
    private GameObject m_WorldMap_BTN_GameObject = null;
    /// <summary>
    /// A child of the button bar, so destroying the bar in f_Unload removes it too and only the
    /// reference is cleared there. While it is null, f_Public_SetRemainTime does nothing.
    /// </summary>
    private GameObject m_WorldMap_Timer_GameObject = null;

    /// <summary>
    /// Exists only from loading step 1 until step 8 destroys it.
    /// </summary>
    private GameObject m_Loading_GameObject = null;
    /// <summary>
    /// Hidden during loading when cCrossPromote reports no ads. f_Public_HasMoreGame shows it again
    /// and needs the button bar from loading step 2.
    /// </summary>
    private GameObject m_MoreGames_GameObject = null;
    
    /// <summary>
    /// Cached map position that every scroll and recentring step edits and then writes to the
    /// transform. A position set directly on the transform is overwritten by the next scroll.
    /// </summary>
    private Vector3 m_WorldMap_Map_Position;
    /// <summary>
    /// Scroll bounds in world units. The minimum is the higher value and also the starting y. The
    /// maximum is the more negative value. With a 1280-pixel screen and scale 1, the minimum is
    /// -12.8 and the maximum is -(7168 - 1280) / 100 - 12.8 = -71.68.
    /// </summary>
    private float m_Maximum_World_Map_Y;
    private float m_Minimum_World_Map_Y;
    
    /// <summary>
    /// Step of the f_Loading sequence, from 0 to 9. It returns to 0 after step 9, so the sequence
    /// can run again on the next load.
    /// </summary>
    private int m_LoadingSteps = 0;
    /// <summary>
    /// Update does nothing unless this is GAMEPLAY. It is set at the end of loading and changed
    /// away by f_Unload.
    /// </summary>
    private GS_STATE m_GS_State;
    /// <summary>
    /// IDLE or CLICKED; selects the branch taken in f_Private_UserDragAndDrop. A released button
    /// also forces it back to IDLE.
    /// </summary>
    private MOUSE_STATE m_MouseState;
    /// <summary>
    /// Leftover scroll speed in pixels after a drag is released. It is divided by 1.2 on every idle
    /// call until it drops below 1.
    /// </summary>
    private float m_SmoothClickedY;
    /// <summary>
    /// Last pointer position, with y flipped so it counts down from the top edge of the screen.
    /// </summary>
    private Vector2 m_LastClickedPosition = new Vector2(0, 0);

    /// <summary>
    /// Chip objects indexed by level minus one. f_Private_ReplaceStar fills it, and
    /// f_Private_ReplaceFriendAvatar reads it to place friend avatars.
    /// </summary>
    private GameObject[] m_ChipGameObjectArray = null;
    /// <summary>
    /// Text controllers found under the button bar in f_Private_ReplacePrefabs. The counter update
    /// methods return early while these are null.
    /// </summary>
    private cTextController m_TimeTextController = null;
    private cTextController m_GoldTextController = null;
    private cTextController m_EnergyTextController = null;
    private cTextController m_RuneTextController = null;

    /// <summary>
    /// Avatar objects keyed by FB user ID, or by "Player" when not logged in. The key check in
    /// f_Private_AddAvatarToMap keeps one avatar per ID, and the avatar callbacks use this map to
    /// find the object to repaint.
    /// </summary>
    private Dictionary<string, GameObject> m_UserAvatarDict = new Dictionary<string, GameObject>();

    /// <summary>
    /// Set by f_Public_NeedToRefreshServerData and consumed in loading step 9.
    /// </summary>
    private bool m_NeedToRefreshServerData = false;
    /// <summary>
    /// One-shot flags consumed in loading step 9. When both are set the gift dialog wins, and the
    /// rate-us flag then stays set for a later load.
    /// </summary>
    private bool m_IsShowGiftLV5 = false;
    private bool m_IsShowRateUs = false;

    //=========================================================================================
    //Variable
    //=========================================================================================
    private static GS_WorldMap instance = null;
    /// <summary>
    /// Returns the cached instance, else the first GS_WorldMap found in the scene, else a new
    /// GameObject carrying one.
    /// </summary>
    public static GS_WorldMap Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(GS_WorldMap)) as GS_WorldMap;
            if (instance == null)
                instance = (new GameObject("GS_WorldMap")).AddComponent<GS_WorldMap>();

            return instance;
        }
    }

    /// <summary>
    /// Read-only view of the pending rate-us flag, which loading step 9 clears once handled.
    /// </summary>
    public bool _IsShowRateUs
    {
        get
        {
            return m_IsShowRateUs;
        }
    }

    //=========================================================================================
    public bool f_Loading()
    {
        // Performs one step per call and returns false every time, including the last step.
        // Completion is reported through cMain.Instance.f_LoadingDone and by the counter going
        // back to 0. The order matters: step 2 creates the map and bar that steps 4 to 6 search,
        // step 4 fills the chip array that step 7 indexes, and step 9 enables Update.
        switch (m_LoadingSteps)
        {
            // Step 0 only advances the counter, so the real work starts on the second call.
            case 0:
                {
                    m_LoadingSteps++;
                }
                break;
            case 1:
                {
                    //At first, we should load loading object, then other asset is so late.
                    m_Loading_GameObject = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("gui_loading"));
                    // Places the loading screen at the origin at unit scale.
                    m_Loading_GameObject.transform.localPosition = Vector3.zero;
                    m_Loading_GameObject.transform.localScale = new Vector3(1, 1, 1);
                    
                    //Not yet ready
                    m_LoadingSteps ++;
                }
                break;
            case 2:
                {
                    //Replace other prefab to scene...;
                    f_Private_ReplacePrefabs();
                    
                    m_LoadingSteps++;
                }
                break;
            case 3:
                {
                    // Background music and the first-chip tutorial start only when no dialog is
                    // open at this point.
                    if(!cDialogController.Instance.f_HasDialog())
                    {
                        cSoundController.Instance.f_PlayMusic("grassland", true);
                        cTutorialController.Instance.f_CheckAndShowTutorial(TUTORIAL_TYPE.T01_CLICK_CHIP_1_BUTTON);
                    }
                    
                    m_LoadingSteps++;
                }
                break;
            case 4:
                {
                    // Needs the map from step 2. Besides setting chip images, it recentres the map
                    // on the current level and places the player's avatar.
                    f_Private_ReplaceStar();
                    
                    m_LoadingSteps++;
                }
                break;
            case 5:
                {
                    // Switches element gates to match the data manager's list of open elements.
                    f_Private_CheckAndShowElement();
                    
                    m_LoadingSteps++;
                }
                break;
            case 6:
                {
                    // The text controllers were found in step 2, so the counters can now show the
                    // stored totals.
                    f_Private_UpdateCoinsNumber();
                    f_Private_UpdateEnergyNumber();
                    f_Private_UpdateRunesNumber();
                    
                    m_LoadingSteps++;
                }
                break;
            case 7:
                {
                    // Requests the player's own picture for the avatar placed in step 4, then puts
                    // friend avatars on their chips. Both depend on step 4 having filled the
                    // avatar dictionary and chip array.
                    if(FB.IsLoggedIn)
                    {
                        cNetworkController.Instance.f_GetAvatar(FB.UserId, FB.UserId, f_CallBackFunc_Avatar);
                        f_Private_ReplaceFriendAvatar();
                    }
                
                    m_LoadingSteps ++;
                }
                break;
            case 8:
                {
                    // Drops the loading prefab from the resource cache and destroys the instance
                    // created in step 1.
                    cResourceController.Instance.f_UnloadPrefab("gui_loading", true);
                    Destroy(m_Loading_GameObject);
                    m_Loading_GameObject = null;
                    
                    m_LoadingSteps++;
                }
                break;
            case 9:
                {
                    // Flags set by other screens are consumed here, once per completed load.
                    if(m_NeedToRefreshServerData)
                    {
                        cNetworkController.Instance.f_Series_UpdateInfo();
                        m_NeedToRefreshServerData = false;
                    }
                    
                    if(m_IsShowGiftLV5)
                    {
                        m_IsShowGiftLV5 = false;
                        cSoundController.Instance.f_PlayMusic("get_skill", true);
                        cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.GIFT_LV5);
                    }
                    else if(m_IsShowRateUs)
                    {
                        m_IsShowRateUs = false;
                        
                        if(!cDataManager.Instance._IsDisableRateUs)
                        {
                            cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.RATE_US);
                        }
                    }
                    
                    //Check ineffective purchase
                    f_Public_CheckAgainIAP();

                    // The screen view is logged to analytics once per completed load.
                    googleAnalytics.LogScreen("SCREEN_GAME_STATE_WORLD_MAP");

                    // From here on Update handles dragging, the countdown and tutorial checks.
                    m_GS_State = GS_STATE.GAMEPLAY;

                    //Remove loading, ready to GameState
                    cMain.Instance.f_LoadingDone();

                    // Going back to step 0 lets the next activation of this screen run the whole
                    // sequence again.
                    m_LoadingSteps = 0;
                }
                break;
        }
        
        return false;
    }
    
    //====Called after become inactive=======================================================================================
    public void f_Unload()
    {
        // Switching state first makes Update return early from now on, so it stops touching the
        // objects destroyed below.
        m_GS_State = GS_STATE.AT_ANOTHER_GAMESTATE;
        
        //Release all game objects
        Destroy(m_WorldMap_BTN_GameObject);
        // The timer, text controllers, more-games mark and message marker live under this object
        // and are destroyed with it.
        m_WorldMap_BTN_GameObject = null;
        
        Destroy(m_WorldMap_Map_GameObject);
        // Nulling the map makes f_Private_ReplacePrefabs build a fresh one on the next load.
        // Chips, and the avatars parented to them, go with it.
        m_WorldMap_Map_GameObject = null;
        
        m_WorldMap_Timer_GameObject = null;
        
        // The keys must go too: f_Private_AddAvatarToMap skips any ID already present, so stale
        // entries would stop avatars being created on the next map.
        m_UserAvatarDict.Clear();
        
        //Release all cache
        cResourceController.Instance.f_UnloadAllPrefab();
        cResourceController.Instance.f_UnloadAllAnimatorController();
        cResourceController.Instance.f_UnloadAllTexture2D();
        cResourceController.Instance.f_UnloadAllSprite();
        cSoundController.Instance.f_StopAllMusic();
    }
    
    //===================================================================================================
    #region LOOP FUNCTION
    //===================================================================================================
    private void Update()
    {
        // Nothing runs while loading or while another game state is active.
        if(m_GS_State != GS_STATE.GAMEPLAY)
        {
            return;
        }

        //===============================================================================================
        //User can do, drag, drop the map
        //===============================================================================================
        if(!cDialogController.Instance.f_HasDialog() && cTutorialController.Instance.f_GetCurrentTutorial() == TUTORIAL_TYPE.NONE 
                 && !cNetworkController.Instance.hasDialog)
        {
            // Dragging is allowed only with no open dialog, no running tutorial and no network
            // dialog. Touches on those overlays therefore never scroll the map.
            f_Private_UserDragAndDrop();
        }
        
        //===============================================================================================
        //Time to get more energy
        //===============================================================================================
        f_Public_SetRemainTime(cDataManager.Instance.f_GetRemainWaitingTime());
        
        //===============================================================================================
        //Tutorial condition
        //===============================================================================================
        if(!cDialogController.Instance.f_HasDialog())
        {
            // This tutorial check repeats on every Update that has no open dialog.
            cTutorialController.Instance.f_CheckAndShowTutorial(TUTORIAL_TYPE.T11_CLICK_SKILL_BOOK_BUTTON);
        }
        
        //===============================================================================================
        //Reload text and images
        //===============================================================================================
        cDialogController.Instance.f_Public_ReloadDialogPrefab();
    }
    #endregion

    #region PUBLIC FUNCTION
    //======================================================================================================
    public void f_Public_SetRemainTime(float remainSecond)
    {
        // Called on every Update and once during loading. It returns early until
        // f_Private_ReplacePrefabs has found the timer object.
        if(m_WorldMap_Timer_GameObject == null)
        {
            return;
        }
        
        // Zero or negative time means nothing to wait for, so the timer is hidden. The active
        // check avoids calling SetActive when nothing changes.
        if(remainSecond <= 0)
        {
            if(m_WorldMap_Timer_GameObject.activeInHierarchy)
            {
                m_WorldMap_Timer_GameObject.SetActive(false);
            }
            
            return;
        }
        
        if(!m_WorldMap_Timer_GameObject.activeInHierarchy)
        {
            m_WorldMap_Timer_GameObject.SetActive(true);
        }
        
        // Builds a zero-padded mm:ss string, dropping fractions. For 125.7 seconds, minute = 2 and
        // second = (int)(125.7 - 120) = 5, giving "02:05". Minutes are not capped, so 6000 seconds
        // gives "100:00".
        int minute = (int)(remainSecond / 60);
        int second = (int)(remainSecond - minute*60);
        string minuteString = minute.ToString();
        string secondString = second.ToString();
        
        if(minute < 10)
        {
            minuteString = "0" + minuteString;
        }
        
        if(second < 10)
        {
            secondString = "0"+secondString;
        }
        
        m_TimeTextController.f_SetText(minuteString + ":" + secondString);
    }
    
    //======================================================================================================
    public void f_Public_SetTotalEnergy()
    {
        f_Private_UpdateEnergyNumber();
    }
    
    //======================================================================================================
    public void f_Public_ButtonUnClicked(string buttonName)
    {
        // The tutorial controller can veto any button. A vetoed press is ignored entirely,
        // including the mouse state reset below.
        if(!cTutorialController.Instance.f_CanProcessForWorldMapButton(buttonName))
        {
            return;
        }
        
        // Ends any drag in progress, so the press is not also carried on as a map scroll.
        m_MouseState = MOUSE_STATE.IDLE;
        
        // Matching is by substring and comes before the exact-name switch. Any name containing
        // "chip_" is parsed as a level button, and any containing "element_" as a boss element.
        if(buttonName.Contains("chip_"))
        {
            f_Private_ChipsClicked(buttonName);
        }
        else if(buttonName.Contains("element_"))
        {
            //===============================================================================================
            //Condition: Banned player
            //===============================================================================================
            if(cDataManager.Instance._IsBanned)
            {
                // Banned accounts get the lock dialog instead of the boss element.
                cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.LOCK_ACCOUNT);
            }
            else
            {
                f_Private_ElementClicked(buttonName);
            }
        }
        else
        {
            // Names not listed here fall through with no effect.
            switch(buttonName)
            {
                case "btn1_coin_bar":
                {
                    googleAnalytics.LogEvent("BUTTON_WORLD_MAP", "CLICK", "BTN_BUY_MORE_COIN", 0);
                    cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.BUY_MORE_COIN);
                }
                break;
                
                case "btn1_rune_bar":
                {
                    googleAnalytics.LogEvent("BUTTON_WORLD_MAP", "CLICK", "BTN_BUY_MORE_RUNE", 0);
                    cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.BUY_MORE_RUNE);
                }
                break;
                
                case "btn1_energy_bar":
                {
                    googleAnalytics.LogEvent("BUTTON_WORLD_MAP", "CLICK", "BTN_BUY_ENERGY", 0);
                    cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.BUY_ENERGY);
                }
                break;
                
                case "btn1_setting":
                {
                    googleAnalytics.LogEvent("BUTTON_WORLD_MAP", "CLICK", "BTN_SETTING", 0);
                    cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.SETTING);
                }
                break;
                
                case "btn1_skill_book":
                {
                    googleAnalytics.LogEvent("BUTTON_WORLD_MAP", "CLICK", "BTN_SKILL_BOOK", 0);
                    // The skill selection tutorial is checked before the skill book dialog opens.
                    cTutorialController.Instance.f_CheckAndShowTutorial(TUTORIAL_TYPE.T12_SELECT_SKILL_1);
                    cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.SKILLBOOK);
                }
                break;
                
                case "btn1_message":
                {
                    googleAnalytics.LogEvent("BUTTON_WORLD_MAP", "CLICK", "BTN_MESSAGES", 0);
                    
                    // Messages need a logged-in FB session and an unbanned account. Otherwise the
                    // login request or the lock dialog is shown instead.
                    if(FB.IsLoggedIn)
                    {
                        if(cDataManager.Instance._IsBanned)
                        {
                            cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.LOCK_ACCOUNT);
                        }
                        else
                        {
                            cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.MESSAGE);
                        }
                    }
                    else
                    {
                        cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.REQUEST_LOGIN_FACEBOOK);
                    }
                }
                break;
                
                #region BUTTON_TO_FACEBOOK_FRIEND
                case "btn1_invite_friend":
                {
                    googleAnalytics.LogEvent("BUTTON_WORLD_MAP", "CLICK", "BTN_INVITE_FRIEND", 0);
                    
                    // When logged in, inviting goes straight to the network controller without
                    // opening a dialog.
                    if(FB.IsLoggedIn)
                    {
                        cNetworkController.Instance.f_InviteFriends();
                    }
                    else
                    {
                        cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.REQUEST_LOGIN_FACEBOOK);
                    }
                }
                break;
                
                case "btn1_battle":
                {
                    googleAnalytics.LogEvent("BUTTON_WORLD_MAP", "CLICK", "BTN_BATTLE", 0);
                    
                    // Same login-then-ban checks as the message button, ending in the battle
                    // dialog.
                    if(FB.IsLoggedIn)
                    {
                        //===============================================================================================
                        //Condition: Banned player
                        //===============================================================================================
                        if(cDataManager.Instance._IsBanned)
                        {
                            cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.LOCK_ACCOUNT);
                        }
                        else
                        {
                            cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.BATTLE);
                        }
                    }
                    else
                    {
                        cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.REQUEST_LOGIN_FACEBOOK);
                    }
                }
                break;
                #endregion
                
                case "btn1_more_game":
                {
                    // Unlike the other buttons, this one logs no analytics event.
                    cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.MORE_GAME);
                }
                break;
            }
        }
    }
    
    //======================================================================================================
    public void f_Public_UpdateValues()
    {
        // Refreshes all three counters from cDataManager. Each one does nothing until its text
        // controller has been found.
        f_Private_UpdateCoinsNumber();
        f_Private_UpdateEnergyNumber();
        f_Private_UpdateRunesNumber();
    }

    //======================================================================================================
    //After come back from BOSS_ELEMENT -> Message...
    public void f_Public_Refresh_Boss_LeaderBoard_Email()
    {
        // Re-evaluates the element gates, then updates the message marker with the same walk as
        // f_Public_UpdateMessage.
        f_Private_CheckAndShowElement();

        // Walks message_mark, then btn1_message, then gui_has_message, stopping at the first match
        // on each level. The marker is shown exactly when messages exist. It needs the button bar
        // from loading step 2.
        foreach (Transform objChild in m_WorldMap_BTN_GameObject.transform)
        {
            if (objChild.name == "message_mark")
            {
                foreach (Transform objChildChild in objChild)
                {
                    if (objChildChild.name == "btn1_message")
                    {
                        foreach (Transform objChildChildChild in objChildChild)
                        {
                            if (objChildChildChild.name == "gui_has_message")
                            {
                                if (cDataManager.Instance.m_MessageDataManager.f_HasMessages())
                                {
                                    objChildChildChild.gameObject.SetActive(true);
                                }
                                else
                                {
                                    objChildChildChild.gameObject.SetActive(false);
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
    
    //======================================================================================================
    public void f_Public_UpdateAvatar(string userID, Sprite sprite)
    {
        // Unknown IDs are ignored, so a sprite for a user with no avatar on the map is dropped.
        // Every child named player_avatar receives the sprite.
        if(m_UserAvatarDict.ContainsKey(userID))
        {
            GameObject avatarObject = m_UserAvatarDict[userID];
          
            foreach (Transform objChild in avatarObject.transform)
            {
                if(objChild.name == "player_avatar")
                {
                    SpriteRenderer spriteRender = objChild.gameObject.GetComponent<SpriteRenderer>();
                    spriteRender.sprite = sprite;
                }
            }
        }
    }
    
    //======================================================================================================
    public void f_Public_NeedToRefreshServerData()
    {
        // Only sets the flag; the server update request is made in loading step 9.
        m_NeedToRefreshServerData = true;
    }
    
    //======================================================================================================
    public void f_Public_UpdateMessage()
    {
        // Follows message_mark, btn1_message and gui_has_message, breaking after each match. The
        // marker's visibility follows f_HasMessages in both directions.
        foreach (Transform objChild in m_WorldMap_BTN_GameObject.transform)
        {
            if(objChild.name == "message_mark")
            {
                foreach (Transform objChildChild in objChild)
                {
                    if(objChildChild.name == "btn1_message")
                    {
                        foreach (Transform objChildChildChild in objChildChild)
                        {
                            if(objChildChildChild.name == "gui_has_message")
                            {
                                if(cDataManager.Instance.m_MessageDataManager.f_HasMessages())
                                {
                                    objChildChildChild.gameObject.SetActive(true);
                                }
                                else
                                {
                                    objChildChildChild.gameObject.SetActive(false);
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
    
    //======================================================================================================
    public void f_Public_SetShowGiftLV5()
    {
        // Consumed at the next loading step 9, which plays the skill music and shows the gift
        // dialog.
        m_IsShowGiftLV5 = true;
    }
    
    //======================================================================================================
    public void f_Public_SetShowRateUs(bool isShow)
    {
        // Read back by loading step 9 and through _IsShowRateUs.
        m_IsShowRateUs = isShow;
    }
    
    //======================================================================================================
    public void f_Public_ProcessBackkey()
    {
        // While a tutorial is running the back key does nothing. Otherwise it opens the exit
        // dialog.
        if(cTutorialController.Instance.f_IsHasTutorial())
        {
            return;
        }

        cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.EXIT_GAME);
    }
    
    //======================================================================================================
    public Sprite f_Public_GetMySprite()
    {
        // Looks up the logged-in user's avatar by FB user ID through the avatar manager.
        return cDataManager.Instance.m_AvatarManager.f_Public_GetAvatar(FB.UserId);
    }
    
    //======================================================================================================
    public void f_Public_CheckAgainIAP()
    {
        // Handles at most one stored purchase per call: the first pending item goes to
        // verification with the last argument true. Only when nothing is pending does it ask cMain
        // for a reward instead.
        if(cDataManager.Instance.m_PurchaseManager.f_Public_HasItem())
        {
            // The three ref arguments start empty and are filled by the purchase manager before
            // verification.
            string offerID = string.Empty; string productID = string.Empty; string receipt = string.Empty;
            cDataManager.Instance.m_PurchaseManager.f_Public_GetFirstItem(ref offerID, ref productID, ref receipt);
            cMain.Instance.f_Public_VerifyAndLogIAP(offerID, productID, receipt, true);
        }
        else
        {
            cMain.Instance.f_Public_Tapjoy_GetReward();
        }
    }

    //=====================================================================
    public void f_Public_HasMoreGame()
    {
        // Needs m_MoreGames_GameObject, which loading step 2 sets.
        m_MoreGames_GameObject.SetActive(true);
    }
    #endregion
    
    #region PRIVATE FUNCTION
    //======================================================================================================
    //It will replace other prefabs
    private void f_Private_ReplacePrefabs()
    {
        //Replace the map
        if(m_WorldMap_Map_GameObject == null)
        {
            // Built once and reused while it exists; only f_Unload clears it, so later calls
            // within one load keep the same map.
            m_WorldMap_Map_GameObject = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("gui_worldmap"));
            // Scale applies to x and y, with z left at 1.
            m_WorldMap_Map_GameObject.transform.localScale = new Vector3(cGlobalSettings.Instance._Scale, cGlobalSettings.Instance._Scale, 1);
            
            //========================================================
            //Set Max and Min for World Map
            //========================================================
            m_WorldMap_Map_Position = m_WorldMap_Map_GameObject.transform.position;
            //Set X = 0.5 x Screen.Widdth
            m_WorldMap_Map_Position.x = Screen.width * 0.5f / 100f;
            // Pixel values divided by 100: x is half the screen width, y is minus the screen
            // height, and z is 2. A 720 by 1280 screen gives (3.6, -12.8, 2).
            m_WorldMap_Map_Position.y = -Screen.height / 100f;
            m_WorldMap_Map_Position.z = 2f;
            m_WorldMap_Map_GameObject.transform.position = m_WorldMap_Map_Position;
            
            m_Minimum_World_Map_Y = m_WorldMap_Map_Position.y;
            // The range of travel is that number scaled, minus one screen height, in the same
            // units. With height 1280 and scale 1: -(7168 - 1280) / 100 + (-12.8) = -71.68, so
            // scrolling keeps y between -71.68 and -12.8.
            m_Maximum_World_Map_Y = -(7168f * cGlobalSettings.Instance._Scale - Screen.height) / 100f + m_Minimum_World_Map_Y;
        }
        
        //Set monster open
        List<STAR_TYPE> starList = cDataManager.Instance.m_StarManager.f_GetStarList_ForNormalGameplay();
    
        // Starts at the list length and ends at the index of the last STAR_0 entry, because the
        // loop does not stop at the first match. Stars [3, 2, 1, 0, 0] give 4, and a list of five
        // with no STAR_0 gives 5.
        int stepAStar = starList.Count;
        
        for(int i = 0; i < starList.Count; i ++)
        {
            if(starList[i] == STAR_TYPE.STAR_0)
            {
                stepAStar = i;
            }
        }
      
        // Thresholds for monsters 2 to 16: entry i opens "monster" + (i + 2) once stepAStar
        // reaches it.
        int[] needToOpenMonsterLevel = new int[]{2, 5, 9, 14, 20,
            22, 25, 29, 34, 40, 42,
            45, 49, 54, 60
        };
        
        List<string> openMonsterList = new List<string>();
        
        for(int i = 0; i < needToOpenMonsterLevel.Length; i ++)
        {
            // With stepAStar 10, thresholds 2, 5 and 9 pass, opening monster2, monster3 and
            // monster4; 14 and above do not.
            if(stepAStar >= needToOpenMonsterLevel[i])
            {
                openMonsterList.Add("monster"+(i+2));
            }
        }

        foreach (Transform objChild in m_WorldMap_Map_GameObject.transform)
        {
            if(objChild.name.Contains("monster"))
            {
                // Here names must match exactly, while the outer test only needs "monster"
                // somewhere in the name. Monsters not in the list keep the state the prefab gives
                // them.
                if(openMonsterList.Contains(objChild.name))
                {
                    foreach (Transform objChildChild in objChild.transform)
                    {
                        // "we_monster_lock" also contains "we_monster", so a lock child is
                        // switched on here and off again by the next test. The order of the two
                        // tests is what keeps locks hidden on open monsters.
                        if(objChildChild.name.Contains("we_monster"))
                        {
                            objChildChild.gameObject.SetActive(true);
                        }
                        
                        if(objChildChild.name.Contains("we_monster_lock"))
                        {
                            objChildChild.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
        
        // Unlike the map, a new button bar is made on every call; f_Unload destroys the previous
        // one.
        m_WorldMap_BTN_GameObject = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("gui_worldmap_btn"));
        
        foreach (Transform objChild in m_WorldMap_BTN_GameObject.transform)
        {
            switch(objChild.name)
            {
                case "regen_energy":
                {
                    // Keeps the timer object and its text controller for f_Public_SetRemainTime.
                    m_WorldMap_Timer_GameObject = objChild.gameObject;
                    
                    foreach (Transform objChildChild in m_WorldMap_Timer_GameObject.transform)
                    {
                        if(objChildChild.name == "txt_regen_energy_time")
                        {
                            m_TimeTextController = objChildChild.GetComponent<cTextController>();
                            break;
                        }
                    }
                }
                break;
                
                case "more_game_mark":
                {
                    m_MoreGames_GameObject = objChild.gameObject;
                    
                    // Hidden when cross-promotion reports no ads; f_Public_HasMoreGame can show it
                    // later.
                    if(!cCrossPromote.Instance._hasAds)
                    {
                        m_MoreGames_GameObject.SetActive(false);
                    }
                }
                break;
                
                case "coin_bar_mark":
                {   
                    // Each value text sits two levels down: mark, then button, then text.
                    foreach (Transform objChildChild in objChild)
                    {
                        if(objChildChild.name == "btn1_coin_bar")
                        {
                            foreach (Transform objChildChildChild in objChildChild)
                            {
                                if(objChildChildChild.name == "txt_coin_value")
                                {
                                    m_GoldTextController = objChildChildChild.GetComponent<cTextController>();
                                }
                            }
                        }
                    }
                }
                break;
                
                case "energy_bar_mark":
                {
                    foreach (Transform objChildChild in objChild)
                    {
                        if(objChildChild.name == "btn1_energy_bar")
                        {
                            foreach (Transform objChildChildChild in objChildChild)
                            {
                                if(objChildChildChild.name == "txt_energy_value")
                                {
                                    m_EnergyTextController = objChildChildChild.GetComponent<cTextController>();
                                }
                            }
                        }
                    }
                }
                break;
                
                case "rune_bar_mark":
                {
                    foreach (Transform objChildChild in objChild)
                    {
                        if(objChildChild.name == "btn1_rune_bar")
                        {
                            foreach (Transform objChildChildChild in objChildChild)
                            {
                                if(objChildChildChild.name == "txt_rune_value")
                                {
                                    m_RuneTextController = objChildChildChild.GetComponent<cTextController>();
                                }
                            }
                        }
                    }
                }
                break;
                
                case "btn1_message":
                {
                    // A top-level btn1_message child only ever has its marker turned on here. The
                    // f_Public_UpdateMessage call below handles the marker under message_mark both
                    // ways.
                    if(cDataManager.Instance.m_MessageDataManager.f_HasMessages())
                    {
                        foreach (Transform objChildChild in objChild.transform)
                        {
                            if(objChildChild.name == "gui_has_message")
                            {
                                objChildChild.gameObject.SetActive(true);
                            }
                        }
                    }
                }
                break;
            }
        }
        
        // Sets the timer and message marker at once, so they are right before the first Update
        // runs.
        f_Public_SetRemainTime(cDataManager.Instance.f_GetRemainWaitingTime());
        f_Public_UpdateMessage();
    }
    
    //======================================================================================================
    private void f_Private_ReplaceStar()
    {
        // Rebuilt on every call, with one slot per level up to cGlobalSettings.Instance.maxLevel.
        m_ChipGameObjectArray = new GameObject[cGlobalSettings.Instance.maxLevel];
    
        List<STAR_TYPE> starList = cDataManager.Instance.m_StarManager.f_GetStarList_ForNormalGameplay();
        // The player's current level, clamped to the last index so it never points past the chip
        // array.
        int openningStep = cDataManager.Instance._openningLevel;
        
        if(openningStep >= cGlobalSettings.Instance.maxLevel)
        {
            openningStep = cGlobalSettings.Instance.maxLevel - 1;
        }

        foreach (Transform t in m_WorldMap_Map_GameObject.transform)
        {
            string gameObjectName = t.gameObject.name;
            if (gameObjectName.Contains("chip_"))
            {
                //Get string "chip_XX
                string s = gameObjectName.Substring(5, 2);
                
                //Convert to int
                int index = int.Parse(s);
                // Names must be "chip_" followed by two digits read from position 5. "chip_07"
                // gives 7, and the decrement makes it index 6. The number must lie between 1 and
                // maxLevel to fit the array.
                index--;
                
                m_ChipGameObjectArray[index] = t.gameObject;
                
                // Levels beyond the end of the star list keep the lock image.
                string m = "chip_lock";
                
                if(index < starList.Count)
                {
                    switch(starList[index])
                    {
                        case STAR_TYPE.STAR_0:
                        {
                            m = "chip_0star";
                        }
                        break;
                        
                        case STAR_TYPE.STAR_1:
                        {
                            m = "chip_1star";
                        }
                        break;
                        
                        case STAR_TYPE.STAR_2:
                        {
                            m = "chip_2star";
                        }
                        break;
                        
                        case STAR_TYPE.STAR_3:
                        {
                            m = "chip_3star";
                        }
                        break;
                        
                        default:
                        {
                            m = "chip_lock";
                        }
                        break;
                    }
                }
                
                //Show star/open chip depend on state of level
                foreach (Transform childT in t.gameObject.transform)
                {
                    // Shows the child named m and hides every other child, except those whose
                    // names contain txt_chip or gui_avatar, which keep their current state.
                    if (childT.gameObject.name == m)
                    {
                        childT.gameObject.SetActive(true);
                    }
                    else if(!childT.name.Contains("txt_chip") && !childT.name.Contains("gui_avatar")) 
                    {
                        childT.gameObject.SetActive(false);
                    }
                    
                    //Find the player position
                    if(index == openningStep)
                    {
                        // When m differs, the branch above has already hidden the arrow in this
                        // same pass. It is turned back on here only on the current level's chip.
                        if(childT.name == "we2_arrow")
                        {   
                            childT.gameObject.SetActive(true);
                            
                            Vector3 p = childT.gameObject.transform.position;
                            
                            // Target height for the arrow: half the screen below zero, in world
                            // units. Screen.height / 2 is integer division, done before the float
                            // divide.
                            float pTemp = -(Screen.height/2) / cGlobalSettings.Instance.m_PixelPerUnit;
                            
                            float f = pTemp - p.y;
                            
                            // Moves the map so the arrow lands on the target, clamping only
                            // against the minimum. With height 1280 and 100 pixels per unit the
                            // target is -6.4, so an arrow at y 5 gives f = -11.4 and map y goes
                            // from -12.8 to -24.2. An arrow below the target would push y above
                            // -12.8 and is clamped.
                            m_WorldMap_Map_Position.y += f*1;
                            
                            if(m_WorldMap_Map_Position.y > m_Minimum_World_Map_Y)
                            {
                                m_WorldMap_Map_Position.y = m_Minimum_World_Map_Y;
                            }
                            
                            m_WorldMap_Map_GameObject.transform.position = m_WorldMap_Map_Position;

                            
                            Vector3 avatarPosition = t.gameObject.transform.position;
                            // The player's avatar sits 0.7 units right of the chip, scaled;
                            // friends go 0.7 to the left.
                            avatarPosition.x += 0.7f * cGlobalSettings.Instance._Scale;
                            
                            //Add the Facebbok small avatar to map
                            if(FB.IsLoggedIn)
                            {
                                // A logged-in player is keyed by FB user ID, which lets the
                                // picture callback from loading step 7 find this avatar. Otherwise
                                // the key is "Player".
                                f_Private_AddAvatarToMap(FB.UserId, t.gameObject, avatarPosition, false);
                            }
                            else
                            {
                                f_Private_AddAvatarToMap("Player", t.gameObject, avatarPosition, false);
                            }
                        }
                    }
                }
            }
        }
    }
    
    //======================================================================================================
    private void f_Private_ReplaceFriendAvatar()
    {
        // Each m_Level is 1-based and indexes the chip array at m_Level - 1. It must therefore lie
        // between 1 and maxLevel, and f_Private_ReplaceStar must already have run.
        List<FRIEND_INFO> leadboardFbFriend = cDataManager.Instance.m_FriendDataManager.f_GetLeaderBoard();
        
        for(int i = 0; i < leadboardFbFriend.Count; i ++)
        {
            int currentFriendOpeningLevel = leadboardFbFriend[i].m_Level;
            string currentFriendID = leadboardFbFriend[i].m_ID;
                    
            Vector3 avatarPosition = m_ChipGameObjectArray[currentFriendOpeningLevel - 1].transform.position;
            avatarPosition.x -= 0.7f * cGlobalSettings.Instance._Scale;
            // An ID already in the avatar dictionary, such as the player's own, is skipped by
            // f_Private_AddAvatarToMap.
            f_Private_AddAvatarToMap(currentFriendID, m_ChipGameObjectArray[currentFriendOpeningLevel - 1], avatarPosition, true);
        }
    }
    
    //======================================================================================================
    private void f_Private_CheckAndShowElement()
    {
        // Both the element parents and their inner element objects are matched by the "element_"
        // substring. Each inner one must carry an Animator.
        List<string> openningElementList = cDataManager.Instance.m_GameplayDataManager.f_GetOpenningElementNameList();

        foreach (Transform objChild in m_WorldMap_Map_GameObject.transform)
        {
            if (objChild.name.Contains("element_"))
            {
                foreach (Transform objChildChild in objChild.transform)
                {
                    if (objChildChild.name.Contains("element_"))
                    {
                        Animator anim = objChildChild.GetComponent<Animator>();
                        
                        // The animator integer "switch" is 1 for an open element and 0 for a
                        // closed one. Changes happen only on a transition, so txt_info children
                        // are toggled only when the state actually flips.
                        if(openningElementList.Contains(objChildChild.name))
                        {
                            if(anim.GetInteger("switch") == 0)
                            {
                                anim.SetInteger("switch", 1);
                            
                                foreach (Transform objChildChild_child in objChildChild.transform)
                                {
                                    if(objChildChild_child.name.Contains("txt_info"))
                                    {
                                        objChildChild_child.gameObject.SetActive(true);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if(anim.GetInteger("switch") == 1)
                            {
                                anim.SetInteger("switch", 0);
                            
                                foreach (Transform objChildChild_child in objChildChild.transform)
                                {
                                    if(objChildChild_child.name.Contains("txt_info"))
                                    {
                                        objChildChild_child.gameObject.SetActive(false);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    
    //======================================================================================================
    private void f_Private_UserDragAndDrop()
    {
        // In IDLE, a press records the start point and moves to CLICKED. Without a press, any
        // leftover inertia is applied and decayed.
        if(m_MouseState == MOUSE_STATE.IDLE)
        {
            if (Input.GetMouseButtonDown(0) )
            {
                m_LastClickedPosition.x = Input.mousePosition.x;
                m_LastClickedPosition.y = Screen.height - Input.mousePosition.y;
                
                m_MouseState = MOUSE_STATE.CLICKED;
            }
            else
            {
                // Inertia decays geometrically, divided before it is applied. A release delta of
                // 10 is doubled to 20, then scrolls 16.7, 13.9 and 11.6 on successive calls, until
                // it falls below 1 and is zeroed.
                if(Mathf.Abs(m_SmoothClickedY) >= 1)
                {   
                    m_SmoothClickedY /= 1.2F;
                    f_Private_ScrollMap(m_SmoothClickedY);
                }
                else
                {
                    m_SmoothClickedY = 0;
                }
            }
        }
        else if(m_MouseState == MOUSE_STATE.CLICKED)
        {
            // Each call scrolls by the vertical movement since the previous call, with y measured
            // from the top. Dragging down gives a positive delta, which lowers the map's y so the
            // map follows the pointer.
            Vector2 deltaMouse = new Vector2(0, 0);
            Vector2 currentMouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            
            deltaMouse.x = Input.mousePosition.x - m_LastClickedPosition.x;
            deltaMouse.y = Screen.height - Input.mousePosition.y -m_LastClickedPosition.y;
            
            f_Private_ScrollMap(deltaMouse.y);
           
            m_LastClickedPosition = currentMouse;
           
            // On release, the last per-call delta becomes the inertia speed. Moves of 3 pixels or
            // less are dropped so a tap does not drift the map, and larger ones are doubled.
            if (Input.GetMouseButtonUp(0))
            {
                m_SmoothClickedY = deltaMouse.y;
                
                //Not handle if small drag
                if( -3 <= m_SmoothClickedY && m_SmoothClickedY <= 3)
                {
                    m_SmoothClickedY = 0;
                }
                else
                {
                    m_SmoothClickedY *= 2;
                }
                
                m_MouseState = MOUSE_STATE.IDLE;
            }  
        }
    }
    
    //======================================================================================================
    private void f_Private_ScrollMap(float deltaY)
    {
        // Deltas under about 0.32 pixels, whose square is below 0.1, are ignored.
        if(deltaY * deltaY < 0.1)
        {
            return;
        }
                
        // Converts pixels to world units. Subtracting moves the map opposite to y measured from
        // the top.
        float f = deltaY / cGlobalSettings.Instance.m_PixelPerUnit;
        
        m_WorldMap_Map_Position.y -= f;

        // Clamps y between m_Maximum_World_Map_Y and m_Minimum_World_Map_Y, where the minimum is
        // the larger bound.
        if(m_WorldMap_Map_Position.y >= m_Minimum_World_Map_Y)
        {
            m_WorldMap_Map_Position.y = m_Minimum_World_Map_Y;
        }
        
        if(m_WorldMap_Map_Position.y <= m_Maximum_World_Map_Y)
        {
            m_WorldMap_Map_Position.y = m_Maximum_World_Map_Y;
        }
        
        m_WorldMap_Map_GameObject.transform.position = m_WorldMap_Map_Position;
    }
    
    //===============================================================
    private void f_Private_UpdateCoinsNumber()
    {
        if(m_GoldTextController == null)
        {
            return;
        }
        
        m_GoldTextController.f_SetText(cDataManager.Instance._totalCoins.ToString());
    }
    
    //===============================================================
    private void f_Private_UpdateEnergyNumber()
    {
        if(m_EnergyTextController == null)
        {
            return;
        }
        
        // Shows the stored energy over a fixed "/5", for example "3/5".
        m_EnergyTextController.f_SetText(cDataManager.Instance._totalEnergy.ToString() + "/5");
    }
    
    //======================================================================================================
    private void f_Private_UpdateRunesNumber()
    {
        if(m_RuneTextController == null)
        {
            return;
        }
        
        m_RuneTextController.f_SetText(cDataManager.Instance._totalRunes.ToString());
    }

    //======================================================================================================
    //Private function
    //======================================================================================================
    private void f_Private_ElementClicked(string elementButtonName)
    {
        string occur = "element_";
        
        int startIndex = 0;
     
        if(0 <= occur.Length - 1)
        {
            startIndex = occur.Length;
        }
        //======================================================================
        //Get string "elemeont_XX"
        string s = elementButtonName.Substring(startIndex, 2);
        
        //Convert to int
        int index = int.Parse(s);
        // The two characters after "element_" are parsed as a 1-based number: "element_03" gives
        // 3, then index 2. Names must have those two digits.
        index--;
        
        // Only an element with time left opens. Boosters and rewards are reset and the playing
        // level is set before the boss dialog receives the remaining time. With zero or less,
        // nothing happens.
        int remainingTime = cDataManager.Instance.m_GameplayDataManager.f_GetElementRemainTime(index);
        
        if(remainingTime > 0)
        {
            googleAnalytics.LogEvent("BUTTON_WORLD_MAP", "CLICK", "BTN_ELEMENTS", index);
            cDataManager.Instance.m_BoosterDataManager.f_ResetStartUpBooster();
            cDataManager.Instance.m_GameplayDataManager.f_SetPlayingLevel_ForElementGameplay(index);
            cDataManager.Instance.m_GameplayDataManager.f_ResetRewards();
            cDialogController.Instance.f_ShowDialog_BossEvent(index, remainingTime);
        }
    }
    
    //======================================================================================================
    private void f_Private_ChipsClicked(string chipButtonName)
    {
        // Both tutorial flags are read before anything changes, so the checks below see the
        // tutorial as it was when the button was pressed.
        bool isTutorial = cTutorialController.Instance.f_IsCurrentTutorial(TUTORIAL_TYPE.T01_CLICK_CHIP_1_BUTTON);
        bool isTutorial2 = cTutorialController.Instance.f_IsCurrentTutorial(TUTORIAL_TYPE.T15_CLICK_CHIP_2_BUTTON);
    
        string occur = "chip_";
        
        int startIndex = 0;
     
        if(0 <= occur.Length - 1)
        {
            startIndex = occur.Length;
        }
        
        //======================================================================
        //Get string "chip_XX"
        string s = chipButtonName.Substring(startIndex, 2);
        
        //Convert to int
        int index = int.Parse(s);
        // "chip_12" gives 12, then index 11.
        index--;
        
        //Only tutorial speciffic button
        if(index != 0 && isTutorial)
        {Debug.Log("Return 1");
            // During the first-chip tutorial only index 0 is accepted, and during the second-chip
            // tutorial only index 1. Other chips are ignored.
            return;
        }
        
        if(index != 1 && isTutorial2)
        {Debug.Log("Return 2");
            return;
        }
        googleAnalytics.LogEvent("BUTTON_WORLD_MAP", "CLICK", "BTN_CHIPS", index);
        
        m_MouseState = MOUSE_STATE.IDLE;
        
        // Startup boosters are reset and the playing level is set before the start dialog is shown
        // for the same index.
        cDataManager.Instance.m_BoosterDataManager.f_ResetStartUpBooster();
        cDataManager.Instance.m_GameplayDataManager.f_SetPlayingLevel_ForNormalGameplay(index);
        
        cDialogController.Instance.f_ShowDialog_StartGamePlay(index);
                  
        // Advances the tutorial only when the accepted chip is the one that tutorial asked for.
        if(index == 0 && isTutorial)
        {
            cTutorialController.Instance.f_CheckAndShowTutorial(TUTORIAL_TYPE.T02_CLICK_HELPER_BUTTON);
        }
        else if(index == 1 && isTutorial2)
        {
            cTutorialController.Instance.f_CheckAndShowTutorial(TUTORIAL_TYPE.T16_CLICK_BUY_MANA_BOOSTER);
        }
    }
    
    //======================================================================================================
    private void f_Private_AddAvatarToMap(string userID, GameObject parent, Vector3 position, bool isFriend)
    {
        // Creates an avatar only for a new ID. An existing "Player" entry is moved to the new chip
        // instead, and any other repeated ID is left where it is.
        if(!m_UserAvatarDict.ContainsKey(userID))
        {
            GameObject m = null;
            
            if(isFriend)
            {
                // Friends use the gui_avatar_player prefab, and the player uses gui_avatar.
                m = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("gui_avatar_player"));
            }
            else
            {
                m = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("gui_avatar"));
            }
            
            m.transform.position = position;
            m.transform.localScale = new Vector3(cGlobalSettings.Instance._Scale, cGlobalSettings.Instance._Scale, 1);
            // Position is set before parenting. Assigning transform.parent keeps the world
            // position, so the avatar stays at the offset spot beside the chip.
            m.transform.parent = parent.transform;
            
            // A sprite the friend data manager already holds is applied at once. Otherwise the
            // prefab's own picture stays until a callback supplies one.
            Sprite avatarSprite = cDataManager.Instance.m_FriendDataManager.f_GetSpriteAvatar(userID);
                
            if(avatarSprite != null)
            {
                foreach (Transform objChild in m.transform)
                {
                    if(objChild.name == "player_avatar")
                    {
                        SpriteRenderer spriteRender = objChild.gameObject.GetComponent<SpriteRenderer>();
                        spriteRender.sprite = avatarSprite;
                    }
                }
            }
            
            m_UserAvatarDict.Add(userID, m);
        }
        else if(userID == "Player")
        {
            GameObject currentObject = m_UserAvatarDict[userID];
            currentObject.transform.position = position;
            currentObject.transform.parent = parent.transform;
            // Writes back the same reference, so the dictionary entry does not change.
            m_UserAvatarDict[userID] = currentObject;
        }
    }
    #endregion

    #region PRIVATE CALLBACK_FUNCTION
    //==========================================================================================
    private void f_CallbackAction_GetNormalMapSettingWithLevelID(cRequestDataBase requestData, RESPONSE_TYPE responseType, object result)
    {
        // The current dialog is closed on both outcomes, before the response is examined.
        cDialogController.Instance.f_CloseCurrentDialog();
        
        if(responseType == RESPONSE_TYPE.SUCCESS)
        {
            // The result must have at least two characters, because the first and last are dropped
            // next: "'abc'" becomes "abc".
            string converted = (string)result;
            
            //===========================================================================================
            //Remove two '' character at the beging and the end
            //===========================================================================================
            converted = converted.Substring(1, converted.Length-2);
            
            // Argument 0 is the level index and argument 1 a tutorial flag. The helper tutorial
            // starts only for level 0 with that flag set.
            cDataManager.Instance.m_GameplayDataManager.f_SetData_ForNormalGamePlay(requestData.m_Args.m_ArgumentsList[0].m_Int, converted);
            cDialogController.Instance.f_ShowDialog_StartGamePlay(requestData.m_Args.m_ArgumentsList[0].m_Int);
            
            if(requestData.m_Args.m_ArgumentsList[0].m_Int == 0)
            {
                if(requestData.m_Args.m_ArgumentsList[1].m_Bool)
                {
                    cTutorialController.Instance.f_CheckAndShowTutorial(TUTORIAL_TYPE.T02_CLICK_HELPER_BUTTON);
                }
            }
        }
        else
        {
            // Any non-success response shows the connection failure dialog and logs the result
            // cast to a string.
            cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.CONNECTING_TO_SERVER_FAIL);
            Debug.LogError("Can't log in Server! error=" + (string)result);
        } 
    }
    
    //======================================================================================================
    private void f_CallBackFunc_Avatar(string facebookID, string fullUserID, Texture2D texture)
    {
        // The picture is matched by FB ID, and it is ignored if no avatar with that key is on the
        // map. The sprite is built by the avatar manager from the downloaded texture.
        if(m_UserAvatarDict.ContainsKey(facebookID))
        {
            GameObject avatarObject = m_UserAvatarDict[facebookID];
            
            foreach (Transform objChild in avatarObject.transform)
            {
                if(objChild.name == "player_avatar")
                {
                    SpriteRenderer spriteRender = objChild.gameObject.GetComponent<SpriteRenderer>();
                    spriteRender.sprite = cDataManager.Instance.m_AvatarManager.f_Public_CreateAvatar(facebookID, texture);
                }
            }
        }
    }
    #endregion
}
