/*
 * Holds the state behind the player's in-game skill buttons. This includes a lazily created
 * singleton, per-button data and state arrays, countdown records for cooldowns and timed effects,
 * and the per-frame move records that drive the black-hole animation. f_Update is the per-frame
 * entry point. It first polls for a pending two-click skill. While the black hole is playing, it
 * also advances the gem movement, and once every move has finished it runs the black-hole
 * completion callback and returns to NO_SKILL. Buttons 0–2 hold the selected skills and index 3 is
 * the helper button.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class cUserSkillController
{
	//Use Singleton
	private static cUserSkillController instance = null;
	/// <summary>
	/// Created on first read; every later read returns the same instance.
	/// </summary>
	public static cUserSkillController Instance
	{
		get{
			if(instance == null)
				instance = new cUserSkillController();
			return instance;
		}
	}
	
//================================================================================================================
	
	private struct USER_SKILL_BUTTON_DATA
	{
		public GameObject m_GameObject;
		public cButtonController m_ButtonClickedController;
	}

	
	/// <summary>
	/// Cooldown record for one button, measured in player moves; the constructor writes the
	/// starting count to the button's label straight away.
	/// </summary>
	private struct COUNT_DOWN_INFO
	{
		public int m_SkillID;
		public int m_ButtonID;
		public int m_Counting;
		public cTextController m_TextController;
		
		public COUNT_DOWN_INFO(int skillID, int buttonID, int count, cTextController textController)
		{
			this. m_SkillID = skillID;
			this.m_ButtonID = buttonID;
			this. m_Counting = count;
			this.m_TextController = textController;
			m_TextController.f_SetText(m_Counting.ToString());
		}
		
		/// <summary>
		/// Returns false once the count reaches zero or below, and leaves the label as it was in
		/// that case. Example: a count of 2 shows "1" on the first call and returns false on the
		/// second. Because this is a struct, callers must write the modified copy back into the
		/// list.
		/// </summary>
		public bool f_Counting()
		{
			m_Counting--;
			if(m_Counting <= 0)
				return false;
			
			m_TextController.f_SetText(m_Counting.ToString());
			
			return true;
		}
		
	}
	
	private enum BUTTON_SKILL_STATE
	{
		NO_BUTTON,
		IDLE,
		LOCKING,
	}
	
	private enum BUTTON_LOCKING_TYPE
	{
		HELPER,
		OUT_OF_MANA,
		COUNTING_DOWN,
		PLAYING_SKILL,
	}
	
	private enum SKILL_AFFECT_COUNT_DOWN_TYPE
	{
		X2,
		FREEZE_MOVES,
	}
	
	
	/// <summary>
	/// Timed effect (double score or frozen moves) that lasts a number of player moves;
	/// m_RemainMoves starts equal to m_TotalMoves and the callback is used to report when the
	/// effect ends.
	/// </summary>
	private struct SKILL_AFFECT_COUNT_DOWN_INFO
	{
		public SKILL_AFFECT_COUNT_DOWN_TYPE m_Type;
		public int m_TotalMoves;
		public int m_RemainMoves;
		
		public CallBackFunc_DoneWithCommand m_CallbackFunc;
		
		public SKILL_AFFECT_COUNT_DOWN_INFO(SKILL_AFFECT_COUNT_DOWN_TYPE type, int totalMoves, CallBackFunc_DoneWithCommand callback)
		{
			this.m_Type = type;
			this.m_TotalMoves = totalMoves;
			this.m_RemainMoves = m_TotalMoves;
			this.m_CallbackFunc = callback;

		}
		
		/// <summary>
		/// With a total of 3, successive calls return true, true, then false.
		/// </summary>
		public bool f_Counting()
		{
			m_RemainMoves--;
			if(m_RemainMoves <= 0)
				return false;
						
			return true;
		}

	}
	
	
	private enum PLAYING_SKILL_STATE
	{
		NO_SKILL,
		BLACK_HOLE,
		RICK_WORLD,
	}

	
//================================================================================================================	

	private cGem[,] m_GemMatrix;
	private cMap m_Map;
	
	private Vector2i m_BoardSize;
	
	/// <summary>
	/// Indices 0–2 are the selected-skill buttons and index 3 is the helper; this array and the two
	/// state arrays below are indexed in parallel.
	/// </summary>
	USER_SKILL_BUTTON_DATA[] m_UserSkillButtonDataArray = new USER_SKILL_BUTTON_DATA[4];
	private List<COUNT_DOWN_INFO> m_CountingDownSkillList = new List<COUNT_DOWN_INFO>();
	private List<SKILL_AFFECT_COUNT_DOWN_INFO> m_SkillAffectCountingDownList = new List<SKILL_AFFECT_COUNT_DOWN_INFO>();
	
	/// <summary>
	/// A LOCKING button keeps the reason it is locked in m_ButtonLockingTypeArray at the same
	/// index; that reason decides which later event may reopen it.
	/// </summary>
	private BUTTON_SKILL_STATE[] m_ButtonStateArray = new BUTTON_SKILL_STATE[4];
	private BUTTON_LOCKING_TYPE[] m_ButtonLockingTypeArray = new BUTTON_LOCKING_TYPE[4];
	
	private int m_HelperButtonID = 3;

	/// <summary>
	/// Board cells picked by the most recent targeting skill; the matching completion callback
	/// reads them later.
	/// </summary>
	private List<Vector2i> m_GemLocationList = new List<Vector2i>();
	/// <summary>
	/// -1 means no two-click skill is waiting for a board click.
	/// </summary>
	private int m_SelectedSkillID = -1;
	private int m_SelectedButtonID = -1;

	CallBackFunc_DoneWithCommand m_CallbackFunc;
	
	cPositionController m_PositionController;

	private PLAYING_SKILL_STATE m_PlayingSkillState = PLAYING_SKILL_STATE.NO_SKILL;
	GameObject m_GameObject_Monster;
	GameObject m_GameObject_BoardEffect;
	
	GameObject m_GameObject_BlackHoleEffect;
	/// <summary>
	/// True while a skill is playing (set from f_SetActiveButtons); buttons that become usable in
	/// that time are locked with PLAYING_SKILL instead of being opened.
	/// </summary>
	bool m_IsPlayingGame = false;
	
	Vector3 m_SkillPassivePosition;
	
	/// <summary>
	/// Black-hole pull speed in pixels per second before scaling.
	/// </summary>
	int m_BlackHole_GemMoveSpeed = 100;
	
	GameObject m_BlackHole;
	Vector2i m_SelectedLocation;
	
//================================================================================================================	
	bool m_HasHelper;
	FRIEND_INFO m_HelperInfo;
	List<MAP_ITEM_TYPE_AND_SPRITEX> m_PieceTypeAndSpriteXList;
	int[] m_SelectedSkillArray;
	Vector2i m_MonsterPosition;

//================================================================================================================	
	struct MOVE_OBJECT_STRUCT
	{
		public bool m_IsGemType;
		public bool m_IsDone;
		
		public Vector2i m_StartPosition;
		public Vector2i m_TartgetPosition;
		public Vector2i m_Location;
		
		public float m_DeltaX;
		public float m_DeltaY;
		public float m_MoveStartTime;
		public float m_TotalTimeToMove;
		
		public cUnit m_SpriteX;
		
		/// <summary>
		/// Stamps the current time as the start, so every move created in the same frame starts
		/// together.
		/// </summary>
		public void f_Initiation()
		{
			m_IsGemType = true;
			
			m_StartPosition = new Vector2i(0,0);
			m_TartgetPosition = new Vector2i(0,0);
			m_Location = new Vector2i(0,0);
			
			m_DeltaX = 0;
			m_DeltaY = 0;
			m_MoveStartTime = Time.time;
			m_TotalTimeToMove = 0;
			m_IsDone = false;
			
			m_SpriteX = null;
		}
	}
	List<MOVE_OBJECT_STRUCT> m_MoveObjectList = new List<MOVE_OBJECT_STRUCT>();

public cUserSkillController ()
		{
		}
	public void f_Update() 
	{
		f_UseSelectedSkill();
		
		if(m_PlayingSkillState == PLAYING_SKILL_STATE.BLACK_HOLE)
		{
			// f_UpdateBlackHole returns false only once every pulled object has arrived.
			if(f_UpdateBlackHole() == false)
			{
				f_CallBackFunc_Skill_8();
				m_PlayingSkillState = PLAYING_SKILL_STATE.NO_SKILL;
			}
		}
	}
	
}
