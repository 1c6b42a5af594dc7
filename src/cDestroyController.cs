/*
 * Singleton that turns match, combo and special-gem events into timed destroy requests on a
 * cDestroyerSupporter, then settles each request in f_CallBackFunc_Destroyer. When a request
 * fires, map items on the cell are broken first; otherwise the gem itself is destroyed, with
 * score, mana and collect-goal updates, and refills are handed to cDroppingController.
 * f_SetGemMatrix and f_InitNewGame must run before f_Update, which is called each frame to pump
 * the destroyer queue, finish star combos and tick every gem. Several ID lists and the
 * end-of-level hurrah state track work still in flight, and f_IsDestroyDone reads all of them, so
 * any new destroy path must add to and clear them consistently. Per-kind match counters feed the
 * combo popup and rising score bonuses until f_ResetTotalTime clears them.
 */
using System.Collections.Generic;
using UnityEngine;

public class cDestroyController
{
   #region Private Members

    /// <summary>
    /// Map layer that answers cell-kind questions and owns map items; set by f_InitNewGame and used
    /// by nearly every destroy path.
    /// </summary>
    private cMap m_Map;
    /// <summary>
    /// Gem grid indexed [x, y]; the same array is handed to the dropping controller and to every
    /// star combo supporter, so cells are shared and updated in place.
    /// </summary>
    private cGem[,] m_GemMatrix;
    /// <summary>
    /// Copied from global settings in f_InitNewGame; every board loop uses width as the x bound and
    /// height as the y bound.
    /// </summary>
    private Vector2i m_BoardSize;
    private cPositionController m_PositionController;
    private cDroppingController m_DroppingController;
    private cDestroyerSupporter m_DestroyerSupporter;
    /// <summary>
    /// Per-kind match counters. Each is incremented before its bonus is computed, so the first
    /// match-3 scores 100 and the second 200; f_GetTotalCombo sums all four for the combo popup.
    /// </summary>
    private int m_Match3TotalTimes;
    private int m_Match4TotalTimes;
    private int m_MatchBombTotalTimes;
    private int m_MatchMagicTotalTimes;
    /// <summary>
    /// Incremented once per finished gem destroy in f_DestroyGemEffectDone, and once per cell freed
    /// from stone or ant by a neighbouring hit.
    /// </summary>
    private int m_CountGemDestroyed;
    /// <summary>
    /// NONE until f_Destroy_HURA sets DESTROYING; f_Update moves it to DONE once every queue
    /// drains; f_ResetTotalTime returns it to NONE. While DESTROYING, collect events call
    /// f_UpdateCollectCountAndBossHP instead of playing the flying collect effect, and time gems
    /// add no extra time.
    /// </summary>
    private DESTROY_HURA_STATE m_DestroyHuraState;
    private List<cMyEffect> m_NumberEffectList = new List<cMyEffect>();
    /// <summary>
    /// Seconds. Used as the start delay for bomb blasts, and as the step between successive
    /// auto-destroys in the star-plus-special combos (0.1, 0.4, 0.7 ...).
    /// </summary>
    private float m_DestroyDelay = 0.3f;
    /// <summary>
    /// Gems still to be set off during the hurrah; f_Update fires them one at a time, only when no
    /// destroyer is pending.
    /// </summary>
    private List<cGem> m_HurrahGemList = new List<cGem>();
    private enum DESTROY_HURA_STATE
    {
        NONE, DESTROYING, DONE
    }
    /// <summary>
    /// When true, every destroyed gem or bring-down item plays the collect feedback, as if it were
    /// a goal piece.
    /// </summary>
    bool m_IsScoreTargetType;
    /// <summary>
    /// Running star combos; each is finished and removed by f_Update once its isDone flag turns
    /// true.
    /// </summary>
    private List<cStarComboSupporter> m_StarComboList = new List<cStarComboSupporter>();
    /// <summary>
    /// When true, f_Set_Effect_Number doubles every score it shows and adds.
    /// </summary>
    bool m_IsX2Score;
    private DESTROY_TYPE m_DestroyType;
    /// <summary>
    /// IDs of gems scheduled with f_DestroyAuto by the star combos; removed when a destroyer
    /// reaches that cell or the gem's destroy effect ends. Non-empty blocks both done checks.
    /// </summary>
    private List<int> m_DestroyAutoGemIDList = new List<int>();
    /// <summary>
    /// IDs of gems whose destroy has begun but not finished. Added before the destroy call and
    /// removed right away if the call refuses, otherwise removed in f_DestroyGemEffectDone;
    /// non-empty blocks both done checks.
    /// </summary>
    private List<int> m_DestroyingGemIDList = new List<int>();
    #endregion

