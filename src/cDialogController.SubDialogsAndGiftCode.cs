/*
 * Keeps a stack of open sub-dialog types, declares small helper types, and handles the server's
 * reply to a gift-code check. When the request succeeds with non-empty JSON text, the handler
 * records the gold and rune amounts with the data manager. It then replaces the current dialog
 * with the gift-code dialog and starts music. When the request fails, the handler switches
 * children of the current dialog to show the invalid-code text.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public partial class cDialogController : MonoBehaviour {
	
  /// <summary>
  /// Uses the list as a stack whose top is the last element, and reports NONE as the top when the
  /// list is empty.
  /// </summary>
  private class SUB_TYPE_CONTROLLER {
    public List<DIALOG_TYPE> m_DialogTypeList = new List<DIALOG_TYPE> ();
    // Use this for initialization
    public SUB_TYPE_CONTROLLER () {
    }
		
    public bool _hasSubDialog {
      get {
        if (m_DialogTypeList.Count == 0) {
          return false;
        }
				
        return true;
      }
    }
		
    public DIALOG_TYPE _lastSubDialog {
      get {
        if (_hasSubDialog == true) {
          return m_DialogTypeList [m_DialogTypeList.Count - 1];
        }
				
        return DIALOG_TYPE.NONE;
      }
    }
		
    /// <summary>
    /// Only a type equal to the current top is skipped, so consecutive duplicates collapse but a
    /// type can recur deeper down: with [A, B], inserting A gives [A, B, A].
    /// </summary>
    public void f_InsertSubDialogType (DIALOG_TYPE dialogType) {
      if (_lastSubDialog != dialogType) {
        m_DialogTypeList.Add (dialogType);
      }
    }
		
    /// <summary>
    /// Callers must check _hasSubDialog first, because on an empty list the index becomes -1 and
    /// RemoveAt throws ArgumentOutOfRangeException.
    /// </summary>
    public void f_RemoveLastSubDialogType () {
      m_DialogTypeList.RemoveAt (m_DialogTypeList.Count - 1);
    }
  }
	
  private struct HELPER_COUNTING_DOWN_INFO {
    public cTextController m_TxtCtrl;
    public float m_StartTime;
  }
	
  private enum SHARE_FACEBOOK_STATE {
    NONE,
    SHARING,
    SUCCESS,
    FAILED
  }
	
  //
  //	Action --> give gift code
  //
  private void f_CallbackAction_ValidateGiftCode (
	                                                     cRequestDataBase requestData, 
	                                                      RESPONSE_TYPE responseType, 
	                                                      System.Object result
	                                                      ) {
    string t_text = (string)result;
    // The connecting flag is cleared before either branch runs, so the waiting state ends whatever
    // the outcome.
    m_ConnectingLayer = false;
    if (responseType == RESPONSE_TYPE.SUCCESS) {
      // A success with null or empty text changes nothing else, so the current dialog stays open
      // as it is.
      if ((t_text != null) && (t_text.Length > 0)) {
        SimpleJSON.JSONNode t_node = SimpleJSON.JSON.Parse (t_text);
        int t_giftValue_gold = t_node ["total_gold"].AsInt;
        int t_giftValue_rune = t_node ["total_runes"].AsInt;
				
        // Each amount is stored only when it is above zero, so a code worth only runes records no
        // gold entry.
        if (t_giftValue_gold > 0) {
          cDataManager.Instance.f_Public_SetGiftCode (new GIFT_CODE (GIFT_CODE_TYPE.GOLD, t_giftValue_gold));
        }
				
        if (t_giftValue_rune > 0) {
          cDataManager.Instance.f_Public_SetGiftCode (new GIFT_CODE (GIFT_CODE_TYPE.RUNE, t_giftValue_rune));
        }
        // The current dialog is deleted before the new one is shown, so the gift-code dialog
        // replaces it instead of stacking on top.
        f_DeleteCurrentDialog ();
        cSoundController.Instance.f_PlayMusic ("get_skill", true);
        f_ShowDialog (DIALOG_TYPE.GET_GIFTCODE);
      }
    } else {
      // Children are matched by exact name, and children with any other name keep their current
      // active state.
      foreach (Transform t_child in m_Current_Dialog_GameObject.transform) {
        if ((t_child.name == "connecting") || (t_child.name == "text_valid")) {
          t_child.gameObject.SetActive (false);
        } else if (t_child.name == "text_invalid") {
          t_child.gameObject.SetActive (true);
        }
      }
    }
  }
}
