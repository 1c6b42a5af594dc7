/*
 * Holds the player's mana, capped at the total from global settings, and shows it on a bar object
 * and a text label whenever mana is added.
 */
using UnityEngine;

public class cManaSupporter
{
	private int m_CurrentMana = 0;
	private int m_TotalMana = 1000;

	private GameObject m_ManaGameObject;
	private cTextController m_ManaTextCtrl;

	private Vector3 m_ManaPosition;

	//===========================================================
	public cManaSupporter()
	{
		// This global setting replaces the field's initial value.
		m_TotalMana = cGlobalSettings.Instance.m_TotalMana;
	}

	//===========================================================
	public void f_ResetCurrentMana()
	{
		m_CurrentMana = 0;
	}

	//===========================================================
	public void f_SetManaGameObject(GameObject gObject)
	{
		m_ManaGameObject = gObject;
	}

	//===========================================================
	public void f_SetManaTextGameObject(GameObject gObject)
	{
		m_ManaTextCtrl = gObject.GetComponent<cTextController>();
		m_ManaPosition = gObject.transform.position;
	}

	//===========================================================
	public void f_SetManaText(string text)
	{
		m_ManaTextCtrl.f_SetText( text );
	}

	//===========================================================
	public int f_GetCurrentMana()
	{
		return m_CurrentMana;
	}

	//===========================================================
	private float m_LastManaTime;

	/// <summary>
	/// The bar and text objects must be set first. For example, with a total of 1000, adding 250 to
	/// 0 gives 250, a ratio of 0.25, and a bar x scale of 0.75. Only the upper bound is clamped.
	/// </summary>
	public int f_AddMana(int mana)
	{
		m_CurrentMana += mana;

		if(m_CurrentMana > m_TotalMana)
		{
			m_CurrentMana = m_TotalMana;
		}

		float scaleY = (float)m_CurrentMana / (float)cGlobalSettings.Instance.m_TotalMana;
		scaleY = 1f - scaleY;

		m_ManaGameObject.transform.localScale = new Vector3(scaleY, 1F, 1F);

		f_SetManaText( m_CurrentMana + "");

		// The floating number effect appears only for a positive gain that stays below the cap,
		// and at most once per Time.time value.
		if(m_CurrentMana < m_TotalMana && mana > 0 && Time.time != m_LastManaTime)
		{
			m_LastManaTime = Time.time;
			cEffectController.Instance.f_Create_Mana_Number_Effect(m_ManaPosition, mana);
		}

		return m_CurrentMana;
	}
}
