/*
 * Counts down the player's remaining moves or seconds for the playing level and shows the value on
 * a text label and a mask. f_Initiation reads the level data and picks time mode when any target
 * is a TIME target, otherwise move mode. In time mode, the remaining time is derived from a start
 * timestamp, and pauses and open dialogs push that timestamp later so they are not counted.
 * f_Time_Upgrade recomputes the time and f_Move_Upgrade spends one move. The freeze sub mode
 * pauses the clock, and isDone is set once moves or time run out.
 */
using UnityEngine;

public class cMoveTimeSupporter
{
	// Time
	private float m_StartTime;
	private float m_TotalTime;
	private float m_RemainTime;

	private bool m_IsPausing;
	private float m_StartPauseTime;

	/// <summary>
	/// Timestamp of the last time-gem grant, shifted together with the start time on pauses and
	/// dialogs.
	/// </summary>
	private float m_LastTimeGetMoreTimeGem;

	/// <summary>
	/// A negative value means no dialog is being tracked; otherwise it holds the time the open
	/// dialog was first seen.
	/// </summary>
	private float m_StartDialogTime = -1f;

	// Moves
	private int m_TotalMove;
	private int m_RemainMove;

	private cTextController m_TextControll;
	private GameObject m_UserMoveTimeMask;
	private GameObject m_SubModeIcon;
	/// <summary>
	/// Multiplier for the mask's y scale in f_Show_Mask.
	/// </summary>
	private float m_TotalUserHPScale = 1f;

	private MOVE_TIME_TYPE m_MoveTimeType_Main = MOVE_TIME_TYPE.MOVES;
	private MOVE_TIME_TYPE m_MoveTimeType_Sub = MOVE_TIME_TYPE.NONE;
	private bool m_IsDone;

	//============================================
	public bool isTimeMode
	{
		get
		{
			return (m_MoveTimeType_Main == MOVE_TIME_TYPE.TIME);
		}
	}

	public bool isDone
	{
		get
		{
			return m_IsDone;
		}
	}

	public float remainTime
	{
		get
		{
			return m_RemainTime;
		}
	}

	public float remainMove
	{
		get
		{
			return m_RemainMove;
		}
	}
	//============================================
	public void f_Initiation()
	{
		GAMEPLAY_DATA data = cDataManager.Instance.m_GameplayDataManager.f_GetData_PlayingLevel();

		m_MoveTimeType_Main = MOVE_TIME_TYPE.MOVES;

		// check if main is move or not
		for(int cv = 0; cv < data.m_TargetDataList.Count; cv++)
		{
			if(data.m_TargetDataList[cv].m_Type == TARGET_TYPE.TIME)
			{
				m_MoveTimeType_Main = MOVE_TIME_TYPE.TIME;
			}
		}

		switch(m_MoveTimeType_Main)
		{
		case MOVE_TIME_TYPE.MOVES:
			{
				m_TotalMove = data.m_NumberOfMoves;
				m_RemainMove = m_TotalMove;
			}
			break;
		case MOVE_TIME_TYPE.TIME:
			{
				m_StartTime = Time.time;
				// In time mode, the level's move count is used as the number of seconds.
				m_TotalTime = data.m_NumberOfMoves;
				m_RemainTime = m_TotalTime;

				m_LastTimeGetMoreTimeGem = Time.time;
			}
			break;
		}

		m_IsDone = false;
	}

	//============================================
	public void f_ResetStartTime()
	{
		// Restarts the clock with the full total time, including any time added before.
		m_StartTime = Time.time;
		m_RemainTime = m_TotalTime;

		m_LastTimeGetMoreTimeGem = Time.time;
	}

	//============================================
	public void f_ResetValuesForRetry()
	{
		// Initiation re-reads the level, so m_SubModeIcon must be set before a retry, or its
		// SetActive below throws.
		f_Initiation();

		m_SubModeIcon.SetActive(false);
		m_MoveTimeType_Sub = MOVE_TIME_TYPE.NONE;
		m_IsPausing = false;

		f_Show_MoveTime();
	}

	//============================================
	public void f_SetTimeTextControll(cTextController textCtrl)
	{
		m_TextControll = textCtrl;

		f_Show_MoveTime();
	}

