/*
 * Finds groups of same-type gems around cells that were just swapped or just finished dropping,
 * picks the strongest pattern and reports it to GS_GamePlay.Instance.f_CallBackFunc_BejeweledRule.
 * Candidate cells wait in m_LocationList. For each one, the recursive f_CheckSameGameAndDone
 * builds linked TrackClassForConvertGem nodes that keep the run length of same-type gems in four
 * directions. f_ConvertGem ranks those nodes, re-scans the row and/or column through the winner
 * with f_CountMatchX/f_CountMatchY and merges the results in f_GetMatchGemList. f_SetMap and
 * f_SetGemMatrix must run before any cell is processed, and a cell whose group touches a gem not
 * in its normal visible state stays queued for a later call.
 */
using UnityEngine;
using System.Collections.Generic;

public class cBejeweledController
{
    public cBejeweledController()
    {

    }

    /// <summary>
    /// Created on the first read of Instance and reused after that.
    /// </summary>
    private static cBejeweledController instance = null;

    public static cBejeweledController Instance
    {
        get
        {
            if (null == instance)
            {
                instance = new cBejeweledController();
            }
            return instance;
        }
    }
	
	private cMap		m_Map = null;
	private cGem[,]		m_GemMatrix;
    /// <summary>
    /// Per-cell record of which pass last visited the cell and which node it got, so the flood fill
    /// can tell cells it has already seen from fresh ones without clearing the grid between passes.
    /// </summary>
    private cBejeweledController.CheckStruct[,]	m_CheckGemMatrix;

	private Vector2i	m_BoardSize;
		
	/// <summary>
	/// Neighbours found along the row (X) and column (Y) by the count methods, without the centre
	/// cell; f_GetMatchGemList merges the two.
	/// </summary>
	private List<Vector2i>	m_MatchGemListX = new List<Vector2i>();
	private List<Vector2i>	m_MatchGemListY = new List<Vector2i>();
	/// <summary>
	/// Cells waiting to be checked. An entry leaves only when it is not in normal state, cannot
	/// match, or has been converted; otherwise it stays and is re-checked on every later processing
	/// call.
	/// </summary>
	private List<Vector2i>  m_LocationList = new List<Vector2i>();

	/// <summary>
	/// Every node made in the current pass, root first and then in flood-fill order; f_ConvertGem
	/// scans in this order, so earlier nodes win ties.
	/// </summary>
	private List<TrackClassForConvertGem>	m_TrackList = new List<TrackClassForConvertGem>();

	/// <summary>
	/// True from f_SwitchGem_AddOnly until f_SwitchGem_Done clears it.
	/// </summary>
	private bool m_AddOnly = false;
	
	/// <summary>
	/// The matrix is indexed with the m_BoardSize bounds, so its dimensions must match the board
	/// size read in f_SetMap.
	/// </summary>
	public void f_SetGemMatrix(cGem[,] gemMatrix)
	{
		m_GemMatrix = gemMatrix;
	}
	
	public void f_SetMap(cMap map)
	{
		m_Map = map;
		// The board size is fixed here for every later scan, and calling f_SetMap again allocates
		// a fresh mark grid.
		m_BoardSize = cGlobalSettings.Instance._BoardSize;
        m_CheckGemMatrix = new CheckStruct[m_BoardSize.width, m_BoardSize.height];
		
		for (int x = 0; x < m_BoardSize.width; x++)
		{
			for (int y = 0; y < m_BoardSize.height; y++)
			{
                // Mark 0 means unvisited, because pass numbers start at 1.
                m_CheckGemMatrix[x, y] = new CheckStruct(0, null);
			}
		}
	}
	
	/// <summary>
	/// Only queues the cell; nothing is checked until f_SwitchGem_Done. Negative coordinates are
	/// logged and ignored, but upper bounds are not checked here.
	/// </summary>
	public void f_SwitchGem_AddOnly(Vector2i location)
	{
		if (location.x < 0 || location.y < 0)
		{
			Debug.LogError("Has Dropping Gem Location < 0");
			return;
		}
		
		m_AddOnly = true;
        m_LocationList.Add(location);
	}
	
    /// <summary>
    /// Tells callers that a swap batch is waiting for f_SwitchGem_Done.
    /// </summary>
    public bool f_IsSwitchGem_Added()
    {
        return m_AddOnly;
    }
	
