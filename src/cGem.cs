using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The gem in one cell of the board. It keeps the gem's type, its visible state (how it shows and
/// what it is doing now), its inside state (poison, bush, cactus bomb, ice spirit, bring-down item,
/// a primed bomb) and its plus states (time, snow), and draws itself through cUnit at its pixel
/// position (y down, top-left corner of the cell). Destroying goes through an effect whose end
/// turns the gem DESTROYED and reports to cDestroyController, which queues the refill.
/// </summary>
public class cGem
{
	#region Members

	/// <summary>
	/// Shared counter, so every gem built gets its own id; cDestroyController and cDroppingGem find
	/// gems by it.
	/// </summary>
	private static int m_Counter = 0;

	private int m_ID;
	private GEM_TYPE m_GemType;
	private GEM_VISIBLE_STATE m_VisibleState;
	private GEM_INSIDE_STATE m_InsideState;
	private List<GEM_PLUS_TYPE> m_PlusStateList = new List<GEM_PLUS_TYPE>();

	private Vector2i m_PositionTopLeft = new Vector2i(0, 0);
	private Vector2i m_GemSize;

	/// <summary>
	/// The drawn gem sprite. A cactus bomb or an ice spirit shows its own prefab instead, and a
	/// plus state adds an overlay sprite (same index as in m_PlusStateList).
	/// </summary>
	private cUnit m_Unit;
	private string m_SpriteName = string.Empty;
	private cCactusBomb m_CactusBomb;
	private cIceSpirit m_IceSpirit;
	private int m_IceSpiritHP = 1;
	private List<cUnit> m_PlusUnitList = new List<cUnit>();
	private List<string> m_PlusSpriteNameList = new List<string>();

	private cMyEffect m_HintEffect;
	private cMyEffect m_BounceEffect;
	/// <summary>
	/// Raised for every new destroy or bounce, so a late callback of an effect that was replaced or
	/// cancelled is ignored.
	/// </summary>
	private int m_DestroySerial;
	private int m_BounceSerial;
	/// <summary>
	/// Time.time at which a gem given f_DestroyAuto asks for its destroyer; -1 when none is pending.
	/// </summary>
	private float m_AutoDestroyTime = -1f;

	/// <summary>
	/// Sorting orders on the "GUI" layer: above the tiles (22) and glass (23), below the ice, sand,
	/// stone and trunk covers (28).
	/// </summary>
	private const int GEM_LAYER_ORDER = 25;
	private const int PLUS_LAYER_ORDER = (int)BOARD_GEM_LAYOUT.GEM_EFFECT;

	#endregion //Members

	#region Getter

	public GEM_TYPE gemType
	{
		get
		{
			return m_GemType;
		}
	}

	public GEM_VISIBLE_STATE gemVisibleState
	{
		get
		{
			return m_VisibleState;
		}
	}

	public GEM_INSIDE_STATE gemInsideState
	{
		get
		{
			return m_InsideState;
		}
	}

	public int id
	{
		get
		{
			return m_ID;
		}
	}

	/// <summary>
	/// The board cell under the gem's centre, or (-1, -1) when the centre is off the board.
	/// </summary>
	public Vector2i location
	{
		get
		{
			return cPositionController.Instance.f_ConvertPositionToLocation(center);
		}
	}

	public Vector2i positionTopLeft
	{
		get
		{
			return m_PositionTopLeft;
		}
	}

	/// <summary>
	/// Top-left plus half a gem, the same centre cPositionController gives for a cell.
	/// </summary>
	public Vector2i center
	{
		get
		{
			return new Vector2i(m_PositionTopLeft.x + m_GemSize.width / 2, m_PositionTopLeft.y + m_GemSize.height / 2);
		}
	}

	/// <summary>
	/// The gem's area in pixels, y down: x and y are the top-left corner.
	/// </summary>
	public Rect rect
	{
		get
		{
			return new Rect(m_PositionTopLeft.x, m_PositionTopLeft.y, m_GemSize.width, m_GemSize.height);
		}
	}

	#endregion //Getter

	#region Constructor

	/// <summary>
	/// An empty cell: nothing is drawn and the state is DESTROYED, so scans see no gem there and a
	/// new gem may be generated through it.
	/// </summary>
	public cGem()
	{
		m_Counter++;
		m_ID = m_Counter;
		m_GemSize = cGlobalSettings.Instance._GemSize;
		m_GemType = GEM_TYPE.NONE;
		m_InsideState = GEM_INSIDE_STATE.NONE;
		m_VisibleState = GEM_VISIBLE_STATE.DESTROYED;
	}

	/// <summary>
	/// A new gem, e.g. one generated above the board to drop in.
	/// </summary>
	public cGem(GEM_TYPE type)
		: this()
	{
		f_Private_Initiation(type, false);
	}

	/// <summary>
	/// The gem of a board cell. A space cell holds no gem, so its state is NONE and nothing is drawn.
	/// </summary>
	public cGem(GEM_TYPE type, cMapItemInfo mapItemInfo)
		: this()
	{
		f_Private_Initiation(type, f_Private_IsSpace(mapItemInfo));
	}

