/*
 * Wraps one visual effect, either a sprite animation held in a cUnit under its own parent
 * GameObject or a particle prefab. Each constructor either builds the visuals at once or, for
 * pre-effects and delayed effects, only stores its parameters. In that case f_IsActiveDelayEffect
 * builds them once Time.time has passed the stored start time plus the delay. Pixel positions
 * become world positions by dividing by m_PixelPerUnit and negating y. The done-callback goes to
 * the unit's event controller or to a cParticleController, and f_UnloadResource tears the visuals
 * down, fires any callback still held and then starts the chained next effect.
 */
using UnityEngine;

public delegate void CallBackFunc_EffectDone();

public class cMyEffect
{
	enum MY_EFFECT_TYPE
	{
		ANIMATION = 0,
		PARTICLE
	};

	/// <summary>
	/// With isPreEffect true only the parameters are kept and m_DelayTime stays 0, so the first
	/// f_IsActiveDelayEffect call builds the animation.
	/// </summary>
	public cMyEffect(int id, string aniCtrlName, string spriteXName, Vector2i position, bool isPreEffect, CallBackFunc_EffectDone callbackFunc = null)
	{
		m_EffectType = MY_EFFECT_TYPE.ANIMATION;
		m_CallbackFunc = callbackFunc;

		if(isPreEffect)
		{
			//to register effect
			m_ID = id;
			m_AniCtrlName = aniCtrlName;
			m_SpriteXName = spriteXName;
			m_Position = position;
			m_StartTime = Time.time;
		}
		else
		{
			m_ID = id;
			m_AniCtrlName = aniCtrlName;
			m_Unit = new cUnit(spriteXName, aniCtrlName);
			m_Unit.f_SetLayer("GUI", 30);
			m_ParentGameObject = new GameObject();
			m_ParentGameObject.name = aniCtrlName + spriteXName + "_" + id;

			m_Unit.f_SetParent(m_ParentGameObject);

			// Needs m_ParentGameObject to exist; it sets the parent's world position, carrying the
			// parented unit with it.
			f_SetPositionCenter(position);

			//dang ky callback
			m_Unit._effectEventController.f_SetEffectID(m_ID);
			// The controller receives the ID and callback so it can report the animation's end;
			// this is the same ID that f_DestroyMe passes to cEffectController.
			m_Unit._effectEventController.f_SetCallbackFunction(m_CallbackFunc);

			// Hint animations keep the parent's default scale; every other animation gets the
			// global _Scale on x and y, with z scale 0.
			if(!aniCtrlName.Contains("anictrl_hint"))
			{
				m_ParentGameObject.transform.localScale = new Vector3(cGlobalSettings.Instance._Scale, cGlobalSettings.Instance._Scale, 0);
			}
		}
	}

	/// <summary>
	/// Builds a link in an effect chain: nextEffect is started by f_UnloadResource after this one
	/// is unloaded. With isPreEffect true nothing is created yet.
	/// </summary>
	public cMyEffect(int id, string aniCtrlName, string spriteXName, Vector2i position, cMyEffect nextEffect, bool isPreEffect)
	{
		m_EffectType = MY_EFFECT_TYPE.ANIMATION;
		m_ID = id;
		m_AniCtrlName = aniCtrlName;
		m_SpriteXName = spriteXName;
		m_Position = position;

		m_StartTime = Time.time;
		m_NextEffect = nextEffect;

		if(!isPreEffect)
		{
			m_NextEffect = nextEffect;
			m_Unit = new cUnit(spriteXName, aniCtrlName);
			m_Unit.f_SetLayer("GUI", 30);
			m_ParentGameObject = new GameObject();
			m_ParentGameObject.name = aniCtrlName + spriteXName + "_" + id;

			m_Unit.f_SetParent(m_ParentGameObject);

			f_SetPositionCenter(position);

			//dang ky callback
			m_Unit._effectEventController.f_SetEffectID(m_ID);
			m_Unit._effectEventController.f_SetCallbackFunction(m_CallbackFunc);

			if(!aniCtrlName.Contains("anictrl_hint"))
			{
				m_ParentGameObject.transform.localScale = new Vector3(cGlobalSettings.Instance._Scale, cGlobalSettings.Instance._Scale, 0);
			}
		}
	}

	/// <summary>
	/// Only records parameters, and the animation is created by f_IsActiveDelayEffect once
	/// delayTime seconds have passed. For example, delayTime 0.5 constructed at Time.time 10
	/// activates on the first poll at 10.5 or later.
	/// </summary>
	public cMyEffect(int id, string aniCtrlName, string spriteXName, Vector2i position, float delayTime)
	{
		m_EffectType = MY_EFFECT_TYPE.ANIMATION;
		m_ID = id;
		m_AniCtrlName = aniCtrlName;
		m_DelayTime = delayTime;
		m_SpriteXName = spriteXName;
		m_Position = position;
		m_StartTime = Time.time;
	}