	/// <summary>
	/// Runs one pass per queued cell, using the same steps as f_AddDoneDroppingGem, and clears the
	/// pending flag first.
	/// </summary>
	public void f_SwitchGem_Done()
	{
		m_AddOnly = false;
		
        int markNumber = 0;
		
		// The grid is cleared once per call while markNumber goes up per cell. Cells marked by an
		// earlier pass now have a lower mark and count as unvisited, so each cell's group is built
		// from scratch.
		f_CleanCheckGemMatrix();
		
		for (int ii = 0; ii < m_LocationList.Count; ii++)
		{
			Vector2i location = m_LocationList[ii];
			
			if (m_GemMatrix[location.x, location.y].gemVisibleState != GEM_VISIBLE_STATE.NORMAL)
			{
				// Removing and then decrementing ii keeps the index on the element that shifted
				// into this slot.
				m_LocationList.RemoveAt(ii); ii--;
				continue;
			}
			
			markNumber++;
			
            // The track list is reset per cell so f_ConvertGem only ranks this cell's group.
            m_TrackList.Clear();
            TrackClassForConvertGem trackObject = new TrackClassForConvertGem(location);
            m_TrackList.Add(trackObject);

            // The root is marked before the flood fill so that neighbours link back to it instead
            // of making a second node.
            m_CheckGemMatrix[location.x, location.y].f_Set(markNumber, trackObject);

			// A gem that cannot match is dropped for good, after its root mark is already set.
			if (!m_GemMatrix[location.x, location.y].f_Is(CHECK_TYPE.CAN_BE_MATCH))
			{
				m_LocationList.RemoveAt(ii); ii--;
				continue;
			}
			
			// True means the whole group was explored and no touched gem was outside normal state;
			// false leaves the cell queued. True does not promise a match, because f_ConvertGem
			// makes no callback when no run reaches 3.
			if (f_CheckSameGameAndDone(location, markNumber, trackObject) == true)
			{
				// f_ConvertGem does not read m_LocationList, so converting before or after the
				// removal gives the same result.
				f_ConvertGem();

                m_LocationList.RemoveAt(ii); ii--;
				
				continue;
			}
		}
		
	}
	
	/// <summary>
	/// Appends the cell and then re-checks the whole shared queue. That includes cells deferred
	/// earlier and cells queued by f_SwitchGem_AddOnly, but m_AddOnly is left untouched.
	/// </summary>
	public void f_AddDoneDroppingGem(Vector2i location)
	{
		if (location.x < 0 || location.y < 0)
		{
			Debug.LogError("Has Dropping Gem Location < 0");
			return;
		}
		
		m_LocationList.Add(location);
		
		int markNumber = 0;
		
		f_CleanCheckGemMatrix();
		
		for (int ii = 0; ii < m_LocationList.Count; ii++)
		{
			Vector2i locationn = m_LocationList[ii];
			
			if (m_GemMatrix[locationn.x, locationn.y].gemVisibleState != GEM_VISIBLE_STATE.NORMAL)
			{
				m_LocationList.RemoveAt(ii); ii--;
				continue;
			}
			
			markNumber++;
			
            m_TrackList.Clear();
            TrackClassForConvertGem trackObject = new TrackClassForConvertGem(locationn);
            m_TrackList.Add(trackObject);

            m_CheckGemMatrix[locationn.x, locationn.y].f_Set(markNumber, trackObject);

			if (!m_GemMatrix[locationn.x, locationn.y].f_Is(CHECK_TYPE.CAN_BE_MATCH))
			{
				m_LocationList.RemoveAt(ii); ii--;
				continue;
			}
			
			if (f_CheckSameGameAndDone(locationn, markNumber, trackObject) == true)
			{
                m_LocationList.RemoveAt(ii); ii--;

				f_ConvertGem();
				continue;
			}
		}
	}
	
	/// <summary>
	/// Returns the row neighbours plus any column neighbours not already listed. For example, X =
	/// {(2,5),(4,5)} and Y = {(3,4),(3,6)} give four entries. The centre cell is never in either
	/// list, so it is not in the result.
	/// </summary>
	public List<Vector2i> f_GetMatchGemList()
	{
		List<Vector2i> returnList = new List<Vector2i>();
		
		for (int ii = 0; ii < m_MatchGemListX.Count; ii++)
		{
			returnList.Add(m_MatchGemListX[ii]);
		}
		
		for (int ii = 0; ii < m_MatchGemListY.Count; ii++)
		{
			bool isTheSame = false;
			
			for (int jj = 0; jj < m_MatchGemListX.Count; jj++)
			{
				if (m_MatchGemListX[jj].x == m_MatchGemListY[ii].x)
				{
					if (m_MatchGemListX[jj].y == m_MatchGemListY[ii].y)
					{
						isTheSame = true;
					}
				}
			}
			
			if (isTheSame == false)
			{
				returnList.Add(m_MatchGemListY[ii]);
			}
		}
		
		return returnList;
	}
	
