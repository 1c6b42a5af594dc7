/*
 * Provides a singleton that holds game-wide settings and the layout metrics derived from screen
 * size. Start sets up the orthographic camera at 100 pixels per unit, with world origin at the
 * screen's top-left and y pointing up. It then derives m_Scale from the screen size against a
 * 640×960 base and multiplies board position, gem size and drop speeds by it. Last, it picks the
 * particle prefab folder whose scale is nearest. The read-only properties expose these fields, so
 * anything read before Start runs gets the unscaled defaults. The static helpers convert between
 * pixel coordinates, where y grows downward, and Unity units, where y grows upward.
 */
using UnityEngine;

public class cGlobalSettings : MonoBehaviour {
  private static cGlobalSettings instance = null;
  public bool m_HTTPS = false;
  public string m_GameVersion = "1.0.0";
	
  public TextAsset[] m_BattleSettingsJSON;
  public int m_BoardColumns = 8;
  public int m_BoardRows = 8;
  public int m_PixelPerUnit = 100;
  public float m_HintTime = 6.0f;
  public float m_TotalWaitingTime = 1800.0f;
  public int m_TimeToAddMoreTime = 10;
  public int m_TotalSkill = 10;
  public int m_TotalMana = 1000;
  public int m_HelperTime = 28800;
  public int m_ReplayGold = 50;
  public string m_DeveloperPayload = "YOUR_DEVELOPER_PAYLOAD";
  public string m_ServerDomain = "192.168.1.128";
	
  public bool m_Debug = true;
  public bool m_Cheat = true;
	
  //
	//	private , readonly variables
  float m_Scale = 1.0f;
  /// <summary>
  /// Stays at the unknown value until Start assigns it.
  /// </summary>
  RESOLUTIONS_TYPE m_ResolutionType = RESOLUTIONS_TYPE.R17_UNKNOWN;
  string m_DataFolderName = "prefabs/640_960";
  string m_ParticleFolderName = "particle_1.00";
	
  int m_OriginalBoardX = 26;
  int m_OriginalBoardY = 270;
  int m_OriginalGemWidth = 73;
  int m_OriginalGemHeight = 70;
	
  float m_OriginalDialogDropSpeed = 15;
  int m_OriginalGemDropSpeed = 600;
	
	
  /// <summary>
  /// Falls back to a new GameObject when no instance exists in the scene, and such an instance
  /// carries only the field initializers shown here, not Inspector values.
  /// </summary>
  public static cGlobalSettings Instance {
    get {
      if (instance == null) {
        instance = (cGlobalSettings)FindObjectOfType (typeof(cGlobalSettings));
      }

      if (instance == null) {
        instance = new GameObject ("cGlobalSettings").AddComponent<cGlobalSettings> ();
      }
			
      return instance;
    }
  }
	
	
  public int m_BoardX {
    get {
      return m_OriginalBoardX;
    }
  }
	
  public int m_BoardY {
    get {
      return m_OriginalBoardY;
    }
  }
	
  public Vector2i _BoardSize {
    get {
      return new Vector2i (m_BoardColumns, m_BoardRows);
    }
  }
	
  public Vector2i _GemSize {
    get {
      return new Vector2i (m_GemWidth, m_GemHeight);
    }
  }
	
  /// <summary>
  /// Uses the scaled gem size times the board's columns and rows, so the unscaled defaults give
  /// 73×8 = 584 by 70×8 = 560 pixels.
  /// </summary>
  public Rect boardRect {
    get {
      return new Rect (
				m_OriginalBoardX, 
				m_OriginalBoardY, 
				m_GemWidth * m_BoardColumns, 
				m_GemHeight * m_BoardRows);
    }
  }
	
  public int maxLevel {
    get {
      return 60;
    }
  }
	
  public int m_GemWidth {
    get {
      return m_OriginalGemWidth;
    }
  }
	
  public int m_GemHeight {
    get {
      return m_OriginalGemHeight;
    }
  }
	
  public float m_DialogDropSpeed {
    get {
      return m_OriginalDialogDropSpeed;
    }
  }
	
  public int m_GemDropSpeed {
    get {
      return m_OriginalGemDropSpeed;
    }
  }
	
