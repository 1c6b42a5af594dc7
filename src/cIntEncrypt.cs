/*
 * Stores an int only as a space-separated string of tokens and rebuilds the number on every read.
 * Each decimal digit d becomes two random parts that sum to d. All pairs come first, followed by
 * the digits themselves, least significant first. Decoding checks every pair against its digit and
 * returns 0 on any mismatch. Add and subtract decode, compute, and re-encode the value with fresh
 * random parts.
 */
using System.Collections.Generic;
using UnityEngine;

/*
 *	Dung doi tuong nay khi can thao tac tinh toan voi so int
*/
public class cIntEncrypt {
  /// <summary>
  /// Holds a single token, which is not a multiple of three, so m_Value reads 0 until a value is
  /// set.
  /// </summary>
  private string m_string_value = "si";
	
  public int m_Value {
    get {
      return f_ConvertStringToInt (m_string_value);
    }
  }
	
  /// <summary>
  /// Decoding and re-encoding turns any malformed input into an encoded zero and gives a valid
  /// string new random parts.
  /// </summary>
  public void f_SetStringValue (string value) {
    int t_value = f_ConvertStringToInt (value);
    m_string_value = f_ConvertIntToString (t_value);
  }
  
  public string f_GetStringValue () {
    return m_string_value;
  }
  
  public void f_AddValue (int value) {
    int t_value = f_ConvertStringToInt (m_string_value);
    m_string_value = f_ConvertIntToString (t_value + value);
  }

  public void f_SubValue (int value) {
    int t_value = f_ConvertStringToInt (m_string_value);
    m_string_value = f_ConvertIntToString (t_value - value);
  }

  public string f_ConvertIntToString (int value) {

    List<int> t_multi = new List<int> ();
    List<string> t_random = new List<string> ();

    int t_dv, t_dv_dv, t_dv_tmp;	// number in int type
    // Takes digits from lowest to highest. For 42, the digit 2 is taken here and 4 is left for the
    // code after the loop, giving the tokens a, 2−a, b, 4−b, 2, 4.
    while (value >= 10) {
      t_dv_tmp = value % 10;
      t_multi.Add (t_dv_tmp);
      value = value / 10;

      // The integer Random.Range excludes its maximum, so the first part lies in 0..d and both
      // parts are non-negative.
      t_dv = Random.Range (0, t_dv_tmp + 1);
      t_dv_dv = t_dv_tmp - t_dv;
      t_random.Add (f_ConvertEncrypt (t_dv));
      t_random.Add (f_ConvertEncrypt (t_dv_dv));
    }

    // Encodes the highest digit, or a lone digit, after the loop; zero gives three zero tokens.
    t_dv_tmp = value;
    t_multi.Add (value);
    t_dv = Random.Range (0, t_dv_tmp + 1);
    t_dv_dv = t_dv_tmp - t_dv;
    t_random.Add (f_ConvertEncrypt (t_dv));
    t_random.Add (f_ConvertEncrypt (t_dv_dv));

    for (int j = 0; j < t_multi.Count; j++) {
      t_random.Add (f_ConvertEncrypt (t_multi [j]));
    }

    string returnValue = string.Empty;
    for (int j = 0; j < t_random.Count; j++) {
      if (j == t_random.Count - 1) {
        returnValue += t_random [j];
      } else {
        returnValue += t_random [j] + " ";
      }
    }

    return returnValue;
  }

  public int f_ConvertStringToInt (string text) {
    if ((text == null) || (text.Length == 0)) {
      return 0;
    }

    char[] separator = { ' ' };
    string[] array_text = text.Split (separator);

    // Rejects any token count that is not a multiple of three with 0 instead of throwing.
    if (array_text.Length % 3 != 0) {
      return 0;   // don't meet default structure
    }

    int length = array_text.Length / 3;

    int counter = 1;
    int returnValue = 0;

    int dv, dv_dv, dv_tmp;
    // Pair i sits at positions 2i and 2i+1, and its digit sits at 2×length+i. For 42, the digits
    // are at positions 4 and 5, giving 2 + 4×10.
    for (int i = 0; i < length; ++i) {
      dv = f_ConvertDecrypt (array_text [i * 2]);
      dv_dv = f_ConvertDecrypt (array_text [i * 2 + 1]);
      dv_tmp = f_ConvertDecrypt (array_text [length * 2 + i]);

      if (dv + dv_dv != dv_tmp) {
        return 0;
      }

      returnValue += dv_tmp * counter;
      counter *= 10;
    }

    return returnValue;
  }

  private int f_ConvertDecrypt (string text) {
    if ((text == null) || (text.Length == 0)) {
      return 0;
    }

    if (text == "si") {
      return 0;
    } else if (text == "ka") {
      return 1;
    } else if (text == "sil") {
      return 2;
    } else if (text == "ta1") {
      return 3;
    } else if (text == "chen") {
      return 4;
    } else if (text == "tu") {
      return 5;
    } else if (text == "lam") {
      return 6;
    } else if (text == "f4r") {
      return 7;
    } else if (text == "ma0") {
      return 8;
    } else if (text == "koo2") {
      return 9;
    }

    // Unknown tokens decode as 0 instead of failing.
    return 0;
  }

  private string f_ConvertEncrypt (int value) {
    // Values at or below zero all map to the zero token.
    if (value <= 0) {
      return "si";
    }

    switch (value) {
    case 0:
      return "si";

    case 1:
      return "ka";

    case 2:
      return "sil";

    case 3:
      return "ta1";

    case 4:
      return "chen";

    case 5:
      return "tu";

    case 6:
      return "lam";

    case 7:
      return "f4r";

    case 8:
      return "ma0";

    case 9:
      return "koo2";
    }

    return "si";
  }
}