	//===================================
	// private area
	
    private void f_CleanCheckGemMatrix()
    {
        // Resets every cell at the start of each processing call.
        for (int x = 0; x < m_BoardSize.width; x++)
        {
            for (int y = 0; y < m_BoardSize.height; y++)
            {
                // This writes straight into the array element; because CheckStruct is a struct, a
                // copy taken into a local would leave the grid unchanged.
                m_CheckGemMatrix[x, y].m_MarkNumber = 0;
                m_CheckGemMatrix[x, y].m_TrackObject = null;
            }
        }
    }
	
	// pick the strongest match pattern and report it
	private void f_ConvertGem()
	{
		// The ranks are 6 horizontal star, 5 vertical star, 4 bomb, 3 horizontal four, 2 vertical
		// four, 1 horizontal three and 0 vertical three; -1 means none found yet.
		int gemTypeToCreate = -1;
        int trackListIndex = -1;
        for (int ii = 0; ii < m_TrackList.Count; ii++)
        {
			// Each test only replaces a lower tier. A star replaces anything up to a bomb, so the
			// first star found wins whatever its direction. A bomb replaces fours and threes, a
			// four replaces threes, and a three applies only when nothing has been chosen. When a
			// node fails its top test because of this limit, every lower test in the chain is
			// stricter, so nothing changes. In an L of two three-runs, for example, the corner
			// node has both runs at 3 and becomes a bomb over the other nodes' threes.
			if (m_TrackList[ii].isStarHorizon() && gemTypeToCreate <= 4)
			{
                trackListIndex = ii;
				gemTypeToCreate = 6;
			}
			else if (m_TrackList[ii].isStarVertical() && gemTypeToCreate <= 4)
			{
                trackListIndex = ii;
                gemTypeToCreate = 5;
			}
            else if (m_TrackList[ii].isBomb() && gemTypeToCreate <= 3)
            {
                trackListIndex = ii;
                gemTypeToCreate = 4;
            }
			else if (m_TrackList[ii].isHorizon() && gemTypeToCreate <= 1)
			{
                trackListIndex = ii;
				gemTypeToCreate = 3;
			}
			else if (m_TrackList[ii].isVertical() && gemTypeToCreate <= 1)
			{
                trackListIndex = ii;
				gemTypeToCreate = 2;
			}
            else if (m_TrackList[ii].isMatch3Horizon() && gemTypeToCreate <= -1)
            {
                trackListIndex = ii;
                gemTypeToCreate = 1;
            }
            else if (m_TrackList[ii].isMatch3Vertical() && gemTypeToCreate <= -1)
            {
                trackListIndex = ii;
                gemTypeToCreate = 0;
            }
        }
		
        // No node had a run of 3 or more, so nothing is reported.
        if (trackListIndex < 0)
        {
            return;
        }
		
        switch (gemTypeToCreate)
        {
			case 6: // STAR_HORIZON
                // Y is cleared before the row scan so that only row cells reach the merged list.
                m_MatchGemListY.Clear();
                this.f_CountMatchX(m_TrackList[trackListIndex].m_Location);
				
				List<Vector2i> matchGemList6 = f_GetMatchGemList();
				
				// Both star directions report STAR. The origin is the winning node's cell, which
				// need not be the queued cell.
				GS_GamePlay.Instance.f_CallBackFunc_BejeweledRule(
					TRANSFORM_TYPE.STAR, 
                    m_TrackList[trackListIndex].m_Location,
                    matchGemList6);
			break;
			case 5: // STAR_VERTICAL
                m_MatchGemListX.Clear();
                this.f_CountMatchY(m_TrackList[trackListIndex].m_Location);
				
				List<Vector2i> matchGemList5 = f_GetMatchGemList();
				
				GS_GamePlay.Instance.f_CallBackFunc_BejeweledRule(
					TRANSFORM_TYPE.STAR, 
                    m_TrackList[trackListIndex].m_Location,
                    matchGemList5);
			break;
            case 4: // BOMB
                // A bomb reports the row run and the column run through the winning node.
                this.f_CountMatchX(m_TrackList[trackListIndex].m_Location);
                this.f_CountMatchY(m_TrackList[trackListIndex].m_Location);
				
				List<Vector2i> matchGemList4 = f_GetMatchGemList();
				
				GS_GamePlay.Instance.f_CallBackFunc_BejeweledRule(
					TRANSFORM_TYPE.BOMB, 
                    m_TrackList[trackListIndex].m_Location,
                    matchGemList4);
            break;						
            case 3: // HORIZON
                m_MatchGemListY.Clear();
                this.f_CountMatchX(m_TrackList[trackListIndex].m_Location);
				
				List<Vector2i> matchGemList3 = f_GetMatchGemList();
				
				GS_GamePlay.Instance.f_CallBackFunc_BejeweledRule(
					TRANSFORM_TYPE.HORIZON, 
                    m_TrackList[trackListIndex].m_Location,
                    matchGemList3);
            break;
            case 2: // VERTICAL
                // Mirror of the horizontal case: X is cleared and only the column is scanned.
                m_MatchGemListX.Clear();
                this.f_CountMatchY(m_TrackList[trackListIndex].m_Location);
				
				List<Vector2i> matchGemList2 = f_GetMatchGemList();
				
				GS_GamePlay.Instance.f_CallBackFunc_BejeweledRule(
					TRANSFORM_TYPE.VERTICAL, 
					m_TrackList[trackListIndex].m_Location,
					matchGemList2);
            break;						
            case 1: // Match3_HORIZON
                // Same as the four-in-a-row case, but reported as MATCH3.
                m_MatchGemListY.Clear();
                this.f_CountMatchX(m_TrackList[trackListIndex].m_Location);

                List<Vector2i> matchGemList1 = f_GetMatchGemList();

                GS_GamePlay.Instance.f_CallBackFunc_BejeweledRule(
                    TRANSFORM_TYPE.MATCH3,
                    m_TrackList[trackListIndex].m_Location,
                    matchGemList1);
            break;						
            case 0: // Match3_VERTICAL
                m_MatchGemListX.Clear();
                this.f_CountMatchY(m_TrackList[trackListIndex].m_Location);
				
				List<Vector2i> matchGemList0 = f_GetMatchGemList();

                GS_GamePlay.Instance.f_CallBackFunc_BejeweledRule(
                    TRANSFORM_TYPE.MATCH3,
					m_TrackList[trackListIndex].m_Location,
					matchGemList0);
			break;						
        }
		
	}
	
