/*
 * Runs on a particle effect's GameObject to apply a sorting layer and order and to report when the
 * effect ends. Start sets them on a legacy ParticleRenderer if present, otherwise on the
 * ParticleSystem renderer. Only in the ParticleSystem case does Update poll it, and when it stops,
 * Update fires the callback, destroys the object and tells cEffectController by ID. OnDestroy
 * fires the callback if that has not happened yet.
 */
using UnityEngine;

public class cParticleController : MonoBehaviour
{
	public int m_SortingLayerOrder;
	public System.String
		m_SortingLayername = "GUI";

	private bool m_AlreadyCallback;
	private CallBackFunc_EffectDone m_CallBack;
	private int m_ID;
	private bool m_IsExit;


	private ParticleSystem m_particleSystem;
	public cParticleController()
	{
	}

	void Start()
	{
		ParticleRenderer particle = this.gameObject.GetComponent<ParticleRenderer>();
		if(particle != null)
		{
			particle.sortingLayerName 	= m_SortingLayername;
			particle.sortingOrder 		= m_SortingLayerOrder;
		}
		else
		{
			m_particleSystem = this.gameObject.GetComponent<ParticleSystem>();
			if(m_particleSystem != null)
			{
				m_particleSystem.renderer.sortingLayerName = m_SortingLayername;
				m_particleSystem.renderer.sortingOrder = m_SortingLayerOrder;
			}
		}
	}

	void OnApplicationQuit()
	{
		m_IsExit = true;
	}

	void OnDestroy()
	{
		if(!Application.isPlaying)
		{
			return;
		}

		if(m_IsExit)
		{
			return;
		}

		// m_AlreadyCallback keeps a callback already fired in Update from running again when that
		// destruction triggers OnDestroy. Outside GAMEPLAY the callback is marked done but
		// skipped.
		if(m_CallBack != null && m_AlreadyCallback == false)
		{
			m_AlreadyCallback = true;
			if(cMain.Instance.f_GetGameState() == GAME_STATE.GAMEPLAY)
			{
				m_CallBack();
			}
		}
	}

	void Update()
	{
		if(m_particleSystem != null)
		{
			if(m_particleSystem.isStopped)
			{
				if(m_CallBack != null)
				{
					m_AlreadyCallback = true;
					m_CallBack();
				}
				GameObject.Destroy(this.gameObject);
				cEffectController.Instance.f_DestroyEffectGameObject(m_ID);
			}
		}
	}

	public void f_SetEffectID(int id)
	{
		m_ID = id;
	}

	public void f_SetCallbackFunction(CallBackFunc_EffectDone callback)
	{
		m_CallBack = callback;
	}
}