	#endregion //Constructor

	#region Public_Functions

	public bool f_Is(CHECK_TYPE type)
	{
		bool isExist = f_Private_IsExist();
		bool isIdle = (m_VisibleState == GEM_VISIBLE_STATE.NORMAL || m_VisibleState == GEM_VISIBLE_STATE.GLOW || m_VisibleState == GEM_VISIBLE_STATE.HINT);
		bool hasSnow = m_PlusStateList.Contains(GEM_PLUS_TYPE.SNOW);
		switch (type)
		{
			case CHECK_TYPE.EXIST:
				return isExist;
			case CHECK_TYPE.VISIBLE:
				// A hidden gem is still on the board but is drawn by a combo effect instead.
				return isExist && m_VisibleState != GEM_VISIBLE_STATE.HIDE;
			case CHECK_TYPE.CAN_BE_MATCH:
				// Only a free colour gem or MAGIC in a resting state matches; poison, snow, blockers,
				// bring-down items and a primed bomb do not.
				return isExist && isIdle && hasSnow == false && m_InsideState == GEM_INSIDE_STATE.NONE && f_Private_IsMatchType(m_GemType);
			case CHECK_TYPE.CAN_BE_MOVE:
				return isExist && isIdle && hasSnow == false && f_Private_IsBlocker() == false && m_InsideState != GEM_INSIDE_STATE.BOMB_COMBO_BOMB;
			case CHECK_TYPE.CAN_BE_DROP:
				return isExist && (isIdle || m_VisibleState == GEM_VISIBLE_STATE.BOUNCE) && hasSnow == false && f_Private_IsBlocker() == false;
			case CHECK_TYPE.CAN_BE_DESTROYED:
				// A hidden gem is left to the hit that finds it HIDE; the star gem and a primed bomb
				// go by their own combo steps; bring-down items are only collected.
				return isExist && m_VisibleState != GEM_VISIBLE_STATE.DESTROYING && m_VisibleState != GEM_VISIBLE_STATE.DESTROYING_BY_MAGIC_GEM
					&& m_VisibleState != GEM_VISIBLE_STATE.HIDE && m_InsideState != GEM_INSIDE_STATE.BOMB_COMBO_BOMB
					&& m_InsideState != GEM_INSIDE_STATE.BRING_DOWN_ITEM && cConverter.Instance.f_IsBringDownItemType(m_GemType) == false;
			case CHECK_TYPE.CAN_BE_DESTROYED_CLOSE:
				// What a hit on a neighbour breaks: a bush, snow, a cactus bomb, an ice spirit.
				return isExist && (isIdle || m_VisibleState == GEM_VISIBLE_STATE.BOUNCE || m_VisibleState == GEM_VISIBLE_STATE.FREEZE || m_VisibleState == GEM_VISIBLE_STATE.WAITING_TO_DESTROY)
					&& (hasSnow || m_GemType == GEM_TYPE.BUSH || f_Private_IsBlocker());
			case CHECK_TYPE.BAD_GEM:
				return isExist && (hasSnow || m_InsideState == GEM_INSIDE_STATE.POISON || f_Private_IsBlocker());
			case CHECK_TYPE.TIME_GEM:
				return isExist && m_PlusStateList.Contains(GEM_PLUS_TYPE.ADD_5_SECOND);
		}
		return false;
	}

	public void f_SetType(GEM_TYPE type)
	{
		f_SetType(type, 0);
	}

	/// <summary>
	/// additional is the number a type carries, the HP of an ICE_SPIRIT; other types ignore it. The
	/// blocker and bring-down types bring their inside state with them, and a plain type turns a
	/// blocker back into a free gem; poison stays.
	/// </summary>
	public void f_SetType(GEM_TYPE type, int additional)
	{
		m_GemType = type;
		GEM_INSIDE_STATE typeInsideState = f_Private_GetInsideStateOfType(type);
		if (typeInsideState != GEM_INSIDE_STATE.NONE)
		{
			m_InsideState = typeInsideState;
			if (typeInsideState == GEM_INSIDE_STATE.ICE_SPIRIT)
			{
				m_IceSpiritHP = additional;
			}
			if (typeInsideState != GEM_INSIDE_STATE.BRING_DOWN_ITEM)
			{
				m_PlusStateList.Clear();
			}
		}
		else if (f_Private_IsBlocker() || m_InsideState == GEM_INSIDE_STATE.BRING_DOWN_ITEM)
		{
			m_InsideState = GEM_INSIDE_STATE.NONE;
		}
		f_Private_RefreshView();
	}

	/// <summary>
	/// Makes the object a fresh gem of the given type for a new attempt, as the constructor does.
	/// </summary>
	public void f_SetTypeAndStateNormal(GEM_TYPE type, cMapItemInfo mapItemInfo)
	{
		f_Private_Initiation(type, f_Private_IsSpace(mapItemInfo));
	}

