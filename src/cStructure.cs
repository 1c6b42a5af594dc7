/*
 * Defines small value types: an integer 2D vector, a list of arguments of mixed types, and a gift
 * amount tagged as gold or rune. In Vector2i, width/height and x/y are aliases for the same two
 * fields.
 */
using System.Collections.Generic;
using UnityEngine;

public struct Vector2i {
	
  private int m_x;
	
  private int m_y;
	
  public Vector2i (int i_x, int i_y) {
    m_x = i_x;
    m_y = i_y;
  }
	
  /// <summary>
  /// Casts truncate toward zero, so (2.9, -1.7) becomes (2, -1).
  /// </summary>
  public Vector2i (float i_x, float i_y) {
    m_x = (int)i_x;
    m_y = (int)i_y;
  }
	
  public Vector2i (Vector2 vect) {
    m_x = (int)vect.x;
    m_y = (int)vect.y;
  }
	
  public int width { 
    get {
      return m_x;
    }
    set {
      m_x = value;
    }
  }
	
  public int x { 
    get {
      return m_x;
    }
    set {
      m_x = value;
    }
  }
	
  public int height { 
    get {
      return m_y;
    }
    set {
      m_y = value;
    }
  }
	
  public int y { 
    get {
      return m_y;
    }
    set {
      m_y = value;
    }
  }
	
  public Vector2 vector2 { 
    get {
      return new Vector2 (m_x, m_y);
    }
  }
	
  /// <summary>
  /// Both center properties divide integers first, so (5, 7) gives (2, 3) even as a Vector2.
  /// </summary>
  public Vector2i centeri {
    get {
      return new Vector2i (m_x / 2, m_y / 2);
    }
  }
	
  public Vector2 center {
    get {
      return new Vector2 (m_x / 2, m_y / 2);
    }
  }
	
  /// <summary>
  /// Treats this vector as a grid size: with (8, 8), the check accepts (7, 0) and rejects (8, 0)
  /// and (-1, 3).
  /// </summary>
  public bool isBetween (Vector2i vec2i) {
    if (	(vec2i.x >= 0) && (vec2i.x < width) && (vec2i.y >= 0) && (vec2i.y < height)) {
      return true;
    }
		
    return false;
  }
	
  public string f_ToString () {
    return "[x=" + m_x + ",y=" + m_y + "]";
  }
}

//
//	Neu muon chuyen cac tham chieu object thi PHAI
//	LAM 1 vong for --> xu ly viec chuyen doi tham chieu
//
public struct ARGUMENTS {
  public List<ARGUMENTS_VALUE> m_ArgumentsList;
	
  /// <summary>
  /// Must be called before any f_Add, because a default struct holds a null list; once created,
  /// copies of the struct share that same list.
  /// </summary>
  public void f_Initiation () {
    m_ArgumentsList = new List<ARGUMENTS_VALUE> ();
  }
	
  public void f_Add (string tString) {
    // Each entry sets only the field that matches the argument's type, so readers must know from
    // its position which field to read.
    ARGUMENTS_VALUE t_value = new ARGUMENTS_VALUE ();
    t_value.m_String = tString;
    m_ArgumentsList.Add (t_value);
  }
	
  public void f_Add (int tInt) {
    ARGUMENTS_VALUE t_value = new ARGUMENTS_VALUE ();
    t_value.m_Int = tInt;
    m_ArgumentsList.Add (t_value);
  }
	
  public void f_Add (float tFloat) {
    ARGUMENTS_VALUE t_value = new ARGUMENTS_VALUE ();
    t_value.m_Float = tFloat;
    m_ArgumentsList.Add (t_value);
  }
	
  public void f_Add (bool tBool) {
    ARGUMENTS_VALUE t_value = new ARGUMENTS_VALUE ();
    t_value.m_Bool = tBool;
    m_ArgumentsList.Add (t_value);
  }
	
  public void f_Add (Vector2i tPosition) {
    ARGUMENTS_VALUE t_value = new ARGUMENTS_VALUE ();
    t_value.m_Position = tPosition;
    m_ArgumentsList.Add (t_value);
  }
}



public struct GIFT_CODE {
  public GIFT_CODE_TYPE m_Type;		// Gold (unit) or Rune (unit)
  public int m_Value;
	
  public GIFT_CODE (GIFT_CODE_TYPE type, int iValue) {
    m_Type = type;
    m_Value = iValue;
  }
}