	//particle
	public cMyEffect(int id, string particleName, Vector2i position, bool isPreEffect, CallBackFunc_EffectDone callbackFunc = null)
	{
		m_EffectType = MY_EFFECT_TYPE.PARTICLE;
		m_ID = id;
		m_CallbackFunc = callbackFunc;

		m_ParticleName = particleName;
		m_Position = position;
		if(!isPreEffect)
		{
			GameObject effect;
			// Names in this list come from cResourceController's pool; any other name is loaded
			// and instantiated fresh after a debug log.
			switch(particleName)
			{
				case "effect_blaster_horizon":
				case "effect_blaster_vertical":
				case "particle_blaster":
				case "particle_gems":
				case "particle_glass_break":
				case "particle_roots":
				case "particle_change_gem":
				case "particle_stones":
				case "particle_stone_0":
				case "particle_stone_1":
				case "particle_monster_hurt":
				case "particle_monster_bullet":
				case "particle_bomb_normal":
					effect = cResourceController.Instance.f_LoadParticleFromPool(particleName);
					break;
				default:
					cLog.Instance.f_Debug("Khong co particle nay trong Pool = " + particleName);
					effect	= (GameObject)GameObject.Instantiate(cResourceController.Instance.f_LoadParticle(particleName));
					break;
			}


			// Board pixels to world units with y flipped: position (200, 300) at 100 pixels per
			// unit gives (2, -3).
			Vector2 pos = new Vector2((float)position.x/(float)cGlobalSettings.Instance.m_PixelPerUnit, -((float)position.y/cGlobalSettings.Instance.m_PixelPerUnit));
			effect.transform.position	= pos;

			if(m_CallbackFunc != null)
			{
				cParticleController cp = effect.GetComponent<cParticleController>();
				if(cp != null)
				{
					
					cp.f_SetEffectID(m_ID);
					cp.f_SetCallbackFunction(m_CallbackFunc);

					// Ownership of the callback passes to the particle controller, and clearing it
					// keeps f_UnloadResource from firing it a second time. Without a
					// cParticleController the callback stays here.
					m_CallbackFunc = null;
				}
			}
		}
	}

	//particle no config
	public cMyEffect(int id, string particleName)
	{
		m_EffectType = MY_EFFECT_TYPE.PARTICLE;
		m_ID = id;
		m_ParticleName = particleName;
		GameObject.Instantiate(cResourceController.Instance.f_LoadParticle(particleName));

	}

	/// <summary>
	/// Same placement as the configured particle constructor, but always instantiated fresh and
	/// with no callback.
	/// </summary>
	public cMyEffect(int id, string particleName, Vector2i position)
	{
		m_EffectType = MY_EFFECT_TYPE.PARTICLE;
		m_ID = id;

		m_ParticleName = particleName;
		GameObject effect = (GameObject)GameObject.Instantiate(cResourceController.Instance.f_LoadParticle(particleName));

		Vector2 pos = new Vector2((float)position.x/(float)cGlobalSettings.Instance.m_PixelPerUnit, -((float)position.y/cGlobalSettings.Instance.m_PixelPerUnit));
		effect.transform.position	= pos;
	}

	#region ATTRIBUTION

	public int id
	{
		get
		{
			return m_ID;
		}
	}

	public string aniCtrlName
	{
		get
		{
			return m_AniCtrlName;
		}
	}

	public GameObject parentGameObject
	{
		get
		{
			return m_ParentGameObject;
		}
	}

	/// <summary>
	/// Particle effects ignore this. For animations m_Unit must already exist, which is not yet the
	/// case for a pre-effect or delayed effect before activation.
	/// </summary>
	public void f_SetLayer(BOARD_GEM_LAYOUT layer)
	{
		if(m_EffectType == MY_EFFECT_TYPE.ANIMATION)
		{
			m_Unit.f_SetLayer("GUI", (int)layer);
		}
	}

