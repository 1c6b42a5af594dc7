/*
 * Provides a singleton that parses a JSON table of localized strings in Start and looks entries up
 * by ID and language code. The integer value of LANGUAGE indexes m_LanguageArray, so index 0 reads
 * the "EN" entry and index 1 reads the "VN" entry.
 */
using UnityEngine;

public class cLanguageController : MonoBehaviour {
  private static cLanguageController instance = null;
  public TextAsset m_LanguageText;
  private string[] m_LanguageArray = new string[] {
    "EN",
    "VN"
  };
	
  SimpleJSON.JSONNode m_Node;
	
  public static cLanguageController Instance {
    get {
      if (instance == null) {
        instance = (cLanguageController)FindObjectOfType (typeof(cLanguageController));
      }

      if (instance == null) {
        instance = new GameObject ("cLanguageController").AddComponent<cLanguageController> ();
      }
			
      return instance;
    }
  }
	
  //
  // Use this for initialization
  //
  void Start () {
    m_Node = SimpleJSON.JSON.Parse (m_LanguageText.text);
  }
	
  //
  //	ENGLISH = 0 
  //	VIETNAMESE = 1
  public string f_GetString (string ID, LANGUAGE language = LANGUAGE.ENGLISH) {
    // Returns empty text until Start has parsed the table.
    if (m_Node == null) {
      return string.Empty;
    }
		
    return m_Node [ID] [m_LanguageArray [(int)language]];
  }
	
  public string f_GetStringWithValue (string ID, string t_value, LANGUAGE language = LANGUAGE.ENGLISH) {
    string t_text = m_Node [ID] [m_LanguageArray [(int)language]];
    if (t_text == null) {
      Debug.LogError ("Khong the thay the ID = " + ID);
      return string.Empty;
    }
		
    // Replaces every "#i#" placeholder, so "Level #i#" with "5" becomes "Level 5".
    t_text = t_text.Replace ("#i#", t_value);
    return t_text;
  }
}