	public bool f_SetVisibleState(GEM_VISIBLE_STATE state)
	{
		return f_SetVisibleState(state, true);
	}

	/// <summary>
	/// Turns a visible state on or off and returns whether it changed. GLOW, HINT and BOUNCE only go
	/// on from a resting gem (BOUNCE only from NORMAL) and off back to NORMAL. FREEZE, HIDE and
	/// DESTROYING_BY_MAGIC_GEM only go on, ending the resting states. The other states are reached
	/// only through the destroy functions.
	/// </summary>
	public bool f_SetVisibleState(GEM_VISIBLE_STATE state, bool isOn)
	{
		if (f_Private_IsExist() == false)
		{
			return false;
		}
		switch (state)
		{
			case GEM_VISIBLE_STATE.GLOW:
				if (isOn)
				{
					if (m_VisibleState != GEM_VISIBLE_STATE.NORMAL && m_VisibleState != GEM_VISIBLE_STATE.HINT)
					{
						return false;
					}
					f_Private_StopHint();
					m_VisibleState = GEM_VISIBLE_STATE.GLOW;
				}
				else
				{
					if (m_VisibleState != GEM_VISIBLE_STATE.GLOW)
					{
						return false;
					}
					m_VisibleState = GEM_VISIBLE_STATE.NORMAL;
				}
				f_Private_RefreshView();
				return true;
			case GEM_VISIBLE_STATE.HINT:
				if (isOn)
				{
					if (m_VisibleState != GEM_VISIBLE_STATE.NORMAL)
					{
						return false;
					}
					m_VisibleState = GEM_VISIBLE_STATE.HINT;
					// The hint animation plays over the gem until the hint is turned off.
					m_HintEffect = cEffectController.Instance.f_Hint(center, m_GemType, null);
				}
				else
				{
					if (m_VisibleState != GEM_VISIBLE_STATE.HINT)
					{
						return false;
					}
					f_Private_StopHint();
					m_VisibleState = GEM_VISIBLE_STATE.NORMAL;
				}
				f_Private_RefreshView();
				return true;
			case GEM_VISIBLE_STATE.BOUNCE:
				if (isOn)
				{
					if (m_VisibleState != GEM_VISIBLE_STATE.NORMAL)
					{
						return false;
					}
					m_VisibleState = GEM_VISIBLE_STATE.BOUNCE;
					m_BounceSerial++;
					int t_Serial = m_BounceSerial;
					// The bounce animation stands in for the gem sprite, which is hidden meanwhile;
					// its end gives the gem back to the board's checks.
					m_BounceEffect = cEffectController.Instance.f_Create_Gem_Bounce(center, m_GemType, m_InsideState, () => f_CallBackFunc_BounceDone(t_Serial));
					f_Private_RefreshView();
					return true;
				}
				if (m_VisibleState != GEM_VISIBLE_STATE.BOUNCE)
				{
					return false;
				}
				f_Private_StopBounce();
				f_Private_RefreshView();
				return true;
			case GEM_VISIBLE_STATE.FREEZE:
			case GEM_VISIBLE_STATE.HIDE:
			case GEM_VISIBLE_STATE.DESTROYING_BY_MAGIC_GEM:
				if (isOn == false || m_VisibleState == GEM_VISIBLE_STATE.DESTROYING)
				{
					return false;
				}
				f_Private_StopRestingStates();
				m_VisibleState = state;
				m_AutoDestroyTime = -1f;
				f_Private_RefreshView();
				return true;
		}
		return false;
	}

	public void f_SetInsideState(GEM_INSIDE_STATE state)
	{
		f_SetInsideState(state, true, 0);
	}

	public void f_SetInsideState(GEM_INSIDE_STATE state, bool isChangeGemType)
	{
		f_SetInsideState(state, isChangeGemType, 0);
	}

	/// <summary>
	/// Puts something inside the gem. With isChangeGemType the gem also takes the state's own type
	/// (BUSH, CACTUS_BOMB, ICE_SPIRIT), so the rules that look at the type treat it as that piece.
	/// additional is the HP of an ice spirit (1 to 3). NORMAL (= NONE) makes it a free gem again.
	/// </summary>
	public void f_SetInsideState(GEM_INSIDE_STATE state, bool isChangeGemType, int additional)
	{
		if (f_Private_IsExist() == false)
		{
			return;
		}
		if (state == GEM_INSIDE_STATE.BUSH || state == GEM_INSIDE_STATE.CACTUS_BOMB || state == GEM_INSIDE_STATE.ICE_SPIRIT)
		{
			// A blocker takes the whole cell, so a hint, glow or snow on the gem goes away.
			f_Private_EndRestingStates();
			m_PlusStateList.Clear();
			if (isChangeGemType)
			{
				if (state == GEM_INSIDE_STATE.BUSH)
				{
					m_GemType = GEM_TYPE.BUSH;
				}
				else if (state == GEM_INSIDE_STATE.CACTUS_BOMB)
				{
					m_GemType = GEM_TYPE.CACTUS_BOMB;
				}
				else
				{
					m_GemType = GEM_TYPE.ICE_SPIRIT;
				}
			}
			if (state == GEM_INSIDE_STATE.ICE_SPIRIT)
			{
				m_IceSpiritHP = additional;
				// A new spirit replaces any earlier one, so its prefab is built again with this HP.
				f_Private_UnloadInsideUnits();
			}
		}
		else if (state == GEM_INSIDE_STATE.NONE)
		{
			// A bring-down item stays one; anything else is free again.
			state = f_Private_GetInsideStateOfType(m_GemType) == GEM_INSIDE_STATE.BRING_DOWN_ITEM ? GEM_INSIDE_STATE.BRING_DOWN_ITEM : GEM_INSIDE_STATE.NONE;
		}
		m_InsideState = state;
		f_Private_RefreshView();
	}