	//============================================
	public void f_SetMoveTimeMask(GameObject tGameObject)
	{
		m_UserMoveTimeMask = tGameObject;
	}

	//============================================
	public void f_SetSubModeIcon(GameObject tGameObject)
	{
		m_SubModeIcon = tGameObject;
	}

	//============================================
	public float f_GetRemainMoveTime()
	{
		switch(m_MoveTimeType_Main)
		{
		case MOVE_TIME_TYPE.MOVES:
			return m_RemainMove;
		case MOVE_TIME_TYPE.TIME:
			return m_RemainTime;
		}

		return 0;
	}

	//============================================
	public void f_SetHurrah()
	{
		// Ends the round at once and shows zero remaining.
		m_IsDone = true;

		switch(m_MoveTimeType_Main)
		{
		case MOVE_TIME_TYPE.MOVES:
			{
				m_RemainMove = 0;
			}
			break;
		case MOVE_TIME_TYPE.TIME:
			{
				m_RemainTime = 0;
			}
			break;
		}
	
		f_Show_MoveTime();
	}

	//============================================
	public void f_SetSubMode(MOVE_TIME_TYPE type, int skillID)
	{
		switch(type)
		{
		case MOVE_TIME_TYPE.NONE:
		case MOVE_TIME_TYPE.MOVES:
		case MOVE_TIME_TYPE.TIME:
			{

			}
			break;
		case MOVE_TIME_TYPE.X2:
		case MOVE_TIME_TYPE.FREEZE_MOVES:
			{
				int skillUpgradeID = cDataManager.Instance.m_UserSkillDataManager.f_GetLevelSkillID(skillID);

				m_SubModeIcon.SetActive(true);
				SpriteRenderer icon = m_SubModeIcon.GetComponent<SpriteRenderer>();
				// X2 and freeze both show the skill's icon, but only freeze is stored as the sub
				// mode and, in time mode, pauses the clock.
				icon.sprite = cResourceController.Instance.f_LoadSprite( cConverter.Instance.f_ConvertSkillToSpriteName(skillID, skillUpgradeID) );

				if(type == MOVE_TIME_TYPE.FREEZE_MOVES)
				{
					m_MoveTimeType_Sub = type;

					if(isTimeMode)
					{
						f_Time_Pause();
					}
				}
			}
			break;
		}
	}

	//============================================
	public void f_UnSetSubMode()
	{
		if(m_MoveTimeType_Sub == MOVE_TIME_TYPE.FREEZE_MOVES && isTimeMode)
		{
			f_Time_UnPause();
		}

		m_MoveTimeType_Sub = MOVE_TIME_TYPE.NONE;
		m_SubModeIcon.SetActive(false);

		// Puts the real remaining value back on the label, replacing any count shown by
		// f_SetCountingSubMode.
		if(isTimeMode)
		{
			m_TextControll.f_SetText((int)m_RemainTime + "");
		}
		else
		{
			m_TextControll.f_SetText(m_RemainMove + "");
		}
	}

	//============================================
	public void f_SetCountingSubMode(int count)
	{
		m_TextControll.f_SetText(count + "");
	}

	//============================================
	public bool f_IsGetTimeGem()
	{
		if(!isTimeMode)
		{
			return false;
		}

		// Returns true at most once per m_TimeToAddMoreTime seconds, because the timer restarts on
		// each grant.
		if(Time.time - m_LastTimeGetMoreTimeGem >= cGlobalSettings.Instance.m_TimeToAddMoreTime)
		{
			m_LastTimeGetMoreTimeGem = Time.time;
			return true;
		}

		return false;
	}