	/// <summary>
	/// Returns false while the delay is still running. Once the delay has passed, each call builds
	/// the unit or particle anew and returns true.
	/// </summary>
	public bool f_IsActiveDelayEffect()
	{
		if(Time.time - m_StartTime >= m_DelayTime)
		{
			//tao ra
			if(m_EffectType == MY_EFFECT_TYPE.ANIMATION)
			{
				m_Unit = new cUnit(m_SpriteXName, aniCtrlName);
				m_Unit.f_SetLayer("GUI", 30);
				m_ParentGameObject = new GameObject();
				m_ParentGameObject.name = aniCtrlName + m_SpriteXName + "_" + id;
				m_Unit.f_SetParent(m_ParentGameObject);
				f_SetPositionCenter(m_Position);

				//dang ky callback
				m_Unit._effectEventController.f_SetEffectID(m_ID);
				m_Unit._effectEventController.f_SetCallbackFunction(m_CallbackFunc);

				if(!aniCtrlName.Contains("anictrl_hint"))
				{
					m_ParentGameObject.transform.localScale = new Vector3(cGlobalSettings.Instance._Scale, cGlobalSettings.Instance._Scale, 0);
				}
			}
			else
			{
				// Delayed particles are always instantiated fresh, never taken from the pool.
				GameObject effect	= (GameObject)GameObject.Instantiate(cResourceController.Instance.f_LoadParticle(m_ParticleName));
				Vector2 pos = new Vector2((float)m_Position.x/(float)cGlobalSettings.Instance.m_PixelPerUnit, -((float)m_Position.y/cGlobalSettings.Instance.m_PixelPerUnit));
				effect.transform.position	= pos;
				if(m_CallbackFunc != null)
				{
					cParticleController cp = effect.GetComponent<cParticleController>();
					if(cp != null)
					{
						cp.f_SetEffectID(m_ID);
						cp.f_SetCallbackFunction(m_CallbackFunc);
						m_CallbackFunc = null;
					}
				}
				return true;
			}
			return true;
		}
		else
		{
			return false;
		}

	}

	/// <summary>
	/// Releases the unit and parent object and recurses down the m_NextEffect chain, without firing
	/// any callback or starting the next effect.
	/// </summary>
	public void f_UnloadResource_NoCallBack()
	{
		if(m_Unit != null)
		{
			m_Unit.f_UnloadResource();
			m_Unit = null;
		}

		if(m_ParentGameObject != null)
		{
			GameObject.Destroy(m_ParentGameObject);
			m_ParentGameObject = null;
		}			

		if(m_NextEffect != null)
		{
			m_NextEffect.f_UnloadResource_NoCallBack();
		}
	}

	/// <summary>
	/// Visuals are freed first, then the callback runs, then the next effect is activated.
	/// </summary>
	public void f_UnloadResource()
	{
		if(m_Unit != null)
		{
			m_Unit.f_UnloadResource();
			m_Unit = null;
		}

		if(m_ParentGameObject != null)
		{
			GameObject.Destroy(m_ParentGameObject);
			m_ParentGameObject = null;
		}

		//animation done call back
		if(m_CallbackFunc != null)
		{
			m_CallbackFunc();
		}

		if(m_NextEffect != null)
		{
			// The next effect builds only if its own delay has elapsed since it was constructed.
			// The return value is ignored, so a next effect still waiting is not retried here.
			m_NextEffect.f_IsActiveDelayEffect();
		}
	}

	/// <summary>
	/// Does nothing for particle effects or for effects not yet activated, since they have no unit.
	/// </summary>
	public void f_DestroyMe()
	{
		if(m_Unit == null)
		{
			return;
		}

		// Moves the effect off-screen before destruction: (-1000, -1000) pixels at 100 pixels per
		// unit lands at world (-10, 10).
		f_SetPositionCenter(new Vector2i(-1000,-1000));

		cEffectController.Instance.f_DestroyEffectGameObject(m_ID);
	}

	public void f_RotateCenter(float angle)
	{
		m_ParentGameObject.transform.Rotate(0, 0, angle);
	}

	/// <summary>
	/// Keeps the parent's current z and replaces x and y with the converted pixel position;
	/// m_ParentGameObject must not be null.
	/// </summary>
	public void f_SetPositionCenter(Vector2i position)
	{
		Vector3 revisedPosition = m_ParentGameObject.transform.position;
		revisedPosition.x = f_ChangePixelToUnit(position.x);
		revisedPosition.y = -f_ChangePixelToUnit(position.y);
		m_ParentGameObject.transform.position = revisedPosition;
	}

	#endregion

	#region PRIVATE_FUNCTIONS

	private float f_ChangePixelToUnit(float pixel)
	{
		return pixel / cGlobalSettings.Instance.m_PixelPerUnit;
	}
	#endregion

	#region ATTRIBUTION

	private cUnit m_Unit;
	private GameObject m_ParentGameObject;

	private int m_ID;
	private CallBackFunc_EffectDone m_CallbackFunc;
	/// <summary>
	/// Time.time at construction; together with m_DelayTime it decides when f_IsActiveDelayEffect
	/// builds the effect.
	/// </summary>
	private float m_StartTime;
	private float m_DelayTime;
	private string m_SpriteXName;
	private string m_ParticleName;

	private Vector2i m_Position;
	private MY_EFFECT_TYPE m_EffectType;
	/// <summary>
	/// Effect activated after this one is unloaded; unloading without callback walks this chain
	/// instead.
	/// </summary>
	private cMyEffect m_NextEffect;
	private string m_AniCtrlName;

	#endregion
}
