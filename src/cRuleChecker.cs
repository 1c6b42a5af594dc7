/*
 * Applies match-three rules to a grid of gems: whether a swap stays on the board, which
 * special-gem combination a swap forms, whether a cell completes a line of three, four, five or a
 * crossing, and where a hint move exists. Checks read the grid given to the constructor or
 * f_SetGemMatrix, plus the map and board size given to f_SetMap, which must run before anything
 * that tests bounds or cell kinds. Line checks fill two shared lists, one per axis, with the
 * matching neighbours of the tested cell. The list getters return whatever the last check left, so
 * read them before the next check clears them.
 */
using System.Collections.Generic;
using UnityEngine;

public class cRuleChecker
{
    /// <summary>
    /// Answers per-cell questions about the map: space, matchable, and movable in a direction. Like
    /// m_BoardSize, it is assigned only in f_SetMap.
    /// </summary>
    cMap m_Map;
    /// <summary>
    /// Indexed [x, y]. Arrays are reference types, so later edits to the caller's grid show up here
    /// without another f_SetGemMatrix call.
    /// </summary>
    cGem[,] m_GemMatrix;
    /// <summary>
    /// Width bounds x and height bounds y in every range check. It is copied from the global
    /// settings when f_SetMap runs and is not refreshed afterwards.
    /// </summary>
    Vector2i m_BoardSize;
    /// <summary>
    /// Row neighbours (same y as the tested cell) found by the last horizontal count. The tested
    /// cell itself is never added.
    /// </summary>
    List<Vector2i> m_MatchGemListX = new List<Vector2i>();
    /// <summary>
    /// Column neighbours (same x) found by the last vertical count. This list is cleared and
    /// refilled independently of the row list.
    /// </summary>
    List<Vector2i> m_MatchGemListY = new List<Vector2i>();

    public cRuleChecker(cGem[,] gemMatrix)
    {
        m_GemMatrix = gemMatrix;
    }

    public void f_SetMap(cMap map)
    {
        m_Map = map;
        m_BoardSize = cGlobalSettings.Instance._BoardSize;
    }

    public void f_SetGemMatrix(cGem[,] gemMatrix)
    {
        m_GemMatrix = gemMatrix;
    }

    /// <summary>
    /// Builds a new list holding every row neighbour, then each column neighbour whose x and y are
    /// not already among the row neighbours. After a crossing check at (3,3) with row list
    /// {(2,3),(1,3)} and column list {(3,2),(3,1)}, the result is those four cells in that order.
    /// The tested cell is not included.
    /// </summary>
    public List<Vector2i> f_GetMatchGemListAll()
    {
        List<Vector2i> _ListOrg = new List<Vector2i>();

        for (int i = 0; i < m_MatchGemListX.Count; i++)
            _ListOrg.Add(m_MatchGemListX[i]);

        for (int i = 0; i < m_MatchGemListY.Count; i++)
        {
            bool _Existing = false;

            for (int j = 0; j < m_MatchGemListX.Count; j++)
            {
                if (m_MatchGemListX[j].x == m_MatchGemListY[i].x)
                {
                    if (m_MatchGemListX[j].y == m_MatchGemListY[i].y)
                        _Existing = true;
                }
            }

            if (_Existing == false)
                _ListOrg.Add(m_MatchGemListY[i]);
        }

        return _ListOrg;
    }

    /// <summary>
    /// Returns the field itself, not a copy, so the next check clears and refills the list the
    /// caller holds.
    /// </summary>
    public List<Vector2i> f_GetMatchGemListX()
    {
        return m_MatchGemListX;
    }

    public List<Vector2i> f_GetMatchGemListY()
    {
        return m_MatchGemListY;
    }

    /// <summary>
    /// Picks the axis that produced a three: f_CheckChap3 leaves two row neighbours when the row
    /// succeeds, and otherwise clears the row list and fills the column list. Any row count other
    /// than 2 therefore selects the column list.
    /// </summary>
    public List<Vector2i> f_GetMatchGemList_MATCH3()
    {
        if (m_MatchGemListX.Count == 2)
            return m_MatchGemListX;
        else
            return m_MatchGemListY;
    }

    /// <summary>
    /// Accepts the pair only when both cells lie inside the board and neither is a space cell on
    /// the map. It does not test adjacency or the gems the cells hold.
    /// </summary>
    public bool f_CheckMoveHopLe(Vector2i oldLocation, Vector2i newLocation)
    {
        if (oldLocation.x < 0 || oldLocation.x >= m_BoardSize.width || oldLocation.y < 0 || oldLocation.y >= m_BoardSize.height)
            return false;
        if (newLocation.x < 0 || newLocation.x >= m_BoardSize.width || newLocation.y < 0 || newLocation.y >= m_BoardSize.height)
            return false;
        if (m_Map.f_IsSpaceType(oldLocation) || m_Map.f_IsSpaceType(newLocation))
            return false;

        return true;
    }

    /// <summary>
    /// True when both gems are horizontal or vertical types, in any mix. This and the other combo
    /// rules index m_GemMatrix directly without range checks, so both locations must already be on
    /// the board, for example after f_CheckMoveHopLe passes.
    /// </summary>
    public bool f_Rule_COMBO1_NO_NGANG_VA_NO_DOC(Vector2i oldLocation, Vector2i newLocation)
    {
        bool _OldIsHorizon = cConverter.Instance.f_IsHorizonType(m_GemMatrix[oldLocation.x, oldLocation.y].gemType);
        bool _OldIsVertical = cConverter.Instance.f_IsVerticalType(m_GemMatrix[oldLocation.x, oldLocation.y].gemType);
        bool _NewIsHorizon = cConverter.Instance.f_IsHorizonType(m_GemMatrix[newLocation.x, newLocation.y].gemType);
        bool _NewIsVertical = cConverter.Instance.f_IsVerticalType(m_GemMatrix[newLocation.x, newLocation.y].gemType);

        if (_OldIsHorizon || _OldIsVertical)
        {
            if (_NewIsHorizon || _NewIsVertical)
                return true;
        }

        return false;
    }