	/// <summary>
	/// Adds a time bonus (ADD_5_SECOND: destroying the gem gives time) or snow (SNOW: the gem is
	/// frozen in place until a hit beside it breaks the snow). Snow only goes on a free gem.
	/// </summary>
	public void f_AddPlusState(GEM_PLUS_TYPE type)
	{
		if (f_Private_IsExist() == false || m_VisibleState == GEM_VISIBLE_STATE.DESTROYING)
		{
			return;
		}
		if (m_PlusStateList.Contains(type))
		{
			return;
		}
		if (type == GEM_PLUS_TYPE.SNOW)
		{
			if (m_InsideState != GEM_INSIDE_STATE.NONE && m_InsideState != GEM_INSIDE_STATE.POISON)
			{
				return;
			}
			// A frozen gem cannot glow, show a hint or bounce.
			f_Private_EndRestingStates();
		}
		m_PlusStateList.Add(type);
		f_Private_RefreshView();
	}

	public void f_SetPositionLeftTop(int x, int y)
	{
		f_SetPositionLeftTop(new Vector2i(x, y));
	}

	public void f_SetPositionLeftTop(Vector2i position)
	{
		// A gem that moves leaves its hint behind, so the hint ends.
		if (m_VisibleState == GEM_VISIBLE_STATE.HINT && (position.x != m_PositionTopLeft.x || position.y != m_PositionTopLeft.y))
		{
			f_Private_StopHint();
			m_VisibleState = GEM_VISIBLE_STATE.NORMAL;
		}
		m_PositionTopLeft = position;
		f_Private_RefreshView();
	}

	public void f_SetPositionCenter(Vector2i position)
	{
		f_SetPositionLeftTop(new Vector2i(position.x - m_GemSize.width / 2, position.y - m_GemSize.height / 2));
	}

	/// <summary>
	/// Starts destroying the gem: its effect plays and, when it ends, the gem is DESTROYED and
	/// cDestroyController.f_DestroyGemEffectDone counts it and queues the refill. Returns false when
	/// nothing was destroyed: no gem, one already going, the star of a combo, a primed bomb, a
	/// bring-down item, or an ice spirit that only lost one HP.
	/// </summary>
	public bool f_Destroy()
	{
		if (f_Private_IsExist() == false || m_VisibleState == GEM_VISIBLE_STATE.DESTROYING || m_VisibleState == GEM_VISIBLE_STATE.DESTROYING_BY_MAGIC_GEM)
		{
			return false;
		}
		if (m_InsideState == GEM_INSIDE_STATE.BOMB_COMBO_BOMB || m_InsideState == GEM_INSIDE_STATE.BRING_DOWN_ITEM || cConverter.Instance.f_IsBringDownItemType(m_GemType))
		{
			return false;
		}
		if (m_InsideState == GEM_INSIDE_STATE.ICE_SPIRIT && m_IceSpirit != null && m_IceSpirit.f_CanDestroyed() == false)
		{
			f_Private_HitIceSpirit();
			return false;
		}
		f_Private_StartDestroy();
		return true;
	}

	/// <summary>
	/// Lets the gem destroy itself after delayTime seconds: it waits, then asks for its own
	/// destroyer through cDestroyController.f_GemBeforeDestroy. Returns false when the gem cannot be
	/// destroyed or is already waiting.
	/// </summary>
	public bool f_DestroyAuto(float delayTime)
	{
		if (f_Is(CHECK_TYPE.CAN_BE_DESTROYED) == false || m_VisibleState == GEM_VISIBLE_STATE.WAITING_TO_DESTROY)
		{
			return false;
		}
		f_Private_StopRestingStates();
		m_VisibleState = GEM_VISIBLE_STATE.WAITING_TO_DESTROY;
		m_AutoDestroyTime = Time.time + delayTime;
		f_Private_RefreshView();
		return true;
	}

