/*
 * Handles the end-of-effect and sound steps of an effect object. Some steps hand the object, or
 * its parent, to cResourceController for destruction; one asks cEffectController to destroy by the
 * stored ID; several also run the stored callback.
 */
using UnityEngine;

public class cEffectEventController : MonoBehaviour {

	/// <summary>
	/// Set the first time the callback runs, so later done-steps on the same object do not invoke
	/// it again.
	/// </summary>
	private bool m_AlreadyCallback = false;
	private CallBackFunc_EffectDone m_CallBack;
	private int m_ID;

	public void f_SetEffectID(int id)
	{
		m_ID = id;
	}
	
	public void f_SetCallbackFunction(CallBackFunc_EffectDone callback)
	{
		m_CallBack = callback;
	}

	public void f_EffectDone()
	{
		// Destroys by the ID given to f_SetEffectID; if that was never called the ID is zero.
		cEffectController.Instance.f_DestroyEffectGameObject(m_ID);
	}

	public void f_EffectDone_DisableAnimator ()
	{
		//Disable the animator 
		Animator animator = gameObject.GetComponent<Animator>();
		if(animator != null)
		{
			animator.enabled = false;
		}

		//Callback
		f_CallBack();
	}

	public void f_EffectDone_DestroyAndCallback ()
	{
		//Destroy me
		if(transform.parent != null)
		{
			cResourceController.Instance.f_DestroyGameObject(transform.parent.gameObject);
		}
		else
		{
			cResourceController.Instance.f_DestroyGameObject(gameObject);
		}

		//Callback
		f_CallBack();
		
	}

	public void f_EffectDone_Destroy()
	{
		if(transform.parent != null)
		{
			cResourceController.Instance.f_DestroyGameObject(transform.parent.gameObject);
		}
		else
		{
			cResourceController.Instance.f_DestroyGameObject(gameObject);
		}
	}
	
	public void f_Effect_PlayStarSound1()
	{
		cSoundController.Instance.f_PlayMusic("stars_one", true);
	}
	
	public void f_Effect_PlayStarSound2()
	{
		cSoundController.Instance.f_PlayMusic("stars_two", true);
	}
	
	public void f_Effect_PlayStarSound3()
	{
		cSoundController.Instance.f_PlayMusic("stars_three", true);
	}
	
	public void f_Effect_PlaySoundWin()
	{
		cSoundController.Instance.f_PlayMusic("win", true);
	}
	
	public void f_SwitchBoosterInfoEffectDone()
	{
		cDialogController.Instance.f_SwitchBoosterInfo_EffectDone(gameObject);

		//Callback
		f_CallBack();
	}

	public void f_TextEffectDone()
	{
		cEffectController.Instance.f_EffectTextDone();

		//Destroy me
		if(transform.parent != null)
		{
			cResourceController.Instance.f_DestroyGameObject(transform.parent.gameObject);
		}
		else
		{
			cResourceController.Instance.f_DestroyGameObject(gameObject);
		}

		//Callback
		f_CallBack();
	}
	
	/// <summary>
	/// Runs m_CallBack at most once per component; a null callback is skipped without setting the
	/// flag, so a callback set later can still run once.
	/// </summary>
	void f_CallBack()
	{
		if(m_CallBack != null)
		{
			if(m_AlreadyCallback == false)
			{
				m_AlreadyCallback = true;
				m_CallBack();
			}
		}
	}
}