    /// <summary>
    /// True when one gem is a bomb type and the other is horizontal or vertical. The first test
    /// treats oldLocation as the bomb, and the else branch repeats it with the roles swapped, so
    /// argument order does not matter. The two type locals are only ever ORed, so it makes no
    /// difference which one holds which direction test.
    /// </summary>
    public bool f_Rule_COMBO2_NO_NGANG_HOAC_NO_DOC_VOI_BOMB(Vector2i oldLocation, Vector2i newLocation)
    {
        bool _OldIsBomb = cConverter.Instance.f_IsBombType(m_GemMatrix[oldLocation.x, oldLocation.y].gemType);
        bool _NewIsBasicHorizon = cConverter.Instance.f_IsVerticalType(m_GemMatrix[newLocation.x, newLocation.y].gemType);
        bool _NewIsBasicVertical = cConverter.Instance.f_IsHorizonType(m_GemMatrix[newLocation.x, newLocation.y].gemType);

        if (_OldIsBomb && (_NewIsBasicHorizon || _NewIsBasicVertical))
            return true;
        else
        {
            _OldIsBomb = cConverter.Instance.f_IsBombType(m_GemMatrix[newLocation.x, newLocation.y].gemType);
            _NewIsBasicHorizon = cConverter.Instance.f_IsVerticalType(m_GemMatrix[oldLocation.x, oldLocation.y].gemType);
            _NewIsBasicVertical = cConverter.Instance.f_IsHorizonType(m_GemMatrix[oldLocation.x, oldLocation.y].gemType);

            if (_OldIsBomb && (_NewIsBasicHorizon || _NewIsBasicVertical))
                return true;
        }

        return false;
    }

    /// <summary>
    /// The same two-way test with an exact MAGIC gem in place of the bomb: MAGIC on one side and a
    /// horizontal or vertical type on the other, in either order.
    /// </summary>
    public bool f_Rule_COMBO3_NO_NGANG_HOAC_NO_DOC_VOI_STAR(Vector2i oldLocation, Vector2i newLocation)
    {
        bool _OldIsBomb = (m_GemMatrix[oldLocation.x, oldLocation.y].gemType == GEM_TYPE.MAGIC) ? true : false;
        bool _NewIsBasicHorizon = cConverter.Instance.f_IsVerticalType(m_GemMatrix[newLocation.x, newLocation.y].gemType);
        bool _NewIsBasicVertical = cConverter.Instance.f_IsHorizonType(m_GemMatrix[newLocation.x, newLocation.y].gemType);

        if (_OldIsBomb && (_NewIsBasicHorizon || _NewIsBasicVertical))
            return true;
        else
        {
            _OldIsBomb = (m_GemMatrix[newLocation.x, newLocation.y].gemType == GEM_TYPE.MAGIC) ? true : false;
            _NewIsBasicHorizon = cConverter.Instance.f_IsVerticalType(m_GemMatrix[oldLocation.x, oldLocation.y].gemType);
            _NewIsBasicVertical = cConverter.Instance.f_IsHorizonType(m_GemMatrix[oldLocation.x, oldLocation.y].gemType);

            if (_OldIsBomb && (_NewIsBasicHorizon || _NewIsBasicVertical))
                return true;
        }

        return false;
    }

    /// <summary>
    /// True when one gem is exactly MAGIC and the other is a bomb type, tried with each cell in
    /// turn as the MAGIC one.
    /// </summary>
    public bool f_Rule_COMBO4_STAR_VA_BOMB(Vector2i oldLocation, Vector2i newLocation)
    {
        bool _OldIsBomb = (m_GemMatrix[oldLocation.x, oldLocation.y].gemType == GEM_TYPE.MAGIC) ? true : false;
        bool _NewIsBasicStar = cConverter.Instance.f_IsBombType(m_GemMatrix[newLocation.x, newLocation.y].gemType);

        if (_OldIsBomb && _NewIsBasicStar)
            return true;
        else
        {
            _OldIsBomb = (m_GemMatrix[newLocation.x, newLocation.y].gemType == GEM_TYPE.MAGIC) ? true : false;
            _NewIsBasicStar = cConverter.Instance.f_IsBombType(m_GemMatrix[oldLocation.x, oldLocation.y].gemType);

            if (_OldIsBomb && _NewIsBasicStar)
                return true;
        }

        return false;
    }

    /// <summary>
    /// True when both gems are bomb types.
    /// </summary>
    public bool f_Rule_COMBO5_BOMB_BOMB(Vector2i oldLocation, Vector2i newLocation)
    {
        bool _OldIsBomb = cConverter.Instance.f_IsBombType(m_GemMatrix[oldLocation.x, oldLocation.y].gemType);
        bool _NewIsBomb = cConverter.Instance.f_IsBombType(m_GemMatrix[newLocation.x, newLocation.y].gemType);

        if (_OldIsBomb && _NewIsBomb)
            return true;
        else
        {
            _OldIsBomb = cConverter.Instance.f_IsBombType(m_GemMatrix[newLocation.x, newLocation.y].gemType);
            _NewIsBomb = cConverter.Instance.f_IsBombType(m_GemMatrix[oldLocation.x, oldLocation.y].gemType);

            if (_OldIsBomb && _NewIsBomb)
                return true;
        }

        return false;
    }

    /// <summary>
    /// True only when both cells hold MAGIC. One test suffices because the condition is symmetric.
    /// </summary>
    public bool f_Rule_COMBO6_STAR_STAR(Vector2i oldLocation, Vector2i newLocation)
    {
        bool _OldIsBomb = (m_GemMatrix[oldLocation.x, oldLocation.y].gemType == GEM_TYPE.MAGIC) ? true : false;
        bool _NewIsBomb = (m_GemMatrix[newLocation.x, newLocation.y].gemType == GEM_TYPE.MAGIC) ? true : false;

        if (_OldIsBomb && _NewIsBomb)
            return true;

        return false;
    }

