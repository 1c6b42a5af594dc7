/*
 * Holds one pending gem destruction at a board cell, with a delay, a gem and destroyer type, score
 * and mana flags and a callback. The delay is measured from Time.time when the object is built; a
 * driver polls f_Update each frame and, on the one call that reports the delay has passed, calls
 * f_CallBack, which hands this object to the stored delegate. The third constructor also carries
 * child destroyers, which are fired along with the parent rather than polled themselves.
 */
using UnityEngine;
using System.Collections.Generic;

public class cDestroyer
{
	private int m_ID;
	private float m_StartTime;
	private float m_DelayTime;
	/// <summary>
	/// Set once the delay has been seen to expire, so f_Update reports readiness a single time.
	/// </summary>
	private bool isDestroyed;
	private Vector2i m_Position;
	private Vector2i m_Location;
	private GEM_TYPE m_GemType;
	private DESTROYER_TYPE m_DestroyerType;
	/// <summary>
	/// Empty by default, so the first two constructors give a child list that can be looped over
	/// without a null check.
	/// </summary>
	private List<cDestroyer> m_MultiDestroyerList = new List<cDestroyer>();
	private bool m_HasGemScore;
	private bool m_HasManaScore;
	/// <summary>
	/// Left at zero by the constructors that do not take moreScore and moreMana.
	/// </summary>
	private int m_MoreScore;
	private int m_MoreMana;
	private CallBackFunc_Destroyer m_CallBackFunc_Destroyer;

	public cDestroyer (int id, DESTROYER_TYPE destroyerType, Vector2i destroyLocation, GEM_TYPE gemType, bool hasGemScore, bool hasManaScore, float delayTime, CallBackFunc_Destroyer callback)
	{
		this.m_ID = id;
		// Stores both the grid location and its converted position, so callbacks can use either
		// without converting again.
		this.m_Position = cPositionController.Instance.f_ConvertLocationToPosition (destroyLocation);
		this.m_Location = destroyLocation;
		this.m_StartTime = Time.time;
		this.m_DelayTime = delayTime;
		this.m_HasGemScore = hasGemScore;
		this.m_HasManaScore = hasManaScore;
		this.isDestroyed = false;
		this.m_CallBackFunc_Destroyer = callback;
		this.m_GemType = gemType;
		this.m_DestroyerType = destroyerType;
	}

	public cDestroyer (int id, DESTROYER_TYPE destroyerType, Vector2i destroyLocation, GEM_TYPE gemType, bool hasGemScore, bool hasManaScore, int moreScore, int moreMana, float delayTime, CallBackFunc_Destroyer callback)
	{
		this.m_ID = id;
		this.m_Position = cPositionController.Instance.f_ConvertLocationToPosition (destroyLocation);
		this.m_Location = destroyLocation;
		this.m_StartTime = Time.time;
		this.m_DelayTime = delayTime;
		this.m_HasGemScore = hasGemScore;
		this.m_HasManaScore = hasManaScore;
		this.m_MoreScore = moreScore;
		this.m_MoreMana = moreMana;
		this.isDestroyed = false;
		this.m_CallBackFunc_Destroyer = callback;
		this.m_GemType = gemType;
		this.m_DestroyerType = destroyerType;
	}
	
	public cDestroyer (int id, DESTROYER_TYPE destroyerType, Vector2i destroyLocation, List<cDestroyer> destroyMultiLocation, GEM_TYPE gemType, bool hasGemScore, bool hasManaScore, float delayTime, CallBackFunc_Destroyer callback)
	{
		this.m_ID = id;
		this.m_Position = cPositionController.Instance.f_ConvertLocationToPosition (destroyLocation);
		this.m_Location = destroyLocation;
		// Keeps the caller's list object rather than a copy, so later changes to that list are
		// seen through multiDestroyerList.
		this.m_MultiDestroyerList = destroyMultiLocation;
		this.m_StartTime = Time.time;
		this.m_DelayTime = delayTime;
		this.m_HasGemScore = hasGemScore;
		this.m_HasManaScore = hasManaScore;
		this.isDestroyed = false;
		this.m_CallBackFunc_Destroyer = callback;
		this.m_GemType = gemType;
		this.m_DestroyerType = destroyerType;
	}

	public Vector2i position {
		get {
			return this.m_Position;
		}
	}
	
	public Vector2i location {
		get {
			return this.m_Location;
		}
	}

	public int id {
		get {
			return this.m_ID;
		}
	}
	
	public GEM_TYPE gemType {
		get {
			return this.m_GemType;
		}
	}

	public DESTROYER_TYPE destroyerType {
		get {
			return this.m_DestroyerType;
		}
	}

	public bool hasGemScore {
		get {
			return this.m_HasGemScore;
		}
	}

	public bool hasManaScore {
		get {
			return this.m_HasManaScore;
		}
	}
	
	public int moreScore {
		get {
			return this.m_MoreScore;
		}
	}

	public int moreMana {
		get {
			return this.m_MoreMana;
		}
	}

	public List<cDestroyer> multiDestroyerList {
		get {
			return this.m_MultiDestroyerList;
		}
	}

	/// <summary>
	/// Returns true on exactly one call: the first one where the elapsed time reaches the delay.
	/// Example: built at 2.0 with delay 0.5, a call at 2.4 gives false, at 2.5 true, at 2.6 false
	/// again. A delay of zero or less makes the first call true.
	/// </summary>
	public bool f_Update ()
	{
		if (false == this.isDestroyed) {
			float currentTime = Time.time;
			float timelapse = currentTime - this.m_StartTime;
			if (timelapse >= this.m_DelayTime) {
				this.isDestroyed = true;
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Passes this object to the delegate so it can read the location, types and score fields.
	/// </summary>
	public void f_CallBack ()
	{
		this.m_CallBackFunc_Destroyer (this);
	}
}