	/// <summary>
	/// A hit from a neighbouring cell. It breaks snow first (PLUS_SNOW); otherwise it destroys a
	/// cactus bomb, takes one HP off an ice spirit or destroys it at its last HP (GEM). Free gems
	/// are not touched by a near hit.
	/// </summary>
	public GEM_DESTROYED_INFO f_DestroyNew(DESTROY_GEM_DIRECT_TYPE directType)
	{
		GEM_DESTROYED_INFO info = new GEM_DESTROYED_INFO();
		info.f_Initiation();
		if (directType != DESTROY_GEM_DIRECT_TYPE.NEAR || f_Is(CHECK_TYPE.CAN_BE_DESTROYED_CLOSE) == false)
		{
			return info;
		}
		int snowIndex = m_PlusStateList.IndexOf(GEM_PLUS_TYPE.SNOW);
		if (snowIndex >= 0)
		{
			m_PlusStateList.RemoveAt(snowIndex);
			f_Private_RefreshView();
			info.m_DestroyedType = DESTROYED_TYPE.PLUS_SNOW;
			info.f_SetDestroyed(m_GemType);
			return info;
		}
		if (m_InsideState == GEM_INSIDE_STATE.CACTUS_BOMB)
		{
			f_Private_StartDestroy();
			info.m_DestroyedType = DESTROYED_TYPE.GEM;
			info.f_SetDestroyed(m_GemType);
		}
		else if (m_InsideState == GEM_INSIDE_STATE.ICE_SPIRIT)
		{
			if (m_IceSpirit != null && m_IceSpirit.f_CanDestroyed() == false)
			{
				f_Private_HitIceSpirit();
			}
			else
			{
				f_Private_StartDestroy();
				info.m_DestroyedType = DESTROYED_TYPE.GEM;
				info.f_SetDestroyed(m_GemType);
			}
		}
		return info;
	}

	/// <summary>
	/// The first blast of a bomb paired with a bomb: the bomb explodes but stays on the board, marked
	/// BOMB_COMBO_BOMB (shown glowing), until cDestroyController fires its second blast.
	/// </summary>
	public void f_DestroyGemBeforeBombing()
	{
		if (f_Private_IsExist() == false || m_VisibleState == GEM_VISIBLE_STATE.DESTROYING)
		{
			return;
		}
		f_Private_EndRestingStates();
		m_InsideState = GEM_INSIDE_STATE.BOMB_COMBO_BOMB;
		cEffectController.Instance.f_Destroy_Normal_Gem_Effect(center, m_GemType, new CallBackFunc_EffectDone(f_CallBackFunc_BombingEffectDone));
		f_Private_RefreshView();
	}

	/// <summary>
	/// Destroys the gem whatever it is (a bring-down item at the bottom, a bush, the star after its
	/// combo, a gem in the way of a landing one), with its effect, and the refill is queued when the
	/// effect ends. Returns false only when there is no gem or it is already being destroyed.
	/// </summary>
	public bool f_Destroy_Force_And_Generate_New()
	{
		if (f_Private_IsExist() == false || m_VisibleState == GEM_VISIBLE_STATE.DESTROYING)
		{
			return false;
		}
		// A forced destroy ends a primed bomb too, so it is counted and refilled as a gem.
		if (m_InsideState == GEM_INSIDE_STATE.BOMB_COMBO_BOMB)
		{
			m_InsideState = GEM_INSIDE_STATE.NONE;
		}
		f_Private_StartDestroy();
		return true;
	}

	/// <summary>
	/// Removes the gem at once with no effect and no report, for a cell that turns into something
	/// else (stone, ant, black hole) or a board being unloaded. The cell is left DESTROYED, or NONE
	/// for a space cell; the caller arranges any refill.
	/// </summary>
	public void f_Destroy_Force_Without_Generate_New_And_Effect()
	{
		f_Private_StopRestingStates();
		m_DestroySerial++;
		m_AutoDestroyTime = -1f;
		if (m_VisibleState != GEM_VISIBLE_STATE.NONE)
		{
			m_VisibleState = GEM_VISIBLE_STATE.DESTROYED;
		}
		f_Private_UnloadView();
	}

	/// <summary>
	/// Run for every cell each frame while destroying and dropping: a gem given f_DestroyAuto asks
	/// for its destroyer once its delay has passed.
	/// </summary>
	public void f_Update()
	{
		if (m_VisibleState == GEM_VISIBLE_STATE.WAITING_TO_DESTROY && m_AutoDestroyTime >= 0f && Time.time >= m_AutoDestroyTime)
		{
			m_AutoDestroyTime = -1f;
			cDestroyController.Instance.f_GemBeforeDestroy(this);
		}
	}

	/// <summary>
	/// One move passed: a cactus bomb or an ice spirit counts down and returns the count left (0
	/// means it goes off now). Any other gem returns -1.
	/// </summary>
	public int f_UpdateNewMoves()
	{
		if (f_Private_IsExist() == false || m_VisibleState == GEM_VISIBLE_STATE.DESTROYING)
		{
			return -1;
		}
		if (m_InsideState == GEM_INSIDE_STATE.CACTUS_BOMB && m_CactusBomb != null)
		{
			return m_CactusBomb.f_UpdateNewMoves();
		}
		if (m_InsideState == GEM_INSIDE_STATE.ICE_SPIRIT && m_IceSpirit != null)
		{
			return m_IceSpirit.f_UpdateNewMoves();
		}
		return -1;
	}

