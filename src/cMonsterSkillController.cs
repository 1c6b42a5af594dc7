/*
 * Drives a board monster's skill cycle in a gem-matching game: it counts player moves down, then
 * plays the next skill from the level's three-slot skill list and reports back through a command
 * callback. Setters wire in the gem matrix, map, monster objects and callback; f_StartNewGame
 * loads the level's skill info and picks the first skill, and the caller then invokes f_NewMoves
 * once per move. When the countdown hits zero a prepare effect runs, and its callback dispatches
 * the skill by ID. Each skill picks random target cells and launches a flying effect that changes
 * each cell as it lands; its done callback hides the board effect, picks the next skill and calls
 * the command callback. Stun pauses the countdown, and freeze counts down beside it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class cMonsterSkillController
{
    /// <summary>
    /// Slot (0..2) in m_SkillArray of the skill now counting down. It is -1 before the first pick,
    /// so f_SelectSkill starts its search at slot 0.
    /// </summary>
    int m_CurrentSkillIndexInArraySkill = -1;

    /// <summary>
    /// Target cells of the latest multi-target skill, in pick order. Each such skill clears it when
    /// it starts.
    /// </summary>
    List<Vector2i> m_DestinationLocationList = new List<Vector2i>();
    /// <summary>
    /// Trunk direction for the entry of m_DestinationLocationList at the same index. Only
    /// f_Skill_NemNhanhCay fills it, and the two lists must grow in step.
    /// </summary>
    List<bool> m_IsRightList = new List<bool>();

    /// <summary>
    /// Bomb cells passed to f_ProcessCactusBombExploid. They are held until every shot has landed
    /// and are then destroyed.
    /// </summary>
    List<Vector2i> m_CactusBombLocationList = new List<Vector2i>();
    #region MEMBER ZONE
    cGem[,] m_GemMatrix;
    cMap m_Map;
    Vector2i m_BoardSize;
    CallBackFunc_DoneWithCommand m_CallbackFunc;
    GameObject m_GameObject_Monster;
    GameObject m_GameObject_BoardEffect;
    cMonsterEffectController m_MonsterController;

    /// <summary>
    /// Moves left while stunned. While this is above zero, f_NewMoves spends moves here instead of
    /// on the skill countdown.
    /// </summary>
    int m_StunCountDown;
    /// <summary>
    /// Moves left in the freeze started by f_Skill_Freeze. Gameplay freeze is turned off when it
    /// falls to zero.
    /// </summary>
    int m_FreezeCountDown;

    /// <summary>
    /// Monster's origin for thrown effects, in pixel space with y pointing down.
    /// f_SetMonsterGameObject sets it.
    /// </summary>
    Vector2i m_MonsterPosition;

    string m_MonsterName;

    //MonsterSkill
    MONSTER_SKILL_INFO m_CurrentMonsterSkillInfo;
    /// <summary>
    /// Skill ID read from the current slot. A value of -1 means the level has no skill and the
    /// monster stays idle.
    /// </summary>
    int m_NextSkillID;
    /// <summary>
    /// Moves left before the skill fires. When f_NewMoves brings it to zero, the prepare effect
    /// starts.
    /// </summary>
    int m_MonsterPlayingSkillCountDown;
    /// <summary>
    /// Single target cell for Mist and IceSpirit. Their done callbacks read it after the effect
    /// lands.
    /// </summary>
    Vector2i m_DestinationLocation;
    /// <summary>
    /// Where the prepare effect is spawned before a skill plays.
    /// </summary>
    Vector3 m_MonsterPreparePosition;

    /// <summary>
    /// Pending shot completions for a cactus bomb explosion, plus one hold.
    /// </summary>
    int m_CactusBombDoneCounting;

    /// <summary>
    /// Skill strength passed from f_Skill_Mist or f_Skill_IceSpirit to its done callback, because
    /// those callbacks take no arguments.
    /// </summary>
    int m_AdditionalNumber;

    #endregion

    /// <summary>
    /// Created on first access to Instance. Every caller shares this one controller, so state
    /// carries over between levels except what f_StartNewGame resets.
    /// </summary>
    private static cMonsterSkillController instance = null;
    public static cMonsterSkillController Instance
    {
        get
        {
            if(instance == null)
            {
                instance = new cMonsterSkillController();
            }
            return instance;
        }
    }
    /// <summary>
    /// Arrays are reference types, so skill callbacks write straight into the board's own gem
    /// matrix.
    /// </summary>
    public void f_SetGemMatrix(cGem[,] gemMatrix)
    {
        this.m_GemMatrix = gemMatrix;
    }
    public void f_Setmap(cMap map)
    {
        this.m_Map = map;
        // Board size comes from global settings, not from the map. f_Setmap must therefore run
        // before any skill picks cells.
        this.m_BoardSize = cGlobalSettings.Instance._BoardSize;
    }
    public void f_SetMonsterGameObject(GameObject monster)
    {
        this.m_GameObject_Monster = monster;
        // Converts the monster's world position to pixels. Both axes are scaled by m_PixelPerUnit,
        // y is negated so it grows downward, and fixed offsets of 30 and 60, each scaled by
        // _Scale, are applied. Example: position (1, -2) with 100 pixels per unit and scale 1
        // gives x = 100 + 30 = 130 and y = 200 - 60 = 140.
        this.m_MonsterPosition = new Vector2i(m_GameObject_Monster.transform.position.x * cGlobalSettings.Instance.m_PixelPerUnit + 30 * cGlobalSettings.Instance._Scale,
                                              -m_GameObject_Monster.transform.position.y * cGlobalSettings.Instance.m_PixelPerUnit - 60 * cGlobalSettings.Instance._Scale);
    }
    public void f_SetMonsterName(string monsterName)
    {
        this.m_MonsterName = monsterName;
    }
    /// <summary>
    /// Every skill and explosion hands control back through this callback. Board-changing skills
    /// pass COMMAND_TYPE.NONE, and cactus bomb explosions pass DESTROY_GEM.
    /// </summary>
    public void f_SetCallBackFunc(CallBackFunc_DoneWithCommand callback)
    {
        this.m_CallbackFunc = callback;
    }
    public void f_SetMonsterEffectController(cMonsterEffectController controller)
    {
        this.m_MonsterController = controller;
    }
    public void f_SetBoardEffect(GameObject boardEffect)
    {
        this.m_GameObject_BoardEffect = boardEffect;
    }
    public void f_SetMonsterPrepareUnitPosition(Vector3 unitPosition)
    {
        m_MonsterPreparePosition = unitPosition;
    }
    /// <summary>
    /// Resets the counters and loads the skill info for the playing level. The setters, above all
    /// f_SetMonsterEffectController, must run first, because f_SelectSkill at the end sets the
    /// monster state through that controller.
    /// </summary>
    public void f_StartNewGame()
    {
        // -1 makes the first f_SelectSkill search begin at slot 0.
        m_CurrentSkillIndexInArraySkill = -1;

        m_MonsterPlayingSkillCountDown = 0;

        m_FreezeCountDown = 0;

        m_StunCountDown = 0;

        int presentLevel = cDataManager.Instance.m_GameplayDataManager.f_GetPlayingLevel();
        m_CurrentMonsterSkillInfo = cDataManager.Instance.m_GameplayDataManager.f_GetMonsterSkillInfo(presentLevel);

        // Sets m_NextSkillID and the countdown, then shows COUNT_DOWN or IDLE.
        f_SelectSkill();
    }
    /// <summary>
    /// Called once per player move. Returns true only on the move that ends the skill countdown,
    /// after the prepare effect has started; the skill itself plays from that effect's callback.
    /// Stun takes priority, so the skill countdown does not move while stunned. Example: with stun
    /// 2 and countdown 3, two moves bring stun to 0 and show COUNT_DOWN 3 again, and the next move
    /// makes it 2.
    /// </summary>
    public bool f_NewMoves()
    {
        if(m_StunCountDown > 0)
        {
            m_StunCountDown--;
            if(m_StunCountDown == 0)
            {
                // Leaving stun restores the display that f_StunMonster replaced.
                if(m_MonsterPlayingSkillCountDown > 0)
                {
                    m_MonsterController.f_SetMonsterState(MONSTER_STATE.COUNT_DOWN, m_MonsterPlayingSkillCountDown);
                }
                else
                {
                    m_MonsterController.f_SetMonsterState(MONSTER_STATE.IDLE, 0);
                }
            }
        }
        else if (m_MonsterPlayingSkillCountDown > 0)
        {
            m_MonsterPlayingSkillCountDown--;
            m_MonsterController.f_SetMonsterState(MONSTER_STATE.COUNT_DOWN, m_MonsterPlayingSkillCountDown);
            
            // Zero means the skill fires now. The early return also skips the freeze decrement
            // below on this move.
            if (m_MonsterPlayingSkillCountDown == 0)
            {
                cSoundController.Instance.f_PlayMusic("skill_prepare");

                // f_CallBackFunc_MonsterPlaySkillEffect runs when this effect ends and dispatches
                // the skill by m_NextSkillID.
                cEffectController.Instance.f_Create_Monster_Effect(m_MonsterPreparePosition, m_MonsterName, f_CallBackFunc_MonsterPlaySkillEffect);

                return true;
            }
        }

        // Freeze counts down on every move that does not return true above, stunned moves
        // included.
        if (m_FreezeCountDown > 0)
        {
            m_FreezeCountDown--;

            if(m_FreezeCountDown == 0)
            {
               GS_GamePlay.Instance.f_SetFreeze(false);
            }
        }

        return false;
    }
    /// <summary>
    /// Replaces any stun still running instead of adding to it. The skill countdown keeps its value
    /// and resumes when the stun ends.
    /// </summary>
    public void f_StunMonster(int moves)
    {
        this.m_StunCountDown = moves;

        m_MonsterController.f_SetMonsterState(MONSTER_STATE.STUNED);
    }
    /// <summary>
    /// Shows the monster's current state again after an interruption and changes no counter.
    /// </summary>
    public void f_ContinueMonsterFromMoreMove()
    {
        if (m_MonsterPlayingSkillCountDown == 0)
        {
            m_MonsterController.f_SetMonsterState(MONSTER_STATE.IDLE, 0);
        }
        else
        {
            m_MonsterController.f_SetMonsterState(MONSTER_STATE.COUNT_DOWN, m_MonsterPlayingSkillCountDown);
        }
    }

    /// <summary>
    /// Explodes each bomb cell. For each bomb, up to three diagonal neighbours are poisoned by one
    /// shot effect fired from the bomb's center. After all shots land, the bomb gems are destroyed
    /// and DESTROY_GEM is reported.
    /// </summary>
    public void f_ProcessCactusBombExploid(List<Vector2i> locationList)
    {
        // Stays active until the counter reaches zero in f_CallBackFunc_SkillCactusBombExploid.
        m_GameObject_BoardEffect.SetActive(true);
        m_DestinationLocationList.Clear();
        int newXOfLocation = -1;int newYOfLocation = -1;
        m_CactusBombLocationList.Clear();
        // Counts the shot effects still in flight. Each completion callback decrements it, and the
        // bombs are destroyed only when it reaches zero. It starts at 1 as a hold that is released
        // after the loop.
        m_CactusBombDoneCounting = 1;

        cSoundController.Instance.f_PlayMusic("monter_bullet_shot");

        for (int i = 0; i < locationList.Count; i++)
        {
            // Centers already targeted from this bomb, so no two targets of one bomb share a
            // center.
            List<Vector2i> centerList = new List<Vector2i>();  //tam
            // Offsets already drawn for this bomb. x and y each have three choices, so there are
            // nine offsets, and the loop must end once all nine are drawn.
            List<Vector2i> testedLocationList = new List<Vector2i>();     //de bit test

            int numberOf = 0;
            bool isDone = false;
            m_CactusBombLocationList.Add(locationList[i]);

            while (!isDone)
            {
                // Random.Range excludes its upper bound for integers, so each offset is -1, 0 or
                // 1.
                newXOfLocation = UnityEngine.Random.Range(-1, 2);
                newYOfLocation = UnityEngine.Random.Range(-1, 2);
                Vector2i newLocation = new Vector2i(locationList[i].x + newXOfLocation, locationList[i].y + newYOfLocation);

                if (!testedLocationList.Contains(newLocation))
                {
                    testedLocationList.Add(newLocation);

                    // Only diagonal offsets pass, since both parts must be nonzero. The cell must
                    // also be on the board, movable at its center, have no inside state and be
                    // visible normally. There are only four diagonals, and the search stops at
                    // three.
                    if (newXOfLocation != 0 && newYOfLocation != 0 && newLocation.x >= 0 && newLocation.y >= 0 && newLocation.x < m_BoardSize.width && newLocation.y < m_BoardSize.height && m_Map.f_IsCanMoveType(newLocation.x, newLocation.y, DIRECTION.CENTER) && m_GemMatrix[newLocation.x, newLocation.y].gemInsideState == GEM_INSIDE_STATE.NONE && m_GemMatrix[newLocation.x, newLocation.y].gemVisibleState == GEM_VISIBLE_STATE.NORMAL && !centerList.Contains(m_GemMatrix[newLocation.x, newLocation.y].center))
                    {
                        centerList.Add(m_GemMatrix[newLocation.x, newLocation.y].center);
                        m_DestinationLocationList.Add(newLocation);
                        numberOf++;
                        // A third target ends the search early and fires one shot that carries all
                        // three.
                        if (numberOf == 3)
                        {
                            m_CactusBombDoneCounting++;
                            Vector2 position = m_GemMatrix[locationList[i].x, locationList[i].y].center.vector2;
                            cEffectController.Instance.f_Create_Shot_Effect(new Vector2i(position), centerList, f_CallBackFunc_SkillCactusBombExploid_RealTime, f_CallBackFunc_SkillCactusBombExploid);
                            isDone = true;
                        }
                    }

                    // All nine offsets were drawn without reaching three targets, so the bomb
                    // fires at whatever it found, or at nothing.
                    if (testedLocationList.Count == 9 && !isDone)
                    {
                        if (centerList.Count > 0)
                        {
                            m_CactusBombDoneCounting++;
                            Vector2 position = m_GemMatrix[locationList[i].x, locationList[i].y].center.vector2;
                            cEffectController.Instance.f_Create_Shot_Effect(new Vector2i(position), centerList, f_CallBackFunc_SkillCactusBombExploid_RealTime, f_CallBackFunc_SkillCactusBombExploid);
                        }
                        else
                        {
                            // With no target there is no effect to wait for. The counter is raised
                            // so that the call below only takes it back, while the hold keeps it
                            // above zero.
                            m_CactusBombDoneCounting++;
                            f_CallBackFunc_SkillCactusBombExploid();
                        }
                        isDone = true;
                    }
                }
            }
        }
        // Releases the hold taken above, so completion runs once every shot has landed.
        f_CallBackFunc_SkillCactusBombExploid();
    }

    /// <summary>
    /// Adds snow to each of the eight neighbours of each given cell that is on the board, movable
    /// at its center and matchable. It plays a particle at each given cell and then reports NONE
    /// once, synchronously. A neighbour shared by two given cells gets f_AddPlusState twice.
    /// </summary>
    public void f_ProcessIceSpiritExploid(List<Vector2i> locationList)
    {
        for (int i = 0; i < locationList.Count; i++)
        {
            for (int j = -1; j <= 1; j++)
            {
                for (int h = -1; h <= 1; h++)
                {
                    // Skips the given cell itself.
                    if (j != 0 || h != 0)
                    {
                        Vector2i newLocation = new Vector2i(locationList[i].x + j, locationList[i].y + h);
                        if (newLocation.x >= 0 && newLocation.x < m_BoardSize.width 
                            && newLocation.y >= 0 && newLocation.y < m_BoardSize.height
                            && m_Map.f_IsCanMoveType(newLocation, DIRECTION.CENTER)
                            && m_GemMatrix[newLocation.x, newLocation.y].f_Is(CHECK_TYPE.CAN_BE_MATCH))
                        {
                            m_GemMatrix[newLocation.x, newLocation.y].f_AddPlusState(GEM_PLUS_TYPE.SNOW);
                        }
                    }
                }
            }
            cEffectController.Instance.f_Play_Particle_Effect("particle_skill_snow", cPositionController.Instance.f_ConvertLocationToCenterPosition(locationList[i]));
        }

        m_CallbackFunc(COMMAND_TYPE.NONE);
    }

    /// <summary>
    /// True while a freeze from f_Skill_Freeze still has moves left.
    /// </summary>
    public bool f_IsFreeze()
    {
        if(m_FreezeCountDown > 0)
        {
            return true;
        }
        return false;
    }

    #region PRIVATE ZONE
    /// <summary>
    /// Scales unit coordinates to pixels and flips y. Example: (2, 3) with 100 pixels per unit
    /// gives (200, -300). Vector2 is a struct, so the caller's value is not changed.
    /// </summary>
    Vector2 f_ConvertUnitToPosition(Vector2 unit)
    {
        unit.x = cGlobalSettings.Instance.m_PixelPerUnit * unit.x;
        unit.y = -cGlobalSettings.Instance.m_PixelPerUnit * unit.y;

        return unit;
    }
    /// <summary>
    /// Picks the next non-empty skill slot after the current one, wrapping around the three slots.
    /// Example: current slot 1 tries slots 2, 0 and then 1, so a level with a single skill repeats
    /// it. If all three slots hold -1, the search ends on the last slot tried and m_NextSkillID
    /// becomes -1. The slot index then stays as it was, and the monster idles with no countdown.
    /// </summary>
    private void f_SelectSkill()
    {
        int index = -1;
        for (int i = 0; i < 3; i++)
        {
            // Wraps the index into 0..2. With current slot 2 and i = 0, index 3 becomes 0.
            index = m_CurrentSkillIndexInArraySkill + i + 1;
            if (index > 2)
            {
                index = index - 3;
            }

            if(m_CurrentMonsterSkillInfo.m_SkillArray[index] != -1)
                    break;
        }

        m_NextSkillID = m_CurrentMonsterSkillInfo.m_SkillArray[index];

        if(m_NextSkillID == -1)
        {
            m_MonsterPlayingSkillCountDown = 0;
            m_MonsterController.f_SetMonsterState(MONSTER_STATE.IDLE, m_MonsterPlayingSkillCountDown);
        }
        else
        {
            this.m_CurrentSkillIndexInArraySkill = index;
            // Every skill in the level uses the same countdown length, m_Turn.
            m_MonsterPlayingSkillCountDown = m_CurrentMonsterSkillInfo.m_Turn;

            // Right after the tutorial whose last step was T05_CLICK_PLAY_BUTTON, with no tutorial
            // running, the countdown is forced to 2.
            if (cTutorialController.Instance.f_GetCurrentTutorial() == TUTORIAL_TYPE.NONE && cTutorialController.Instance.f_GetLastTutorial() == TUTORIAL_TYPE.T05_CLICK_PLAY_BUTTON)
            {
                m_MonsterPlayingSkillCountDown = 2;
            }

            m_MonsterController.f_SetMonsterState(MONSTER_STATE.COUNT_DOWN, m_MonsterPlayingSkillCountDown);
        }
    }

    /// <summary>
    /// Dispatches m_NextSkillID to its skill. IDs come in groups of three that call the same method
    /// with a rising argument; for example 3, 4 and 5 call f_Skill_NemNhanhCay with 4, 6 and 8
    /// trunks. IDs 30 to 32 finish synchronously through f_Skill_Freeze, and the others finish in
    /// an effect callback.
    /// </summary>
    void f_MonsterPlaySkill()
    {
        if(m_NextSkillID < 0)
        {
            return;
        }

        switch (m_NextSkillID)
        {
            case (0) :
                {
                    this.f_Skill_NemDa(3);
                    break;
                }
            case (1):
                {
                    this.f_Skill_NemDa(4);
                    break;
                }
            case (2):
                {
                    this.f_Skill_NemDa(5);
                    break;
                }
            case (3):
                {
                    this.f_Skill_NemNhanhCay(4);
                    break;
                }
            case (4):
                {
                    this.f_Skill_NemNhanhCay(6);
                    break;
                }
            case (5):
                {
                    this.f_Skill_NemNhanhCay(8);
                    break;
                }
            case (6):
                {
                    this.f_Skill_Troi(2);
                    break;
                }
            case (7):
                {
                    this.f_Skill_Troi(3);
                    break;
                }
            case (8):
                {
                    this.f_Skill_Troi(4);
                    break;
                }
            case (9):
                {
                    this.f_Skill_Toxic(2);
                    break;
                }
            case (10):
                {
                    this.f_Skill_Toxic(3);
                    break;
                }
            case (11):
                {
                    this.f_Skill_Toxic(4);
                    break;
                }
            case (12):
                {
                    this.f_Skill_Bush(3);
                    break;
                }
            case (13):
                {
                    this.f_Skill_Bush(5);
                    break;
                }
            case (14):
                {
                    this.f_Skill_Bush(7);
                    break;
                }
            case (15):
                {
                    this.f_Skill_SandStorm(5);
                    break;
                }
            case (16):
                {
                    this.f_Skill_SandStorm(7);
                    break;
                }
            case (17):
                {
                    this.f_Skill_SandStorm(9);
                    break;
                }
            case (18):
                {
                    this.f_Skill_CactusBomb(2);
                    break;
                }
            case (19):
                {
                    this.f_Skill_CactusBomb(3);
                    break;
                }
            case (20):
                {
                    this.f_Skill_CactusBomb(4);
                    break;
                }
            case (21):
                {
                    this.f_Skill_DesertAnt(3);
                    break;
                }
            case (22):
                {
                    this.f_Skill_DesertAnt(4);
                    break;
                }
            case (23):
                {
                    this.f_Skill_DesertAnt(5);
                    break;
                }
            case (24):
                {
                    this.f_Skill_IceBlock(3);
                    break;
                }
            case (25):
                {
                    this.f_Skill_IceBlock(4);
                    break;
                }
            case (26):
                {
                    this.f_Skill_IceBlock(5);
                    break;
                }
            case (27):
                {
                    this.f_Skill_Mist(1);
                    break;
                }
            case (28):
                {
                    this.f_Skill_Mist(2);
                    break;
                }
            case (29):
                {
                    this.f_Skill_Mist(3);
                    break;
                }
            case (30):
                {
                    this.f_Skill_Freeze(3);
                    break;
                }
            case (31):
                {
                    this.f_Skill_Freeze(4);
                    break;
                }
            case (32):
                {
                    this.f_Skill_Freeze(5);
                    break;
                }
            case (33):
                {
                    this.f_Skill_IceSpirit(1);
                    break;
                }
            case (34):
                {
                    this.f_Skill_IceSpirit(2);
                    break;
                }
            case (35):
                {
                    this.f_Skill_IceSpirit(3);
                    break;
                }
        }

    }
    #region SKILL
    /// <summary>
    /// Turns up to numberOfStone random matchable cells into stone. Target cells go to
    /// m_DestinationLocationList and their centers go to the effect. The per-target callback
    /// converts each landing, and the done callback picks the next skill and reports NONE.
    /// </summary>
    void f_Skill_NemDa(int numberOfStone)
    {
        m_GameObject_BoardEffect.SetActive(true);
        //Load hoat anh nem da
        m_DestinationLocationList.Clear();
        m_MonsterController.f_SetMonsterState(MONSTER_STATE.PLAY_SKILL);

        bool isDone = false;
        int locationX = -1;int locationY = -1;
        List<Vector2i> destinationCenter = new List<Vector2i>();
        int numberOf = 0;
        // Random cells are drawn until numberOfStone distinct cells pass, or until every cell has
        // been drawn, so a board with fewer qualifying cells gets as many stones as it has.
        // Targets are de-duplicated by center because the landing callbacks receive a center
        // and map it back to a cell.
        List<Vector2i> testedLocationList = new List<Vector2i>();
        while (!isDone && testedLocationList.Count < m_BoardSize.width * m_BoardSize.height)
        {
            locationX = UnityEngine.Random.Range(0, m_BoardSize.width);
            locationY = UnityEngine.Random.Range(0, m_BoardSize.height);
            // The tried list grows only on new cells, so the loop bound counts distinct cells, not
            // draws.
            if (!testedLocationList.Contains(new Vector2i(locationX, locationY))) testedLocationList.Add(new Vector2i(locationX, locationY));

            if (m_Map.f_IsCanMoveType(locationX, locationY, DIRECTION.CENTER)
                && m_GemMatrix[locationX, locationY].f_Is(CHECK_TYPE.CAN_BE_MATCH)
                && !destinationCenter.Contains(m_GemMatrix[locationX, locationY].center))
            {
                destinationCenter.Add(m_GemMatrix[locationX, locationY].center);
                m_DestinationLocationList.Add(new Vector2i(locationX, locationY));
                numberOf++;
                if (numberOf == numberOfStone)
                {
                    isDone = true;
                }
            }
        }
        
        cSoundController.Instance.f_PlayMusic("monter_bullet_shot");
        // Both callbacks run later from the effect, so this method returns before any cell
        // changes.
        cEffectController.Instance.f_Create_Throw_Stone_Effect(m_MonsterPosition, destinationCenter, f_CallBackFunc_SkillNemDa_RealTime, f_CallBackFunc_SkillNemDa);
    }
    /// <summary>
    /// Places up to numberOfTrunk trunks, each joining a cell to its right or lower neighbour. The
    /// direction is drawn first, then a cell from the board minus its last column and row, so the
    /// neighbour is always on the board. Each tried cell is keyed with its direction as (x * 2 +
    /// xAdd, y), which gives 2 * (width - 1) * (height - 1) distinct keys for the loop bound; a 9
    /// by 9 board gives 128.
    /// </summary>
    void f_Skill_NemNhanhCay(int numberOfTrunk)
    {
        m_GameObject_BoardEffect.SetActive(true);

        m_DestinationLocationList.Clear();
        m_IsRightList.Clear();

        m_MonsterController.f_SetMonsterState(MONSTER_STATE.PLAY_SKILL);

        bool isDone = false;
        int locationX = -1;int locationY = -1;
        List<Vector2i> destinationCenter = new List<Vector2i>();   //De bit xuat ra v Position
        int numberOf = 0;
        List<Vector2i> testedLocationList = new List<Vector2i>();   //each drawn cell with its direction, as (x * 2 + xAdd, y)
        while (!isDone && testedLocationList.Count < 2 * (m_BoardSize.width - 1) * (m_BoardSize.height - 1))
        {
            // Right joins (x, y) to (x + 1, y); otherwise the trunk joins (x, y) to (x, y + 1).
            bool isRight = UnityEngine.Random.value < 0.5f ? true : false;   //kiem tra huong nhanh cay
            int xAdd = isRight ? 1 : 0;
            int yAdd = isRight ? 0 : 1;

            locationX = UnityEngine.Random.Range(0, m_BoardSize.width - 1);            //phai la width - 1 
            locationY = UnityEngine.Random.Range(0, m_BoardSize.height - 1);
            if (!testedLocationList.Contains(new Vector2i(locationX * 2 + xAdd, locationY))) testedLocationList.Add(new Vector2i(locationX * 2 + xAdd, locationY));

            // Both cells must be movable at their centers, the pair must not already hold a trunk
            // in this direction, and the first gem must be movable.
            if (m_Map.f_IsCanMoveType(locationX, locationY, DIRECTION.CENTER) 
                && m_Map.f_IsCanMoveType(locationX + xAdd, locationY + yAdd, DIRECTION.CENTER)
                && !m_Map.f_IsAlreadyHasTrunkType(locationX, locationY, isRight) 
                && m_GemMatrix[locationX, locationY].f_Is(CHECK_TYPE.CAN_BE_MOVE) 
                && !destinationCenter.Contains(m_GemMatrix[locationX, locationY].center))
            {
                destinationCenter.Add(m_GemMatrix[locationX, locationY].center);
                m_DestinationLocationList.Add(new Vector2i(locationX, locationY));
                // Stored at the same index as the cell, so the landing callback can look up the
                // direction.
                m_IsRightList.Add(isRight);
                numberOf++;
                if (numberOf == numberOfTrunk)
                {
                    isDone = true;
                }
            }  
        }

        //Load hoat anh nem nhanh cay
        cSoundController.Instance.f_PlayMusic("monter_bullet_shot");
        cEffectController.Instance.f_Create_Throw_Trunk_Effect(m_MonsterPosition, destinationCenter, f_CallBackFunc_SkillNemCay_RealTime, f_CallBackFunc_SkillNemCay);
    }
    /// <summary>
    /// Uses the same random search as f_Skill_NemDa, but each landing sets a root on the map and
    /// keeps the gem.
    /// </summary>
    void f_Skill_Troi(int numberOfTroi)
    {
        m_GameObject_BoardEffect.SetActive(true);
        m_DestinationLocationList.Clear();
        m_MonsterController.f_SetMonsterState(MONSTER_STATE.PLAY_SKILL);

        bool isDone = false;
        int locationX = -1;int locationY = -1;
        List<Vector2i> destinationCenter = new List<Vector2i>();
        int numberOf = 0;
        List<Vector2i> testedLocationList = new List<Vector2i>();
        while (!isDone && testedLocationList.Count < m_BoardSize.width * m_BoardSize.height)
        {
            locationX = UnityEngine.Random.Range(0, m_BoardSize.width);
            locationY = UnityEngine.Random.Range(0, m_BoardSize.height);
            if (!testedLocationList.Contains(new Vector2i(locationX, locationY))) testedLocationList.Add(new Vector2i(locationX, locationY));

            if (m_Map.f_IsCanMoveType(locationX, locationY, DIRECTION.CENTER) 
                && m_GemMatrix[locationX, locationY].f_Is(CHECK_TYPE.CAN_BE_MATCH) 
                && !destinationCenter.Contains(m_GemMatrix[locationX, locationY].center))
            {
                destinationCenter.Add(m_GemMatrix[locationX, locationY].center);
                m_DestinationLocationList.Add(new Vector2i(locationX, locationY));
                numberOf++;
                if (numberOf == numberOfTroi)
                {
                    isDone = true;
                }
            } 
        }

        cSoundController.Instance.f_PlayMusic("monter_bullet_shot");
        cEffectController.Instance.f_Create_Throw_Root_Trap_Effect(m_MonsterPosition, destinationCenter, f_CallBackFunc_SkillTroi_RealTime, f_CallBackFunc_SkillTroi);
    }
    /// <summary>
    /// Picks up to numberOfToxic cells with no inside state and normal visibility, and poisons each
    /// as its shot lands. This skill and the Bush, CactusBomb, DesertAnt and IceBlock skills filter
    /// on these two states, not on CAN_BE_MATCH.
    /// </summary>
    void f_Skill_Toxic(int numberOfToxic)
    {
        m_GameObject_BoardEffect.SetActive(true);
        m_DestinationLocationList.Clear();
        m_MonsterController.f_SetMonsterState(MONSTER_STATE.PLAY_SKILL);

        bool isDone = false;
        int locationX = -1;int locationY = -1;
        List<Vector2i> destinationCenter = new List<Vector2i>();
        int numberOf = 0;
        List<Vector2i> testedLocationList = new List<Vector2i>();
        while (!isDone && testedLocationList.Count < m_BoardSize.width * m_BoardSize.height)
        {
            locationX = UnityEngine.Random.Range(0, m_BoardSize.width);
            locationY = UnityEngine.Random.Range(0, m_BoardSize.height);
            if (!testedLocationList.Contains(new Vector2i(locationX, locationY))) testedLocationList.Add(new Vector2i(locationX, locationY));

            if (m_Map.f_IsCanMoveType(locationX, locationY, DIRECTION.CENTER) 
                && m_GemMatrix[locationX, locationY].gemInsideState == GEM_INSIDE_STATE.NONE 
                && m_GemMatrix[locationX, locationY].gemVisibleState == GEM_VISIBLE_STATE.NORMAL 
                && !destinationCenter.Contains(m_GemMatrix[locationX, locationY].center))
            {
                destinationCenter.Add(m_GemMatrix[locationX, locationY].center);
                m_DestinationLocationList.Add(new Vector2i(locationX, locationY));
                numberOf++;
                if (numberOf == numberOfToxic)
                {
                    isDone = true;
                }
            }
        }

        cSoundController.Instance.f_PlayMusic("monter_bullet_shot");
        cEffectController.Instance.f_Create_Shot_Effect(m_MonsterPosition, destinationCenter, "particle_monster_bullet", f_CallBackFunc_SkillToxic_RealTime, f_CallBackFunc_SkillToxic);
    }
    /// <summary>
    /// Uses the same search as f_Skill_Toxic. Each landing sets the gem's inside state to BUSH.
    /// </summary>
    void f_Skill_Bush(int numberOfBush)
    {
        m_GameObject_BoardEffect.SetActive(true);
        m_DestinationLocationList.Clear();
        m_MonsterController.f_SetMonsterState(MONSTER_STATE.PLAY_SKILL);

        bool isDone = false;
        int locationX = -1; int locationY = -1;
        List<Vector2i> destinationCenter = new List<Vector2i>();
        int numberOf = 0;
        List<Vector2i> testedLocationList = new List<Vector2i>();
        while (!isDone && testedLocationList.Count < m_BoardSize.width * m_BoardSize.height)
        {
            locationX = UnityEngine.Random.Range(0, m_BoardSize.width);
            locationY = UnityEngine.Random.Range(0, m_BoardSize.height);
            if (!testedLocationList.Contains(new Vector2i(locationX, locationY))) testedLocationList.Add(new Vector2i(locationX, locationY));

            if (m_Map.f_IsCanMoveType(locationX, locationY, DIRECTION.CENTER) 
                && m_GemMatrix[locationX, locationY].gemInsideState == GEM_INSIDE_STATE.NONE 
                && m_GemMatrix[locationX, locationY].gemVisibleState == GEM_VISIBLE_STATE.NORMAL 
                && !destinationCenter.Contains(m_GemMatrix[locationX, locationY].center))
            {
                destinationCenter.Add(m_GemMatrix[locationX, locationY].center);
                m_DestinationLocationList.Add(new Vector2i(locationX, locationY));
                numberOf++;
                if (numberOf == numberOfBush)
                {
                    isDone = true;
                }
            }
        }

        cSoundController.Instance.f_PlayMusic("monter_bullet_shot");
        cEffectController.Instance.f_Create_Shot_Effect(m_MonsterPosition, destinationCenter, "particle_monster_bullet", f_CallBackFunc_SkillBush_RealTime, f_CallBackFunc_SkillBush);
    }
    /// <summary>
    /// Uses the same search as f_Skill_NemDa. Each landing sets sand on the map.
    /// </summary>
    void f_Skill_SandStorm(int numberOfSand)
    {
        m_GameObject_BoardEffect.SetActive(true);
        m_DestinationLocationList.Clear();
        m_MonsterController.f_SetMonsterState(MONSTER_STATE.PLAY_SKILL);

        bool isDone = false;
        int locationX = -1; int locationY = -1;
        List<Vector2i> destinationCenter = new List<Vector2i>();
        int numberOf = 0;
        List<Vector2i> testedLocationList = new List<Vector2i>();
        while (!isDone && testedLocationList.Count < m_BoardSize.width * m_BoardSize.height)
        {
            locationX = UnityEngine.Random.Range(0, m_BoardSize.width);
            locationY = UnityEngine.Random.Range(0, m_BoardSize.height);
            if (!testedLocationList.Contains(new Vector2i(locationX, locationY))) testedLocationList.Add(new Vector2i(locationX, locationY));

            if (m_Map.f_IsCanMoveType(locationX, locationY, DIRECTION.CENTER) 
                && m_GemMatrix[locationX, locationY].f_Is(CHECK_TYPE.CAN_BE_MATCH) 
                && !destinationCenter.Contains(m_GemMatrix[locationX, locationY].center))
            {
                destinationCenter.Add(m_GemMatrix[locationX, locationY].center);
                m_DestinationLocationList.Add(new Vector2i(locationX, locationY));
                numberOf++;
                if (numberOf == numberOfSand)
                {
                    isDone = true;
                }
            } 
        }

        cSoundController.Instance.f_PlayMusic("monter_bullet_shot");
        cEffectController.Instance.f_Create_Throw_Sand_Effect(m_MonsterPosition, destinationCenter, f_CallBackFunc_SkillSandStorm_RealTime, f_CallBackFunc_SkillSandStorm);
    }
    /// <summary>
    /// Uses the same search as f_Skill_Toxic. Each landing makes the gem a cactus bomb through its
    /// inside state.
    /// </summary>
    void f_Skill_CactusBomb(int numberOfCactusBomb)
    {
        m_GameObject_BoardEffect.SetActive(true);
        m_DestinationLocationList.Clear();
        m_MonsterController.f_SetMonsterState(MONSTER_STATE.PLAY_SKILL);

        bool isDone = false;
        int locationX = -1; int locationY = -1;
        List<Vector2i> destinationCenter = new List<Vector2i>();
        int numberOf = 0;
        List<Vector2i> testedLocationList = new List<Vector2i>();
        while (!isDone && testedLocationList.Count < m_BoardSize.width * m_BoardSize.height)
        {
            locationX = UnityEngine.Random.Range(0, m_BoardSize.width);
            locationY = UnityEngine.Random.Range(0, m_BoardSize.height);
            if (!testedLocationList.Contains(new Vector2i(locationX, locationY))) testedLocationList.Add(new Vector2i(locationX, locationY));

            if (m_Map.f_IsCanMoveType(locationX, locationY, DIRECTION.CENTER) 
                && m_GemMatrix[locationX, locationY].gemInsideState == GEM_INSIDE_STATE.NONE 
                && m_GemMatrix[locationX, locationY].gemVisibleState == GEM_VISIBLE_STATE.NORMAL 
                && !destinationCenter.Contains(m_GemMatrix[locationX, locationY].center))
            {
                destinationCenter.Add(m_GemMatrix[locationX, locationY].center);
                m_DestinationLocationList.Add(new Vector2i(locationX, locationY));
                numberOf++;
                if (numberOf == numberOfCactusBomb)
                {
                    isDone = true;
                }
            } 
        }
        cSoundController.Instance.f_PlayMusic("monter_bullet_shot");
        cEffectController.Instance.f_Create_Shot_Effect(m_MonsterPosition, destinationCenter, "particle_monster_bullet", f_CallBackFunc_SkillCactusBomb_RealTime, f_CallBackFunc_SkillCactusBomb);
    }
    /// <summary>
    /// Uses the same search as f_Skill_Toxic. Each landing puts a desert ant on the map and
    /// destroys the gem there.
    /// </summary>
    void f_Skill_DesertAnt(int numberOfAnt)
    {
        m_GameObject_BoardEffect.SetActive(true);
        m_DestinationLocationList.Clear();
        m_MonsterController.f_SetMonsterState(MONSTER_STATE.PLAY_SKILL);

        bool isDone = false;
        int locationX = -1; int locationY = -1;
        List<Vector2i> destinationCenter = new List<Vector2i>();
        int numberOf = 0;
        List<Vector2i> testedLocationList = new List<Vector2i>();
        while (!isDone && testedLocationList.Count < m_BoardSize.width * m_BoardSize.height)
        {
            locationX = UnityEngine.Random.Range(0, m_BoardSize.width);
            locationY = UnityEngine.Random.Range(0, m_BoardSize.height);
            if (!testedLocationList.Contains(new Vector2i(locationX, locationY))) testedLocationList.Add(new Vector2i(locationX, locationY));

            if (m_Map.f_IsCanMoveType(locationX, locationY, DIRECTION.CENTER) 
                && (m_GemMatrix[locationX, locationY].gemInsideState == GEM_INSIDE_STATE.NONE) 
                && (m_GemMatrix[locationX, locationY].gemVisibleState == GEM_VISIBLE_STATE.NORMAL) 
                && !destinationCenter.Contains(m_GemMatrix[locationX, locationY].center))
            {
                destinationCenter.Add(m_GemMatrix[locationX, locationY].center);
                m_DestinationLocationList.Add(new Vector2i(locationX, locationY));
                numberOf++;
                if (numberOf == numberOfAnt)
                {
                    isDone = true;
                }
            } 
        }
        cSoundController.Instance.f_PlayMusic("monter_bullet_shot");
        cEffectController.Instance.f_Create_Shot_Effect(m_MonsterPosition, destinationCenter, "particle_monster_bullet", f_CallBackFunc_SkillDesertAnt_RealTime, f_CallBackFunc_SkillDesertAnt);
    }
    /// <summary>
    /// Uses the same search as f_Skill_Toxic. Each landing adds the SNOW plus state to the gem.
    /// </summary>
    void f_Skill_IceBlock(int numberOfIce)
    {
        m_GameObject_BoardEffect.SetActive(true);
        m_DestinationLocationList.Clear();
        m_MonsterController.f_SetMonsterState(MONSTER_STATE.PLAY_SKILL);

        bool isDone = false;
        int locationX = -1; int locationY = -1;
        List<Vector2i> destinationCenter = new List<Vector2i>();
        int numberOf = 0;
        List<Vector2i> testedLocationList = new List<Vector2i>();
        while (!isDone && testedLocationList.Count < m_BoardSize.width * m_BoardSize.height)
        {
            locationX = UnityEngine.Random.Range(0, m_BoardSize.width);
            locationY = UnityEngine.Random.Range(0, m_BoardSize.height);
            if (!testedLocationList.Contains(new Vector2i(locationX, locationY))) testedLocationList.Add(new Vector2i(locationX, locationY));

            if (m_Map.f_IsCanMoveType(locationX, locationY, DIRECTION.CENTER) 
                && (m_GemMatrix[locationX, locationY].gemInsideState == GEM_INSIDE_STATE.NONE) 
                && (m_GemMatrix[locationX, locationY].gemVisibleState == GEM_VISIBLE_STATE.NORMAL) 
                && !destinationCenter.Contains(m_GemMatrix[locationX, locationY].center))
            {
                destinationCenter.Add(m_GemMatrix[locationX, locationY].center);
                m_DestinationLocationList.Add(new Vector2i(locationX, locationY));
                numberOf++;
                if (numberOf == numberOfIce)
                {
                    isDone = true;
                }
            } 
        }

        cSoundController.Instance.f_PlayMusic("monter_bullet_shot");
        cEffectController.Instance.f_Create_Shot_Effect(m_MonsterPosition, destinationCenter, "particle_monster_bullet", f_CallBackFunc_SkillIceBlock_RealTime, f_CallBackFunc_SkillIceBlock);
    }
    /// <summary>
    /// Picks one movable cell inside a band set by mistType, then sets mist there with mistType as
    /// the argument once the shot ends. Random.Range excludes its upper bound, so on a 9 by 9 board
    /// type 1 picks x and y in 0..7, type 2 in 1..7 and type 3 in 2..6. Unlike the multi-target
    /// skills, the search draws until a cell passes and keeps no tried list.
    /// </summary>
    void f_Skill_Mist(int mistType)
    {
        m_GameObject_BoardEffect.SetActive(true);
        m_MonsterController.f_SetMonsterState(MONSTER_STATE.PLAY_SKILL);

        bool isDone = false;
        int locationX = -1;int locationY = -1;
        int startPosition=0; int endPositionX = 0; int endPositionY = 0;

        switch (mistType)
        {
            case 1:
                startPosition = 0;
                endPositionX = m_BoardSize.width - 1;
                endPositionY = m_BoardSize.height - 1;
                break;
            case 2:
                startPosition = 1;
                endPositionX = m_BoardSize.width - 1;
                endPositionY = m_BoardSize.height - 1;
                break;
            case 3:
                startPosition = 2;
                endPositionX = m_BoardSize.width - 2;
                endPositionY = m_BoardSize.height - 2;
                break;
        }

        Vector2i destinationCenter = new Vector2i(0, 0);
        // Carried to f_CallBackFunc_SkillMist, which takes no arguments.
        m_AdditionalNumber = mistType;
        while (!isDone)
        {
            locationX = UnityEngine.Random.Range(startPosition, endPositionX);
            locationY = UnityEngine.Random.Range(startPosition, endPositionY);

            if (m_Map.f_IsCanMoveType(locationX, locationY, DIRECTION.CENTER) && m_GemMatrix[locationX, locationY].f_Is(CHECK_TYPE.CAN_BE_MOVE))
            {
                destinationCenter = m_GemMatrix[locationX, locationY].center;
                m_DestinationLocation = new Vector2i(locationX, locationY);
                isDone = true;
            }
        }
        cSoundController.Instance.f_PlayMusic("monter_bullet_shot");
        // This overload takes a single center and only a done callback. The mist is therefore
        // applied when the shot ends, not on a per-target landing.
        cEffectController.Instance.f_Create_Shot_Effect(m_MonsterPosition, destinationCenter, "particle_monster_bullet", f_CallBackFunc_SkillMist);
    }
    /// <summary>
    /// Turns on gameplay freeze for turn moves, which f_NewMoves counts down. It finishes at once:
    /// no effect is played, the next skill is picked, and NONE is reported before the method
    /// returns.
    /// </summary>
    void f_Skill_Freeze(int turn)
    {
        GS_GamePlay.Instance.f_SetFreeze(true);

        m_FreezeCountDown = turn;

        f_SelectSkill();

        m_CallbackFunc(COMMAND_TYPE.NONE);
    }
    /// <summary>
    /// Picks one movable cell anywhere on the board. When the shot ends, that gem becomes an ice
    /// spirit of strength iceType and its neighbours get snow.
    /// </summary>
    void f_Skill_IceSpirit(int iceType)
    {
        m_GameObject_BoardEffect.SetActive(true);
        m_MonsterController.f_SetMonsterState(MONSTER_STATE.PLAY_SKILL);

        bool isDone = false;
        int locationX = -1; int locationY = -1;
        Vector2i destinationCenter = new Vector2i(0, 0);
        m_AdditionalNumber = iceType;
        while (!isDone)
        {
            locationX = UnityEngine.Random.Range(0, m_BoardSize.width);
            locationY = UnityEngine.Random.Range(0, m_BoardSize.height);

            if (m_Map.f_IsCanMoveType(locationX, locationY, DIRECTION.CENTER) && m_GemMatrix[locationX, locationY].f_Is(CHECK_TYPE.CAN_BE_MOVE))
            {
                destinationCenter = m_GemMatrix[locationX, locationY].center;
                m_DestinationLocation = new Vector2i(locationX, locationY);
                isDone = true;
            }
        }
        cSoundController.Instance.f_PlayMusic("monter_bullet_shot");
        cEffectController.Instance.f_Create_Shot_Effect(m_MonsterPosition, destinationCenter, "particle_monster_bullet", f_CallBackFunc_SkillIceSpirit);
    }
    #endregion
    #region CallBackFunc
    /// <summary>
    /// Receives a target center as each cactus bomb shot lands, maps it back to a cell and poisons
    /// the gem there.
    /// </summary>
    void f_CallBackFunc_SkillCactusBombExploid_RealTime(Vector2i position)   //truyen vao tam m_Center
	{
		cSoundController.Instance.f_PlayMusic("monster_change_gems");

        Vector2i location = cPositionController.Instance.f_ConvertPositionToLocation(position);
        m_GemMatrix[location.x, location.y].f_SetInsideState(GEM_INSIDE_STATE.POISON);
		cEffectController.Instance.f_Create_Poison_Effect(m_GemMatrix[location.x, location.y].center);
	}
    /// <summary>
    /// Called once per finished shot, once per bomb without targets, and once to release the hold.
    /// Only the call that brings the counter to zero destroys the bomb gems, hides the board effect
    /// and reports DESTROY_GEM. Example: two bombs that each fire a shot raise the counter to 3;
    /// the release makes it 2, and the two landings make it 1 and then 0.
    /// </summary>
    void f_CallBackFunc_SkillCactusBombExploid()
    {
        m_CactusBombDoneCounting--;
        if (m_CactusBombDoneCounting == 0)
        {
            for(int i = 0; i < m_CactusBombLocationList.Count; i++)
            {
                cDestroyController.Instance.f_DestroyGemAtLocation_Normal(m_CactusBombLocationList[i]);
            }
            // Cleared so a later explosion starts with no leftover bombs.
            m_CactusBombLocationList.Clear();
            m_GameObject_BoardEffect.SetActive(false);
            m_CallbackFunc.Invoke(COMMAND_TYPE.DESTROY_GEM);
        }
    }

    /// <summary>
    /// Runs as each stone lands, with the target's center. It converts the center back to a cell,
    /// marks stone on the map, destroys the gem there and plays the change effect at that cell's
    /// center.
    /// </summary>
    void f_CallBackFunc_SkillNemDa_RealTime(Vector2i position)
    {//call convert~GemToStone
        cSoundController.Instance.f_PlayMusic("monster_change_gems");
        Vector2i location = cPositionController.Instance.f_ConvertPositionToLocation(position);
        m_Map.f_SetStone(location);
        cDestroyController.Instance.f_Destroy_Gem_Switch_To_Others(location);
        cEffectController.Instance.f_Create_Gem_Change_To_Stone_Effect(m_GemMatrix[location.x, location.y].center);   //day la ham de bien da --> nen change o day
    }
    void f_CallBackFunc_SkillNemDa()
    {//call update~when_pass_throw. Is not call only when change gem and make match.
        // f_SelectSkill runs before the callback, so the next countdown is already set when the
        // caller resumes.
        m_GameObject_BoardEffect.SetActive(false);
        f_SelectSkill();
        m_CallbackFunc(COMMAND_TYPE.NONE);
    }

    /// <summary>
    /// Looks up the landed cell in m_DestinationLocationList to read its direction from
    /// m_IsRightList at the same index. This relies on f_Skill_NemNhanhCay having filled both lists
    /// in step.
    /// </summary>
    void f_CallBackFunc_SkillNemCay_RealTime(Vector2i position)
    {
        Vector2i location = cPositionController.Instance.f_ConvertPositionToLocation(position);
        int index = 0;
        for (index = 0; index < m_DestinationLocationList.Count; index++)
        {
            if(m_DestinationLocationList[index].x == location.x)
            {
                if(m_DestinationLocationList[index].y == location.y)
                {
                    break;
                }
            }
        }

        m_Map.f_SetTrunk(location, m_IsRightList[index]);
    }
    void f_CallBackFunc_SkillNemCay()
    {
        m_GameObject_BoardEffect.SetActive(false);
        f_SelectSkill();
        m_CallbackFunc(COMMAND_TYPE.NONE);
    }

    /// <summary>
    /// Sets a root on the map at the landed cell and keeps the gem.
    /// </summary>
    void f_CallBackFunc_SkillTroi_RealTime(Vector2i position)
    {//call convert~Gem_To_Stone
        cSoundController.Instance.f_PlayMusic("monster_change_gems");
        Vector2i location = cPositionController.Instance.f_ConvertPositionToLocation(position);
        m_Map.f_SetRoot(location);
        cEffectController.Instance.f_Create_Gem_Change_To_Stone_Effect(m_GemMatrix[location.x, location.y].center);
    }
    void f_CallBackFunc_SkillTroi()
    {//call update~when_pass_throw. Is not call only when change gem and make match.
        m_GameObject_BoardEffect.SetActive(false);
        f_SelectSkill();
        m_CallbackFunc(COMMAND_TYPE.NONE);
    }

    /// <summary>
    /// Poisons the landed gem through its inside state and plays the poison effect.
    /// </summary>
    void f_CallBackFunc_SkillToxic_RealTime(Vector2i position)  //toxic
    {
        cSoundController.Instance.f_PlayMusic("monster_change_gems");
        Vector2i location = cPositionController.Instance.f_ConvertPositionToLocation(position);
        m_GemMatrix[location.x, location.y].f_SetInsideState(GEM_INSIDE_STATE.POISON);
        cEffectController.Instance.f_Create_Poison_Effect(m_GemMatrix[location.x, location.y].center);
    }
    void f_CallBackFunc_SkillToxic()
    {//call update~when_pass_throw. Is not call only when change gem and make match.
        m_GameObject_BoardEffect.SetActive(false);
        f_SelectSkill();
        m_CallbackFunc(COMMAND_TYPE.NONE);
    }

    /// <summary>
    /// Sets the landed gem's inside state to BUSH. No extra effect is played.
    /// </summary>
    void f_CallBackFunc_SkillBush_RealTime(Vector2i position)
    {
        cSoundController.Instance.f_PlayMusic("monster_change_gems");
        Vector2i location = cPositionController.Instance.f_ConvertPositionToLocation(position);
        m_GemMatrix[location.x, location.y].f_SetInsideState(GEM_INSIDE_STATE.BUSH);
    }
    void f_CallBackFunc_SkillBush()
    {//call update~when_pass_throw. Is not call only when change gem and make match.
        m_GameObject_BoardEffect.SetActive(false);
        f_SelectSkill();
        m_CallbackFunc(COMMAND_TYPE.NONE);
    }

    /// <summary>
    /// Marks sand on the map at the landed cell and keeps the gem.
    /// </summary>
    void f_CallBackFunc_SkillSandStorm_RealTime(Vector2i position)
    {//call convert~Gem_To_Stone
        cSoundController.Instance.f_PlayMusic("monster_change_gems");
        Vector2i location = cPositionController.Instance.f_ConvertPositionToLocation(position);
        m_Map.f_SetSand(location);
        cEffectController.Instance.f_Create_Gem_Change_To_Stone_Effect(m_GemMatrix[location.x, location.y].center);  //day la bien da
    }
    void f_CallBackFunc_SkillSandStorm()
    {//call update~when_pass_throw. Is not call only when change gem and make match.
        m_GameObject_BoardEffect.SetActive(false);
        f_SelectSkill();
        m_CallbackFunc(COMMAND_TYPE.NONE);
    }

    /// <summary>
    /// Makes the landed gem a cactus bomb through its inside state.
    /// </summary>
    void f_CallBackFunc_SkillCactusBomb_RealTime(Vector2i position)
    {
        cSoundController.Instance.f_PlayMusic("monster_change_gems");
        Vector2i location = cPositionController.Instance.f_ConvertPositionToLocation(position);
        m_GemMatrix[location.x, location.y].f_SetInsideState(GEM_INSIDE_STATE.CACTUS_BOMB);
        cEffectController.Instance.f_Create_Gem_Change_To_Stone_Effect(m_GemMatrix[location.x, location.y].center);
    }
    void f_CallBackFunc_SkillCactusBomb()
    {//call update~when_pass_throw. Is not call only when change gem and make match.
        m_GameObject_BoardEffect.SetActive(false);
        f_SelectSkill();
        m_CallbackFunc(COMMAND_TYPE.NONE);
    }

    /// <summary>
    /// Puts a desert ant on the map at the landed cell, then destroys the gem there, in the same
    /// order as the stone landing.
    /// </summary>
    void f_CallBackFunc_SkillDesertAnt_RealTime(Vector2i position)
    {//call convert~Gem_To_Stone
        cSoundController.Instance.f_PlayMusic("monster_change_gems");
        Vector2i location = cPositionController.Instance.f_ConvertPositionToLocation(position);
        m_Map.f_SetDesertAnt(location);
        cDestroyController.Instance.f_Destroy_Gem_Switch_To_Others(location);
        cEffectController.Instance.f_Create_Gem_Change_To_Stone_Effect(m_GemMatrix[location.x, location.y].center);   //day la bien da
    }
    void f_CallBackFunc_SkillDesertAnt()
    {//call update~when_pass_throw. Is not call only when change gem and make match.
        m_GameObject_BoardEffect.SetActive(false);
        f_SelectSkill();
        m_CallbackFunc(COMMAND_TYPE.NONE);
    }

    /// <summary>
    /// Adds SNOW to the landed gem.
    /// </summary>
    void f_CallBackFunc_SkillIceBlock_RealTime(Vector2i position)
    {//call convert~Gem_To_Stone
        cSoundController.Instance.f_PlayMusic("monster_change_gems");
        Vector2i location = cPositionController.Instance.f_ConvertPositionToLocation(position);
        m_GemMatrix[location.x, location.y].f_AddPlusState(GEM_PLUS_TYPE.SNOW);
        cEffectController.Instance.f_Create_Gem_Change_To_Stone_Effect(m_GemMatrix[location.x, location.y].center);   //day la bien da
    }
    void f_CallBackFunc_SkillIceBlock()
    {//call update~when_pass_throw. Is not call only when change gem and make match.
        m_GameObject_BoardEffect.SetActive(false);
        f_SelectSkill();
        m_CallbackFunc(COMMAND_TYPE.NONE);
    }

    /// <summary>
    /// Mist is applied here, at the end of the shot, using the cell and type stored by
    /// f_Skill_Mist.
    /// </summary>
    void f_CallBackFunc_SkillMist()
    {//call update~when_pass_throw. Is not call only when change gem and make match.
        m_GameObject_BoardEffect.SetActive(false);
        m_Map.f_SetMist(m_DestinationLocation, m_AdditionalNumber);
        f_SelectSkill();
        m_CallbackFunc(COMMAND_TYPE.NONE);
    }
    
    /// <summary>
    /// Makes the stored cell an ice spirit of strength m_AdditionalNumber, then adds snow to each
    /// neighbour that is on the board and movable at its center. Unlike f_ProcessIceSpiritExploid,
    /// this does not require the neighbours to be matchable.
    /// </summary>
    void f_CallBackFunc_SkillIceSpirit()
    {
        m_GameObject_BoardEffect.SetActive(false);
        m_GemMatrix[m_DestinationLocation.x, m_DestinationLocation.y].f_SetInsideState(GEM_INSIDE_STATE.ICE_SPIRIT, true, m_AdditionalNumber);
        cEffectController.Instance.f_Create_Change_Gem_Effect(m_GemMatrix[m_DestinationLocation.x, m_DestinationLocation.y].center);
        for (int i = -1; i <= 1; i++)
        {
            for (int j = -1; j <= 1; j++)
            {
                if (i != 0 || j != 0)
                {
                    Vector2i newLocation = new Vector2i(m_DestinationLocation.x + i, m_DestinationLocation.y + j);
                    if (newLocation.x >= 0 && newLocation.x < m_BoardSize.width 
                        && newLocation.y >= 0 && newLocation.y < m_BoardSize.height 
                        && m_Map.f_IsCanMoveType(newLocation, DIRECTION.CENTER))
                    {
                        m_GemMatrix[newLocation.x, newLocation.y].f_AddPlusState(GEM_PLUS_TYPE.SNOW);
                    }
                }
            }
        }
        f_SelectSkill();
        m_CallbackFunc(COMMAND_TYPE.NONE);
    }

    /// <summary>
    /// Runs when the prepare effect started in f_NewMoves ends.
    /// </summary>
    void f_CallBackFunc_MonsterPlaySkillEffect()
    {
        f_MonsterPlaySkill();
    }
    #endregion
    #endregion
}
