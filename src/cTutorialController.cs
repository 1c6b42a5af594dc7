/*
 * Runs the game's step-by-step tutorial as one shared scene component reached through Instance.
 * Callers ask f_CheckAndShowTutorial for a step, and it is shown only when it is not done and its
 * predecessor is either on screen or was the last one closed. Showing a step first turns off the
 * current one, which marks it done and records it as the last step. It then instantiates the new
 * step's prefab and a tutorial camera, and places the prefab with pixel offsets from the screen or
 * the board. While a step shows, f_CanClick and the f_CanProcessFor methods let input code reject
 * every click except the one the step asks for; m_DoneArray holds progress, which
 * f_GetTutorialNumber reads and f_SetTutorialNumber restores.
 */
using UnityEngine;

/// <summary>
/// All tutorial state lives in this one component. m_DoneArray is built in Start, so any method
/// that indexes it (most of the public ones) needs Unity to have run Start first.
/// </summary>
public class cTutorialController : MonoBehaviour 
{	
	/// <summary>
	/// f_ShowTutorial calls LogScreen on this for every step, so it has to be assigned before any
	/// step is shown.
	/// </summary>
	public GoogleAnalyticsV3 googleAnalytics;

	/// <summary>
	/// Prefab instance of the showing step. f_ShowTutorial creates it and f_TurnOffTutorial
	/// destroys it, and every show closes the previous step first, so these methods keep at most
	/// one alive at a time.
	/// </summary>
	private GameObject m_CurrentTutorial_GameObject;
	/// <summary>
	/// Camera that renders the step prefabs. It is built in f_ShowTutorial and destroyed with each
	/// step in f_TurnOffTutorial.
	/// </summary>
	private GameObject m_TutorialCamera_GameObject;
	/// <summary>
	/// Step now on screen, NONE when nothing shows. The click and button filters read it, and so do
	/// the gates of steps that follow on the same screen while their predecessor is still up.
	/// </summary>
	private TUTORIAL_TYPE m_ShowingTutorialType = TUTORIAL_TYPE.NONE;
	/// <summary>
	/// Step most recently closed by f_TurnOffTutorial, or derived by f_SetTutorialNumber from a
	/// restored number. Steps that begin a new screen or level test this instead of the showing
	/// type, because by then the earlier step has already been closed.
	/// </summary>
	private TUTORIAL_TYPE m_LastTutorialType = TUTORIAL_TYPE.NONE;
	/// <summary>
	/// One done flag per tutorial type, indexed by casting TUTORIAL_TYPE to int. The 23 slots run
	/// from the slot Start marks for NONE up to the T22_MIX_MAGIC_WITH_ANY slot that
	/// f_IsDoneTutorial reads.
	/// </summary>
	private bool[] m_DoneArray;
	/// <summary>
	/// Becomes true as soon as f_CheckAndShowTutorial is asked about an unfinished step. It becomes
	/// false again when T22 is turned off or f_SetTutorialDone clears it. While it is true,
	/// f_SetTutorialNumber returns at once, so a restore cannot overwrite a run in progress.
	/// </summary>
	private bool m_DoingTutorial;
	
	
	/////////////////////////////////////////////
	//----- Public, Function area
	/////////////////////////////////////////////
	
	private static cTutorialController instance = null;
    /// <summary>
    /// Lazily resolves the single controller, first from a component already in the loaded scene
    /// and then by creating one. A component created here gets its m_DoneArray only when Unity
    /// later calls its Start, and its googleAnalytics field stays unassigned.
    /// </summary>
    public static cTutorialController Instance
	{
    	get
		{
            if( instance == null )
			{
        		// FindObjectOfType returns an active loaded object of this type, so a controller
        		// placed in the scene is used before a new one is made.
        		instance = (cTutorialController) FindObjectOfType(typeof(cTutorialController));
            }
            if( instance == null )
			{
				// Reached only when the scene has no controller. The new GameObject is named after
				// the class and carries a fresh component.
				GameObject go = new GameObject("cTutorialController");
				instance = go.AddComponent<cTutorialController>();
			}
            return instance; 
        }
    }
	
	
	/// <summary>
	/// Builds the progress table with every step pending. The explicit loop writes false, which is
	/// the value a new bool array already holds.
	/// </summary>
	void Start()
	{
		m_DoneArray = new bool[23];
		for(int i = 0; i < m_DoneArray.Length; i++)
		{
			m_DoneArray[i] = false;
		}
		// With the NONE slot done, f_CheckAndShowTutorial(NONE) returns false at its first test
		// and never reaches its switch.
		m_DoneArray[(int)TUTORIAL_TYPE.NONE] = true;
	}
	
	public TUTORIAL_TYPE f_GetCurrentTutorial()
	{
		// Returns NONE whenever no step is on screen, including right after f_TurnOffTutorial or
		// f_SetTutorialNumber.
		return m_ShowingTutorialType;
	}

	//tells whether the tutorial is currently being displayed
	public bool f_IsCurrentTutorial( TUTORIAL_TYPE type )
	{
		if( m_ShowingTutorialType == type )
		{
			return true;
		}

		return false;
	}

	//gets the tutorial, that is, that was last displayed
	public TUTORIAL_TYPE f_GetLastTutorial()
	{
		// This can be a value cast from a number by f_SetTutorialNumber rather than one recorded
		// by f_TurnOffTutorial.
		return m_LastTutorialType;
	}

	//tells whether the tutorial is last one to have been displayed
	public bool f_IsLastTutorial( TUTORIAL_TYPE type )
	{
		if( m_LastTutorialType == type )
		{
			return true;
		}

		return false;
	}

	//tells whether a tutorial is currently being displayed
	public bool f_IsHasTutorial()
	{
		if (m_ShowingTutorialType == TUTORIAL_TYPE.NONE) 
		{
			return false;
		}
		
		return true;
	}

	//tells whether the tutorials are done completely, that is, whether the last one was finished
	public bool f_IsDoneTutorial()
	{
		// Only the T22 flag is read. f_TurnOffTutorial sets it when the final step closes, and
		// f_SetTutorialNumber sets it for any number of 23 or more. Earlier flags do not affect
		// the answer.
		return m_DoneArray[(int)TUTORIAL_TYPE.T22_MIX_MAGIC_WITH_ANY];
	}
	
	/// <summary>
	/// Marks the tutorial finished through f_SetTutorialNumber(100). Any number of 23 or more
	/// rounds to 23, which flags every slot and sets the last type to the enum value 22.
	/// </summary>
	public void f_SetTutorialDone(bool isInterrupt = false)
	{
		// With isInterrupt set, nothing changes unless the run is partway through, meaning T01 is
		// done and T22 is not. Before T01, or after T22, the call has no effect.
		if( isInterrupt )
		{
			//옵션버튼으로 튜토리얼 도중에 나갔을 때, 다시 플레이 하면 튜토리얼 부터 하도록
			if(m_DoneArray[(int)TUTORIAL_TYPE.T01_CLICK_CHIP_1_BUTTON] && !m_DoneArray[(int)TUTORIAL_TYPE.T22_MIX_MAGIC_WITH_ANY])
			{
				// The flag is cleared first because f_SetTutorialNumber does nothing while
				// m_DoingTutorial is true, and the 100 passed next would otherwise be ignored.
				m_DoingTutorial = false;
				f_SetTutorialNumber(100);
			}
		}
		else
		{
			// Without isInterrupt, the flag is cleared only for an unfinished run and the number
			// is set in both cases. When T22 is already done, the flag is left as it is.
			if(!m_DoneArray[(int)TUTORIAL_TYPE.T22_MIX_MAGIC_WITH_ANY] )
			{
				m_DoingTutorial = false;
			}
			f_SetTutorialNumber(100);
		}
	}

	//checks and shows the tutorial for a given type (e.g. shows the step1 tutorial for T01_CLICK_CHIP_1_BUTTON type)
	public bool f_CheckAndShowTutorial(TUTORIAL_TYPE type)
	{

		// A step already marked done is never shown again. Asking about any unfinished step sets
		// m_DoingTutorial even when the gate below then refuses it, and that blocks
		// f_SetTutorialNumber from this point on.
		if (m_DoneArray[(int)type] == false) 
		{
			m_DoingTutorial = true;

			bool isPermitted = false;
			int level = 0;
			
			// Each case admits its step only after its predecessor. Steps that follow on the same
			// screen test m_ShowingTutorialType, because f_ShowTutorial turns the current step off
			// while it shows the next. Steps that start a new screen or level test
			// m_LastTutorialType, the step closed earlier. Types with no case stay refused.
			switch(type)
			{
			case TUTORIAL_TYPE.T01_CLICK_CHIP_1_BUTTON:
				// The first step is admitted only while nothing has been closed yet, so a fresh
				// state or a restore of number 1 or below.
				if(m_LastTutorialType == TUTORIAL_TYPE.NONE)
				{
					isPermitted = true;
				}
				break;
			case TUTORIAL_TYPE.T02_CLICK_HELPER_BUTTON:
				if(m_ShowingTutorialType == TUTORIAL_TYPE.T01_CLICK_CHIP_1_BUTTON)
				{
					isPermitted = true;
				}
				break;
			case TUTORIAL_TYPE.T03_SELECT_HELPER:
				if(m_ShowingTutorialType == TUTORIAL_TYPE.T02_CLICK_HELPER_BUTTON)
				{
					isPermitted = true;
				}
				break;
			case TUTORIAL_TYPE.T04_BACK_START_GAME_DIALOG:
				if(m_ShowingTutorialType == TUTORIAL_TYPE.T03_SELECT_HELPER)
				{
					isPermitted = true;
				}
				break;
			case TUTORIAL_TYPE.T05_CLICK_PLAY_BUTTON:
				// T05 shows only while T04 is still on screen. T04 itself is started from T03 in
				// the same dialog flow.
				if(m_ShowingTutorialType == TUTORIAL_TYPE.T04_BACK_START_GAME_DIALOG)
				{
					isPermitted = true;
				}
				break;
			case TUTORIAL_TYPE.T06_MATCH3_TIME_1:
				// Steps T06 to T10 also need playing level 0, which is read from the gameplay data
				// on every call. For example, once T05 has closed and level 0 is playing, T06 is
				// admitted. The same request on level 1 is refused and only sets m_DoingTutorial.
				level = cDataManager.Instance.m_GameplayDataManager.f_GetPlayingLevel();
				if(level == 0 && m_LastTutorialType == TUTORIAL_TYPE.T05_CLICK_PLAY_BUTTON)
				{
					isPermitted = true;
				}
				break;
			case TUTORIAL_TYPE.T07_MATCH3_TIME_2:
				level = cDataManager.Instance.m_GameplayDataManager.f_GetPlayingLevel();
				// T07 follows a closed T06. f_CheckAndShowNextTutorial can also show it directly,
				// without this gate.
				if(level == 0 && m_LastTutorialType == TUTORIAL_TYPE.T06_MATCH3_TIME_1)
				{
					isPermitted = true;
				}
				break;
			case TUTORIAL_TYPE.T08_CLICK_SKILL_BUTTON_AND_PLAY_SKILL_BLACK_HOLE:
				level = cDataManager.Instance.m_GameplayDataManager.f_GetPlayingLevel();
				if(level == 0 && m_LastTutorialType == TUTORIAL_TYPE.T07_MATCH3_TIME_2)
				{
					isPermitted = true;
				}
				break;
			case TUTORIAL_TYPE.T09_FINISH_TARGET_GUIDE:
				level = cDataManager.Instance.m_GameplayDataManager.f_GetPlayingLevel();
				if(level == 0 && m_LastTutorialType == TUTORIAL_TYPE.T08_CLICK_SKILL_BUTTON_AND_PLAY_SKILL_BLACK_HOLE)
				{
					isPermitted = true;
				}
				break;
			case TUTORIAL_TYPE.T10_STAR_GUIDE:
				level = cDataManager.Instance.m_GameplayDataManager.f_GetPlayingLevel();
				// T10 is admitted while T09 is still showing. f_CloseAnyClick asks for it when
				// T09's screen is clicked.
				if(level == 0 && m_ShowingTutorialType == TUTORIAL_TYPE.T09_FINISH_TARGET_GUIDE)
				{
					isPermitted = true;
				}
				break;

			case TUTORIAL_TYPE.T11_CLICK_SKILL_BOOK_BUTTON:
				// T11 needs T10 closed. f_CloseAnyClick does that by turning T10 off, which leaves
				// T10 as the last type for the world-map screen that asks next.
				if(m_LastTutorialType == TUTORIAL_TYPE.T10_STAR_GUIDE)
				{
					isPermitted = true;
				}
				break;
			case TUTORIAL_TYPE.T12_SELECT_SKILL_1:
				if(m_ShowingTutorialType == TUTORIAL_TYPE.T11_CLICK_SKILL_BOOK_BUTTON)
				{
					isPermitted = true;
				}
				break;
			case TUTORIAL_TYPE.T13_EQUIP_SKILL:
				if(m_ShowingTutorialType == TUTORIAL_TYPE.T12_SELECT_SKILL_1)
				{
					isPermitted = true;
				}
				break;
			case TUTORIAL_TYPE.T14_BACK_WORLD_MAP_TIME:
				if(m_ShowingTutorialType == TUTORIAL_TYPE.T13_EQUIP_SKILL)
				{
					isPermitted = true;
				}
				break;
			case TUTORIAL_TYPE.T15_CLICK_CHIP_2_BUTTON:
				// T15 follows T14 while T14 still shows. Like T11 and T14, its gate does not read
				// the playing level.
				if(m_ShowingTutorialType == TUTORIAL_TYPE.T14_BACK_WORLD_MAP_TIME)
				{
					isPermitted = true;
				}
				break;
			case TUTORIAL_TYPE.T16_CLICK_BUY_MANA_BOOSTER:
				if(m_ShowingTutorialType == TUTORIAL_TYPE.T15_CLICK_CHIP_2_BUTTON)
				{
					isPermitted = true;
				}
				break;
			case TUTORIAL_TYPE.T17_CLICK_PLAY_BUTTON:
				if(m_ShowingTutorialType == TUTORIAL_TYPE.T16_CLICK_BUY_MANA_BOOSTER)
				{
					isPermitted = true;
				}
				break;

			case TUTORIAL_TYPE.T18_MONSTER_TURN_GUIDE:
				// Steps T18 to T20 belong to playing level 1. T18 needs the closed T17, and T19
				// and T20 chain from the showing step through f_CloseAnyClick.
				level = cDataManager.Instance.m_GameplayDataManager.f_GetPlayingLevel();
				if(level == 1 && m_LastTutorialType == TUTORIAL_TYPE.T17_CLICK_PLAY_BUTTON)
				{
					isPermitted = true;
				}
				break;
			case TUTORIAL_TYPE.T19_MAKE_SPECIAL_GEMS:
				level = cDataManager.Instance.m_GameplayDataManager.f_GetPlayingLevel();
				if(level == 1 && m_ShowingTutorialType == TUTORIAL_TYPE.T18_MONSTER_TURN_GUIDE)
				{
					isPermitted = true;
				}
				break;
			case TUTORIAL_TYPE.T20_PLAY_STUN_SKILL:
				level = cDataManager.Instance.m_GameplayDataManager.f_GetPlayingLevel();
				if(level == 1 && m_ShowingTutorialType == TUTORIAL_TYPE.T19_MAKE_SPECIAL_GEMS)
				{
					isPermitted = true;
				}
				break;

			case TUTORIAL_TYPE.T21_CREATE_GIANT_COMBO:
				// T21 and T22 belong to playing level 2. T21 needs the closed T20, and T22 needs
				// T21 to be on screen.
				level = cDataManager.Instance.m_GameplayDataManager.f_GetPlayingLevel();
				if(level == 2 && m_LastTutorialType == TUTORIAL_TYPE.T20_PLAY_STUN_SKILL)
				{
					isPermitted = true;
				}
				break;
			case TUTORIAL_TYPE.T22_MIX_MAGIC_WITH_ANY:
				level = cDataManager.Instance.m_GameplayDataManager.f_GetPlayingLevel();
				if(level == 2 && m_ShowingTutorialType == TUTORIAL_TYPE.T21_CREATE_GIANT_COMBO)
				{
					isPermitted = true;
				}
				break;
			}
			
			
			// f_ShowTutorial closes the predecessor first, so it is flagged done and becomes
			// m_LastTutorialType in the same call. Example: T02 asked while T01 shows. T01 is
			// flagged done and recorded as last, T02 becomes the showing step, and the method
			// returns true.
			if(isPermitted == true)
			{
				f_ShowTutorial(type);
				return true;
			}
			
			// A refused step leaves the showing and last types untouched. Only m_DoingTutorial has
			// changed.
			return false;				
		}
		else 
		{
			return false;
		}
	}
	