	public void f_ResetCountDown()
	{
		if (m_InsideState == GEM_INSIDE_STATE.CACTUS_BOMB && m_CactusBomb != null)
		{
			m_CactusBomb.f_ResetCountDown();
		}
		else if (m_InsideState == GEM_INSIDE_STATE.ICE_SPIRIT && m_IceSpirit != null)
		{
			m_IceSpirit.f_ResetCountDown();
		}
	}

	#endregion //Public_Functions

	#region Private_Functions

	private void f_Private_Initiation(GEM_TYPE type, bool isSpace)
	{
		f_Private_StopRestingStates();
		f_Private_UnloadView();
		m_DestroySerial++;
		m_BounceSerial++;
		m_AutoDestroyTime = -1f;
		m_PlusStateList.Clear();
		m_GemType = type;
		m_InsideState = f_Private_GetInsideStateOfType(type);
		m_IceSpiritHP = 1;
		m_VisibleState = isSpace ? GEM_VISIBLE_STATE.NONE : GEM_VISIBLE_STATE.NORMAL;
		f_Private_RefreshView();
	}

	private bool f_Private_IsSpace(cMapItemInfo mapItemInfo)
	{
		if (mapItemInfo == null)
		{
			return false;
		}
		return mapItemInfo.f_Is(MAP_ITEM_CHECK_TYPE.IS_SPACE);
	}

	private bool f_Private_IsExist()
	{
		return m_VisibleState != GEM_VISIBLE_STATE.NONE && m_VisibleState != GEM_VISIBLE_STATE.DESTROYED;
	}

	/// <summary>
	/// Bush, cactus bomb and ice spirit stay in their cell: they neither move, drop nor match.
	/// </summary>
	private bool f_Private_IsBlocker()
	{
		return m_InsideState == GEM_INSIDE_STATE.BUSH || m_InsideState == GEM_INSIDE_STATE.CACTUS_BOMB || m_InsideState == GEM_INSIDE_STATE.ICE_SPIRIT;
	}

	/// <summary>
	/// The colour gems (basic, bomb, horizontal, vertical) and MAGIC.
	/// </summary>
	private bool f_Private_IsMatchType(GEM_TYPE type)
	{
		return type == GEM_TYPE.MAGIC || cConverter.Instance.f_IsBasicType(cConverter.Instance.f_ConvertToBasicGemType(type));
	}

	private GEM_INSIDE_STATE f_Private_GetInsideStateOfType(GEM_TYPE type)
	{
		if (cConverter.Instance.f_IsBringDownItemType(type))
		{
			return GEM_INSIDE_STATE.BRING_DOWN_ITEM;
		}
		if (type == GEM_TYPE.BUSH)
		{
			return GEM_INSIDE_STATE.BUSH;
		}
		if (type == GEM_TYPE.CACTUS_BOMB)
		{
			return GEM_INSIDE_STATE.CACTUS_BOMB;
		}
		if (type == GEM_TYPE.ICE_SPIRIT)
		{
			return GEM_INSIDE_STATE.ICE_SPIRIT;
		}
		return GEM_INSIDE_STATE.NONE;
	}

	/// <summary>
	/// Ends a hint, glow or bounce before another state takes over. A bounce cut short is reported
	/// to the dropping controller, which counts the bouncing gems.
	/// </summary>
	private void f_Private_StopRestingStates()
	{
		f_Private_StopHint();
		if (m_VisibleState == GEM_VISIBLE_STATE.BOUNCE)
		{
			f_Private_StopBounce();
		}
	}

	/// <summary>
	/// Ends the resting states as f_Private_StopRestingStates does, and a GLOW or HINT gem is NORMAL
	/// again.
	/// </summary>
	private void f_Private_EndRestingStates()
	{
		f_Private_StopRestingStates();
		if (m_VisibleState == GEM_VISIBLE_STATE.GLOW || m_VisibleState == GEM_VISIBLE_STATE.HINT)
		{
			m_VisibleState = GEM_VISIBLE_STATE.NORMAL;
		}
	}

	private void f_Private_StopHint()
	{
		if (m_HintEffect != null)
		{
			m_HintEffect.f_DestroyMe();
			m_HintEffect = null;
		}
	}

	private void f_Private_StopBounce()
	{
		m_BounceSerial++;
		m_VisibleState = GEM_VISIBLE_STATE.NORMAL;
		if (m_BounceEffect != null)
		{
			m_BounceEffect.f_DestroyMe();
			m_BounceEffect = null;
		}
		cDroppingController.Instance.f_CallBackFunc_ForceStopBouncingGem();
	}

