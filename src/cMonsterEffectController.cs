/*
 * Drives a monster's Animator through the MONSTER_STATE values. f_SetMonsterState routes each
 * request to a guarded handler, and f_PlayAnimation is the only writer of the "switch" parameter
 * and m_State. A pending countdown is kept in m_IsCountingDown and m_CountingDownNumber so that
 * f_HurtDone can return to it.
 */
using UnityEngine;

public class cMonsterEffectController : MonoBehaviour {

	private cTextController m_SkillCountDown;
	private bool m_IsCountingDown;
	private int m_CountingDownNumber;
	
	private Animator m_Animator;
	
	MONSTER_STATE m_State;

	// Use this for initialization
	void Start () {

		string monsterName = gameObject.transform.parent.name;
		// Strips the 7-character "(Clone)" suffix, so "Slime(Clone)" becomes "Slime"; the object
		// must have a parent.
		if(monsterName.Contains("(Clone)"))
		{
			monsterName = monsterName.Substring(0, monsterName.Length - 7);
		}
		m_Animator = gameObject.GetComponent<Animator>();
	}
	
	/// <summary>
	/// After the hurt animation, shows the countdown again if one is pending; otherwise it goes
	/// back to idle only while the state is still HURT.
	/// </summary>
	public void f_HurtDone()
	{
		if(m_IsCountingDown)
		{
			f_PlayAnimation(MONSTER_STATE.COUNT_DOWN);
		}
		else if(m_State == MONSTER_STATE.HURT)
		{
			f_PlayAnimation(MONSTER_STATE.IDLE);
		}
	}

	public void f_SetMonsterState(MONSTER_STATE state, int countdown = 0)
	{
		switch(state)
		{
		case MONSTER_STATE.IDLE:
			f_SetIdle();
			break;
		case MONSTER_STATE.HURT:
			f_Hurt();
			break;
		case MONSTER_STATE.STUNED:
			f_Stuned();
			break;
		case MONSTER_STATE.PLAY_SKILL:
			f_PlaySkill();
			break;
		case MONSTER_STATE.USER_LOSE:
			f_UserLose();
			break;
		case MONSTER_STATE.MONSTER_DEAD:
			f_MonsterDead();
			break;
		case MONSTER_STATE.COUNT_DOWN:
			f_CountDown(countdown);
			break;
		}
	}

	void f_SetIdle()
	{
		m_IsCountingDown = false;
		f_PlayAnimation(MONSTER_STATE.IDLE);
	}

	void f_Hurt()
	{
		// MONSTER_DEAD and USER_LOSE act as end states here, in f_Stuned and in f_PlaySkill; dead
		// and lose also block each other.
		if(m_State == MONSTER_STATE.MONSTER_DEAD || m_State == MONSTER_STATE.USER_LOSE)
		{
			return;
		}
		cSoundController.Instance.f_PlayMusic("monster_hurt", false);
		
		// Only an idle or counting-down monster switches to the hurt animation; in other states
		// only the sound plays.
		if(m_State == MONSTER_STATE.IDLE || m_State == MONSTER_STATE.COUNT_DOWN)
		{
			f_PlayAnimation(MONSTER_STATE.HURT);
			if(!m_IsCountingDown)
			{
				m_IsCountingDown = m_State == MONSTER_STATE.COUNT_DOWN?true:false;
			}
		}
	}
	
	void f_Stuned()
	{
		if(m_State == MONSTER_STATE.MONSTER_DEAD || m_State == MONSTER_STATE.USER_LOSE)
		{
			return;
		}
		m_IsCountingDown = false;
		cSoundController.Instance.f_PlayMusic("stun", false);
		cSoundController.Instance.f_PlayMusic("monster_stuned", false);
		f_PlayAnimation(MONSTER_STATE.STUNED);
	}
	
	void f_PlaySkill()
	{
		if(m_State == MONSTER_STATE.MONSTER_DEAD || m_State == MONSTER_STATE.USER_LOSE)
		{
			return;
		}
		m_IsCountingDown = false;
		f_PlayAnimation(MONSTER_STATE.PLAY_SKILL);
	}
	
	void f_UserLose()
	{
		if(m_State == MONSTER_STATE.MONSTER_DEAD)
		{
			return;
		}
		m_IsCountingDown = false;
		f_PlayAnimation(MONSTER_STATE.USER_LOSE);
	}

	void f_MonsterDead()
	{
		if(m_State == MONSTER_STATE.USER_LOSE)
		{
			return;
		}
		m_IsCountingDown = false;
		f_PlayAnimation(MONSTER_STATE.MONSTER_DEAD);
	}
	
	void f_CountDown(int number)
	{
		m_CountingDownNumber = number;
		m_IsCountingDown = true;
		// While hurt, only the number and flag are stored, and f_HurtDone shows the countdown
		// afterwards.
		if(m_State == MONSTER_STATE.HURT)
		{
			return;
		}
		f_PlayAnimation(MONSTER_STATE.COUNT_DOWN);
	}

	void f_PlayAnimation(MONSTER_STATE state)
	{
		// With no Animator, or during a transition other than death, m_State is left unchanged, so
		// later guards still see the old state.
		if(m_Animator == null)
		{
			return;
		}

		//Skip while the animator is in a transition, except for death
		if(m_Animator.IsInTransition(0) && state != MONSTER_STATE.MONSTER_DEAD)
		{
			return;
		}

		m_Animator.SetInteger("switch", (int)state);

		//Update to get in the sate directly
		m_Animator.Update(0);

		if(state == MONSTER_STATE.COUNT_DOWN)
		{
			// The label is looked up once among all children, inactive ones included, and then
			// cached. If no child is named "txt_skill_turn", no number is shown.
			if(m_SkillCountDown == null)
			{
				cTextController[] listText = gameObject.transform.GetComponentsInChildren<cTextController>(true);
				foreach(cTextController text in listText)
				{
					if(text.gameObject.name == "txt_skill_turn")
					{
						m_SkillCountDown = text;
						break;
					}
				}
			}
			if(m_SkillCountDown != null)
			{
				m_SkillCountDown.f_SetValue(m_CountingDownNumber.ToString());
			}
		}

		m_State = state;
	}
}
