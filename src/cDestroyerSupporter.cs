/*
 * Queues delayed destroyers and fires their callbacks when they come due. Each add assigns the
 * next id from a counter starting at 1; a positive delay puts the destroyer in the list, and any
 * other delay runs its callback at once inside the add call. f_Update, called each frame, releases
 * at most one due destroyer per call, firing the parent's callback and then each child's.
 */
using UnityEngine;
using System.Collections.Generic;

public class cDestroyerSupporter 
{
	private int m_Count;
	private List<cDestroyer> m_DestroyerList = new List<cDestroyer> ();
	
	public cDestroyerSupporter ()
	{
	}
	
	public void f_Update ()
	{
		int i = 0;
		
		//update
		for (i = 0; i < this.m_DestroyerList.Count; ++i) {
			if (this.m_DestroyerList [i].f_Update ()) {
				break;
			}
		}
		
		if (i < this.m_DestroyerList.Count) {
			// remove destroyer
			cDestroyer destroyerInfo = this.m_DestroyerList [i];
			// Removed before its callbacks run, so the list no longer holds it while they execute.
			this.m_DestroyerList.RemoveAt (i);
			
			// callback to destroy gem
			destroyerInfo.f_CallBack ();

			// callback to destroy multi gem
			List<cDestroyer> multiDestroyerInfo = destroyerInfo.multiDestroyerList;
			// Children are never in the list themselves; they fire only here, after their parent,
			// in list order.
			for (int j = 0; j < multiDestroyerInfo.Count; ++j) {
				multiDestroyerInfo[j].f_CallBack ();
			}
		}
	}

	/// <summary>
	/// True while any delayed destroyer is still waiting.
	/// </summary>
	public bool f_HasDestroyer ()
	{  
		return (this.m_DestroyerList.Count > 0) ? true : false;
	}

	public cDestroyer f_AddDestroyer (DESTROYER_TYPE destroyerType, Vector2i location, GEM_TYPE gemType, bool hasGemScore, bool hasManaScore, float delayTime, CallBackFunc_Destroyer callback)
	{
		this.m_Count++;
		cDestroyer d = new cDestroyer (this.m_Count, destroyerType, location, gemType, hasGemScore, hasManaScore, delayTime, callback);
		
		// A zero or negative delay never enters the list, so f_HasDestroyer stays unaffected by
		// it.
		if (delayTime > 0f) {
			this.m_DestroyerList.Add (d);
		} else {
			d.f_CallBack ();
		}

		return d;
	}
	
	public cDestroyer f_AddDestroyer (DESTROYER_TYPE destroyerType, Vector2i location, GEM_TYPE gemType, bool hasGemScore, bool hasManaScore, int moreScore, int moreMana, float delayTime, CallBackFunc_Destroyer callback)
	{
		this.m_Count++;
		cDestroyer d = new cDestroyer (this.m_Count, destroyerType, location, gemType, hasGemScore, hasManaScore, moreScore, moreMana, delayTime, callback);
		
		if (delayTime > 0f) {
			this.m_DestroyerList.Add (d);
		} else {
			d.f_CallBack ();
		}
		
		return d;
	}

	public cDestroyer f_AddDestroyerWithMutilDestroyer (DESTROYER_TYPE destroyerType, Vector2i location, List<Vector2i> listLocation, GEM_TYPE gemType, bool hasGemScore, bool hasManaScore, float delayTime, CallBackFunc_Destroyer callback)
	{
		// One id is drawn and shared by the parent and every child.
		this.m_Count++;

		cDestroyer multiD;
		List<cDestroyer> mutilDestroyerList = new List<cDestroyer>();
		for (int i = 0; i < listLocation.Count; ++i) {
			multiD = new cDestroyer (this.m_Count, destroyerType, listLocation [i], gemType, hasGemScore, hasManaScore, delayTime, callback);
			mutilDestroyerList.Add(multiD);
		}
		cDestroyer d = new cDestroyer (this.m_Count, destroyerType, location, mutilDestroyerList, gemType, hasGemScore, hasManaScore, delayTime, callback);
		
		if (delayTime > 0f) {
			this.m_DestroyerList.Add (d);
		} else {
			d.f_CallBack ();
			for (int i = 0; i < mutilDestroyerList.Count; ++i) {
				mutilDestroyerList[i].f_CallBack ();
			}
		}
		
		return d;
	}
}