	//shows the tutorial that follows the last tutorial type (e.g. shows T07_MATCH3_TIME_2 if the last type was T06_MATCH3_TIME_1)
	public bool f_CheckAndShowNextTutorial()
	{
		// Skips the done-flag and level checks that f_CheckAndShowTutorial applies and looks only
		// at the last closed step. A last type of T06 leads to T07 and T21 leads to T22. Any other
		// last type returns false and shows nothing.
		switch(m_LastTutorialType)
		{
			case TUTORIAL_TYPE.T06_MATCH3_TIME_1:
				f_ShowTutorial(TUTORIAL_TYPE.T07_MATCH3_TIME_2);
			return true;

			case TUTORIAL_TYPE.T21_CREATE_GIANT_COMBO:
				f_ShowTutorial(TUTORIAL_TYPE.T22_MIX_MAGIC_WITH_ANY);
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Closes the showing step, if there is one. It returns false in every case, so the result does
	/// not tell callers whether anything was closed.
	/// </summary>
	public bool f_TurnOffTutorial()
	{
		// With nothing showing, the method changes nothing. The camera survives here even if one
		// is still alive.
		if (m_ShowingTutorialType != TUTORIAL_TYPE.NONE) 
		{
			// The done flag and the last type are both taken from the showing type, so they are
			// written before that field is reset below.
			m_DoneArray[(int)m_ShowingTutorialType] = true;
			m_LastTutorialType = m_ShowingTutorialType;

			// Unity's Destroy removes the object at the end of the frame. Clearing the reference
			// immediately stops later calls in the same frame from reaching the old prefab.
			Destroy(m_CurrentTutorial_GameObject);
			m_CurrentTutorial_GameObject = null;
			
			if (m_TutorialCamera_GameObject != null) 
			{
				// The camera goes with each step, so the next f_ShowTutorial builds a fresh one.
				Destroy(m_TutorialCamera_GameObject);					
				m_TutorialCamera_GameObject = null;
			}
			
			// Closing the final step ends the run, which lets f_SetTutorialNumber and
			// f_SetTutorialDone change progress again.
			if(m_ShowingTutorialType == TUTORIAL_TYPE.T22_MIX_MAGIC_WITH_ANY)
			{
				m_DoingTutorial = false;
			}
			
			// The type is saved because f_SetActiveButtons needs it after the field is reset. For
			// T06 and T07 this re-enables the gameplay buttons that showing them disabled.
			TUTORIAL_TYPE oldType = m_ShowingTutorialType;
			m_ShowingTutorialType = TUTORIAL_TYPE.NONE;
			
			f_SetActiveButtons(oldType, true);
		}
		

		return false;
	}
	
	//used to move on from (or close) certain tutorials when their screens are clicked anywhere;
	//the class makes the decision by itself based on the showing tutorial type
	public bool f_CloseAnyClick()
	{		
		// Returns true whenever the showing step is one of those listed, even if
		// f_CheckAndShowTutorial then refuses the follow-up because its level or done flag does
		// not match. T09, T13, T18 and T19 hand on to the next step. T10 and T22 just close. Any
		// other state returns false and leaves the click to the caller.
		if(m_ShowingTutorialType == TUTORIAL_TYPE.T09_FINISH_TARGET_GUIDE)
		{
			f_CheckAndShowTutorial(TUTORIAL_TYPE.T10_STAR_GUIDE);
			return true;
		}
		else if(m_ShowingTutorialType == TUTORIAL_TYPE.T13_EQUIP_SKILL)
		{
			f_CheckAndShowTutorial(TUTORIAL_TYPE.T14_BACK_WORLD_MAP_TIME);
			return true;
		}
		else if(m_ShowingTutorialType == TUTORIAL_TYPE.T18_MONSTER_TURN_GUIDE)
		{
			f_CheckAndShowTutorial(TUTORIAL_TYPE.T19_MAKE_SPECIAL_GEMS);
			return true;
		}
		else if(m_ShowingTutorialType == TUTORIAL_TYPE.T19_MAKE_SPECIAL_GEMS)
		{
			f_CheckAndShowTutorial(TUTORIAL_TYPE.T20_PLAY_STUN_SKILL);
			return true;
		}
		else if(m_ShowingTutorialType == TUTORIAL_TYPE.T10_STAR_GUIDE ||
				m_ShowingTutorialType == TUTORIAL_TYPE.T22_MIX_MAGIC_WITH_ANY )
		{
			f_TurnOffTutorial();
			return true;
		}
		return false;
	}
	
	//checks and returns whether the given tutorial is needed for the playing level
	public bool f_CheckNeedTutorial(TUTORIAL_TYPE type)
	{
		// Answers only for the step that opens each level's part: T06 on level 0, T18 on level 1
		// and T21 on level 2. Any other pairing, including a later step of the same level, gives
		// false. Done flags are not consulted, so this stays true for a finished tutorial
		// replaying those levels.
		int level = cDataManager.Instance.m_GameplayDataManager.f_GetPlayingLevel();

		//only the first 3 levels have tutorials
		if (level > 2)
		{
			return false;
		}
		
		if(type == TUTORIAL_TYPE.T06_MATCH3_TIME_1 && level == 0)
		{
			return true;
		}
		if(type == TUTORIAL_TYPE.T18_MONSTER_TURN_GUIDE && level == 1)
		{
			return true;
		}
		if(type == TUTORIAL_TYPE.T21_CREATE_GIANT_COMBO && level == 2)
		{
			return true;
		}
		
		return false;		
	}
	
	//number of the first step that is not done yet
	public int f_GetTutorialNumber()
	{
		// Scans from index 1 onward, skipping slot 0, and returns the first pending index. When
		// every slot is done it returns 23, the array length. Example: after
		// f_SetTutorialNumber(16) marks slots 0 to 17, this returns 18.
		for(int i = 1; i < m_DoneArray.Length; i++)
		{
			if(m_DoneArray[i] == false)
			{
				return (int)i;
			}
		}
		
		return m_DoneArray.Length;
	}
	
	/// <summary>
	/// Restores progress from a step number. It rounds the number down to the checkpoint where a
	/// part of the tutorial starts, marks every slot below that checkpoint done, and clears the
	/// showing type. It does not destroy a prefab or camera that is already on screen.
	/// </summary>
	public void f_SetTutorialNumber(int number)
	{
		// The call is ignored while a run is in progress, so restored progress cannot replace the
		// live state.
		if(m_DoingTutorial)
		{
			return;
		}

		// A number below 1 passes through unchanged. The marking loop then runs zero times and the
		// last type becomes NONE.
		int completeNumber = number;
		
		// Whatever the number, no step is left showing after a restore. The later reassignments to
		// NONE repeat this, so the m_ShowingTutorialType == NONE check below always passes.
		m_ShowingTutorialType = TUTORIAL_TYPE.NONE;		
		// The ifs run in order and each match overwrites completeNumber, so the highest threshold
		// reached wins. 1 to 5 give 1, 6 to 10 give 6, 11 to 14 give 11, 15 to 20 give 18, 21 and
		// 22 give 21, and 23 or more give 23.
		if(number >= 1)
		{
			completeNumber = 1;
			m_ShowingTutorialType = TUTORIAL_TYPE.NONE;
		}
		if(number >= 6)
		{
			completeNumber = 6;
			m_ShowingTutorialType = TUTORIAL_TYPE.NONE;
		}
		if(number >= 11)
		{
			completeNumber = 11;
			m_ShowingTutorialType = TUTORIAL_TYPE.NONE;
		}
		if(number >= 15)
		{
			// Numbers from 15 up map to 18, not 15. That also marks slots 15, 16 and 17 done, so
			// the first pending number reported afterwards is 18.
			completeNumber = 18;
			m_ShowingTutorialType = TUTORIAL_TYPE.NONE;
		}
		if(number >= 21)
		{
			completeNumber = 21;
			m_ShowingTutorialType = TUTORIAL_TYPE.NONE;
		}
		if(number >= 23)
		{
			// For 23 or more this reassignment leaves the flag false, which it must already be for
			// the method to get past its first test.
			m_DoingTutorial = false;
			
			completeNumber = 23;
			m_ShowingTutorialType = TUTORIAL_TYPE.NONE;
		}
		// A checkpoint of 1 or less gives NONE. Otherwise the last type is the enum value one
		// below the checkpoint. Example: number 7 rounds to 6, so the last type becomes
		// (TUTORIAL_TYPE)5 and slots 0 to 5 are flagged.
		if(m_ShowingTutorialType == TUTORIAL_TYPE.NONE)
		{
			if(completeNumber - 1 <= 0)
			{
				m_LastTutorialType = TUTORIAL_TYPE.NONE;		
			}
			else
			{
				m_LastTutorialType = (TUTORIAL_TYPE)(completeNumber - 1);
			}
		}
		
		// Marks slots 0 through completeNumber-1. completeNumber never exceeds 23, the array
		// length, so even f_SetTutorialNumber(100) stays in range. Flags that are already set stay
		// set, because the loop never clears any.
		for(int i = 0; i < completeNumber; i++)
		{
			m_DoneArray[i] = true;
		}
	}
	
	//sets the gems for the tutorials of the table with the given level
	public GEM_TYPE[,] f_GetGemTypeArray( int level )
	{
		// Returns a newly allocated board sized from cGlobalSettings and indexed [x, y], the same
		// way f_CanClick reads locations. Only the level numbers listed below are filled. Any
		// other level, and any cell a case skips, keeps default(GEM_TYPE). Cases write indices up
		// to 7, so a board smaller than 8 by 8 throws IndexOutOfRangeException for them.
		GEM_TYPE[,] gemTypeArray = new GEM_TYPE[cGlobalSettings.Instance._BoardSize.width, cGlobalSettings.Instance._BoardSize.height];
		switch(level)
		{
			case 0:
			#region case 0
				// Level 0 fills only columns 1 to 6 of rows 1 to 6. Rows and columns 0 and 7 keep
				// the default value.
				gemTypeArray[1, 1] = GEM_TYPE.YELLOW		;
				gemTypeArray[2, 1] = GEM_TYPE.RED			;
				gemTypeArray[3, 1] = GEM_TYPE.PURPLE		;
				gemTypeArray[4, 1] = GEM_TYPE.GREEN		;
				gemTypeArray[5, 1] = GEM_TYPE.RED			;
				gemTypeArray[6, 1] = GEM_TYPE.YELLOW		;
				 
				gemTypeArray[1, 2] = GEM_TYPE.YELLOW		;
				gemTypeArray[2, 2] = GEM_TYPE.ORANGE		;
				gemTypeArray[3, 2] = GEM_TYPE.YELLOW		;
				gemTypeArray[4, 2] = GEM_TYPE.PURPLE		;
				gemTypeArray[5, 2] = GEM_TYPE.ORANGE		;
				gemTypeArray[6, 2] = GEM_TYPE.GREEN		;
				 
				gemTypeArray[1, 3] = GEM_TYPE.GREEN		;
				gemTypeArray[2, 3] = GEM_TYPE.RED			;
				gemTypeArray[3, 3] = GEM_TYPE.ORANGE		;
				gemTypeArray[4, 3] = GEM_TYPE.RED		;
				gemTypeArray[5, 3] = GEM_TYPE.YELLOW		;
				gemTypeArray[6, 3] = GEM_TYPE.PURPLE		;
				 
				gemTypeArray[1, 4] = GEM_TYPE.YELLOW		;
				gemTypeArray[2, 4] = GEM_TYPE.GREEN		;
				gemTypeArray[3, 4] = GEM_TYPE.GREEN		;
				gemTypeArray[4, 4] = GEM_TYPE.PURPLE		;
				gemTypeArray[5, 4] = GEM_TYPE.RED			;
				gemTypeArray[6, 4] = GEM_TYPE.YELLOW		;
				 
				gemTypeArray[1, 5] = GEM_TYPE.ORANGE		;
				gemTypeArray[2, 5] = GEM_TYPE.PURPLE		;
				gemTypeArray[3, 5] = GEM_TYPE.YELLOW		;
				gemTypeArray[4, 5] = GEM_TYPE.ORANGE		;
				gemTypeArray[5, 5] = GEM_TYPE.GREEN		;
				gemTypeArray[6, 5] = GEM_TYPE.ORANGE		;
				 
				gemTypeArray[1, 6] = GEM_TYPE.PURPLE		;
				gemTypeArray[2, 6] = GEM_TYPE.RED			;
				gemTypeArray[3, 6] = GEM_TYPE.YELLOW		;
				gemTypeArray[4, 6] = GEM_TYPE.GREEN		;
				gemTypeArray[5, 6] = GEM_TYPE.PURPLE		;
				gemTypeArray[6, 6] = GEM_TYPE.YELLOW		;
			break;
			#endregion
			
			case 1:
			#region case 1 
				// Level 1 fills columns 1 to 6 of every row from 0 to 7. Columns 0 and 7 keep the
				// default value.
				gemTypeArray[1, 0] = GEM_TYPE.YELLOW;
				gemTypeArray[2, 0] = GEM_TYPE.GREEN;
				gemTypeArray[3, 0] = GEM_TYPE.YELLOW;
				gemTypeArray[4, 0] = GEM_TYPE.YELLOW;
				gemTypeArray[5, 0] = GEM_TYPE.ORANGE;
				gemTypeArray[6, 0] = GEM_TYPE.PURPLE;
				
				gemTypeArray[1, 1] = GEM_TYPE.YELLOW;
				gemTypeArray[2, 1] = GEM_TYPE.YELLOW;
				gemTypeArray[3, 1] = GEM_TYPE.YELLOW;
				gemTypeArray[4, 1] = GEM_TYPE.YELLOW;
				gemTypeArray[5, 1] = GEM_TYPE.GREEN;
				gemTypeArray[6, 1] = GEM_TYPE.GREEN;	
						
				gemTypeArray[1, 2] = GEM_TYPE.ORANGE;
				gemTypeArray[2, 2] = GEM_TYPE.GREEN;
				gemTypeArray[3, 2] = GEM_TYPE.ORANGE;
				gemTypeArray[4, 2] = GEM_TYPE.RED;
				gemTypeArray[5, 2] = GEM_TYPE.YELLOW;
				gemTypeArray[6, 2] = GEM_TYPE.ORANGE;
				
				gemTypeArray[1, 3] = GEM_TYPE.PURPLE;
				gemTypeArray[2, 3] = GEM_TYPE.RED;
				gemTypeArray[3, 3] = GEM_TYPE.GREEN;
				gemTypeArray[4, 3] = GEM_TYPE.PURPLE;
				gemTypeArray[5, 3] = GEM_TYPE.GREEN;
				gemTypeArray[6, 3] = GEM_TYPE.YELLOW;
				
				gemTypeArray[1, 4] = GEM_TYPE.ORANGE;
				gemTypeArray[2, 4] = GEM_TYPE.YELLOW;
				gemTypeArray[3, 4] = GEM_TYPE.PURPLE;
				gemTypeArray[4, 4] = GEM_TYPE.YELLOW;
				gemTypeArray[5, 4] = GEM_TYPE.RED;
				gemTypeArray[6, 4] = GEM_TYPE.GREEN;
				
				gemTypeArray[1, 5] = GEM_TYPE.RED;
				gemTypeArray[2, 5] = GEM_TYPE.ORANGE;
				gemTypeArray[3, 5] = GEM_TYPE.RED;
				gemTypeArray[4, 5] = GEM_TYPE.GREEN;
				gemTypeArray[5, 5] = GEM_TYPE.RED;
				gemTypeArray[6, 5] = GEM_TYPE.ORANGE;
				
				gemTypeArray[1, 6] = GEM_TYPE.RED;
				gemTypeArray[2, 6] = GEM_TYPE.PURPLE;
				gemTypeArray[3, 6] = GEM_TYPE.YELLOW;
				gemTypeArray[4, 6] = GEM_TYPE.GREEN;
				gemTypeArray[5, 6] = GEM_TYPE.YELLOW;
				gemTypeArray[6, 6] = GEM_TYPE.PURPLE;
				
				gemTypeArray[1, 7] = GEM_TYPE.PURPLE;
				gemTypeArray[2, 7] = GEM_TYPE.ORANGE;
				gemTypeArray[3, 7] = GEM_TYPE.GREEN;
				gemTypeArray[4, 7] = GEM_TYPE.RED;
				gemTypeArray[5, 7] = GEM_TYPE.GREEN;
				gemTypeArray[6, 7] = GEM_TYPE.GREEN;				
			break;
			#endregion
			
			case 2:			
			#region case 2
				// Rows widen from columns 2 to 5 at row 0 to the full 0 to 7 in rows 2 to 4, then
				// narrow back to 2 to 5 at row 6. Row 7 is left at the default value.
				gemTypeArray[2, 0] = GEM_TYPE.ORANGE;	
				gemTypeArray[3, 0] = GEM_TYPE.ORANGE;	
				gemTypeArray[4, 0] = GEM_TYPE.PURPLE;	
				gemTypeArray[5, 0] = GEM_TYPE.PURPLE;	
						
				gemTypeArray[1, 1] = GEM_TYPE.GREEN;
				gemTypeArray[2, 1] = GEM_TYPE.ORANGE;
				gemTypeArray[3, 1] = GEM_TYPE.YELLOW;
				gemTypeArray[4, 1] = GEM_TYPE.GREEN;
				gemTypeArray[5, 1] = GEM_TYPE.ORANGE;
				gemTypeArray[6, 1] = GEM_TYPE.PURPLE;
				 
				gemTypeArray[0, 2] = GEM_TYPE.ORANGE;
				gemTypeArray[1, 2] = GEM_TYPE.YELLOW;
				gemTypeArray[2, 2] = GEM_TYPE.GREEN;
				gemTypeArray[3, 2] = GEM_TYPE.GREEN;
				gemTypeArray[4, 2] = GEM_TYPE.RED;
				gemTypeArray[5, 2] = GEM_TYPE.YELLOW;
				gemTypeArray[6, 2] = GEM_TYPE.PURPLE;
				gemTypeArray[7, 2] = GEM_TYPE.ORANGE;
				 
				gemTypeArray[0, 3] = GEM_TYPE.PURPLE;
				gemTypeArray[1, 3] = GEM_TYPE.PURPLE;
				gemTypeArray[2, 3] = GEM_TYPE.ORANGE_HORIZON;
				gemTypeArray[3, 3] = GEM_TYPE.ORANGE_HORIZON;
				gemTypeArray[4, 3] = GEM_TYPE.YELLOW_BOMB;
				gemTypeArray[5, 3] = GEM_TYPE.GREEN;
				gemTypeArray[6, 3] = GEM_TYPE.PURPLE;
				gemTypeArray[7, 3] = GEM_TYPE.GREEN;
				 
				gemTypeArray[0, 4] = GEM_TYPE.YELLOW;
				gemTypeArray[1, 4] = GEM_TYPE.PURPLE;
				gemTypeArray[2, 4] = GEM_TYPE.GREEN;
				gemTypeArray[3, 4] = GEM_TYPE.GREEN;
				gemTypeArray[4, 4] = GEM_TYPE.GREEN;
				gemTypeArray[5, 4] = GEM_TYPE.PURPLE;
				gemTypeArray[6, 4] = GEM_TYPE.PURPLE;
				gemTypeArray[7, 4] = GEM_TYPE.RED;
				 
				gemTypeArray[1, 5] = GEM_TYPE.PURPLE;
				gemTypeArray[2, 5] = GEM_TYPE.YELLOW;
				gemTypeArray[3, 5] = GEM_TYPE.GREEN;
				gemTypeArray[4, 5] = GEM_TYPE.YELLOW;
				gemTypeArray[5, 5] = GEM_TYPE.YELLOW;
				gemTypeArray[6, 5] = GEM_TYPE.YELLOW;
				 
				gemTypeArray[2, 6] = GEM_TYPE.GREEN;
				gemTypeArray[3, 6] = GEM_TYPE.GREEN;
				gemTypeArray[4, 6] = GEM_TYPE.PURPLE;
				gemTypeArray[5, 6] = GEM_TYPE.PURPLE;
			break;
			#endregion
			
			case 3:
			#region case 3 
				// Columns 1 to 6 of rows 1 to 6 are filled, except cells (3,4) and (4,4), which
				// keep the default value.
				gemTypeArray[1, 1] = GEM_TYPE.RED;
				gemTypeArray[2, 1] = GEM_TYPE.GREEN;
				gemTypeArray[3, 1] = GEM_TYPE.PURPLE;
				gemTypeArray[4, 1] = GEM_TYPE.PURPLE;
				gemTypeArray[5, 1] = GEM_TYPE.ORANGE;
				gemTypeArray[6, 1] = GEM_TYPE.RED;
				 
				gemTypeArray[1, 2] = GEM_TYPE.PURPLE;
				gemTypeArray[2, 2] = GEM_TYPE.ORANGE;
				gemTypeArray[3, 2] = GEM_TYPE.BLUE;
				gemTypeArray[4, 2] = GEM_TYPE.YELLOW;
				gemTypeArray[5, 2] = GEM_TYPE.PURPLE;
				gemTypeArray[6, 2] = GEM_TYPE.ORANGE;
				 
				gemTypeArray[1, 3] = GEM_TYPE.YELLOW;
				gemTypeArray[2, 3] = GEM_TYPE.BLUE_HORIZON;
				gemTypeArray[3, 3] = GEM_TYPE.MAGIC;
				gemTypeArray[4, 3] = GEM_TYPE.RED_BOMB;
				gemTypeArray[5, 3] = GEM_TYPE.RED;
				gemTypeArray[6, 3] = GEM_TYPE.BLUE;
				 
				gemTypeArray[1, 4] = GEM_TYPE.BLUE;
				gemTypeArray[2, 4] = GEM_TYPE.RED;
				gemTypeArray[5, 4] = GEM_TYPE.ORANGE;
				gemTypeArray[6, 4] = GEM_TYPE.GREEN;
				 
				gemTypeArray[1, 5] = GEM_TYPE.ORANGE;
				gemTypeArray[2, 5] = GEM_TYPE.YELLOW;
				gemTypeArray[3, 5] = GEM_TYPE.PURPLE;
				gemTypeArray[4, 5] = GEM_TYPE.GREEN;
				gemTypeArray[5, 5] = GEM_TYPE.GREEN;
				gemTypeArray[6, 5] = GEM_TYPE.ORANGE;
				 
				gemTypeArray[1, 6] = GEM_TYPE.RED;
				gemTypeArray[2, 6] = GEM_TYPE.GREEN;
				gemTypeArray[3, 6] = GEM_TYPE.ORANGE;
				gemTypeArray[4, 6] = GEM_TYPE.ORANGE;
				gemTypeArray[5, 6] = GEM_TYPE.YELLOW;
				gemTypeArray[6, 6] = GEM_TYPE.RED;			
			break;
			#endregion
			
			
		case 4:
			#region case 4
				// Rows grow from columns 2 to 5 up to the full width and back again. Cells (3,3),
				// (4,3), (2,4), (5,4), (3,5) and (4,5) stay default, around the two MAGIC gems at
				// (3,4) and (4,4).
				gemTypeArray[2, 0] = GEM_TYPE.YELLOW;
				gemTypeArray[3, 0] = GEM_TYPE.RED;
				gemTypeArray[4, 0] = GEM_TYPE.GREEN;
				gemTypeArray[5, 0] = GEM_TYPE.YELLOW;
				
				gemTypeArray[1, 1] = GEM_TYPE.RED;
				gemTypeArray[2, 1] = GEM_TYPE.ORANGE;
				gemTypeArray[3, 1] = GEM_TYPE.GREEN;
				gemTypeArray[4, 1] = GEM_TYPE.ORANGE;
				gemTypeArray[5, 1] = GEM_TYPE.RED;
				gemTypeArray[6, 1] = GEM_TYPE.ORANGE;
				
				gemTypeArray[0, 2] = GEM_TYPE.ORANGE;
				gemTypeArray[1, 2] = GEM_TYPE.GREEN;
				gemTypeArray[2, 2] = GEM_TYPE.PURPLE;
				gemTypeArray[3, 2] = GEM_TYPE.GREEN;
				gemTypeArray[4, 2] = GEM_TYPE.RED;
				gemTypeArray[5, 2] = GEM_TYPE.GREEN;
				gemTypeArray[6, 2] = GEM_TYPE.PURPLE;
				gemTypeArray[7, 2] = GEM_TYPE.ORANGE;
				
				gemTypeArray[0, 3] = GEM_TYPE.ORANGE;
				gemTypeArray[1, 3] = GEM_TYPE.GREEN;
				gemTypeArray[2, 3] = GEM_TYPE.YELLOW;
				
				gemTypeArray[5, 3] = GEM_TYPE.ORANGE;
				gemTypeArray[6, 3] = GEM_TYPE.YELLOW;
				gemTypeArray[7, 3] = GEM_TYPE.GREEN;
				
				gemTypeArray[0, 4] = GEM_TYPE.YELLOW;
				gemTypeArray[1, 4] = GEM_TYPE.YELLOW;
				
				gemTypeArray[3, 4] = GEM_TYPE.MAGIC;//RO
				gemTypeArray[4, 4] = GEM_TYPE.MAGIC;//YO
				 
				gemTypeArray[6, 4] = GEM_TYPE.PURPLE; 
				gemTypeArray[7, 4] = GEM_TYPE.ORANGE;
				 
				gemTypeArray[0, 5] = GEM_TYPE.ORANGE; 
				gemTypeArray[1, 5] = GEM_TYPE.YELLOW; 
				gemTypeArray[2, 5] = GEM_TYPE.RED; 
				
				gemTypeArray[5, 5] = GEM_TYPE.ORANGE;
				gemTypeArray[6, 5] = GEM_TYPE.RED;
				gemTypeArray[7, 5] = GEM_TYPE.PURPLE; 
				
				gemTypeArray[1, 6] = GEM_TYPE.ORANGE; 
				gemTypeArray[2, 6] = GEM_TYPE.RED;
				gemTypeArray[3, 6] = GEM_TYPE.GREEN; 
				gemTypeArray[4, 6] = GEM_TYPE.GREEN;
				gemTypeArray[5, 6] = GEM_TYPE.ORANGE; 
				gemTypeArray[6, 6] = GEM_TYPE.RED;
				
				gemTypeArray[2, 7] = GEM_TYPE.RED;
				gemTypeArray[3, 7] = GEM_TYPE.GREEN;
				gemTypeArray[4, 7] = GEM_TYPE.BLUE;
				gemTypeArray[5, 7] = GEM_TYPE.YELLOW;
			break;
			#endregion			
			
			
			case 10:
			#region case 10
				// A diamond layout: rows 0 and 7 set only columns 3 and 4, and each row nearer the
				// middle adds one column per side, reaching the full width in rows 3 and 4.
				gemTypeArray[3, 0] = GEM_TYPE.RED;
				gemTypeArray[4, 0] = GEM_TYPE.GREEN;
				
				gemTypeArray[2, 1] = GEM_TYPE.ORANGE;
				gemTypeArray[3, 1] = GEM_TYPE.GREEN;
				gemTypeArray[4, 1] = GEM_TYPE.ORANGE;
				gemTypeArray[5, 1] = GEM_TYPE.RED;
				
				gemTypeArray[1, 2] = GEM_TYPE.GREEN;
				gemTypeArray[2, 2] = GEM_TYPE.PURPLE;
				gemTypeArray[3, 2] = GEM_TYPE.GREEN_VERTICAL;
				gemTypeArray[4, 2] = GEM_TYPE.YELLOW_VERTICAL;
				gemTypeArray[5, 2] = GEM_TYPE.GREEN;
				gemTypeArray[6, 2] = GEM_TYPE.PURPLE;
				
				gemTypeArray[0, 3] = GEM_TYPE.ORANGE;
				gemTypeArray[1, 3] = GEM_TYPE.GREEN;
				gemTypeArray[2, 3] = GEM_TYPE.YELLOW;
				gemTypeArray[3, 3] = GEM_TYPE.YELLOW;
				gemTypeArray[4, 3] = GEM_TYPE.GREEN;
				gemTypeArray[5, 3] = GEM_TYPE.ORANGE;
				gemTypeArray[6, 3] = GEM_TYPE.YELLOW;
				gemTypeArray[7, 3] = GEM_TYPE.GREEN;
				
				gemTypeArray[0, 4] = GEM_TYPE.YELLOW;
				gemTypeArray[1, 4] = GEM_TYPE.YELLOW;
				
				gemTypeArray[2, 4] = GEM_TYPE.GREEN;
				gemTypeArray[3, 4] = GEM_TYPE.GREEN;
				gemTypeArray[4, 4] = GEM_TYPE.YELLOW;
				gemTypeArray[5, 4] = GEM_TYPE.RED;
				gemTypeArray[6, 4] = GEM_TYPE.PURPLE;
				gemTypeArray[7, 4] = GEM_TYPE.ORANGE;
				
				gemTypeArray[1, 5] = GEM_TYPE.YELLOW;
				gemTypeArray[2, 5] = GEM_TYPE.RED;
				gemTypeArray[3, 5] = GEM_TYPE.YELLOW;
				gemTypeArray[4, 5] = GEM_TYPE.RED;
				gemTypeArray[5, 5] = GEM_TYPE.ORANGE;
				gemTypeArray[6, 5] = GEM_TYPE.RED;
				
				gemTypeArray[2, 6] = GEM_TYPE.RED;
				gemTypeArray[3, 6] = GEM_TYPE.GREEN;
				gemTypeArray[4, 6] = GEM_TYPE.YELLOW;
				gemTypeArray[5, 6] = GEM_TYPE.ORANGE;
				
				gemTypeArray[3, 7] = GEM_TYPE.GREEN;
				gemTypeArray[4, 7] = GEM_TYPE.YELLOW;
			break;
			#endregion
			
			case 12:
			#region case 12
				// Every cell of the 8 by 8 area is set. Two vertical, two bomb and no magic gems
				// are placed.
				gemTypeArray[0, 0] = GEM_TYPE.YELLOW;
				gemTypeArray[1, 0] = GEM_TYPE.GREEN;
				gemTypeArray[2, 0] = GEM_TYPE.YELLOW;
				gemTypeArray[3, 0] = GEM_TYPE.ORANGE;
				gemTypeArray[4, 0] = GEM_TYPE.ORANGE;
				gemTypeArray[5, 0] = GEM_TYPE.RED;
				gemTypeArray[6, 0] = GEM_TYPE.GREEN;
				gemTypeArray[7, 0] = GEM_TYPE.RED;
				 
				gemTypeArray[0, 1] = GEM_TYPE.YELLOW;
				gemTypeArray[1, 1] = GEM_TYPE.YELLOW_VERTICAL;
				gemTypeArray[2, 1] = GEM_TYPE.PURPLE;
				gemTypeArray[3, 1] = GEM_TYPE.ORANGE;
				gemTypeArray[4, 1] = GEM_TYPE.ORANGE;
				gemTypeArray[5, 1] = GEM_TYPE.RED;
				gemTypeArray[6, 1] = GEM_TYPE.GREEN_VERTICAL;
				gemTypeArray[7, 1] = GEM_TYPE.PURPLE;
				 
				gemTypeArray[0, 2] = GEM_TYPE.PURPLE;
				gemTypeArray[1, 2] = GEM_TYPE.PURPLE;
				gemTypeArray[2, 2] = GEM_TYPE.PURPLE;
				gemTypeArray[3, 2] = GEM_TYPE.GREEN;
				gemTypeArray[4, 2] = GEM_TYPE.RED;
				gemTypeArray[5, 2] = GEM_TYPE.GREEN;
				gemTypeArray[6, 2] = GEM_TYPE.ORANGE;
				gemTypeArray[7, 2] = GEM_TYPE.PURPLE;
				 
				gemTypeArray[0, 3] = GEM_TYPE.RED;
				gemTypeArray[1, 3] = GEM_TYPE.ORANGE;
				gemTypeArray[2, 3] = GEM_TYPE.PURPLE;
				gemTypeArray[3, 3] = GEM_TYPE.GREEN;
				gemTypeArray[4, 3] = GEM_TYPE.RED;
				gemTypeArray[5, 3] = GEM_TYPE.PURPLE;
				gemTypeArray[6, 3] = GEM_TYPE.RED;
				gemTypeArray[7, 3] = GEM_TYPE.ORANGE;
				 
				gemTypeArray[0, 4] = GEM_TYPE.GREEN;
				gemTypeArray[1, 4] = GEM_TYPE.ORANGE;
				gemTypeArray[2, 4] = GEM_TYPE.RED;
				gemTypeArray[3, 4] = GEM_TYPE.YELLOW;
				gemTypeArray[4, 4] = GEM_TYPE.PURPLE;
				gemTypeArray[5, 4] = GEM_TYPE.RED;
				gemTypeArray[6, 4] = GEM_TYPE.ORANGE;
				gemTypeArray[7, 4] = GEM_TYPE.YELLOW;
				 
				gemTypeArray[0, 5] = GEM_TYPE.RED;
				gemTypeArray[1, 5] = GEM_TYPE.GREEN;
				gemTypeArray[2, 5] = GEM_TYPE.RED;
				gemTypeArray[3, 5] = GEM_TYPE.ORANGE;
				gemTypeArray[4, 5] = GEM_TYPE.YELLOW;
				gemTypeArray[5, 5] = GEM_TYPE.RED;
				gemTypeArray[6, 5] = GEM_TYPE.PURPLE;
				gemTypeArray[7, 5] = GEM_TYPE.PURPLE;
				 
				gemTypeArray[0, 6] = GEM_TYPE.PURPLE;
				gemTypeArray[1, 6] = GEM_TYPE.ORANGE_BOMB;
				gemTypeArray[2, 6] = GEM_TYPE.PURPLE;
				gemTypeArray[3, 6] = GEM_TYPE.GREEN;
				gemTypeArray[4, 6] = GEM_TYPE.PURPLE;
				gemTypeArray[5, 6] = GEM_TYPE.GREEN;
				gemTypeArray[6, 6] = GEM_TYPE.RED_BOMB;
				gemTypeArray[7, 6] = GEM_TYPE.YELLOW;
				 
				gemTypeArray[0, 7] = GEM_TYPE.PURPLE;
				gemTypeArray[1, 7] = GEM_TYPE.RED;
				gemTypeArray[2, 7] = GEM_TYPE.RED;
				gemTypeArray[3, 7] = GEM_TYPE.YELLOW;
				gemTypeArray[4, 7] = GEM_TYPE.PURPLE;
				gemTypeArray[5, 7] = GEM_TYPE.RED;
				gemTypeArray[6, 7] = GEM_TYPE.ORANGE;
				gemTypeArray[7, 7] = GEM_TYPE.ORANGE;
			break;
			#endregion
			
			case 8:
			#region case 8
				// Every cell of the 8 by 8 area is set. Rows 0 to 6 closely follow level 12's
				// layout, and row 7 holds bomb and horizontal gems.
				gemTypeArray[0, 0] = GEM_TYPE.YELLOW;
				gemTypeArray[1, 0] = GEM_TYPE.GREEN;
				gemTypeArray[2, 0] = GEM_TYPE.YELLOW;
				gemTypeArray[3, 0] = GEM_TYPE.PURPLE;
				gemTypeArray[4, 0] = GEM_TYPE.GREEN;
				gemTypeArray[5, 0] = GEM_TYPE.RED;
				gemTypeArray[6, 0] = GEM_TYPE.GREEN;
				gemTypeArray[7, 0] = GEM_TYPE.RED;
				
				gemTypeArray[0, 1] = GEM_TYPE.YELLOW;
				gemTypeArray[1, 1] = GEM_TYPE.YELLOW;
				gemTypeArray[2, 1] = GEM_TYPE.GREEN;
				gemTypeArray[3, 1] = GEM_TYPE.PURPLE;
				gemTypeArray[4, 1] = GEM_TYPE.YELLOW;
				gemTypeArray[5, 1] = GEM_TYPE.YELLOW;
				gemTypeArray[6, 1] = GEM_TYPE.GREEN;
				gemTypeArray[7, 1] = GEM_TYPE.PURPLE;
				
				gemTypeArray[0, 2] = GEM_TYPE.PURPLE;
				gemTypeArray[1, 2] = GEM_TYPE.PURPLE;
				gemTypeArray[2, 2] = GEM_TYPE.RED;
				gemTypeArray[3, 2] = GEM_TYPE.RED;
				gemTypeArray[4, 2] = GEM_TYPE.PURPLE;
				gemTypeArray[5, 2] = GEM_TYPE.RED;
				gemTypeArray[6, 2] = GEM_TYPE.ORANGE;
				gemTypeArray[7, 2] = GEM_TYPE.PURPLE;
				
				gemTypeArray[0, 3] = GEM_TYPE.RED;
				gemTypeArray[1, 3] = GEM_TYPE.ORANGE;
				gemTypeArray[2, 3] = GEM_TYPE.RED;
				gemTypeArray[3, 3] = GEM_TYPE.ORANGE;
				gemTypeArray[4, 3] = GEM_TYPE.ORANGE;
				gemTypeArray[5, 3] = GEM_TYPE.RED;
				gemTypeArray[6, 3] = GEM_TYPE.RED;
				gemTypeArray[7, 3] = GEM_TYPE.ORANGE;
				
				gemTypeArray[0, 4] = GEM_TYPE.GREEN;
				gemTypeArray[1, 4] = GEM_TYPE.ORANGE;
				gemTypeArray[2, 4] = GEM_TYPE.RED;
				gemTypeArray[3, 4] = GEM_TYPE.YELLOW;
				gemTypeArray[4, 4] = GEM_TYPE.PURPLE;
				gemTypeArray[5, 4] = GEM_TYPE.RED;
				gemTypeArray[6, 4] = GEM_TYPE.ORANGE;
				gemTypeArray[7, 4] = GEM_TYPE.YELLOW;
				
				gemTypeArray[0, 5] = GEM_TYPE.RED;
				gemTypeArray[1, 5] = GEM_TYPE.GREEN;
				gemTypeArray[2, 5] = GEM_TYPE.RED;
				gemTypeArray[3, 5] = GEM_TYPE.ORANGE;
				gemTypeArray[4, 5] = GEM_TYPE.YELLOW;
				gemTypeArray[5, 5] = GEM_TYPE.RED;
				gemTypeArray[6, 5] = GEM_TYPE.PURPLE;
				gemTypeArray[7, 5] = GEM_TYPE.PURPLE;
				
				gemTypeArray[0, 6] = GEM_TYPE.PURPLE;
				gemTypeArray[1, 6] = GEM_TYPE.ORANGE_BOMB;
				gemTypeArray[2, 6] = GEM_TYPE.PURPLE;
				gemTypeArray[3, 6] = GEM_TYPE.GREEN;
				gemTypeArray[4, 6] = GEM_TYPE.PURPLE;
				gemTypeArray[5, 6] = GEM_TYPE.GREEN;
				gemTypeArray[6, 6] = GEM_TYPE.RED_BOMB;
				gemTypeArray[7, 6] = GEM_TYPE.YELLOW;
				
				gemTypeArray[0, 7] = GEM_TYPE.RED_BOMB;
				gemTypeArray[1, 7] = GEM_TYPE.RED;
				gemTypeArray[2, 7] = GEM_TYPE.RED;
				gemTypeArray[3, 7] = GEM_TYPE.RED_HORIZON;
				gemTypeArray[4, 7] = GEM_TYPE.ORANGE_HORIZON;
				gemTypeArray[5, 7] = GEM_TYPE.RED;
				gemTypeArray[6, 7] = GEM_TYPE.ORANGE;
				gemTypeArray[7, 7] = GEM_TYPE.ORANGE_BOMB;				
				break;
			#endregion
			
			case 25:
			#region case 25
				// Every cell of the 8 by 8 area is set, with a MAGIC gem in each of the four
				// corners.
				gemTypeArray[0, 0] = GEM_TYPE.MAGIC;
				gemTypeArray[1, 0] = GEM_TYPE.GREEN;
				gemTypeArray[2, 0] = GEM_TYPE.YELLOW;
				gemTypeArray[3, 0] = GEM_TYPE.PURPLE;
				gemTypeArray[4, 0] = GEM_TYPE.GREEN;
				gemTypeArray[5, 0] = GEM_TYPE.RED;
				gemTypeArray[6, 0] = GEM_TYPE.GREEN;
				gemTypeArray[7, 0] = GEM_TYPE.MAGIC;
				
				gemTypeArray[0, 1] = GEM_TYPE.YELLOW;
				gemTypeArray[1, 1] = GEM_TYPE.YELLOW;
				gemTypeArray[2, 1] = GEM_TYPE.GREEN;
				gemTypeArray[3, 1] = GEM_TYPE.PURPLE;
				gemTypeArray[4, 1] = GEM_TYPE.YELLOW;
				gemTypeArray[5, 1] = GEM_TYPE.YELLOW;
				gemTypeArray[6, 1] = GEM_TYPE.GREEN;
				gemTypeArray[7, 1] = GEM_TYPE.PURPLE;
				
				gemTypeArray[0, 2] = GEM_TYPE.PURPLE;
				gemTypeArray[1, 2] = GEM_TYPE.PURPLE;
				gemTypeArray[2, 2] = GEM_TYPE.ORANGE;
				gemTypeArray[3, 2] = GEM_TYPE.PURPLE;
				gemTypeArray[4, 2] = GEM_TYPE.ORANGE;
				gemTypeArray[5, 2] = GEM_TYPE.PURPLE;
				gemTypeArray[6, 2] = GEM_TYPE.ORANGE;
				gemTypeArray[7, 2] = GEM_TYPE.PURPLE;
				
				gemTypeArray[0, 3] = GEM_TYPE.RED;
				gemTypeArray[1, 3] = GEM_TYPE.ORANGE;
				gemTypeArray[2, 3] = GEM_TYPE.GREEN;
				gemTypeArray[3, 3] = GEM_TYPE.GREEN;
				gemTypeArray[4, 3] = GEM_TYPE.RED;
				gemTypeArray[5, 3] = GEM_TYPE.GREEN;
				gemTypeArray[6, 3] = GEM_TYPE.RED;
				gemTypeArray[7, 3] = GEM_TYPE.ORANGE;
				
				gemTypeArray[0, 4] = GEM_TYPE.GREEN;
				gemTypeArray[1, 4] = GEM_TYPE.ORANGE;
				gemTypeArray[2, 4] = GEM_TYPE.PURPLE;
				gemTypeArray[3, 4] = GEM_TYPE.YELLOW;
				gemTypeArray[4, 4] = GEM_TYPE.PURPLE;
				gemTypeArray[5, 4] = GEM_TYPE.PURPLE;
				gemTypeArray[6, 4] = GEM_TYPE.ORANGE;
				gemTypeArray[7, 4] = GEM_TYPE.YELLOW;
				
				gemTypeArray[0, 5] = GEM_TYPE.RED;
				gemTypeArray[1, 5] = GEM_TYPE.GREEN;
				gemTypeArray[2, 5] = GEM_TYPE.YELLOW;
				gemTypeArray[3, 5] = GEM_TYPE.PURPLE;
				gemTypeArray[4, 5] = GEM_TYPE.YELLOW;
				gemTypeArray[5, 5] = GEM_TYPE.RED;
				gemTypeArray[6, 5] = GEM_TYPE.PURPLE;
				gemTypeArray[7, 5] = GEM_TYPE.PURPLE;
				
				gemTypeArray[0, 6] = GEM_TYPE.PURPLE;
				gemTypeArray[1, 6] = GEM_TYPE.GREEN;
				gemTypeArray[2, 6] = GEM_TYPE.PURPLE;
				gemTypeArray[3, 6] = GEM_TYPE.GREEN;
				gemTypeArray[4, 6] = GEM_TYPE.PURPLE;
				gemTypeArray[5, 6] = GEM_TYPE.GREEN;
				gemTypeArray[6, 6] = GEM_TYPE.RED;
				gemTypeArray[7, 6] = GEM_TYPE.YELLOW;
				
				gemTypeArray[0, 7] = GEM_TYPE.MAGIC;
				gemTypeArray[1, 7] = GEM_TYPE.RED;
				gemTypeArray[2, 7] = GEM_TYPE.YELLOW;
				gemTypeArray[3, 7] = GEM_TYPE.RED;
				gemTypeArray[4, 7] = GEM_TYPE.ORANGE;
				gemTypeArray[5, 7] = GEM_TYPE.RED;
				gemTypeArray[6, 7] = GEM_TYPE.ORANGE;
				gemTypeArray[7, 7] = GEM_TYPE.MAGIC;	
				break;
			#endregion
				
			case 32:
			#region case 32
				// Column 6 stays default in rows 0 to 5, and row 6 sets only column 7, so cells
				// (0,6) to (6,6) keep the default value as well.
				gemTypeArray[0, 0] = GEM_TYPE.ORANGE;
				gemTypeArray[1, 0] = GEM_TYPE.PURPLE;
				gemTypeArray[2, 0] = GEM_TYPE.ORANGE;
				gemTypeArray[3, 0] = GEM_TYPE.GREEN;
				gemTypeArray[4, 0] = GEM_TYPE.PURPLE;
				gemTypeArray[5, 0] = GEM_TYPE.ORANGE;
				gemTypeArray[7, 0] = GEM_TYPE.RED_BOMB;
				
				gemTypeArray[0, 1] = GEM_TYPE.ORANGE;
				gemTypeArray[1, 1] = GEM_TYPE.RED;
				gemTypeArray[2, 1] = GEM_TYPE.YELLOW;
				gemTypeArray[3, 1] = GEM_TYPE.GREEN;
				gemTypeArray[4, 1] = GEM_TYPE.ORANGE;
				gemTypeArray[5, 1] = GEM_TYPE.ORANGE;
				gemTypeArray[7, 1] = GEM_TYPE.PURPLE;
				
				gemTypeArray[0, 2] = GEM_TYPE.PURPLE;
				gemTypeArray[1, 2] = GEM_TYPE.RED;
				gemTypeArray[2, 2] = GEM_TYPE.ORANGE;
				gemTypeArray[3, 2] = GEM_TYPE.RED;
				gemTypeArray[4, 2] = GEM_TYPE.ORANGE;
				gemTypeArray[5, 2] = GEM_TYPE.RED;
				gemTypeArray[7, 2] = GEM_TYPE.ORANGE_HORIZON;
				
				gemTypeArray[0, 3] = GEM_TYPE.ORANGE;
				gemTypeArray[1, 3] = GEM_TYPE.PURPLE;
				gemTypeArray[2, 3] = GEM_TYPE.YELLOW;
				gemTypeArray[3, 3] = GEM_TYPE.ORANGE;
				gemTypeArray[4, 3] = GEM_TYPE.PURPLE;
				gemTypeArray[5, 3] = GEM_TYPE.GREEN;
				gemTypeArray[7, 3] = GEM_TYPE.ORANGE;
				
				gemTypeArray[0, 4] = GEM_TYPE.PURPLE;
				gemTypeArray[1, 4] = GEM_TYPE.ORANGE;
				gemTypeArray[2, 4] = GEM_TYPE.RED;
				gemTypeArray[3, 4] = GEM_TYPE.RED;
				gemTypeArray[4, 4] = GEM_TYPE.YELLOW;
				gemTypeArray[5, 4] = GEM_TYPE.RED;
				gemTypeArray[7, 4] = GEM_TYPE.ORANGE_HORIZON;
				
				gemTypeArray[0, 5] = GEM_TYPE.YELLOW;
				gemTypeArray[1, 5] = GEM_TYPE.PURPLE;
				gemTypeArray[2, 5] = GEM_TYPE.RED;
				gemTypeArray[3, 5] = GEM_TYPE.YELLOW;
				gemTypeArray[4, 5] = GEM_TYPE.YELLOW;
				gemTypeArray[5, 5] = GEM_TYPE.PURPLE;
				gemTypeArray[7, 5] = GEM_TYPE.PURPLE;
				
				gemTypeArray[7, 6] = GEM_TYPE.RED_BOMB;
				
				gemTypeArray[0, 7] = GEM_TYPE.GREEN_BOMB;	
				gemTypeArray[1, 7] = GEM_TYPE.RED;
				gemTypeArray[2, 7] = GEM_TYPE.YELLOW_VERTICAL;
				gemTypeArray[3, 7] = GEM_TYPE.RED;
				gemTypeArray[4, 7] = GEM_TYPE.YELLOW_VERTICAL;
				gemTypeArray[5, 7] = GEM_TYPE.RED;
				gemTypeArray[6, 7] = GEM_TYPE.GREEN_BOMB;
				gemTypeArray[7, 7] = GEM_TYPE.GREEN;
				break;
			#endregion
			
			case 29:
			#region case 29
				// Every cell of the 8 by 8 area is set. Row 6 holds four bombs of different
				// colours.
				gemTypeArray[0, 0] = GEM_TYPE.ORANGE;
				gemTypeArray[1, 0] = GEM_TYPE.GREEN;
				gemTypeArray[2, 0] = GEM_TYPE.PURPLE;
				gemTypeArray[3, 0] = GEM_TYPE.GREEN;
				gemTypeArray[4, 0] = GEM_TYPE.PURPLE;
				gemTypeArray[5, 0] = GEM_TYPE.YELLOW;
				gemTypeArray[6, 0] = GEM_TYPE.PURPLE;
				gemTypeArray[7, 0] = GEM_TYPE.YELLOW;
				
				gemTypeArray[0, 1] = GEM_TYPE.GREEN;
				gemTypeArray[1, 1] = GEM_TYPE.YELLOW;
				gemTypeArray[2, 1] = GEM_TYPE.YELLOW;
				gemTypeArray[3, 1] = GEM_TYPE.BLUE;
				gemTypeArray[4, 1] = GEM_TYPE.GREEN;
				gemTypeArray[5, 1] = GEM_TYPE.GREEN;
				gemTypeArray[6, 1] = GEM_TYPE.BLUE;
				gemTypeArray[7, 1] = GEM_TYPE.YELLOW;
				
				gemTypeArray[0, 2] = GEM_TYPE.BLUE;
				gemTypeArray[1, 2] = GEM_TYPE.PURPLE;
				gemTypeArray[2, 2] = GEM_TYPE.RED;
				gemTypeArray[3, 2] = GEM_TYPE.BLUE;
				gemTypeArray[4, 2] = GEM_TYPE.RED;
				gemTypeArray[5, 2] = GEM_TYPE.ORANGE;
				gemTypeArray[6, 2] = GEM_TYPE.RED;
				gemTypeArray[7, 2] = GEM_TYPE.ORANGE;
				
				gemTypeArray[0, 3] = GEM_TYPE.PURPLE;
				gemTypeArray[1, 3] = GEM_TYPE.ORANGE;
				gemTypeArray[2, 3] = GEM_TYPE.PURPLE;
				gemTypeArray[3, 3] = GEM_TYPE.GREEN;
				gemTypeArray[4, 3] = GEM_TYPE.BLUE;
				gemTypeArray[5, 3] = GEM_TYPE.BLUE;
				gemTypeArray[6, 3] = GEM_TYPE.ORANGE;
				gemTypeArray[7, 3] = GEM_TYPE.YELLOW;
				
				gemTypeArray[0, 4] = GEM_TYPE.PURPLE;
				gemTypeArray[1, 4] = GEM_TYPE.ORANGE;
				gemTypeArray[2, 4] = GEM_TYPE.RED;
				gemTypeArray[3, 4] = GEM_TYPE.RED;
				gemTypeArray[4, 4] = GEM_TYPE.YELLOW;
				gemTypeArray[5, 4] = GEM_TYPE.RED;
				gemTypeArray[6, 4] = GEM_TYPE.ORANGE;
				gemTypeArray[7, 4] = GEM_TYPE.BLUE;
				
				gemTypeArray[0, 5] = GEM_TYPE.YELLOW;
				gemTypeArray[1, 5] = GEM_TYPE.PURPLE;
				gemTypeArray[2, 5] = GEM_TYPE.RED;
				gemTypeArray[3, 5] = GEM_TYPE.YELLOW;
				gemTypeArray[4, 5] = GEM_TYPE.YELLOW;
				gemTypeArray[5, 5] = GEM_TYPE.PURPLE;
				gemTypeArray[6, 5] = GEM_TYPE.PURPLE;
				gemTypeArray[7, 5] = GEM_TYPE.PURPLE;
				
				gemTypeArray[0, 6] = GEM_TYPE.PURPLE;
				gemTypeArray[1, 6] = GEM_TYPE.BLUE_BOMB;
				gemTypeArray[2, 6] = GEM_TYPE.PURPLE;
				gemTypeArray[3, 6] = GEM_TYPE.YELLOW_BOMB;
				gemTypeArray[4, 6] = GEM_TYPE.PURPLE;
				gemTypeArray[5, 6] = GEM_TYPE.RED_BOMB;
				gemTypeArray[6, 6] = GEM_TYPE.RED;
				gemTypeArray[7, 6] = GEM_TYPE.PURPLE_BOMB;
				
				gemTypeArray[0, 7] = GEM_TYPE.GREEN;
				gemTypeArray[1, 7] = GEM_TYPE.RED;
				gemTypeArray[2, 7] = GEM_TYPE.YELLOW;
				gemTypeArray[3, 7] = GEM_TYPE.RED;
				gemTypeArray[4, 7] = GEM_TYPE.YELLOW;
				gemTypeArray[5, 7] = GEM_TYPE.RED;
				gemTypeArray[6, 7] = GEM_TYPE.GREEN;
				gemTypeArray[7, 7] = GEM_TYPE.GREEN;	
				break;
			#endregion
				
			case 36:
			#region case 36
				// Every cell is set except in row 6, which sets only columns 0, 2, 4 and 6.
				gemTypeArray[0, 0] = GEM_TYPE.YELLOW;
				gemTypeArray[1, 0] = GEM_TYPE.PURPLE;
				gemTypeArray[2, 0] = GEM_TYPE.ORANGE;
				gemTypeArray[3, 0] = GEM_TYPE.YELLOW;
				gemTypeArray[4, 0] = GEM_TYPE.GREEN;
				gemTypeArray[5, 0] = GEM_TYPE.PURPLE;
				gemTypeArray[6, 0] = GEM_TYPE.GREEN;
				gemTypeArray[7, 0] = GEM_TYPE.RED;
				
				gemTypeArray[0, 1] = GEM_TYPE.YELLOW;
				gemTypeArray[1, 1] = GEM_TYPE.ORANGE;
				gemTypeArray[2, 1] = GEM_TYPE.YELLOW;
				gemTypeArray[3, 1] = GEM_TYPE.PURPLE;
				gemTypeArray[4, 1] = GEM_TYPE.GREEN;
				gemTypeArray[5, 1] = GEM_TYPE.GREEN;
				gemTypeArray[6, 1] = GEM_TYPE.PURPLE;
				gemTypeArray[7, 1] = GEM_TYPE.ORANGE;
				
				gemTypeArray[0, 2] = GEM_TYPE.RED;
				gemTypeArray[1, 2] = GEM_TYPE.ORANGE;
				gemTypeArray[2, 2] = GEM_TYPE.ORANGE;
				gemTypeArray[3, 2] = GEM_TYPE.PURPLE;
				gemTypeArray[4, 2] = GEM_TYPE.PURPLE;
				gemTypeArray[5, 2] = GEM_TYPE.ORANGE;
				gemTypeArray[6, 2] = GEM_TYPE.PURPLE;
				gemTypeArray[7, 2] = GEM_TYPE.YELLOW;
				
				gemTypeArray[0, 3] = GEM_TYPE.ORANGE;
				gemTypeArray[1, 3] = GEM_TYPE.GREEN;
				gemTypeArray[2, 3] = GEM_TYPE.YELLOW;
				gemTypeArray[3, 3] = GEM_TYPE.GREEN;
				gemTypeArray[4, 3] = GEM_TYPE.ORANGE;
				gemTypeArray[5, 3] = GEM_TYPE.PURPLE;
				gemTypeArray[6, 3] = GEM_TYPE.GREEN;
				gemTypeArray[7, 3] = GEM_TYPE.RED;
				
				gemTypeArray[0, 4] = GEM_TYPE.PURPLE;
				gemTypeArray[1, 4] = GEM_TYPE.ORANGE;
				gemTypeArray[2, 4] = GEM_TYPE.RED;
				gemTypeArray[3, 4] = GEM_TYPE.RED;
				gemTypeArray[4, 4] = GEM_TYPE.YELLOW;
				gemTypeArray[5, 4] = GEM_TYPE.RED;
				gemTypeArray[6, 4] = GEM_TYPE.ORANGE;
				gemTypeArray[7, 4] = GEM_TYPE.BLUE;
				
				gemTypeArray[0, 5] = GEM_TYPE.YELLOW;
				gemTypeArray[1, 5] = GEM_TYPE.PURPLE;
				gemTypeArray[2, 5] = GEM_TYPE.RED;
				gemTypeArray[3, 5] = GEM_TYPE.YELLOW;
				gemTypeArray[4, 5] = GEM_TYPE.YELLOW;
				gemTypeArray[5, 5] = GEM_TYPE.PURPLE;
				gemTypeArray[6, 5] = GEM_TYPE.GREEN;
				gemTypeArray[7, 5] = GEM_TYPE.PURPLE;
				
				gemTypeArray[0, 6] = GEM_TYPE.PURPLE;
				gemTypeArray[2, 6] = GEM_TYPE.PURPLE;
				gemTypeArray[4, 6] = GEM_TYPE.PURPLE;
				gemTypeArray[6, 6] = GEM_TYPE.RED;
				
				gemTypeArray[0, 7] = GEM_TYPE.ORANGE_VERTICAL;	
				gemTypeArray[1, 7] = GEM_TYPE.RED;
				gemTypeArray[2, 7] = GEM_TYPE.RED_BOMB;
				gemTypeArray[3, 7] = GEM_TYPE.YELLOW;
				gemTypeArray[4, 7] = GEM_TYPE.YELLOW_BOMB;
				gemTypeArray[5, 7] = GEM_TYPE.RED;
				gemTypeArray[6, 7] = GEM_TYPE.GREEN_VERTICAL;
				gemTypeArray[7, 7] = GEM_TYPE.GREEN;
				break;
			#endregion
				
			case 38:
			#region case 38
				// Row 0 sets only columns 2 and 5, row 1 sets columns 1 to 6, and rows 2 to 7 are
				// full.
				gemTypeArray[2, 0] = GEM_TYPE.ORANGE;
				gemTypeArray[5, 0] = GEM_TYPE.PURPLE;
				
				gemTypeArray[1, 1] = GEM_TYPE.ORANGE;
				gemTypeArray[2, 1] = GEM_TYPE.YELLOW;
				gemTypeArray[3, 1] = GEM_TYPE.PURPLE;
				gemTypeArray[4, 1] = GEM_TYPE.GREEN;
				gemTypeArray[5, 1] = GEM_TYPE.GREEN;
				gemTypeArray[6, 1] = GEM_TYPE.PURPLE;
				
				gemTypeArray[0, 2] = GEM_TYPE.GREEN;
				gemTypeArray[1, 2] = GEM_TYPE.YELLOW;
				gemTypeArray[2, 2] = GEM_TYPE.ORANGE;
				gemTypeArray[3, 2] = GEM_TYPE.GREEN;
				gemTypeArray[4, 2] = GEM_TYPE.RED;
				gemTypeArray[5, 2] = GEM_TYPE.RED;
				gemTypeArray[6, 2] = GEM_TYPE.GREEN;
				gemTypeArray[7, 2] = GEM_TYPE.PURPLE;
				
				gemTypeArray[0, 3] = GEM_TYPE.GREEN;
				gemTypeArray[1, 3] = GEM_TYPE.PURPLE;
				gemTypeArray[2, 3] = GEM_TYPE.ORANGE;
				gemTypeArray[3, 3] = GEM_TYPE.RED;
				gemTypeArray[4, 3] = GEM_TYPE.YELLOW;
				gemTypeArray[5, 3] = GEM_TYPE.ORANGE;
				gemTypeArray[6, 3] = GEM_TYPE.YELLOW;
				gemTypeArray[7, 3] = GEM_TYPE.YELLOW;
				
				gemTypeArray[0, 4] = GEM_TYPE.ORANGE;
				gemTypeArray[1, 4] = GEM_TYPE.RED;
				gemTypeArray[2, 4] = GEM_TYPE.PURPLE;
				gemTypeArray[3, 4] = GEM_TYPE.GREEN;
				gemTypeArray[4, 4] = GEM_TYPE.GREEN;
				gemTypeArray[5, 4] = GEM_TYPE.YELLOW;
				gemTypeArray[6, 4] = GEM_TYPE.RED;
				gemTypeArray[7, 4] = GEM_TYPE.YELLOW;
				
				gemTypeArray[0, 5] = GEM_TYPE.RED;
				gemTypeArray[1, 5] = GEM_TYPE.PURPLE;
				gemTypeArray[2, 5] = GEM_TYPE.RED;
				gemTypeArray[3, 5] = GEM_TYPE.YELLOW;
				gemTypeArray[4, 5] = GEM_TYPE.YELLOW;
				gemTypeArray[5, 5] = GEM_TYPE.PURPLE;
				gemTypeArray[6, 5] = GEM_TYPE.GREEN;
				gemTypeArray[7, 5] = GEM_TYPE.GREEN;
				
				gemTypeArray[0, 6] = GEM_TYPE.PURPLE;
				gemTypeArray[1, 6] = GEM_TYPE.BLUE;
				gemTypeArray[2, 6] = GEM_TYPE.ORANGE_VERTICAL;
				gemTypeArray[3, 6] = GEM_TYPE.YELLOW;
				gemTypeArray[4, 6] = GEM_TYPE.PURPLE;
				gemTypeArray[5, 6] = GEM_TYPE.RED_VERTICAL;
				gemTypeArray[6, 6] = GEM_TYPE.RED;
				gemTypeArray[7, 6] = GEM_TYPE.PURPLE;
				
				gemTypeArray[0, 7] = GEM_TYPE.ORANGE;
				gemTypeArray[1, 7] = GEM_TYPE.RED;
				gemTypeArray[2, 7] = GEM_TYPE.RED;
				gemTypeArray[3, 7] = GEM_TYPE.YELLOW;
				gemTypeArray[4, 7] = GEM_TYPE.YELLOW;
				gemTypeArray[5, 7] = GEM_TYPE.RED;
				gemTypeArray[6, 7] = GEM_TYPE.GREEN;
				gemTypeArray[7, 7] = GEM_TYPE.GREEN;	
				break;
			#endregion
		}
		
		// A new array is built on each call, so a caller may change the returned board without
		// affecting later calls.
		return gemTypeArray;
	}
	
	//tells whether the clicked location may be used in the showing tutorial
	public bool f_CanClick( Vector2i location )
	{
		// Filters board clicks for the showing step. T06 accepts only cells (1,3) and (1,4), T07
		// only (3,3) and (3,4), and T08 and T20 accept no cell at all. Every other state, NONE
		// included, accepts any cell.
		switch(m_ShowingTutorialType)
		{
		case TUTORIAL_TYPE.T06_MATCH3_TIME_1:
			if((location.x == 1 && location.y == 3) || (location.x == 1 && location.y == 4))
			{
				return true;
			}
			return false;
	
		case TUTORIAL_TYPE.T07_MATCH3_TIME_2:
			if((location.x == 3 && location.y == 3) || (location.x == 3 && location.y == 4))
			{
				return true;
			}
			return false;
			
		case TUTORIAL_TYPE.T08_CLICK_SKILL_BUTTON_AND_PLAY_SKILL_BLACK_HOLE:
		case TUTORIAL_TYPE.T20_PLAY_STUN_SKILL:
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Starts permissive, and only T11 and T01 narrow it. T11 needs the exact name btn1_skill_book,
	/// while T01 accepts any name that contains chip_. Contains is called on buttonName, so a null
	/// name throws while T01 shows. The != test simply rejects null.
	/// </summary>
	public bool f_CanProcessForWorldMapButton(string buttonName)
	{
		bool isProcess = true;
		
		if(m_ShowingTutorialType != TUTORIAL_TYPE.NONE)
		{
			switch(m_ShowingTutorialType)
			{
			case TUTORIAL_TYPE.T11_CLICK_SKILL_BOOK_BUTTON:
				if(buttonName != "btn1_skill_book")
				{
					isProcess = false;
				}
				break;
			case TUTORIAL_TYPE.T01_CLICK_CHIP_1_BUTTON:
				if(buttonName.Contains("chip_") == false)
				{
					isProcess = false;
				}
				break;
			}
		}
		
		return isProcess;
	}
	
	/// <summary>
	/// T04, T05 and T12 need an exact name. T02, T03, T13, T14, T16 and T17 accept any name
	/// containing their text, so a longer name that includes btn1_play still passes at T17. Steps
	/// with no case here, such as T15, allow every dialog button.
	/// </summary>
	public bool f_CanProcessForDialogButton(string buttonName)
	{
		bool isProcess = true;
		
		if(m_ShowingTutorialType != TUTORIAL_TYPE.NONE)
		{
			switch(m_ShowingTutorialType)
			{
			case TUTORIAL_TYPE.T02_CLICK_HELPER_BUTTON:
				if(buttonName.Contains("btn1_helper") == false)
				{
					isProcess = false;
				}
				break;
			case TUTORIAL_TYPE.T03_SELECT_HELPER:
				if(buttonName.Contains("btn1_choose") == false)
				{
					isProcess = false;
				}
				break;
			case TUTORIAL_TYPE.T04_BACK_START_GAME_DIALOG:
				if(buttonName != "btn1_close")
				{
					isProcess = false;
				}
				break;
			case TUTORIAL_TYPE.T05_CLICK_PLAY_BUTTON:
				if(buttonName != "btn1_play")
				{
					isProcess = false;
				}
				break;
				
						////////////////input_skill_episode_match3
			case TUTORIAL_TYPE.T12_SELECT_SKILL_1:
				if(buttonName != "btn5_lvl_0")
				{
					isProcess = false;
				}
				break;
			case TUTORIAL_TYPE.T13_EQUIP_SKILL:
				if(buttonName.Contains("btn1_select") == false)
				{
					isProcess = false;
				}
				break;
			case TUTORIAL_TYPE.T14_BACK_WORLD_MAP_TIME:
				if(buttonName.Contains("btn1_close") == false)
				{
					isProcess = false;
				}
				break;
				
			case TUTORIAL_TYPE.T16_CLICK_BUY_MANA_BOOSTER:
				if(buttonName.Contains("btn1_buy_booster1") == false)
				{
					isProcess = false;
				}
				break;
			case TUTORIAL_TYPE.T17_CLICK_PLAY_BUTTON:
				if(buttonName.Contains("btn1_play") == false)
				{
					isProcess = false;
				}
				break;
			}
		}
		
		return isProcess;
	}
	
	public bool f_CanProcessForGameplayButton(string buttonName)
	{		
		// btn_igm1 is refused while the last type's underlying value is below T21's. The test
		// compares enum order, not a specific step, and it applies whether or not a step is
		// currently showing.
		if(m_LastTutorialType < TUTORIAL_TYPE.T21_CREATE_GIANT_COMBO)
		{					
			if(buttonName == "btn_igm1")
			{
				return false;
			}
		}
		
		bool isProcess = true;
		
		if(m_ShowingTutorialType != TUTORIAL_TYPE.NONE)
		{
			// T08 needs the exact name btn3_helper, and T20 accepts any name containing
			// btn3_skill0. T18 and T19 refuse every gameplay button, so f_CloseAnyClick is the
			// only way past them.
			switch(m_ShowingTutorialType)
			{
			case TUTORIAL_TYPE.T08_CLICK_SKILL_BUTTON_AND_PLAY_SKILL_BLACK_HOLE:
				if(buttonName != "btn3_helper")
				{
					isProcess = false;
				}
				break;
			case TUTORIAL_TYPE.T20_PLAY_STUN_SKILL:
				if(buttonName.Contains("btn3_skill0") == false)
				{
					isProcess = false;
				}
				break;
			case TUTORIAL_TYPE.T18_MONSTER_TURN_GUIDE:
			case TUTORIAL_TYPE.T19_MAKE_SPECIAL_GEMS:				
				isProcess = false;
				break;
			}
		}
		
		return isProcess;
	}
	
	/////////////////////////////////////////////
	//----- Private, Function area
	/////////////////////////////////////////////	
	private void f_ShowTutorial(TUTORIAL_TYPE type)
	{
		// Closing the current step first marks it done, records it as last, and destroys its
		// prefab and camera. The new step therefore always starts from a clean scene and records
		// its predecessor.
		f_TurnOffTutorial();
		
		m_ShowingTutorialType = type;
		// The type is set before the buttons are switched because f_SetActiveButtons disables
		// gameplay buttons only for T06 and T07. f_TurnOffTutorial turns them back on with the
		// same type.
		f_SetActiveButtons(m_ShowingTutorialType, false);
		
		// After a turn-off the camera is null, so it is usually rebuilt here. The check keeps one
		// that survived a call to f_SetTutorialNumber, which clears the showing type without
		// destroying anything.
		if( m_TutorialCamera_GameObject == null )
		{
			m_TutorialCamera_GameObject = (GameObject)Instantiate( cResourceController.Instance.f_LoadPrefab("tutorial_camera") );
			// Orthographic size is half the visible height in world units, so dividing by 100 and
			// then by 2 makes one world unit equal 100 screen pixels. On a 1080 by 1920 screen the
			// size is 9.6.
			m_TutorialCamera_GameObject.camera.orthographicSize = Screen.height/100.0f/2.0f;
			Vector3 vecCam = m_TutorialCamera_GameObject.camera.transform.position;
			// Shifting the camera right by half the width and down by half the height puts its
			// top-left view corner at the prefab's original position. For 1080 by 1920 the shift
			// is +5.4 on x and -9.6 on y.
			vecCam.x += Screen.width/100.0f/2.0f;
			vecCam.y -= Screen.height/100.0f/2.0f;
			m_TutorialCamera_GameObject.camera.transform.position = vecCam;
		}
		
		// Each case logs a screen name and instantiates the matching prefab through
		// cResourceController. A type outside T01 to T22 leaves m_CurrentTutorial_GameObject null,
		// and the lines after the switch would throw, so only those types are passed in.
		switch(type)
		{
			case TUTORIAL_TYPE.T01_CLICK_CHIP_1_BUTTON:
				
			// LogScreen is called on the field directly, so a null googleAnalytics throws here
			// before the prefab is created.
			googleAnalytics.LogScreen("TUTORIAL_STEP_1");
			
			m_CurrentTutorial_GameObject = (GameObject)Instantiate( cResourceController.Instance.f_LoadPrefab("tutorial_step1") );
			break;
			
			case TUTORIAL_TYPE.T02_CLICK_HELPER_BUTTON:
			
			googleAnalytics.LogScreen("TUTORIAL_STEP_2");
			
			m_CurrentTutorial_GameObject = (GameObject)Instantiate( cResourceController.Instance.f_LoadPrefab("tutorial_step2") );
			break;
			
			case TUTORIAL_TYPE.T03_SELECT_HELPER:
			
			googleAnalytics.LogScreen("TUTORIAL_STEP_3");
			
			m_CurrentTutorial_GameObject = (GameObject)Instantiate( cResourceController.Instance.f_LoadPrefab("tutorial_step3") );
			break;
			
			case TUTORIAL_TYPE.T04_BACK_START_GAME_DIALOG:
			
			googleAnalytics.LogScreen("TUTORIAL_STEP_4");
			
			m_CurrentTutorial_GameObject = (GameObject)Instantiate( cResourceController.Instance.f_LoadPrefab("tutorial_step4") );
			break;
			
			case TUTORIAL_TYPE.T05_CLICK_PLAY_BUTTON:
			
			googleAnalytics.LogScreen("TUTORIAL_STEP_5");
			
			m_CurrentTutorial_GameObject = (GameObject)Instantiate( cResourceController.Instance.f_LoadPrefab("tutorial_step5") );
			break;
			
			
			case TUTORIAL_TYPE.T06_MATCH3_TIME_1:
			
			googleAnalytics.LogScreen("TUTORIAL_STEP_6");
			
			// T06 and T07 arrive here with the gameplay buttons already disabled by the
			// f_SetActiveButtons call above.
			m_CurrentTutorial_GameObject = (GameObject)Instantiate( cResourceController.Instance.f_LoadPrefab("tutorial_step6") );
			break;
			
			case TUTORIAL_TYPE.T07_MATCH3_TIME_2:
			
			googleAnalytics.LogScreen("TUTORIAL_STEP_7");
			
			m_CurrentTutorial_GameObject = (GameObject)Instantiate( cResourceController.Instance.f_LoadPrefab("tutorial_step7") );
			break;
			
			case TUTORIAL_TYPE.T08_CLICK_SKILL_BUTTON_AND_PLAY_SKILL_BLACK_HOLE:
			
			googleAnalytics.LogScreen("TUTORIAL_STEP_8");
			
			m_CurrentTutorial_GameObject = (GameObject)Instantiate( cResourceController.Instance.f_LoadPrefab("tutorial_step8") );
			break;
			
			case TUTORIAL_TYPE.T09_FINISH_TARGET_GUIDE:
			
			googleAnalytics.LogScreen("TUTORIAL_STEP_9");
			
			m_CurrentTutorial_GameObject = (GameObject)Instantiate( cResourceController.Instance.f_LoadPrefab("tutorial_step9") );
			break;
			
			case TUTORIAL_TYPE.T10_STAR_GUIDE:
			
			googleAnalytics.LogScreen("TUTORIAL_STEP_10");
			
			m_CurrentTutorial_GameObject = (GameObject)Instantiate( cResourceController.Instance.f_LoadPrefab("tutorial_step10") );
			break;
			
			
			case TUTORIAL_TYPE.T11_CLICK_SKILL_BOOK_BUTTON:
			
			googleAnalytics.LogScreen("TUTORIAL_STEP_11");
			
			m_CurrentTutorial_GameObject = (GameObject)Instantiate( cResourceController.Instance.f_LoadPrefab("tutorial_step11") );
			break;
			
			case TUTORIAL_TYPE.T12_SELECT_SKILL_1:
			
			googleAnalytics.LogScreen("TUTORIAL_STEP_12");
			
			m_CurrentTutorial_GameObject = (GameObject)Instantiate( cResourceController.Instance.f_LoadPrefab("tutorial_step12") );
			break;
			
			case TUTORIAL_TYPE.T13_EQUIP_SKILL:
			
			googleAnalytics.LogScreen("TUTORIAL_STEP_13");
			
			m_CurrentTutorial_GameObject = (GameObject)Instantiate( cResourceController.Instance.f_LoadPrefab("tutorial_step13") );
			break;
			
			
			case TUTORIAL_TYPE.T14_BACK_WORLD_MAP_TIME:
			
			googleAnalytics.LogScreen("TUTORIAL_STEP_14");
			
			m_CurrentTutorial_GameObject = (GameObject)Instantiate( cResourceController.Instance.f_LoadPrefab("tutorial_step14") );
			break;
			
			case TUTORIAL_TYPE.T15_CLICK_CHIP_2_BUTTON:
			
			googleAnalytics.LogScreen("TUTORIAL_STEP_15");
			
			m_CurrentTutorial_GameObject = (GameObject)Instantiate( cResourceController.Instance.f_LoadPrefab("tutorial_step15") );
			break;
			
			case TUTORIAL_TYPE.T16_CLICK_BUY_MANA_BOOSTER:
			
			googleAnalytics.LogScreen("TUTORIAL_STEP_16");
			
			m_CurrentTutorial_GameObject = (GameObject)Instantiate( cResourceController.Instance.f_LoadPrefab("tutorial_step16") );
			break;
			
			case TUTORIAL_TYPE.T17_CLICK_PLAY_BUTTON:
			
			googleAnalytics.LogScreen("TUTORIAL_STEP_17");
			
			m_CurrentTutorial_GameObject = (GameObject)Instantiate( cResourceController.Instance.f_LoadPrefab("tutorial_step17") );
			break;
			
			
			case TUTORIAL_TYPE.T18_MONSTER_TURN_GUIDE:
			
			googleAnalytics.LogScreen("TUTORIAL_STEP_18");
			
			m_CurrentTutorial_GameObject = (GameObject)Instantiate( cResourceController.Instance.f_LoadPrefab("tutorial_step18") );
			break;
			
			case TUTORIAL_TYPE.T19_MAKE_SPECIAL_GEMS:
			
			googleAnalytics.LogScreen("TUTORIAL_STEP_19");
			
			m_CurrentTutorial_GameObject = (GameObject)Instantiate( cResourceController.Instance.f_LoadPrefab("tutorial_step19") );
			break;
			
			case TUTORIAL_TYPE.T20_PLAY_STUN_SKILL:
			
			googleAnalytics.LogScreen("TUTORIAL_STEP_20");
			
			m_CurrentTutorial_GameObject = (GameObject)Instantiate( cResourceController.Instance.f_LoadPrefab("tutorial_step20") );
			break;
			
			
			case TUTORIAL_TYPE.T21_CREATE_GIANT_COMBO:
			
			googleAnalytics.LogScreen("TUTORIAL_STEP_21");
			
			m_CurrentTutorial_GameObject = (GameObject)Instantiate( cResourceController.Instance.f_LoadPrefab("tutorial_step21") );
			break;
			
			case TUTORIAL_TYPE.T22_MIX_MAGIC_WITH_ANY:
			
			googleAnalytics.LogScreen("TUTORIAL_STEP_22");
			
			// The final step. f_TurnOffTutorial ends the run when this prefab is closed, and
			// f_CloseAnyClick closes it on any click.
			m_CurrentTutorial_GameObject = (GameObject)Instantiate( cResourceController.Instance.f_LoadPrefab("tutorial_step22") );
			break;
			
		}
		
		// The prefab is scaled by _Scale on x and y, the same factor f_Private_GetPosition applies
		// to its pixel offsets, so size and placement stay in step. The z scale stays 1.
		m_CurrentTutorial_GameObject.transform.localScale = new Vector3(cGlobalSettings.Instance._Scale, cGlobalSettings.Instance._Scale, 1.0f);		
		// The position is read after m_ShowingTutorialType has been set, because
		// f_Private_GetPosition chooses its offsets from that field.
		m_CurrentTutorial_GameObject.transform.position = f_Private_GetPosition();
	}
	
	/// <summary>
	/// Only the two match-3 timing steps touch GS_GamePlay's buttons, and every other type is
	/// ignored. Because the show and turn-off paths call this with the same type, the disable and
	/// enable calls always come in pairs.
	/// </summary>
	private void f_SetActiveButtons(TUTORIAL_TYPE type, bool active)
	{
		if(type == TUTORIAL_TYPE.T06_MATCH3_TIME_1|| 
			type == TUTORIAL_TYPE.T07_MATCH3_TIME_2)
		{
			GS_GamePlay.Instance.f_SetActiveButtons(active);	
		}
	}
	
	private Vector3 f_Private_GetPosition()
	{			
		// Starts at x = -1000, z = 1 and adds offsets in world units, which are pixels divided by
		// 100 to match the camera. y is negated so that larger pixel values move down the screen.
		// Example for T01 on a 1080 by 1920 screen at scale 1: x = -1000 + (540 - 81) / 100 =
		// -995.41 and y = -(1920 - 240) / 100 = -16.8. With NONE, the base point is returned
		// unchanged.
		Vector3 position = new Vector3(-1000.0f, 0.0f, 1.0f);	
		
		switch(m_ShowingTutorialType)
		{
		case TUTORIAL_TYPE.T01_CLICK_CHIP_1_BUTTON:
			// T01 is anchored 81 scaled pixels left of the horizontal centre and 240 scaled pixels
			// above the bottom edge. T02 to T05 are measured from the screen centre instead.
			position.x += ((Screen.width * 0.5f - 81.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			position.y += -((Screen.height - 240.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			break;
		case TUTORIAL_TYPE.T02_CLICK_HELPER_BUTTON:
			position.x += ((Screen.width * 0.5f - 148.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			position.y += -((Screen.height * 0.5f + 90.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			break;
		case TUTORIAL_TYPE.T03_SELECT_HELPER:
			position.x += ((Screen.width * 0.5f + 240.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			position.y += -((Screen.height * 0.5f - 256.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			break;
		case TUTORIAL_TYPE.T04_BACK_START_GAME_DIALOG:
			position.x += ((Screen.width * 0.5f + 0.0f * cGlobalSettings.Instance._Scale) / 100.0f);
			position.y += -((Screen.height * 0.5f + 397.0f * cGlobalSettings.Instance._Scale) / 100.0f);
			break;
		case TUTORIAL_TYPE.T05_CLICK_PLAY_BUTTON:
			position.x += ((Screen.width * 0.5f + 100.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			position.y += -((Screen.height * 0.5f + 395.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			break;
			
			
		////////////////input_gameplay	
		case TUTORIAL_TYPE.T06_MATCH3_TIME_1:
			// Gameplay steps are measured from the board origin m_BoardX and m_BoardY in
			// cGlobalSettings rather than from the screen, so they follow the board wherever it is
			// laid out.
			position.x += ((cGlobalSettings.Instance.m_BoardX + 113.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			position.y += -((cGlobalSettings.Instance.m_BoardY + 286.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			break;
		case TUTORIAL_TYPE.T07_MATCH3_TIME_2:
			position.x += ((cGlobalSettings.Instance.m_BoardX + 254.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			position.y += -((cGlobalSettings.Instance.m_BoardY + 286.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			break;
		case TUTORIAL_TYPE.T08_CLICK_SKILL_BUTTON_AND_PLAY_SKILL_BLACK_HOLE:
			position.x += ((cGlobalSettings.Instance.m_BoardX + 284.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			position.y += -((cGlobalSettings.Instance.m_BoardY + 636.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			break;
		case TUTORIAL_TYPE.T09_FINISH_TARGET_GUIDE:
			position.x += ((cGlobalSettings.Instance.m_BoardX + 122.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			position.y += -((cGlobalSettings.Instance.m_BoardY + 632.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			break;
			
		case TUTORIAL_TYPE.T10_STAR_GUIDE:
			position.x += ((cGlobalSettings.Instance.m_BoardX + 510.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			// The negative term places T10 86 scaled pixels above the board origin and 510 scaled
			// pixels to its right.
			position.y += -((cGlobalSettings.Instance.m_BoardY - 86.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			break;
			
		////////////////input_skill_episode_match3
		case TUTORIAL_TYPE.T11_CLICK_SKILL_BOOK_BUTTON:
			// T11 uses 87 percent of the screen width without scaling, and sits 76.8 scaled pixels
			// above the bottom edge.
			position.x += ((Screen.width * 0.87f) / 100.0f); 
			position.y += -((Screen.height - 76.8f * cGlobalSettings.Instance._Scale) / 100.0f); 
			break;
		case TUTORIAL_TYPE.T12_SELECT_SKILL_1:
			position.x += ((Screen.width * 0.5f - 242.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			position.y += -((Screen.height * 0.5f - 70.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			break;
		case TUTORIAL_TYPE.T13_EQUIP_SKILL:
			position.x += ((Screen.width * 0.5f + 90.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			position.y += -((Screen.height * 0.5f + 155.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			break;
			
		case TUTORIAL_TYPE.T14_BACK_WORLD_MAP_TIME:
			position.x += ((Screen.width * 0.5f + 5.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			position.y += -((Screen.height * 0.5f + 424.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			break;
			
		////////////////input_worldmap	
		case TUTORIAL_TYPE.T15_CLICK_CHIP_2_BUTTON:
			position.x += ((Screen.width * 0.5f + 50.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			// T15 is measured from the bottom edge, 270 scaled pixels up, like T01.
			position.y += -((Screen.height - 270.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			break;
			
		////////////////input_manabooster
		case TUTORIAL_TYPE.T16_CLICK_BUY_MANA_BOOSTER:
			position.x += ((Screen.width * 0.5f - 190.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			position.y += -((Screen.height * 0.5f + 215.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			break;
		case TUTORIAL_TYPE.T17_CLICK_PLAY_BUTTON:
			// T17 uses exactly the same offsets as T05.
			position.x += ((Screen.width * 0.5f + 100.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			position.y += -((Screen.height * 0.5f + 395.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			break;
			
		
		////////////////input_gameplay---two
		case TUTORIAL_TYPE.T18_MONSTER_TURN_GUIDE:
			// The level 1 and level 2 steps go back to board-relative offsets. T18's negative term
			// puts it 42 scaled pixels above the board origin.
			position.x += ((cGlobalSettings.Instance.m_BoardX + 405.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			position.y += -((cGlobalSettings.Instance.m_BoardY - 42.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			break;
		case TUTORIAL_TYPE.T19_MAKE_SPECIAL_GEMS:
			position.x += ((cGlobalSettings.Instance.m_BoardX + 180.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			position.y += -((cGlobalSettings.Instance.m_BoardY + 340.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			break;
		case TUTORIAL_TYPE.T20_PLAY_STUN_SKILL:
			position.x += ((cGlobalSettings.Instance.m_BoardX + 365.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			position.y += -((cGlobalSettings.Instance.m_BoardY + 629.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			break;
			
		
		////////////////input_gameplay---three
		case TUTORIAL_TYPE.T21_CREATE_GIANT_COMBO:
			position.x += ((cGlobalSettings.Instance.m_BoardX + 288.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			position.y += -((cGlobalSettings.Instance.m_BoardY + 245.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			break;
		case TUTORIAL_TYPE.T22_MIX_MAGIC_WITH_ANY:
			position.x += ((cGlobalSettings.Instance.m_BoardX + 320.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			position.y += -((cGlobalSettings.Instance.m_BoardY + 340.0f * cGlobalSettings.Instance._Scale) / 100.0f); 
			break;
		}
		
		// For an unlisted type, including NONE, the result is the unmodified base point.
		return position;
	}
}
