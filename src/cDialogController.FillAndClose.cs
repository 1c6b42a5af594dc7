/*
 * Fills a newly shown dialog with data that depends on its type, and closes dialogs on request.
 * f_ReplaceInformation switches on m_DialogType. For most types it walks the direct children of
 * m_Current_Dialog_GameObject by name and sets text controllers, sprite renderers or visibility;
 * other types hand off to f_ReplaceInfo_ methods of the class. Some cases also change state
 * outside the dialog: FREE_GOLD_RECEIVED credits coins and clears tap points, BATTLE_SEARCHING
 * starts matchmaking, and ENTER_GIFTCODE opens the on-screen keyboard. Both close methods end in
 * f_DeleteCurrentDialog, and f_CloseDialog does so only when the type matches.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class cDialogController : MonoBehaviour 
{
    /// <summary>
    /// Requires m_Current_Dialog_GameObject to already hold the dialog instance, since most cases
    /// read its children directly. A foreach over a Transform visits only immediate children, so
    /// widgets nested deeper are not found unless a case descends on purpose, as BATTLE_SEARCHING
    /// does. Dialog types with no case here get no filling at all.
    /// </summary>
    private void f_ReplaceInformation()
    {
        switch (m_DialogType)
        {
            case DIALOG_TYPE.FAILED:
                f_ReplaceInfo_Failed();
                break;
            case DIALOG_TYPE.GAMEPLAY_COMPLETED:
                f_ReplaceInfo_Complete();
                break;
            case DIALOG_TYPE.SETTING:
                f_LoadSettingData();
                break;
            case DIALOG_TYPE.SKILLBOOK:
                f_ReplaceInfo_Skillbook();
                break;
            case DIALOG_TYPE.MESSAGE:
                f_ReplaceInfo_Message();
                break;
            case DIALOG_TYPE.GOAL_TARGET_INFO:
                f_ReplaceInfo_GoalTarget();
                break;
            case DIALOG_TYPE.OUT_OF_MOVE:
                // Stores the moment the dialog appeared and a count of 10 in fields, and resets
                // the shown text to "10". If no child has the exact name,
                // m_BuyMoreMove_TextControl keeps whatever it held before.
                m_BuyMoreMove_StartTime = Time.time;
                m_BuyMoreMove_CountDown = 10;
                foreach (Transform child in m_Current_Dialog_GameObject.transform)
                {
                    if (child.name == "txt_137_time_count")
                    {
                        m_BuyMoreMove_TextControl = child.gameObject.GetComponent<cTextController>();
                        m_BuyMoreMove_TextControl.f_SetValue("10");
                        break;
                    }
                }
            break;
        case DIALOG_TYPE.UNLOCK_SKILL:
            f_ReplaceInfo_UnlockSkill();
            break;
        case DIALOG_TYPE.NO_MORE_SHUFFLE:
            // NO_MORE_SHUFFLE is filled by the same method as UNLOCK_SKILL.
            f_ReplaceInfo_UnlockSkill();
            break;
        case DIALOG_TYPE.HELPER:
            f_ReplaceInfo_Helper();
            // The helper tutorial check runs after the helper data is filled, so any tutorial it
            // shows appears over a populated dialog.
            cTutorialController.Instance.f_CheckAndShowTutorial(TUTORIAL_TYPE.T03_SELECT_HELPER);
            break;
        case DIALOG_TYPE.ASK_FRIEND:
            f_ReplaceInfo_AskFriend();
            break;
        case DIALOG_TYPE.BATTLE_SELECT_FRIEND:
            f_ReplaceInfo_BattleSelect();
            break;
        case DIALOG_TYPE.BATTLE_COMPLETE:
            f_ReplaceInfo_BattleComplete();
            break;
        case DIALOG_TYPE.BATTLE_WIN:
            {
                cTextController _textController;
                // BATTLE_WIN and BATTLE_LOSE fill the same widgets the same way. Any change to one
                // block needs the same change in the other. The enemy's name, score and avatar
                // come from the battle message info, while the player's score comes from the data
                // manager and the player's avatar from the world map.
                MESSAGE_INFO _messageInfo = cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetMessageInfo();
                foreach (Transform child in m_Current_Dialog_GameObject.transform)
                {
                 // Unlike the exact == matches in other cases, these tests use Contains. A child
                 // whose name only includes the key, such as one with a suffix, is filled too.
                 // Each child matches at most one branch, checked in this order.
                 if (child.name.Contains("txt_005_enemy_name"))
                 {
                    _textController = child.gameObject.GetComponent<cTextController>();
                    if (_textController != null)
                    {
                        _textController.f_SetValue(_messageInfo.m_FromUserName);
                    }
                 }
                 else if (child.name.Contains("txt_131_score1"))
                 {
                    _textController = child.gameObject.GetComponent<cTextController>();
                    if (_textController != null)
                    {
                        _textController.f_SetValue(cDataManager.Instance._scoreNumber.ToString());
                    }
                 }
                 else if (child.name.Contains("txt_132_score2"))
                 {
                    _textController = child.gameObject.GetComponent<cTextController>();
                    if (_textController != null)
                    {
                        _textController.f_SetValue(_messageInfo.m_Battle_EnemyScore.ToString());
                    }
                 }
                 else if (child.name.Contains("dialog_player_avatar2"))
                 {
                    SpriteRenderer _spriteRenderer = child.gameObject.GetComponent<SpriteRenderer>();
                    if (_spriteRenderer != null)
                    {
                        _spriteRenderer.sprite = _messageInfo.m_FromUserAvatar;
                    }
                 }
                 else if (child.name.Contains("dialog_player_avatar1"))
                 {
                    SpriteRenderer _spriteRenderer = child.gameObject.GetComponent<SpriteRenderer>();
                    if (_spriteRenderer != null)
                    {
                        // avatar1 is the local player and avatar2 the opponent, the reverse of the
                        // order of the score fields' numbering would suggest only if read loosely:
                        // score1 is the player's, score2 the enemy's.
                        _spriteRenderer.sprite = GS_WorldMap.Instance.f_Public_GetMySprite();
                    }
                 }
                }
             }
            break;
        case DIALOG_TYPE.BATTLE_LOSE:
            {
                cTextController _textController;
                MESSAGE_INFO _messageInfo = cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetMessageInfo();
                foreach (Transform child in m_Current_Dialog_GameObject.transform)
                {
                    if (child.name.Contains("txt_005_enemy_name"))
                    {
                        _textController = child.gameObject.GetComponent<cTextController>();
                        if (_textController != null)
                        {
                            _textController.f_SetValue(_messageInfo.m_FromUserName);
                        }
                    }
                    else if (child.name.Contains("txt_131_score1"))
                    {
                        _textController = child.gameObject.GetComponent<cTextController>(); 
                        if (_textController != null)
                        {
                            _textController.f_SetValue(cDataManager.Instance._scoreNumber.ToString());
                        }
                    }
                    else if (child.name.Contains("txt_132_score2"))
                    {
                        _textController = child.gameObject.GetComponent<cTextController>();
                        if (_textController != null)
                        {
                            _textController.f_SetValue(_messageInfo.m_Battle_EnemyScore.ToString());
                        }
                    }
                    else if (child.name.Contains("dialog_player_avatar2"))
                    {
                        SpriteRenderer _spriteRenderer = child.gameObject.GetComponent<SpriteRenderer>();
                        if (_spriteRenderer != null)
                        {
                            _spriteRenderer.sprite = _messageInfo.m_FromUserAvatar;
                        }
                    }
                    else if (child.name.Contains("dialog_player_avatar1"))
                    {
                        SpriteRenderer _spriteRenderer = child.gameObject.GetComponent<SpriteRenderer>();
                        if (_spriteRenderer != null)
                        {
                            _spriteRenderer.sprite = GS_WorldMap.Instance.f_Public_GetMySprite();
                        }
                    }
                }
            }
            break;
        case DIALOG_TYPE.BATTLE_SEARCHING:
            // Matchmaking is started before the placeholders are written, and its result is
            // delivered later to f_CallbackAction_MatchMatching.
            cNetworkController.Instance.f_Series_MatchMatching(f_CallbackAction_MatchMatching);
            foreach (Transform child in m_Current_Dialog_GameObject.transform)
            {
                // Only the children of the first child named "data" are searched. The loop stops
                // after that child, whether or not its widgets were found. Here the components are
                // used without null checks, so a named child lacking the component throws.
                if (child.name == "data")
                {
                    foreach (Transform c in child)
                    {
                        if (c.name == "txt_005_enemy_name")
                        {
                            cTextController _textController = c.GetComponent<cTextController>();
                            _textController.f_SetText("Player Name");
                        }
                        else if (c.name == "dialog_player_avatar1")
                        {
                            SpriteRenderer _spriteRenderer = c.GetComponent<SpriteRenderer>();
                            _spriteRenderer.sprite = GS_WorldMap.Instance.f_Public_GetMySprite();
                        }
                    }
                    break;
                }
            }
            break;
        case DIALOG_TYPE.GIFT_LV5:
            foreach (Transform child in m_Current_Dialog_GameObject.transform)
            {
                // There is no break, so every direct child named btn1_share is hidden when FB
                // reports the user as not logged in.
                if (child.name == "btn1_share" && !FB.IsLoggedIn)
                {
                    child.gameObject.SetActive(false);
                }
            }
            break;
        case DIALOG_TYPE.CREDIT:
            foreach (Transform child in m_Current_Dialog_GameObject.transform)
            {
                if (child.name == "txt_mail_support")
                {
                    cTextController _textController = child.GetComponent<cTextController>();
                    // Writes fixed support text into the first matching child only.
                    _textController.f_SetText("support@studio.example");
                    break;
                }
            }
            break;
        case DIALOG_TYPE.MORE_GAME:
            foreach (Transform child in m_Current_Dialog_GameObject.transform)
            {
                if (child.name == "btn4_feature_image")
                {
                    SpriteRenderer _spriteRenderer = child.GetComponent<SpriteRenderer>();
                    CROSS_PROMOTE_INFO _crossPromoteInfo = cCrossPromote.Instance.f_Public_GetCurrentCrossPromoteInfo();
                    // With no downloaded texture, the feature image keeps its existing sprite and
                    // scale.
                    if (_crossPromoteInfo.m_Texture2D != null)
                    {
                        Sprite _sprite = Sprite.Create(_crossPromoteInfo.m_Texture2D,
                            new Rect(0.0f, 0.0f, _crossPromoteInfo.m_Texture2D.width, _crossPromoteInfo.m_Texture2D.height),
                            new Vector2(0.5f, 0.5f), cGlobalSettings.Instance.m_PixelPerUnit);
                        _spriteRenderer.sprite = _sprite;
                        // Each ratio compares 80% of a screen axis with the texture's size on that
                        // axis times the child's current world scale. The smaller ratio is applied
                        // to both axes, so the image keeps its aspect and the tighter axis limits
                        // it. Example: a 1080x1920 screen, a 512x512 texture and lossyScale 1 give
                        // _x = 864/512 = 1.6875 and _y = 1536/512 = 3.0, so localScale becomes
                        // (1.6875, 1.6875).
                        float _x = (Screen.width * 0.8f) / (_crossPromoteInfo.m_Texture2D.width * child.lossyScale.x);
                        float _y = (Screen.height * 0.8f) / (_crossPromoteInfo.m_Texture2D.height * child.lossyScale.y);
                        if (_x < _y)
                        {
                            child.localScale = new Vector2(_x, _x);
                        }
                        else
                        {
                            child.localScale = new Vector2(_y, _y);
                        }
                    }
                    break;
                }
            }
            break;
        case DIALOG_TYPE.FREE_GOLD_RECEIVED:
            foreach (Transform child in m_Current_Dialog_GameObject.transform)
            {
                if (child.name == "txt_value")
                {
                    cTextController _textController = child.GetComponent<cTextController>();
                    // The order is read, display, credit, refresh the world map values, then zero
                    // the tap points. This shows and credits the amount exactly once. If no child
                    // is named txt_value, nothing is credited and the tap points stay as they
                    // were.
                    int _gold = cDataManager.Instance._tapPoints;
                    _textController.f_SetValue(_gold.ToString());
                    cDataManager.Instance.f_AddCoins(_gold);
                    GS_WorldMap.Instance.f_Public_UpdateValues();
                    cDataManager.Instance._tapPoints = 0;
                    break;
                }
            }
            break;
        case DIALOG_TYPE.ENTER_GIFTCODE:
            // Opens the on-screen keyboard with empty starting text and keeps the handle in
            // m_KeyBoard.
            m_KeyBoard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default);
            break;
        case DIALOG_TYPE.GET_GIFTCODE:
            {
                List<GIFT_CODE> _giftCodeList = cDataManager.Instance.f_Public_GetGiftCodeList();
                // The panel is chosen by how many codes there are. For example, 3 codes activate
                // "gui_panel_3", which must contain gui_item1..gui_item3 and
                // txt_number_item1..txt_number_item3. If no panel has that name, nothing is
                // filled.
                string _strGui_panel = "gui_panel_" + _giftCodeList.Count;
                GameObject _giftcodePanel = null;
                foreach (Transform child in m_Current_Dialog_GameObject.transform)
                {
                    if (child.name == _strGui_panel)
                    {
                        _giftcodePanel = child.gameObject;
                        _giftcodePanel.SetActive(true);
                        break;
                    }
                }    
                
                if (_giftcodePanel != null)
                {
                    // Item slots are numbered from 1, so list index i fills the slot named i + 1.
                    for (int i = 0; i < _giftCodeList.Count; i++)
                    {
                        string _strIcon = "gui_item" + (i + 1);
                        string _strTxt = "txt_number_item" + (i + 1);   
                        foreach (Transform child in _giftcodePanel.transform)
                        {
                            if (child.name == _strIcon)
                            {
                                SpriteRenderer _icon = child.GetComponent<SpriteRenderer>();
                                Sprite _sprite = null;
                                GIFT_CODE _gift = _giftCodeList[i];
                                // Only GOLD and RUNE have icons. Any other type leaves _sprite
                                // null and the slot's existing icon unchanged, though its number
                                // is still written.
                                switch (_gift.m_Type)
                                {
                                    case GIFT_CODE_TYPE.GOLD:
                                        _sprite = cResourceController.Instance.f_LoadSprite("gui_096gold");
                                        break;
                                    case GIFT_CODE_TYPE.RUNE:
                                        _sprite = cResourceController.Instance.f_LoadSprite("gui_037rune_normal");
                                    break;
                                }
                                
                                if (_sprite != null)
                                    _icon.sprite = _sprite;
                            }
                            else if(child.name == _strTxt)
                            {
                                cTextController _txt = child.GetComponent<cTextController>();
                                GIFT_CODE _gift = _giftCodeList[i];
                                _txt.f_SetValue(_gift.m_Value.ToString());
                            }
                        }
                    }
                }
            }
            break;      
        case DIALOG_TYPE.GET_IAP:

            {
                // The five recognised SKUs all use gui_panel_1 and the rune sprite, and differ
                // only in the amount shown: 20, 45, 115, 240 or 500. An unrecognised SKU leaves
                // the panel name as "gui_panel_" and the sprite name and amount empty. In that
                // case nothing is filled unless a child has that exact name.
                string _sku = cDataManager.Instance.f_Public_GetSKU();

                string _strGui_panel = "gui_panel_";
                string _spriteName = string.Empty;
                string _strNumNotice = string.Empty;
                switch (_sku)
                {
                    case "com.mibetor.runemania.pack0.99":
                        _strGui_panel = "gui_panel_1";
                        _spriteName = "gui_037rune_normal";
                        _strNumNotice = 20.ToString();
                        break;
                    case "com.mibetor.runemania.pack1.99":
                        _strGui_panel = "gui_panel_1";
                        _spriteName = "gui_037rune_normal";
                        _strNumNotice = 45.ToString();
                        break;
                    case "com.mibetor.runemania.pack4.99":
                        _strGui_panel = "gui_panel_1";
                        _spriteName = "gui_037rune_normal";
                        _strNumNotice = 115.ToString();
                        break;
                    case "com.mibetor.runemania.pack9.99":
                        _strGui_panel = "gui_panel_1";
                        _spriteName = "gui_037rune_normal";
                        _strNumNotice = 240.ToString();
                        break;
                    case "com.mibetor.runemania.pack19.99":
                        _strGui_panel = "gui_panel_1";
                        _spriteName = "gui_037rune_normal";
                        _strNumNotice = 500.ToString();
                        break;
                    default:
                        break;
                }

                GameObject _iapPanel = null;
                foreach (Transform child in m_Current_Dialog_GameObject.transform)
                {
                    if (child.name == _strGui_panel)
                    {
                        _iapPanel = child.gameObject;
                        _iapPanel.SetActive(true);
                        break;
                    }
                }

                if (_iapPanel != null)
                {
                    // Only the first slot of the panel is used, because each SKU maps to a single
                    // item.
                    string _strIcon = "gui_item1";
                    string _strTxt = "txt_number_item1";
                    foreach (Transform child in _iapPanel.transform)
                    {
                        if (child.name == _strIcon)
                        {                        
                            SpriteRenderer _icon = child.GetComponent<SpriteRenderer>();
                            Sprite _sprite = cResourceController.Instance.f_LoadSprite(_spriteName);                            

                            if (_sprite != null)
                                _icon.sprite = _sprite;
                        }
                        else if (child.name == _strTxt)
                        {
                            cTextController _txt = child.GetComponent<cTextController>();
                            _txt.f_SetValue(_strNumNotice);
                        }
                    }
                }      
            }
            break;
        case DIALOG_TYPE.LOCK_ACCOUNT:
            foreach (Transform child in m_Current_Dialog_GameObject.transform)
            {
                if (child.name == "txt_409_id_account")
                {
                    cTextController _textController = child.GetComponent<cTextController>();
                    // Shows FB.UserId in the first child with the exact name.
                    _textController.f_SetValue(FB.UserId);
                    break;
                }
            }
            break;    
        case DIALOG_TYPE.IN_GAME_MENU:
            // For ELEMENT gameplay, the try-again button is hidden and the other menu entries are
            // left as they are.
            if (cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.ELEMENT)
            {
                foreach (Transform child in m_Current_Dialog_GameObject.transform)
                {
                    if (child.name == "btn1_try_again")
                    {
                        child.gameObject.SetActive(false);
                        break;
                    }
                }
            }
            break;
        }
    }

    /// <summary>
    /// Closes only when the open dialog is of the requested type, and returns whether it did.
    /// Callers can then ask to close a specific dialog without removing a different one that has
    /// replaced it.
    /// </summary>
    public bool f_CloseDialog(DIALOG_TYPE dialogType)
    {
        if (m_DialogType == dialogType)
        {
            f_DeleteCurrentDialog();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Closes whatever dialog is open, with no type check.
    /// </summary>
    public void f_CloseCurrentDialog()
    {
        f_DeleteCurrentDialog();
    }
}