	// find all affect gem ( recursive function )
    private bool f_CheckSameGameAndDone(Vector2i loc, int markNumber, TrackClassForConvertGem parent)
    {
        //==================================
        // x - 1 (left)
        Vector2i ob = new Vector2i(loc.x - 1, loc.y);
        // Depth-first fill over the left, right, up and down neighbours. A neighbour that is
        // neither visible nor in a column with a dropping gem is skipped rather than treated as a
        // failure.
        if (ob.x >= 0 && ob.y >= 0 && ob.x < m_BoardSize.width && ob.y < m_BoardSize.height)
        {
            if (m_Map.f_IsCanMatchType(ob.x, ob.y))
            {
				if (m_GemMatrix[ob.x, ob.y].f_Is(CHECK_TYPE.VISIBLE) || cDroppingController.Instance.f_HasDropping(ob.x))
				{
					// A neighbour that passes the visibility test but is not in normal state stops
					// the whole fill. This happens before the type comparison, so a gem of any
					// type in that state blocks the group.
					if (m_GemMatrix[ob.x, ob.y].gemVisibleState != GEM_VISIBLE_STATE.NORMAL)
					{
						return false;
					}
					
					if (f_CheckSameGem(ob, m_GemMatrix[loc.x, loc.y].gemType))
					{
						// A lower mark means the cell is unvisited in this pass: make a node, link
						// it both ways, record it and recurse, passing any false straight up.
						if (m_CheckGemMatrix[ob.x, ob.y].m_MarkNumber < markNumber)
						{
							TrackClassForConvertGem trackObject = new TrackClassForConvertGem(ob);
                            
                            // Each link call re-computes run counts along that line, so the order
                            // of the two calls here only affects intermediate values.
                            trackObject.f_AddNewRightObject(parent);
                            parent.f_AddNewLeftObject(trackObject);

                            m_TrackList.Add(trackObject);
							
							m_CheckGemMatrix[ob.x, ob.y].f_Set(markNumber, trackObject);
							
							if (!f_CheckSameGameAndDone(ob, markNumber, trackObject))
							{
								return false;
							}
						}
						else
						{
							// Already visited in this pass, often the parent itself. The existing
							// node is re-linked instead of duplicated, so two nodes reached by
							// different paths still count each other; re-linking an existing pair
							// gives the same counts again.
							TrackClassForConvertGem trackObject = m_CheckGemMatrix[ob.x, ob.y].m_TrackObject;
                            trackObject.f_AddNewRightObject(parent);
                            parent.f_AddNewLeftObject(trackObject);
						}
					}
				}
            }
        }

        //==================================
        // x + 1 (right)
        ob = new Vector2i(loc.x + 1, loc.y);
        // Mirror of the left case: the new node has the parent on its left.
        if (ob.x >= 0 && ob.y >= 0 && ob.x < m_BoardSize.width && ob.y < m_BoardSize.height)
        {
            if (m_Map.f_IsCanMatchType(ob.x, ob.y))
            {
				if (m_GemMatrix[ob.x, ob.y].f_Is(CHECK_TYPE.VISIBLE) || cDroppingController.Instance.f_HasDropping(ob.x))
				{
					if (m_GemMatrix[ob.x, ob.y].gemVisibleState != GEM_VISIBLE_STATE.NORMAL)
					{
						return false;
					}
					
					if (f_CheckSameGem(ob, m_GemMatrix[loc.x, loc.y].gemType))
					{
						if (m_CheckGemMatrix[ob.x, ob.y].m_MarkNumber < markNumber)
						{
							TrackClassForConvertGem trackObject = new TrackClassForConvertGem(ob);
                            
                            trackObject.f_AddNewLeftObject(parent);
                            parent.f_AddNewRightObject(trackObject);

                            m_TrackList.Add(trackObject);

                            m_CheckGemMatrix[ob.x, ob.y].f_Set(markNumber, trackObject);

							if (!f_CheckSameGameAndDone(ob, markNumber, trackObject))
							{
								return false;
							}
						}
						else
						{
							TrackClassForConvertGem trackObject = m_CheckGemMatrix[ob.x, ob.y].m_TrackObject;
                            trackObject.f_AddNewLeftObject(parent);
                            parent.f_AddNewRightObject(trackObject);
						}
					}
				}
            }
        }

        //==================================
        // north = y - 1 (up)
        ob = new Vector2i(loc.x, loc.y - 1);
        // Upward step: the new node has the parent below it.
        if (ob.x >= 0 && ob.y >= 0 && ob.x < m_BoardSize.width && ob.y < m_BoardSize.height)
        {
            if (m_Map.f_IsCanMatchType(ob.x, ob.y))
            {
				if (m_GemMatrix[ob.x, ob.y].f_Is(CHECK_TYPE.VISIBLE) || cDroppingController.Instance.f_HasDropping(ob.x))
				{
					if (m_GemMatrix[ob.x, ob.y].gemVisibleState != GEM_VISIBLE_STATE.NORMAL)
					{
						return false;
					}
					
					if (f_CheckSameGem(ob, m_GemMatrix[loc.x, loc.y].gemType))
					{
						if (m_CheckGemMatrix[ob.x, ob.y].m_MarkNumber < markNumber)
						{
							TrackClassForConvertGem trackObject = new TrackClassForConvertGem(ob);
                            
                            trackObject.f_AddNewDownObject(parent);
                            parent.f_AddNewUpObject(trackObject);

							m_TrackList.Add(trackObject);

                            m_CheckGemMatrix[ob.x, ob.y].f_Set(markNumber, trackObject);

							if (!f_CheckSameGameAndDone(ob, markNumber, trackObject))
							{
								return false;
							}
						}
						else
						{
                            TrackClassForConvertGem trackObject = m_CheckGemMatrix[ob.x, ob.y].m_TrackObject;
                            trackObject.f_AddNewDownObject(parent);
                            parent.f_AddNewUpObject(trackObject);
						}
					}
				}
            }
        }

        //==================================
        // south = y + 1
        ob = new Vector2i(loc.x, loc.y + 1);
        // Downward step: the new node has the parent above it.
        if (ob.x >= 0 && ob.y >= 0 && ob.x < m_BoardSize.width && ob.y < m_BoardSize.height)
        {
            if (m_Map.f_IsCanMatchType(ob.x, ob.y))
            {
				if (m_GemMatrix[ob.x, ob.y].f_Is(CHECK_TYPE.VISIBLE) || cDroppingController.Instance.f_HasDropping(ob.x))
				{
					if (m_GemMatrix[ob.x, ob.y].gemVisibleState != GEM_VISIBLE_STATE.NORMAL)
					{
						return false;
					}
					
					if (f_CheckSameGem(ob, m_GemMatrix[loc.x, loc.y].gemType))
					{
						if (m_CheckGemMatrix[ob.x, ob.y].m_MarkNumber < markNumber)
						{
							TrackClassForConvertGem trackObject = new TrackClassForConvertGem(ob);
                            
                            trackObject.f_AddNewUpObject(parent);
                            parent.f_AddNewDownObject(trackObject);
                            
                            m_TrackList.Add(trackObject);

                            m_CheckGemMatrix[ob.x, ob.y].f_Set(markNumber, trackObject);
							
							if (!f_CheckSameGameAndDone(ob, markNumber, trackObject))
							{
								return false;
							}
						}
						else
						{
                            TrackClassForConvertGem trackObject = m_CheckGemMatrix[ob.x, ob.y].m_TrackObject;
                            trackObject.f_AddNewUpObject(parent);
                            parent.f_AddNewDownObject(trackObject);
						}
					}
				}
            }
        }

        // All four directions finished without meeting a non-normal gem.
        return true;
    }
	
