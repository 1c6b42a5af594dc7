/*
 * Builds the target set for a star gem combined with another gem and starts the star effect. The
 * combo kind follows from the partner gem's type, and the constructor scans the whole board for
 * cells to hit, storing their grid locations in m_LocationList and passing their centers to the
 * effect controller. It marks the star gem as being destroyed, and for a star-with-star combo
 * hides the partner gem. m_IsDone turns true only when the effect reports completion, so callers
 * poll isDone.
 */
using UnityEngine;
using System.Collections.Generic;

public class cStarComboSupporter
{
	private bool m_IsDone;
	private Vector2i m_BoardSize;
	public GEM_TYPE m_GemType;
	public Vector2i m_LocationGem;
	public Vector2i m_LocationStar;
	public CAC_KIEU_NO_DAC_BIET m_ComboType;
	public List<Vector2i> m_LocationList = new List<Vector2i> ();

	public cStarComboSupporter (Vector2i starLocation, GEM_TYPE gemType, Vector2i gemLocation, cGem[,] gemMatrix, cMap map, CallBackFunc_EffectDoneRealtime callBackFunc_DestroyRealtime = null)
	{
		this.m_BoardSize = cGlobalSettings.Instance._BoardSize;
		this.m_GemType = gemType;
		this.m_LocationGem = gemLocation;
		this.m_LocationStar = starLocation;
		Vector2i beginLocation = gemMatrix [starLocation.x, starLocation.y].center;

		// Checked in this order, so a gem that matches more than one test takes the first combo
		// kind that applies.
		if (this.m_GemType == GEM_TYPE.MAGIC) {
			this.m_ComboType = CAC_KIEU_NO_DAC_BIET.COMBO7_STAR_STAR;
		} else if (cConverter.Instance.f_IsBombType (gemType)) {
			this.m_ComboType = CAC_KIEU_NO_DAC_BIET.COMBO6_STAR_VA_BOMB;
		} else if (cConverter.Instance.f_IsHorizonType (gemType) || cConverter.Instance.f_IsVerticalType (gemType)) {
			this.m_ComboType = CAC_KIEU_NO_DAC_BIET.COMBO5_STAR_VA_NO_NGANG_HOAC_NO_DOC;
		} else {
			this.m_ComboType = CAC_KIEU_NO_DAC_BIET.COMBO4_STAR_BASIC;
		}

		// trường hợp gem*star bị vô hiệu, ok
		GEM_TYPE basicType = cConverter.Instance.f_ConvertToBasicGemType (gemType);
		// A special partner gem differs from its basic type, so its own cell is added first to the
		// list; a location with x or y below zero is treated as no gem.
		if (basicType != gemType) {
			if (this.m_ComboType != CAC_KIEU_NO_DAC_BIET.COMBO7_STAR_STAR) {
				if (this.m_LocationGem.x >= 0 && this.m_LocationGem.y >= 0) {
					this.m_LocationList.Add (this.m_LocationGem);
				}
			}
		}

		List<Vector2i> desLocation = new List<Vector2i> ();
		// Scans row by row, y outer and x inner, so m_LocationList and desLocation stay in the
		// same order and line up index by index.
		for (int y = 0; y < this.m_BoardSize.height; ++y) {
			for (int x = 0; x < this.m_BoardSize.width; ++x) {
				if (map.f_IsCanMatchType (x, y)) {
					// The star-with-star combo takes every matchable gem except the star's own
					// cell; other combos take only gems of the partner's basic type.
					if (this.m_ComboType == CAC_KIEU_NO_DAC_BIET.COMBO7_STAR_STAR) {
						if (x != starLocation.x || y != starLocation.y) {
							if (gemMatrix [x, y].f_Is (CHECK_TYPE.CAN_BE_MATCH)) {
								desLocation.Add (gemMatrix [x, y].center);
								this.m_LocationList.Add (new Vector2i (x, y));
							}
						}
					} else {
						if (gemMatrix [x, y].gemType == basicType) {
							if (gemMatrix [x, y].f_Is (CHECK_TYPE.CAN_BE_MATCH)) {
								desLocation.Add (new Vector2i (gemMatrix [x, y].rect.center));
								this.m_LocationList.Add (new Vector2i (x, y));
							}
						}
					}
				}
			}
		}

		// The star-with-star combo passes 0.05f to the effect where other combos pass 0f.
		if (this.m_ComboType == CAC_KIEU_NO_DAC_BIET.COMBO7_STAR_STAR) {
			cEffectController.Instance.f_Create_Star_Effect (beginLocation, desLocation, 0.05f, callBackFunc_DestroyRealtime, new CallBackFunc_EffectDone (f_CallBackFunc_EffectDone));
		} else {
			cEffectController.Instance.f_Create_Star_Effect (beginLocation, desLocation, 0f, callBackFunc_DestroyRealtime, new CallBackFunc_EffectDone (f_CallBackFunc_EffectDone));
		}
			
		gemMatrix [starLocation.x, starLocation.y].f_SetVisibleState (GEM_VISIBLE_STATE.DESTROYING_BY_MAGIC_GEM, true);

		if (this.m_ComboType == CAC_KIEU_NO_DAC_BIET.COMBO7_STAR_STAR) {
			if (this.m_LocationGem.x >= 0 && this.m_LocationGem.y >= 0) {
				gemMatrix [this.m_LocationGem.x, this.m_LocationGem.y].f_SetVisibleState (GEM_VISIBLE_STATE.HIDE, true);
			}
		}
	}
	
	public bool isDone {
		get {
			return this.m_IsDone;
		}
	}
	
	/// <summary>
	/// Called by the effect controller when the star effect finishes.
	/// </summary>
	private void f_CallBackFunc_EffectDone ()
	{
		this.m_IsDone = true;
	}
}