  public float _Scale {
    get {
      return m_Scale;
    }
  }
	
  public RESOLUTIONS_TYPE _ResolutionType {
    get {
      return m_ResolutionType;
    }
  }
	
  public string _DataFolderName {
    get {
      return m_DataFolderName;
    }
  }
	
  public string _ParticleFolderName {
    get {
      return m_ParticleFolderName;
    }
  }
	
  //
  // Use this for initialization
  //
  void Start () {
    // The orthographic size is half the screen height in units, so one unit covers 100 pixels;
    // placing the camera at (width/200, -height/200) puts world (0,0) at the top-left corner.
    Camera.main.orthographicSize = Screen.height / 100.0f / 2.0f;
    Vector3 t_position = new Vector3 (0, 0, -10);
    // for 640 x 960 Unity units trong game
    t_position.x += Screen.width / 100.0f / 2.0f;
    t_position.y -= Screen.height / 100.0f / 2.0f;
    Camera.main.transform.position = t_position; // OK

    // These are set to the 640×960 values on every screen size; only m_Scale adapts.
    m_ResolutionType = RESOLUTIONS_TYPE.R03_640_960;
    m_DataFolderName = "prefabs/640_960";
		
    //
    // area 03
    //
    float t_dv = 640.0f; // default vale 640 x 960
    float t_dv_max = 768.0f;
    // Width bands are 128 pixels wide and height bands 192, starting from the 640×960 base.
    float t_area_scaleX = t_dv_max - t_dv; // 128
    float t_stepX = 1.0f; // default scale
		
    float t_dh = 960.0f; // default vale 640 x 960
    float t_dh_max = 1152.0f;
    float t_area_scaleY = t_dh_max - t_dh; // OK 192
    float t_stepY = 1.0f; // default scale
		
    float t_area03_x1 = t_dv; // start value
    float t_area03_x2 = t_dv_max; // end value
    float t_area03_y1 = t_dh; // start value
    float t_area03_y2 = t_dh_max; // end values
		
    float t_screenX = Screen.width;
    // Walks bands 640–768, 769–896, 897–1024 and so on until the integer width falls inside one,
    // then scales by band end over 768. For example, width 1080 lands in 1025–1152, giving
    // 1152/768 = 1.5.
    if (t_screenX >= t_dv) {
      bool t_test = false;
      while (t_test == false) {
        if ((t_area03_x1 <= t_screenX) && (t_screenX <= t_area03_x2)) {
          t_test = true;
          t_stepX = t_area03_x2 / t_dv_max;
        } else {
          t_area03_x1 = t_area03_x2 + 1;
          t_area03_x2 = t_area03_x1 + t_area_scaleX - 1;
        }
      }
    }
		
    float t_screenY = Screen.height;
    // Uses the same band walk with a step of 192. For example, height 1920 lands in 1729–1920,
    // giving 1920/1152 ≈ 1.667.
    if (t_screenY >= t_dh) {
      bool t_test = false;
      while (t_test == false) {
        if ((t_area03_y1 <= t_screenY) && (t_screenY <= t_area03_y2)) {
          t_test = true;
          t_stepY = t_area03_y2 / t_dh_max;
        } else {
          t_area03_y1 = t_area03_y2 + 1;
          t_area03_y2 = t_area03_y1 + t_area_scaleY - 1;
        }
      }
    }
		
    //
    // xu ly truong hop CAN THIET de smallest device on the world
    if ((t_screenX < t_dv) || (t_screenY < t_dh)) {
      // Shrinks the scale by 0.01 per pass until the screen fits the scaled bands on both axes, or
      // until the scaled base width alone fits. For 360×640, 0.57 gives x1 = 364.8 > 360, and 0.56
      // fits both axes, so the scale becomes about 0.56. The band steps found above are ignored
      // here.
      bool t_test = false;
      m_Scale = 1.0f;
      while (t_test == false) {
        m_Scale -= 0.01f;
        t_area03_x1 = t_dv * m_Scale;
        t_area03_x2 = t_dv_max * m_Scale;
        t_area03_y1 = t_dh * m_Scale;
        t_area03_y2 = t_dh_max * m_Scale;
				
        if (
					(t_area03_x1 <= t_screenX) && (t_screenX <= t_area03_x2) && 
					(t_area03_y1 <= t_screenY) && (t_screenY <= t_area03_y2)
					) {
          t_test = true;
        } else if (t_area03_x1 <= t_screenX) {
          m_Scale = t_area03_x1 / t_dv;
          t_test = true;
        }
      }
      Debug.Log (
				"Screen.width = " + Screen.width + 
				" Screen.height = " + Screen.height + 
				" m_Scale = " + m_Scale);
    } else {
      // Takes the larger step. For 1080×1920, X gives 1.5 and Y gives 1.667, so the scale is
      // 1.667.
      if (t_stepX > t_stepY) {
        m_Scale = t_stepX;
      } else {
        m_Scale = t_stepY;
      }
      Debug.Log (
				"Screen.width = " + Screen.width + 
				" Screen.height = " + Screen.height + 
				" m_Scale = " + m_Scale + 
				" t_scaleX = " + t_stepX + 
				" t_scaleY = " + t_stepY);
    }

    // The casts truncate, so 73 × 1.5 = 109.5 becomes 109; the dialog drop speed is a float but is
    // cut to a whole number too.
    m_OriginalGemWidth = (int)(m_OriginalGemWidth * m_Scale);
    m_OriginalGemHeight = (int)(m_OriginalGemHeight * m_Scale);
    m_OriginalDialogDropSpeed = (int)(m_OriginalDialogDropSpeed * m_Scale);
    m_OriginalGemDropSpeed = (int)(m_OriginalGemDropSpeed * m_Scale);
    m_OriginalBoardX = (int)(m_OriginalBoardX * m_Scale);
    m_OriginalBoardY = (int)(m_OriginalBoardY * m_Scale);
		
    //
    //	scale particle
    // check scale to find out the fittest scale
    float[] t_scale_array = new float[]
        {0.5f, 0.75f, 1.0f, 1.5f, 
          1.167f, 1.333f, 1.667f, 1.833f, 2.0f, 2.167f, 2.333f};
    string[] t_scale_string = new string[]
        {
          "prefabs/particle_0.5",
          "prefabs/particle_0.75",
          "prefabs/particle_1.00",
          "prefabs/particle_1.5",
          "prefabs/particle_1.167",
          "prefabs/particle_1.333",
          "prefabs/particle_1.667",
          "prefabs/particle_1.833",
          "prefabs/particle_2.00",
          "prefabs/particle_2.167",
          "prefabs/particle_2.333"
        };
		
    // Selects the entry with the smallest distance to m_Scale, and on a tie the earlier entry wins
    // because the test is strict. A scale of 1.667 selects "prefabs/particle_1.667".
    float t_range = 100.0f;
		
    for (int i = 0; i < t_scale_array.Length; ++i) {
      float t_value2 = Mathf.Abs (t_scale_array [i] - m_Scale);
      if (t_value2 < t_range) {
        t_range = t_value2;
        m_ParticleFolderName = t_scale_string [i];
      }
    }
		
    Debug.Log ("m_ParticleFolderName = " + m_ParticleFolderName);
  }
	
  /// <summary>
  /// Negates y because pixel y grows downward, so (150, 200) at 100 pixels per unit becomes (1.5,
  /// -2.0).
  /// </summary>
  public static Vector2 f_ConvertPixelToUnit (Vector2i position) {
    return new Vector2 {
	x = (float)position.x / (float)Instance.m_PixelPerUnit,
	y = -(float)position.y / Instance.m_PixelPerUnit
      };
  }
	
  /// <summary>
  /// Negates y and truncates toward zero, so (1.555, -2.0) becomes (155, 200).
  /// </summary>
  public static Vector2i f_ConvertUnitToPixel (Vector2 unit) {
    return new Vector2i {
	x = (int)(unit.x * Instance.m_PixelPerUnit),
	y = -(int)(unit.y * Instance.m_PixelPerUnit)
      };
  }
	
  /// <summary>
  /// Overwrites the scaled board origin directly, without applying m_Scale; m_BoardX, m_BoardY and
  /// boardRect return these values afterward.
  /// </summary>
  public void f_SetBoard (Vector2i position) {
    m_OriginalBoardX = position.x;
    m_OriginalBoardY = position.y;
  }
}