	// find all the same gem on the left and right of the location and return number
	private int f_CountMatchX(Vector2i loc)
	{
		// A centre gem that cannot match, or a MAGIC gem, returns 0 straight away.
		if (!m_GemMatrix[loc.x, loc.y].f_Is(CHECK_TYPE.CAN_BE_MATCH))
		{
			return 0;
		}

		if (m_GemMatrix[loc.x, loc.y].gemType == GEM_TYPE.MAGIC)
		{
			return 0;
		}
		
		m_MatchGemListX.Clear();
		
		GEM_TYPE gemType = m_GemMatrix[loc.x, loc.y].gemType;

		// to the left
		for (int ii = loc.x - 1; ii >= 0; ii--)
		{
			// Each walk stops at the first cell that fails f_CheckSameGem, so only the unbroken
			// run is collected. For example, with types A A B A A and centre x=1, the left walk
			// adds x=0, the right walk stops at x=2, and the count is 1.
			Vector2i location = new Vector2i(ii, loc.y);
			
			if (this.f_CheckSameGem(location, gemType))
			{
				m_MatchGemListX.Add(location);
			}
			else
			{
				break;
			}
		}
		
		// to the right
		for (int ii = loc.x + 1; ii < m_BoardSize.width; ii++)
		{
			Vector2i location = new Vector2i(ii, loc.y);
			
			if (this.f_CheckSameGem(location, gemType))
			{
				m_MatchGemListX.Add(location);
			}
			else
			{
				break;
			}
		}
		
		return m_MatchGemListX.Count;
	}
	
