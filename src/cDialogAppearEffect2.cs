/*
 * Reports an appear effect as running until f_EffectDone is called. When hasScroll is set, Start
 * and f_Close turn the scroll camera off and f_EffectDone turns it back on.
 */
using UnityEngine;

public class cDialogAppearEffect2 : MonoBehaviour
{
	public bool 	hasScroll;
	private bool	m_IsMoving = true;

	public bool _IsMoving
	{
		get{ return m_IsMoving;}
	}


	// Use this for initialization
	void Start () 
	{
		if(hasScroll)
		{
			cMain.Instance.f_SetScrollCamera (false);

		}

	}
	
	
	public void f_Close()
	{
		if(hasScroll)
		{
			cMain.Instance.f_SetScrollCamera (false);
		}

	}

	public void f_EffectDone()
	{
		m_IsMoving = false;

		if(hasScroll)
		{
			cMain.Instance.f_SetScrollCamera (true);
		}

	}



}
