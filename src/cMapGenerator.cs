/*
 * Runs a grid map editor in Unity: a board of cells, a palette of item sprites below it, and
 * saving or loading the board as a PNG with one pixel per cell. Start sizes the board from the
 * global settings and resets the type array. Update then moves through NONE, LOADING and
 * GAME_PLAY. LOADING builds the board and palette sprites once, and in GAME_PLAY a left click
 * either paints the selected type into a cell or picks a new type from the palette. m_PieceArray
 * holds each cell's type and m_SpriteXArray its sprite, and f_CreateItem keeps the two in step.
 * Saving encodes each type as a colour, and loading decodes colour bands back into types.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using ConstantVariable;

/// <summary>
/// MonoBehaviour whose Start, Update and OnGUI drive the editor; every other method is private and
/// is reached from those three.
/// </summary>
public class cMapGenerator : MonoBehaviour {

	/// <summary>
	/// Cells across and down, copied from the global settings in Start; the board loops and both
	/// per-cell arrays are sized by it.
	/// </summary>
	private Vector2i m_BoardSize;

	/// <summary>
	/// Screen rectangle of the board in top-left GUI coordinates. Only x and y keep their value of
	/// 20, because Start replaces width and height with gem size times cell count, e.g. 9 cells of
	/// 64 give 576.
	/// </summary>
	private Rect m_BoardRect = new Rect(20, 20, 608, 608);//x,y,width,height
	/// <summary>
	/// Sprite names in the same order as m_ItemTypeList: index i of one list matches index i of the
	/// other, so the two lists must be edited together and keep equal lengths (28 each).
	/// </summary>
	private string[] m_ItemNameList = new string[]{
		"gui_026square",
		"map_item_002close",
		"map_item_004glass_1_layer",
		"map_item_005glass_2_layer",
		"map_item_008sand",
		"map_item_006glass_1_layer_under_sand",
		"map_item_007glass_2_layer_under_sand",
		"map_item_020ice_1_layer",
		"map_item_022glass_1_layer_under_ice_1_layer",
		"map_item_024glass_2_layer_under_ice_1_layer",
		"map_item_021ice_2_layer",
		"map_item_023glass_1_layer_under_ice_2_layer",
		"map_item_025glass_2_layer_under_ice_2_layer",
		"map_item_011root",
		"map_item_027_glass_1_layer_under_root",
		"map_item_028_glass_2_layer_under_root",
		"map_item_010stone",
		"map_item_029_glass_1_layer_under_stone",
		"map_item_030_glass_2_layer_under_stone",
		"map_item_003desert_ant",
		"map_item_031_glass_1_layer_under_ant",
		"map_item_032_glass_2_layer_under_ant",
		"map_item_035_bush",
		"map_item_033_glass_1_layer_under_bush",
		"map_item_034_glass_2_layer_under_bush",
		"map_item_036_cactus",
		"map_item_037_glass_1_layer_under_cactus",
		"map_item_038_glass_2_layer_under_cactus"
	};

	/// <summary>
	/// Types the palette can paint. f_CreateItem finds a type here with IndexOf and uses the same
	/// index into m_ItemNameList to get its sprite.
	/// </summary>
	private List<MAP_ITEM_TYPE> m_ItemTypeList = new List<MAP_ITEM_TYPE>{
		MAP_ITEM_TYPE.NONE,
		MAP_ITEM_TYPE.SPACE,
		MAP_ITEM_TYPE.GLASS_1_LAYER,
		MAP_ITEM_TYPE.GLASS_2_LAYER,
		MAP_ITEM_TYPE.SAND,
		MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_SAND,
		MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_SAND,
		MAP_ITEM_TYPE.ICE_1_LAYER,
		MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_ICE_1_LAYER,
		MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_ICE_1_LAYER,
		MAP_ITEM_TYPE.ICE_2_LAYER,
		MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_ICE_2_LAYER,
		MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_ICE_2_LAYER,
		MAP_ITEM_TYPE.ROOT,
		MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_ROOT,
		MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_ROOT,
		MAP_ITEM_TYPE.STONE,
		MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_STONE,
		MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_STONE,
		MAP_ITEM_TYPE.DESERT_ANT,
		MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_DESERT_ANT,
		MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_DESERT_ANT,
		MAP_ITEM_TYPE.BUSH,
		MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_BUSH,
		MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_BUSH,
		MAP_ITEM_TYPE.CACTUS,
		MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_CACTUS,
		MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_CACTUS
	};

	/// <summary>
	/// Name of the PNG under Resources/maps, edited in the GUI text field and used by both save and
	/// load.
	/// </summary>
	private string m_FileName = "map1.png";
	/// <summary>
	/// Message drawn above the file field; while it is empty, no label is drawn.
	/// </summary>
	private string m_InfoString = string.Empty;
	/// <summary>
	/// Type of each cell, indexed [x, y] with y counting rows downward; save writes this array and
	/// load fills it.
	/// </summary>
	public MAP_ITEM_TYPE[,] m_PieceArray;
	/// <summary>
	/// Palette index of the current brush; it stays 0 (NONE) until a palette cell is clicked.
	/// </summary>
	private int m_CurrentID;
	/// <summary>
	/// Palette sprites added by f_GenerateItem, one per item name.
	/// </summary>
	private List<cUnit> m_SpriteList = new List<cUnit>();
	/// <summary>
	/// Sprite shown in each board cell, indexed [x, y] like m_PieceArray.
	/// </summary>
	private cUnit[,] m_SpriteXArray;
	/// <summary>
	/// Preview of the current brush, placed between the board and the palette.
	/// </summary>
	private cUnit m_SelectingUnit;

	//enum
	private enum STATES:int
	{
		NONE = 0,
		LOADING,
		GAME_PLAY,
		
	}
	//state
	private STATES m_State = STATES.NONE;
	
	// Use this for initialization
	void Start () 
	{
		//board size
		m_BoardSize = cGlobalSettings.Instance._BoardSize;
		// Board pixel size follows cell size, so the bounds test in f_ConvertPositionToLocation
		// covers exactly the drawn cells.
		m_BoardRect.width = cGlobalSettings.Instance._GemSize.width * m_BoardSize.width;
		m_BoardRect.height = cGlobalSettings.Instance._GemSize.height * m_BoardSize.height;

		//piece
		m_PieceArray = new MAP_ITEM_TYPE[m_BoardSize.width, m_BoardSize.height];
		// Sets cells to NONE, the type that save writes as a white pixel.
		for (int i = 0; i < cGlobalSettings.Instance.m_BoardColumns; i++)
		{
			for (int j = 0; j < cGlobalSettings.Instance.m_BoardRows; j++)
			{
				m_PieceArray[i, j] = MAP_ITEM_TYPE.NONE;//reset to none at the beginning
			}
		}
		//init sprite
		m_SpriteXArray = new cUnit[m_BoardSize.width, m_BoardSize.height];

		//
		cResourceController.Instance.f_Initation ();
	}

	// Update is called once per frame
	void Update () 
	{
		//switch state
		switch (m_State)
		{
			// The first Update only moves to LOADING, so sprites are built on the next frame,
			// after Start has sized the arrays and initialised the resource controller.
			case STATES.NONE:
			{
				m_State = STATES.LOADING;
				break;
			}
			case STATES.LOADING:
			{
				// Runs once: the board cells first, then the palette and brush preview below them.
				f_GenerateSprites();
				f_GenerateItem();
				//
				m_State = STATES.GAME_PLAY;
				break;
			}
			case STATES.GAME_PLAY:
			{
				cResourceController.Instance.f_AutoDestroyGameObject ();
				f_MouseUpdate();
				
				break;
			}
			default:
			break;
		}
	}

	void OnGUI()
	{
		// The save and load controls appear only once the sprites exist, since loading rewrites
		// m_SpriteXArray.
		if (m_State == STATES.GAME_PLAY)
		{
			f_DrawSave();
		}
	}

	/// <summary>
	/// Draws the save.
	/// </summary>
	private void f_DrawSave()
	{
		// The controls share one row at y 620, and the info label is drawn 15 px above them at y
		// 605.
		Rect t_rect = new Rect(100, 620, 200, 30);
		//
		if (m_InfoString != string.Empty)
		{
			GUI.Label(new Rect(100, t_rect.y - 15, 180, 30), m_InfoString, GUIStyle.none);
		}
		// TextField returns the edited string on each GUI pass, so assigning it back is what keeps
		// typed text; 25 caps its length.
		m_FileName = GUI.TextField(t_rect, m_FileName, 25);
		//
		if(GUI.Button(new Rect(400, t_rect.y, 50, 30), "Save")) 
		{
			f_SaveFile();
		}
		//
		if(GUI.Button(new Rect(460, t_rect.y, 50, 30), "Load")) 
		{
			f_LoadFile();
		}
	}

	/// <summary>
	/// Generates sprites.
	/// </summary>
	private void f_GenerateSprites()
	{
		// Builds one background sprite per cell, row by row, stepping x by gem width and y by gem
		// height from the board's top-left corner; e.g. with gem width 64 and board x 20, column 2
		// starts at x 148.
		Vector2i t_gem_size = cGlobalSettings.Instance._GemSize;
		int t_x = (int)m_BoardRect.x;
		int t_y = (int)m_BoardRect.y;
		for (int y = 0; y < m_BoardSize.height; y++)
		{
			t_x = (int)m_BoardRect.x;
			for (int x = 0; x < m_BoardSize.width; x++)
			{
				// Every cell uses the first name in the list as its background, whatever its type.
				cUnit t_unit = new cUnit(UNIT_TYPE.STATIC_SPRITE, m_ItemNameList[0]);
				t_unit.f_SetPositionTopLeft(t_x, t_y);
				// SPACE cells get sort order 29 and all others S22; this runs once, after Start
				// set the cells to NONE.
				if (m_PieceArray[x,y] == MAP_ITEM_TYPE.SPACE)
				{
					t_unit.f_SetLayer("GUI", 29);//change to space
				}
				else
				{
					t_unit.f_SetLayer("GUI", SORT_ORDER_GUI.S22);
				}
				//add to array
				m_SpriteXArray[x, y] = t_unit;
				t_x += t_gem_size.width;
			}
			t_y += t_gem_size.height;
		}
	}

	/// <summary>
	/// Generates the items.
	/// </summary>
	private void f_GenerateItem()
	{
		// Lays out the palette in rows as wide as the board, starting 1.5 gem heights below the
		// board's bottom edge; t_id counts the items placed.
		Vector2i t_gem_size = cGlobalSettings.Instance._GemSize;
		int t_x = (int)m_BoardRect.x;
		int t_y = (int)(m_BoardRect.y + m_BoardRect.height + t_gem_size.height * 1.5f);
		int t_id = -1;
		for (int y = 0; y < m_BoardSize.height; y++)
		{
			t_x = (int)m_BoardRect.x;
			for (int x = 0; x < m_BoardSize.width; x++)
			{
				// Example on a 9-wide board: ids 0–8 fill row 0, 9–17 row 1, 18–26 row 2, and id
				// 27 sits alone in row 3, where both breaks fire.
				t_id ++;
				cUnit t_unit = new cUnit(UNIT_TYPE.STATIC_SPRITE, m_ItemNameList[t_id]);
				t_unit.f_SetPositionTopLeft(t_x, t_y);
				t_unit.f_SetLayer("GUI", SORT_ORDER_GUI.S22);
				m_SpriteList.Add(t_unit);
				t_x += t_gem_size.width;
				//
				if(t_id == m_ItemNameList.Length - 1)
				{
					break;
				}
			}
			t_y += t_gem_size.height;
			//
			if(t_id == m_ItemNameList.Length - 1)
			{
				// This outer break is needed because the inner one only leaves the current row.
				break;
			}
		}
		//
		m_SelectingUnit = new cUnit(UNIT_TYPE.STATIC_SPRITE, m_ItemNameList[0]);
		// The brush preview starts as item 0 and sits half a gem height below the board, in the
		// one-gem gap above the palette.
		m_SelectingUnit.f_SetPositionTopLeft((int)m_BoardRect.x, (int)(m_BoardRect.y + m_BoardRect.height + t_gem_size.height * 0.5f));
		m_SelectingUnit.f_SetLayer("GUI", SORT_ORDER_GUI.S22);
	}

	/// <summary>
	/// Mouses the update.
	/// </summary>
	private void f_MouseUpdate()
	{
		//
		if(Input.GetMouseButtonDown(0))
		{
			// Input.mousePosition counts y from the bottom of the screen while the board rect
			// counts from the top, so y is flipped before the hit test.
			Vector2i t_loc = f_ConvertPositionToLocation(new Vector2i((int)Input.mousePosition.x, Screen.height - (int)Input.mousePosition.y));
			//
			if(t_loc.x >= 0)
			{
				// Outside the board both coordinates are -1, so the x test alone is enough. On a
				// hit, the brush type is painted into the cell and the cell's sprite is replaced
				// to match.
				m_PieceArray[t_loc.x, t_loc.y] = m_ItemTypeList[m_CurrentID];
				f_CreateItem(t_loc, m_PieceArray[t_loc.x, t_loc.y]);
			}
			//
			int t_id = f_ConvertPositionToID(new Vector2i((int)Input.mousePosition.x, Screen.height - (int)Input.mousePosition.y));
			// The same click is also tested against the palette; a click on the board gives -1
			// here because the palette starts below it. Indices past the last item, such as empty
			// slots in the palette's last row, are ignored, and so is reselecting the current
			// item.
			if(t_id < m_ItemNameList.Length && t_id >= 0 && t_id != m_CurrentID)
			{
				m_CurrentID = t_id;
				m_SelectingUnit.f_SwitchType(UNIT_TYPE.STATIC_SPRITE, m_ItemNameList[t_id]);
			}
		}
	}

	/// <summary>
	/// Converts the position to location.
	/// m_BoardRect already converted to screen coordinate.
	/// </summary>
	/// <returns>The position to location.</returns>
	/// <param name="t_position">T_position.</param>
	private Vector2i f_ConvertPositionToLocation(Vector2i t_position)
	{
		// Maps a top-left screen position to a board cell with a half-open bounds test, then
		// divides by the cell size.
		int t_board_x = (int)m_BoardRect.x;
		int t_board_y = (int)m_BoardRect.y;
		Vector2i t_size_xy = cGlobalSettings.Instance._GemSize;
		//if in the board
		if (t_position.x >= t_board_x && t_position.x < t_board_x + m_BoardRect.width &&
		    t_position.y >= t_board_y && t_position.y < t_board_y + m_BoardRect.height)
		{
			// Example: board x 20, gem width 64 and a click at x 150 give (150 - 20) / 64 = 2,
			// which is column 2.
			int t_loc_ver = (int)((t_position.x - t_board_x) / t_size_xy.width);
			int t_loc_hor = (int)Mathf.Floor((t_position.y - t_board_y) / t_size_xy.height);
			return new Vector2i(t_loc_ver, t_loc_hor);
		}
		// (-1, -1) marks a position off the board.
		return new Vector2i(-1, -1);
	}

	/// <summary>
	/// Converts the position to I.
	/// </summary>
	/// <returns>The position to I.</returns>
	/// <param name="t_position">T_position.</param>
	private int f_ConvertPositionToID(Vector2i t_position)
	{
		// Uses the same layout as f_GenerateItem: the same top edge, as wide as the board and four
		// gem heights tall. Four rows hold the 28 items when the board is at least 7 cells wide.
		Vector2i t_gem_size = cGlobalSettings.Instance._GemSize;
		int t_x = (int)m_BoardRect.x;
		int t_y = (int)(m_BoardRect.y + m_BoardRect.height + t_gem_size.height * 1.5f);
		//if in the board
		if (t_position.x >= t_x && t_position.x < t_x + m_BoardRect.width &&
		    t_position.y >= t_y && t_position.y < t_y + t_gem_size.height * 4)
		{
			int t_loc_ver = (int)((t_position.x - t_x) / t_gem_size.width);
			int t_loc_hor = (int)Mathf.Floor((t_position.y - t_y) / t_gem_size.height);
			// Row-major index matching t_id in f_GenerateItem; e.g. on a 9-wide board, row 2
			// column 3 gives 2*9+3 = 21. In the last row it can exceed the list length, and the
			// caller filters that out.
			return t_loc_hor * m_BoardSize.width + t_loc_ver;
		}
		return -1;
	}

	/// <summary>
	/// Creates the item.
	/// </summary>
	/// <param name="loc">Location.</param>
	/// <param name="type">Type.</param>
	private void f_CreateItem(Vector2i loc, MAP_ITEM_TYPE type)
	{
		//Get Position
		int t_board_x = (int)m_BoardRect.x;
		// A cell's top-left is the board origin plus loc times the gem size, the same spacing that
		// f_GenerateSprites uses.
		int t_board_y = (int)m_BoardRect.y;
		Vector2i t_gem_size = cGlobalSettings.Instance._GemSize;
		//Destroy
		if (m_SpriteXArray[loc.x, loc.y] !=null)
		{
			// Releases the cell's previous sprite before the cell gets a new one.
			m_SpriteXArray[loc.x, loc.y].f_UnloadResource();
			m_SpriteXArray[loc.x, loc.y] = null;
		}
		//
		if(m_ItemTypeList.Contains(type))
		{
			// A type missing from m_ItemTypeList leaves the cell with no sprite. NONE is in the
			// list, so it gets the item 0 sprite.
			int t_id = m_ItemTypeList.IndexOf(type);
			m_SpriteXArray[loc.x, loc.y] = new cUnit(UNIT_TYPE.STATIC_SPRITE, m_ItemNameList[t_id]);
			if(m_SpriteXArray[loc.x, loc.y] != null)
			{
				m_SpriteXArray[loc.x, loc.y].f_SetPositionTopLeft(t_board_x + t_gem_size.width * loc.x, t_board_y + t_gem_size.height * loc.y);
				// S23 draws painted items above the S22 background sprites.
				m_SpriteXArray[loc.x, loc.y].f_SetLayer("GUI", SORT_ORDER_GUI.S23);
			}
		}
	}

	/// <summary>
	/// Saves the file.
	/// </summary>
	private void f_SaveFile()
	{
		// One pixel per cell at [x, y]. Texture2D counts pixel rows from the bottom, so the image
		// holds the board upside down; load reads the same coordinates and restores it.
		Texture2D m_Texture = new Texture2D(m_BoardSize.width, m_BoardSize.height);
		//Convert array to Texture2D
		for (int x = 0; x < m_BoardSize.width; x++)
		{
			for (int y= 0; y < m_BoardSize.height; y++)
			{
				// Each group of types steps one channel by 20 from 10, with the other channels at
				// 255. The first group uses red, the ROOT through GLASS_2_LAYER_UNDER_BUSH group
				// uses green with red 255, and the cactus group uses blue with red and green 255.
				// NONE and any other type are white. Each value sits in the middle of a 20-wide
				// band that f_LoadFile decodes, so a small rounding error still lands in the right
				// band.
				switch(m_PieceArray[x, y])
				{
				case MAP_ITEM_TYPE.SPACE:
					m_Texture.SetPixel(x, y, new Color(10f/255f, 255f/255f, 255f/255f, 1));
					break;
				case MAP_ITEM_TYPE.GLASS_1_LAYER:
					m_Texture.SetPixel(x, y, new Color(30f/255f, 255f/255f, 255f/255f, 1));
					break;
				case MAP_ITEM_TYPE.GLASS_2_LAYER:
					m_Texture.SetPixel(x, y, new Color(50f/255f, 255f/255f, 255f/255f, 1));
					break;
				case MAP_ITEM_TYPE.SAND:
					m_Texture.SetPixel(x, y, new Color(70f/255f, 255f/255f, 255f/255f, 1));
					break;
				case MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_SAND:
					m_Texture.SetPixel(x, y, new Color(90f/255f, 255f/255f, 255f/255f, 1));
					break;
				case MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_SAND:
					m_Texture.SetPixel(x, y, new Color(110f/255f, 255f/255f, 255f/255f, 1));
					break;
				case MAP_ITEM_TYPE.ICE_1_LAYER:
					m_Texture.SetPixel(x, y, new Color(130f/255f, 255f/255f, 255f/255f, 1));
					break;
				case MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_ICE_1_LAYER:
					m_Texture.SetPixel(x, y, new Color(150f/255f, 255f/255f, 255f/255f, 1));
					break;
				case MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_ICE_1_LAYER:
					m_Texture.SetPixel(x, y, new Color(170f/255f, 255f/255f, 255f/255f, 1));
					break;
				case MAP_ITEM_TYPE.ICE_2_LAYER:
					m_Texture.SetPixel(x, y, new Color(190f/255f, 255f/255f, 255f/255f, 1));
					break;
				case MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_ICE_2_LAYER:
					m_Texture.SetPixel(x, y, new Color(210f/255f, 255f/255f, 255f/255f, 1));
					break;
				case MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_ICE_2_LAYER:
					m_Texture.SetPixel(x, y, new Color(230f/255f, 255f/255f, 255f/255f, 1));
					break;
				case MAP_ITEM_TYPE.ROOT:
					m_Texture.SetPixel(x, y, new Color(255f/255f, 10f/255f, 255f/255f, 1));
					break;
				case MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_ROOT:
					m_Texture.SetPixel(x, y, new Color(255f/255f, 30f/255f, 255f/255f, 1));
					break;
				case MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_ROOT:
					m_Texture.SetPixel(x, y, new Color(255f/255f, 50f/255f, 255f/255f, 1));
					break;
				case MAP_ITEM_TYPE.STONE:
					m_Texture.SetPixel(x, y, new Color(255f/255f, 70f/255f, 255f/255f, 1));
					break;
				case MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_STONE:
					m_Texture.SetPixel(x, y, new Color(255f/255f, 90f/255f, 255f/255f, 1));
					break;
				case MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_STONE:
					m_Texture.SetPixel(x, y, new Color(255f/255f, 110f/255f, 255f/255f, 1));
					break;
				case MAP_ITEM_TYPE.DESERT_ANT:
					m_Texture.SetPixel(x, y, new Color(255f/255f, 130f/255f, 255f/255f, 1));
					break;
				case MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_DESERT_ANT:
					m_Texture.SetPixel(x, y, new Color(255f/255f, 150f/255f, 255f/255f, 1));
					break;
				case MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_DESERT_ANT:
					m_Texture.SetPixel(x, y, new Color(255f/255f, 170f/255f, 255f/255f, 1));
					break;
				case MAP_ITEM_TYPE.BUSH:
					m_Texture.SetPixel(x, y, new Color(255f/255f, 190f/255f, 255f/255f, 1));
					break;
				case MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_BUSH:
					m_Texture.SetPixel(x, y, new Color(255f/255f, 210f/255f, 255f/255f, 1));
					break;
				case MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_BUSH:
					m_Texture.SetPixel(x, y, new Color(255f/255f, 230f/255f, 255f/255f, 1));
					break;
				case MAP_ITEM_TYPE.CACTUS:
					m_Texture.SetPixel(x, y, new Color(255f/255f, 255f/255f, 10f/255f, 1));
					break;
				case MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_CACTUS:
					m_Texture.SetPixel(x, y, new Color(255f/255f, 255f/255f, 30f/255f, 1));
					break;
				case MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_CACTUS:
					m_Texture.SetPixel(x, y, new Color(255f/255f, 255f/255f, 50f/255f, 1));
					break;
				default:
					m_Texture.SetPixel(x, y, Color.white);
					break;
				}
			}
		}
		m_Texture.Apply ();
		//encode to png
		byte[] t_bytes = m_Texture.EncodeToPNG ();
		// The texture is needed only for encoding, so it is destroyed once the bytes are taken.
		GameObject.Destroy (m_Texture);
		// WriteAllBytes replaces any existing file of that name, and the message is set only if
		// the write returns.
		File.WriteAllBytes (Application.dataPath + "/Resources/maps/" + m_FileName, t_bytes);
		m_InfoString = "Save Done!";
	}

	/// <summary>
	/// Loads the file.
	/// </summary>
	private void f_LoadFile()
	{
		// The starting size does not limit the result, because LoadImage resizes the texture to
		// match the PNG.
		Texture2D m_Texture = new Texture2D(m_BoardSize.width, m_BoardSize.height);
		byte[] t_bytes = File.ReadAllBytes (Application.dataPath + "/Resources/maps/" + m_FileName);
		m_Texture.LoadImage (t_bytes);
		//
		for (int x = 0; x < m_BoardSize.width; x++)
		{
			for (int y= 0; y < m_BoardSize.height; y++)
			{
				// Channels are scaled to 0–255 and truncated. They are then tested in order red,
				// green, blue: the first channel under 240 picks the group, and its 20-wide band
				// picks the type.
				int t_r = (int)(m_Texture.GetPixel(x, y).r * 255);
				int t_g = (int)(m_Texture.GetPixel(x, y).g * 255);
				int t_b = (int)(m_Texture.GetPixel(x, y).b * 255);
				// Example: (150, 255, 255) has red under 240 and in the 140–159 band, so it
				// becomes GLASS_1_LAYER_UNDER_ICE_1_LAYER; (255, 70, 255) falls to the green
				// group, band 60–79, which is STONE.
				if(t_r < 240)
				{
					if(t_r < 20)
					{
						m_PieceArray[x, y] = MAP_ITEM_TYPE.SPACE;
						f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.SPACE);
					}
					else if(t_r < 40)
					{
						m_PieceArray[x, y] = MAP_ITEM_TYPE.GLASS_1_LAYER;
						f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.GLASS_1_LAYER);
					}
					else if(t_r <60)
					{
						m_PieceArray[x, y] = MAP_ITEM_TYPE.GLASS_2_LAYER;
						f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.GLASS_2_LAYER);
					}
					else if(t_r <80)
					{
						m_PieceArray[x, y] = MAP_ITEM_TYPE.SAND;
						f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.SAND);
					}
					else if(t_r <100)
					{
						m_PieceArray[x, y] = MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_SAND;
						f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_SAND);
					}
					else if(t_r <120)
					{
						m_PieceArray[x, y] = MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_SAND;
						f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_SAND);
					}
					else if(t_r <140)
					{
						m_PieceArray[x, y] = MAP_ITEM_TYPE.ICE_1_LAYER;
						f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.ICE_1_LAYER);
					}
					else if(t_r <160)
					{
						m_PieceArray[x, y] = MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_ICE_1_LAYER;
						f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_ICE_1_LAYER);
					}
					else if(t_r <180)
					{
						m_PieceArray[x, y] = MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_ICE_1_LAYER;
						f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_ICE_1_LAYER);
					}
					else if(t_r <200)
					{
						m_PieceArray[x, y] = MAP_ITEM_TYPE.ICE_2_LAYER;
						f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.ICE_2_LAYER);
					}
					else if(t_r <220)
					{
						m_PieceArray[x, y] = MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_ICE_2_LAYER;
						f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_ICE_2_LAYER);
					}
					else if(t_r <240)
					{
						m_PieceArray[x, y] = MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_ICE_2_LAYER;
						f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_ICE_2_LAYER);
					}
				}
				else if(t_g < 240)
				{
					if(t_g < 20)
					{
						m_PieceArray[x, y] = MAP_ITEM_TYPE.ROOT;
						f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.ROOT);
					}
					else if(t_g < 40)
					{
						m_PieceArray[x, y] = MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_ROOT;
						f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_ROOT);
					}
					else if(t_g <60)
					{
						m_PieceArray[x, y] = MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_ROOT;
						f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_ROOT);
					}
					else if(t_g <80)
					{
						m_PieceArray[x, y] = MAP_ITEM_TYPE.STONE;
						f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.STONE);
					}
					else if(t_g <100)
					{
						m_PieceArray[x, y] = MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_STONE;
						f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_STONE);
					}
					else if(t_g <120)
					{
						m_PieceArray[x, y] = MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_STONE;
						f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_STONE);
					}
					else if(t_g <140)
					{
						m_PieceArray[x, y] = MAP_ITEM_TYPE.DESERT_ANT;
						f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.DESERT_ANT);
					}
					else if(t_g <160)
					{
						m_PieceArray[x, y] = MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_DESERT_ANT;
						f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_DESERT_ANT);
					}
					else if(t_g <180)
					{
						m_PieceArray[x, y] = MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_DESERT_ANT;
						f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_DESERT_ANT);
					}
					else if(t_g <200)
					{
						m_PieceArray[x, y] = MAP_ITEM_TYPE.BUSH;
						f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.BUSH);
					}
					else if(t_g <220)
					{
						m_PieceArray[x, y] = MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_BUSH;
						f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_BUSH);
					}
					else if(t_g <240)
					{
						m_PieceArray[x, y] = MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_BUSH;
						f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_BUSH);
					}
				}
				else if(t_b < 240)
				{
					if(t_b < 20)
					{
						m_PieceArray[x, y] = MAP_ITEM_TYPE.CACTUS;
						f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.CACTUS);
					}
					else if(t_b < 40)
					{
						m_PieceArray[x, y] = MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_CACTUS;
						f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.GLASS_1_LAYER_UNDER_CACTUS);
					}
					else if(t_b < 60)
					{
						m_PieceArray[x, y] = MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_CACTUS;
						f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.GLASS_2_LAYER_UNDER_CACTUS);
					}
					else
					{
						// Blue from 60 to 239 matches no saved type, so the cell is cleared to
						// NONE.
						m_PieceArray[x, y] = MAP_ITEM_TYPE.NONE;
						f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.NONE);
					}
				}
				else
				{
					// All three channels at 240 or more, such as the white that save writes for
					// NONE, decode as NONE.
					m_PieceArray[x, y] = MAP_ITEM_TYPE.NONE;
					f_CreateItem(new Vector2i(x, y), MAP_ITEM_TYPE.NONE);
				}
			}
		}
		//
		GameObject.Destroy (m_Texture);
		m_InfoString = "Load Done!";
	}
}