	// find all the same gem on the left and right of the location and return number
	private int f_CountMatchX(Vector2i loc, GEM_TYPE gemType)
	{
		// Same walk as above, but every cell is compared with the given gemType instead of the
		// centre gem's own type.
		if (!m_GemMatrix[loc.x, loc.y].f_Is(CHECK_TYPE.CAN_BE_MATCH))
		{
			return 0;
		}

		if (m_GemMatrix[loc.x, loc.y].gemType == GEM_TYPE.MAGIC)
		{
			return 0;
		}
		
		m_MatchGemListX.Clear();
		
		// to the left
		for (int ii = loc.x - 1; ii >= 0; ii--)
		{
			Vector2i location = new Vector2i(ii, loc.y);
			
			if (this.f_CheckSameGem(location, gemType))
			{
				m_MatchGemListX.Add(location);
			}
			else
			{
				break;
			}
		}
		
		// to the right
		for (int ii = loc.x + 1; ii < m_BoardSize.width; ii++)
		{
			Vector2i location = new Vector2i(ii, loc.y);		
			if (this.f_CheckSameGem(location, gemType))
			{
				m_MatchGemListX.Add(location);
			}
			else
			{
				break;
			}
		}
		
		return m_MatchGemListX.Count;
	}
	
	/// <summary>
	/// Column version of f_CountMatchX: walks up and then down, comparing with the centre gem's
	/// type, which is read again on each step.
	/// </summary>
	private int f_CountMatchY(Vector2i loc)
	{
		if (!m_GemMatrix[loc.x, loc.y].f_Is(CHECK_TYPE.CAN_BE_MATCH))
		{
			return 0;
		}

		if (m_GemMatrix[loc.x, loc.y].gemType == GEM_TYPE.MAGIC)
		{
			return 0;
		}
		
		m_MatchGemListY.Clear();
		
		// to the up
		for (int ii = loc.y - 1; ii >= 0; ii--)
		{
			Vector2i location = new Vector2i(loc.x, ii);
			
			if (this.f_CheckSameGem(location, m_GemMatrix[loc.x, loc.y].gemType))
			{
				m_MatchGemListY.Add(location);
			}
			else
			{
				break;
			}
		}
		
		// to the down
		for (int ii = loc.y + 1; ii < m_BoardSize.height; ii++)
		{
			Vector2i location = new Vector2i(loc.x, ii);
			
			if (this.f_CheckSameGem(location, m_GemMatrix[loc.x, loc.y].gemType))
			{
				m_MatchGemListY.Add(location);
			}
			else
			{
				break;
			}
		}
		
		return m_MatchGemListY.Count;
	}
	