    /// <summary>
    /// True when one gem is exactly MAGIC and the other passes cConverter's f_IsBasicType, tried in
    /// both orders.
    /// </summary>
    public bool f_Rule_COMBO7_STAR_BASIC(Vector2i oldLocation, Vector2i newLocation)
    {
        bool _OldIsBomb = (m_GemMatrix[oldLocation.x, oldLocation.y].gemType == GEM_TYPE.MAGIC) ? true : false;
        bool _NewIsNormalGem = cConverter.Instance.f_IsBasicType(m_GemMatrix[newLocation.x, newLocation.y].gemType);

        if (_OldIsBomb && _NewIsNormalGem)
            return true;
        else
        {
            _OldIsBomb = (m_GemMatrix[newLocation.x, newLocation.y].gemType == GEM_TYPE.MAGIC) ? true : false;
            _NewIsNormalGem = cConverter.Instance.f_IsBasicType(m_GemMatrix[oldLocation.x, oldLocation.y].gemType);

            if (_OldIsBomb && _NewIsNormalGem)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Searches for one move that would produce a match and returns the cells to highlight, or an
    /// empty list when none is found. The first pass looks for ordinary line moves and returns
    /// three cells: the tested gem, a partner of the same basic type, and the outside gem that
    /// would move into the free slot. Only if that finds nothing does a second pass look for swaps
    /// between a MAGIC gem and a movable neighbour, or between two adjacent special gems, and
    /// return those two cells. Both passes scan with x outer and y inner and stop at the first hit.
    /// </summary>
    public List<Vector2i> f_GetHints()
    {
        List<Vector2i> _Result = new List<Vector2i>();

        for (int i = 0; i < m_BoardSize.width; i++)
        {
            for (int j = 0; j < m_BoardSize.height; j++)
            {
                Vector2i _CheckLocation = new Vector2i(i, j);

                // Skips cells the map or the gem marks as unable to match. MAGIC gems are left to
                // the second pass.
                if (m_Map.f_IsCanMatchType(_CheckLocation) == false)
                    continue;
                if (m_GemMatrix[i, j].f_Is(CHECK_TYPE.CAN_BE_MATCH) == false)
                    continue;
                if (m_GemMatrix[i, j].gemType == GEM_TYPE.MAGIC)
                    continue;

                // The basic type is what f_CheckSameGem compares against, after reducing the other
                // gem the same way.
                GEM_TYPE _MainGemBasicType = cConverter.Instance.f_ConvertToBasicGemType(m_GemMatrix[i, j].gemType);
                // Pattern group: partner at x+1 and slot at x+2 on the same row, filled from (x+2,
                // y-1), (x+2, y+1) or (x+3, y). Example at (1,4): partner (2,4), slot (3,4),
                // candidates (3,3), (3,5) and (4,4). The slot gem must be movable in one direction
                // and the candidate movable and matchable in the opposite one. The slot gem need
                // not match and is not in the result.
                Vector2i _Child = new Vector2i(i + 1, j);
                Vector2i _CheckLocation_3rd = new Vector2i(i + 2, j);
                Vector2i _Child_3rd = new Vector2i(i + 2, j - 1);

                // Off-board offsets fail inside f_CheckSameGem and f_IsGemCanMove, so patterns
                // near the edges need no separate range check.
                if (f_CheckSameGem(_Child, _MainGemBasicType) && f_CheckSameGem(_Child_3rd, _MainGemBasicType))
                {
                    if (f_IsGemCanMove(_CheckLocation_3rd, DIRECTION.UP))
                    {
                        if (f_IsGemCanMoveAndMatch(_Child_3rd, DIRECTION.DOWN))
                        {
                            _Result.Add(_CheckLocation);
                            _Result.Add(_Child);
                            _Result.Add(_Child_3rd);
                            return _Result;
                        }
                    }
                }

                // Same slot, with the candidate on the other side in y and both directions
                // reversed.
                _Child_3rd = new Vector2i(i + 2, j + 1);

                if (f_CheckSameGem(_Child, _MainGemBasicType) && f_CheckSameGem(_Child_3rd, _MainGemBasicType) && f_IsGemCanMove(_CheckLocation_3rd, DIRECTION.DOWN) && f_IsGemCanMoveAndMatch(_Child_3rd, DIRECTION.UP))
                {
                    _Result.Add(_CheckLocation);
                    _Result.Add(_Child);
                    _Result.Add(_Child_3rd);
                    return _Result;
                }

                // Candidate straight beyond the slot on the row: the slot gem must move RIGHT and
                // the candidate LEFT.
                _Child_3rd = new Vector2i(i + 3, j);
                if (f_CheckSameGem(_Child, _MainGemBasicType) && f_CheckSameGem(_Child_3rd, _MainGemBasicType) && f_IsGemCanMove(_CheckLocation_3rd, DIRECTION.RIGHT) && f_IsGemCanMoveAndMatch(_Child_3rd, DIRECTION.LEFT))
                {
                    _Result.Add(_CheckLocation);
                    _Result.Add(_Child);
                    _Result.Add(_Child_3rd);
                    return _Result;
                }

                // Mirror group: partner at x-1 and slot at x-2, with candidates (x-2, y-1), (x-2,
                // y+1) and (x-3, y).
                _Child = new Vector2i(i - 1, j);
                _CheckLocation_3rd = new Vector2i(i - 2, j);
                _Child_3rd = new Vector2i(i - 2, j - 1);

                if (f_CheckSameGem(_Child, _MainGemBasicType) && f_CheckSameGem(_Child_3rd, _MainGemBasicType))
                {
                    if (f_IsGemCanMove(_CheckLocation_3rd, DIRECTION.UP))
                    {
                        if (f_IsGemCanMoveAndMatch(_Child_3rd, DIRECTION.DOWN))
                        {
                            _Result.Add(_CheckLocation);
                            _Result.Add(_Child);
                            _Result.Add(_Child_3rd);
                            return _Result;
                        }
                    }
                }

                _Child_3rd = new Vector2i(i - 2, j + 1);

                if (f_CheckSameGem(_Child, _MainGemBasicType) && f_CheckSameGem(_Child_3rd, _MainGemBasicType) && f_IsGemCanMove(_CheckLocation_3rd, DIRECTION.DOWN) && f_IsGemCanMoveAndMatch(_Child_3rd, DIRECTION.UP))
                {
                    _Result.Add(_CheckLocation);
                    _Result.Add(_Child);
                    _Result.Add(_Child_3rd);
                    return _Result;
                }

                _Child_3rd = new Vector2i(i - 3, j);
                if (f_CheckSameGem(_Child, _MainGemBasicType) && f_CheckSameGem(_Child_3rd, _MainGemBasicType) && f_IsGemCanMove(_CheckLocation_3rd, DIRECTION.LEFT) && f_IsGemCanMoveAndMatch(_Child_3rd, DIRECTION.RIGHT))
                {
                    _Result.Add(_CheckLocation);
                    _Result.Add(_Child);
                    _Result.Add(_Child_3rd);
                    return _Result;
                }

                // Column group: partner at y+1 and slot at y+2, with candidates (x-1, y+2), (x+1,
                // y+2) and (x, y+3). The side candidates use LEFT/RIGHT here.
                _Child = new Vector2i(i, j + 1);
                _CheckLocation_3rd = new Vector2i(i, j + 2);
                _Child_3rd = new Vector2i(i - 1, j + 2);

                if (f_CheckSameGem(_Child, _MainGemBasicType) && f_CheckSameGem(_Child_3rd, _MainGemBasicType))
                {
                    if (f_IsGemCanMove(_CheckLocation_3rd, DIRECTION.LEFT))
                    {
                        if (f_IsGemCanMoveAndMatch(_Child_3rd, DIRECTION.RIGHT))
                        {
                            _Result.Add(_CheckLocation);
                            _Result.Add(_Child);
                            _Result.Add(_Child_3rd);
                            return _Result;
                        }
                    }
                }

                _Child_3rd = new Vector2i(i + 1, j + 2);

                if (f_CheckSameGem(_Child, _MainGemBasicType) && f_CheckSameGem(_Child_3rd, _MainGemBasicType) && f_IsGemCanMove(_CheckLocation_3rd, DIRECTION.RIGHT) && f_IsGemCanMoveAndMatch(_Child_3rd, DIRECTION.LEFT))
                {
                    _Result.Add(_CheckLocation);
                    _Result.Add(_Child);
                    _Result.Add(_Child_3rd);
                    return _Result;
                }

                _Child_3rd = new Vector2i(i, j + 3);
                if (f_CheckSameGem(_Child, _MainGemBasicType) && f_CheckSameGem(_Child_3rd, _MainGemBasicType) && f_IsGemCanMove(_CheckLocation_3rd, DIRECTION.DOWN) && f_IsGemCanMoveAndMatch(_Child_3rd, DIRECTION.UP))
                {
                    _Result.Add(_CheckLocation);
                    _Result.Add(_Child);
                    _Result.Add(_Child_3rd);
                    return _Result;
                }

                // Column group the other way: partner at y-1 and slot at y-2, with candidates
                // (x-1, y-2), (x+1, y-2) and (x, y-3).
                _Child = new Vector2i(i, j - 1);
                _CheckLocation_3rd = new Vector2i(i, j - 2);
                _Child_3rd = new Vector2i(i - 1, j - 2);

                if (f_CheckSameGem(_Child, _MainGemBasicType) && f_CheckSameGem(_Child_3rd, _MainGemBasicType))
                {
                    if (f_IsGemCanMove(_CheckLocation_3rd, DIRECTION.LEFT))
                    {
                        if (f_IsGemCanMoveAndMatch(_Child_3rd, DIRECTION.RIGHT))
                        {
                            _Result.Add(_CheckLocation);
                            _Result.Add(_Child);
                            _Result.Add(_Child_3rd);
                            return _Result;
                        }
                    }
                }

                _Child_3rd = new Vector2i(i + 1, j - 2);

                if (f_CheckSameGem(_Child, _MainGemBasicType) && f_CheckSameGem(_Child_3rd, _MainGemBasicType) && f_IsGemCanMove(_CheckLocation_3rd, DIRECTION.RIGHT) && f_IsGemCanMoveAndMatch(_Child_3rd, DIRECTION.LEFT))
                {
                    _Result.Add(_CheckLocation);
                    _Result.Add(_Child);
                    _Result.Add(_Child_3rd);
                    return _Result;
                }

                _Child_3rd = new Vector2i(i, j - 3);
                if (f_CheckSameGem(_Child, _MainGemBasicType) && f_CheckSameGem(_Child_3rd, _MainGemBasicType) && f_IsGemCanMove(_CheckLocation_3rd, DIRECTION.UP) && f_IsGemCanMoveAndMatch(_Child_3rd, DIRECTION.DOWN))
                {
                    _Result.Add(_CheckLocation);
                    _Result.Add(_Child);
                    _Result.Add(_Child_3rd);
                    return _Result;
                }

                // Gap group: partner two cells along the row at x+2, with the slot between them at
                // x+1 filled from (x+1, y-1) or (x+1, y+1). The result lists the far partner, not
                // the slot.
                _Child = new Vector2i(i + 2, j);
                _CheckLocation_3rd = new Vector2i(i + 1, j);
                _Child_3rd = new Vector2i(i + 1, j - 1);


                if (f_CheckSameGem(_Child, _MainGemBasicType) && f_CheckSameGem(_Child_3rd, _MainGemBasicType))
                {
                    if (f_IsGemCanMove(_CheckLocation_3rd, DIRECTION.UP))
                    {
                        if (f_IsGemCanMoveAndMatch(_Child_3rd, DIRECTION.DOWN))
                        {
                            _Result.Add(_CheckLocation);
                            _Result.Add(_Child);
                            _Result.Add(_Child_3rd);
                            return _Result;
                        }
                    }
                }

                _Child_3rd = new Vector2i(i + 1, j + 1);

                if (f_CheckSameGem(_Child, _MainGemBasicType) && f_CheckSameGem(_Child_3rd, _MainGemBasicType) && f_IsGemCanMove(_CheckLocation_3rd, DIRECTION.DOWN) && f_IsGemCanMoveAndMatch(_Child_3rd, DIRECTION.UP))
                {
                    _Result.Add(_CheckLocation);
                    _Result.Add(_Child);
                    _Result.Add(_Child_3rd);
                    return _Result;
                }

                // Vertical gap: partner at y+2 and slot at y+1, filled from (x+1, y+1) with the
                // slot moving RIGHT, or from (x-1, y+1) with the slot moving LEFT.
                _Child = new Vector2i(i, j + 2);
                _CheckLocation_3rd = new Vector2i(i, j + 1);
                _Child_3rd = new Vector2i(i + 1, j + 1);


                if (f_CheckSameGem(_Child, _MainGemBasicType) && f_CheckSameGem(_Child_3rd, _MainGemBasicType))
                {
                    if (f_IsGemCanMove(_CheckLocation_3rd, DIRECTION.RIGHT))
                    {
                        if (f_IsGemCanMoveAndMatch(_Child_3rd, DIRECTION.LEFT))
                        {
                            _Result.Add(_CheckLocation);
                            _Result.Add(_Child);
                            _Result.Add(_Child_3rd);
                            return _Result;
                        }
                    }
                }

                _Child_3rd = new Vector2i(i - 1, j + 1);

                if (f_CheckSameGem(_Child, _MainGemBasicType) && f_CheckSameGem(_Child_3rd, _MainGemBasicType) && f_IsGemCanMove(_CheckLocation_3rd, DIRECTION.LEFT) && f_IsGemCanMoveAndMatch(_Child_3rd, DIRECTION.RIGHT))
                {
                    _Result.Add(_CheckLocation);
                    _Result.Add(_Child);
                    _Result.Add(_Child_3rd);
                    return _Result;
                }
            }
        }

        // Parallel tables for the four neighbours. Index k gives the offset (_PlusX[k],
        // _PlusY[k]), the direction the main gem travels (_MainDirections[k]) and the opposite one
        // for the neighbour (_Directions[k]). Index 0 pairs (x+1, y) with RIGHT for the main gem
        // and LEFT for the neighbour; index 1 pairs (x, y+1) with DOWN and UP.
        int[] _PlusX = new int[4] { 1, 0, -1, 0 };
        int[] _PlusY = new int[4] { 0, 1, 0, -1 };
        DIRECTION[] _Directions = new DIRECTION[4] { DIRECTION.LEFT, DIRECTION.UP, DIRECTION.RIGHT, DIRECTION.DOWN };
        DIRECTION[] _MainDirections = new DIRECTION[4] { DIRECTION.RIGHT, DIRECTION.DOWN, DIRECTION.LEFT, DIRECTION.UP };

        for (int i = 0; i < m_BoardSize.width; i++)
        {
            for (int j = 0; j < m_BoardSize.height; j++)
            {
                Vector2i _MainLocation = new Vector2i(i, j);

                // Uses the default CENTER direction as a general movable-and-matchable test before
                // the per-direction checks.
                if (f_IsGemCanMoveAndMatch(_MainLocation))
                {
                    // A MAGIC gem yields a hint with any neighbour that can move the opposite way
                    // and match, whatever type that neighbour holds.
                    if (m_GemMatrix[i, j].gemType == GEM_TYPE.MAGIC)
                    {
                        for (int index = 0; index < 4; index++)
                        {
                            Vector2i _Child = new Vector2i(i + _PlusX[index], j + _PlusY[index]);

                            if (f_IsGemCanMoveAndMatch(_MainLocation, _MainDirections[index]))
                            {
                                if (f_IsGemCanMoveAndMatch(_Child, _Directions[index]))
                                {
                                    _Result.Add(_MainLocation);
                                    _Result.Add(_Child);
                                    return _Result;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A non-MAGIC gem qualifies only when both it and the neighbour are
                        // special, meaning horizontal, vertical, bomb or MAGIC.
                        bool _MainIsBasicHorizonOrVertical = f_IsHorizonOrVertical(_MainLocation);
                        bool _MainIsBomb = f_IsBomb(_MainLocation);
                        bool _MainIsMagic = f_IsMagic(_MainLocation);

                        if (_MainIsBasicHorizonOrVertical || _MainIsBomb || _MainIsMagic)
                        {
                            for (int index = 0; index < 4; index++)
                            {
                                Vector2i _Child = new Vector2i(i + _PlusX[index], j + _PlusY[index]);

                                if (f_IsGemCanMoveAndMatch(_MainLocation, _MainDirections[index]))
                                {
                                    if (f_IsGemCanMoveAndMatch(_Child, _Directions[index]))
                                    {
                                        if (f_IsHorizonOrVertical(_Child) || f_IsBomb(_Child) || f_IsMagic(_Child))
                                        {
                                            _Result.Add(_MainLocation);
                                            _Result.Add(_Child);
                                            return _Result;
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
        }

        // Reached only when neither pass found a move. Cells are added only just before a return,
        // so the list is still empty here.
        return _Result;
    }

    /// <summary>
    /// The range test comes first, so off-board cells return false before any array access. The map
    /// decides whether the cell allows movement in the given direction (CENTER by default), and the
    /// gem must carry CAN_BE_MOVE.
    /// </summary>
    bool f_IsGemCanMove(Vector2i location, DIRECTION direction = DIRECTION.CENTER)
    {
        if (location.x < 0 || location.x >= m_BoardSize.width || location.y < 0 || location.y >= m_BoardSize.height)
            return false;

        if (m_Map.f_IsCanMoveType(location, direction) && m_GemMatrix[location.x, location.y].f_Is(CHECK_TYPE.CAN_BE_MOVE))
            return true;

        return false;
    }

    /// <summary>
    /// Like f_IsGemCanMove, but the gem must also carry CAN_BE_MATCH.
    /// </summary>
    bool f_IsGemCanMoveAndMatch(Vector2i location, DIRECTION direction = DIRECTION.CENTER)
    {
        if (location.x < 0 || location.x >= m_BoardSize.width || location.y < 0 || location.y >= m_BoardSize.height)
            return false;

        if (m_Map.f_IsCanMoveType(location, direction) && m_GemMatrix[location.x, location.y].f_Is(CHECK_TYPE.CAN_BE_MOVE) && m_GemMatrix[location.x, location.y].f_Is(CHECK_TYPE.CAN_BE_MATCH))
            return true;

        return false;
    }

    /// <summary>
    /// This and the next two type probes return false off the board or on a space cell, so
    /// f_GetHints can call them on any neighbour offset.
    /// </summary>
    bool f_IsBomb(Vector2i location)
    {
        if (location.x < 0 || location.x >= m_BoardSize.width || location.y < 0 || location.y >= m_BoardSize.height)
            return false;

        if (m_Map.f_IsSpaceType(location))
            return false;

        return cConverter.Instance.f_IsBombType(m_GemMatrix[location.x, location.y].gemType);
    }

    /// <summary>
    /// True only for a gem whose type is exactly MAGIC.
    /// </summary>
    bool f_IsMagic(Vector2i location)
    {
        if (location.x < 0 || location.x >= m_BoardSize.width || location.y < 0 || location.y >= m_BoardSize.height)
            return false;

        if (m_Map.f_IsSpaceType(location))
            return false;

        return (m_GemMatrix[location.x, location.y].gemType == GEM_TYPE.MAGIC);
    }

    /// <summary>
    /// True for either the horizontal or the vertical type, as judged by cConverter.
    /// </summary>
    bool f_IsHorizonOrVertical(Vector2i location)
    {
        if (location.x < 0 || location.x >= m_BoardSize.width || location.y < 0 || location.y >= m_BoardSize.height)
            return false;

        if (m_Map.f_IsSpaceType(location))
            return false;

        return cConverter.Instance.f_IsHorizonType(m_GemMatrix[location.x, location.y].gemType) || cConverter.Instance.f_IsVerticalType(m_GemMatrix[location.x, location.y].gemType);
    }

    /// <summary>
    /// True when loc completes exactly three in a line: two neighbours on the row, or failing that
    /// two on the column, of the same basic type as the gem at loc. When the row succeeds, the row
    /// list holds the two neighbours and the column list is empty. A row run of four (three
    /// neighbours) does not count and falls through to the column test. Returns false at once,
    /// leaving both lists untouched, when the gem cannot match.
    /// </summary>
    public bool f_CheckChap3(Vector2i loc)
    {
        if (m_GemMatrix[loc.x, loc.y].f_Is(CHECK_TYPE.CAN_BE_MATCH) == false)
            return false;

        m_MatchGemListY.Clear();
        m_MatchGemListX.Clear();

        // Example: same type at (1,5) and (2,5) and a different type at (4,5), so loc (3,5) gives
        // a row count of 2 and the row list {(2,5),(1,5)}.
        if (f_CountMatchX(loc) == 2)
            return true;

        // Clears the failed row result so the row list is empty when the column decides.
        m_MatchGemListX.Clear();
        m_MatchGemListY.Clear();

        if (f_CountMatchY(loc) == 2)
            return true;

        return false;
    }

    /// <summary>
    /// Compares neighbours with gemType instead of the gem at loc, so a type can be tried there
    /// before it is placed. The gem at loc must still carry CAN_BE_MATCH.
    /// </summary>
    public bool f_CheckChap3(Vector2i loc, GEM_TYPE gemType)
    {
        if (m_GemMatrix[loc.x, loc.y].f_Is(CHECK_TYPE.CAN_BE_MATCH) == false)
            return false;

        m_MatchGemListX.Clear();
        m_MatchGemListY.Clear();

        if (f_CountMatchX(loc, gemType) == 2)
            return true;

        m_MatchGemListX.Clear();
        m_MatchGemListY.Clear();

        if (f_CountMatchY(loc, gemType) == 2)
            return true;

        return false;
    }

    /// <summary>
    /// Exactly three neighbours on one axis, which is four in a line counting loc. The row is tried
    /// first, then the column, with the same list behaviour as f_CheckChap3.
    /// </summary>
    public bool f_CheckChap4(Vector2i loc)
    {
        if (m_GemMatrix[loc.x, loc.y].f_Is(CHECK_TYPE.CAN_BE_MATCH) == false)
            return false;

        m_MatchGemListX.Clear();
        m_MatchGemListY.Clear();

        if (f_CountMatchX(loc) == 3)
            return true;

        m_MatchGemListX.Clear();
        m_MatchGemListY.Clear();

        if (f_CountMatchY(loc) == 3)
            return true;

        return false;
    }

    /// <summary>
    /// Four-in-a-line test against a supplied type instead of the gem at loc.
    /// </summary>
    public bool f_CheckChap4(Vector2i loc, GEM_TYPE gemType)
    {
        if (m_GemMatrix[loc.x, loc.y].f_Is(CHECK_TYPE.CAN_BE_MATCH) == false)
            return false;

        m_MatchGemListX.Clear();
        m_MatchGemListY.Clear();

        if (f_CountMatchX(loc, gemType) == 3)
            return true;

        m_MatchGemListX.Clear();
        m_MatchGemListY.Clear();

        if (f_CountMatchY(loc, gemType) == 3)
            return true;

        return false;
    }

    /// <summary>
    /// Four or more neighbours on one axis, which is five or more in a line counting loc. This
    /// check uses &gt;= where the three and four checks use exact counts, so a longer run still
    /// qualifies.
    /// </summary>
    public bool f_CheckCreateStar(Vector2i loc)
    {
        if (m_GemMatrix[loc.x, loc.y].f_Is(CHECK_TYPE.CAN_BE_MATCH) == false)
            return false;

        m_MatchGemListX.Clear();
        m_MatchGemListY.Clear();

        if (f_CountMatchX(loc) >= 4)
        {
            return true;
        }

        m_MatchGemListX.Clear();
        m_MatchGemListY.Clear();

        if (f_CountMatchY(loc) >= 4)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Five-or-more test against a supplied type.
    /// </summary>
    public bool f_CheckCreateStar(Vector2i loc, GEM_TYPE gemType)
    {
        if (m_GemMatrix[loc.x, loc.y].f_Is(CHECK_TYPE.CAN_BE_MATCH) == false)
            return false;

        m_MatchGemListX.Clear();
        m_MatchGemListY.Clear();

        if (f_CountMatchX(loc, gemType) >= 4)
        {
            return true;
        }

        m_MatchGemListX.Clear();
        m_MatchGemListY.Clear();

        if (f_CountMatchY(loc, gemType) >= 4)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True when loc has at least two neighbours on the row and at least two on the column, so two
    /// lines cross at loc. On success both lists are kept, and f_GetMatchGemListAll returns the
    /// whole shape. The column is only counted once the row already has two neighbours, so after a
    /// false result the column list may be empty from the clear above.
    /// </summary>
    public bool f_CheckCreateBomb(Vector2i loc)
    {
        if (m_GemMatrix[loc.x, loc.y].f_Is(CHECK_TYPE.CAN_BE_MATCH) == false)
            return false;

        m_MatchGemListX.Clear();
        m_MatchGemListY.Clear();

        // Example: same type at (1,3), (2,3), (3,1) and (3,2) around loc (3,3) gives row 2 and
        // column 2, so the result is true.
        if (f_CountMatchX(loc) >= 2 && f_CountMatchY(loc) >= 2)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Crossing test against gemType instead of the gem at loc.
    /// </summary>
    public bool f_CheckCreateBomb(Vector2i loc, GEM_TYPE gemType)
    {
        if (m_GemMatrix[loc.x, loc.y].f_Is(CHECK_TYPE.CAN_BE_MATCH) == false)
            return false;

        m_MatchGemListX.Clear();
        m_MatchGemListY.Clear();

        if (f_CountMatchX(loc, gemType) >= 2 && f_CountMatchY(loc, gemType) >= 2)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True when one cell is exactly MAGIC and the other a horizontal type, in either order. Both
    /// cells must carry CAN_BE_MATCH, and both match lists are emptied, so the list getters return
    /// nothing after this check.
    /// </summary>
    public bool f_CheckStarWithHorizon(Vector2i loc1, Vector2i loc2)
    {
        if (m_GemMatrix[loc1.x, loc1.y].f_Is(CHECK_TYPE.CAN_BE_MATCH) == false)
            return false;
        if (m_GemMatrix[loc2.x, loc2.y].f_Is(CHECK_TYPE.CAN_BE_MATCH) == false)
            return false;

        m_MatchGemListX.Clear();
        m_MatchGemListY.Clear();

        if (m_GemMatrix[loc1.x, loc1.y].gemType == GEM_TYPE.MAGIC && cConverter.Instance.f_IsHorizonType(m_GemMatrix[loc2.x, loc2.y].gemType))
        {
            return true;
        }

        if (m_GemMatrix[loc2.x, loc2.y].gemType == GEM_TYPE.MAGIC && cConverter.Instance.f_IsHorizonType(m_GemMatrix[loc1.x, loc1.y].gemType))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Vertical counterpart of f_CheckStarWithHorizon, with the same match requirement and list
    /// clearing.
    /// </summary>
    public bool f_CheckStarWithVertical(Vector2i loc1, Vector2i loc2)
    {
        if (m_GemMatrix[loc1.x, loc1.y].f_Is(CHECK_TYPE.CAN_BE_MATCH) == false)
            return false;
        if (m_GemMatrix[loc2.x, loc2.y].f_Is(CHECK_TYPE.CAN_BE_MATCH) == false)
            return false;

        m_MatchGemListX.Clear();
        m_MatchGemListY.Clear();

        if (m_GemMatrix[loc1.x, loc1.y].gemType == GEM_TYPE.MAGIC && cConverter.Instance.f_IsVerticalType(m_GemMatrix[loc2.x, loc2.y].gemType))
        {
            return true;
        }

        if (m_GemMatrix[loc2.x, loc2.y].gemType == GEM_TYPE.MAGIC && cConverter.Instance.f_IsVerticalType(m_GemMatrix[loc1.x, loc1.y].gemType))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// MAGIC paired with a bomb type in either order, with the same match requirement and list
    /// clearing.
    /// </summary>
    public bool f_CheckStarWithBomb(Vector2i loc1, Vector2i loc2)
    {
        if (m_GemMatrix[loc1.x, loc1.y].f_Is(CHECK_TYPE.CAN_BE_MATCH) == false)
            return false;
        if (m_GemMatrix[loc2.x, loc2.y].f_Is(CHECK_TYPE.CAN_BE_MATCH) == false)
            return false;

        m_MatchGemListX.Clear();
        m_MatchGemListY.Clear();

        if (m_GemMatrix[loc1.x, loc1.y].gemType == GEM_TYPE.MAGIC && cConverter.Instance.f_IsBombType(m_GemMatrix[loc2.x, loc2.y].gemType))
        {
            return true;
        }

        if (m_GemMatrix[loc2.x, loc2.y].gemType == GEM_TYPE.MAGIC && cConverter.Instance.f_IsBombType(m_GemMatrix[loc1.x, loc1.y].gemType))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Counts the unbroken run of same-basic-type gems on loc's row, first leftward and then
    /// rightward, stopping each way at the first mismatch or the board edge. The count excludes
    /// loc, so 2 means three in a line. Example: if the row reads A B A A A at x=0..4 and loc is
    /// x=2, the left scan stops at B and the right scan adds (3,y) and (4,y), giving 2.
    /// </summary>
    int f_CountMatchX(Vector2i loc)
    {
        m_MatchGemListX.Clear();
        // The reference type is read once from the gem at loc, and f_CheckSameGem still reduces
        // both sides to their basic type.
        GEM_TYPE _GemType_Check = m_GemMatrix[loc.x, loc.y].gemType;

        for (int i = loc.x - 1; i >= 0; i--)
        {
            Vector2i _CheckLocation = new Vector2i(i, loc.y);

            if (f_CheckSameGem(_CheckLocation, _GemType_Check))
            {
                m_MatchGemListX.Add(_CheckLocation);
            }
            else
                break;
        }

        for (int i = loc.x + 1; i < m_BoardSize.width; i++)
        {

            Vector2i _CheckLocation = new Vector2i(i, loc.y);

            if (f_CheckSameGem(_CheckLocation, _GemType_Check))
            {
                m_MatchGemListX.Add(_CheckLocation);
            }
            else
                break;
        }

        return m_MatchGemListX.Count;
    }

    /// <summary>
    /// Same row scan against a supplied type. The gem at loc is not read at all.
    /// </summary>
    int f_CountMatchX(Vector2i loc, GEM_TYPE gemType)
    {
        m_MatchGemListX.Clear();

        for (int i = loc.x - 1; i >= 0; i--)
        {
            Vector2i _CheckLocation = new Vector2i(i, loc.y);

            if (f_CheckSameGem(_CheckLocation, gemType))
            {
                m_MatchGemListX.Add(_CheckLocation);
            }
            else
                break;
        }

        for (int i = loc.x + 1; i < m_BoardSize.width; i++)
        {

            Vector2i _CheckLocation = new Vector2i(i, loc.y);

            if (f_CheckSameGem(_CheckLocation, gemType))
            {
                m_MatchGemListX.Add(_CheckLocation);
            }
            else
                break;
        }

        return m_MatchGemListX.Count;
    }

    /// <summary>
    /// Column counterpart of f_CountMatchX: it scans from y-1 down to 0, then from y+1 up to
    /// height-1, excludes loc and fills only the column list.
    /// </summary>
    int f_CountMatchY(Vector2i loc)
    {
        m_MatchGemListY.Clear();

        for (int i = loc.y - 1; i >= 0; i--)
        {
            Vector2i _CheckLocation = new Vector2i(loc.x, i);

            if (f_CheckSameGem(_CheckLocation, m_GemMatrix[loc.x, loc.y].gemType))
            {
                m_MatchGemListY.Add(_CheckLocation);
            }
            else
                break;
        }

        for (int i = loc.y + 1; i < m_BoardSize.height; i++)
        {
            Vector2i _CheckLocation = new Vector2i(loc.x, i);

            if (f_CheckSameGem(_CheckLocation, m_GemMatrix[loc.x, loc.y].gemType))
            {
                m_MatchGemListY.Add(_CheckLocation);
            }
            else
                break;
        }

        return m_MatchGemListY.Count;
    }

    /// <summary>
    /// Column scan against a supplied type instead of the gem at loc.
    /// </summary>
    int f_CountMatchY(Vector2i loc, GEM_TYPE gemType)
    {
        m_MatchGemListY.Clear();

        for (int i = loc.y - 1; i >= 0; i--)
        {
            Vector2i _CheckLocation = new Vector2i(loc.x, i);

            if (f_CheckSameGem(_CheckLocation, gemType))
            {
                m_MatchGemListY.Add(_CheckLocation);
            }
            else
                break;
        }

        for (int i = loc.y + 1; i < m_BoardSize.height; i++)
        {
            Vector2i _CheckLocation = new Vector2i(loc.x, i);

            if (f_CheckSameGem(_CheckLocation, gemType))
            {
                m_MatchGemListY.Add(_CheckLocation);
            }
            else
                break;
        }

        return m_MatchGemListY.Count;
    }

    /// <summary>
    /// The shared equality test behind every line count and the first hint pass. It returns false
    /// off the board, on cells the map marks as not matchable, and for gems without CAN_BE_MATCH.
    /// Otherwise both types go through f_ConvertToBasicGemType and must be equal, so gems whose own
    /// types differ still match when they reduce to the same basic type.
    /// </summary>
    bool f_CheckSameGem(Vector2i loc, GEM_TYPE gemType)
    {
        if (loc.x < 0 || loc.x >= m_BoardSize.width || loc.y < 0 || loc.y >= m_BoardSize.height)
            return false;

        if (m_Map.f_IsCanMatchType(loc) == false)
            return false;

        if (m_GemMatrix[loc.x, loc.y].f_Is(CHECK_TYPE.CAN_BE_MATCH) == false)
            return false;

        GEM_TYPE _GemType_Check = cConverter.Instance.f_ConvertToBasicGemType(m_GemMatrix[loc.x, loc.y].gemType);
        GEM_TYPE _GemType_CompareWith = cConverter.Instance.f_ConvertToBasicGemType(gemType);

        if (_GemType_Check != _GemType_CompareWith)
            return false;

        return true;
    }


}
