/*
 * Moves sprites or particle objects in straight lines from a source point to one or more
 * destinations at a fixed pixel speed. Each constructor precomputes a flight time and a velocity
 * per destination into ONE_MOVE_DATA entries. f_Draw must then run every frame to place each
 * entry, optionally scale and spin it, and release it when its time is up. The delayed
 * constructors start entries one after another and report each arrival through the realtime
 * callback. f_UnloadResource releases everything and runs the done callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class cMoveEffect {

	/// <summary>
	/// One entry per destination. Because this is a struct, any change made on a local copy must be
	/// written back into m_DataList to last.
	/// </summary>
	private struct ONE_MOVE_DATA
	{
		public Vector2i m_Destposition;
		public float m_DeltaX;
		public float m_DeltaY;
		
		public float m_TotalTime;
		
		public float m_RotationAngle;	//rotate speed according to delta time
		
		public cUnit m_SpriteX;
		public bool m_IsDone;
		public GameObject m_GameObject_Particle;

		public float m_DelayTime;
		public float m_StartTime;
		public bool m_IsHasDelay;
		public bool m_IsGenerated;

		public float m_Angle;
		public bool m_IsHasAngle;

		public void f_Initiation()
		{
			m_DeltaX = 0.0f;
			m_DeltaY = 0.0f;
			m_TotalTime = 0.0f;
			m_RotationAngle = 0.0f;
			
			m_SpriteX = null;
			m_IsDone = false;
			m_GameObject_Particle = null;

			m_IsHasDelay = false;
			m_IsGenerated = false;
			m_DelayTime = 0.0f;
			m_StartTime = 0.0f;
		
			m_IsHasAngle = false;
			m_Angle = 0.0f;
		}
		
		public void f_UnloadResource()
		{
			if(m_SpriteX != null)
			{
				m_SpriteX.f_UnloadResource();
				m_SpriteX = null;
			}
			if(m_GameObject_Particle != null)
			{
				GameObject.Destroy(m_GameObject_Particle);
				m_GameObject_Particle = null;
			}
		}

		public void f_SetDelay(float delay)
		{
			m_DelayTime = delay;
			m_IsHasDelay = true;
		}

		public void f_SetAngle(float angle)
		{
			m_Angle = angle;
			m_IsHasAngle = true;
		}

		/// <summary>
		/// Sprites take pixel coordinates directly. Particles are converted to world units with y
		/// negated, so with m_PixelPerUnit 100 the point (200, 300) becomes (2, -3).
		/// </summary>
		public void f_SetPositionCenter(Vector2 position)
		{
			if(m_SpriteX != null)
			{
				m_SpriteX.f_SetPositionCenter(new Vector2i(position));
			}
			if(m_GameObject_Particle != null)
			{
				position.x /= cGlobalSettings.Instance.m_PixelPerUnit;
				position.y = -position.y/cGlobalSettings.Instance.m_PixelPerUnit;
				m_GameObject_Particle.transform.position = position;
			}
		}

		/// <summary>
		/// Passes the elapsed fraction of the flight to f_FixScale; for example 0.25 after a
		/// quarter of m_TotalTime at _Scale 1.
		/// </summary>
		public void f_SetScale(float deltaTime)
		{
			if(m_SpriteX != null)
			{
				m_SpriteX.f_FixScale(deltaTime/m_TotalTime);
			}
		}

		/// <summary>
		/// Each frame adds Time.deltaTime/m_TotalTime of a full turn, so the sprite spins about 360
		/// degrees over the flight. With m_TotalTime 0.5, a 0.02 s frame adds 14.4 degrees.
		/// </summary>
		public void f_SetRotate()
		{
			if(m_SpriteX != null)
			{
				float angle = Time.deltaTime/m_TotalTime*360;
				m_SpriteX.f_RotateCenter(angle);
			}
		}
		
	}
	
	//Attributes
	private float m_StartTime;
	private Vector2 m_SourcePosition;

	/// <summary>
	/// Pixels per second. The 1200 default is kept only for "effect_magic0"; the constructors swap
	/// in one of the speeds below according to the sprite name.
	/// </summary>
	private int m_TotalPixelPerSecond = 1200;
	private int m_ThrowPixelPerSecond = 600;
	private int m_ParticlePixelPerSecond = 1200;
	private int m_MultiParticlePixelPerSecond = 900;

	private bool m_IsRotateAndScale;

	private string m_SpriteName;

	/// <summary>
	/// Filled only in multi-source mode, where entry i starts at element i.
	/// </summary>
	private List<Vector2> m_SourcePositionList = new List<Vector2>();
	
	//Precalliculated values
	private List<ONE_MOVE_DATA> m_DataList = new List<ONE_MOVE_DATA>();

	private bool m_IsMultiSource;

	//Callback
	private CallBackFunc_EffectDone m_CallBackFunc_EffectDone;
	private CallBackFunc_EffectDoneRealtime m_CallBackFunc_DestroyRealtime;

	public cMoveEffect (Vector2i sourcePosition, List<Vector2i> destPositionList, string spriteName, bool isRotateAndScale, CallBackFunc_EffectDone callback)
	{
		m_CallBackFunc_EffectDone = callback;
		m_StartTime = Time.time;
		m_SpriteName = spriteName;
		m_SourcePosition = sourcePosition.vector2;
		m_IsRotateAndScale = isRotateAndScale;
		
		// "effect_magic0" keeps 1200 and other names drop to 600. Any name containing "particle_"
		// is then set to 1200, overriding the previous step.
		if (spriteName != "effect_magic0")
		{
			m_TotalPixelPerSecond = m_ThrowPixelPerSecond;
		}
		
		if(spriteName.Contains("particle_"))
		{
			m_TotalPixelPerSecond = m_ParticlePixelPerSecond;
		}
		
		for (int i = 0; i < destPositionList.Count; i++)
		{
			ONE_MOVE_DATA data;
			data = new ONE_MOVE_DATA();
			data.f_Initiation();
			
			data.m_Destposition = destPositionList[i];
			// Flight time is distance divided by speed times _Scale. From (0,0) to (300,400) at
			// 600 px/s and _Scale 1, the distance is 500, the time is about 0.833 s and the
			// velocity is (360, 480) px/s.
			data.m_TotalTime = new Vector2(destPositionList[i].x - sourcePosition.x, destPositionList[i].y - sourcePosition.y).magnitude/(m_TotalPixelPerSecond * cGlobalSettings.Instance._Scale);
			data.m_DeltaX = (destPositionList[i].x - sourcePosition.x)/data.m_TotalTime;
			data.m_DeltaY = (destPositionList[i].y - sourcePosition.y)/data.m_TotalTime;
			
			if(spriteName.Contains("particle_"))
			{
				data.m_GameObject_Particle = (GameObject)GameObject.Instantiate(cResourceController.Instance.f_LoadParticle(m_SpriteName));
				data.f_SetPositionCenter (m_SourcePosition);
			}
			else
			{
				data.m_SpriteX = new cUnit(UNIT_TYPE.STATIC_SPRITE, spriteName);
				data.m_SpriteX.f_SetLayer("GUI", 30);
				data.m_SpriteX.f_SetPositionCenter(sourcePosition);
				// Only "effect_magic0" is turned to face its destination.
				if(spriteName == "effect_magic0")
				{
					data.m_SpriteX.f_RotateCenter(f_CalculateAngle(sourcePosition, destPositionList[i]));
				}
			}

			m_DataList.Add(data);
		}
		
	}
	
	public cMoveEffect (Vector2i sourcePosition, Vector2i destPosition, string spriteName, bool isRotateAndScale, CallBackFunc_EffectDone callback)
	{
		m_CallBackFunc_EffectDone = callback;
		m_StartTime = Time.time;
		m_SpriteName = spriteName;
		m_SourcePosition = sourcePosition.vector2;
		m_IsRotateAndScale = isRotateAndScale;
		
		
		ONE_MOVE_DATA data;
		data = new ONE_MOVE_DATA();
		data.f_Initiation();

		data.m_Destposition = destPosition;
		if (spriteName != "effect_magic0")
		{
			m_TotalPixelPerSecond = m_ThrowPixelPerSecond;
		}

		if(spriteName.Contains("particle_"))
		{
			m_TotalPixelPerSecond = m_ParticlePixelPerSecond;
		}
		
		data.m_TotalTime = new Vector2(destPosition.x - m_SourcePosition.x, destPosition.y - m_SourcePosition.y).magnitude/(m_TotalPixelPerSecond * cGlobalSettings.Instance._Scale);
		data.m_DeltaX = (destPosition.x - m_SourcePosition.x)/data.m_TotalTime;
		data.m_DeltaY = (destPosition.y - m_SourcePosition.y)/data.m_TotalTime;

		if(spriteName.Contains("particle_"))
		{
			data.m_GameObject_Particle = (GameObject)GameObject.Instantiate(cResourceController.Instance.f_LoadParticle(m_SpriteName));
			data.f_SetPositionCenter (m_SourcePosition);
		}
		else
		{
			data.m_SpriteX = new cUnit(UNIT_TYPE.STATIC_SPRITE, spriteName);
			data.m_SpriteX.f_SetLayer("GUI", 30);
			data.m_SpriteX.f_SetPositionCenter(sourcePosition);
			if(spriteName == "effect_magic0")
			{
				data.m_SpriteX.f_RotateCenter(f_CalculateAngle(sourcePosition, destPosition));
			}
		}
		
		m_DataList.Add(data);
	}
	
	//Delay version
	public cMoveEffect (Vector2i sourcePosition, List<Vector2i> destPositionList, string spriteName, bool isRotateAndScale, float delayTime, CallBackFunc_EffectDoneRealtime callBackFunc_DestroyRealtime, CallBackFunc_EffectDone callBackFunc_EffectDone)
	{
		m_CallBackFunc_DestroyRealtime = callBackFunc_DestroyRealtime;
		m_CallBackFunc_EffectDone = callBackFunc_EffectDone;
		m_StartTime = Time.time;
		m_SpriteName = spriteName;
		m_SourcePosition = sourcePosition.vector2;
		m_IsRotateAndScale = isRotateAndScale;
		
		// Delays add up: with delayTime 0.1 and three destinations, the entries start 0.1, 0.2 and
		// 0.3 s after construction.
		float startTimeDelay = delayTime;
		
		if (spriteName != "effect_magic0")
		{
			m_TotalPixelPerSecond = m_ThrowPixelPerSecond;
		}

		if(spriteName.Contains("particle_"))
		{
			m_TotalPixelPerSecond = m_ParticlePixelPerSecond;
		}

		for (int i = 0; i < destPositionList.Count; i++)
		{
			ONE_MOVE_DATA data;
			data = new ONE_MOVE_DATA();
			data.f_Initiation();
			
			data.m_Destposition = destPositionList[i];
			data.m_TotalTime = new Vector2(destPositionList[i].x - sourcePosition.x, destPositionList[i].y - sourcePosition.y).magnitude/(m_TotalPixelPerSecond * cGlobalSettings.Instance._Scale);
			data.m_DeltaX = (destPositionList[i].x - sourcePosition.x)/data.m_TotalTime;
			data.m_DeltaY = (destPositionList[i].y - sourcePosition.y)/data.m_TotalTime;

			data.f_SetDelay(startTimeDelay);
			startTimeDelay += delayTime;

			// Nothing is created here. f_Draw builds each sprite or particle when its delay ends
			// and applies the stored angle then.
			if(!spriteName.Contains("particle_"))
			{
				if(spriteName == "effect_magic0")
				{
					data.f_SetAngle(f_CalculateAngle(sourcePosition, destPositionList[i]));
				}
				
			}
			
			m_DataList.Add(data);
		}
		
	}
	
	//Multi source version
	public cMoveEffect (List<Vector2i> sourcePositionList, List<Vector2i> destPositionList, string spriteName, bool isRotateAndScale, float delayTime, CallBackFunc_EffectDoneRealtime callBackFunc_DestroyRealtime, CallBackFunc_EffectDone callBackFunc_EffectDone)
	{
		m_CallBackFunc_DestroyRealtime = callBackFunc_DestroyRealtime;
		m_CallBackFunc_EffectDone = callBackFunc_EffectDone;
		m_StartTime = Time.time;
		m_SpriteName = spriteName;
		m_IsRotateAndScale = isRotateAndScale;
		
		float startTimeDelay = delayTime;

		m_IsMultiSource = true;
		m_SourcePositionList.Clear();
		// Entry i moves from source i, so this list must hold at least as many points as
		// destPositionList.
		for(int i = 0; i < sourcePositionList.Count; i++)
		{
			m_SourcePositionList.Add(sourcePositionList[i].vector2);
		}
		
		if (spriteName != "effect_magic0")
		{
			m_TotalPixelPerSecond = m_ThrowPixelPerSecond;
		}
		
		if(spriteName.Contains("particle_"))
		{
			// Multi-source particles use the slower 900 px/s rate.
			m_TotalPixelPerSecond = m_MultiParticlePixelPerSecond;
		}
		
		for (int i = 0; i < destPositionList.Count; i++)
		{
			ONE_MOVE_DATA data;
			data = new ONE_MOVE_DATA();
			data.f_Initiation();
			
			data.m_Destposition = destPositionList[i];
			data.m_TotalTime = new Vector2(destPositionList[i].x - m_SourcePositionList[i].x, destPositionList[i].y - m_SourcePositionList[i].y).magnitude/(m_TotalPixelPerSecond * cGlobalSettings.Instance._Scale);
			data.m_DeltaX = (destPositionList[i].x - m_SourcePositionList[i].x)/data.m_TotalTime;
			data.m_DeltaY = (destPositionList[i].y - m_SourcePositionList[i].y)/data.m_TotalTime;
			
			data.f_SetDelay(startTimeDelay);
			startTimeDelay += delayTime;
			
			if(!spriteName.Contains("particle_"))
			{
				if(spriteName == "effect_magic0")
				{
					data.f_SetAngle(f_CalculateAngle(sourcePositionList[i], destPositionList[i]));
				}
			}
			
			m_DataList.Add(data);
		}	
	}

	/// <summary>
	/// Runs m_CallBackFunc_EffectDone after releasing resources, so a done callback must have been
	/// supplied; f_UnloadResource_NoCallBack releases the same resources without it.
	/// </summary>
	public void f_UnloadResource ()
	{
		for (int i = 0; i < m_DataList.Count; i++)
		{
			m_DataList[i].f_UnloadResource();
		}
		//Callback
		m_CallBackFunc_EffectDone();
	}

	public void f_UnloadResource_NoCallBack ()
	{
		for (int i = 0; i < m_DataList.Count; i++)
		{
			m_DataList[i].f_UnloadResource();
		}
	}

	//It is a little complex to calculate angles
	float f_CalculateAngle(Vector2i centerPoint, Vector2i targetPoint)
	{
		//The return value's unit is DEGREE, not radian
		//Determine angle
		Vector2 up = new Vector2(0, 1);
		Vector2 dir = new Vector2(targetPoint.x - centerPoint.x, targetPoint.y - centerPoint.y);
		// Vector2.Angle gives an unsigned 0–180 angle from the up axis, so leftward directions are
		// mirrored into 180–360 before the 90 offset. (0,1) gives 90, (1,0) gives 180 and (-1,0)
		// gives 360.
		float angle = Vector2.Angle(up, dir);
		if(dir.x < 0)
		{
			angle = 360 - angle;
		}
		angle += 90;
		
		return angle;
	}

	/// <summary>
	/// Returns true while any entry was unfinished at the start of this call, including the frame
	/// in which the last one finishes. It returns false once all entries are done or the list is
	/// empty.
	/// </summary>
	public bool f_Draw ()
	{
		bool result = true;
		for (int i = 0; i < m_DataList.Count; i++)
		{
			ONE_MOVE_DATA data = m_DataList[i];
			if (data.m_IsDone == true)
			{
				continue;
			}
			result = false;
			//For every data that is not done
			float delta_t = Time.time - m_StartTime;
			if(data.m_IsHasDelay)
			{
				if(delta_t > data.m_DelayTime)
				{
					//Create resource
					if(!data.m_IsGenerated)
					{
						// The creation frame only spawns the resource and stores the entry.
						// Movement starts on the next frame, measured from the m_StartTime set
						// here.
						data.m_IsGenerated = true;
						data.m_StartTime = Time.time;

						if(m_SpriteName.Contains("particle_"))
						{
							data.m_GameObject_Particle = (GameObject)GameObject.Instantiate(cResourceController.Instance.f_LoadParticle(m_SpriteName));
							if(m_IsMultiSource)
							{
								data.f_SetPositionCenter(m_SourcePositionList[i]);
							}
							else
							{
								data.f_SetPositionCenter (m_SourcePosition);
							}
						}
						else
						{
							data.m_SpriteX = new cUnit(UNIT_TYPE.STATIC_SPRITE, m_SpriteName);
							data.m_SpriteX.f_SetLayer("GUI", 30);
							if(m_IsMultiSource)
							{
								data.m_SpriteX.f_SetPositionCenter(new Vector2i(m_SourcePositionList[i]));
							}
							else
							{
								data.m_SpriteX.f_SetPositionCenter(new Vector2i(m_SourcePosition));
							}
							if(data.m_IsHasAngle)
							{
								data.m_SpriteX.f_RotateCenter(data.m_Angle);
							}
						}

						m_DataList[i] = data;
						
						continue;
					}
					else
					{
						delta_t = Time.time - data.m_StartTime;
					}
				}
				else
				{
					continue;
				}
			}
			
			// The position is the source plus velocity times elapsed time; 0.5 s at (360, 480)
			// px/s puts the object (180, 240) from its source.
			Vector2 position = new Vector2(0,0);
			if(m_IsMultiSource)
			{
				position = new Vector2(m_SourcePositionList[i].x + data.m_DeltaX * delta_t, m_SourcePositionList[i].y + data.m_DeltaY * delta_t);
			}
			else
			{
				position = new Vector2(m_SourcePosition.x + data.m_DeltaX * delta_t, m_SourcePosition.y + data.m_DeltaY * delta_t);
			}
			
			data.f_SetPositionCenter(position);
			if (m_IsRotateAndScale)
			{
				// Elapsed time is multiplied by _Scale here, then f_SetScale divides it by
				// m_TotalTime.
				data.f_SetScale(delta_t * cGlobalSettings.Instance._Scale);
				data.f_SetRotate();
			}
			
			// Once the flight time has passed, a delayed entry reports its destination to the
			// realtime callback, then its resource is released and later frames skip it.
			if (delta_t > data.m_TotalTime)
			{
				if(data.m_IsHasDelay)
				{
					m_CallBackFunc_DestroyRealtime(data.m_Destposition);
				}
				data.f_UnloadResource();
				data.m_IsDone = true;
			}
			// Without this write-back the done flag and any newly created resources would be lost
			// with the local copy.
			m_DataList[i] = data;
		}
		return !result;
		
	}



	private enum EFFECT_STATE
	{
		S01_NONE,
		S02_DELAYING,
		S03_DRAWING,
		S04_DONE
	}
}