	/// <summary>
	/// Column walk that compares with the given gemType instead of the centre gem's type.
	/// </summary>
	private int f_CountMatchY(Vector2i loc, GEM_TYPE gemType)
	{
		if (!m_GemMatrix[loc.x, loc.y].f_Is(CHECK_TYPE.CAN_BE_MATCH))
		{
			return 0;
		}

		if (m_GemMatrix[loc.x, loc.y].gemType == GEM_TYPE.MAGIC)
		{
			return 0;
		}
		
		m_MatchGemListY.Clear();
		
		// to the up
		for (int ii = loc.y - 1; ii >= 0; ii--)
		{
			Vector2i location = new Vector2i(loc.x, ii);
			
			if (this.f_CheckSameGem(location, gemType))
			{
				m_MatchGemListY.Add(location);
			}
			else
			{
				break;
			}
		}
		
		// to the down
		for (int ii = loc.y + 1; ii < m_BoardSize.height; ii++)
		{
			Vector2i location = new Vector2i(loc.x, ii);
			
			if (this.f_CheckSameGem(location, gemType))
			{
				m_MatchGemListY.Add(location);
			}
			else
			{
				break;
			}
		}
		
		return m_MatchGemListY.Count;
	}
	
	/// <summary>
	/// A cell matches only if it is on the board, its map cell can match, its gem is flagged both
	/// CAN_BE_MATCH and CAN_BE_MOVE, and cConverter maps both types to the same basic gem type. Two
	/// different GEM_TYPE values with one basic type therefore count as the same.
	/// </summary>
	private bool f_CheckSameGem(Vector2i loc, GEM_TYPE gemType)
	{
		if (loc.x < 0 || loc.x >= m_BoardSize.width || loc.y < 0 || loc.y >= m_BoardSize.height)
		{
			return false;
		}
		
		if (!m_Map.f_IsCanMatchType(loc))
		{
			return false;
		}
		
		if (!m_GemMatrix[loc.x, loc.y].f_Is(CHECK_TYPE.CAN_BE_MATCH))
		{
			return false;
		}
		
		if (!m_GemMatrix[loc.x, loc.y].f_Is(CHECK_TYPE.CAN_BE_MOVE))
		{
			return false;
		}
		
		GEM_TYPE gemBasicType1 = cConverter.Instance.f_ConvertToBasicGemType(m_GemMatrix[loc.x, loc.y].gemType);
		GEM_TYPE gemBasicType2 = cConverter.Instance.f_ConvertToBasicGemType(gemType);
		
		if (gemBasicType1 != gemBasicType2)
		{
			return false;
		}
		
		return true;
	}

	// the struct to tract the last time
    private struct CheckStruct
    {
        /// <summary>
        /// Pass number of the last visit; m_TrackObject is only read when this mark is at least the
        /// current pass number.
        /// </summary>
        public int m_MarkNumber;
        public TrackClassForConvertGem m_TrackObject;

        public CheckStruct(int markNumber, TrackClassForConvertGem trackObject)
        {
            this.m_MarkNumber = markNumber;
            this.m_TrackObject = trackObject;
        }

        /// <summary>
        /// Must be called on the array element itself, since calling it on a copied struct would
        /// not change the grid.
        /// </summary>
        public void f_Set(int markNumber, TrackClassForConvertGem trackObject)
        {
            this.m_MarkNumber = markNumber;
            this.m_TrackObject = trackObject;
        }
    }
	