    #region Static Function
    /// <summary>
    /// Created on the first read of Instance; at that moment the constructor also fetches the
    /// position and dropping controller singletons.
    /// </summary>
    private static cDestroyController instance = null;
    public static cDestroyController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new cDestroyController();
            }
            return instance;
        }
    }
    #endregion

    #region Constructor
    /// <summary>
    /// Binds the position and dropping singletons and builds a private destroyer queue; map and gem
    /// matrix arrive later through f_InitNewGame and f_SetGemMatrix.
    /// </summary>
    public cDestroyController()
    {
        m_PositionController = cPositionController.Instance;
        m_DroppingController = cDroppingController.Instance;
        m_DestroyerSupporter = new cDestroyerSupporter();
    }
    #endregion

    #region Public Function
    /// <summary>
    /// Hands the same array to the dropping controller so both controllers work on the same cells.
    /// Must be called before f_Update, which indexes every cell of the board.
    /// </summary>
    public void f_SetGemMatrix(cGem[,] gemMatrix)
    {
        m_GemMatrix = gemMatrix;
        m_DroppingController.f_SetGemMatrix(gemMatrix);
    }

    /// <summary>
    /// Clears only the in-flight destroy IDs and the double-score flag; match counters and hurrah
    /// state are cleared separately by f_ResetTotalTime.
    /// </summary>
    public void f_InitNewGame(cMap map)
    {
        m_Map = map;
        m_DroppingController.f_InitNewGame(map);
        m_BoardSize = cGlobalSettings.Instance._BoardSize;
        m_DestroyingGemIDList.Clear();
        m_IsX2Score = false;
    }
    public void f_SetScoreTargetType(bool isScore)
    {
        m_IsScoreTargetType = isScore;
    }
    /// <summary>
    /// Per-frame driver: the destroyer queue runs first, then hurrah progress, then star combo
    /// completion, and finally every gem gets its own update.
    /// </summary>
    public void f_Update()
    {
        // The queue is pumped first so destroyers that fire this frame have already settled before
        // the hurrah code asks whether any are still pending.
        m_DestroyerSupporter.f_Update();
        if (m_DestroyHuraState == DESTROY_HURA_STATE.DESTROYING)
        {            
            // The hurrah proceeds one gem at a time. Nothing is sent while any destroyer is
            // queued; then the first gem in the list that can be destroyed gets a direct
            // destroyer, and the loop breaks, so each gem's chain reaction settles before the next
            // starts.
            if (m_HurrahGemList.Count > 0 && !m_DestroyerSupporter.f_HasDestroyer())
            {
                for (int i = 0; i < m_HurrahGemList.Count; i++)
                {
                    if (m_HurrahGemList[i].f_Is(CHECK_TYPE.CAN_BE_DESTROYED))
                    {
                        // YELLOW is passed as the destroyer gem type, with gem score and mana both
                        // enabled and no delay.
                        m_DestroyerSupporter.f_AddDestroyer(DESTROYER_TYPE.DIRECT, m_HurrahGemList[i].location, GEM_TYPE.YELLOW, true, true, 0.0f, new CallBackFunc_Destroyer(f_CallBackFunc_Destroyer));
                        m_HurrahGemList.RemoveAt(i);
                        break;
                    }
                    else if (m_HurrahGemList[i].gemVisibleState == GEM_VISIBLE_STATE.DESTROYED)
                    {
                        m_HurrahGemList.RemoveAt(i);
                    }
                }
            }
            // DONE is reached only when the hurrah list, star combos, destroyer queue,
            // auto-destroy IDs and destroying IDs are all empty and dropping has finished.
            if (m_HurrahGemList.Count == 0 && m_NumberEffectList.Count == 0 &&
                m_StarComboList.Count == 0 && 
                !m_DestroyerSupporter.f_HasDestroyer() && m_DestroyAutoGemIDList.Count == 0 &&
                m_DroppingController.f_DroppingDone() && m_DestroyingGemIDList.Count==0)
            {
                m_DestroyHuraState = DESTROY_HURA_STATE.DONE;
            }            
        }
        // Finished star combos get their finishing step chosen by combo type, then are removed;
        // i-- keeps the index on the entry that slid into the removed slot.
        for (int i = 0; i < m_StarComboList.Count; i++)
        {
            if (m_StarComboList[i].isDone)
            {
                cStarComboSupporter starEffect = m_StarComboList[i];
                switch (starEffect.m_ComboType)
                {
                    case CAC_KIEU_NO_DAC_BIET.COMBO4_STAR_BASIC:
                        f_FinishLightingEffect_COMBO4_STAR_BASIC(starEffect);                        
                        break;
                    case CAC_KIEU_NO_DAC_BIET.COMBO5_STAR_VA_NO_NGANG_HOAC_NO_DOC:
                        f_FinishLightingEffect_COMBO5_STAR_VA_NO_NGANG_HOAC_NO_DOC(starEffect);
                        break;
                    case CAC_KIEU_NO_DAC_BIET.COMBO6_STAR_VA_BOMB:
                        f_FinishLightingEffect_COMBO6_STAR_VA_BOMB(starEffect);                        
                        break;
                    case CAC_KIEU_NO_DAC_BIET.COMBO7_STAR_STAR:
                        f_FinishLightingEffect_COMBO7_STAR_STAR(starEffect);
                        break;
                }
                m_StarComboList.RemoveAt(i);
                i--;
            }
        }
        // Ticks every gem, so the matrix must cover the full board size before the first update.
        for (int i = 0; i < m_BoardSize.width; i++)
        {
            for (int j = 0; j < m_BoardSize.height; j++)
            {
                m_GemMatrix[i, j].f_Update();
            }
        }
    }

    public DESTROY_TYPE f_GetDestroyType()
    {
        return m_DestroyType;
    }

    /// <summary>
    /// Restarts combo numbering at 1 and leaves the hurrah state at NONE, so f_IsDestroyDone no
    /// longer waits on it.
    /// </summary>
    public void f_ResetTotalTime()
    {
        m_Match3TotalTimes = 0;        
        m_Match4TotalTimes = 0;                
        m_MatchBombTotalTimes = 0;
        m_MatchMagicTotalTimes = 0;
        m_CountGemDestroyed = 0;
        m_DestroyHuraState = DESTROY_HURA_STATE.NONE;
    }

    /// <summary>
    /// Example: two match-3s and one match-4 since the last reset give 3.
    /// </summary>
    public int f_GetTotalCombo()
    {
        return m_Match3TotalTimes + m_Match4TotalTimes + m_MatchBombTotalTimes + m_MatchMagicTotalTimes ;
    }

    public int f_GetTotalGemDestroyed()
    {
        return m_CountGemDestroyed;
    }
    public void f_SetX2Score(bool isX2)
    {
        m_IsX2Score = isX2;
    }
    /// <summary>
    /// Returns true only when no effect, star combo, destroyer, auto-destroy, destroying gem or
    /// drop is pending and no hurrah is running. Even then it calls the second bomb-bomb stage,
    /// which sets off any armed gems and makes this return false, so callers poll again. Calling it
    /// therefore has side effects.
    /// </summary>
    public bool f_IsDestroyDone()
    {
        if (m_NumberEffectList.Count == 0 &&
            m_StarComboList.Count == 0 && m_DestroyHuraState != DESTROY_HURA_STATE.DESTROYING &&
            !m_DestroyerSupporter.f_HasDestroyer() && m_DestroyAutoGemIDList.Count == 0 && 
            m_DroppingController.f_DroppingDone() && m_DestroyingGemIDList.Count==0 &&
            cEffectController.Instance.f_IsEffectDone())
        {
            if (f_Destroy_COMBO3_BOMB_BOMB_TIME2() == false)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Handles a bring-down item that has finished dropping. It counts as arrived only when every
    /// cell with a larger y in its column is space type; then it plays the collect feedback if the
    /// goal or score-target mode calls for it, shows 1000 points, adds 50 mana and force-destroys
    /// the item so a new gem is generated.
    /// </summary>
    public void f_BringDownItemDropDone(Vector2i location)
    {        
        bool isDone = true;
        // Any non-space cell further along the column means the item has not yet reached the last
        // playable cell, so nothing happens.
        for (int i = location.y + 1; i < m_BoardSize.height; i++)
        {
            if (m_Map.f_IsSpaceType(location.x, i) == false)
            {
                isDone = false;
            }
        }
        if (isDone)
        {
            bool isCollect = false;
            // The data manager's answer decides whether this item counts toward the level goal.
            isCollect = cDataManager.Instance.m_GameplayDataManager.f_CalculateCollectBringDownItem(m_GemMatrix[location.x, location.y].gemType);
            if (isCollect || m_IsScoreTargetType)
            {
                cSoundController.Instance.f_PlayMusic("get_items", true);
                // During the hurrah, the goal count and boss HP are updated directly instead of
                // playing the flying collect effect.
                if (m_DestroyHuraState == DESTROY_HURA_STATE.DESTROYING)
                {
                    GS_GamePlay.Instance.f_UpdateCollectCountAndBossHP();                    
                }
                else
                {
                    GS_GamePlay.Instance.f_CollectGemEffect(m_GemMatrix[location.x, location.y].center, m_GemMatrix[location.x, location.y].gemType);
                }
            }
            // 1000 before doubling; f_Set_Effect_Number also adds it to the score.
            f_Set_Effect_Number(location, 1000);            
            GS_GamePlay.Instance.f_AddMana(50);
            m_GemMatrix[location.x, location.y].f_Destroy_Force_And_Generate_New();
        }
    }

    public void f_UnloadResource()
    {
        m_DroppingController.f_UploadResource();
    }

    /// <summary>
    /// Queues a direct destroyer at the cell with a 0.1 s delay. For a MAGIC gem the destroyer
    /// carries YELLOW, and f_DestroyGem_At_Destroyer later hands that type to the star combo as the
    /// colour to clear.
    /// </summary>
    public void f_DestroyGemAtLocation_Normal(Vector2i loc)
    {
        if (m_GemMatrix[loc.x, loc.y].gemType == GEM_TYPE.MAGIC)
        {
            m_DestroyerSupporter.f_AddDestroyer(DESTROYER_TYPE.DIRECT, loc, GEM_TYPE.YELLOW, true, true, 0.1f, new CallBackFunc_Destroyer(this.f_CallBackFunc_Destroyer));
        }
        else
        {
            m_DestroyerSupporter.f_AddDestroyer(DESTROYER_TYPE.DIRECT, loc, m_GemMatrix[loc.x, loc.y].gemType, true, true, 0.1f, new CallBackFunc_Destroyer(this.f_CallBackFunc_Destroyer));
        }
    }

    /// <summary>
    /// Force-destroys the gem and generates a replacement, then scores it. The ID is recorded first
    /// so the done checks wait. Score-target levels get only the collect feedback here. Goal gems
    /// get 1000. Otherwise, when hasGemPoint is set, line gems earn 200, bombs 300 and the rest
    /// 100. The result then goes through map-item breaking, which adds 10 mana if a goal item
    /// broke.
    /// </summary>
    public void f_DestroyGem_NoEffect_AndForce(Vector2i loc, bool hasGemPoint)
    {
        cGem gem = m_GemMatrix[loc.x, loc.y];
        // Read before the forced destroy, which may change the gem.
        bool isTimeGem = gem.f_Is(CHECK_TYPE.TIME_GEM);
        m_DestroyingGemIDList.Add(gem.id);
        if (gem.f_Destroy_Force_And_Generate_New())
        {
            int scoreMore = 0;
            // Time gems give extra time only outside the hurrah.
            if (isTimeGem && m_DestroyHuraState != DESTROY_HURA_STATE.DESTROYING)
            {
                GS_GamePlay.Instance.f_AddMoreTime(gem);
            }
            bool isCollectType = cDataManager.Instance.m_GameplayDataManager.f_IsCollectGem(gem.gemType);
            // Score-target mode plays the collect feedback but leaves scoreMore at 0; any map item
            // score is still added by f_DestroyMapItemAndShowScore.
            if (m_IsScoreTargetType)
            {
                if (m_DestroyHuraState == DESTROY_HURA_STATE.DESTROYING)
                {
                    GS_GamePlay.Instance.f_UpdateCollectCountAndBossHP();
                }
                else
                {
                    GS_GamePlay.Instance.f_CollectGemEffect(gem.center, gem.gemType);
                }
            }
            else if(isCollectType)
            {
                if (m_DestroyHuraState == DESTROY_HURA_STATE.DESTROYING)
                {
                    GS_GamePlay.Instance.f_UpdateCollectCountAndBossHP();
                }
                else
                {
                    GS_GamePlay.Instance.f_CollectGemEffect(gem.center, gem.gemType);
                }
                scoreMore = 1000;                
            }
            else if (hasGemPoint)
            {
                if (cConverter.Instance.f_IsHorizonType(gem.gemType))
                {
                    scoreMore = 200;
                }
                else if (cConverter.Instance.f_IsVerticalType(gem.gemType))
                {
                    scoreMore = 200;
                }
                else if (cConverter.Instance.f_IsBombType(gem.gemType))
                {
                    scoreMore = 300;
                }
                else
                {
                    scoreMore = 100;
                }
            }
            MAP_ITEM_DESTROYED_INFO itemInfo = f_DestroyMapItemAndShowScore(loc, scoreMore);
            if (itemInfo.m_IsDestroyed)
            {
                if (itemInfo.m_IsCollectType)
                {
                    GS_GamePlay.Instance.f_AddMana(10);
                }
            }
        }
        else
        {
            if (m_DestroyingGemIDList.Contains(gem.id))
            {
                m_DestroyingGemIDList.Remove(gem.id);
            }
        }
        
    }
    /// <summary>
    /// Removes the gem with no effect and no replacement, then lets the dropping controller handle
    /// the switch at that cell.
    /// </summary>
    public void f_Destroy_Gem_Switch_To_Others(Vector2i location)
    {
        m_GemMatrix[location.x, location.y].f_Destroy_Force_Without_Generate_New_And_Effect();
        m_DroppingController.f_GemSwitchToOthers(location);
    }
    /// <summary>
    /// Switches new-gem generation to the black-hole mode, clears bring-down items, then removes
    /// every existing gem without effect and queues a fresh drop at each such cell.
    /// </summary>
    public void f_Destroy_Gem_By_Black_Hole()
    {
        m_DroppingController.f_SetNewGemGenerateControlType(NEW_GEM_GENERATE_CONTROL_TYPE.BLACK_HOLE_AND_BRING_DOWN_ITEM);
        cDataManager.Instance.m_GameplayDataManager.f_CleanBringDownItemOnScreen();
        for (int i = 0; i < m_BoardSize.width; i++)
        {
            for (int j = 0; j < m_BoardSize.height; j++)
            {
                Vector2i currentLoc = new Vector2i(i, j);
                if (m_GemMatrix[currentLoc.x, currentLoc.y].f_Is(CHECK_TYPE.EXIST))
                {
                    m_GemMatrix[currentLoc.x, currentLoc.y].f_Destroy_Force_Without_Generate_New_And_Effect();
                    m_DroppingController.f_AddNewDropGemAtDestroyLocation(currentLoc, false);
                }
            }
        }
    }

    /// <summary>
    /// Starts the end-of-level hurrah. Visible gems on cells with no map item are split: special
    /// gems go straight into the hurrah list, basic gems become candidates. Up to remainGem random
    /// candidates are turned into horizontal or vertical line gems of their own colour and added
    /// too; f_Update then fires them one by one. Example: remainGem 5 with 3 candidates converts
    /// all 3.
    /// </summary>
    public void f_Destroy_HURA(int remainGem)
    {
        int gemNumberFree = remainGem;
        List<cGem> canBeDestroyedList = new List<cGem>();
        List<Vector2i> canBeDestroyedLocList = new List<Vector2i>();
        m_HurrahGemList.Clear();
        for (int i = 0; i < m_BoardSize.width; i++)
        {
            for (int j = 0; j < m_BoardSize.height; j++)
            {
                // Only cells where the map reports none are considered, so gems under map items
                // stay out of the hurrah.
                if (m_Map.f_IsNone(i, j) && m_GemMatrix[i, j].f_Is(CHECK_TYPE.VISIBLE))
                {
                    if (cConverter.Instance.f_IsBasicType(m_GemMatrix[i, j].gemType))
                    {
                        canBeDestroyedList.Add(m_GemMatrix[i, j]);
                        canBeDestroyedLocList.Add(new Vector2i(i, j));
                    }
                    else
                    {
                        m_HurrahGemList.Add(m_GemMatrix[i, j]);
                    }
                }
            }            
        }
        // Clamped so the loop below never asks for more gems than there are candidates.
        if (gemNumberFree > canBeDestroyedList.Count)
        {
            gemNumberFree = canBeDestroyedList.Count;
        }

        while (gemNumberFree > 0)
        {
            // Random.Range with ints excludes the upper bound, so the index is always valid.
            int randomIndex = Random.Range(0, canBeDestroyedList.Count);
            cGem gem = canBeDestroyedList[randomIndex];
            GEM_TYPE specialGemType = GEM_TYPE.BLUE;

            // Random.value lies in [0, 1], giving an even chance between horizontal and vertical.
            if (Random.value < 0.5f)
            {
                specialGemType = cConverter.Instance.f_ConvertToSpecialGemType(gem.gemType, SPECIAL_GEM_TYPE.HORIZON);
            }
            else
            {
                specialGemType = cConverter.Instance.f_ConvertToSpecialGemType(gem.gemType, SPECIAL_GEM_TYPE.VERTICAL);
            }

            gem.f_SetType(specialGemType);
            m_HurrahGemList.Add(gem);

            gemNumberFree--;
            // Removing the picked candidate prevents the same gem from being chosen twice; both
            // lists drop the same index, so they stay aligned.
            canBeDestroyedList.RemoveAt(randomIndex);
            canBeDestroyedLocList.RemoveAt(randomIndex);
        }
        m_DestroyHuraState = DESTROY_HURA_STATE.DESTROYING;
    }

    /// <summary>
    /// Line gem swapped with line gem: clears the full row and column through newLocation.
    /// Whichever cell holds the horizontal type supplies the row's type, and the other cell
    /// supplies the column's. Both swapped gems are destroyed first, then both lines start after
    /// 0.1 s, and 100 mana is added.
    /// </summary>
    public void f_Destroy_COMBO1_NO_NGANG_VA_NO_DOC(Vector2i oldLocation, Vector2i newLocation)
    {
        cSoundController.Instance.f_PlayMusic("special_gem_clear_one_row", true);
        GEM_TYPE gemMoveLocation;
        GEM_TYPE gemOldLocation;

        if (cConverter.Instance.f_IsHorizonType(m_GemMatrix[newLocation.x, newLocation.y].gemType))
        {
            gemMoveLocation = m_GemMatrix[newLocation.x, newLocation.y].gemType;
            gemOldLocation = m_GemMatrix[oldLocation.x, oldLocation.y].gemType;
        }
        else
        {
            gemMoveLocation = m_GemMatrix[oldLocation.x, oldLocation.y].gemType;
            gemOldLocation = m_GemMatrix[newLocation.x, newLocation.y].gemType;
        }

        // create trail effect
        cEffectController.Instance.f_HorizonTrail(newLocation);
        cEffectController.Instance.f_VerticalTrail(newLocation);

        // Both swapped gems are removed directly so the line sweeps below do not set them off
        // again as specials.
        f_DestroyGem_NoAffectOthers(newLocation);
        f_DestroyGem_NoAffectOthers(oldLocation);
        f_Private_Destroy_Vertical_Gem_Only(newLocation, gemOldLocation, 0.1f);
        f_Private_Destroy_Horizon_Gem_Only(newLocation, gemMoveLocation, 0.1f);

        GS_GamePlay.Instance.f_AddMana(100);
    }

    /// <summary>
    /// Line gem swapped with a bomb: clears three columns and three rows centred on bombLocation,
    /// each starting after 0.6 s with a trail effect at 0.8 s. The swapped line gem is hidden, and
    /// a destroyer that later finds a hidden gem removes it through the HIDE branch of
    /// f_DestroyGem_At_Destroyer, without score.
    /// </summary>
    public void f_Destroy_COMBO2_NO_NGANG_HOAC_NO_DOC_VOI_BOMB(Vector2i bombLocation, Vector2i gemLocation)
    {
        cSoundController.Instance.f_PlayMusic("special_gem_clear_one_row", true);
        // create special gem effect
        cEffectController.Instance.f_Create_COMBO2_NO_NGANG_HOAC_NO_DOC_VOI_BOMB_Effect(gemLocation, m_GemMatrix[gemLocation.x, gemLocation.y].gemType,
                                                                                        bombLocation, m_GemMatrix[bombLocation.x, bombLocation.y].gemType);
        m_GemMatrix[gemLocation.x, gemLocation.y].f_SetVisibleState(GEM_VISIBLE_STATE.HIDE);
        // destroy vertical
        f_Private_Destroy_Vertical_Gem_Only(bombLocation, m_GemMatrix[bombLocation.x, bombLocation.y].gemType, 0.6f);
        cEffectController.Instance.f_VerticalTrailWithDelay(bombLocation, 0.8f);
        // Edge checks skip lines outside the board; a bomb at x = 0 sweeps only columns 0 and 1.
        if (bombLocation.x - 1 >= 0)
        {
            f_Private_Destroy_Vertical_Gem_Only(new Vector2i(bombLocation.x - 1, bombLocation.y), m_GemMatrix[bombLocation.x, bombLocation.y].gemType, 0.6f);
            cEffectController.Instance.f_VerticalTrailWithDelay(new Vector2i(bombLocation.x - 1, bombLocation.y), 0.8f); 
        }
        if (bombLocation.x + 1 < m_BoardSize.width)
        {
            f_Private_Destroy_Vertical_Gem_Only(new Vector2i(bombLocation.x + 1, bombLocation.y), m_GemMatrix[bombLocation.x, bombLocation.y].gemType, 0.6f);
            cEffectController.Instance.f_VerticalTrailWithDelay(new Vector2i(bombLocation.x + 1, bombLocation.y), 0.8f); 
        }

        // destroy horizon
        f_Private_Destroy_Horizon_Gem_Only(bombLocation, m_GemMatrix[bombLocation.x, bombLocation.y].gemType, 0.6f);
        cEffectController.Instance.f_HorizonTrailWithDelay(bombLocation, 0.8f);
        if (bombLocation.y - 1 >= 0)
        {
            f_Private_Destroy_Horizon_Gem_Only(new Vector2i(bombLocation.x, bombLocation.y - 1), m_GemMatrix[bombLocation.x, bombLocation.y].gemType, 0.6f);
            cEffectController.Instance.f_HorizonTrailWithDelay(new Vector2i(bombLocation.x, bombLocation.y - 1), 0.8f); 
        }
        if (bombLocation.y + 1 < m_BoardSize.height)
        {
            f_Private_Destroy_Horizon_Gem_Only(new Vector2i(bombLocation.x, bombLocation.y + 1), m_GemMatrix[bombLocation.x, bombLocation.y].gemType, 0.6f);
            cEffectController.Instance.f_HorizonTrailWithDelay(new Vector2i(bombLocation.x, bombLocation.y + 1), 0.8f);
        }
        GS_GamePlay.Instance.f_AddMana(100);
    }

    /// <summary>
    /// First stage of bomb swapped with bomb: each bomb blasts its eight neighbours except the
    /// other bomb's cell, and each bomb cell shows 300 plus any map item score. The second stage
    /// runs from f_IsDestroyDone.
    /// </summary>
    public void f_Destroy_COMBO3_BOMB_BOMB_TIME1(Vector2i bomb1Location, Vector2i bomb2Location)
    {
        f_Private_Destroy_Bombing_Bomb_Gem_And_Effect(bomb1Location, bomb2Location, m_GemMatrix[bomb1Location.x, bomb1Location.y].gemType);
        f_Private_Destroy_Bombing_Bomb_Gem_And_Effect(bomb2Location, bomb1Location, m_GemMatrix[bomb2Location.x, bomb2Location.y].gemType);

        f_DestroyMapItemAndShowScore(bomb1Location, 300);
        f_DestroyMapItemAndShowScore(bomb2Location, 300);
        GS_GamePlay.Instance.f_AddMana(100);
    }
    /// <summary>
    /// Second stage of bomb-bomb: every gem still in the BOMB_COMBO_BOMB inside state and normally
    /// visible is reset to NORMAL and explodes as an ordinary bomb worth 300.
    /// f_DestroyGemEffectDone ignores gems in that state, so they wait on the board for this pass.
    /// Returns whether any were found.
    /// </summary>
    public bool f_Destroy_COMBO3_BOMB_BOMB_TIME2()
    {
        bool hasDestroy = false;
        for (int i = 0; i < m_BoardSize.width; i++)
        {
            for (int j = 0; j < m_BoardSize.height; j++)
            {
                if (m_GemMatrix[i, j].gemInsideState == GEM_INSIDE_STATE.BOMB_COMBO_BOMB && m_GemMatrix[i, j].gemVisibleState == GEM_VISIBLE_STATE.NORMAL)
                {
                    hasDestroy = true;
                    m_GemMatrix[i, j].f_SetInsideState(GEM_INSIDE_STATE.NORMAL, true, 0);
                    f_Private_Destroy_Normal_Bomb_Gem_And_Effect(new Vector2i(i, j));
                    f_DestroyMapItemAndShowScore(new Vector2i(i, j), 300);
                }
            }
        }

        return hasDestroy;
    }
    /// <summary>
    /// Star swapped with a basic gem: the combo supporter lights up gems of the partner's colour
    /// and reports each position to f_CallBackFunc_DestroyRealtime, which queues a direct destroyer
    /// there. When the combo is done, f_Update force-destroys the star.
    /// </summary>
    public void f_Destroy_COMBO4_STAR_BASIC(Vector2i starLocation, Vector2i gemLocation)
    {
        cStarComboSupporter newStarEffect = new cStarComboSupporter(starLocation, m_GemMatrix[gemLocation.x,gemLocation.y].gemType,
                                                        gemLocation, m_GemMatrix, m_Map, new CallBackFunc_EffectDoneRealtime(f_CallBackFunc_DestroyRealtime));
        m_StarComboList.Add(newStarEffect);
        
        GS_GamePlay.Instance.f_AddMana(100);
    }

    /// <summary>
    /// Star set off by a destroyer rather than a swap. NONE falls back to YELLOW, the type is
    /// reduced to its basic colour, and (-1, -1) stands for no partner cell.
    /// </summary>
    public void f_Destroy_COMBO4_STAR_BASIC(Vector2i starLocation, GEM_TYPE gemType)
    {
        if (gemType == GEM_TYPE.NONE)
        {
            gemType = GEM_TYPE.YELLOW;
        }
        cStarComboSupporter newStarEffect = new cStarComboSupporter(starLocation, cConverter.Instance.f_ConvertToBasicGemType(gemType),
                                                        new Vector2i(-1,-1), m_GemMatrix, m_Map, new CallBackFunc_EffectDoneRealtime(f_CallBackFunc_DestroyRealtime));
        m_StarComboList.Add(newStarEffect);
        GS_GamePlay.Instance.f_AddMana(100);
    }

    /// <summary>
    /// Star swapped with a line gem: each reported gem is converted to a random line gem, and the
    /// finishing step later sets them all off with f_DestroyAuto.
    /// </summary>
    public void f_Destroy_COMBO5_STAR_VA_NO_NGANG_HOAC_NO_DOC(Vector2i starLocation, Vector2i gemLocation)
    {
        cStarComboSupporter newStarEffect = new cStarComboSupporter(starLocation, m_GemMatrix[gemLocation.x, gemLocation.y].gemType,
                                                        gemLocation, m_GemMatrix, m_Map, new CallBackFunc_EffectDoneRealtime(f_CallBackFunc_ConvertToBlast));
        m_StarComboList.Add(newStarEffect);
        GS_GamePlay.Instance.f_AddMana(100);
    }

    /// <summary>
    /// Star swapped with a bomb: like the line version, but each reported gem becomes a bomb of its
    /// colour.
    /// </summary>
    public void f_Destroy_COMBO6_STAR_VA_BOMB(Vector2i starLocation, Vector2i gemLocation)
    {
        cStarComboSupporter newStarEffect = new cStarComboSupporter(starLocation, m_GemMatrix[gemLocation.x, gemLocation.y].gemType,
                                                        gemLocation, m_GemMatrix, m_Map, new CallBackFunc_EffectDoneRealtime(f_CallBackFunc_ConvertToBomb));
        m_StarComboList.Add(newStarEffect);
        GS_GamePlay.Instance.f_AddMana(100);
    }

    /// <summary>
    /// Star swapped with star: uses the colour of the gem at star2Location and destroys each
    /// reported gem directly, like the basic star combo.
    /// </summary>
    public void f_Destroy_COMBO7_STAR_STAR(Vector2i star1Location, Vector2i star2Location)
    {
        cStarComboSupporter newStarEffect = new cStarComboSupporter(star1Location, m_GemMatrix[star2Location.x, star2Location.y].gemType,
                                                        star2Location, m_GemMatrix, m_Map, new CallBackFunc_EffectDoneRealtime(f_CallBackFunc_DestroyRealtime));
        m_StarComboList.Add(newStarEffect);
        GS_GamePlay.Instance.f_AddMana(100);
    }
    /// <summary>
    /// A match creating a star: matched gems on cells with no map item freeze, and every matched
    /// cell gets a direct destroyer with gem score and mana off. The magic counter then grows and
    /// sets the bonus. Goal-colour matches score count * 1000 + times * 300, others times * 300,
    /// plus 50 mana per time. Example: 4 goal gems on the third magic match give 4000 + 900 = 4900.
    /// </summary>
    public void f_Destroy_Gem_When_Transform_To_STAR(List<Vector2i> locList, Vector2i specialGemLoc)
    {
        for (int i = 0; i < locList.Count; i++)
        {
            if (m_Map.f_IsNone(locList[i]))
            {
                m_GemMatrix[locList[i].x, locList[i].y].f_SetVisibleState(GEM_VISIBLE_STATE.FREEZE);
            }
        }
        for (int i = 0; i < locList.Count; i++)
        {
            m_DestroyerSupporter.f_AddDestroyer(DESTROYER_TYPE.DIRECT, locList[i], m_GemMatrix[locList[i].x, locList[i].y].gemType, false, false, 0, new CallBackFunc_Destroyer(f_CallBackFunc_Destroyer));
        }
        m_MatchMagicTotalTimes += 1;
        cEffectController.Instance.f_Create_Counter_Combo_Effect(m_PositionController.f_ConvertLocationToCenterPosition(specialGemLoc), f_GetTotalCombo());
        int moreScore = 0;
        // The colour comes from locList[0], so locList must not be empty.
        if (cDataManager.Instance.m_GameplayDataManager.f_IsCollectGem(m_GemMatrix[locList[0].x, locList[0].y].gemType))
        {
            moreScore = locList.Count * 1000 + m_MatchMagicTotalTimes * 300;
        }
        else
        {
            moreScore = m_MatchMagicTotalTimes * 300;
        }
        f_DestroyMapItemAndShowScore(specialGemLoc, moreScore);
        GS_GamePlay.Instance.f_AddMana(m_MatchMagicTotalTimes * 50);
        // During the hurrah, the freshly made special gem is also queued for destruction so it
        // goes off at once.
        if (m_DestroyHuraState == DESTROY_HURA_STATE.DESTROYING)
        {
            m_DestroyerSupporter.f_AddDestroyer(DESTROYER_TYPE.DIRECT, specialGemLoc, GEM_TYPE.YELLOW, true, true, 0f, new CallBackFunc_Destroyer(f_CallBackFunc_Destroyer));
        }
    }
    /// <summary>
    /// A match creating a bomb: same flow as the star case, using the bomb counter with 300 score
    /// and 30 mana per time. Example: the second bomb match of non-goal colour gives 600 score and
    /// 60 mana.
    /// </summary>
    public void f_Destroy_Gem_When_Transform_To_BOMB(List<Vector2i> locList, Vector2i specialGemLoc)
    {
        for (int i = 0; i < locList.Count; i++)
        {
            if (m_Map.f_IsNone(locList[i]))
            {
                m_GemMatrix[locList[i].x, locList[i].y].f_SetVisibleState(GEM_VISIBLE_STATE.FREEZE);
            }
        }

        for (int i = 0; i < locList.Count; i++)
        {
            m_DestroyerSupporter.f_AddDestroyer(DESTROYER_TYPE.DIRECT, locList[i], m_GemMatrix[locList[i].x, locList[i].y].gemType, false, false, 0, new CallBackFunc_Destroyer(f_CallBackFunc_Destroyer));
        }
        m_MatchBombTotalTimes += 1;
        cEffectController.Instance.f_Create_Counter_Combo_Effect(m_PositionController.f_ConvertLocationToCenterPosition(specialGemLoc), f_GetTotalCombo());
        int moreScore = 0;
        if (cDataManager.Instance.m_GameplayDataManager.f_IsCollectGem(m_GemMatrix[locList[0].x, locList[0].y].gemType))
        {
            moreScore = locList.Count * 1000 + m_MatchBombTotalTimes * 300;
        }
        else
        {
            moreScore = m_MatchBombTotalTimes * 300;
        }
        f_DestroyMapItemAndShowScore(specialGemLoc, moreScore);
        GS_GamePlay.Instance.f_AddMana(m_MatchBombTotalTimes * 30);

        if (m_DestroyHuraState == DESTROY_HURA_STATE.DESTROYING)
        {
            m_DestroyerSupporter.f_AddDestroyer(DESTROYER_TYPE.DIRECT, specialGemLoc, GEM_TYPE.YELLOW, true, true, 0, new CallBackFunc_Destroyer(f_CallBackFunc_Destroyer));
        }
    }
    /// <summary>
    /// A match creating a line gem: same freeze-and-queue flow. The bonus is times * 200, plus 3000
    /// if the gem at gemLoc is a goal colour, and mana is times * 20. Example: the second such goal
    /// match gives 400 + 3000 = 3400.
    /// </summary>
    public void f_Destroy_Gem_When_Transform_HORIZON_VERTICAL(List<Vector2i> locList, Vector2i gemLoc)
    {
        for (int i = 0; i < locList.Count; i++)
        {
            if (m_Map.f_IsNone(locList[i]))
            {
                m_GemMatrix[locList[i].x, locList[i].y].f_SetVisibleState(GEM_VISIBLE_STATE.FREEZE);
            }
        }

        for (int i = 0; i < locList.Count; i++)
        {
            m_DestroyerSupporter.f_AddDestroyer(DESTROYER_TYPE.DIRECT, locList[i], m_GemMatrix[locList[i].x, locList[i].y].gemType, false, false, 0, new CallBackFunc_Destroyer(f_CallBackFunc_Destroyer));
        }
        
        m_Match4TotalTimes += 1;
        cEffectController.Instance.f_Create_Counter_Combo_Effect(m_PositionController.f_ConvertLocationToCenterPosition(gemLoc), f_GetTotalCombo());
        int moreScore = 0;
        if (cDataManager.Instance.m_GameplayDataManager.f_IsCollectGem(m_GemMatrix[gemLoc.x, gemLoc.y].gemType))
        {
            moreScore = m_Match4TotalTimes * 200 + 3000; 
        }
        else
        {
            moreScore = m_Match4TotalTimes * 200;
        }
        f_DestroyMapItemAndShowScore(gemLoc, moreScore);
        GS_GamePlay.Instance.f_AddMana(m_Match4TotalTimes * 20);

        if (m_DestroyHuraState == DESTROY_HURA_STATE.DESTROYING)
        {
            m_DestroyerSupporter.f_AddDestroyer(DESTROYER_TYPE.DIRECT, gemLoc, GEM_TYPE.YELLOW, true, true, 0f, new CallBackFunc_Destroyer(f_CallBackFunc_Destroyer));
        }
    }
    /// <summary>
    /// Plain three-gem match. The counter rises first and also selects the sound, capped at 10. The
    /// bonus (times * 100, plus 3000 for goal colour) and mana (times * 10) ride on the destroyer
    /// at gemLoc and are applied when it fires. Example: the third non-goal match carries 300 score
    /// and 30 mana. The other cells then freeze and get destroyers with gem score and mana off.
    /// </summary>
    public void f_Destroy_Gem_When_MATCH3(List<Vector2i> locList, Vector2i gemLoc)
    {        
        m_Match3TotalTimes += 1;
        cEffectController.Instance.f_Create_Counter_Combo_Effect(m_PositionController.f_ConvertLocationToCenterPosition(gemLoc), f_GetTotalCombo());
        if (m_Match3TotalTimes >=10)
        {
            cSoundController.Instance.f_PlayMusic("gem_match10", true);
        }
        else
        {
            cSoundController.Instance.f_PlayMusic("gem_match" + m_Match3TotalTimes.ToString(), true);
        }
        int moreScore = 0;
        if (cDataManager.Instance.m_GameplayDataManager.f_IsCollectGem(m_GemMatrix[gemLoc.x, gemLoc.y].gemType))
        {
            moreScore = m_Match3TotalTimes * 100 + 3000; 
        }
        else
        {
            moreScore = m_Match3TotalTimes * 100; 
        }
        int moreMana = m_Match3TotalTimes * 10;
        // This overload carries moreScore and moreMana on the destroyer;
        // f_Private_Destroy_At_Destroyer starts from these values when it settles the cell.
        m_DestroyerSupporter.f_AddDestroyer(DESTROYER_TYPE.DIRECT, gemLoc, m_GemMatrix[gemLoc.x, gemLoc.y].gemType, false, false, moreScore, moreMana, 0f, new CallBackFunc_Destroyer(f_CallBackFunc_Destroyer));
        for (int i = 0; i < locList.Count; i++)
        {
            if (m_Map.f_IsNone(locList[i]))
            {
                m_GemMatrix[locList[i].x, locList[i].y].f_SetVisibleState(GEM_VISIBLE_STATE.FREEZE);
            }
        }

        for (int i = 0; i < locList.Count; i++)
        {
            m_DestroyerSupporter.f_AddDestroyer(DESTROYER_TYPE.DIRECT, locList[i], m_GemMatrix[locList[i].x, locList[i].y].gemType, false, false, 0, new CallBackFunc_Destroyer(f_CallBackFunc_Destroyer));
        }
    }
    /// <summary>
    /// Settles a gem whose destroy effect has finished: clears its auto-destroy ID, counts it,
    /// queues a replacement drop at its cell and plays the collect feedback when it was a goal, or
    /// any gem in score-target mode, unless it was a bush or cactus bomb. Gems in the
    /// BOMB_COMBO_BOMB state are skipped here and handled by the second bomb-bomb stage.
    /// </summary>
    public void f_DestroyGemEffectDone(cGem gem)
    {
        if (m_DestroyAutoGemIDList.Contains(gem.id))
        {
            m_DestroyAutoGemIDList.Remove(gem.id);
        }
        if (gem.gemInsideState != GEM_INSIDE_STATE.BOMB_COMBO_BOMB)
        {
            if (gem.gemInsideState != GEM_INSIDE_STATE.BRING_DOWN_ITEM)
            {
                if (m_DestroyingGemIDList.Contains(gem.id))
                {
                    m_DestroyingGemIDList.Remove(gem.id);
                }
            }
            m_CountGemDestroyed += 1;
            // The cell is recovered from the gem's centre position, not stored on the gem.
            Vector2i gemLoc = m_PositionController.f_ConvertPositionToLocation(gem.center);
            m_DroppingController.f_AddNewDropGemAtDestroyLocation(gemLoc, false);
            bool isCollectType = cDataManager.Instance.m_GameplayDataManager.f_CalculateCollectGem(gem.gemType);
            bool isBushType = (gem.gemInsideState == GEM_INSIDE_STATE.CACTUS_BOMB || gem.gemInsideState == GEM_INSIDE_STATE.BUSH);
            if (isCollectType || m_IsScoreTargetType)
            {
                if (isBushType == false)
                {
                    if (m_DestroyHuraState == DESTROY_HURA_STATE.DESTROYING)
                    {
                        GS_GamePlay.Instance.f_UpdateCollectCountAndBossHP();
                    }
                    else
                    {
                        GS_GamePlay.Instance.f_CollectGemEffect(gem.center, gem.gemType);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Queues a direct destroyer at the gem's cell with score and mana enabled and no delay, so its
    /// map item, neighbours and specials are handled by the normal callback path.
    /// </summary>
    public void f_GemBeforeDestroy(cGem gem)
    {
        Vector2i location = m_PositionController.f_ConvertPositionToLocation(gem.center);
        m_DestroyerSupporter.f_AddDestroyer(DESTROYER_TYPE.DIRECT, location, m_GemMatrix[location.x, location.y].gemType, true, true, 0f
            , new CallBackFunc_Destroyer(this.f_CallBackFunc_Destroyer));
    }
    #endregion

    #region Private Function
    /// <summary>
    /// Sweeps a column through location: first from location.y upward in index, including the start
    /// cell, then from location.y - 1 down to 0. Destroyable gems freeze; a BUSH ends that
    /// direction without being included. Cells that cannot be destroyed are still collected, so
    /// their map items get hit. Basic gems share one grouped destroyer; each special gets its own,
    /// so it chains. Example: start y = 3 with a bush at y = 6 covers 3, 4, 5, then 2, 1, 0.
    /// </summary>
    private void f_Private_Destroy_Vertical_Gem_Only(Vector2i location, GEM_TYPE gemType, float startTime)
    {
        List<Vector2i> locListAffectMap = new List<Vector2i>();
        List<Vector2i> locListNoAffectMap = new List<Vector2i>();
        for (int i = location.y; i < m_BoardSize.height; i++)
        {
            if (m_Map.f_IsCanDestroyGem(location.x, i) && m_GemMatrix[location.x, i].f_Is(CHECK_TYPE.CAN_BE_DESTROYED))
            {
                if (m_GemMatrix[location.x, i].gemType == GEM_TYPE.BUSH)
                {
                    break;
                }
                else
                {
                    m_GemMatrix[location.x, i].f_SetVisibleState(GEM_VISIBLE_STATE.FREEZE);
                }
            }
            bool isBasic = cConverter.Instance.f_IsBasicType(m_GemMatrix[location.x, i].gemType);
            if (isBasic)
            {
                locListAffectMap.Add(new Vector2i(location.x, i));
            }
            else
            {
                locListNoAffectMap.Add(new Vector2i(location.x, i));
            }
        }
        for (int i = location.y - 1; i >= 0; i--)
        {
            if (m_Map.f_IsCanDestroyGem(location.x, i) && m_GemMatrix[location.x, i].f_Is(CHECK_TYPE.CAN_BE_DESTROYED))
            {
                if (m_GemMatrix[location.x, i].gemType == GEM_TYPE.BUSH)
                {
                    break;
                }
                else
                {
                    m_GemMatrix[location.x, i].f_SetVisibleState(GEM_VISIBLE_STATE.FREEZE);
                }
            }
            bool isBasic = cConverter.Instance.f_IsBasicType(m_GemMatrix[location.x, i].gemType);
            if (isBasic)
            {
                locListAffectMap.Add(new Vector2i(location.x, i));
            }
            else
            {
                locListNoAffectMap.Add(new Vector2i(location.x, i));
            }
        }

        // The first basic cell becomes the grouped destroyer's main location, and the remaining
        // basic cells ride along as its list.
        if (locListAffectMap.Count > 0)
        {
            Vector2i mainLoc = locListAffectMap[0];
            locListAffectMap.RemoveAt(0);
            m_DestroyerSupporter.f_AddDestroyerWithMutilDestroyer(DESTROYER_TYPE.DIRECT, mainLoc, locListAffectMap, gemType, true, true, startTime, new CallBackFunc_Destroyer(f_CallBackFunc_Destroyer));
        }

        for (int i = 0; i < locListNoAffectMap.Count; i++)
        {
            m_DestroyerSupporter.f_AddDestroyer(DESTROYER_TYPE.DIRECT, locListNoAffectMap[i], gemType, true, true, startTime, new CallBackFunc_Destroyer(f_CallBackFunc_Destroyer));
        }
    }

    /// <summary>
    /// Sets off one vertical line gem: sound, direct removal of the gem itself, a trail effect,
    /// then the column sweep after 0.1 s using the gem's type.
    /// </summary>
    private void f_Private_Destroy_Vertical_Gem_And_Trail_Effect(Vector2i location)
    {
        cSoundController.Instance.f_PlayMusic("special_gem_clear_one_row", true);
        f_DestroyGem_NoAffectOthers(location);
        GEM_TYPE gemType = m_GemMatrix[location.x, location.y].gemType;
        cEffectController.Instance.f_VerticalTrail(location);
        f_Private_Destroy_Vertical_Gem_Only(location, gemType, 0.1f);
    }

    /// <summary>
    /// Row version of the column sweep: runs from location.x upward in index, then from location.x
    /// - 1 down to 0, with the same bush stop, freeze and grouping rules.
    /// </summary>
    private void f_Private_Destroy_Horizon_Gem_Only(Vector2i location, GEM_TYPE gemType, float startTime)
    {
        List<Vector2i> locListAffectMap = new List<Vector2i>();
        List<Vector2i> locListNoAffectMap = new List<Vector2i>();
        for (int i = location.x; i < m_BoardSize.width; i++)
        {
            if (m_Map.f_IsCanDestroyGem(i, location.y) && m_GemMatrix[i, location.y].f_Is(CHECK_TYPE.CAN_BE_DESTROYED))
            {
                if (m_GemMatrix[i, location.y].gemType == GEM_TYPE.BUSH)
                {
                    break;
                }
                else
                {
                    m_GemMatrix[i, location.y].f_SetVisibleState(GEM_VISIBLE_STATE.FREEZE);
                }
            }
            bool isBasic = cConverter.Instance.f_IsBasicType(m_GemMatrix[i, location.y].gemType);
            if (isBasic)
            {
                locListAffectMap.Add(new Vector2i(i, location.y));
            }
            else
            {
                locListNoAffectMap.Add(new Vector2i(i, location.y));
            }
        }
        for (int i = location.x - 1; i >= 0; i--)
        {
            if (m_Map.f_IsCanDestroyGem(i, location.y) && m_GemMatrix[i, location.y].f_Is(CHECK_TYPE.CAN_BE_DESTROYED))
            {
                if (m_GemMatrix[i, location.y].gemType == GEM_TYPE.BUSH)
                {
                    break;
                }
                else
                {
                    m_GemMatrix[i, location.y].f_SetVisibleState(GEM_VISIBLE_STATE.FREEZE);
                }
            }
            bool isBasic = cConverter.Instance.f_IsBasicType(m_GemMatrix[i, location.y].gemType);
            if (isBasic)
            {
                locListAffectMap.Add(new Vector2i(i, location.y));
            }
            else
            {
                locListNoAffectMap.Add(new Vector2i(i, location.y));
            }
        }

        if (locListAffectMap.Count > 0)
        {
            Vector2i mainLoc = locListAffectMap[0];
            locListAffectMap.RemoveAt(0);
            m_DestroyerSupporter.f_AddDestroyerWithMutilDestroyer(DESTROYER_TYPE.DIRECT, mainLoc, locListAffectMap, gemType, true, true, startTime, new CallBackFunc_Destroyer(f_CallBackFunc_Destroyer));
        }

        for(int i = 0; i < locListNoAffectMap.Count; i++)
        {
            m_DestroyerSupporter.f_AddDestroyer(DESTROYER_TYPE.DIRECT, locListNoAffectMap[i], gemType, true, true, startTime, new CallBackFunc_Destroyer(f_CallBackFunc_Destroyer)); 
        }
    }

    /// <summary>
    /// Sets off one horizontal line gem: sound, direct removal of the gem, a trail effect, then the
    /// row sweep after 0.1 s.
    /// </summary>
    private void f_Private_Destroy_Horizon_Gem_And_Trail_Effect(Vector2i location)
    {
        cSoundController.Instance.f_PlayMusic("special_gem_clear_one_row", true);
        f_DestroyGem_NoAffectOthers(location);
        GEM_TYPE gemType = m_GemMatrix[location.x, location.y].gemType;
        cEffectController.Instance.f_HorizonTrail(location);
        f_Private_Destroy_Horizon_Gem_Only(location, gemType, 0.1f);
    }

    /// <summary>
    /// Sets off one bomb: removes it directly, then queues destroyers on its eight neighbours
    /// inside the board that are not space type, all starting after m_DestroyDelay. Basic
    /// neighbours share a grouped destroyer and specials get their own. Example: a bomb at (0, 0)
    /// reaches only 3 cells.
    /// </summary>
    private void f_Private_Destroy_Normal_Bomb_Gem_And_Effect(Vector2i location)
    {
        cSoundController.Instance.f_PlayMusic("special_gem_small_explosion", true);
        f_DestroyGem_NoAffectOthers(location);
        List<Vector2i> locListAffectMap = new List<Vector2i>();
        List<Vector2i> locListNoAffectMap = new List<Vector2i>();
        GEM_TYPE gemType = m_GemMatrix[location.x, location.y].gemType;
        for (int i = -1; i <= 1; i++)
        {
            for (int j = -1; j <= 1; j++)
            {
                if (i == 0 && j == 0)
                {
                    continue;
                }
                Vector2i currentLoc = new Vector2i(location.x + i, location.y + j);
                if (currentLoc.x >= 0 && currentLoc.x < m_BoardSize.width && currentLoc.y >= 0 && currentLoc.y < m_BoardSize.height)
                {
                    if (!m_Map.f_IsSpaceType(currentLoc.x, currentLoc.y))
                    {
                        bool isBasic = cConverter.Instance.f_IsBasicType(m_GemMatrix[currentLoc.x, currentLoc.y].gemType);                        
                        if (isBasic)
                        {
                            locListAffectMap.Add(currentLoc);
                        }
                        else
                        {
                            locListNoAffectMap.Add(currentLoc);
                        }
                    }
                }
            }
        }
        if (locListAffectMap.Count > 0)
        {
            Vector2i mainLoc = locListAffectMap[0];
            locListAffectMap.RemoveAt(0);
            m_DestroyerSupporter.f_AddDestroyerWithMutilDestroyer(DESTROYER_TYPE.DIRECT, mainLoc, locListAffectMap, 
                                                        gemType, true, true, m_DestroyDelay, new CallBackFunc_Destroyer(this.f_CallBackFunc_Destroyer));
        }

        for (int i = 0; i < locListNoAffectMap.Count; i++)
        {
            m_DestroyerSupporter.f_AddDestroyer(DESTROYER_TYPE.DIRECT, locListNoAffectMap[i], gemType, true, true, m_DestroyDelay, new CallBackFunc_Destroyer(this.f_CallBackFunc_Destroyer)); 
        }
    }
    /// <summary>
    /// One half of a bomb-bomb swap: bomb1 is prepared with f_DestroyGemBeforeBombing instead of
    /// being destroyed, and its blast skips bomb2's cell, so the partner bomb is not set off here
    /// and is handled by its own call.
    /// </summary>
    private void f_Private_Destroy_Bombing_Bomb_Gem_And_Effect(Vector2i bomb1Location, Vector2i bomb2Location, GEM_TYPE gemType)
    {
        cSoundController.Instance.f_PlayMusic("special_gem_small_explosion", true);
        m_GemMatrix[bomb1Location.x, bomb1Location.y].f_DestroyGemBeforeBombing();
        List<Vector2i> locListAffectMap = new List<Vector2i>();
        List<Vector2i> locListNoAffectMap = new List<Vector2i>();
        for (int i = -1; i <= 1; i++)
        {
            for (int j = -1; j <= 1; j++)
            {
                if (i == 0 && j == 0)
                {
                    continue;
                }
                Vector2i currentLoc = new Vector2i(bomb1Location.x + i, bomb1Location.y + j);
                if (currentLoc.x >= 0 && currentLoc.x < m_BoardSize.width && currentLoc.y >= 0 && currentLoc.y < m_BoardSize.height)
                {
                    if (currentLoc.x != bomb2Location.x || currentLoc.y != bomb2Location.y)
                    {
                        if (!m_Map.f_IsSpaceType(currentLoc.x, currentLoc.y))
                        {
                            bool isBasic = cConverter.Instance.f_IsBasicType(m_GemMatrix[currentLoc.x, currentLoc.y].gemType);
                            if (isBasic)
                            {
                                locListAffectMap.Add(currentLoc);
                            }
                            else
                            {
                                locListNoAffectMap.Add(currentLoc);
                            }
                        }
                    }
                }
            }
        }
        if (locListAffectMap.Count > 0)
        {
            Vector2i mainLoc = locListAffectMap[0];
            locListAffectMap.RemoveAt(0);
            m_DestroyerSupporter.f_AddDestroyerWithMutilDestroyer(DESTROYER_TYPE.DIRECT, mainLoc, locListAffectMap, 
                                                            gemType, true, true, m_DestroyDelay, new CallBackFunc_Destroyer(this.f_CallBackFunc_Destroyer));
        }
        for (int i = 0; i < locListNoAffectMap.Count; i++)
        {
            m_DestroyerSupporter.f_AddDestroyer(DESTROYER_TYPE.DIRECT, locListNoAffectMap[i], gemType, true, true, m_DestroyDelay, new CallBackFunc_Destroyer(this.f_CallBackFunc_Destroyer));
        }
    }

    /// <summary>
    /// All score goes through here: zero is skipped, double-score doubles the value (300 becomes
    /// 600), and the number is both shown at the cell and added to the score.
    /// </summary>
    private void f_Set_Effect_Number(Vector2i location, int number)
    {
        if (number == 0)
        {
            return;
        }
        if (m_IsX2Score)
        {
            number *= 2;
        }
        cEffectController.Instance.f_Create_Score_Number_Effect(m_PositionController.f_ConvertLocationToCenterPosition(location), number);
        GS_GamePlay.Instance.f_AddScoreNumber(number);
    }

    #region Finish Lighting Star Effect
    /// <summary>
    /// Force-destroys the star's cell with gem points after the lit gems have been handled by their
    /// own destroyers.
    /// </summary>
    private void f_FinishLightingEffect_COMBO4_STAR_BASIC(cStarComboSupporter t_StarEffect)
    {
        f_DestroyGem_NoEffect_AndForce(t_StarEffect.m_LocationStar, true);
    }
    /// <summary>
    /// Each converted line gem is set off with f_DestroyAuto at 0.1, 0.4, 0.7 ... seconds, stepping
    /// by m_DestroyDelay. IDs are tracked only when the call returns true, so the done checks wait
    /// for those gems. Then the star is force-destroyed.
    /// </summary>
    private void f_FinishLightingEffect_COMBO5_STAR_VA_NO_NGANG_HOAC_NO_DOC(cStarComboSupporter t_StarEffect)
    {
        float delayTime = 0.1f;
        List<Vector2i> locList = t_StarEffect.m_LocationList;
        for (int i = 0; i < locList.Count; i++)
        {            
            if (m_GemMatrix[locList[i].x, locList[i].y].f_DestroyAuto(delayTime))
            {
                m_DestroyAutoGemIDList.Add(m_GemMatrix[locList[i].x, locList[i].y].id);
            }
            delayTime += m_DestroyDelay;
        }
        f_DestroyGem_NoEffect_AndForce(t_StarEffect.m_LocationStar, true);
    }

    /// <summary>
    /// Bomb version: converted bombs are set off at the same staggered delays, and then the star is
    /// force-destroyed.
    /// </summary>
    private void f_FinishLightingEffect_COMBO6_STAR_VA_BOMB(cStarComboSupporter t_StarEffect)
    {
        float delayTime = 0.1f;
        List<Vector2i> locList = t_StarEffect.m_LocationList;
        for (int i = 0; i < locList.Count; i++)
        {
            if (m_GemMatrix[locList[i].x, locList[i].y].f_DestroyAuto(delayTime))
            {
                m_DestroyAutoGemIDList.Add(m_GemMatrix[locList[i].x, locList[i].y].id);
            }
            
            delayTime += m_DestroyDelay;
        }
        f_DestroyGem_NoEffect_AndForce(t_StarEffect.m_LocationStar, true);
    }
    /// <summary>
    /// Star-star combo: the lit gems have already been queued through the realtime callback, so
    /// only the star cell remains to be force-destroyed.
    /// </summary>
    private void f_FinishLightingEffect_COMBO7_STAR_STAR(cStarComboSupporter t_StarEffect)
    {
        f_DestroyGem_NoEffect_AndForce(t_StarEffect.m_LocationStar, true);
    }
    
    #endregion

    /// <summary>
    /// Breaks the map item at loc, trying the direct top layer and then the bottom layer. A goal
    /// item adds 1000 and is marked as collect; any other item adds 100. Example: moreScore 300
    /// with a goal item shows 1300. The item type then picks sound, particles and refills.
    /// Neighbouring near-layer items break next, then the total is shown. Returns the info so
    /// callers can react to collect items.
    /// </summary>
    private MAP_ITEM_DESTROYED_INFO f_DestroyMapItemAndShowScore(Vector2i loc, int moreScore = 0)
    {
        int finalScoreNumber = moreScore;
        // chạy hàm phá map item và lấy kết quả 
        MAP_ITEM_DESTROYED_INFO destroyedMapItemInfo = m_Map.f_DestroyMapItem(loc, DESTROY_MAP_ITEM_LAYER_TYPE.DIRECT_TOP_LAYER);
        if (!destroyedMapItemInfo.m_IsDestroyed)
        {
            destroyedMapItemInfo = m_Map.f_DestroyMapItem(loc, DESTROY_MAP_ITEM_LAYER_TYPE.DIRECT_BOTTOM_LAYER);
        }
        if (destroyedMapItemInfo.m_IsDestroyed)
        {
            bool isCollect = cDataManager.Instance.m_GameplayDataManager.f_CalculateCollectMapItem(destroyedMapItemInfo.m_PieceType);
            if (isCollect)
            {
                finalScoreNumber += 1000;
                destroyedMapItemInfo.m_IsCollectType = true;
                if (m_DestroyHuraState == DESTROY_HURA_STATE.DESTROYING)
                {
                    GS_GamePlay.Instance.f_UpdateCollectCountAndBossHP();                    
                }
                else
                {
                    GS_GamePlay.Instance.f_CollectMapItemEffect(m_PositionController.f_ConvertLocationToCenterPosition(loc), destroyedMapItemInfo.m_PieceType);
                }                
                
            }
            else
            {
                finalScoreNumber += 100;
            }
            if (destroyedMapItemInfo.m_PieceType == MAP_ITEM_TYPE.GLASS_2_LAYER || destroyedMapItemInfo.m_PieceType == MAP_ITEM_TYPE.GLASS_1_LAYER)
            {
                cSoundController.Instance.f_PlayMusic("glass_break", true);
                cEffectController.Instance.f_Glass_Break_Particle_Effect(m_PositionController.f_ConvertLocationToCenterPosition(loc));
            }
            // Stone and ant cover the cell, so breaking them needs a new gem queued at that cell.
            if (destroyedMapItemInfo.m_PieceType == MAP_ITEM_TYPE.STONE || destroyedMapItemInfo.m_PieceType == MAP_ITEM_TYPE.DESERT_ANT)
            {
                m_DroppingController.f_AddNewDropGemAtDestroyLocation(loc, false);
            }
            if (destroyedMapItemInfo.m_PieceType == MAP_ITEM_TYPE.STONE)
            {
                cSoundController.Instance.f_PlayMusic("stone_break", true);
                cEffectController.Instance.f_Stone_Break_Particle_Effect(m_PositionController.f_ConvertLocationToCenterPosition(loc));
            }
            // For a root, the first cell with a larger y in the same column that can hold a gem
            // but has no visible gem is given a drop, with true as the flag; the walk stops after
            // one.
            if (destroyedMapItemInfo.m_PieceType == MAP_ITEM_TYPE.ROOT)
            {
                cSoundController.Instance.f_PlayMusic("square_removed1", true);
                for (int i = loc.y + 1; i < m_BoardSize.height; i++)
                {
                    if (m_Map.f_IsCanDestroyGem(loc.x, i))
                    {
                        if (!m_GemMatrix[loc.x, i].f_Is(CHECK_TYPE.VISIBLE))
                        {
                            m_DroppingController.f_AddNewDropGemAtDestroyLocation(new Vector2i(loc.x, i), true);
                            break;
                        }
                    }
                }
                cEffectController.Instance.f_Stone_Root_Particle_Effect(m_PositionController.f_ConvertLocationToCenterPosition(loc));
            }
        }
        // Each broken neighbour item shows the same finalScoreNumber again, not a share of it.
        f_DestroyMapItemNear(loc, finalScoreNumber);
        f_Set_Effect_Number(loc, finalScoreNumber);
        return destroyedMapItemInfo;
    }
    /// <summary>
    /// Only runs when a gem exists at location. The four orthogonal neighbours inside the board are
    /// hit on the near top layer; each broken item shows moreScore, and stone or ant cells are
    /// counted as freed and given a drop.
    /// </summary>
    private void f_DestroyMapItemNear(Vector2i location, int moreScore = 0)
    {
        if (m_GemMatrix[location.x, location.y].f_Is(CHECK_TYPE.EXIST) == false) { return; }
        int[] separateX = new int[] { -1, 0, 0, 1 };
        int[] separateY = new int[] { 0, -1, 1, 0 };
        for (int i = 0; i < 4; i++)
        {
            int newX = location.x + separateX[i];
            int newY = location.y + separateY[i];
            if (newX >= 0 && newX < m_BoardSize.width && newY >= 0 && newY < m_BoardSize.height)
            {
                MAP_ITEM_DESTROYED_INFO mapItemNearInfo = m_Map.f_DestroyMapItem(newX, newY, DESTROY_MAP_ITEM_LAYER_TYPE.NEAR_TOP_LAYER);
                if (mapItemNearInfo.m_IsDestroyed)
                {
                    f_Set_Effect_Number(new Vector2i(newX, newY), moreScore);
                    if (mapItemNearInfo.m_PieceType == MAP_ITEM_TYPE.STONE || mapItemNearInfo.m_PieceType == MAP_ITEM_TYPE.DESERT_ANT)
                    {
                        f_GenerateGemUnderStone_Ant(new Vector2i(newX, newY));
                    }
                    if (mapItemNearInfo.m_PieceType == MAP_ITEM_TYPE.STONE)
                    {
                        cSoundController.Instance.f_PlayMusic("stone_break", true);
                        cEffectController.Instance.f_Stone_Break_Particle_Effect(m_PositionController.f_ConvertLocationToCenterPosition(new Vector2i(newX, newY)));
                    }
                    else if (mapItemNearInfo.m_PieceType == MAP_ITEM_TYPE.ROOT)
                    {
                        cSoundController.Instance.f_PlayMusic("square_removed1", true);
                        cEffectController.Instance.f_Stone_Root_Particle_Effect(m_PositionController.f_ConvertLocationToCenterPosition(new Vector2i(newX, newY)));
                    }
                }
            }
        }
    }
    /// <summary>
    /// A cell freed from stone or ant counts as a destroyed gem and gets a new drop at once.
    /// </summary>
    private void f_GenerateGemUnderStone_Ant(Vector2i location)
    {
        m_CountGemDestroyed += 1;
        m_DroppingController.f_AddNewDropGemAtDestroyLocation(location, false);
    }
    /// <summary>
    /// Destroys just this gem, with no score, neighbour or map item work, and only on cells where
    /// the map allows destroying gems. The ID is recorded before f_Destroy so the done checks wait,
    /// and it is removed if the destroy is refused. Time gems add time outside the hurrah.
    /// </summary>
    private void f_DestroyGem_NoAffectOthers(Vector2i loc)
    {
        cGem gem = m_GemMatrix[loc.x, loc.y];
        bool isTimeGem = gem.f_Is(CHECK_TYPE.TIME_GEM);
        if (m_Map.f_IsCanDestroyGem(loc))
        {
            m_DestroyingGemIDList.Add(gem.id);
            if (gem.f_Destroy())
            {
                if (isTimeGem && m_DestroyHuraState != DESTROY_HURA_STATE.DESTROYING)
                {
                    GS_GamePlay.Instance.f_AddMoreTime(gem);
                }
                
            }
            else
            {
                if (m_DestroyingGemIDList.Contains(gem.id))
                {
                    m_DestroyingGemIDList.Remove(gem.id);
                }
            }
            
        }
    }

    /// <summary>
    /// Destroys the gem a direct destroyer landed on and reports its worth through point and mana.
    /// Hidden gems are removed without value. Horizontal and vertical gems add 200/20 and sweep
    /// their line, bombs add 300/30 and blast, MAGIC adds 100/40 and starts a star combo with the
    /// destroyer's gem type, and other gems add 10 mana plus 1000 for a goal colour or 100
    /// otherwise.
    /// </summary>
    private void f_DestroyGem_At_Destroyer(Vector2i location, GEM_TYPE lastGemType, ref int point, ref int mana)
    {
        cGem gem = m_GemMatrix[location.x, location.y];
        GEM_TYPE gemType = gem.gemType;
        if (m_Map.f_IsCanDestroyGem(location))
        {
            // Gems hidden by the line-with-bomb combo land here and vanish without score or chain.
            if (gem.gemVisibleState == GEM_VISIBLE_STATE.HIDE)
            {
                f_DestroyGem_NoAffectOthers(location);
            }
            else if (gem.f_Is(CHECK_TYPE.CAN_BE_DESTROYED))
            {                
                if (cConverter.Instance.f_IsHorizonType(gemType))
                {
                    point += 200;
                    mana += 20;
                    f_Private_Destroy_Horizon_Gem_And_Trail_Effect(location);
                }
                else if (cConverter.Instance.f_IsVerticalType(gemType))
                {
                    point += 200;
                    mana += 20;
                    f_Private_Destroy_Vertical_Gem_And_Trail_Effect(location);
                }
                else if (cConverter.Instance.f_IsBombType(gemType))
                {
                    point += 300;
                    mana += 30;
                    f_Private_Destroy_Normal_Bomb_Gem_And_Effect(location);
                }                
                else if (gem.gemType == GEM_TYPE.MAGIC)
                {
                    point += 100;
                    mana += 40;
                    f_Destroy_COMBO4_STAR_BASIC(location, lastGemType);
                }
                else
                {
                    mana += 10;
                    if (cDataManager.Instance.m_GameplayDataManager.f_IsCollectGem(gemType))
                    {
                        point += 1000;
                    }
                    else
                    {
                        point += 100;
                    }
                    
                    f_DestroyGem_NoAffectOthers(location);
                }
            }
        }
    }
    /// <summary>
    /// Handles a close destroyer's hit on a gem. A bush that is normal or waiting to be destroyed
    /// is force-destroyed with gem points; any other gem takes a near hit through f_DestroyNew,
    /// where clearing snow gives a particle, 100 points and a notice to cBejeweledController, and a
    /// destroyed gem gives 100.
    /// </summary>
    private void f_DestroyGemNear_At_Destroyer(Vector2i location)
    {
        cGem gem = m_GemMatrix[location.x, location.y];
        GEM_TYPE gemType = gem.gemType;
        if (m_Map.f_IsCanDestroyGem(location))
        {
            if ((gem.gemVisibleState == GEM_VISIBLE_STATE.NORMAL || gem.gemVisibleState == GEM_VISIBLE_STATE.WAITING_TO_DESTROY) && gemType == GEM_TYPE.BUSH)
            {                
                f_DestroyGem_NoEffect_AndForce(location, true);
            }
            else
            {
                GEM_DESTROYED_INFO gemInfo = m_GemMatrix[location.x, location.y].f_DestroyNew(DESTROY_GEM_DIRECT_TYPE.NEAR);
                int scoreAdd = 0;
                if (gemInfo.m_IsDestroyed)
                {
                    switch (gemInfo.m_DestroyedType)
                    {
                        case DESTROYED_TYPE.PLUS_SNOW:
                            cEffectController.Instance.f_Stone_Break_Particle_Effect(m_GemMatrix[location.x, location.y].center);
                            scoreAdd = 100;
                            cBejeweledController.Instance.f_AddDoneDroppingGem(location);
                            break;
                        case DESTROYED_TYPE.GEM:
                            scoreAdd = 100;
                            break;
                    }
                }
                if (scoreAdd > 0)
                {
                    f_Set_Effect_Number(location, scoreAdd);
                }
            }
        }
    }

    /// <summary>
    /// Breaks one map item layer and adds its value to point instead of showing it: 1000 and the
    /// collect mark for goal items, 100 otherwise. Glass and ice play the glass effect, stone and
    /// root their own effects, and sand, single-layer ice and root tell cBejeweledController the
    /// cell is done dropping.
    /// </summary>
    private MAP_ITEM_DESTROYED_INFO f_Private_Destroy_Map_Item_At_Destroyer(Vector2i loc, DESTROY_MAP_ITEM_LAYER_TYPE type, ref int point)
    {
        
        MAP_ITEM_DESTROYED_INFO mapItemInfo = m_Map.f_DestroyMapItem(loc, type);
        if (mapItemInfo.m_IsDestroyed)
        {
            // The layer is recorded so f_CallBackFunc_Destroyer can tell a direct top-layer hit,
            // which absorbs the blow, from other results.
            mapItemInfo.m_DestroyMapItemLayerType = type;
            bool isCollect = cDataManager.Instance.m_GameplayDataManager.f_CalculateCollectMapItem(mapItemInfo.m_PieceType);
            
            if (isCollect)
            {
                point += 1000;
                mapItemInfo.m_IsCollectType = true;
                if (m_DestroyHuraState == DESTROY_HURA_STATE.DESTROYING)
                {
                    GS_GamePlay.Instance.f_UpdateCollectCountAndBossHP();
                    
                }
                else
                {
                    GS_GamePlay.Instance.f_CollectMapItemEffect(m_PositionController.f_ConvertLocationToCenterPosition(loc), mapItemInfo.m_PieceType);
                    
                }
                
            }
            else
            {
                point += 100;
            }
            if (mapItemInfo.m_PieceType == MAP_ITEM_TYPE.GLASS_2_LAYER || mapItemInfo.m_PieceType == MAP_ITEM_TYPE.GLASS_1_LAYER
                || mapItemInfo.m_PieceType == MAP_ITEM_TYPE.ICE_2_LAYER || mapItemInfo.m_PieceType == MAP_ITEM_TYPE.ICE_1_LAYER)
            {
                cSoundController.Instance.f_PlayMusic("glass_break", true);
                cEffectController.Instance.f_Glass_Break_Particle_Effect(m_PositionController.f_ConvertLocationToCenterPosition(loc));
            }
            else if (mapItemInfo.m_PieceType == MAP_ITEM_TYPE.STONE)
            {
                cSoundController.Instance.f_PlayMusic("stone_break", true);
                cEffectController.Instance.f_Stone_Break_Particle_Effect(m_PositionController.f_ConvertLocationToCenterPosition(loc));
            }
            else if (mapItemInfo.m_PieceType == MAP_ITEM_TYPE.ROOT)
            {
                cSoundController.Instance.f_PlayMusic("square_removed1", true);
                cEffectController.Instance.f_Stone_Root_Particle_Effect(m_PositionController.f_ConvertLocationToCenterPosition(loc));
            }
            if (mapItemInfo.m_PieceType == MAP_ITEM_TYPE.SAND || mapItemInfo.m_PieceType == MAP_ITEM_TYPE.ICE_1_LAYER
                || mapItemInfo.m_PieceType == MAP_ITEM_TYPE.ROOT)
            {
                cBejeweledController.Instance.f_AddDoneDroppingGem(loc);
            }
        }
        return mapItemInfo;
    }

    /// <summary>
    /// Settles one destroyer. It starts from the score and mana the destroyer carries and hits the
    /// top layer, direct or near depending on destroyer type. If an item broke, the gem stays: an
    /// empty cell gets a drop, otherwise the first invisible gem cell further along the column
    /// does. If not, a direct hit destroys the gem and then the bottom layer, while a close hit
    /// uses the near gem path. Mana and score are applied once at the end.
    /// </summary>
    private MAP_ITEM_DESTROYED_INFO f_Private_Destroy_At_Destroyer(cDestroyer destroyer)
    {
        int scoreAdd = destroyer.moreScore;
        int manaAdd = destroyer.moreMana;
        if (m_DestroyAutoGemIDList.Contains(m_GemMatrix[destroyer.location.x, destroyer.location.y].id))
        {
            m_DestroyAutoGemIDList.Remove(m_GemMatrix[destroyer.location.x, destroyer.location.y].id);
        }
        MAP_ITEM_DESTROYED_INFO info;
        if (destroyer.destroyerType == DESTROYER_TYPE.DIRECT)
        {
            info = f_Private_Destroy_Map_Item_At_Destroyer(destroyer.location, DESTROY_MAP_ITEM_LAYER_TYPE.DIRECT_TOP_LAYER, ref scoreAdd);
        }
        else
        {
            info = f_Private_Destroy_Map_Item_At_Destroyer(destroyer.location, DESTROY_MAP_ITEM_LAYER_TYPE.NEAR_TOP_LAYER, ref scoreAdd);
        }
        if (info.m_IsDestroyed)
        {
            if (!m_GemMatrix[destroyer.location.x, destroyer.location.y].f_Is(CHECK_TYPE.EXIST))
            {
                m_DroppingController.f_AddNewDropGemAtDestroyLocation(destroyer.location, false);
            }
            else
            {
                for (int i = destroyer.location.y + 1; i < m_BoardSize.height; i++)
                {
                    if (m_Map.f_IsCanDestroyGem(destroyer.location.x, i))
                    {
                        if (!m_GemMatrix[destroyer.location.x, i].f_Is(CHECK_TYPE.VISIBLE))
                        {
                            m_DroppingController.f_AddNewDropGemAtDestroyLocation(new Vector2i(destroyer.location.x, i), true);
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            if (destroyer.destroyerType == DESTROYER_TYPE.DIRECT)
            {
                int gemScoreAdd = 0;
                int gemManaAdd = 0;
                // Gem value is computed separately so the hasGemScore and hasManaScore flags can
                // drop it; match destroyers pass false for both and keep only their carried bonus.
                f_DestroyGem_At_Destroyer(destroyer.location, destroyer.gemType, ref gemScoreAdd, ref gemManaAdd);
                if (destroyer.hasGemScore)
                {
                    scoreAdd += gemScoreAdd;
                }
                if (destroyer.hasManaScore)
                {
                    manaAdd += gemManaAdd;
                }
                // The bottom layer is hit after the gem, and info is replaced so the caller sees
                // this result.
                info = f_Private_Destroy_Map_Item_At_Destroyer(destroyer.location, DESTROY_MAP_ITEM_LAYER_TYPE.DIRECT_BOTTOM_LAYER, ref scoreAdd);
            }
            else
            {
                f_DestroyGemNear_At_Destroyer(destroyer.location);
            }
        }
        // One mana grant and one score popup per destroyer, combining the carried bonus, gem value
        // and map item value; for example, a carried 300 plus a non-goal item's 100 shows 400.
        if (manaAdd > 0)
        {
            GS_GamePlay.Instance.f_AddMana(manaAdd);
        }
        if (scoreAdd > 0)
        {
            f_Set_Effect_Number(destroyer.location, scoreAdd);
        }
        return info;
    }

    /// <summary>
    /// Callback run when a destroyer fires. A direct destroyer first removes any gem dropping
    /// through its position, then the cell is settled. Unless a direct top-layer item absorbed the
    /// hit, each orthogonal neighbour with a close-destroyable map item or gem gets a CLOSE
    /// destroyer after 0.01 s. CLOSE destroyers never spread further, so the splash is a single
    /// ring.
    /// </summary>
    private void f_CallBackFunc_Destroyer(cDestroyer destroyer)
    {
        if (destroyer.destroyerType == DESTROYER_TYPE.DIRECT)
        {
            m_DroppingController.f_DestroyDroppingGemAtPosition(destroyer.position);
        }

        MAP_ITEM_DESTROYED_INFO info = f_Private_Destroy_At_Destroyer(destroyer);
        
        //Phá các quả gem xung quanh quả gem bị phá
        if (destroyer.destroyerType == DESTROYER_TYPE.DIRECT)
        {
            // A broken direct top-layer item takes the whole hit, so neighbours are left alone.
            if (info.m_IsDestroyed == false || info.m_DestroyMapItemLayerType != DESTROY_MAP_ITEM_LAYER_TYPE.DIRECT_TOP_LAYER)
            {
                int[] separateX = new int[] { -1, 0, 0, 1 };
                int[] separateY = new int[] { 0, -1, 1, 0 };
                for (int i = 0; i < 4; i++)
                {
                    int newX = destroyer.location.x + separateX[i];
                    int newY = destroyer.location.y + separateY[i];
                    if (newX >= 0 && newX < m_BoardSize.width && newY >= 0 && newY < m_BoardSize.height)
                    {
                        if (m_Map.f_IsCloseDestroyItem(newX, newY) || m_GemMatrix[newX, newY].f_Is(CHECK_TYPE.CAN_BE_DESTROYED_CLOSE))
                        {
                            m_DestroyerSupporter.f_AddDestroyer(DESTROYER_TYPE.CLOSE, new Vector2i(newX, newY), destroyer.gemType, true, true, 0.01f, new CallBackFunc_Destroyer(this.f_CallBackFunc_Destroyer));
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Star combo callback for a lit gem: converts the screen position to a cell and queues a
    /// direct destroyer with that gem's current type, scored and with mana.
    /// </summary>
    private void f_CallBackFunc_DestroyRealtime(Vector2i position)
    {
        Vector2i location = m_PositionController.f_ConvertPositionToLocation(position);
        m_DestroyerSupporter.f_AddDestroyer(DESTROYER_TYPE.DIRECT, location, m_GemMatrix[location.x, location.y].gemType, true, true, 0f
            , new CallBackFunc_Destroyer(this.f_CallBackFunc_Destroyer));
    }
    /// <summary>
    /// Star-with-line callback: the lit gem becomes a horizontal or vertical line gem of its colour
    /// with equal odds, to be set off by the COMBO5 finishing step.
    /// </summary>
    private void f_CallBackFunc_ConvertToBlast(Vector2i position)
    {
        Vector2i gemLoc = m_PositionController.f_ConvertPositionToLocation(position);
        GEM_TYPE gemType = m_GemMatrix[gemLoc.x, gemLoc.y].gemType;
        if (Random.value < 0.5f)
        {
            m_GemMatrix[gemLoc.x, gemLoc.y].f_SetType(cConverter.Instance.f_ConvertToSpecialGemType(gemType, SPECIAL_GEM_TYPE.HORIZON));
        }
        else
        {
            m_GemMatrix[gemLoc.x, gemLoc.y].f_SetType(cConverter.Instance.f_ConvertToSpecialGemType(gemType, SPECIAL_GEM_TYPE.VERTICAL));
        }
    }
    
    /// <summary>
    /// Star-with-bomb callback: the lit gem becomes a bomb of its colour, to be set off by the
    /// COMBO6 finishing step.
    /// </summary>
    private void f_CallBackFunc_ConvertToBomb(Vector2i position)
    {
        Vector2i gemLoc = m_PositionController.f_ConvertPositionToLocation(position);
        GEM_TYPE gemType = m_GemMatrix[gemLoc.x, gemLoc.y].gemType;
        m_GemMatrix[gemLoc.x, gemLoc.y].f_SetType(cConverter.Instance.f_ConvertToSpecialGemType(gemType, SPECIAL_GEM_TYPE.BOMB));
    }
    #endregion
}
