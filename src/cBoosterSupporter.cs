/*
 * Tracks which booster, hammer or magic gem, the player has selected and keeps each booster
 * button's highlight state in step with that choice. Callers clear it with f_Initiation, register
 * each button with f_SetBoosterButtons, and then register its count label with f_SetBoosterTxt,
 * all keyed by BOOSTER_TYPE in one dictionary. f_SetActive enables or disables every registered
 * button. f_BoosterClicked turns a press into a selection, checks the stored booster count and
 * opens a purchase dialog when none are left.
 */
using UnityEngine;
using System.Collections.Generic;

public class cBoosterSupporter
{
	/// <summary>
	/// Holds NONE when nothing is selected, so at most one booster is selected at a time.
	/// </summary>
	public BOOSTER_TYPE m_SelectedItem = BOOSTER_TYPE.NONE;

	private struct BOOSTER_INFO
	{
		public GameObject m_Button;
		public BOOSTER_TYPE m_BoosterType;
		public cButtonController m_ButtonClickCtrl;
		public cTextController m_TextCtrl;
	}

	/// <summary>
	/// Keyed by booster type, so each type has at most one button. The entries are structs, so any
	/// change must be written back into the dictionary.
	/// </summary>
	private Dictionary<BOOSTER_TYPE, BOOSTER_INFO> m_BoosterDict = new Dictionary<BOOSTER_TYPE, BOOSTER_INFO>();

	/// <summary>
	/// Starts false, so clicks are ignored until f_SetActive(true) is called.
	/// </summary>
	private bool m_Active = false;

	//========================================================
	public cBoosterSupporter()
	{

	}

	//========================================================
	public void f_Initiation()
	{
		m_BoosterDict.Clear();

		m_Active = false;
		m_SelectedItem = BOOSTER_TYPE.NONE;
	}

	//========================================================
	public void f_SetBoosterButtons(GameObject button, BOOSTER_TYPE type)
	{
		// A second registration for the same type is logged and dropped, and the first button is
		// kept.
		if(m_BoosterDict.ContainsKey(type))
		{
			Debug.LogError("Ton tai Booster Type = " + type + " roi ");
			return;
		}

		BOOSTER_INFO temp = new BOOSTER_INFO();

		temp.m_Button = button;
		temp.m_ButtonClickCtrl = button.GetComponent<cButtonController>();
		temp.m_BoosterType = type;

		m_BoosterDict.Add(type, temp);
	}

	//========================================================
	public void f_SetBoosterTxt(GameObject txtGO, BOOSTER_TYPE type)
	{
		if(!m_BoosterDict.ContainsKey(type))
		{
			Debug.LogError("Khong Ton tai Booster Type = " + type + " roi ");
			return;
		}

		// The struct is read out as a copy, then stored back. Without the store, the text
		// controller would be lost.
		BOOSTER_INFO temp = m_BoosterDict[type];
		temp.m_TextCtrl = txtGO.GetComponent<cTextController>();
		m_BoosterDict[type] = temp;
	}

	//========================================================
	public void f_UpgradeValues()
	{
		// Every registered booster must already have a text controller from f_SetBoosterTxt,
		// because the loop calls it on each entry.
		foreach(KeyValuePair<BOOSTER_TYPE, BOOSTER_INFO> item in m_BoosterDict)
		{
			item.Value.m_TextCtrl.f_SetText( cDataManager.Instance.m_BoosterDataManager.f_GetBoosterValue(item.Value.m_BoosterType) + "" );
		}
	}

	//========================================================
	// return true: selected a booster
	// return false: not selected
	public bool f_BoosterClicked(string buttonName, bool isDragAndDropState, bool isUsingItemState)
	{
		// Clicks only count while the game is in drag-and-drop or item-use state and the buttons
		// are active.
		if(!isDragAndDropState && !isUsingItemState)
		{
			return false;
		}

		if(!m_Active)
		{
			return false;
		}

		if(buttonName == "btn2_power_hammer")
		{
			// Any press first releases the current selection, and pressing the selected booster
			// again only deselects it. For example, with the hammer selected, a hammer press
			// releases it and returns false.
			if( m_SelectedItem != BOOSTER_TYPE.NONE )
			{
				f_ReleaseButton(m_SelectedItem);

				if(m_SelectedItem == BOOSTER_TYPE.HAMMER)
				{
					m_SelectedItem = BOOSTER_TYPE.NONE;
					return false;
				}
			}


			// With zero hammers left, the selection is cleared and a buy dialog is shown instead.
			if( cDataManager.Instance.m_BoosterDataManager.f_GetBoosterValue(BOOSTER_TYPE.HAMMER) == 0)
			{
				f_ReleaseButton(BOOSTER_TYPE.HAMMER);
				m_SelectedItem = BOOSTER_TYPE.NONE;
				cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.BUY_HAMMER);
				return false;
			}

			m_SelectedItem = BOOSTER_TYPE.HAMMER;
			f_ClickedButton(m_SelectedItem);
			return true;
		}
		else if(buttonName == "btn2_power_magic")
		{
			if( m_SelectedItem != BOOSTER_TYPE.NONE )
			{
				f_ReleaseButton(m_SelectedItem);

				if(m_SelectedItem == BOOSTER_TYPE.MAGIC_GEM)
				{
					m_SelectedItem = BOOSTER_TYPE.NONE;
					return false;
				}
			}

			if( cDataManager.Instance.m_BoosterDataManager.f_GetBoosterValue(BOOSTER_TYPE.MAGIC_GEM) == 0)
			{
				f_ReleaseButton(BOOSTER_TYPE.MAGIC_GEM);
				m_SelectedItem = BOOSTER_TYPE.NONE;
				cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.BUY_MAGIC);
				return false;
			}

			m_SelectedItem = BOOSTER_TYPE.MAGIC_GEM;
			f_ClickedButton(m_SelectedItem);
			return true;
		}

		return false;
	}

	//========================================================
	private void f_ReleaseButton(BOOSTER_TYPE itemType)
	{
		// The indexer needs the type to be registered; an unknown type throws
		// KeyNotFoundException.
		m_BoosterDict[itemType].m_ButtonClickCtrl.f_SetButtonUserState(BUTTON_USER_STATE.NORMAL);
	}

	public void f_ReleaseAndUnselectedButton(BOOSTER_TYPE itemType)
	{
		m_SelectedItem = BOOSTER_TYPE.NONE;
        m_BoosterDict[itemType].m_ButtonClickCtrl.f_SetButtonUserState(BUTTON_USER_STATE.NORMAL);
	}

    //========================================================
    private void f_ClickedButton(BOOSTER_TYPE itemType)
	{
		m_BoosterDict[itemType].m_ButtonClickCtrl.f_SetButtonUserState(BUTTON_USER_STATE.HIGHLIGHT);
	}

	//========================================================
	public void f_SetActive(bool active)
	{
		// An unchanged value returns early, so repeated calls do not reset the button states.
		if(m_Active == active)
		{
			return;
		}

		m_Active = active;

		if(m_Active)
		{
			foreach(KeyValuePair<BOOSTER_TYPE, BOOSTER_INFO> item in m_BoosterDict)
			{
				item.Value.m_ButtonClickCtrl.f_SetButtonUserState(BUTTON_USER_STATE.NORMAL);
			}
		}
		else
		{
			foreach(KeyValuePair<BOOSTER_TYPE, BOOSTER_INFO> item in m_BoosterDict)
			{
				item.Value.m_ButtonClickCtrl.f_SetButtonUserState(BUTTON_USER_STATE.DISABLED);
			}
		}
	}
}