	private void f_Private_HitIceSpirit()
	{
		m_IceSpirit.f_DescreaseHP();
		m_IceSpiritHP = m_IceSpirit._HP;
		// The hit did not destroy it, so a freeze or wait for that hit ends.
		if (m_VisibleState == GEM_VISIBLE_STATE.FREEZE || m_VisibleState == GEM_VISIBLE_STATE.WAITING_TO_DESTROY)
		{
			m_VisibleState = GEM_VISIBLE_STATE.NORMAL;
			m_AutoDestroyTime = -1f;
		}
		// Losing an HP rebuilds the spirit's prefab, which then has no parent.
		f_Private_SetParent(m_IceSpirit);
		f_Private_RefreshView();
	}

	private void f_Private_StartDestroy()
	{
		f_Private_StopRestingStates();
		m_AutoDestroyTime = -1f;
		m_VisibleState = GEM_VISIBLE_STATE.DESTROYING;
		m_DestroySerial++;
		int t_Serial = m_DestroySerial;
		Vector2i t_Center = center;
		if (m_InsideState == GEM_INSIDE_STATE.CACTUS_BOMB)
		{
			cEffectController.Instance.f_Destroy_Cactus_Bomb_Particle_Effect(t_Center);
		}
		// The destroy particle takes the gem's place; its end finishes the destroy.
		cEffectController.Instance.f_Destroy_Normal_Gem_Effect(t_Center, m_GemType, () => f_CallBackFunc_DestroyEffectDone(t_Serial));
		f_Private_RefreshView();
	}

	/// <summary>
	/// Builds, swaps or hides what is drawn so it matches the current type and states, and puts it
	/// at the gem's position.
	/// </summary>
	private void f_Private_RefreshView()
	{
		if (f_Private_IsExist() == false)
		{
			f_Private_UnloadView();
			return;
		}
		if (m_InsideState == GEM_INSIDE_STATE.CACTUS_BOMB)
		{
			f_Private_UnloadUnit();
			if (m_IceSpirit != null)
			{
				m_IceSpirit.f_UnloadResource();
				m_IceSpirit = null;
			}
			if (m_CactusBomb == null)
			{
				m_CactusBomb = new cCactusBomb();
				f_Private_SetParent(m_CactusBomb);
			}
		}
		else if (m_InsideState == GEM_INSIDE_STATE.ICE_SPIRIT)
		{
			f_Private_UnloadUnit();
			if (m_CactusBomb != null)
			{
				m_CactusBomb.f_UnloadResource();
				m_CactusBomb = null;
			}
			if (m_IceSpirit == null)
			{
				m_IceSpirit = new cIceSpirit(m_IceSpiritHP);
				f_Private_SetParent(m_IceSpirit);
			}
		}
		else
		{
			f_Private_UnloadInsideUnits();
			string spriteName = f_Private_GetSpriteName();
			if (m_Unit == null)
			{
				m_Unit = new cUnit(spriteName, "GUI", GEM_LAYER_ORDER);
				f_Private_SetParent(m_Unit);
			}
			else if (m_SpriteName != spriteName)
			{
				m_Unit._spriteRenderer.sprite = cResourceController.Instance.f_LoadSprite(spriteName);
			}
			m_SpriteName = spriteName;
		}

		// One overlay per plus state, in the same order.
		while (m_PlusUnitList.Count > m_PlusStateList.Count)
		{
			m_PlusUnitList[m_PlusUnitList.Count - 1].f_UnloadResource();
			m_PlusUnitList.RemoveAt(m_PlusUnitList.Count - 1);
			m_PlusSpriteNameList.RemoveAt(m_PlusSpriteNameList.Count - 1);
		}
		for (int i = 0; i < m_PlusStateList.Count; i++)
		{
			string plusSpriteName = f_Private_GetPlusSpriteName(m_PlusStateList[i]);
			if (i >= m_PlusUnitList.Count)
			{
				cUnit plusUnit = new cUnit(plusSpriteName, "GUI", PLUS_LAYER_ORDER);
				f_Private_SetParent(plusUnit);
				m_PlusUnitList.Add(plusUnit);
				m_PlusSpriteNameList.Add(plusSpriteName);
			}
			else if (m_PlusSpriteNameList[i] != plusSpriteName)
			{
				m_PlusUnitList[i]._spriteRenderer.sprite = cResourceController.Instance.f_LoadSprite(plusSpriteName);
				m_PlusSpriteNameList[i] = plusSpriteName;
			}
		}

		// Hidden, bouncing and destroying gems are drawn by their effects instead.
		bool isShown = (m_VisibleState != GEM_VISIBLE_STATE.HIDE && m_VisibleState != GEM_VISIBLE_STATE.BOUNCE && m_VisibleState != GEM_VISIBLE_STATE.DESTROYING);
		Vector2i t_Center = center;
		f_Private_ShowUnit(m_Unit, isShown, t_Center);
		f_Private_ShowUnit(m_CactusBomb, isShown, t_Center);
		f_Private_ShowUnit(m_IceSpirit, isShown, t_Center);
		for (int i = 0; i < m_PlusUnitList.Count; i++)
		{
			f_Private_ShowUnit(m_PlusUnitList[i], isShown, t_Center);
		}
	}