	// work with checkstruct
    private class TrackClassForConvertGem
    {
        /// <summary>
        /// Each count is the number of linked same-type cells in that direction, not counting this
        /// node.
        /// </summary>
        public Vector2i m_Location;
        public int m_UpCount;
        public int m_DownCount;
        public int m_LeftCount;
        public int m_RightCount;
        public TrackClassForConvertGem m_UpObject;
        public TrackClassForConvertGem m_DownObject;
        public TrackClassForConvertGem m_LeftObject;
        public TrackClassForConvertGem m_RightObject;

        public TrackClassForConvertGem(Vector2i location)
        {
            m_Location = location;
            m_UpCount = 0;
            m_DownCount = 0;
            m_LeftCount = 0;
            m_RightCount = 0;
            m_UpObject = null;
            m_DownObject = null;
            m_LeftObject = null;
            m_RightObject = null;
        }

        /// <summary>
        /// The count is set from the new neighbour and then pushed the other way along the line.
        /// For example, in the row T2 T3 T4 with T3 as root, linking T4 as T3's right sets T3's
        /// right count to 1 and pushes to T2, whose right count becomes 2. Every node ends with
        /// left + right + 1 = 3.
        /// </summary>
        public void f_AddNewUpObject(TrackClassForConvertGem ob)
        {
            this.m_UpObject = ob;
            this.f_IncreateCountUp();
        }
        /// <summary>
        /// Recomputed from the neighbour above and passed down the chain, because every node below
        /// depends on it.
        /// </summary>
        public void f_IncreateCountUp()
        {
            this.m_UpCount = m_UpObject.m_UpCount + 1;

            if (this.m_DownObject != null)
            {
                this.m_DownObject.f_IncreateCountUp();
            }
        }
        public void f_AddNewDownObject(TrackClassForConvertGem ob)
        {
            this.m_DownObject = ob;
            this.f_IncreateCountDown();
        }
        /// <summary>
        /// Recomputed from the neighbour below and passed up the chain.
        /// </summary>
        public void f_IncreateCountDown()
        {
            this.m_DownCount = m_DownObject.m_DownCount + 1;

            if (this.m_UpObject != null)
            {
                this.m_UpObject.f_IncreateCountDown();
            }
        }
        public void f_AddNewLeftObject(TrackClassForConvertGem ob)
        {
            this.m_LeftObject = ob;
            this.f_IncreateCountLeft();
        }
        /// <summary>
        /// Recomputed from the left neighbour and passed rightward.
        /// </summary>
        public void f_IncreateCountLeft()
        {
            this.m_LeftCount = m_LeftObject.m_LeftCount + 1;

            if (this.m_RightObject != null)
            {
                this.m_RightObject.f_IncreateCountLeft();
            }
        }
        public void f_AddNewRightObject(TrackClassForConvertGem ob)
        {
            this.m_RightObject = ob;
            this.f_IncreateCountRight();
        }
        /// <summary>
        /// Recomputed from the right neighbour and passed leftward.
        /// </summary>
        public void f_IncreateCountRight()
        {
            this.m_RightCount = m_RightObject.m_RightCount + 1;

            if (this.m_LeftObject != null)
            {
                this.m_LeftObject.f_IncreateCountRight();
            }
        }

        /// <summary>
        /// The counts plus 1 for this cell give the run length through the node: 5 or more is a
        /// star, exactly 4 is a four, exactly 3 is a three.
        /// </summary>
        public bool isStarHorizon()
        {
            if (1 + m_LeftCount + m_RightCount >= 5) return true;
            return false;
        }
        public bool isStarVertical()
        {
            if (1 + m_UpCount + m_DownCount >= 5) return true;
            return false;
        }
        public bool isHorizon()
        {
            if (1 + m_LeftCount + m_RightCount == 4) return true;
            return false;
        }
        public bool isVertical()
        {
            if (1 + m_UpCount + m_DownCount == 4) return true;
            return false;
        }
        /// <summary>
        /// True when the horizontal and vertical runs through this same node are each at least 3,
        /// as at the corner of an L or the centre of a cross.
        /// </summary>
        public bool isBomb()
        {
            int hCount = 1 + m_LeftCount + m_RightCount;
            int vCount = 1 + m_UpCount + m_DownCount;

            if (hCount >= 3 && vCount >= 3) return true;
            return false;
        }
        public bool isMatch3Horizon()
        {
            if (1 + m_LeftCount + m_RightCount == 3) return true;
            return false;
        }
        public bool isMatch3Vertical()
        {
            if (1 + m_UpCount + m_DownCount == 3) return true;
            return false;
        }
    }
}
