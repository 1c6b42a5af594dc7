/*
 * Provides a lazily created singleton that sends text to Debug.Log only if cGlobalSettings'
 * m_Debug was true when the instance was first built; later changes to the flag are not picked up.
 */
using UnityEngine;

public class cLog {
	
  private bool isDebug = true;
	
  public static cLog Instance {
    get {
      if (t_instance == null) {
        t_instance = new cLog ();
      }
			
      return t_instance;
    }
  }
	
  public cLog () {
    isDebug = cGlobalSettings.Instance.m_Debug;
  }
	
  private static cLog t_instance = null;
	
  public void f_Debug (string text) {
    if (isDebug == true) {
      Debug.Log (text);
    }
  }
}