	private void f_Private_ShowUnit(cUnit unit, bool isShown, Vector2i position)
	{
		// A prefab that could not be built has no object to place.
		if (unit == null || unit._gameObject == null)
		{
			return;
		}
		unit.f_SetPositionCenter(position);
		if (unit._gameObject.activeSelf != isShown)
		{
			unit._gameObject.SetActive(isShown);
		}
	}

	private void f_Private_SetParent(cUnit unit)
	{
		if (unit._gameObject != null && GS_GamePlay.Instance != null)
		{
			unit.f_SetParent(GS_GamePlay.Instance.parentGO);
		}
	}

	/// <summary>
	/// The gem sprite for the type: glowing while selected or primed as a bomb, poisoned while
	/// poison is inside.
	/// </summary>
	private string f_Private_GetSpriteName()
	{
		string effect = string.Empty;
		if (m_VisibleState == GEM_VISIBLE_STATE.GLOW || m_InsideState == GEM_INSIDE_STATE.BOMB_COMBO_BOMB)
		{
			effect = "glow";
		}
		else if (m_InsideState == GEM_INSIDE_STATE.POISON)
		{
			effect = "poison";
		}
		return cConverter.Instance.f_ConvertGemTypeToSpriteName(m_GemType, effect);
	}

	/// <summary>
	/// The time gem shows the +time mark that also flies to the clock; snow shows a layer of ice.
	/// </summary>
	private string f_Private_GetPlusSpriteName(GEM_PLUS_TYPE type)
	{
		if (type == GEM_PLUS_TYPE.ADD_5_SECOND)
		{
			return "map_item_012time";
		}
		return "map_item_020ice_1_layer";
	}

	private void f_Private_UnloadUnit()
	{
		if (m_Unit != null)
		{
			m_Unit.f_UnloadResource();
			m_Unit = null;
		}
		m_SpriteName = string.Empty;
	}

	private void f_Private_UnloadInsideUnits()
	{
		if (m_CactusBomb != null)
		{
			m_CactusBomb.f_UnloadResource();
			m_CactusBomb = null;
		}
		if (m_IceSpirit != null)
		{
			m_IceSpirit.f_UnloadResource();
			m_IceSpirit = null;
		}
	}

	private void f_Private_UnloadView()
	{
		f_Private_StopHint();
		if (m_BounceEffect != null)
		{
			m_BounceEffect.f_DestroyMe();
			m_BounceEffect = null;
		}
		f_Private_UnloadUnit();
		f_Private_UnloadInsideUnits();
		for (int i = 0; i < m_PlusUnitList.Count; i++)
		{
			m_PlusUnitList[i].f_UnloadResource();
		}
		m_PlusUnitList.Clear();
		m_PlusSpriteNameList.Clear();
	}

	#endregion //Private_Functions

	#region CallBackFunc

	/// <summary>
	/// The destroy effect ended. The gem is DESTROYED first, so the refill sees the cell free, and
	/// its type and inside state are kept for the report.
	/// </summary>
	private void f_CallBackFunc_DestroyEffectDone(int serial)
	{
		if (serial != m_DestroySerial || m_VisibleState != GEM_VISIBLE_STATE.DESTROYING)
		{
			return;
		}
		m_VisibleState = GEM_VISIBLE_STATE.DESTROYED;
		f_Private_UnloadView();
		cDestroyController.Instance.f_DestroyGemEffectDone(this);
	}

	/// <summary>
	/// The first blast of a primed bomb ended; it is reported only while the bomb is still primed
	/// (cDestroyController skips counting and refilling such a gem).
	/// </summary>
	private void f_CallBackFunc_BombingEffectDone()
	{
		if (f_Private_IsExist() && m_InsideState == GEM_INSIDE_STATE.BOMB_COMBO_BOMB)
		{
			cDestroyController.Instance.f_DestroyGemEffectDone(this);
		}
	}

	/// <summary>
	/// The bounce ended: the gem rests again and the dropping controller checks it for matches.
	/// </summary>
	private void f_CallBackFunc_BounceDone(int serial)
	{
		if (serial != m_BounceSerial || m_VisibleState != GEM_VISIBLE_STATE.BOUNCE)
		{
			return;
		}
		m_BounceSerial++;
		m_VisibleState = GEM_VISIBLE_STATE.NORMAL;
		cMyEffect bounceEffect = m_BounceEffect;
		m_BounceEffect = null;
		f_Private_RefreshView();
		// An effect whose animation only called back is removed here.
		if (bounceEffect != null)
		{
			bounceEffect.f_DestroyMe();
		}
		cDroppingController.Instance.f_CallBackFunc_StopBouncingGem(this);
	}

	#endregion //CallBackFunc
}