	//============================================
	public void f_Time_Upgrade()
	{
		if(m_IsDone)
		{
			return;
		}

		if(m_IsPausing)
		{
			return;
		}

		// While a dialog is open the clock is frozen, and the first frame with a dialog records
		// when it opened.
		if(cDialogController.Instance.f_HasDialog())
		{
			if(m_StartDialogTime < 0)
			{
				m_StartDialogTime = Time.time;
			}

			return;
		}
		else
		{
			if(m_StartDialogTime > 0 && m_RemainTime < m_TotalTime) // chi tru gio neu de trong game
			{
				// Example: a dialog opened at 40 s and closed at 50 s moves the start time 10 s
				// later, so the remaining time resumes where it stopped.
				m_StartTime += (Time.time - m_StartDialogTime);
				m_LastTimeGetMoreTimeGem += (Time.time - m_StartDialogTime);
				m_StartDialogTime = -1;
			}
		}

		float passedTime = Time.time - m_StartTime;
		float previousTime = m_RemainTime;

		m_RemainTime = m_TotalTime - passedTime;

		// The label refreshes only when the whole-second part changes, for example from 10.2 to
		// 9.9.
		if((int)m_RemainTime != (int)previousTime)
		{
			f_Show_MoveTime();
		}

		// The warning music starts on the update where the count drops from 6 to 5.
		if((int)previousTime == 6 && (int)m_RemainTime == 5)
		{
			cSoundController.Instance.f_PlayMusic("time_running_low", true);
		}

		// Time is over once less than one second remains, because the value is truncated.
		if((int)m_RemainTime <= 0)
		{
			m_IsDone = true;
			cSoundController.Instance.f_PlayMusic("time_out", true);
		}
	}

	//============================================
	public void f_Time_Pause()
	{
		if(!m_IsPausing) // Chua pause
		{
			m_IsPausing = true;

			m_StartPauseTime = Time.time;
		}
	}

	//============================================
	public void f_Time_UnPause()
	{
		if(m_IsPausing) // dang pause
		{
			m_IsPausing = false;

			float pauseStayTime = Time.time - m_StartPauseTime;

			// The shift only applies once the remaining time has dropped below the total.
			if(m_RemainTime < m_TotalTime)
			{
				m_StartTime += pauseStayTime;
				m_LastTimeGetMoreTimeGem += pauseStayTime;
			}
		}
	}

	//============================================
	public void f_Time_AddMore(float moreTime)
	{
		// The remaining time is total minus elapsed, so raising the total raises it on the next
		// f_Time_Upgrade.
		m_TotalTime += moreTime;
	}

	//============================================
	public void f_Time_AddMoreBooster(float moreTime)
	{
		m_TotalTime += moreTime;

		m_TextControll.f_SetText((int)m_TotalTime + "");
	}

	//============================================
	public void f_Move_Upgrade()
	{
		if(m_IsDone)
		{
			return;
		}

		if(m_IsPausing)
		{
			return;
		}

		m_RemainMove--;

		// The count is clamped at zero, and reaching zero ends the round.
		if(m_RemainMove <= 0)
		{
			m_RemainMove = 0;
			m_IsDone = true;
		}

		f_Show_MoveTime();
	}

	//============================================
	public void f_Move_AddMoreAndContinueGame(int moreMove)
	{
		// Clears the done flag so moves can be spent again.
		m_IsDone = false;
		m_RemainMove += moreMove;

		f_Show_MoveTime();
	}

	//============================================
	private void f_Show_MoveTime()
	{
		if(m_TextControll == null)
		{
			return;
		}

		switch(m_MoveTimeType_Main)
		{
		case MOVE_TIME_TYPE.MOVES:
			{
				m_TextControll.f_SetText(m_RemainMove + "");

				f_Show_Mask(m_RemainMove, m_TotalMove); 
			}
			break;
		case MOVE_TIME_TYPE.TIME:
			{
				m_TextControll.f_SetText((int)m_RemainTime + "");

				f_Show_Mask(m_RemainTime, m_TotalTime);
			}
			break;
		}
	}

	//============================================
	private void f_Show_Mask(float currentNumber, float totalNumber)
	{
		if(m_UserMoveTimeMask == null)
		{
			return;
		}

		// Example: 15 of 20 moves gives 0.75, so the mask's y scale becomes 0.25 times
		// m_TotalUserHPScale. A zero total gives a float infinity or NaN, not an exception.
		float now = currentNumber / totalNumber;

		Vector3 tScale = m_UserMoveTimeMask.transform.localScale;
		tScale.y = (1f - now) * m_TotalUserHPScale;
		m_UserMoveTimeMask.transform.localScale = tScale;
	}
}
