/*
 * Runs one play session of a tile-matching board game as a per-frame state machine over a shared
 * grid of cGem objects. f_Initiation allocates the grid. Repeated f_Loading calls then build the
 * screen one step per call, and Update and FixedUpdate act on m_GameState only while m_GS_State is
 * GAMEPLAY. During play, a swap goes through an animated move, a match check, destroy-and-drop and
 * end-of-move counting, then returns to drag-and-drop. The same grid array is passed to the rule
 * checker, destroy, bejeweled and skill controllers, so they all read and write the same gems.
 * Effect, skill and network callbacks end each waiting state by calling f_ChangeState, usually
 * paired with f_Time_UnPause and f_SetActiveButtons(true).
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GS_GamePlay : MonoBehaviour
{
    /// <summary>
    /// Cached scene instance behind the Instance property; stays null until the first Instance read
    /// finds an object.
    /// </summary>
    static private GS_GamePlay instance = null;

    public static GS_GamePlay Instance
    {
        get
        {
            // Looks up the scene only while nothing is cached, so the search runs once per live
            // instance. If no GS_GamePlay exists in the scene, FindObjectOfType yields null and
            // Instance returns null.
            if (instance == null)
            {
                instance = (GS_GamePlay)GameObject.FindObjectOfType(typeof(GS_GamePlay));
            }
            return instance;
        }
    }
    // For Parent
    private GameObject m_GameObject_Parent;
    /// <summary>
    /// Root object for the board GUI, the monster and the bring-down indicators, created on first
    /// read. Nothing in this class destroys it, so it outlives f_Unload and is reused by the next
    /// load.
    /// </summary>
    public GameObject parentGO
    {
        get
        {
            if (m_GameObject_Parent == null)
            {
                // A new empty object is made only when the field is null, which also covers the
                // case where Unity has destroyed the earlier one.
                m_GameObject_Parent = new GameObject();
                m_GameObject_Parent.name = "parent";
                m_GameObject_Parent.transform.position = Vector3.zero;
            }
            return m_GameObject_Parent;
        }
    }

    //For Gems
    private cGem[,] m_GemMatrix;
    /// <summary>
    /// Returns the same array the controllers received, not a copy; it is indexed [column, row] and
    /// allocated in f_Initiation.
    /// </summary>
    public cGem[,] gemMatrix
    {
        get
        {
            return m_GemMatrix;
        }
    }
    //For Map
    private cMap m_Map;
    /// <summary>
    /// Null before loading step 8 and again after f_Unload, so callers must not read it outside a
    /// loaded game.
    /// </summary>
    public cMap map
    {
        get
        {
            return m_Map;
        }
    }
    /// <summary>
    /// Set in f_Initiation from the cMonsterSkillController singleton; null before that call.
    /// </summary>
    public cMonsterSkillController monsterSkillController
    {
        get
        {
            return m_MonsterSkillController;
        }
    }
    //For Google Analytics
    public GoogleAnalyticsV3 googleAnalytics;

    //For Gameplay
    private GameObject m_GameObject_Gameplay;

    //For CollectGroup
    private GameObject m_GameObject_CollectGroup;
    /// <summary>
    /// One entry per on-screen target icon: its pixel position (y grows downward) and the Animator
    /// that f_CallBackFunc_EffectCollectDone plays when a collected item arrives.
    /// </summary>
    private struct COLLECT_INFORMATION
    {
        public Vector2i m_Position;
        public Animator m_Animator;
    }
    /// <summary>
    /// Filled only in collect mode by f_ReplaceSpriteInfo. f_CollectGemEffect and
    /// f_CollectMapItemEffect use key presence to decide whether a flying effect is spawned.
    /// Dictionary.Add throws on a repeated key, so two targets of one level must not share a
    /// collect type.
    /// </summary>
    private Dictionary<COLLECT_TYPE, COLLECT_INFORMATION> m_CollectInformationDic = new Dictionary<COLLECT_TYPE, COLLECT_INFORMATION>();

    //For Bring Down Item Indicators
    private List<GameObject> m_GameObject_BringDownItemIndicator_List = new List<GameObject>();

    //For sub mode (X2,Freeze move)
    public cMoveTimeSupporter m_MoveTimeSupporter = new cMoveTimeSupporter();

    //For HP
    private GameObject m_GameObject_HP;

    //For HP Text
    private GameObject m_GameObject_HP_Text;
    
    //For Score
    private GameObject m_GameObject_Score;
    /// <summary>
    /// The three star icons under the score bar; f_AddScoreNumber activates each when its goal is
    /// first crossed, and f_Retry_Step2 hides them again.
    /// </summary>
    private GameObject m_GameObject_Star1;
    private GameObject m_GameObject_Star2;
    private GameObject m_GameObject_Star3;
    /// <summary>
    /// Fill child of the score bar; its x scale is score divided by the three-star goal, capped at
    /// 1.
    /// </summary>
    private GameObject m_GameObject_Score_Scroll;

    //For Monster
    private GameObject m_GameObject_Monster;

    //For Skill
    private int[] m_SkillID_Array = new int[3];

    //For Loading
    private int m_LoadingSteps = 0;
    /// <summary>
    /// Loading screen instance from step 1, destroyed by f_InitNewGame once the board is ready.
    /// </summary>
    private GameObject m_GameObject_Loading;

    //For Retry
    private int m_RetrySteps = 0;


    //For Position
    private cPositionController m_PositionController;

    //For Rule
    private cRuleChecker m_RuleChecker;

    //For Destroy
    private cDestroyController m_DestroyController;
    /// <summary>
    /// Dropping controller singleton; in the destroy state it is updated before the destroy
    /// controller each frame.
    /// </summary>
    private cDroppingController m_DroppingController;
    //For Bejeweled
    private cBejeweledController m_BejeweledController;

    //For UserSkill
    private cUserSkillController m_UserSkillController;

    //For MonsterSkill
    private cMonsterSkillController m_MonsterSkillController;

    //For Booster
    public cBoosterSupporter m_BoosterSupporter;
    /// <summary>
    /// Mana store; f_AddMana and f_UpdateManaWhenUserPlaySkill are the only paths here that change
    /// it, besides f_ResetCurrentMana at game start.
    /// </summary>
    public cManaSupporter m_ManaSupporter;
    /// <summary>
    /// Board scale from global settings; swap animations move gems 10 * m_Scale pixels per
    /// FixedUpdate, e.g. 15 pixels at scale 1.5.
    /// </summary>
    private float m_Scale = 1f;

    //For GEM_SIZE
    private Vector2i m_GemSize;

    //For BOARD_SIZE
    private Vector2i m_BoardSize;

    //For Gem Hint Time
    private float m_StartToHintTime;
    /// <summary>
    /// Time.time when an animated shuffle began; f_ChangePosition interpolates over exactly one
    /// second from here.
    /// </summary>
    private float m_StartChangePositionTime;

    /// <summary>
    /// Seconds of idleness before f_ProcessHints runs. The idle clock starts at m_StartToHintTime,
    /// which every finished action resets.
    /// </summary>
    private float m_HintTime;
    /// <summary>
    /// Pixel target of the +5 seconds effect: the moves/time label position, shifted right by 10 *
    /// scale.
    /// </summary>
    private Vector2i m_TextPosition;
    /// <summary>
    /// Pixel point near the monster used as the destination of collect effects and hurt particles;
    /// recomputed whenever a monster object is (re)created.
    /// </summary>
    private Vector2i m_MonsterPosition;
    private cMonsterEffectController m_MonsterController;
    /// <summary>
    /// Full HP of the monster. In collect mode it is the sum over all targets of HP per item times
    /// total count; in score mode it is the score target. It is the denominator of the HP bar.
    /// </summary>
    private int m_TotalHP;
    /// <summary>
    /// Only meaningful in score mode, where f_AddScoreNumber adds every scored point to it; reset
    /// on new game, retry and monster change.
    /// </summary>
    private int m_HPLost;
    /// <summary>
    /// Running score shown in txt_scores_number; also the value reported on win, fail and battle
    /// results.
    /// </summary>
    private int m_ScoreNumber;


    /// <summary>
    /// Name of the board prefab chosen in f_ClonePrefabs, e.g. gui_action_phase2.
    /// </summary>
    private string m_GuiActionPhaseName = string.Empty;

    //Save last clicked position
    private Vector2i m_OldClickedLocation = new Vector2i();
    /// <summary>
    /// Target cell of a swap. A location is a [column, row] cell index, while a position is a
    /// top-left pixel coordinate. Set from the press cell and the drag direction in
    /// f_UserDragAndDrop.
    /// </summary>
    private Vector2i m_NewClickedLocation = new Vector2i();
    /// <summary>
    /// Screen pixel where the press started, with y flipped so it grows downward like board
    /// positions.
    /// </summary>
    private Vector2i m_ClickedPosition = new Vector2i();
    /// <summary>
    /// Home pixel position of the pressed gem. Drag, swap animations and snap-back all return it
    /// here or send the other gem to it.
    /// </summary>
    private Vector2i m_ClickedGemOriginalPosition = new Vector2i();
    /// <summary>
    /// Home pixel position of the gem in the target cell, captured just before the swap animation
    /// starts.
    /// </summary>
    private Vector2i m_NewGemOriginalPosition = new Vector2i();
    /// <summary>
    /// Cell chosen for the hammer; read by f_CallBackFunc_EffectHammerDone after the hammer effect
    /// ends.
    /// </summary>
    private Vector2i m_GemDestroyLocation = new Vector2i();

    //Save hints
    private List<Vector2i> m_HintList = new List<Vector2i>();

    //For Is Old or New Move
    private bool m_IsNewMove = false;
    /// <summary>
    /// Star score goals copied from level data at load and retry; the third also scales the score
    /// bar.
    /// </summary>
    private int m_ScoreNumber_1Star;
    private int m_ScoreNumber_2Star;
    private int m_ScoreNumber_3Star;

    //For Check Target is Score
    bool m_IsScoreTargetType = false;

    //For Y Position
    private Vector2i[,] m_Array_Gem_Position_Old;
    /// <summary>
    /// Both arrays are indexed by a gem's pre-shuffle cell. _Old holds that gem's start pixel and
    /// _New the pixel of the cell it moves to. They are rebuilt by each f_ProcessRefresh and read
    /// by f_ChangePosition.
    /// </summary>
    private Vector2i[,] m_Array_Gem_Position_New;

    //For Game State
    private GAME_STATE m_GameState = GAME_STATE.STEP02_INIT_NEW_GAME;
    /// <summary>
    /// Phase of end-of-move processing: NONE until timed gems are checked, STEP02 after an ice or
    /// bomb burst was started, STEP03 once the map and monster turn has run.
    /// </summary>
    private COUNTING_DOWN_STEP m_CountingDownStep = COUNTING_DOWN_STEP.STEP01_NONE;

    /// <summary>
    /// Whether the in-game menu button and back key are honored; written by f_SetActiveButtons only
    /// when its request is accepted.
    /// </summary>
    private bool m_IsActiveButton = true;

    //For SCORE
    cTextController m_ScoreTargetTextCtrl;

    //FOR MONSTER_X_POSITION
    Vector3 m_MonsterXPosition;

    //For MonsterName
    private string m_MonsterName = string.Empty;

    //For bug setparent
    bool m_FadeInBug = false;

    //FOR ARROW
    private DIRECTION m_Direction;
    /// <summary>
    /// IDLE waits for a press on a movable gem; CLICKED means a gem is held and follows the pointer
    /// until release or a long enough drag.
    /// </summary>
    private MOUSE_STATE m_MouseState;
    /// <summary>
    /// Sequence used by f_ProcessCounting so a move's counters are ticked once. The map and monster
    /// turn then runs after any ice or bomb burst finishes.
    /// </summary>
    private enum COUNTING_DOWN_STEP
    {
        STEP01_NONE,
        STEP02_GEM_ICE_SPIRIT_AND_CACTUS_BOMB,
        STEP03_USER_SKILL_AND_MONSTERS_SKILL
    }
    /// <summary>
    /// Update and FixedUpdate only do per-frame work for some states. The others wait until a
    /// callback or public method calls f_ChangeState. PAUSE is entered from the cheat button and
    /// shows the cheat tools.
    /// </summary>
    private enum GAME_STATE
    {
        STEP01_RESETING_PARAMETERS,
        STEP02_INIT_NEW_GAME,
        STEP03_READY_GO_EFFECT,
        STEP04_USER_DRAG_AND_DROP,
        STEP05_SWAP_GEM_TIME1,
        STEP06_SWAP_GEM_TIME2,
        STEP07_CHECK_CONDITION,
        STEP08_DESTROY_AND_DROP,
        STEP09_TEXT_EFFECT,
        STEP10_USE_ITEM,
        STEP11_USE_HAMMER_ITEM,
        STEP12_USE_MAGIC_ITEM,
        STEP13_USER_PLAY_SKILL,
        STEP14_USER_PLAY_DOUBLE_CLICK,
        STEP15_MONSTER_PLAY_SKILL,
        STEP16_MONSTER_FADE_IN_FADE_OUT_EFFECT,
        STEP17_MOVES_EFFECT,
        STEP18_HURA_EFFECT,
        STEP19_SHUFFING_EFFECT,
        STEP20_CHANGE_POSITION,
        STEP21_END_GAME,
        PAUSE
    }

    /// <summary>
    /// Gate for Update and FixedUpdate: GAMEPLAY after loading step 12 or retry step 2,
    /// AT_ANOTHER_GAMESTATE after f_Unload.
    /// </summary>
    GS_STATE m_GS_State;

    /// <summary>
    /// Must run before loading reaches step 12. It creates the grid, the rule checker over that
    /// same array and the controller references that f_InitNewGame and f_Loading use.
    /// </summary>
    public void f_Initiation()
    {
        // Grid size comes from m_BoardColumns and m_BoardRows, while board loops elsewhere use
        // m_BoardSize, so both settings are expected to describe the same board.
        m_GemMatrix = new cGem[cGlobalSettings.Instance.m_BoardColumns, cGlobalSettings.Instance.m_BoardRows];
        m_RuleChecker = new cRuleChecker(m_GemMatrix);
        m_BejeweledController = cBejeweledController.Instance;
        m_UserSkillController = cUserSkillController.Instance;
        m_MonsterSkillController = cMonsterSkillController.Instance;
        // Replaces the supporter created by the field initializer, so f_Loading step 2 initializes
        // this new object.
        m_MoveTimeSupporter = new cMoveTimeSupporter();
    }
    public void f_Loading()
    {
        // Each call runs one step and advances m_LoadingSteps, spreading the work over successive
        // calls. Later steps depend on earlier ones: step 4 creates the board object that steps 5
        // and 7 walk, and step 6 fetches the position controller that step 9 needs.
        switch (m_LoadingSteps)
        {
            case 0: //RESET
                {
                    // Step 0 only advances, so the first call changes nothing on screen.
                    m_LoadingSteps++;
                }
                break;
            case 1: //INIT ShowGuiLoading
                {
                    m_GameObject_Loading = (GameObject)(Instantiate((GameObject)cResourceController.Instance.f_LoadPrefab("gui_loading")));
                    m_LoadingSteps++;
                }
                break;
            case 2://INIT PARAMETERS FROM GLOBAL_SETTINGS
                {
                    // Settings are copied here, so gem size, board size, hint delay and scale stay
                    // fixed for the session.
                    m_GemSize = cGlobalSettings.Instance._GemSize;
                    m_BoardSize = cGlobalSettings.Instance._BoardSize;
                    m_HintTime = cGlobalSettings.Instance.m_HintTime;
                    m_Scale = cGlobalSettings.Instance._Scale;
                    m_BoosterSupporter = new cBoosterSupporter();
                    m_ManaSupporter = new cManaSupporter();
                    // The timer is paused right after initialization so no time passes during the
                    // ready-go effect; the ready-go callbacks unpause it.
                    m_MoveTimeSupporter.f_Initiation();
                    m_MoveTimeSupporter.f_Time_Pause();
                    m_LoadingSteps++;
                }
                break;
            case 3://SET AND LOAD PARTICLES
                {
                    // Pools are filled with fixed capacities, e.g. 32 horizontal blasters and 50
                    // gem particles.
                    cResourceController.Instance.f_SetAndLoadParticlePool("effect_blaster_horizon", 32);
                    cResourceController.Instance.f_SetAndLoadParticlePool("effect_blaster_vertical", 32);
                    cResourceController.Instance.f_SetAndLoadParticlePool("particle_blaster", 32);
                    cResourceController.Instance.f_SetAndLoadParticlePool("particle_gems", 50);
                    cResourceController.Instance.f_SetAndLoadParticlePool("particle_glass_break", 30);
                    cResourceController.Instance.f_SetAndLoadParticlePool("particle_roots", 10);
                    cResourceController.Instance.f_SetAndLoadParticlePool("particle_stones", 10);
                    cResourceController.Instance.f_SetAndLoadParticlePool("particle_stone_0", 10);
                    cResourceController.Instance.f_SetAndLoadParticlePool("particle_stone_1", 10);
                    cResourceController.Instance.f_SetAndLoadParticlePool("particle_change_gem", 10);
                    cResourceController.Instance.f_SetAndLoadParticlePool("particle_monster_hurt",5);
                    cResourceController.Instance.f_SetAndLoadParticlePool("particle_monster_bullet", 5);
                    cResourceController.Instance.f_SetAndLoadParticlePool("particle_bomb_normal", 10);
                    
                    cResourceController.Instance.f_SetAndLoadGameObjectPool("text_score", 50);
                    cResourceController.Instance.f_SetAndLoadGameObjectPool("text_mana", 50);
                    cResourceController.Instance.f_SetAndLoadGameObjectPool("text_combo", 5);

                    // Plays one change-to-stone effect at pixel (-1000, -1000), away from the
                    // board, with a null callback.
                    cEffectController.Instance.f_Create_Gem_Change_To_Stone_Effect(new Vector2i(-1000, -1000), null);
                    m_LoadingSteps++;
                }
                break;
            case 4://CLONE PREFABS
                {
                    f_ClonePrefabs();
                    m_LoadingSteps++;
                }
                break;
            case 5: //Find Start Position
                {
                    // The first child named dummy_board defines the board center. Its world
                    // position is scaled by 100 and y is negated, so (-2.4, 3.1) becomes (-240,
                    // -310). If no such child exists, f_SetBoard is not called.
                    foreach (Transform child in m_GameObject_Gameplay.transform)
                    {
                        if (child.name == "dummy_board")
                        {
                            Vector2 t_Position = (Vector2)child.position;
                            Vector2i t_CenterPosition = new Vector2i(t_Position.x * 100f, -t_Position.y * 100f);
                            cGlobalSettings.Instance.f_SetBoard(t_CenterPosition);
                            break;
                        }
                    }
                    m_LoadingSteps++;
                }
                break;
            case 6://FIND SINGLETON
                {
                    // Fetched after the board prefab exists, and before step 7, whose
                    // f_ReplaceSpriteInfo calls the destroy controller.
                    m_PositionController = cPositionController.Instance;
                    m_DestroyController = cDestroyController.Instance;
                    m_DroppingController = cDroppingController.Instance;

                    m_LoadingSteps++;
                }
                break;
            case 7://REPLACE SPRITE INFORMATIONS
                {
                    // Needs the board object from step 4 and the destroy controller from step 6;
                    // it also creates and places the monster.
                    f_ReplaceSpriteInfo();
                    m_LoadingSteps++;
                }
                break;
            case 8://INIT MAP
                {
                    // Battles pick the map by the battle's map ID; all other modes use the playing
                    // level number.
                    if (cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.BATTLE)
                    {
                        m_Map = new cMap(cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetMapID());
                    }
                    else
                    {
                        m_Map = new cMap(cDataManager.Instance.m_GameplayDataManager.f_GetPlayingLevel());
                    }
                    m_LoadingSteps++;
                }
                break;
            case 9:
                {
                    // Needs m_Map from step 8 and the position controller from step 6 to find each
                    // column's lowest cell.
                    f_GenerateBringDownItemIndicator();
                    m_LoadingSteps++;
                }
                break;
            case 10:
                {
                    cSoundController.Instance.f_PlayMusic("ingame_bg", false);
                    m_LoadingSteps++;
                }
                break;
            case 11:
                {
                    // Step 11 only advances.
                    m_LoadingSteps++;
                }
                break;
            case 12:
                {
                    // Final step: resets per-game counters, makes sure the next Update builds the
                    // board through STEP02, and wraps m_LoadingSteps back to 0 for the next load.
                    m_GameState = GAME_STATE.STEP02_INIT_NEW_GAME;
                    m_StartToHintTime = Time.time;
                    m_LoadingSteps = 0;
                    m_ScoreNumber = 0;
                    m_HPLost = 0;
                    m_IsNewMove = false;
                    m_IsActiveButton = true;

                    m_ManaSupporter.f_ResetCurrentMana();

                    m_UserSkillController.f_StartNewGame();
                    cDataManager.Instance.m_FriendDataManager.f_Helper_CleanAll();
                    // Adding 0 mana leaves the amount unchanged but refreshes the skill buttons'
                    // mana state, unless the monster freeze is active.
                    f_AddMana(0);

                    GAMEPLAY_DATA t_Data = cDataManager.Instance.m_GameplayDataManager.f_GetData_PlayingLevel();
                    m_ScoreNumber_1Star = t_Data.m_GoalStar1;
                    m_ScoreNumber_2Star = t_Data.m_GoalStar2;
                    m_ScoreNumber_3Star = t_Data.m_GoalStar3;

                    m_MonsterSkillController.f_StartNewGame();
                    // Draws the target counters and HP bar with the m_TotalHP computed in step 7.
                    f_UpdateCollectCountAndBossHP();

                    //ENABLE BOOSTERS
                    m_BoosterSupporter.f_SetActive(true);

                    googleAnalytics.LogScreen("SCREEN_GAME_STATE_ACTION_PHASE");
                    // From here on Update and FixedUpdate start running the state machine.
                    m_GS_State = GS_STATE.GAMEPLAY;

                    // Tells cMain that loading finished; the caller should stop calling f_Loading
                    // after this.
                    cMain.Instance.f_LoadingDone();
                }
                break;
        }
    }
    public void f_Retry()
    {
        // Retry reuses the board object and gems. Map and boosters are reset here, and the monster
        // is destroyed so f_ReplaceSpriteInfo in retry step 1 instantiates a fresh one.
        m_Map.f_Retry();
        m_BoosterSupporter.f_Initiation();
        Destroy(m_GameObject_Monster);
        m_GameObject_Monster = null;
        m_RetrySteps = 0;
        // m_RetrySteps is 0, so the first Update in STEP01 only increments it and the real steps
        // start one frame later.
        f_ChangeState(GAME_STATE.STEP01_RESETING_PARAMETERS);
    }
    private void f_Retry_Step1()
    {
        // Rebuilds the target GUI, HP totals and monster exactly as loading step 7 does.
        f_ReplaceSpriteInfo();
    }
    private void f_Retry_Step2()
    {
        // Same resets as loading step 12, plus the GUI that loading gets fresh from the prefab:
        // freeze overlay, score text, score bar, stars and skill button sprites.
        m_StartToHintTime = Time.time;
        m_LoadingSteps = 0;
        m_ScoreNumber = 0;
        m_HPLost = 0;
        m_IsNewMove = false;
        m_IsActiveButton = true;
        f_SetFreeze(false);

        m_ManaSupporter.f_ResetCurrentMana();

        m_UserSkillController.f_StartNewGame();
        cDataManager.Instance.m_FriendDataManager.f_Helper_CleanAll();
        m_MoveTimeSupporter.f_ResetValuesForRetry();
        m_MoveTimeSupporter.f_Time_Pause();

        // Empties the score bar by scaling its x to 0.
        m_GameObject_Score_Scroll.transform.localScale = new Vector3(0f, 1f, 1f);
        cTextController t_Score = m_GameObject_Score.GetComponent<cTextController>();
        t_Score.f_SetText(m_ScoreNumber.ToString());

        GAMEPLAY_DATA t_Data = cDataManager.Instance.m_GameplayDataManager.f_GetData_PlayingLevel();
        m_ScoreNumber_1Star = t_Data.m_GoalStar1;
        m_ScoreNumber_2Star = t_Data.m_GoalStar2;
        m_ScoreNumber_3Star = t_Data.m_GoalStar3;

        m_GameObject_Star1.SetActive(false);
        m_GameObject_Star2.SetActive(false);
        m_GameObject_Star3.SetActive(false);

        m_MonsterSkillController.f_StartNewGame();
        f_UpdateCollectCountAndBossHP();

        //ENABLE BOOSTERS
        m_BoosterSupporter.f_SetActive(true);

        f_AddMana(0);
        foreach (Transform child in m_GameObject_Gameplay.transform)
        {
            switch (child.name)
            {
                case "btn3_skill0":
                case "btn3_skill1":
                case "btn3_skill2":
                    // Characters 10 onward of btn3_skillN are the slot digit, so btn3_skill2 gives
                    // 2, which indexes m_SkillID_Array.
                    int t_ButtonID = int.Parse(child.name.Substring(10));
                    m_UserSkillController.f_SetButtonGameObject(child.gameObject, t_ButtonID);
                    //REPLACE SKILL
                    int t_SkillID = m_SkillID_Array[t_ButtonID];
                    // Slot value -1 means no skill selected. Unlike loading, retry then sets the
                    // placeholder sprite skill_022empty.
                    if (t_SkillID != -1)
                    {
                        int t_SkillLevel = cDataManager.Instance.m_UserSkillDataManager.f_GetLevelSkillID(t_SkillID);
                        SpriteRenderer t_SpriteRenderer1 = child.gameObject.GetComponent<SpriteRenderer>();
                        t_SpriteRenderer1.sprite = cResourceController.Instance.f_LoadSprite(cConverter.Instance.f_ConvertSkillToSpriteName(t_SkillID, t_SkillLevel));
                    }
                    else
                    {
                        SpriteRenderer t_SpriteRenderer2 = child.gameObject.GetComponent<SpriteRenderer>();
                        t_SpriteRenderer2.sprite = cResourceController.Instance.f_LoadSprite("skill_022empty");
                    }
                    break;
            }
        }

        cSoundController.Instance.f_PlayMusic("ingame_bg", false);

        m_GS_State = GS_STATE.GAMEPLAY;
    }
    public void f_Unload()
    {
        // Leaving GAMEPLAY first stops Update and FixedUpdate before the objects they use are
        // destroyed.
        m_GS_State = GS_STATE.AT_ANOTHER_GAMESTATE;
        Destroy(m_GameObject_Gameplay);
        m_GameObject_Gameplay = null;
        Destroy(m_GameObject_Monster);
        m_GameObject_Monster = null;
        // After this m_Map is null, so play cannot resume until f_Loading runs again from step 0.
        m_Map.f_Unload();
        m_Map = null;
        for (int x = 0; x < cGlobalSettings.Instance.m_BoardColumns; x++)
        {
            for (int y = 0; y < cGlobalSettings.Instance.m_BoardRows; y++)
            {
                // Cells may be empty, so only existing gems are destroyed. They are removed
                // without spawning replacements or effects.
                if (m_GemMatrix[x, y] != null)
                {
                    m_GemMatrix[x, y].f_Destroy_Force_Without_Generate_New_And_Effect();
                    m_GemMatrix[x, y] = null;
                }
            }
        }
        for (int x = 0; x < m_GameObject_BringDownItemIndicator_List.Count; x++)
        {
            Destroy(m_GameObject_BringDownItemIndicator_List[x]);
        }
        m_GameObject_BringDownItemIndicator_List.Clear();

        m_DestroyController.f_UnloadResource();

        // Releases every pooled object and cached asset loaded during play, then stops all music.
        cEffectController.Instance.f_Exit();
        cResourceController.Instance.f_DestroyAllOfGameObject();
        cResourceController.Instance.f_UnloadAllGameObjectFromPool();
        cResourceController.Instance.f_UnloadAllPrefab();
        cResourceController.Instance.f_UnloadAllParticle();
        cResourceController.Instance.f_UnloadAllAnimatorController();
        cResourceController.Instance.f_UnloadAllTexture2D();
        cResourceController.Instance.f_UnloadAllSprite();
        cSoundController.Instance.f_StopAllMusic();
    }
    void OnGUI()
    {
        // Draws the label only while the cheat PAUSE state is active.
        if (m_GameState == GAME_STATE.PAUSE)
        {
            GUI.Label(new Rect(10, 10, 200, 50), "CHEATING");
        }
    }
    void Update()
    {
        // Nothing runs while loading or after unload.
        if (m_GS_State != GS_STATE.GAMEPLAY)
        {
            return;
        }
        switch (m_GameState)
        {
            case GAME_STATE.STEP01_RESETING_PARAMETERS:
                {
                    // Each frame in STEP01 runs one retry step. With counter 0→1 the frame does
                    // nothing, 1 runs step 1, 2 runs step 2, and 3 switches to STEP02, so the
                    // board rebuild starts on the fifth frame after f_Retry.
                    if (m_RetrySteps == 1)
                    {
                        f_Retry_Step1();
                    }
                    else if (m_RetrySteps == 2)
                    {
                        f_Retry_Step2();
                    }
                    else if (m_RetrySteps == 3)
                    {
                        f_ChangeState(GAME_STATE.STEP02_INIT_NEW_GAME);
                    }
                    m_RetrySteps++;
                }
                break;
            case GAME_STATE.STEP02_INIT_NEW_GAME:
                {
                    f_InitNewGame();
                }
                break;
            case GAME_STATE.STEP04_USER_DRAG_AND_DROP:
                {
                    // Set by the fade-in callback. The first drag frame after it moves the new
                    // monster from its parked spot to the marker and restarts the monster skill
                    // controller.
                    if(m_FadeInBug)
                    {
                        m_FadeInBug = false;
                        m_GameObject_Monster.transform.position = m_MonsterXPosition;
                        m_MonsterSkillController.f_StartNewGame();
                    }
                    // Pool upkeep and dialog prefab reloads run every idle frame, even when a
                    // dialog blocks input.
                    cResourceController.Instance.f_AutoLoadGameObjectToPool();
                    cDialogController.Instance.f_Public_ReloadDialogPrefab();
                    cResourceController.Instance.f_AutoDestroyGameObject();
                    // An open dialog skips input, the time check and the hint check. The break
                    // only leaves the switch, so the time update after it still runs.
                    if (cDialogController.Instance.f_HasDialog())
                    {
                        break;
                    }
                    if (m_MoveTimeSupporter.isTimeMode)
                    {
                        // In time mode the countdown is advanced here so running out ends the game
                        // while the player is idle.
                        m_MoveTimeSupporter.f_Time_Upgrade();
                        if (m_MoveTimeSupporter.isDone)
                        {
                            // Time ran out during drag: the failure is recorded with the current
                            // score, results are sent, and the state moves to END_GAME, which does
                            // no per-frame work.
                            cDataManager.Instance.f_FailedGame(m_ScoreNumber);
                            f_ProcessUserFailed();
                            f_ChangeState(GAME_STATE.STEP21_END_GAME);
                            break;
                        }
                    }
                    // Once the idle delay passes, this frame shows hints or starts a shuffle
                    // instead of reading input.
                    if (Time.time - m_StartToHintTime >= m_HintTime)
                    {
                        f_ProcessHints();
                        break;
                    }
                    f_UserDragAndDrop();
                }
                break;

            case GAME_STATE.STEP07_CHECK_CONDITION:
                {
                    // Reached after the forward swap animation. A match goes to destroy with the
                    // timer paused; no match plays the swap back in STEP06.
                    if (f_ProcessAfterDragAndDrop())
                    {
                        f_ChangeState(GAME_STATE.STEP08_DESTROY_AND_DROP);
                        m_MoveTimeSupporter.f_Time_Pause();
                    }
                    else
                    {
                        f_ChangeState(GAME_STATE.STEP06_SWAP_GEM_TIME2);
                    }
                }
                break;
            case GAME_STATE.STEP08_DESTROY_AND_DROP:
                {
                    // Dropping runs before destroying each frame. Once the destroy controller
                    // reports done, the next state is chosen; pool upkeep follows in the same
                    // frame.
                    m_DroppingController.f_Update();
                    m_DestroyController.f_Update();
                    if (m_DestroyController.f_IsDestroyDone())
                    {
                        f_ProcessAfterDestroyAndDroppingDone();
                    }
                    cResourceController.Instance.f_AutoLoadGameObjectToPool();
                    cDialogController.Instance.f_Public_ReloadDialogPrefab();
                    cResourceController.Instance.f_AutoDestroyGameObject();
                }
                break;
            case GAME_STATE.STEP10_USE_ITEM:
                {
                    // Waits for a board click that uses the selected booster.
                    f_UseItem();
                } break;
            case GAME_STATE.STEP13_USER_PLAY_SKILL:
                {
                    // The user skill controller drives its own skill until its callback changes
                    // state.
                    m_UserSkillController.f_Update();
                } break;
            case GAME_STATE.STEP14_USER_PLAY_DOUBLE_CLICK:
                {
                    f_UserPlaySkillDoubleClick();
                } break;
            case GAME_STATE.STEP20_CHANGE_POSITION:
                {
                    f_ChangePosition();
                } break;
            case GAME_STATE.PAUSE:
                {
                    // While paused by the cheat button, clicks edit gems instead of swapping.
                    f_Cheat();
                } break;
        }
        // Time mode advances the timer in every state except the ready-go effect.
        if(m_MoveTimeSupporter.isTimeMode && m_GameState!=GAME_STATE.STEP03_READY_GO_EFFECT)
        {
            m_MoveTimeSupporter.f_Time_Upgrade();
        }
    }
    void FixedUpdate()
    {
        if (m_GS_State != GS_STATE.GAMEPLAY)
        {
            return;
        }
        // Swap animations run in FixedUpdate, so their fixed pixel steps take the same real time
        // at any frame rate.
        switch (m_GameState)
        {
            case GAME_STATE.STEP05_SWAP_GEM_TIME1:
                {
                    f_SwapGemTime1();
                } break;
            case GAME_STATE.STEP06_SWAP_GEM_TIME2:
                {
                    f_SwapGemTime2();
                } break;
        }
    }

    //FOR COLLECT TARGET AND BOSS HP
    public void f_UpdateCollectCountAndBossHP()
    {
        // Collect mode derives HP lost from target progress. Score mode uses m_HPLost, which
        // f_AddScoreNumber fills.
        int t_HPLost = 0;
        if (m_IsScoreTargetType == false)
        {
            List<COLLECT_DATA> t_CollectDataList = cDataManager.Instance.m_GameplayDataManager.f_GetCurrentCollectDataList();
            List<BRING_DOWN_ITEM_DATA> t_BringDownItemDataList = cDataManager.Instance.m_GameplayDataManager.f_GetCurrentBringDownItemDataList();
            //TempDictionary
            Dictionary<string, int> t_TempDictionary = new Dictionary<string, int>();
            for (int t_CollectIndex = 0; t_CollectIndex < t_CollectDataList.Count; t_CollectIndex++)
            {
                //COUNT_NUMBER
                int t_CountNumber = t_CollectDataList[t_CollectIndex].m_TotalNumber - t_CollectDataList[t_CollectIndex].m_CollectedNumber;
                if (t_CountNumber < 0)
                {
                    t_CountNumber = 0;
                }
                //COLLECTED_NUMBER
                int t_CollectedNumber = t_CollectDataList[t_CollectIndex].m_CollectedNumber > t_CollectDataList[t_CollectIndex].m_TotalNumber ? t_CollectDataList[t_CollectIndex].m_TotalNumber : t_CollectDataList[t_CollectIndex].m_CollectedNumber;

                // Label keys follow the order used when the icons were built: collect targets take
                // indices 0..n-1.
                t_TempDictionary.Add("txt_target_number" + t_CollectIndex, t_CountNumber);

                //FOR BOSS HP
                t_HPLost += cConverter.Instance.f_ConvertCollectTypeToHP(t_CollectDataList[t_CollectIndex].m_CollectType) * t_CollectedNumber;
            }
            for (int t_BringDownItemIndex = 0; t_BringDownItemIndex < t_BringDownItemDataList.Count; t_BringDownItemIndex++)
            {
                //COUNT_NUMBER
                int t_CountNumber = t_BringDownItemDataList[t_BringDownItemIndex].m_TotalNumber - t_BringDownItemDataList[t_BringDownItemIndex].m_CollectedNumber;
                if (t_CountNumber < 0)
                {
                    t_CountNumber = 0;
                }
                //COLLECTED_NUMBER
                int t_CollectedNumber = t_BringDownItemDataList[t_BringDownItemIndex].m_CollectedNumber > t_BringDownItemDataList[t_BringDownItemIndex].m_TotalNumber ? t_BringDownItemDataList[t_BringDownItemIndex].m_TotalNumber : t_BringDownItemDataList[t_BringDownItemIndex].m_CollectedNumber;

                // Bring-down targets continue the numbering after the collect targets, e.g. with 2
                // collect targets the first bring-down label is txt_target_number2.
                t_TempDictionary.Add("txt_target_number" + (t_CollectDataList.Count + t_BringDownItemIndex), t_CountNumber);

                //FOR BOSS HP
                t_HPLost += cConverter.Instance.f_ConvertCollectTypeToHP(t_BringDownItemDataList[t_BringDownItemIndex].m_CollectType) * t_CollectedNumber;
            }
            //Update GUI
            cTextController t_TextController;
            // Only children whose names are keys are updated; other children of the group keep
            // their text.
            foreach (Transform child in m_GameObject_CollectGroup.transform)
            {
                if (t_TempDictionary.ContainsKey(child.gameObject.name))
                {
                    t_TextController = child.GetComponent<cTextController>();
                    t_TextController.f_SetText(t_TempDictionary[child.gameObject.name].ToString());
                }
            }
        }
        else
        {
            t_HPLost = m_HPLost;
        }
        
        

        // Loss is clamped to full HP, and reaching it sets the monster dead.
        if (t_HPLost >= m_TotalHP)
        {
            t_HPLost = m_TotalHP;
            m_MonsterController.f_SetMonsterState(MONSTER_STATE.MONSTER_DEAD);
        }

        //UPDATE HP_MONSTER
        float t_MonsterHP = (float)t_HPLost / (float)m_TotalHP;
        //Text
        cTextController t_MonsterHP_Text = m_GameObject_HP_Text.GetComponent<cTextController>();
        if (t_MonsterHP_Text != null)
        {
            // Shows remaining percent rounded up: (1 - 0.308) * 100 = 69.2, which displays as
            // 70/100.
            t_MonsterHP_Text.f_SetText((Mathf.CeilToInt((1f - t_MonsterHP) * 100f)).ToString() + "/100");
        }
        
        //Scroll
        t_MonsterHP *= 0.98f;
        m_GameObject_HP.transform.localScale = new Vector3(t_MonsterHP, 1f, 1f);
    }

    //FOR UPDATE MANA WHEN USER PLAY SKILL
    public void f_UpdateManaWhenUserPlaySkill(int skillID)
    {
        // Charges the skill's mana cost by adding its negative. Unlike f_AddMana, it ignores the
        // freeze state and does not refresh the buttons.
        int t_Mana = cDataManager.Instance.m_UserSkillDataManager.f_GetMana(skillID);
        m_ManaSupporter.f_AddMana(-t_Mana);
    }

    //FOR ADD MANA
    public void f_AddMana(int mana)
    {
        // While the monster freeze is active all mana changes are dropped, including refunds and
        // the booster's 300.
        if (m_MonsterSkillController.f_IsFreeze())
        {
            return;
        }
        int t_CurrentMana = m_ManaSupporter.f_AddMana(mana);
        // The new mana total decides which skill buttons are shown as affordable.
        m_UserSkillController.f_ChangeButtonState_Mana(t_CurrentMana);
    }

    //For GUI
    public void f_ButtonUnClicked(string buttonName)
    {
        // The tutorial can veto any gameplay button before anything else happens.
        if (cTutorialController.Instance.f_CanProcessForGameplayButton(buttonName) == false)
        {
            return;
        }

        //for tutorial case left page
        if (cTutorialController.Instance.f_GetCurrentTutorial() == TUTORIAL_TYPE.T08_CLICK_SKILL_BUTTON_AND_PLAY_SKILL_BLACK_HOLE)
        {
            // During the black-hole tutorial, pressing the helper closes it; during the stun
            // tutorial, pressing skill slot 0 does.
            if (buttonName == "btn3_helper")
            {
                cTutorialController.Instance.f_TurnOffTutorial();
            }
        }
        else if (cTutorialController.Instance.f_GetCurrentTutorial() == TUTORIAL_TYPE.T20_PLAY_STUN_SKILL)
        {
            if (buttonName == "btn3_skill0")
            {
                cTutorialController.Instance.f_TurnOffTutorial();
            }
        }

        // Skill and helper buttons are always forwarded, and f_ProcessUserSkill itself ignores
        // them outside drag-and-drop. Any other button works only when no tutorial is active.
        if (buttonName.Contains("btn3_skill") || buttonName.Contains("btn3_helper")) // USER_SKILL
        {
            f_ClearHint();
            f_ProcessUserSkill(buttonName);
        }
        else if (cTutorialController.Instance.f_GetCurrentTutorial() == TUTORIAL_TYPE.NONE)
        {
            switch (buttonName)
            {
                case "btn2_power_magic":
                case "btn2_power_hammer":
                    {
                        // The booster supporter is told whether the game is idle and whether a
                        // booster is already selected. True enters item mode; false while in item
                        // mode cancels back to drag and resumes the timer.
                        if (m_BoosterSupporter.f_BoosterClicked(buttonName, m_GameState == GAME_STATE.STEP04_USER_DRAG_AND_DROP ? true : false, m_GameState == GAME_STATE.STEP10_USE_ITEM ? true : false))
                        {
                            f_ChangeState(GAME_STATE.STEP10_USE_ITEM);
                        }
                        else
                        {
                            if (m_GameState == GAME_STATE.STEP10_USE_ITEM)
                            {
                                f_ChangeState(GAME_STATE.STEP04_USER_DRAG_AND_DROP);
                                m_MoveTimeSupporter.f_Time_UnPause();
                            }
                        }
                    }
                    break;
                case "btn1_cheat":
                    {
                        googleAnalytics.LogEvent("BUTTON_ACTION_PHASE", "CLICK", "BTN_CHEAT", 0);
                        // The cheat button toggles PAUSE, but only from drag-and-drop, and
                        // unpauses the timer when leaving.
                        if (m_GameState == GAME_STATE.PAUSE)
                        {
                            f_ChangeState(GAME_STATE.STEP04_USER_DRAG_AND_DROP);
                            m_MoveTimeSupporter.f_Time_UnPause();
                        }
                        else if (m_GameState == GAME_STATE.STEP04_USER_DRAG_AND_DROP)
                        {
                            f_ChangeState(GAME_STATE.PAUSE);
                        }
                    }
                    break;
                case "btn1_igm":
                    {
                        // The menu is ignored while buttons are disabled or a tutorial shows.
                        // Normal levels get the standard menu; every other mode gets the battle
                        // menu.
                        if (m_IsActiveButton == false)
                        {
                            break;
                        }
                        if (cTutorialController.Instance.f_IsHasTutorial())
                        {
                            break;
                        }
                        googleAnalytics.LogEvent("BUTTON_ACTION_PHASE", "CLICK", "BTN_IN_GAME_MENU", 0);
                        if (cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.NORMAL)
                        {
                            cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.IN_GAME_MENU);
                        }
                        else
                        {
                            cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.IN_GAME_MENU_BATTLE);
                        }
                    }
                    break;
            }
        }
    }

    //For Particle
    public void f_ParticleDone(string particleName)
    {
    }

    //public for UserSkillController
    public void f_AddScoreNumber(int score)
    {
        // Each star compares the old and new score against its goal, so it fires exactly once even
        // when one addition crosses several goals. With goals 1000/2000/3000, going from 900 to
        // 2100 lights stars 1 and 2 only.
        if (m_ScoreNumber < m_ScoreNumber_1Star && m_ScoreNumber + score >= m_ScoreNumber_1Star)
        {
            cSoundController.Instance.f_PlayMusic("star_score_milestone",true);
            m_GameObject_Star1.SetActive(true);
            cDataManager.Instance.m_StarManager.f_SetStarPlayingLevelWhenPlaying(STAR_TYPE.STAR_1);
            cEffectController.Instance.f_Switch_Black_Star_Particle_Effect(m_GameObject_Star1.transform.position, "particle_star1");
        }
        if (m_ScoreNumber < m_ScoreNumber_2Star && m_ScoreNumber + score >= m_ScoreNumber_2Star)
        {
            cSoundController.Instance.f_PlayMusic("star_score_milestone",true);
            m_GameObject_Star2.SetActive(true);
            cDataManager.Instance.m_StarManager.f_SetStarPlayingLevelWhenPlaying(STAR_TYPE.STAR_2);
            cEffectController.Instance.f_Switch_Black_Star_Particle_Effect(m_GameObject_Star2.transform.position, "particle_star2");
        }
        if (m_ScoreNumber < m_ScoreNumber_3Star && m_ScoreNumber + score >= m_ScoreNumber_3Star)
        {
            cSoundController.Instance.f_PlayMusic("star_score_milestone",true);
            m_GameObject_Star3.SetActive(true);
            cDataManager.Instance.m_StarManager.f_SetStarPlayingLevelWhenPlaying(STAR_TYPE.STAR_3);
            cEffectController.Instance.f_Switch_Black_Star_Particle_Effect(m_GameObject_Star3.transform.position, "particle_star3");
        }

        m_ScoreNumber += score;
        cTextController t_Score = m_GameObject_Score.GetComponent<cTextController>();
        t_Score.f_SetText(m_ScoreNumber.ToString());

        // In score mode every point also damages the monster, so the HP bar is refreshed on each
        // addition.
        if (m_IsScoreTargetType == true)
        {
            m_HPLost += score;
            f_UpdateCollectCountAndBossHP();
        }

        // Bar fill is score over the three-star goal, capped at 1, e.g. 2100 / 3000 = 0.7.
        float t_ScrollXScale = (float)m_ScoreNumber / (float)m_ScoreNumber_3Star;
        if (t_ScrollXScale > 1f)
        {
            t_ScrollXScale = 1f;
        }
        m_GameObject_Score_Scroll.transform.localScale = new Vector3(t_ScrollXScale, 1f, 1f);
    }

    //For Effect
    public void f_CollectGemEffect(Vector2i gemPosition, GEM_TYPE gemType)
    {
        // A gem flies to the monster only when its collect type is a target of the level, or in
        // score mode, where every collected gem hurts the monster.
        COLLECT_TYPE t_CollectType = cConverter.Instance.f_ConvertGemTypeToCollectType2(gemType);
        if (m_CollectInformationDic.ContainsKey(t_CollectType) || m_IsScoreTargetType == true)
        {
            cEffectController.Instance.f_Create_Collect_Gem_Effect(gemPosition, m_MonsterPosition, gemType, t_CollectType, new CallBackFunc_EffectCollectDone(f_CallBackFunc_EffectCollectDone));
        }
    }
    /// <summary>
    /// Map items fly only when their collect type is a target; score mode has no exception here.
    /// </summary>
    public void f_CollectMapItemEffect(Vector2i gemPosition, MAP_ITEM_TYPE pieceType)
    {
        COLLECT_TYPE t_CollectType = cConverter.Instance.f_ConvertPieceTypeToCollectType(pieceType);
        if (m_CollectInformationDic.ContainsKey(t_CollectType))
        {
            cEffectController.Instance.f_Create_Collect_Map_Item_Effect(gemPosition, m_MonsterPosition, t_CollectType, new CallBackFunc_EffectCollectDone(f_CallBackFunc_EffectCollectDone));
        }
    }
    //Public for Update Booster values
    public void f_UpgradeBoosterValues()
    {
        // Refreshes the booster counts shown on screen.
        m_BoosterSupporter.f_UpgradeValues();
    }
    //Public for User Buy More Move After use 5 money
    public void f_BuyMoreMoveAndContinue()
    {
        // The state must be drag-and-drop before f_SetActiveButtons(true) runs, because enabling
        // is refused in any other state.
        cMonsterSkillController.Instance.f_ContinueMonsterFromMoreMove();
        // Adds exactly 5 moves and continues the game.
        m_MoveTimeSupporter.f_Move_AddMoreAndContinueGame(5);
        f_ChangeState(GAME_STATE.STEP04_USER_DRAG_AND_DROP);
        m_MoveTimeSupporter.f_Time_UnPause();
        m_StartToHintTime = Time.time;
        f_SetActiveButtons(true);
    }

    //Check Get time gem
    public bool f_IsGetTimeGem()
    {
        // Forwards the time-gem query to the move/time supporter.
        return m_MoveTimeSupporter.f_IsGetTimeGem();
    }
    //Add More Time (+5 second)
    public void f_AddMoreTime(cGem gem)
    {
        // The effect starts one gem width right of the gem's top-left corner. The 5 seconds are
        // only added when the effect's callback fires.
        Vector2i t_Position = new Vector2i(gem.positionTopLeft.x + m_GemSize.width, gem.positionTopLeft.y);
        cEffectController.Instance.f_Add_5Sec_Effect(t_Position, m_TextPosition, new CallBackFunc_EffectDone(f_CallBackFunc_Add5SecEffectDone));
    }

    /// <summary>
    /// Se active all buttons on the screen
    /// </summary>
    /// <param name="active"></param>
    public void f_SetActiveButtons(bool active)
    {
        // Enabling is refused while a dialog is open, while any tutorial other than the stun
        // tutorial runs, or outside drag-and-drop. In that case nothing changes, including
        // m_IsActiveButton.
        if (active)
        {
            if (cDialogController.Instance.f_HasDialog())
            {
                return;
            }
            if (cTutorialController.Instance.f_GetCurrentTutorial() != TUTORIAL_TYPE.NONE && cTutorialController.Instance.f_GetCurrentTutorial() != TUTORIAL_TYPE.T20_PLAY_STUN_SKILL)
            {
                return;
            }
            if (m_GameState != GAME_STATE.STEP04_USER_DRAG_AND_DROP)
            {
                return;
            }
        }
        // Disabling always applies to boosters and skill buttons. Enabling skips the skill buttons
        // while the monster freeze is active, but still enables boosters.
        m_BoosterSupporter.f_SetActive(active);
        if (active == false || m_MonsterSkillController.f_IsFreeze() == false)
        {
            m_UserSkillController.f_SetActiveButtons(active);
        }
        m_IsActiveButton = active;
    }
    /// <summary>
    /// Public for monster SuperFreeze
    /// </summary>
    /// <param name="isFreeze"></param>
    public void f_SetFreeze(bool isFreeze)
    {
        // Shows or hides the first child named freeze on the board; if none exists nothing
        // happens.
        if (isFreeze)
        {
            foreach (Transform child in m_GameObject_Gameplay.transform)
            {
                if (child.name == "freeze")
                {
                    child.gameObject.SetActive(true);
                    break;
                }
            }
        }
        else
        {
            foreach (Transform child in m_GameObject_Gameplay.transform)
            {
                if (child.name == "freeze")
                {
                    child.gameObject.SetActive(false);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Process when user failed battle cause by skill monster
    /// </summary>

    public void f_FailByMonstersSkill()
    {
        // Monster-caused failure uses the same path as running out of time: record, send results,
        // END_GAME.
        cDataManager.Instance.f_FailedGame(m_ScoreNumber);
        f_ProcessUserFailed();
        f_ChangeState(GAME_STATE.STEP21_END_GAME);
    }
    /// <summary>
    /// User Exit Battle
    /// </summary>
    public void f_UserExitBattle()
    {
        // Leaving a battle as the challenged player deletes the challenge message locally, then on
        // the server.
        MESSAGE_INFO t_MessageInfo = cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetMessageInfo();
        cDataManager.Instance.m_MessageDataManager.f_DeleteMessage(t_MessageInfo.m_MessageID);

        // Random.Range with ints excludes the maximum, so an enemy score of 500 yields a score
        // from 0 to 498, always below the enemy's.
        m_ScoreNumber = UnityEngine.Random.Range(0, t_MessageInfo.m_Battle_EnemyScore - 1);

        ARGUMENTS t_Arguments = new ARGUMENTS();
        t_Arguments.f_Initiation();
        t_Arguments.f_Add("challenge_lose");
        // The challenge_lose argument makes the delete callback report an enemy win, then save and
        // show the battle-lose dialog.
        cNetworkController.Instance.f_DeleteMessage(t_MessageInfo.m_MessageID, new CallBackFunc_Action(f_CallbackAction_DeleteMessage), t_Arguments);
    }
    public void f_Public_ProcessBackkey()
    {
        // Back key uses the same gating and dialogs as the btn1_igm button.
        if (m_IsActiveButton == false)
        {
            return;
        }
        if (cTutorialController.Instance.f_IsHasTutorial())
        {
            return;
        }
        if (cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.NORMAL)
        {
            cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.IN_GAME_MENU);
        }
        else
        {
            cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.IN_GAME_MENU_BATTLE);
        }
    }
    private void f_ChangeState(GAME_STATE gamestate)
    {
        // Only assigns the state; pausing the timer and toggling buttons is left to each caller.
        m_GameState = gamestate;
    }
    private void f_ClonePrefabs()
    {
        // Board prefabs are shared by level groups. Normal level 45 uses 45 / 20 = 2 and element
        // level 9 uses 9 / 4 = 2, so both load gui_action_phase2; battles use the map ID.
        int t_PlayingLevel = cDataManager.Instance.m_GameplayDataManager.f_GetPlayingLevel();
        int t_Id = 0;
        switch (cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType())
        {
            case GAMEPLAY_DATA_TYPE.NORMAL:
                {
                    t_Id = t_PlayingLevel / 20;
                } break;
            case GAMEPLAY_DATA_TYPE.ELEMENT:
                {
                    t_Id = t_PlayingLevel / 4;
                } break;
            case GAMEPLAY_DATA_TYPE.BATTLE:
                {
                    t_Id = cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetMapID();
                } break;
        }
        m_GuiActionPhaseName = "gui_action_phase" + t_Id.ToString();
        m_GameObject_Gameplay = (GameObject)(Instantiate((GameObject)cResourceController.Instance.f_LoadPrefab(m_GuiActionPhaseName)));
        // Parented under parentGO so everything gameplay creates sits under one root.
        m_GameObject_Gameplay.transform.parent = parentGO.transform;
    }
    private void f_SubMoves()
    {
        // Consumes one move; called only for matched swaps outside time mode.
        m_MoveTimeSupporter.f_Move_Upgrade();
    }
    private void f_Add5Moves()
    {
        // No moves are added while the destroy controller is in its hurrah type.
        if (m_DestroyController.f_GetDestroyType() == DESTROY_TYPE.HURA_TYPE)
        {
            return;
        }
        else
        {
            m_MoveTimeSupporter.f_Move_AddMoreAndContinueGame(5);
        }
    }
    private void f_ReplaceSpriteInfo()
    {
        // Builds the target icons and counters from level data, binds named board children to
        // their supporters, places the monster and spaces the star marks.
        GameObject t_Score_Scoll = null;
        GAMEPLAY_DATA t_Data = cDataManager.Instance.m_GameplayDataManager.f_GetData_PlayingLevel();
        m_CollectInformationDic.Clear();
        Dictionary<string, Sprite> t_Sprite_Dictionary = new Dictionary<string, Sprite>();
        Dictionary<string, int> t_Number_Dictionary = new Dictionary<string, int>();
        Dictionary<string, COLLECT_TYPE> t_Temp_Dictionary = new Dictionary<string, COLLECT_TYPE>();
        // The group to show is picked by target count, e.g. 2 collect + 1 bring-down targets show
        // group_target3, whose slots are numbered 0..2.
        int t_Number_Of_Target = t_Data.m_CollectDataList.Count + t_Data.m_BringDownItemList.Count;
        // Starts at -1 and is pre-incremented, so the first target uses suffix 0.
        int t_Target_Count = -1;
        string t_GroupTargetName = "group_target" + t_Number_Of_Target;
        m_GameObject_CollectGroup = null;
        m_TotalHP = 0;
        m_IsScoreTargetType = false;

        // Copies the first three selected skill IDs into the button slots.
        int[] m_SelectedSkill = cDataManager.Instance.m_UserSkillDataManager.f_GetSelectedSkill();
        for (int i = 0; i < 3; i++)
        {
            m_SkillID_Array[i] = m_SelectedSkill[i];
        }

        //INIT DICTIONARY
        for (int t_CollectIndex = 0; t_CollectIndex < t_Data.m_CollectDataList.Count; t_CollectIndex++)
        {
            t_Target_Count++;
            string t_SpriteName = cConverter.Instance.f_ConvertCollectTypeToSpriteName(t_Data.m_CollectDataList[t_CollectIndex].m_CollectType);
            Sprite t_NewSprite = cResourceController.Instance.f_LoadSprite(t_SpriteName);
            t_Sprite_Dictionary.Add("gui_sprite_target" + t_Target_Count.ToString(), t_NewSprite);
            t_Temp_Dictionary.Add("gui_sprite_target" + t_Target_Count.ToString(), t_Data.m_CollectDataList[t_CollectIndex].m_CollectType);
            t_Number_Dictionary.Add("txt_target_number" + t_Target_Count.ToString(), t_Data.m_CollectDataList[t_CollectIndex].m_TotalNumber);
            //FOR BOSS

            m_TotalHP += cConverter.Instance.f_ConvertCollectTypeToHP(t_Data.m_CollectDataList[t_CollectIndex].m_CollectType) * t_Data.m_CollectDataList[t_CollectIndex].m_TotalNumber;
        }
        for (int t_BringDownItemIndex = 0; t_BringDownItemIndex < t_Data.m_BringDownItemList.Count; t_BringDownItemIndex++)
        {
            t_Target_Count++;
            string t_SpriteName = cConverter.Instance.f_ConvertCollectTypeToSpriteName(t_Data.m_BringDownItemList[t_BringDownItemIndex].m_CollectType);
            Sprite t_NewSprite = cResourceController.Instance.f_LoadSprite(t_SpriteName);
            t_Sprite_Dictionary.Add("gui_sprite_target" + t_Target_Count.ToString(), t_NewSprite);
            t_Temp_Dictionary.Add("gui_sprite_target" + t_Target_Count.ToString(), t_Data.m_BringDownItemList[t_BringDownItemIndex].m_CollectType);
            t_Number_Dictionary.Add("txt_target_number" + t_Target_Count.ToString(), t_Data.m_BringDownItemList[t_BringDownItemIndex].m_TotalNumber);
            //FOR BOSS
            m_TotalHP += cConverter.Instance.f_ConvertCollectTypeToHP(t_Data.m_BringDownItemList[t_BringDownItemIndex].m_CollectType) * t_Data.m_BringDownItemList[t_BringDownItemIndex].m_TotalNumber;
        }
        // With no collect or bring-down targets, the destroy controller is switched to score mode.
        // m_TotalHP becomes the number of the last SCORE_TARGET in the list; if there is none, the
        // HP stays 0.
        if (t_Number_Of_Target == 0)
        {
            m_DestroyController.f_SetScoreTargetType(true);
            for (int t_Index = 0; t_Index < t_Data.m_TargetDataList.Count; t_Index++)
            {
                if (t_Data.m_TargetDataList[t_Index].m_Type == TARGET_TYPE.SCORE_TARGET)
                {
                    m_IsScoreTargetType = true;
                    m_TotalHP = t_Data.m_TargetDataList[t_Index].m_Number;
                }
            }
        }
        //UPDATE GUI
        foreach (Transform child in m_GameObject_Gameplay.transform)
        {
            // Only the group matching this level's target count is activated; other groups keep
            // their prefab state.
            if (child.gameObject.name == t_GroupTargetName)
            {
                m_GameObject_CollectGroup = child.gameObject;
                child.gameObject.SetActive(true);
            }
            else
            {
                string t_Name = child.gameObject.name;
                switch (t_Name)
                {
                    case "gui_user_hp_mask":
                        {
                            m_MoveTimeSupporter.f_SetMoveTimeMask(child.gameObject);
                        } break;
                    case "txt_moves_number":
                        m_MoveTimeSupporter.f_SetTimeTextControll(child.GetComponent<cTextController>());
                        // Label pixel position: world x times pixels per unit plus 10 * scale, and
                        // world y negated.
                        m_TextPosition = new Vector2i((float)child.transform.position.x * cGlobalSettings.Instance.m_PixelPerUnit + cGlobalSettings.Instance._Scale * 10f, -(float)child.transform.position.y * cGlobalSettings.Instance.m_PixelPerUnit);
                        break;
                    case "skill_passive_icon":
                        {
                            m_MoveTimeSupporter.f_SetSubModeIcon(child.gameObject);
                        } break;
                    case "gui_monster_hp_mask":
                        {
                            m_GameObject_HP = child.gameObject;
                        }
                        break;
                    case "txt_hp":
                        {
                            m_GameObject_HP_Text = child.gameObject;
                        } break;
                    case "gui_mana_mask":
                        {
                            m_ManaSupporter.f_SetManaGameObject(child.gameObject);
                            break;
                        }
                    case "txt_mp":
                        {
                            m_ManaSupporter.f_SetManaTextGameObject(child.gameObject);
                            m_ManaSupporter.f_SetManaText(cGlobalSettings.Instance.m_TotalMana.ToString());
                        }
                        break;
                    case "txt_scores_number":
                        {
                            m_GameObject_Score = child.gameObject;
                        }
                        break;
                    case "gui_ingame_star1":
                        {
                            m_GameObject_Star1 = child.gameObject;
                        }
                        break;
                    case "gui_ingame_star2":
                        {
                            m_GameObject_Star2 = child.gameObject;
                        }
                        break;
                    case "gui_ingame_star3":
                        {
                            m_GameObject_Star3 = child.gameObject;
                        }
                        break;
                    case "monsterx":
                        {
                            int t_PlayingLevel = cDataManager.Instance.m_GameplayDataManager.f_GetPlayingLevel();
                            MONSTER_SKILL_INFO t_MonsterSkillInfo = cDataManager.Instance.m_GameplayDataManager.f_GetMonsterSkillInfo(t_PlayingLevel);
                            m_MonsterName = string.Empty;
                            m_MonsterName = "monster" + t_MonsterSkillInfo.m_MonsterID.ToString();
                            // A monster is instantiated only when none exists, so loading and
                            // retry (after f_Retry destroys it) create one, while later calls
                            // reuse it.
                            if (m_GameObject_Monster == null)
                            {
                                m_GameObject_Monster = (GameObject)(Instantiate((GameObject)cResourceController.Instance.f_LoadPrefab(m_MonsterName)));
                                m_GameObject_Monster.transform.localScale = new Vector3(cGlobalSettings.Instance._Scale, cGlobalSettings.Instance._Scale, 1f);
                            }
                            m_MonsterXPosition = child.transform.position;
                            m_GameObject_Monster.transform.parent = parentGO.transform;
                            m_GameObject_Monster.transform.position = child.gameObject.transform.position;

                            GameObject t_GameObject_Monster = null;
                            // If several children are named monster, the last one found is used.
                            foreach (Transform t_Child in m_GameObject_Monster.transform)
                            {
                                if (t_Child.name == "monster")
                                {
                                    t_GameObject_Monster = t_Child.gameObject;
                                }
                            }

                            // Pixel anchor offset from the monster child by 30 * scale right and
                            // 60 * scale up. With 100 pixels per unit and scale 1, a child at
                            // (1.5, 2.0) gives (180, -260).
                            m_MonsterPosition = new Vector2i((float)t_GameObject_Monster.transform.position.x * cGlobalSettings.Instance.m_PixelPerUnit + 30f * cGlobalSettings.Instance._Scale, -(float)t_GameObject_Monster.transform.position.y * cGlobalSettings.Instance.m_PixelPerUnit - 60f * cGlobalSettings.Instance._Scale);
                            m_UserSkillController.f_SetMonsterGameObject(t_GameObject_Monster);
                            m_MonsterSkillController.f_SetMonsterGameObject(t_GameObject_Monster);
                            m_MonsterSkillController.f_SetMonsterName(m_MonsterName);
                            m_MonsterController = t_GameObject_Monster.GetComponent<cMonsterEffectController>();
                            m_MonsterSkillController.f_SetMonsterEffectController(m_MonsterController);
                        }
                        break;
                    case "btn2_power_hammer":
                        {
                            m_BoosterSupporter.f_SetBoosterButtons(child.gameObject, BOOSTER_TYPE.HAMMER);
                        }
                        break;
                    case "btn2_power_magic":
                        {
                            m_BoosterSupporter.f_SetBoosterButtons(child.gameObject, BOOSTER_TYPE.MAGIC_GEM);
                        }
                        break;
                    case "txt_powerup_hammer":
                        {
                            m_BoosterSupporter.f_SetBoosterTxt(child.gameObject, BOOSTER_TYPE.HAMMER);
                        }
                        break;
                    case "txt_powerup_magic":
                        {
                            m_BoosterSupporter.f_SetBoosterTxt(child.gameObject, BOOSTER_TYPE.MAGIC_GEM);
                        }
                        break;
                    // At load, slots with skill ID -1 keep the prefab's sprite; only retry step 2
                    // sets the empty placeholder.
                    case "btn3_skill0":
                        {
                            int t_ButtonID = int.Parse(child.name.Substring(10));
                            m_UserSkillController.f_SetButtonGameObject(child.gameObject, t_ButtonID);
                            //REPLACE SKILL
                            int t_SkillID = m_SkillID_Array[t_ButtonID];
                            if (t_SkillID != -1)
                            {
                                int t_SkillLevel = cDataManager.Instance.m_UserSkillDataManager.f_GetLevelSkillID(t_SkillID);
                                SpriteRenderer t_SpriteRenderer1 = child.gameObject.GetComponent<SpriteRenderer>();
                                t_SpriteRenderer1.sprite = cResourceController.Instance.f_LoadSprite(cConverter.Instance.f_ConvertSkillToSpriteName(t_SkillID, t_SkillLevel));
                            }
                            break;
                        }
                    case "btn3_skill1":
                        {
                            int t_ButtonID = int.Parse(child.name.Substring(10));
                            m_UserSkillController.f_SetButtonGameObject(child.gameObject, t_ButtonID);
                            //REPLACE SKILL
                            int t_SkillID = m_SkillID_Array[t_ButtonID];
                            if (t_SkillID != -1)
                            {
                                int t_SkillLevel = cDataManager.Instance.m_UserSkillDataManager.f_GetLevelSkillID(t_SkillID);
                                SpriteRenderer t_SpriteRenderer1 = child.gameObject.GetComponent<SpriteRenderer>();
                                t_SpriteRenderer1.sprite = cResourceController.Instance.f_LoadSprite(cConverter.Instance.f_ConvertSkillToSpriteName(t_SkillID, t_SkillLevel));
                            }
                        }
                        break;
                    case "btn3_skill2":
                        {
                            int t_ButtonID = int.Parse(child.name.Substring(10));
                            m_UserSkillController.f_SetButtonGameObject(child.gameObject, t_ButtonID);
                            //REPLACE SKILL
                            int t_SkillID = m_SkillID_Array[t_ButtonID];
                            if (t_SkillID != -1)
                            {
                                int t_SkillLevel = cDataManager.Instance.m_UserSkillDataManager.f_GetLevelSkillID(t_SkillID);
                                SpriteRenderer t_SpriteRenderer1 = child.gameObject.GetComponent<SpriteRenderer>();
                                t_SpriteRenderer1.sprite = cResourceController.Instance.f_LoadSprite(cConverter.Instance.f_ConvertSkillToSpriteName(t_SkillID, t_SkillLevel));
                            }
                        }
                        break;
                    case "btn3_helper":
                        {
                            m_UserSkillController.f_SetButtonHelperGameObject(child.gameObject);
                            SpriteRenderer t_SpriteRenderer1 = child.gameObject.GetComponent<SpriteRenderer>();
                            // The helper button shows the helper's skill sprite at the helper's
                            // level, or the empty placeholder when no helper was chosen.
                            if (cDataManager.Instance.m_FriendDataManager.f_HasHelper())
                            {
                                FRIEND_INFO t_HelperInfo = cDataManager.Instance.m_FriendDataManager.f_GetHelperInfo();
                                t_SpriteRenderer1.sprite = cResourceController.Instance.f_LoadSprite(cConverter.Instance.f_ConvertSkillToSpriteName(t_HelperInfo.m_SkillID, t_HelperInfo.m_SkillLevel));
                            }
                            else
                            {
                                t_SpriteRenderer1.sprite = cResourceController.Instance.f_LoadSprite("skill_022empty");
                            }
                        }
                        break;
                    case "skill_monster":
                        {
                            m_MonsterSkillController.f_SetBoardEffect(child.gameObject);
                        } break;
                    case "skill_player":
                        {
                            m_UserSkillController.f_SetBoardEffect(child.gameObject);
                        } break;
                    case "effect_blackhole":
                        {
                            m_UserSkillController.f_SetBlackHoleEffect(child.gameObject);
                        } break;
                    case "group_target_score":
                        {
                            // Depends on score mode having been decided before this loop.
                            if (m_IsScoreTargetType == true)
                            {
                                child.gameObject.SetActive(true);
                                foreach (Transform gui_group_target_child in child.gameObject.transform)
                                {
                                    if (gui_group_target_child.name == "txt_target_number")
                                    {
                                        m_ScoreTargetTextCtrl = gui_group_target_child.GetComponent<cTextController>();
                                        // The score-target label starts at the full score target.
                                        m_ScoreTargetTextCtrl.f_SetText(m_TotalHP.ToString());
                                        break;
                                    }
                                }
                            }
                        } break;
                    case "txt_287_moves":
                        {
                            // Time mode hides the moves label and shows the time label; in move
                            // mode both keep their prefab visibility.
                            if (m_MoveTimeSupporter.isTimeMode)
                            {
                                child.gameObject.SetActive(false);
                            }
                        } break;
                    case "txt_348_time":
                        {
                            if (m_MoveTimeSupporter.isTimeMode)
                            {
                                child.gameObject.SetActive(true);
                            }
                        } break;
                    case "skill_passive_marker":
                        {
                            cUserSkillController.Instance.f_SetPassiveSkillUnitPosition(child.position);
                        } break;
                    case "monster_skill_prepare_marker":
                        {
                            cMonsterSkillController.Instance.f_SetMonsterPrepareUnitPosition(child.position);
                        } break;
                    case "gui_score_box":
                        {
                            t_Score_Scoll = child.gameObject;
                        } break;
                    case "btn1_cheat":
                        {
                            // The cheat button stays visible only when the global cheat setting is
                            // true.
                            if(cGlobalSettings.Instance.m_Cheat!=true)
                            {
                                child.gameObject.SetActive(false);
                            }

                        } break;
                }
            }
        }
        // Refreshes booster counts after their buttons and texts were bound in the loop above.
        m_BoosterSupporter.f_UpgradeValues();
        // In collect mode each icon slot gets its target's sprite and is registered with its pixel
        // position and Animator. Each number slot gets its starting total.
        if (t_Number_Of_Target > 0)
        {
            m_IsScoreTargetType = false;
            m_DestroyController.f_SetScoreTargetType(false);
            // Needs the matching group_targetN child found in the loop above.
            foreach (Transform child in m_GameObject_CollectGroup.transform)
            {
                if (t_Sprite_Dictionary.ContainsKey(child.gameObject.name))
                {
                    //SET SPRITE
                    SpriteRenderer t_Sprite = child.gameObject.GetComponent<SpriteRenderer>();
                    t_Sprite.sprite = t_Sprite_Dictionary[child.gameObject.name];
                    //SET COLLECT INFO
                    Vector3 t_Position = child.gameObject.transform.position;
                    COLLECT_TYPE t_CollectType = t_Temp_Dictionary[child.gameObject.name];
                    Vector2i t_Position_D = new Vector2i(t_Position.x * cGlobalSettings.Instance.m_PixelPerUnit, -t_Position.y * cGlobalSettings.Instance.m_PixelPerUnit);
                    COLLECT_INFORMATION t_CollectInformation = new COLLECT_INFORMATION();
                    t_CollectInformation.m_Position = t_Position_D;
                    t_CollectInformation.m_Animator = child.gameObject.GetComponent<Animator>();
                    m_CollectInformationDic.Add(t_CollectType, t_CollectInformation);
                }
                else
                    if (t_Number_Dictionary.ContainsKey(child.gameObject.name))
                    {
                        cTextController t_TextController;
                        t_TextController = child.GetComponent<cTextController>();
                        t_TextController.f_SetText(t_Number_Dictionary[child.gameObject.name].ToString());
                    }
            }
        }
        // Places star marks along the score bar by goal ratio. The bar runs from
        // gui_48_one_star_dummy (held in t_ThreeStar) to gui_47_three_star (held in t_FullScore),
        // as named.
        if (t_Score_Scoll != null)
        {
            GameObject t_FullScore = null;
            GameObject t_OneStar = null;
            GameObject t_TwoStar = null;
            GameObject t_ThreeStar = null;

            foreach (Transform child in t_Score_Scoll.transform)
            {
                switch (child.name)
                {
                    case "gui_50_score_full":
                        {
                            m_GameObject_Score_Scroll = child.gameObject;
                        } break;
                    case "gui_48_one_star":
                        {
                            t_OneStar = child.gameObject;
                        } break;
                    case "gui_48_one_star_dummy":
                        {
                            t_ThreeStar = child.gameObject;
                        } break;
                    case "gui_49_two_star":
                        {
                            t_TwoStar = child.gameObject;
                        } break;
                    case "gui_47_three_star":
                        {
                            t_FullScore = child.gameObject;
                        } break;
                }
            }
            Vector3 t_TwoStarPosition = t_TwoStar.transform.position;
            Vector3 t_FullStarPosition = t_FullScore.transform.position;
            Vector3 t_ThreeStarPosition = t_ThreeStar.transform.position;
            float t_Star1 = t_Data.m_GoalStar1;
            float t_Star2 = t_Data.m_GoalStar2;
            float t_Star3 = t_Data.m_GoalStar3;

            Vector3 t_NewStarOnePosition = t_ThreeStarPosition;
            // With start x 0, end x 4 and goals 1000/2500/5000, star one goes to 0 + 4 * 0.2 = 0.8
            // and star two to 2.0; the third mark is not moved.
            t_NewStarOnePosition.x = t_ThreeStarPosition.x + (t_FullStarPosition.x - t_ThreeStarPosition.x) * (t_Star1 / t_Star3);
            t_OneStar.transform.position = t_NewStarOnePosition;

            Vector3 t_NewStarTwoPosition = t_TwoStarPosition;
            t_NewStarTwoPosition.x = t_ThreeStarPosition.x + (t_FullStarPosition.x - t_ThreeStarPosition.x) * (t_Star2 / t_Star3);
            t_TwoStar.transform.position = t_NewStarTwoPosition;
        }
    }
    private void f_GenerateBringDownItemIndicator()
    {
        // Indicators appear only when some target is BRING_DOWN_ITEM; that type alone sets level
        // 3, and the other types can only raise to 2 or 1.
        GAMEPLAY_DATA t_Data = cDataManager.Instance.m_GameplayDataManager.f_GetData_PlayingLevel();
        int t_MaxLevel = 0;
        for (int t_Index = 0; t_Index < t_Data.m_TargetDataList.Count; t_Index++)
        {
            if (t_Data.m_TargetDataList[t_Index].m_Type == TARGET_TYPE.BRING_DOWN_ITEM)
            {
                t_MaxLevel = 3;
            }
            if (t_Data.m_TargetDataList[t_Index].m_Type == TARGET_TYPE.COLLECT_MAP_ITEMS)
            {
                if (t_MaxLevel < 2)
                {
                    t_MaxLevel = 2;
                }
            }
            if (t_Data.m_TargetDataList[t_Index].m_Type == TARGET_TYPE.TIME)
            {
                if (t_MaxLevel < 1)
                {
                    t_MaxLevel = 1;
                }
            }
        }
        if (t_MaxLevel != 3)
        {
            return;
        }
        for (int x = 0; x < m_BoardSize.width; x++)
        {
            // Each column is scanned from the bottom row upward, and one indicator is placed under
            // its lowest non-space cell before breaking to the next column.
            for (int y = m_BoardSize.height - 1; y >= 0; y--)
            {
                if (m_Map.f_IsSpaceType(x, y) == false)
                {
                    GameObject t_GameObject = (GameObject)(Instantiate((GameObject)cResourceController.Instance.f_LoadPrefab("gui_bring_down_indicator")));
                    Vector2i t_Position = m_PositionController.f_ConvertLocationToPosition(new Vector2i(x, y));
                    // Moves from the cell's top-left to its bottom center, e.g. top-left (100,
                    // 300) with an 80 by 80 gem gives (140, 380).
                    t_Position.x += m_GemSize.width / 2;
                    t_Position.y += m_GemSize.height;
                    // Converts pixels to world units and flips y: (140, 380) at 100 pixels per
                    // unit becomes (1.4, -3.8).
                    Vector2 t_Position_M = new Vector2((float)t_Position.x / (float)cGlobalSettings.Instance.m_PixelPerUnit, -(float)t_Position.y / (float)cGlobalSettings.Instance.m_PixelPerUnit);
                    t_GameObject.transform.position = t_Position_M;
                    t_GameObject.transform.localScale = new Vector3(cGlobalSettings.Instance._Scale, cGlobalSettings.Instance._Scale, 1f);
                    t_GameObject.transform.parent = parentGO.transform;
                    m_GameObject_BringDownItemIndicator_List.Add(t_GameObject);
                    break;
                }
            }
        }
    }
    private void f_InitNewGame()
    {
        // Builds or refills the gems first, because every controller set below receives this grid.
        f_FirstTimeSetGemMatrix();

        m_RuleChecker.f_SetMap(m_Map);

        m_DestroyController.f_InitNewGame(m_Map);
        m_DestroyController.f_SetGemMatrix(m_GemMatrix);

        m_BejeweledController.f_SetMap(m_Map);
        m_BejeweledController.f_SetGemMatrix(m_GemMatrix);

        m_UserSkillController.f_SetGemMatrix(m_GemMatrix);
        m_UserSkillController.f_Setmap(m_Map);
        m_MonsterSkillController.f_SetGemMatrix(m_GemMatrix);
        m_MonsterSkillController.f_Setmap(m_Map);
        // Monster skill results come back through f_CallBackFunc_MonsterSkillDone.
        m_MonsterSkillController.f_SetCallBackFunc(new CallBackFunc_DoneWithCommand(f_CallBackFunc_MonsterSkillDone));

        // May run an instant shuffle. That shuffle points the rule checker at a temporary grid, so
        // the next line points it back at m_GemMatrix.
        f_FirstTimeCheckBoard();
        m_RuleChecker.f_SetGemMatrix(m_GemMatrix);
        GEM_TYPE[,] t_GemTypeMatrix = m_Map.f_GetGemTypeMatrix();
        for (int x = 0; x < m_BoardSize.width; x++)
        {
            for (int y = 0; y < m_BoardSize.height; y++)
            {
                // Bush and cactus-bomb cells from the map become inside states of the gem already
                // placed there.
                switch (t_GemTypeMatrix[x, y])
                {
                    case GEM_TYPE.BUSH:
                        {
                            m_GemMatrix[x, y].f_SetInsideState(GEM_INSIDE_STATE.BUSH, true);
                        } break;
                    case GEM_TYPE.CACTUS_BOMB:
                        {
                            m_GemMatrix[x, y].f_SetInsideState(GEM_INSIDE_STATE.CACTUS_BOMB, true);
                        } break;
                }
                // Stone and desert-ant cells have their gem converted through the destroy
                // controller; a null gem there is logged with its cell first.
                if (m_Map.f_HasType(x, y, MAP_ITEM_TYPE.STONE) || m_Map.f_HasType(x, y, MAP_ITEM_TYPE.DESERT_ANT))
                {
                    if (m_GemMatrix[x, y] == null)
                    {
                        Debug.Log("x = " + x + " y =" + y);
                    }
                    cDestroyController.Instance.f_Destroy_Gem_Switch_To_Others(new Vector2i(x, y));
                }
            }
        }
        //READY GO
        cResourceController.Instance.f_UnloadPrefab("gui_loading", true);
        Destroy(m_GameObject_Loading);
        m_GameObject_Loading = null;
        m_StartToHintTime = Time.time;
        f_ChangeState(GAME_STATE.STEP03_READY_GO_EFFECT);
        cSoundController.Instance.f_PlayMusic("ready_go", true);
        GAMEPLAY_DATA t_Data = cDataManager.Instance.m_GameplayDataManager.f_GetData_PlayingLevel();
        int t_MaxLevel = 0;
        // Picks the ready-go banner. SCORE_TARGET and BRING_DOWN_ITEM set the level outright, so
        // whichever comes later in the list decides between 4 and 3. The map-items and time types
        // only raise the level to 2 or 1.
        for (int t_Index = 0; t_Index < t_Data.m_TargetDataList.Count; t_Index++)
        {
            if (t_Data.m_TargetDataList[t_Index].m_Type == TARGET_TYPE.SCORE_TARGET)
            {
                t_MaxLevel = 4;
            }
            if (t_Data.m_TargetDataList[t_Index].m_Type == TARGET_TYPE.BRING_DOWN_ITEM)
            {
                t_MaxLevel = 3;
            }
            if (t_Data.m_TargetDataList[t_Index].m_Type == TARGET_TYPE.COLLECT_MAP_ITEMS)
            {
                if (t_MaxLevel < 2)
                {
                    t_MaxLevel = 2;
                }
            }
            if (t_Data.m_TargetDataList[t_Index].m_Type == TARGET_TYPE.TIME)
            {
                if (t_MaxLevel < 1)
                {
                    t_MaxLevel = 1;
                }
            }
        }
        switch (t_MaxLevel)
        {
            case 4:
                {
                    cEffectController.Instance.f_Create_Ready_And_Go_Effect_ScoreTarget(new CallBackFunc_EffectDone(f_CallBackFunc_TextEffectDone));
                } break;
            case 3:
                {
                    cEffectController.Instance.f_Create_Ready_And_Go_Effect_BringDownItem(new CallBackFunc_EffectDone(f_CallBackFunc_TextEffectDone));
                } break;
            case 2:
                {
                    cEffectController.Instance.f_Create_Ready_And_Go_Effect_Glass(new CallBackFunc_EffectDone(f_CallBackFunc_TextEffectDone));
                } break;
            case 1:
                {
                    // Only the time banner uses a callback that also restarts the countdown start
                    // time.
                    cEffectController.Instance.f_Create_Ready_And_Go_Effect_Time(new CallBackFunc_EffectDone(f_CallBackFunc_TextReadyGoTimeEffectDone));
                } break;
            case 0:
                {
                    cEffectController.Instance.f_Create_Ready_And_Go_Effect_Collect(new CallBackFunc_EffectDone(f_CallBackFunc_TextEffectDone));
                } break;
        }
    }
    private void f_FirstTimeSetGemMatrix()
    {
        // Gem types come from the level generator unless a tutorial layout replaces them.
        GEM_TYPE[,] t_GemDataTypeArray = cDataManager.Instance.m_GameplayDataManager.f_GenerateGemData();

        //CHECK TUTORIAL
        if (cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.NORMAL)
        {
            int t_PlayingLevel = cDataManager.Instance.m_GameplayDataManager.f_GetPlayingLevel();
            // These levels use fixed tutorial layouts, which replace the random board; the
            // special-gem booster below is placed on them.
            if (t_PlayingLevel < 5 || t_PlayingLevel == 10 || t_PlayingLevel == 12 || t_PlayingLevel == 8 || t_PlayingLevel == 32 || t_PlayingLevel == 29 || t_PlayingLevel == 36 || t_PlayingLevel == 38 || t_PlayingLevel == 25)
            {
                t_GemDataTypeArray = cTutorialController.Instance.f_GetGemTypeArray(t_PlayingLevel);
            }
        }
        // STAR
        if (cDataManager.Instance.m_BoosterDataManager.f_IsUseStartUpBooster(BOOSTER_TYPE.SPECIAL_GEM))
        {
            int t_RandomSpecialType = -1;
            // Random.Range(0, 4) yields 0 to 3, choosing horizontal, vertical, bomb or a magic
            // gem.
            t_RandomSpecialType = UnityEngine.Random.Range(0, 4);

            bool t_IsTypeOK = false;
            int x = UnityEngine.Random.Range(0, m_BoardSize.width);
            int y = UnityEngine.Random.Range(0, m_BoardSize.height);
            // Redraws random cells until one is matchable and not a bring-down item; the board
            // must contain at least one such cell.
            while (t_IsTypeOK == false)
            {
                x = UnityEngine.Random.Range(0, m_BoardSize.width);
                y = UnityEngine.Random.Range(0, m_BoardSize.height);
                if (m_Map.f_IsCanMatchType(x, y) && (cConverter.Instance.f_IsBringDownItemType(t_GemDataTypeArray[x, y]) == false))
                {
                    t_IsTypeOK = true;
                }
            }
            switch (t_RandomSpecialType)
            {
                case 0:
                    {
                        t_GemDataTypeArray[x, y] = cConverter.Instance.f_ConvertToSpecialGemType(t_GemDataTypeArray[x, y], SPECIAL_GEM_TYPE.HORIZON);
                    } break;
                case 1:
                    {
                        t_GemDataTypeArray[x, y] = cConverter.Instance.f_ConvertToSpecialGemType(t_GemDataTypeArray[x, y], SPECIAL_GEM_TYPE.VERTICAL);
                    } break;
                case 2:
                    {
                        t_GemDataTypeArray[x, y] = cConverter.Instance.f_ConvertToSpecialGemType(t_GemDataTypeArray[x, y], SPECIAL_GEM_TYPE.BOMB);
                    } break;
                case 3:
                    {
                        t_GemDataTypeArray[x, y] = GEM_TYPE.MAGIC;
                    } break;
            }
        }
        // Start-up boosters give +5 moves, +10 seconds and +300 mana.
        if (cDataManager.Instance.m_BoosterDataManager.f_IsUseStartUpBooster(BOOSTER_TYPE.ADD_MORE_MOVES))
        {
            f_Add5Moves();
        }
        if (cDataManager.Instance.m_BoosterDataManager.f_IsUseStartUpBooster(BOOSTER_TYPE.ADD_MORE_TIME))
        {
            m_MoveTimeSupporter.f_Time_AddMoreBooster(10f);
        }
        if (cDataManager.Instance.m_BoosterDataManager.f_IsUseStartUpBooster(BOOSTER_TYPE.ADD_MORE_MANA))
        {
            f_AddMana(300);
        }
        bool t_IsGenerateBringDownedItem = false;
        for (int y = 0; y < m_BoardSize.height; y++)
        {
            for (int x = 0; x < m_BoardSize.width; x++)
            {
                // Bring-down items fill matchable cells in row order from the top row. The
                // generator returns YELLOW when it has no more items, and after that no cell is
                // replaced.
                if (t_IsGenerateBringDownedItem == false)
                {
                    if (m_Map.f_IsCanMatchType(x, y))
                    {
                        GEM_TYPE t_BringDownedItemType = cDataManager.Instance.m_GameplayDataManager.f_GenerateBringDownItem();
                        if (t_BringDownedItemType != GEM_TYPE.YELLOW)
                        {
                            t_GemDataTypeArray[x, y] = t_BringDownedItemType;
                        }
                        else
                        {
                            t_IsGenerateBringDownedItem = true;
                        }
                    }
                }
                // Empty cells get new gems; on retry the existing gems are retyped, so their
                // objects are reused.
                if (m_GemMatrix[x, y] == null)
                {
                    m_GemMatrix[x, y] = new cGem(t_GemDataTypeArray[x, y], m_Map.f_GetMapItemInfo(x, y));
                }
                else
                {
                    m_GemMatrix[x, y].f_SetTypeAndStateNormal(t_GemDataTypeArray[x, y], m_Map.f_GetMapItemInfo(x, y));
                }
            }
        }
        float t_OldPositionX = cGlobalSettings.Instance.m_BoardX;
        float t_OldPositionY = cGlobalSettings.Instance.m_BoardY;
        // Cells are laid out column by column from the board origin. With origin (20, 100) and 80
        // by 80 gems, cell (2, 3) starts at (180, 340).
        for (int x = 0; x < m_BoardSize.width; x++)
        {
            for (int y = 0; y < m_BoardSize.height; y++)
            {
                m_GemMatrix[x, y].f_SetPositionLeftTop((int)t_OldPositionX, (int)t_OldPositionY);
                t_OldPositionY += cGlobalSettings.Instance.m_GemHeight;
            }
            t_OldPositionY = cGlobalSettings.Instance.m_BoardY;
            t_OldPositionX += cGlobalSettings.Instance.m_GemWidth;
        }
    }
    public void f_FirstTimeCheckBoard()
    {
        // A starting board with no possible move is shuffled instantly, without animation or the
        // shuffle banner.
        List<Vector2i> t_Hints = this.m_RuleChecker.f_GetHints();

        if (t_Hints.Count == 0)
        {
            f_ProcessRefresh(true);
        }
    }
    private void f_Cheat()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Mouse y is counted from the bottom of the screen, so it is flipped to the top-down
            // pixel axis. The position controller returns x -1 for clicks off the board.
            Vector2i t_ClickLocation = m_PositionController.f_ConvertPositionToLocation(new Vector2i((int)Input.mousePosition.x, Screen.height - (int)Input.mousePosition.y));
            if (t_ClickLocation.x >= 0)
            {
                // Left click cycles the basic color chain Yellow, Green, Orange, Red, Purple,
                // Blue, Cyan, Magic and back to Yellow; other gem types are left unchanged.
                if (m_GemMatrix[t_ClickLocation.x, t_ClickLocation.y].gemType == GEM_TYPE.YELLOW)
                {
                    m_GemMatrix[t_ClickLocation.x, t_ClickLocation.y].f_SetType(GEM_TYPE.GREEN);
                }
                else if (m_GemMatrix[t_ClickLocation.x, t_ClickLocation.y].gemType == GEM_TYPE.GREEN)
                {
                    m_GemMatrix[t_ClickLocation.x, t_ClickLocation.y].f_SetType(GEM_TYPE.ORANGE);
                }
                else if (m_GemMatrix[t_ClickLocation.x, t_ClickLocation.y].gemType == GEM_TYPE.ORANGE)
                {
                    m_GemMatrix[t_ClickLocation.x, t_ClickLocation.y].f_SetType(GEM_TYPE.RED);
                }
                else if (m_GemMatrix[t_ClickLocation.x, t_ClickLocation.y].gemType == GEM_TYPE.RED)
                {
                    m_GemMatrix[t_ClickLocation.x, t_ClickLocation.y].f_SetType(GEM_TYPE.PURPLE);
                }
                else if (m_GemMatrix[t_ClickLocation.x, t_ClickLocation.y].gemType == GEM_TYPE.PURPLE)
                {
                    m_GemMatrix[t_ClickLocation.x, t_ClickLocation.y].f_SetType(GEM_TYPE.BLUE);
                }
                else if (m_GemMatrix[t_ClickLocation.x, t_ClickLocation.y].gemType == GEM_TYPE.BLUE)
                {
                    m_GemMatrix[t_ClickLocation.x, t_ClickLocation.y].f_SetType(GEM_TYPE.CYAN);
                }
                else if (m_GemMatrix[t_ClickLocation.x, t_ClickLocation.y].gemType == GEM_TYPE.CYAN)
                {
                    m_GemMatrix[t_ClickLocation.x, t_ClickLocation.y].f_SetType(GEM_TYPE.MAGIC);
                }
                else if (m_GemMatrix[t_ClickLocation.x, t_ClickLocation.y].gemType == GEM_TYPE.MAGIC)
                {
                    m_GemMatrix[t_ClickLocation.x, t_ClickLocation.y].f_SetType(GEM_TYPE.YELLOW);
                }
            }
        }
        if (Input.GetMouseButtonDown(1))
        {
            Vector2i t_ClickLocation = m_PositionController.f_ConvertPositionToLocation(new Vector2i((int)Input.mousePosition.x, Screen.height - (int)Input.mousePosition.y));
            if (t_ClickLocation.x >= 0)
            {
                // Right click cycles basic, horizontal, vertical, bomb and back to basic, keeping
                // the gem's basic color.
                GEM_TYPE t_BasicType = cConverter.Instance.f_ConvertToBasicGemType(m_GemMatrix[t_ClickLocation.x, t_ClickLocation.y].gemType);
                if (cConverter.Instance.f_IsBasicType(m_GemMatrix[t_ClickLocation.x, t_ClickLocation.y].gemType))
                {
                    m_GemMatrix[t_ClickLocation.x, t_ClickLocation.y].f_SetType(cConverter.Instance.f_ConvertToSpecialGemType(t_BasicType, SPECIAL_GEM_TYPE.HORIZON));
                }
                else if (cConverter.Instance.f_IsHorizonType(m_GemMatrix[t_ClickLocation.x, t_ClickLocation.y].gemType))
                {
                    m_GemMatrix[t_ClickLocation.x, t_ClickLocation.y].f_SetType(cConverter.Instance.f_ConvertToSpecialGemType(t_BasicType, SPECIAL_GEM_TYPE.VERTICAL));
                }
                else if (cConverter.Instance.f_IsVerticalType(m_GemMatrix[t_ClickLocation.x, t_ClickLocation.y].gemType))
                {
                    m_GemMatrix[t_ClickLocation.x, t_ClickLocation.y].f_SetType(cConverter.Instance.f_ConvertToSpecialGemType(t_BasicType, SPECIAL_GEM_TYPE.BOMB));
                }
                else if (cConverter.Instance.f_IsBombType(m_GemMatrix[t_ClickLocation.x, t_ClickLocation.y].gemType))
                {
                    m_GemMatrix[t_ClickLocation.x, t_ClickLocation.y].f_SetType(t_BasicType);
                }
            }
        }
    }
    private void f_UserDragAndDrop()
    {
        switch (m_MouseState)
        {
            case MOUSE_STATE.IDLE:
                {
                    // A press that only closes a tutorial is consumed and does not pick up a gem.
                    if (Input.GetMouseButtonDown(0))
                    {
                        if(cTutorialController.Instance.f_CloseAnyClick())
                        {
                            return;
                        }
                        m_OldClickedLocation = m_PositionController.f_ConvertPositionToLocation(new Vector2i((int)Input.mousePosition.x, Screen.height - (int)Input.mousePosition.y));
                        // Picks up a gem only when the press is on the board, the map cell allows
                        // moving and the gem itself can move.
                        if (m_OldClickedLocation.x >= 0 && m_Map.f_IsCanMoveType(m_OldClickedLocation, DIRECTION.CENTER) && m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].f_Is(CHECK_TYPE.CAN_BE_MOVE))
                        {
                            f_ClearHint();
                            // Tutorials can limit which cells may be pressed; a rejected press
                            // leaves the mouse state IDLE.
                            if (cTutorialController.Instance.f_CanClick(m_OldClickedLocation))
                            {
                                cSoundController.Instance.f_PlayMusic("tile_tap", true);
                                m_ClickedPosition.x = (int)Input.mousePosition.x;
                                m_ClickedPosition.y = (int)(Screen.height - Input.mousePosition.y);
                                m_ClickedGemOriginalPosition = m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].positionTopLeft;
                                m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].f_SetVisibleState(GEM_VISIBLE_STATE.GLOW, true);
                                m_MouseState = MOUSE_STATE.CLICKED;
                                // Buttons stay disabled while a gem is held and are re-enabled on
                                // snap-back or when the swap finishes.
                                f_SetActiveButtons(false);
                            }
                        }
                    }
                } break;
            case MOUSE_STATE.CLICKED:
                {
                    Vector2i t_Delta = new Vector2i();
                    t_Delta.x = (int)Input.mousePosition.x - m_ClickedPosition.x;
                    t_Delta.y = Screen.height - (int)Input.mousePosition.y - m_ClickedPosition.y;
                    f_ClearHint();
                    // A decision is made on release or once the drag exceeds 40% of a gem side,
                    // e.g. 32 pixels for 80-pixel gems. Since f_CheckDirection needs only 30%,
                    // releasing after 24 to 32 pixels still counts as a swap.
                    if (Input.GetMouseButtonUp(0) || Mathf.Abs(t_Delta.x) > m_GemSize.width * 0.4f || Mathf.Abs(t_Delta.y) > m_GemSize.height * 0.4f)
                    {
                        m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].f_SetVisibleState(GEM_VISIBLE_STATE.GLOW, false);
                        m_Direction = f_CheckDirection(t_Delta);
                        m_NewClickedLocation = m_OldClickedLocation;
                        switch (m_Direction)
                        {
                            case DIRECTION.UP:
                                m_NewClickedLocation.y = m_OldClickedLocation.y - 1;
                                break;
                            case DIRECTION.DOWN:
                                m_NewClickedLocation.y = m_OldClickedLocation.y + 1;
                                break;
                            case DIRECTION.LEFT:
                                m_NewClickedLocation.x = m_OldClickedLocation.x - 1;
                                break;
                            case DIRECTION.RIGHT:
                                m_NewClickedLocation.x = m_OldClickedLocation.x + 1;
                                break;
                        }
                        // The neighbor must lie inside the board. CENTER, meaning the drag was too
                        // short, leaves the new location equal to the old one and is rejected
                        // here.
                        if (m_Direction != DIRECTION.CENTER && m_NewClickedLocation.x >= 0 && m_NewClickedLocation.y >= 0 && m_NewClickedLocation.x < m_BoardSize.width && m_NewClickedLocation.y < m_BoardSize.height)
                        {
                            if (m_Map.f_IsCanMoveType(m_NewClickedLocation, DIRECTION.CENTER) && m_Map.f_IsCanSwitch(m_OldClickedLocation, m_NewClickedLocation) && m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].f_Is(CHECK_TYPE.CAN_BE_MOVE))
                            {
                                // While freeze moves still count down, swaps involving a
                                // bring-down item are refused and fall through to snap-back.
                                if (m_UserSkillController.f_MoveFreeze_GetCountingRemain() > 0 && (m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].gemInsideState == GEM_INSIDE_STATE.BRING_DOWN_ITEM || m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].gemInsideState == GEM_INSIDE_STATE.BRING_DOWN_ITEM))
                                {
                                    //CANT SWITCH
                                }
                                else
                                {
                                    if (cTutorialController.Instance.f_CanClick(m_NewClickedLocation))
                                    {
                                        //OK
                                        m_NewGemOriginalPosition = m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].positionTopLeft;
                                        // An accepted swap starts the forward animation. This
                                        // break leaves the mouse-state switch, skipping the
                                        // snap-back below.
                                        f_ChangeState(GAME_STATE.STEP05_SWAP_GEM_TIME1);
                                        m_MouseState = MOUSE_STATE.IDLE;
                                        break;
                                    }
                                }
                            }
                        }

                        //SET POSITION OF OLD CLICK TO ORIGINAL
                        m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].f_SetPositionLeftTop(m_ClickedGemOriginalPosition.x, m_ClickedGemOriginalPosition.y);
                        // Reached when the swap was refused: the held gem has been put back at its
                        // home, loses its glow and buttons return.
                        m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].f_SetVisibleState(GEM_VISIBLE_STATE.GLOW, false);
                        f_SetActiveButtons(true);
                        m_MouseState = MOUSE_STATE.IDLE;
                    }
                    else
                    {
                        Vector2i t_GemPosition = m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].positionTopLeft;
                        // While held, the gem follows the pointer offset from its home position.
                        t_GemPosition.x = m_ClickedGemOriginalPosition.x + t_Delta.x;
                        t_GemPosition.y = m_ClickedGemOriginalPosition.y + t_Delta.y;
                        m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].f_SetPositionLeftTop(t_GemPosition.x, t_GemPosition.y);
                    }
                    break;
                }
        }



    }
    private DIRECTION f_CheckDirection(Vector2i delta)
    {
        //SCALE
        int x = delta.x;
        // Works on absolute distances and uses the signed delta only for the direction.
        int y = delta.y;
        if (x < 0)
        {
            x = -x;
        }
        if (y < 0)
        {
            y = -y;
        }

        // Vertical wins when |dy| > |dx|; horizontal needs |dx| >= |dy|; each must exceed 30% of
        // the gem side. For 80-pixel gems, (10, -30) is UP, and (20, 20) is CENTER because 20 is
        // not above 24.
        if (y > m_GemSize.height * 0.3f && delta.y < 0 && x < y)
        {
            return DIRECTION.UP;
        }
        else
            if (y > m_GemSize.height * 0.3f && delta.y > 0 && x < y)
            {
                return DIRECTION.DOWN;
            }
            else
                if (x > m_GemSize.width * 0.3f && delta.x < 0 && x >= y)
                {
                    return DIRECTION.LEFT;
                }
                else
                    if (x > m_GemSize.width * 0.3f && delta.x > 0 && x >= y)
                    {
                        return DIRECTION.RIGHT;
                    }
                    else
                    {
                        return DIRECTION.CENTER;
                    }

    }
    private void f_SwapGemTime1()
    {
        bool t_IsStillTimeToMove = false;
        switch (m_Direction)
        {
            case DIRECTION.UP:
                Vector2i t_NewClickedLocation = m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].positionTopLeft;
                // Each step moves the pressed gem 10 * scale pixels toward the target's home and
                // the target gem toward the pressed gem's home. Moving stops within one step of
                // the goal, e.g. x 100 to 180 at scale 1 moves 100, 110, ..., 170 and then stops.
                if (t_NewClickedLocation.y > m_NewGemOriginalPosition.y + 10f * m_Scale)
                {
                    t_IsStillTimeToMove = true;
                    t_NewClickedLocation.y -= (int)(10 * m_Scale);
                    m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].f_SetPositionLeftTop(t_NewClickedLocation.x, t_NewClickedLocation.y);
                }
                t_NewClickedLocation = m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].positionTopLeft;
                if (t_NewClickedLocation.y < m_ClickedGemOriginalPosition.y - 10f * m_Scale)
                {
                    t_IsStillTimeToMove = true;
                    t_NewClickedLocation.y += (int)(10f * m_Scale);
                    m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].f_SetPositionLeftTop(t_NewClickedLocation.x, t_NewClickedLocation.y);
                }
                break;
            case DIRECTION.DOWN:
                t_NewClickedLocation = m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].positionTopLeft;
                if (t_NewClickedLocation.y < m_NewGemOriginalPosition.y - 10f * m_Scale)
                {
                    t_IsStillTimeToMove = true;
                    t_NewClickedLocation.y += (int)(10 * m_Scale);
                    m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].f_SetPositionLeftTop(t_NewClickedLocation.x, t_NewClickedLocation.y);
                }
                t_NewClickedLocation = m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].positionTopLeft;
                if (t_NewClickedLocation.y > m_ClickedGemOriginalPosition.y + 10f * m_Scale)
                {
                    t_IsStillTimeToMove = true;
                    t_NewClickedLocation.y -= (int)(10f * m_Scale);
                    m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].f_SetPositionLeftTop(t_NewClickedLocation.x, t_NewClickedLocation.y);
                }
                break;
            case DIRECTION.LEFT:
                t_NewClickedLocation = m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].positionTopLeft;
                if (t_NewClickedLocation.x > m_NewGemOriginalPosition.x + 10f * m_Scale)
                {
                    t_NewClickedLocation.x -= (int)(10 * m_Scale);
                    m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].f_SetPositionLeftTop(t_NewClickedLocation.x, t_NewClickedLocation.y);
                }
                t_NewClickedLocation = m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].positionTopLeft;
                if (t_NewClickedLocation.x < m_ClickedGemOriginalPosition.x - 10f * m_Scale)
                {
                    t_IsStillTimeToMove = true;
                    t_NewClickedLocation.x += (int)(10 * m_Scale);
                    m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].f_SetPositionLeftTop(t_NewClickedLocation.x, t_NewClickedLocation.y);
                }
                break;
            case DIRECTION.RIGHT:
                t_NewClickedLocation = m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].positionTopLeft;
                if (t_NewClickedLocation.x < m_NewGemOriginalPosition.x - 10f * m_Scale)
                {
                    t_NewClickedLocation.x += (int)(10 * m_Scale);
                    m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].f_SetPositionLeftTop(t_NewClickedLocation.x, t_NewClickedLocation.y);
                }
                t_NewClickedLocation = m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].positionTopLeft;
                if (t_NewClickedLocation.x > m_ClickedGemOriginalPosition.x + 10f * m_Scale)
                {
                    t_IsStillTimeToMove = true;
                    t_NewClickedLocation.x -= (int)(10 * m_Scale);
                    m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].f_SetPositionLeftTop(t_NewClickedLocation.x, t_NewClickedLocation.y);
                }
                break;
        }
        // When no gem moved this step, both gems sit within one step of their goals and the swap
        // outcome is decided.
        if (t_IsStillTimeToMove == false)
        {
            // While f_MoveFreeze_UpdateCountingAndCheckDone returns false, the swap is committed
            // in the grid with exact home positions and no match check. Both cells are handed to
            // the bejeweled controller and play returns to drag.
            if (m_UserSkillController.f_MoveFreeze_UpdateCountingAndCheckDone() == false)
            {
                cGem t_NewGem = m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y];
                m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y] = m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y];
                m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].f_SetPositionLeftTop(m_NewGemOriginalPosition.x, m_NewGemOriginalPosition.y);
                m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y] = t_NewGem;
                m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].f_SetPositionLeftTop(m_ClickedGemOriginalPosition.x, m_ClickedGemOriginalPosition.y);
                m_BejeweledController.f_SwitchGem_AddOnly(m_NewClickedLocation);
                m_BejeweledController.f_SwitchGem_AddOnly(m_OldClickedLocation);
                //SET SUB_MODE
                m_MoveTimeSupporter.f_SetCountingSubMode(m_UserSkillController.f_MoveFreeze_GetCountingRemain());
                //Change Game To Default
                f_ChangeState(GAME_STATE.STEP04_USER_DRAG_AND_DROP);
                m_MoveTimeSupporter.f_Time_UnPause();
            }
            else if (m_BejeweledController.f_IsSwitchGem_Added())
            {
                // If the bejeweled controller already holds pending switches, the swap is
                // committed and resolved through it, with the hint clock reset and the timer
                // paused.
                cGem t_NewGem = m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y];
                m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y] = m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y];
                m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].f_SetPositionLeftTop(m_NewGemOriginalPosition.x, m_NewGemOriginalPosition.y);
                m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y] = t_NewGem;
                m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].f_SetPositionLeftTop(m_ClickedGemOriginalPosition.x, m_ClickedGemOriginalPosition.y);
                m_BejeweledController.f_SwitchGem_AddOnly(m_NewClickedLocation);
                m_BejeweledController.f_SwitchGem_AddOnly(m_OldClickedLocation);
                m_BejeweledController.f_SwitchGem_Done();
                m_StartToHintTime = Time.time;
                f_ChangeState(GAME_STATE.STEP08_DESTROY_AND_DROP);
                m_MoveTimeSupporter.f_Time_Pause();
            }
            else
            {
                // Otherwise the grid is still unswapped; STEP07 swaps it and checks for matches.
                f_ChangeState(GAME_STATE.STEP07_CHECK_CONDITION);
            }
        }
    }
    private void f_SwapGemTime2()
    {
        bool t_IsStillTimeToMove = false;
        switch (m_Direction)
        {
            case DIRECTION.UP:
                // Reverse animation after no match: the grid has already been swapped back, so
                // each gem moves toward its own home by 10 * scale per step.
                Vector2i t_NewClickdLocation = m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].positionTopLeft;
                if (t_NewClickdLocation.y < m_ClickedGemOriginalPosition.y - 10f * m_Scale)
                {
                    t_IsStillTimeToMove = true;
                    t_NewClickdLocation.y += (int)(10 * m_Scale);
                    m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].f_SetPositionLeftTop(t_NewClickdLocation.x, t_NewClickdLocation.y);
                }
                t_NewClickdLocation = m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].positionTopLeft;
                if (t_NewClickdLocation.y > m_NewGemOriginalPosition.y + 10f * m_Scale)
                {
                    t_IsStillTimeToMove = true;
                    t_NewClickdLocation.y -= (int)(10f * m_Scale);
                    m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].f_SetPositionLeftTop(t_NewClickdLocation.x, t_NewClickdLocation.y);
                }
                break;
            case DIRECTION.DOWN:
                t_NewClickdLocation = m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].positionTopLeft;
                if (t_NewClickdLocation.y > m_ClickedGemOriginalPosition.y + 10f * m_Scale)
                {
                    t_IsStillTimeToMove = true;
                    t_NewClickdLocation.y -= (int)(10f * m_Scale);
                    m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].f_SetPositionLeftTop(t_NewClickdLocation.x, t_NewClickdLocation.y);
                }
                t_NewClickdLocation = m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].positionTopLeft;
                if (t_NewClickdLocation.y < m_NewGemOriginalPosition.y - 10f * m_Scale)
                {
                    t_IsStillTimeToMove = true;
                    t_NewClickdLocation.y += (int)(10f * m_Scale);
                    m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].f_SetPositionLeftTop(t_NewClickdLocation.x, t_NewClickdLocation.y);
                }
                break;
            case DIRECTION.LEFT:
                t_NewClickdLocation = m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].positionTopLeft;
                if (t_NewClickdLocation.x < m_ClickedGemOriginalPosition.x - 10f * m_Scale)
                {
                    t_IsStillTimeToMove = true;
                    t_NewClickdLocation.x += (int)(10 * m_Scale);
                    m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].f_SetPositionLeftTop(t_NewClickdLocation.x, t_NewClickdLocation.y);
                }
                t_NewClickdLocation = m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].positionTopLeft;
                if (t_NewClickdLocation.x > m_NewGemOriginalPosition.x + 10)
                {
                    t_IsStillTimeToMove = true;
                    t_NewClickdLocation.x -= (int)(10f * m_Scale);
                    m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].f_SetPositionLeftTop(t_NewClickdLocation.x, t_NewClickdLocation.y);
                }
                break;
            case DIRECTION.RIGHT:
                t_NewClickdLocation = m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].positionTopLeft;
                if (t_NewClickdLocation.x > m_ClickedGemOriginalPosition.x + 10f * m_Scale)
                {
                    t_IsStillTimeToMove = true;
                    t_NewClickdLocation.x -= (int)(10 * m_Scale);
                    m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].f_SetPositionLeftTop(t_NewClickdLocation.x, t_NewClickdLocation.y);
                }
                t_NewClickdLocation = m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].positionTopLeft;
                if (t_NewClickdLocation.x < m_NewGemOriginalPosition.x - 10f * m_Scale)
                {
                    t_IsStillTimeToMove = true;
                    t_NewClickdLocation.x += (int)(10f * m_Scale);
                    m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].f_SetPositionLeftTop(t_NewClickdLocation.x, t_NewClickdLocation.y);
                }
                break;
        }
        if (t_IsStillTimeToMove == false)
        {
            // Snaps both gems exactly home, then gives control back with the timer running and
            // buttons enabled.
            m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].f_SetPositionLeftTop(m_NewGemOriginalPosition.x, m_NewGemOriginalPosition.y);
            m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].f_SetPositionLeftTop(m_ClickedGemOriginalPosition.x, m_ClickedGemOriginalPosition.y);
            f_ChangeState(GAME_STATE.STEP04_USER_DRAG_AND_DROP);
            m_MoveTimeSupporter.f_Time_UnPause();
            f_SetActiveButtons(true);
        }
    }
    private void f_UseItem()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Clicks off the board or on invalid cells leave item mode active, so the player can
            // click again or cancel with the booster button.
            m_OldClickedLocation = m_PositionController.f_ConvertPositionToLocation(new Vector2i((int)Input.mousePosition.x, Screen.height - (int)Input.mousePosition.y));
            if (m_OldClickedLocation.x >= 0)
            {
                // Magic turns a movable, matchable gem into MAGIC, consumes one booster and
                // releases its button at once. STEP12 then waits for the effect callback to return
                // to drag.
                if (m_BoosterSupporter.m_SelectedItem == BOOSTER_TYPE.MAGIC_GEM)
                {
                    if (m_Map.f_IsCanMoveType(m_OldClickedLocation.x, m_OldClickedLocation.y, DIRECTION.CENTER) && m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].f_Is(CHECK_TYPE.CAN_BE_MATCH))
                    {
                        cSoundController.Instance.f_PlayMusic("powerup_star_gem",true);
                        cEffectController.Instance.f_Create_Change_Gem_Effect(m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].center, new CallBackFunc_EffectDone(f_CallBackFunc_EffectMagicDone));
                        m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].f_SetType(GEM_TYPE.MAGIC);
                        cDataManager.Instance.m_BoosterDataManager.f_UseBooster(BOOSTER_TYPE.MAGIC_GEM);
                        m_BoosterSupporter.f_ReleaseAndUnselectedButton(BOOSTER_TYPE.MAGIC_GEM);
                        m_BoosterSupporter.f_UpgradeValues();
                        m_DestroyController.f_ResetTotalTime();
                        m_StartToHintTime = Time.time;
                        f_ChangeState(GAME_STATE.STEP12_USE_MAGIC_ITEM);
                    }
                }
                else if (m_BoosterSupporter.m_SelectedItem == BOOSTER_TYPE.HAMMER)
                {
                    // The hammer is refused on space cells, on invisible gems in cells the map
                    // marks as none, and on bring-down items.
                    bool t_IsNormalDestroy = true;
                    if (m_Map.f_IsSpaceType(m_OldClickedLocation.x, m_OldClickedLocation.y) == true)
                    {
                        t_IsNormalDestroy = false;
                    }
                    if (t_IsNormalDestroy == true && m_Map.f_IsNone(m_OldClickedLocation.x, m_OldClickedLocation.y) == true && m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].f_Is(CHECK_TYPE.VISIBLE) == false)
                    {
                        t_IsNormalDestroy = false;
                    }
                    if (t_IsNormalDestroy == true && cConverter.Instance.f_IsBringDownItemType(m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].gemType) == true)
                    {
                        t_IsNormalDestroy = false;
                    }
                    if (t_IsNormalDestroy == true)
                    {
                        cSoundController.Instance.f_PlayMusic("powerup_hammer", true);
                        cEffectController.Instance.f_Create_Hammer_Effect(m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].center, new CallBackFunc_EffectDone(f_CallBackFunc_EffectHammerDone));
                        // The cell is stored because the hammer effect's callback destroys the gem
                        // later, in STEP08.
                        m_GemDestroyLocation = m_OldClickedLocation;
                        cDataManager.Instance.m_BoosterDataManager.f_UseBooster(BOOSTER_TYPE.HAMMER);
                        m_BoosterSupporter.f_UpgradeValues();
                        m_DestroyController.f_ResetTotalTime();
                        f_ChangeState(GAME_STATE.STEP11_USE_HAMMER_ITEM);
                    }
                }
            }
        }
    }
    private void f_UserPlaySkillDoubleClick()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // The second click is valid only on a board cell that is not space and holds a visible
            // gem that is not a bring-down item.
            bool t_IsSecondClick = false;
            Vector2i t_ClickLocation = m_PositionController.f_ConvertPositionToLocation(new Vector2i((int)Input.mousePosition.x, Screen.height - (int)Input.mousePosition.y));
            if (t_ClickLocation.x >= 0)
            {
                t_IsSecondClick = true;
                if (m_Map.f_IsSpaceType(t_ClickLocation.x, t_ClickLocation.y))
                {
                    t_IsSecondClick = false;
                }
                if (m_Map.f_IsSpaceType(t_ClickLocation.x, t_ClickLocation.y) == false && m_GemMatrix[t_ClickLocation.x, t_ClickLocation.y].f_Is(CHECK_TYPE.VISIBLE) == false)
                {
                    t_IsSecondClick = false;
                }
                if (m_Map.f_IsSpaceType(t_ClickLocation.x, t_ClickLocation.y) == false && cConverter.Instance.f_IsBringDownItemType(m_GemMatrix[t_ClickLocation.x, t_ClickLocation.y].gemType) == true)
                {
                    t_IsSecondClick = false;
                }
            }
            if (t_IsSecondClick)
            {
                // Two-click skills are charged here, on the confirming click, not when the button
                // was pressed.
                f_UpdateManaWhenUserPlaySkill(m_UserSkillController.f_GetSelectedSkillID());
                m_UserSkillController.f_UserPlaySecondClick(t_ClickLocation);
                f_ChangeState(GAME_STATE.STEP08_DESTROY_AND_DROP);
                m_MoveTimeSupporter.f_Time_Pause();
            }
            else
            {
                // Any other click cancels the skill and returns to drag without spending mana.
                m_UserSkillController.f_UserCancelSecondClick();
                f_ChangeState(GAME_STATE.STEP04_USER_DRAG_AND_DROP);
                m_MoveTimeSupporter.f_Time_UnPause();
            }
        }
    }
    private void f_ProcessHints()
    {
        // Repeats the idle check so the method is harmless if called early.
        if (Time.time - m_StartToHintTime < m_HintTime)
        {
            return;
        }
        if (cDialogController.Instance.f_HasDialog() == true)
        {
            return;
        }
        // While the bejeweled controller holds pending switches, hints are postponed by restarting
        // the idle clock.
        if (m_BejeweledController.f_IsSwitchGem_Added())
        {
            m_StartToHintTime = Time.time;
            return;
        }
        List<Vector2i> t_Hints = this.m_RuleChecker.f_GetHints();
        if (t_Hints.Count > 0)
        {
            // Each hinted cell glows and is remembered so f_ClearHint can remove the glow later.
            m_HintList.Clear();
            for (int i = 0; i < t_Hints.Count; i++)
            {
                m_GemMatrix[t_Hints[i].x, t_Hints[i].y].f_SetVisibleState(GEM_VISIBLE_STATE.HINT, true);
                m_HintList.Add(t_Hints[i]);
            }
        }
        else //No More Move
        {
            // No move left: the timer pauses and the shuffle banner plays; its callback performs
            // the animated shuffle.
            m_MoveTimeSupporter.f_Time_Pause();
            cEffectController.Instance.f_Create_Shuffle_Effect(new CallBackFunc_EffectDone(f_CallBackFunc_ShuffleEffectDone));
            cSoundController.Instance.f_PlayMusic("menu_slide_in", true);
            f_ChangeState(GAME_STATE.STEP19_SHUFFING_EFFECT);
        }
        // Restarting the clock spaces hint displays by the full hint delay.
        m_StartToHintTime = Time.time;
    }
    private bool f_ProcessAfterDragAndDrop()
    {
        // Commits the swap in the grid and snaps both gems to their new homes before the rules
        // read the board.
        cGem t_NewGem = m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y];
        m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y] = m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y];
        m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].f_SetPositionLeftTop(m_NewGemOriginalPosition.x, m_NewGemOriginalPosition.y);
        m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y] = t_NewGem;
        m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].f_SetPositionLeftTop(m_ClickedGemOriginalPosition.x, m_ClickedGemOriginalPosition.y);

        bool t_IsMatch = false;
        bool t_BrokenMatch = false;

        //COMBO1, 2, 3, 4
        if (m_RuleChecker.f_Rule_COMBO1_NO_NGANG_VA_NO_DOC(m_OldClickedLocation, m_NewClickedLocation))
        {
            // Special pairs are tested in a fixed order and only the first hit is destroyed. The
            // special or magic gem is passed first to the destroy call. Rule and destroy method
            // numbers differ as written, e.g. rule COMBO3 pairs with destroy COMBO5.
            t_IsMatch = true;
            t_BrokenMatch = true;
            m_DestroyController.f_Destroy_COMBO1_NO_NGANG_VA_NO_DOC(m_OldClickedLocation, m_NewClickedLocation);
        }
        else if (m_RuleChecker.f_Rule_COMBO2_NO_NGANG_HOAC_NO_DOC_VOI_BOMB(m_OldClickedLocation, m_NewClickedLocation))
        {
            t_IsMatch = true;
            t_BrokenMatch = true;
            if (cConverter.Instance.f_IsBombType(m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].gemType))
            {
                m_DestroyController.f_Destroy_COMBO2_NO_NGANG_HOAC_NO_DOC_VOI_BOMB(m_NewClickedLocation, m_OldClickedLocation);
            }
            else
            {
                m_DestroyController.f_Destroy_COMBO2_NO_NGANG_HOAC_NO_DOC_VOI_BOMB(m_OldClickedLocation, m_NewClickedLocation);
            }
        }
        else if (m_RuleChecker.f_Rule_COMBO3_NO_NGANG_HOAC_NO_DOC_VOI_STAR(m_OldClickedLocation, m_NewClickedLocation))
        {
            t_IsMatch = true;
            t_BrokenMatch = true;
            cSoundController.Instance.f_PlayMusic("special_gem_clear_one_color", true);
            if (m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].gemType == GEM_TYPE.MAGIC)
            {
                m_DestroyController.f_Destroy_COMBO5_STAR_VA_NO_NGANG_HOAC_NO_DOC(m_NewClickedLocation, m_OldClickedLocation);
            }
            else
            {
                m_DestroyController.f_Destroy_COMBO5_STAR_VA_NO_NGANG_HOAC_NO_DOC(m_OldClickedLocation, m_NewClickedLocation);
            }
        }
        else if (m_RuleChecker.f_Rule_COMBO4_STAR_VA_BOMB(m_OldClickedLocation, m_NewClickedLocation))
        {
            t_IsMatch = true;
            t_BrokenMatch = true;
            cSoundController.Instance.f_PlayMusic("special_gem_clear_one_color", true);
            if (m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].gemType == GEM_TYPE.MAGIC)
            {
                m_DestroyController.f_Destroy_COMBO6_STAR_VA_BOMB(m_NewClickedLocation, m_OldClickedLocation);
            }
            else
            {
                m_DestroyController.f_Destroy_COMBO6_STAR_VA_BOMB(m_OldClickedLocation, m_NewClickedLocation);
            }
        }
        else if (m_RuleChecker.f_Rule_COMBO5_BOMB_BOMB(m_OldClickedLocation, m_NewClickedLocation))
        {
            t_IsMatch = true;
            t_BrokenMatch = true;
            if (m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].gemType == GEM_TYPE.MAGIC)
            {
                m_DestroyController.f_Destroy_COMBO3_BOMB_BOMB_TIME1(m_NewClickedLocation, m_OldClickedLocation);
            }
            else
            {
                m_DestroyController.f_Destroy_COMBO3_BOMB_BOMB_TIME1(m_OldClickedLocation, m_NewClickedLocation);
            }
        }
        else if (m_RuleChecker.f_Rule_COMBO6_STAR_STAR(m_OldClickedLocation, m_NewClickedLocation))
        {
            t_IsMatch = true;
            t_BrokenMatch = true;
            cSoundController.Instance.f_PlayMusic("special_gem_clear_one_color", true);
            m_DestroyController.f_Destroy_COMBO7_STAR_STAR(m_NewClickedLocation, m_OldClickedLocation);
        }
        else if (m_RuleChecker.f_Rule_COMBO7_STAR_BASIC(m_OldClickedLocation, m_NewClickedLocation))
        {
            t_IsMatch = true;
            t_BrokenMatch = true;
            cSoundController.Instance.f_PlayMusic("special_gem_clear_one_color", true);
            if (m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].gemType == GEM_TYPE.MAGIC)
            {
                m_DestroyController.f_Destroy_COMBO4_STAR_BASIC(m_NewClickedLocation, m_OldClickedLocation);
            }
            else
            {
                m_DestroyController.f_Destroy_COMBO4_STAR_BASIC(m_OldClickedLocation, m_NewClickedLocation);
            }
        }



        bool t_IsCheckOldClicked = false;
        bool t_IsCheckNewClicked = false;
        if (t_IsMatch == false)
        {
            //CREATE_STAR
            if (m_RuleChecker.f_CheckCreateStar(m_OldClickedLocation))
            {
                // Normal matches are tested per swapped cell in priority order: star, bomb, line
                // of four, then three. Each flag stops a cell from producing a second creation.
                t_IsMatch = true;
                t_IsCheckOldClicked = true;
                Vector2i t_ChangeLocation = new Vector2i(0, 0);
                List<Vector2i> t_MatchGemList = m_RuleChecker.f_GetMatchGemListAll();
                // The new special goes on the swapped gem when it is basic. Otherwise it goes on
                // the first basic gem of the match, or on the last entry if none is basic. That
                // entry is then replaced by the swapped cell so the swapped gem is still
                // destroyed.
                if (cConverter.Instance.f_IsBasicType(m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].gemType))
                {
                    t_ChangeLocation = m_OldClickedLocation;
                    cSoundController.Instance.f_PlayMusic("special_gem_combining", true);
                    m_GemMatrix[t_ChangeLocation.x, t_ChangeLocation.y].f_SetType(GEM_TYPE.MAGIC);
                }
                else
                {
                    for (int i = 0; i < t_MatchGemList.Count; i++)
                    {
                        if (cConverter.Instance.f_IsBasicType(m_GemMatrix[t_MatchGemList[i].x, t_MatchGemList[i].y].gemType) || i == t_MatchGemList.Count - 1)
                        {
                            t_ChangeLocation = t_MatchGemList[i];
                            t_MatchGemList[i] = m_OldClickedLocation;
                            cSoundController.Instance.f_PlayMusic("special_gem_combining", true);
                            m_GemMatrix[t_ChangeLocation.x, t_ChangeLocation.y].f_SetType(GEM_TYPE.MAGIC);
                            break;
                        }
                    }
                }
                m_DestroyController.f_Destroy_Gem_When_Transform_To_STAR(t_MatchGemList, t_ChangeLocation);
            }
            if (t_IsCheckNewClicked == false)
            {
                if (m_RuleChecker.f_CheckCreateStar(m_NewClickedLocation))
                {
                    t_IsMatch = true;
                    t_IsCheckNewClicked = true;
                    Vector2i t_ChangeLocation = new Vector2i(0, 0);
                    List<Vector2i> t_MatchGemList = m_RuleChecker.f_GetMatchGemListAll();
                    if (cConverter.Instance.f_IsBasicType(m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].gemType))
                    {
                        t_ChangeLocation = m_NewClickedLocation;
                        cSoundController.Instance.f_PlayMusic("special_gem_combining", true);
                        m_GemMatrix[t_ChangeLocation.x, t_ChangeLocation.y].f_SetType(GEM_TYPE.MAGIC);
                    }
                    else
                    {
                        for (int i = 0; i < t_MatchGemList.Count; i++)
                        {
                            if (cConverter.Instance.f_IsBasicType(m_GemMatrix[t_MatchGemList[i].x, t_MatchGemList[i].y].gemType) || i == t_MatchGemList.Count - 1)
                            {
                                t_ChangeLocation = t_MatchGemList[i];
                                t_MatchGemList[i] = m_NewClickedLocation;
                                cSoundController.Instance.f_PlayMusic("special_gem_combining", true);
                                m_GemMatrix[t_ChangeLocation.x, t_ChangeLocation.y].f_SetType(GEM_TYPE.MAGIC);
                                break;
                            }
                        }
                    }
                    m_DestroyController.f_Destroy_Gem_When_Transform_To_STAR(t_MatchGemList, t_ChangeLocation);
                }
            }

            //CREATE BOMB
            if (t_IsCheckOldClicked == false && t_BrokenMatch == false) //CHECK CREATE BOMB OLD GEM
            {

                if (m_RuleChecker.f_CheckCreateBomb(m_OldClickedLocation))
                {
                    t_IsMatch = true;
                    t_IsCheckOldClicked = true;
                    Vector2i t_ChangeLocation = new Vector2i(0, 0);
                    List<Vector2i> t_MatchGemList = m_RuleChecker.f_GetMatchGemListAll();
                    if (cConverter.Instance.f_IsBasicType(m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].gemType))
                    {
                        t_ChangeLocation = m_OldClickedLocation;
                        cSoundController.Instance.f_PlayMusic("special_gem_combining", true);
                        cConverter.Instance.f_ChangeToSpecial(t_ChangeLocation, m_GemMatrix, SPECIAL_GEM_TYPE.BOMB);
                    }
                    else
                    {
                        for (int i = 0; i < t_MatchGemList.Count; i++)
                        {
                            if (cConverter.Instance.f_IsBasicType(m_GemMatrix[t_MatchGemList[i].x, t_MatchGemList[i].y].gemType) || i == t_MatchGemList.Count - 1)
                            {
                                t_ChangeLocation = t_MatchGemList[i];
                                t_MatchGemList[i] = m_OldClickedLocation;
                                cSoundController.Instance.f_PlayMusic("special_gem_combining", true);
                                cConverter.Instance.f_ChangeToSpecial(t_ChangeLocation, m_GemMatrix, SPECIAL_GEM_TYPE.BOMB);
                                break;
                            }
                        }
                    }
                    m_DestroyController.f_Destroy_Gem_When_Transform_To_BOMB(t_MatchGemList, t_ChangeLocation);
                }
            }
            if (t_IsCheckNewClicked == false && t_BrokenMatch == false) //CHECK CREATE BOMB NEW GEM
            {
                if (m_RuleChecker.f_CheckCreateBomb(m_NewClickedLocation))
                {
                    t_IsMatch = true;
                    t_IsCheckNewClicked = true;
                    Vector2i t_ChangeLocation = new Vector2i(0, 0);
                    List<Vector2i> t_MatchGemList = m_RuleChecker.f_GetMatchGemListAll();
                    if (cConverter.Instance.f_IsBasicType(m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].gemType))
                    {
                        t_ChangeLocation = m_NewClickedLocation;
                        cSoundController.Instance.f_PlayMusic("special_gem_combining", true);
                        cConverter.Instance.f_ChangeToSpecial(t_ChangeLocation, m_GemMatrix, SPECIAL_GEM_TYPE.BOMB);
                    }
                    else
                    {
                        for (int i = 0; i < t_MatchGemList.Count; i++)
                        {
                            if (cConverter.Instance.f_IsBasicType(m_GemMatrix[t_MatchGemList[i].x, t_MatchGemList[i].y].gemType) || i == t_MatchGemList.Count - 1)
                            {
                                t_ChangeLocation = t_MatchGemList[i];
                                t_MatchGemList[i] = m_NewClickedLocation;
                                cSoundController.Instance.f_PlayMusic("special_gem_combining", true);
                                cConverter.Instance.f_ChangeToSpecial(t_ChangeLocation, m_GemMatrix, SPECIAL_GEM_TYPE.BOMB);
                                break;
                            }
                        }
                    }
                    m_DestroyController.f_Destroy_Gem_When_Transform_To_BOMB(t_MatchGemList, t_ChangeLocation);
                }
            }
            //CREATE HORIZON OR VERTICAL
            if (t_IsCheckOldClicked == false && t_BrokenMatch == false) //CHECK CREATE OLD GEM
            {
                if (m_RuleChecker.f_CheckChap4(m_OldClickedLocation))
                {
                    t_IsMatch = true;
                    t_IsCheckOldClicked = true;
                    Vector2i t_ChangeLocation = new Vector2i(0, 0);
                    List<Vector2i> t_MatchGemList = m_RuleChecker.f_GetMatchGemListAll();
                    if (cConverter.Instance.f_IsBasicType(m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].gemType))
                    {
                        t_ChangeLocation = m_OldClickedLocation;
                        cSoundController.Instance.f_PlayMusic("special_gem_combining", true);
                        // A vertical swap (same column) makes a vertical gem; a horizontal swap
                        // makes a horizontal one.
                        if (m_NewClickedLocation.x - m_OldClickedLocation.x == 0)
                        {
                            cConverter.Instance.f_ChangeToSpecial(t_ChangeLocation, m_GemMatrix, SPECIAL_GEM_TYPE.VERTICAL);
                        }
                        else
                        {
                            cConverter.Instance.f_ChangeToSpecial(t_ChangeLocation, m_GemMatrix, SPECIAL_GEM_TYPE.HORIZON);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < t_MatchGemList.Count; i++)
                        {
                            if (cConverter.Instance.f_IsBasicType(m_GemMatrix[t_MatchGemList[i].x, t_MatchGemList[i].y].gemType) || i == t_MatchGemList.Count - 1)
                            {
                                t_ChangeLocation = t_MatchGemList[i];
                                t_MatchGemList[i] = m_OldClickedLocation;
                                cSoundController.Instance.f_PlayMusic("special_gem_combining", true);
                                if (m_NewClickedLocation.x - m_OldClickedLocation.x == 0)
                                {
                                    cConverter.Instance.f_ChangeToSpecial(t_ChangeLocation, m_GemMatrix, SPECIAL_GEM_TYPE.VERTICAL);
                                }
                                else
                                {
                                    cConverter.Instance.f_ChangeToSpecial(t_ChangeLocation, m_GemMatrix, SPECIAL_GEM_TYPE.HORIZON);
                                }
                                break;
                            }
                        }
                    }
                    m_DestroyController.f_Destroy_Gem_When_Transform_HORIZON_VERTICAL(t_MatchGemList, t_ChangeLocation);
                }
            }
            if (t_IsCheckNewClicked == false && t_BrokenMatch == false) //CHECK CREATE NEW GEM
            {
                if (m_RuleChecker.f_CheckChap4(m_NewClickedLocation))
                {
                    t_IsMatch = true;
                    t_IsCheckNewClicked = true;
                    Vector2i t_ChangeLocation = new Vector2i(0, 0);
                    List<Vector2i> t_MatchGemList = m_RuleChecker.f_GetMatchGemListAll();
                    if (cConverter.Instance.f_IsBasicType(m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].gemType))
                    {
                        t_ChangeLocation = m_NewClickedLocation;
                        cSoundController.Instance.f_PlayMusic("special_gem_combining", true);
                        if (m_NewClickedLocation.x - m_OldClickedLocation.x == 0)
                        {
                            cConverter.Instance.f_ChangeToSpecial(t_ChangeLocation, m_GemMatrix, SPECIAL_GEM_TYPE.VERTICAL);
                        }
                        else
                        {
                            cConverter.Instance.f_ChangeToSpecial(t_ChangeLocation, m_GemMatrix, SPECIAL_GEM_TYPE.HORIZON);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < t_MatchGemList.Count; i++)
                        {
                            if (cConverter.Instance.f_IsBasicType(m_GemMatrix[t_MatchGemList[i].x, t_MatchGemList[i].y].gemType) || i == t_MatchGemList.Count - 1)
                            {
                                t_ChangeLocation = t_MatchGemList[i];
                                t_MatchGemList[i] = m_NewClickedLocation;
                                cSoundController.Instance.f_PlayMusic("special_gem_combining", true);
                                if (m_NewClickedLocation.x - m_OldClickedLocation.x == 0)
                                {
                                    cConverter.Instance.f_ChangeToSpecial(t_ChangeLocation, m_GemMatrix, SPECIAL_GEM_TYPE.VERTICAL);
                                }
                                else
                                {
                                    cConverter.Instance.f_ChangeToSpecial(t_ChangeLocation, m_GemMatrix, SPECIAL_GEM_TYPE.HORIZON);
                                }
                                break;
                            }
                        }
                    }
                    m_DestroyController.f_Destroy_Gem_When_Transform_HORIZON_VERTICAL(t_MatchGemList, t_ChangeLocation);

                }
            }
            //CHECK MATCH3
            if (t_IsCheckOldClicked == false && t_BrokenMatch == false)
            {
                if (m_RuleChecker.f_CheckChap3(m_OldClickedLocation))
                {
                    t_IsMatch = true;
                    t_IsCheckOldClicked = true;
                    // Three in a row produces no special gem; the matched cells are destroyed
                    // around the swapped cell.
                    m_DestroyController.f_Destroy_Gem_When_MATCH3(m_RuleChecker.f_GetMatchGemList_MATCH3(), m_OldClickedLocation);
                }
            }
            if (t_IsCheckNewClicked == false && t_BrokenMatch == false)
            {
                if (m_RuleChecker.f_CheckChap3(m_NewClickedLocation))
                {
                    t_IsMatch = true;
                    t_IsCheckNewClicked = true;
                    m_DestroyController.f_Destroy_Gem_When_MATCH3(m_RuleChecker.f_GetMatchGemList_MATCH3(), m_NewClickedLocation);
                }
            }
        }

        // With no match the grid is swapped back while the gems stay drawn at swapped positions;
        // f_SwapGemTime2 animates them home.
        if (t_IsMatch == false)
        {
            cSoundController.Instance.f_PlayMusic("no_match", true);
            t_NewGem = m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y];
            m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y] = m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y];
            m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y] = t_NewGem;
        }
        else
        {
            // A successful swap costs a move outside time mode, marks a new move for
            // f_ProcessCounting and restarts its phases.
            if (!m_MoveTimeSupporter.isTimeMode)
            {
                f_SubMoves();
            }
            m_IsNewMove = true;
            m_CountingDownStep = COUNTING_DOWN_STEP.STEP01_NONE;
            m_UserSkillController.f_NewMoves();
            // A bring-down item now in either swapped cell is reported to the destroy controller
            // at that cell.
            if (cConverter.Instance.f_IsBringDownItemType(m_GemMatrix[m_OldClickedLocation.x, m_OldClickedLocation.y].gemType))
            {
                cDestroyController.Instance.f_BringDownItemDropDone(m_OldClickedLocation);
            }
            if (cConverter.Instance.f_IsBringDownItemType(m_GemMatrix[m_NewClickedLocation.x, m_NewClickedLocation.y].gemType))
            {
                cDestroyController.Instance.f_BringDownItemDropDone(m_NewClickedLocation);
            }
            cTutorialController.Instance.f_TurnOffTutorial();
        }
        return t_IsMatch;
    }
    private void f_ProcessAfterDestroyAndDroppingDone()
    {
        // Outcome strings come from f_CheckEndGame_ShowDialog_Hurrah_WhenDropDone; each one either
        // ends the game, starts an effect or continues play.
        switch (f_CheckEndGame_ShowDialog_Hurrah_WhenDropDone())
        {
            case "show_dialog":
                f_ChangeState(GAME_STATE.STEP21_END_GAME);
                break;
            case "hurrah":
                f_ChangeState(GAME_STATE.STEP18_HURA_EFFECT);
                break;
            case "fade_in_fade_out":
                m_MoveTimeSupporter.f_Time_Pause();
                f_SetActiveButtons(false);
                f_ChangeState(GAME_STATE.STEP16_MONSTER_FADE_IN_FADE_OUT_EFFECT);
                break;
            case "continue":
                // A board without moves starts the shuffle and skips the rest of this move's
                // processing.
                if (f_CheckRefresh())
                {
                    break;
                }
                m_StartToHintTime = Time.time;
                // End-of-move counting may start an ice, bomb or monster turn; it returns true
                // when it changed the state.
                bool isCouting = f_ProcessCounting();

                if (isCouting == false)
                {

                    // A chain of 3 or more combos may show a combo banner. If the effect declines
                    // (returns false), play resumes directly.
                    if (m_DestroyController.f_GetTotalCombo() >= 3)
                    {
                        bool t_ShowComboText = cEffectController.Instance.f_Create_End_Combo_Effect(m_DestroyController.f_GetTotalGemDestroyed(), new CallBackFunc_EffectDone(f_CallBackFunc_TextEffectDone));
                        if (t_ShowComboText)
                        {
                            f_ChangeState(GAME_STATE.STEP09_TEXT_EFFECT);
                        }
                        else
                        {
                            cTutorialController.Instance.f_CheckAndShowNextTutorial();
                            f_ChangeState(GAME_STATE.STEP04_USER_DRAG_AND_DROP);
                            m_MoveTimeSupporter.f_Time_UnPause();
                            f_SetActiveButtons(true);
                        }
                    }
                    else
                    {
                        cTutorialController.Instance.f_CheckAndShowNextTutorial();
                        f_ChangeState(GAME_STATE.STEP04_USER_DRAG_AND_DROP);
                        m_MoveTimeSupporter.f_Time_UnPause();
                        f_SetActiveButtons(true);
                    }
                }
                break;
        }
        // Runs after every outcome, including game end, so the next cascade starts its totals at
        // zero.
        m_DestroyController.f_ResetTotalTime();
        cTutorialController.Instance.f_CheckAndShowTutorial(TUTORIAL_TYPE.T09_FINISH_TARGET_GUIDE);
    }
    private bool f_CheckRefresh()
    {
        // Returns true and starts the shuffle banner when the board has no move; otherwise
        // restarts the hint clock.
        List<Vector2i> t_Hint = this.m_RuleChecker.f_GetHints();
        if (t_Hint.Count == 0)
        {
            m_MoveTimeSupporter.f_Time_Pause();
            cEffectController.Instance.f_Create_Shuffle_Effect(new CallBackFunc_EffectDone(f_CallBackFunc_ShuffleEffectDone));
            cSoundController.Instance.f_PlayMusic("menu_slide_in", true);
            f_ChangeState(GAME_STATE.STEP19_SHUFFING_EFFECT);
            return true;
        }
        m_StartToHintTime = Time.time;
        return false;
    }
    private void f_ProcessRefresh(bool isFastRefresh = false)
    {
        // Shuffles movable gems into a new random arrangement with no ready-made three in a row,
        // retrying until the board offers a move.
        cGem[,] t_NewGemMatrix = new cGem[m_BoardSize.width, m_BoardSize.height];
        m_Array_Gem_Position_Old = new Vector2i[m_BoardSize.width, m_BoardSize.height];
        m_Array_Gem_Position_New = new Vector2i[m_BoardSize.width, m_BoardSize.height];

        List<Vector2i> t_CannotMoveLocationList = new List<Vector2i>();
        List<Vector2i> t_CanMoveLocationList = new List<Vector2i>();
        List<Vector2i> t_CanBeReplaceLocationList = new List<Vector2i>();

        bool t_TempDone = false;
        bool t_IsNotOK = false;
        int t_Temp = 0;

        for (int x = 0; x < m_BoardSize.width; x++)
        {
            for (int y = 0; y < m_BoardSize.height; y++)
            {
                // Cells that are not movable, hold bring-down items or hold unmovable gems keep
                // their gems in place.
                if (m_Map.f_IsCanMoveType(x, y, DIRECTION.CENTER) == false || cConverter.Instance.f_IsBringDownItemType(m_GemMatrix[x, y].gemType) || m_GemMatrix[x, y].f_Is(CHECK_TYPE.CAN_BE_MOVE) == false)
                {
                    t_CannotMoveLocationList.Add(new Vector2i(x, y));
                }
                else
                {
                    t_CanMoveLocationList.Add(new Vector2i(x, y));
                }
            }
        }




        // Each pass copies fixed gems into the temporary grid, clears the movable cells and then
        // fills them one by one. A dead end restarts the whole pass without counting it as a
        // failed attempt.
        while (t_TempDone == false)
        {
            t_IsNotOK = false;
            t_CanBeReplaceLocationList.Clear();
            for (int i = 0; i < t_CannotMoveLocationList.Count; i++)
            {
                t_NewGemMatrix[t_CannotMoveLocationList[i].x, t_CannotMoveLocationList[i].y] = m_GemMatrix[t_CannotMoveLocationList[i].x, t_CannotMoveLocationList[i].y];
            }
            for (int i = 0; i < t_CanMoveLocationList.Count; i++)
            {
                t_NewGemMatrix[t_CanMoveLocationList[i].x, t_CanMoveLocationList[i].y] = null;
                t_CanBeReplaceLocationList.Add(t_CanMoveLocationList[i]);
            }

            // Targets are filled column by column, so cells to the left and above are already set
            // when a cell is checked. Cells to the right and below are checked only when they hold
            // fixed gems (non-null).
            for (int i = 0; i < t_CanMoveLocationList.Count; i++)
            {
                Vector2i t_CurrentLocation = t_CanMoveLocationList[i];
                bool t_IsTypeOk = false;
                int t_RandomIndex = 0;
                Vector2i t_RandomLocation = new Vector2i(0, 0);
                List<Vector2i> t_TempRandomList = new List<Vector2i>();
                //RANDOM
                while (t_IsTypeOk == false)
                {
                    t_IsTypeOk = true;
                    bool t_RandomTemp = false;
                    while (t_RandomTemp == false)
                    {
                        // Picks a random unused source and never retries the same source for this
                        // target.
                        t_RandomIndex = UnityEngine.Random.Range(0, t_CanBeReplaceLocationList.Count);
                        t_RandomLocation = t_CanBeReplaceLocationList[t_RandomIndex];
                        if (t_TempRandomList.Contains(t_RandomLocation) == false)
                        {
                            t_TempRandomList.Add(t_RandomLocation);
                            t_RandomTemp = true;
                        }
                    }
                    t_NewGemMatrix[t_CurrentLocation.x, t_CurrentLocation.y] = m_GemMatrix[t_RandomLocation.x, t_RandomLocation.y];
                    // Rejects a candidate that completes three of one basic color with placed
                    // neighbors, horizontally or vertically, in any of the three positions of the
                    // run.
                    if (t_CurrentLocation.x > 1)
                    {
                        GEM_TYPE t_Type1 = cConverter.Instance.f_ConvertToBasicGemType(t_NewGemMatrix[t_CurrentLocation.x, t_CurrentLocation.y].gemType);
                        GEM_TYPE t_Type2 = cConverter.Instance.f_ConvertToBasicGemType(t_NewGemMatrix[t_CurrentLocation.x - 1, t_CurrentLocation.y].gemType);
                        GEM_TYPE t_Type3 = cConverter.Instance.f_ConvertToBasicGemType(t_NewGemMatrix[t_CurrentLocation.x - 2, t_CurrentLocation.y].gemType);
                        if (t_Type1 == t_Type2 && t_Type2 == t_Type3)
                            t_IsTypeOk = false;
                    }
                    if (t_IsTypeOk == true && t_CurrentLocation.x > 0 && t_CurrentLocation.x < m_BoardSize.width - 1 && t_NewGemMatrix[t_CurrentLocation.x + 1, t_CurrentLocation.y] != null)
                    {
                        GEM_TYPE t_Type1 = cConverter.Instance.f_ConvertToBasicGemType(t_NewGemMatrix[t_CurrentLocation.x - 1, t_CurrentLocation.y].gemType);
                        GEM_TYPE t_Type2 = cConverter.Instance.f_ConvertToBasicGemType(t_NewGemMatrix[t_CurrentLocation.x, t_CurrentLocation.y].gemType);
                        GEM_TYPE t_Type3 = cConverter.Instance.f_ConvertToBasicGemType(t_NewGemMatrix[t_CurrentLocation.x + 1, t_CurrentLocation.y].gemType);
                        if (t_Type1 == t_Type2 && t_Type2 == t_Type3)
                            t_IsTypeOk = false;
                    }
                    if (t_IsTypeOk == true && t_CurrentLocation.x < m_BoardSize.width - 2 && t_NewGemMatrix[t_CurrentLocation.x + 1, t_CurrentLocation.y] != null && t_NewGemMatrix[t_CurrentLocation.x + 2, t_CurrentLocation.y] != null)
                    {
                        GEM_TYPE t_Type1 = cConverter.Instance.f_ConvertToBasicGemType(t_NewGemMatrix[t_CurrentLocation.x, t_CurrentLocation.y].gemType);
                        GEM_TYPE t_Type2 = cConverter.Instance.f_ConvertToBasicGemType(t_NewGemMatrix[t_CurrentLocation.x + 1, t_CurrentLocation.y].gemType);
                        GEM_TYPE t_Type3 = cConverter.Instance.f_ConvertToBasicGemType(t_NewGemMatrix[t_CurrentLocation.x + 2, t_CurrentLocation.y].gemType);
                        if (t_Type1 == t_Type2 && t_Type2 == t_Type3)
                            t_IsTypeOk = false;
                    }
                    if (t_IsTypeOk == true && t_CurrentLocation.y > 1)
                    {
                        GEM_TYPE t_Type1 = cConverter.Instance.f_ConvertToBasicGemType(t_NewGemMatrix[t_CurrentLocation.x, t_CurrentLocation.y].gemType);
                        GEM_TYPE t_Type2 = cConverter.Instance.f_ConvertToBasicGemType(t_NewGemMatrix[t_CurrentLocation.x, t_CurrentLocation.y - 1].gemType);
                        GEM_TYPE t_Type3 = cConverter.Instance.f_ConvertToBasicGemType(t_NewGemMatrix[t_CurrentLocation.x, t_CurrentLocation.y - 2].gemType);
                        if (t_Type1 == t_Type2 && t_Type2 == t_Type3)
                            t_IsTypeOk = false;
                    }
                    if (t_IsTypeOk == true && t_CurrentLocation.y > 0 && t_CurrentLocation.y < m_BoardSize.height - 1 && t_NewGemMatrix[t_CurrentLocation.x, t_CurrentLocation.y + 1] != null)
                    {
                        GEM_TYPE t_Type1 = cConverter.Instance.f_ConvertToBasicGemType(t_NewGemMatrix[t_CurrentLocation.x, t_CurrentLocation.y - 1].gemType);
                        GEM_TYPE t_Type2 = cConverter.Instance.f_ConvertToBasicGemType(t_NewGemMatrix[t_CurrentLocation.x, t_CurrentLocation.y].gemType);
                        GEM_TYPE t_Type3 = cConverter.Instance.f_ConvertToBasicGemType(t_NewGemMatrix[t_CurrentLocation.x, t_CurrentLocation.y + 1].gemType);
                        if (t_Type1 == t_Type2 && t_Type2 == t_Type3)
                            t_IsTypeOk = false;
                    }
                    if (t_IsTypeOk == true && t_CurrentLocation.y < m_BoardSize.height - 2 && t_NewGemMatrix[t_CurrentLocation.x, t_CurrentLocation.y + 1] != null && t_NewGemMatrix[t_CurrentLocation.x, t_CurrentLocation.y + 2] != null)
                    {
                        GEM_TYPE t_Type1 = cConverter.Instance.f_ConvertToBasicGemType(t_NewGemMatrix[t_CurrentLocation.x, t_CurrentLocation.y].gemType);
                        GEM_TYPE t_Type2 = cConverter.Instance.f_ConvertToBasicGemType(t_NewGemMatrix[t_CurrentLocation.x, t_CurrentLocation.y + 1].gemType);
                        GEM_TYPE t_Type3 = cConverter.Instance.f_ConvertToBasicGemType(t_NewGemMatrix[t_CurrentLocation.x, t_CurrentLocation.y + 2].gemType);
                        if (t_Type1 == t_Type2 && t_Type2 == t_Type3)
                            t_IsTypeOk = false;
                    }
                    //CHECK GEM IS NOT OK -->OUT
                    if (t_IsTypeOk == false && t_TempRandomList.Count >= t_CanBeReplaceLocationList.Count)
                    {
                        // When every remaining source was tried and rejected, the pass is
                        // abandoned.
                        t_IsTypeOk = true;
                        t_IsNotOK = true;
                    }
                }
                if (t_IsNotOK == false)
                {
                    // Records the source gem's current pixel as its start and the target cell's
                    // current pixel as its end, both under the source cell.
                    m_Array_Gem_Position_Old[t_RandomLocation.x, t_RandomLocation.y] = m_GemMatrix[t_RandomLocation.x, t_RandomLocation.y].positionTopLeft;
                    m_Array_Gem_Position_New[t_RandomLocation.x, t_RandomLocation.y] = m_GemMatrix[t_CurrentLocation.x, t_CurrentLocation.y].positionTopLeft;
                    // The used source is removed so each gem is placed once.
                    t_CanBeReplaceLocationList.RemoveAt(t_RandomIndex);
                }
                else
                {
                    break;
                }
            }
            if (t_IsNotOK == false)
            {
                // The rule checker is pointed at the temporary grid to test for a move; callers
                // that need it on m_GemMatrix must set it back.
                this.m_RuleChecker.f_SetGemMatrix(t_NewGemMatrix);
                List<Vector2i> t_Hint = this.m_RuleChecker.f_GetHints();
                if (t_Hint.Count > 0)
                {
                    t_TempDone = true;
                }
                else
                {
                    t_Temp += 1;
                    // After 11 complete arrangements without a move, shuffling gives up.
                    if (t_Temp > 10)
                    {
                        t_TempDone = true;
                    }
                }
            }
        }
        if (t_Temp > 10)
        {
            // Giving up shows the no-more-shuffle dialog and leaves the grid and state unchanged.
            cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.NO_MORE_SHUFFLE);
        }
        else
        {
            cSoundController.Instance.f_PlayMusic("powerup_star_gem", true);
            if (isFastRefresh == false)
            {
                //Change Game To Default
                m_StartChangePositionTime = Time.time;
                // Animated shuffle: m_GemMatrix is not changed yet. f_ChangePosition moves the
                // gems and then rebuilds the grid from where they end up.
                f_ChangeState(GAME_STATE.STEP20_CHANGE_POSITION);
            }
            else
            {
                //FAST
                for (int i = 0; i < t_CanMoveLocationList.Count; i++)
                {
                    // Instant shuffle: each placed gem is snapped to its new cell and the new grid
                    // is copied over m_GemMatrix.
                    Vector2i t_CurrentLocation = t_CanMoveLocationList[i];
                    Vector2i t_NewPosition = cPositionController.Instance.f_ConvertLocationToPosition(t_CurrentLocation);
                    t_NewGemMatrix[t_CurrentLocation.x, t_CurrentLocation.y].f_SetPositionLeftTop(t_NewPosition);
                }
                for (int x = 0; x < m_BoardSize.width; x++)
                {
                    for (int y = 0; y < m_BoardSize.height; y++)
                    {
                        m_GemMatrix[x, y] = t_NewGemMatrix[x, y];
                    }
                }
            }
        }
    }
    private void f_ChangePosition()
    {
        // Animation lasts one second of Time.time.
        float t_DeltaTime = Time.time - m_StartChangePositionTime;
        if (t_DeltaTime > 1f)
        {
            m_StartToHintTime = Time.time;
            // State is set back to drag before f_ProcessCounting runs below, so counting can still
            // switch to a monster or destroy state.
            if (m_GameState != GAME_STATE.STEP15_MONSTER_PLAY_SKILL)
            {
                m_UserSkillController.f_TurnOffBoardEffect();
                //Change Game To Default
                f_ChangeState(GAME_STATE.STEP04_USER_DRAG_AND_DROP);
                m_MoveTimeSupporter.f_Time_UnPause();
                f_SetActiveButtons(true);
                cTutorialController.Instance.f_CheckAndShowTutorial(TUTORIAL_TYPE.T08_CLICK_SKILL_BUTTON_AND_PLAY_SKILL_BLACK_HOLE);
            }
            //Refresh
            cGem[,] t_NewGemMatrix = new cGem[m_BoardSize.width, m_BoardSize.height];
            // Collects movable gems under their old cells first, so the write-back below cannot
            // overwrite a gem that has not yet been read.
            for (int x = 0; x < m_BoardSize.width; x++)
            {
                for (int y = 0; y < m_BoardSize.height; y++)
                {
                    if (m_Map.f_IsCanMoveType(x, y, DIRECTION.CENTER) && cConverter.Instance.f_IsBringDownItemType(m_GemMatrix[x, y].gemType) == false && m_GemMatrix[x, y].f_Is(CHECK_TYPE.CAN_BE_MOVE))
                    {
                        t_NewGemMatrix[x, y] = m_GemMatrix[x, y];
                    }
                }
            }
            for (int x = 0; x < m_BoardSize.width; x++)
            {
                for (int y = 0; y < m_BoardSize.height; y++)
                {
                    if (m_Map.f_IsCanMoveType(x, y, DIRECTION.CENTER) && cConverter.Instance.f_IsBringDownItemType(m_GemMatrix[x, y].gemType) == false && m_GemMatrix[x, y].f_Is(CHECK_TYPE.CAN_BE_MOVE))
                    {
                        // Each gem's center pixel decides its new cell. It is then snapped exactly
                        // to that cell, since the last animated frame can stop short of the goal.
                        Vector2i t_NewGemRealPosition = m_PositionController.f_ConvertPositionToLocation(t_NewGemMatrix[x, y].center);
                        if (t_NewGemRealPosition.x == -1)
                        {
                            cLog.Instance.f_Debug("x = " + x + " y = " + y + " t_NewGemMatrix[x,y].centerPosition = " + t_NewGemMatrix[x, y].center);
                        }
                        m_GemMatrix[t_NewGemRealPosition.x, t_NewGemRealPosition.y] = t_NewGemMatrix[x, y];
                        Vector2i t_NewGemRealPositionX = m_PositionController.f_ConvertLocationToPosition(t_NewGemRealPosition);
                        m_GemMatrix[t_NewGemRealPosition.x, t_NewGemRealPosition.y].f_SetPositionLeftTop(t_NewGemRealPositionX);

                    }
                }
            }
            // Points the rule checker back at m_GemMatrix after f_ProcessRefresh had it on the
            // temporary grid.
            m_RuleChecker.f_SetGemMatrix(m_GemMatrix);
            f_ProcessCounting();
        }
        else
        {
            for (int x = 0; x < m_BoardSize.width; x++)
            {
                for (int y = 0; y < m_BoardSize.height; y++)
                {
                    if (m_Map.f_IsCanMoveType(x, y, DIRECTION.CENTER) && cConverter.Instance.f_IsBringDownItemType(m_GemMatrix[x, y].gemType) == false && m_GemMatrix[x, y].f_Is(CHECK_TYPE.CAN_BE_MOVE))
                    {
                        // Linear move from start to end: start (100, 200), end (260, 200) at 0.25
                        // s gives (140, 200).
                        float t_X = (float)m_Array_Gem_Position_New[x, y].x - (float)m_Array_Gem_Position_Old[x, y].x;
                        t_X = (float)(t_X * t_DeltaTime / 1f);
                        float t_Y = (float)m_Array_Gem_Position_New[x, y].y - (float)m_Array_Gem_Position_Old[x, y].y;
                        t_Y = (float)(t_Y * t_DeltaTime / 1f);
                        Vector2i t_NewGemPosition = m_Array_Gem_Position_Old[x, y];
                        t_NewGemPosition.x = (int)(t_NewGemPosition.x + t_X);
                        t_NewGemPosition.y = (int)(t_NewGemPosition.y + t_Y);
                        m_GemMatrix[x, y].f_SetPositionLeftTop(t_NewGemPosition);
                    }
                }
            }
        }
    }
    private string f_CheckEndGame_ShowDialog_Hurrah_WhenDropDone()
    {

        // Out of moves or time: first decide win or loss, then return show_dialog in either case.
        if (m_MoveTimeSupporter.isDone)
        {
            f_ClearHint();
            ARGUMENTS t_Args = new ARGUMENTS();
            t_Args.f_Initiation();
            // Win means all targets collected in collect mode, or the score target reached in
            // score mode.
            if ((cDataManager.Instance.m_GameplayDataManager.f_IsCollectDone() == true && m_IsScoreTargetType == false) || (m_IsScoreTargetType == true && m_TotalHP <= m_HPLost))
            {
                switch (cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType())
                {
                    case GAMEPLAY_DATA_TYPE.NORMAL:
                    case GAMEPLAY_DATA_TYPE.ELEMENT:
                        {
                            cDataManager.Instance.f_CompleteGame(m_ScoreNumber);
                            t_Args.f_Add("complete");
                            cDataManager.Instance.f_Public_SaveData(true, new CallBackFunc_Action(f_CallbackAction_SaveDataToCloud), t_Args);
                        } break;
                    case GAMEPLAY_DATA_TYPE.BATTLE:
                        {
                            if (cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_IsChallenger())
                            {
                                t_Args.f_Add("battle_complete");
                                cNetworkController.Instance.f_SendFriendBattle_Request(cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetBattleFromUserID(), cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetMapID(), m_ScoreNumber, cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetBattleGoldType(), new CallBackFunc_Action(f_CallbackAction_SendFriendBattle), t_Args);
                            }
                            else
                            {
                                MESSAGE_INFO t_MessageInfo = cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetMessageInfo();
                                cDataManager.Instance.m_MessageDataManager.f_DeleteMessage(t_MessageInfo.m_MessageID);

                                // A challenged player wins only with a strictly higher score, in
                                // which case the gold reward is added; a tie loses.
                                if (m_ScoreNumber > t_MessageInfo.m_Battle_EnemyScore)
                                {
                                    cDataManager.Instance.f_AddCoins(cConverter.Instance.f_ConvertBattleGoldTypeToReward(t_MessageInfo.m_Battle_GoldType));
                                    t_Args.f_Add("challenge_win");
                                    cNetworkController.Instance.f_DeleteMessage(t_MessageInfo.m_MessageID, new CallBackFunc_Action(f_CallbackAction_DeleteMessage), t_Args);
                                }
                                else
                                {
                                    t_Args.f_Add("challenge_lose");
                                    cNetworkController.Instance.f_DeleteMessage(t_MessageInfo.m_MessageID, new CallBackFunc_Action(f_CallbackAction_DeleteMessage), t_Args);
                                }
                            }
                        } break;
                }
            }
            else
            {
                // Loss in time mode sends results right away; in move mode the out-of-moves dialog
                // opens, which can lead to f_BuyMoreMoveAndContinue.
                cDataManager.Instance.f_FailedGame(m_ScoreNumber);
                m_MonsterController.f_SetMonsterState(MONSTER_STATE.USER_LOSE);
                if (m_MoveTimeSupporter.isTimeMode)
                {
                    f_ProcessUserFailed();
                }
                else
                {
                    cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.OUT_OF_MOVE);
                }
            }
            return "show_dialog";
        }

        bool t_IsHura = false;

        // Reaching the score target mid-game swaps in the next monster in battles; otherwise it
        // triggers the hurrah sequence.
        if (m_IsScoreTargetType == true)
        {
            if (m_TotalHP <= m_HPLost)
            {
                if (cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.BATTLE)
                {
                    m_GameObject_Monster.SetActive(false);
                    cEffectController.Instance.f_Create_Monster_Out_Effect(m_MonsterXPosition,m_MonsterName, new CallBackFunc_EffectDone(f_CallBackFunc_MonsterFadeOutEffect));
                    return "fade_in_fade_out";
                }
                else
                {
                    t_IsHura = true;
                }
            }
        }
        else
        {
            if (cDataManager.Instance.m_GameplayDataManager.f_IsCollectDone())
            {
                t_IsHura = true;
            }
        }

        // Hurrah kills the monster and plays the banner; its callback turns the remaining moves
        // into the final destroy pass.
        if (t_IsHura == true)
        {
            cSoundController.Instance.f_PlayMusic("hurrah", true);
            m_MonsterController.f_SetMonsterState(MONSTER_STATE.MONSTER_DEAD);
            cEffectController.Instance.f_Create_Hurra_Effect(new CallBackFunc_EffectDone(f_CallBackFunc_HurrahEffectDone));
            return "hurrah";
        }

        return "continue";
    }
    private void f_ProcessUserFailed()
    {
        ARGUMENTS t_Args = new ARGUMENTS();
        t_Args.f_Initiation();
        // Normal and element modes save a fail result; the save callback shows the failed dialog.
        if (cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.NORMAL || cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.ELEMENT)
        {
            t_Args.f_Add("fail");
            cDataManager.Instance.f_Public_SaveData(true, new CallBackFunc_Action(f_CallbackAction_SaveDataToCloud), t_Args);
        }
        else if (cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType() == GAMEPLAY_DATA_TYPE.BATTLE)
        {
            // Battles show the connecting dialog and report like a win: challengers send their
            // score, challenged players compare it with the enemy score.
            cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.CONNECTING_TO_SERVER);
            if (cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_IsChallenger())
            {
                t_Args.f_Add("battle_complete");
                cNetworkController.Instance.f_SendFriendBattle_Request(cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetBattleFromUserID(), cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetMapID(), m_ScoreNumber, cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetBattleGoldType(), new CallBackFunc_Action(f_CallbackAction_SendFriendBattle), t_Args);
            }
            else
            {
                MESSAGE_INFO t_MessageInfo = cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetMessageInfo();
                cDataManager.Instance.m_MessageDataManager.f_DeleteMessage(t_MessageInfo.m_MessageID);

                if (m_ScoreNumber > t_MessageInfo.m_Battle_EnemyScore)
                {
                    cDataManager.Instance.f_AddCoins(cConverter.Instance.f_ConvertBattleGoldTypeToReward(t_MessageInfo.m_Battle_GoldType));
                    t_Args.f_Add("challenge_win");
                    cNetworkController.Instance.f_DeleteMessage(t_MessageInfo.m_MessageID, new CallBackFunc_Action(f_CallbackAction_DeleteMessage), t_Args);
                }
                else
                {
                    t_Args.f_Add("challenge_lose");
                    cNetworkController.Instance.f_DeleteMessage(t_MessageInfo.m_MessageID, new CallBackFunc_Action(f_CallbackAction_DeleteMessage), t_Args);
                }
            }
        }
    }
    private void f_ProcessUserSkill(string buttonName)
    {
        // Skills can start only from drag-and-drop, which also blocks them during item mode and
        // animations.
        if (m_GameState != GAME_STATE.STEP04_USER_DRAG_AND_DROP)
        {
            return;
        }
        int t_SkillID = 0;
        int t_SkillButtonID = 0;

        // The helper is checked with slot 0 and the helper flag; its skill ID comes from the
        // helper info.
        if (buttonName == "btn3_helper")
        {
            if (m_UserSkillController.f_IsCanPlaySkill(t_SkillButtonID, true))
            {
                FRIEND_INFO t_HelperInfo = m_UserSkillController.f_GetCurrentHelperInfo();
                t_SkillID = t_HelperInfo.m_SkillID;
                // Two-click skills only enter STEP14 here; mana and the target are handled on the
                // second click.
                if (m_UserSkillController.f_IsTwoClickTypeSkill(t_SkillID))
                {
                    f_ChangeState(GAME_STATE.STEP14_USER_PLAY_DOUBLE_CLICK);
                    m_UserSkillController.f_UserPlayHelperSkill(new CallBackFunc_DoneWithCommand(f_CallBackFunc_UserSkillDone));
                }
                else
                {
                    f_SetActiveButtons(false);
                    switch (t_SkillID)
                    {
                        // Skill 3 also turns on double score in the destroy controller until
                        // END_OF_X2_SCORE comes back.
                        case 3:
                            {
                                f_ChangeState(GAME_STATE.STEP13_USER_PLAY_SKILL);
                                m_MoveTimeSupporter.f_Time_Pause();
                                m_UserSkillController.f_UserPlayHelperSkill(new CallBackFunc_DoneWithCommand(f_CallBackFunc_UserSkillDone));
                                m_DestroyController.f_SetX2Score(true);
                                break;
                            }
                        // Skill 4 runs an animated shuffle, which moves the state on to STEP20.
                        case 4:
                            {
                                f_ChangeState(GAME_STATE.STEP13_USER_PLAY_SKILL);
                                m_MoveTimeSupporter.f_Time_Pause();
                                m_UserSkillController.f_UserPlayHelperSkill(new CallBackFunc_DoneWithCommand(f_CallBackFunc_UserSkillDone));
                                f_ProcessRefresh();
                                break;
                            }
                        // Skill 6 returns to drag immediately; its callback later sets the
                        // freeze-moves sub-mode.
                        case 6:
                            {
                                m_UserSkillController.f_UserPlayHelperSkill(new CallBackFunc_DoneWithCommand(f_CallBackFunc_UserSkillDone));
                                //Change Game To Default
                                f_ChangeState(GAME_STATE.STEP04_USER_DRAG_AND_DROP);
                                m_MoveTimeSupporter.f_Time_UnPause();
                                break;
                            }
                        default:
                            {
                                f_ChangeState(GAME_STATE.STEP13_USER_PLAY_SKILL);
                                m_MoveTimeSupporter.f_Time_Pause();
                                m_UserSkillController.f_UserPlayHelperSkill(new CallBackFunc_DoneWithCommand(f_CallBackFunc_UserSkillDone));
                            }
                            break;
                    }
                }
            }
        }
        else
        {
            // The slot digit comes from the button name, e.g. btn3_skill1 gives slot 1.
            t_SkillButtonID = int.Parse(buttonName.Substring(10));
            t_SkillID = m_SkillID_Array[t_SkillButtonID];
            if (m_UserSkillController.f_IsCanPlaySkill(t_SkillButtonID, false))
            {
                if (m_UserSkillController.f_IsTwoClickTypeSkill(t_SkillID))
                {
                    f_ChangeState(GAME_STATE.STEP14_USER_PLAY_DOUBLE_CLICK);
                    m_UserSkillController.f_UserPlaySkill(t_SkillID, t_SkillButtonID, new CallBackFunc_DoneWithCommand(f_CallBackFunc_UserSkillDone));
                }
                else
                {
                    f_SetActiveButtons(false); 
                    // Own single-click skills are charged before they play, unlike the helper,
                    // which costs nothing here.
                    f_UpdateManaWhenUserPlaySkill(t_SkillID);
                    switch (t_SkillID)
                    {
                        case 3:
                            {
                                f_ChangeState(GAME_STATE.STEP13_USER_PLAY_SKILL);
                                m_MoveTimeSupporter.f_Time_Pause();
                                m_UserSkillController.f_UserPlaySkill(t_SkillID, t_SkillButtonID, new CallBackFunc_DoneWithCommand(f_CallBackFunc_UserSkillDone));
                                m_DestroyController.f_SetX2Score(true);
                                break;
                            }
                        case 4:
                            {
                                f_ChangeState(GAME_STATE.STEP13_USER_PLAY_SKILL);
                                m_MoveTimeSupporter.f_Time_Pause();
                                m_UserSkillController.f_UserPlaySkill(t_SkillID, t_SkillButtonID, null);
                                f_ProcessRefresh();
                                break;
                            }
                        case 6:
                            {
                                m_UserSkillController.f_UserPlaySkill(t_SkillID, t_SkillButtonID, new CallBackFunc_DoneWithCommand(f_CallBackFunc_UserSkillDone));
                                //Change Game To Default
                                f_ChangeState(GAME_STATE.STEP04_USER_DRAG_AND_DROP);
                                m_MoveTimeSupporter.f_Time_UnPause();
                                break;
                            }
                        default:
                            {
                                f_ChangeState(GAME_STATE.STEP13_USER_PLAY_SKILL);
                                m_MoveTimeSupporter.f_Time_Pause();
                                m_UserSkillController.f_UserPlaySkill(t_SkillID, t_SkillButtonID, new CallBackFunc_DoneWithCommand(f_CallBackFunc_UserSkillDone));
                            }
                            break;
                    }
                }
            }
        }
    }
    private bool f_ProcessCounting()
    {
        // Runs its checks only once after a matched swap; later cascades of the same move skip it.
        if (m_IsNewMove == false)
        {
            return false;
        }

        if (m_CountingDownStep == COUNTING_DOWN_STEP.STEP01_NONE)
        {
            List<Vector2i> t_BombLocationList = new List<Vector2i>();
            List<Vector2i> t_IceLocationList = new List<Vector2i>();
            //GEM ACTIVE COUNTING
            for (int x = 0; x < m_BoardSize.width; x++)
            {
                // Each gem's counter is ticked once; gems reaching 0 are collected as cactus bombs
                // or ice spirits and their counters are reset.
                for (int y = m_BoardSize.height - 1; y >= 0; y--)
                {
                    int t_Temp = m_GemMatrix[x, y].f_UpdateNewMoves();
                    if (t_Temp == 0)
                    {
                        if (m_GemMatrix[x, y].gemInsideState == GEM_INSIDE_STATE.CACTUS_BOMB)
                        {
                            t_BombLocationList.Add(new Vector2i(x, y));
                        }
                        else if (m_GemMatrix[x, y].gemInsideState == GEM_INSIDE_STATE.ICE_SPIRIT)
                        {
                            t_IceLocationList.Add(new Vector2i(x, y));
                        }
                        m_GemMatrix[x, y].f_ResetCountDown();
                    }
                }
            }
            //MONSTER ICE SPIRIT SKILL
            if (t_IceLocationList.Count > 0)
            {
                // Ice spirits start a monster burst in STEP15. Bombs then switch to STEP08, so if
                // both occur the destroy state wins while both bursts are still requested.
                m_CountingDownStep = COUNTING_DOWN_STEP.STEP02_GEM_ICE_SPIRIT_AND_CACTUS_BOMB;
                f_ChangeState(GAME_STATE.STEP15_MONSTER_PLAY_SKILL);
                m_MonsterSkillController.f_ProcessIceSpiritExploid(t_IceLocationList);
                m_MoveTimeSupporter.f_Time_Pause();
            }
            //MONSTER BOMB SKILL
            if (t_BombLocationList.Count > 0)
            {
                m_CountingDownStep = COUNTING_DOWN_STEP.STEP02_GEM_ICE_SPIRIT_AND_CACTUS_BOMB;
                f_ChangeState(GAME_STATE.STEP08_DESTROY_AND_DROP);
                m_MonsterSkillController.f_ProcessCactusBombExploid(t_BombLocationList);
                m_MoveTimeSupporter.f_Time_Pause();
            }

            // Returning true hands control to the burst. The next call after its destroy pass
            // finishes continues with the map and monster turn below.
            if (m_CountingDownStep == COUNTING_DOWN_STEP.STEP02_GEM_ICE_SPIRIT_AND_CACTUS_BOMB)
            {
                return true;
            }
        }
        if (m_CountingDownStep == COUNTING_DOWN_STEP.STEP01_NONE || m_CountingDownStep == COUNTING_DOWN_STEP.STEP02_GEM_ICE_SPIRIT_AND_CACTUS_BOMB)
        {
            // Clearing the flag makes later calls for this move return early.
            m_IsNewMove = false;
            m_CountingDownStep = COUNTING_DOWN_STEP.STEP03_USER_SKILL_AND_MONSTERS_SKILL;
            m_Map.f_NewMoves();
            //MONSTER SKIL
            if (m_MonsterSkillController.f_NewMoves() && !cMonsterSkillController.Instance.f_IsFreeze())
            {
                // The monster acts only when its controller reports a turn and freeze is off;
                // STEP15 then waits for f_CallBackFunc_MonsterSkillDone.
                f_ChangeState(GAME_STATE.STEP15_MONSTER_PLAY_SKILL);
                m_MoveTimeSupporter.f_Time_Pause();
                return true;
            }
        }
        return false;
    }
    private void f_ClearHint()
    {
        // Only the glow is turned off; the list is emptied when f_ProcessHints fills it again.
        if (m_HintList.Count == 0)
        {
            return;
        }
        for (int i = 0; i < m_HintList.Count; i++)
        {
            m_GemMatrix[m_HintList[i].x, m_HintList[i].y].f_SetVisibleState(GEM_VISIBLE_STATE.HINT, false);
        }
    }
    public void f_CallBackFunc_BejeweledRule(TRANSFORM_TYPE transformType, Vector2i location, List<Vector2i> matchGemList)
    {

        // Turns a match into a special gem: on the gem at location when it is basic, else on the
        // first basic gem of the match. The match is then destroyed around location.
        switch (transformType)
        {
            case TRANSFORM_TYPE.STAR:
                {
                    cSoundController.Instance.f_PlayMusic("special_gem_combining", true);
                    if (cConverter.Instance.f_IsBasicType(m_GemMatrix[location.x, location.y].gemType))
                    {
                        cConverter.Instance.f_ChangeToMagic(location, m_GemMatrix);
                    }
                    else
                    {
                        for (int i = 0; i < matchGemList.Count; i++)
                        {
                            if (cConverter.Instance.f_IsBasicType(m_GemMatrix[matchGemList[i].x, matchGemList[i].y].gemType))
                            {
                                cConverter.Instance.f_ChangeToMagic(matchGemList[i], m_GemMatrix);
                                break;
                            }
                        }
                    }
                    m_DestroyController.f_Destroy_Gem_When_Transform_To_STAR(matchGemList, location);
                }
                break;
            case TRANSFORM_TYPE.BOMB:
                {
                    cSoundController.Instance.f_PlayMusic("special_gem_combining", true);
                    if (cConverter.Instance.f_IsBasicType(m_GemMatrix[location.x, location.y].gemType))
                    {
                        cConverter.Instance.f_ChangeToSpecial(location, m_GemMatrix, SPECIAL_GEM_TYPE.BOMB);
                    }
                    else
                    {
                        for (int i = 0; i < matchGemList.Count; i++)
                        {
                            if (cConverter.Instance.f_IsBasicType(m_GemMatrix[matchGemList[i].x, matchGemList[i].y].gemType))
                            {
                                cConverter.Instance.f_ChangeToSpecial(matchGemList[i], m_GemMatrix, SPECIAL_GEM_TYPE.BOMB);
                                break;
                            }
                        }
                    }
                    cConverter.Instance.f_ChangeToSpecial(location, m_GemMatrix, SPECIAL_GEM_TYPE.BOMB);
                    m_DestroyController.f_Destroy_Gem_When_Transform_To_BOMB(matchGemList, location);
                }
                break;
            case TRANSFORM_TYPE.HORIZON:
                {
                    cSoundController.Instance.f_PlayMusic("special_gem_combining", true);
                    if (cConverter.Instance.f_IsBasicType(m_GemMatrix[location.x, location.y].gemType))
                    {
                        cConverter.Instance.f_ChangeToSpecial(location, m_GemMatrix, SPECIAL_GEM_TYPE.HORIZON);
                    }
                    else
                    {
                        for (int i = 0; i < matchGemList.Count; i++)
                        {
                            if (cConverter.Instance.f_IsBasicType(m_GemMatrix[matchGemList[i].x, matchGemList[i].y].gemType))
                            {
                                cConverter.Instance.f_ChangeToSpecial(matchGemList[i], m_GemMatrix, SPECIAL_GEM_TYPE.HORIZON);
                                break;
                            }
                        }
                    }
                    cConverter.Instance.f_ChangeToSpecial(location, m_GemMatrix, SPECIAL_GEM_TYPE.HORIZON);
                    m_DestroyController.f_Destroy_Gem_When_Transform_HORIZON_VERTICAL(matchGemList, location);
                }
                break;
            case TRANSFORM_TYPE.VERTICAL:
                {
                    cSoundController.Instance.f_PlayMusic("special_gem_combining", true);
                    if (cConverter.Instance.f_IsBasicType(m_GemMatrix[location.x, location.y].gemType))
                    {
                        cConverter.Instance.f_ChangeToSpecial(location, m_GemMatrix, SPECIAL_GEM_TYPE.VERTICAL);
                    }
                    else
                    {
                        for (int i = 0; i < matchGemList.Count; i++)
                        {
                            if (cConverter.Instance.f_IsBasicType(m_GemMatrix[matchGemList[i].x, matchGemList[i].y].gemType))
                            {
                                cConverter.Instance.f_ChangeToSpecial(matchGemList[i], m_GemMatrix, SPECIAL_GEM_TYPE.VERTICAL);
                                break;
                            }
                        }
                    }
                    m_DestroyController.f_Destroy_Gem_When_Transform_HORIZON_VERTICAL(matchGemList, location);
                }
                break;
            case TRANSFORM_TYPE.MATCH3:
                {
                    m_DestroyController.f_Destroy_Gem_When_MATCH3(matchGemList, location);
                }
                break;
        }
    }

    //CallBack Function for particle
    private void f_CallBackFunc_EffectCollectDone(COLLECT_TYPE collectType)
    {
        // Counters and the HP bar are refreshed when a flying item arrives, not when it was
        // matched.
        f_UpdateCollectCountAndBossHP();
        if (m_IsScoreTargetType == false)
        {
            // The indexer needs the key, which holds because collect effects start only for
            // registered types unless in score mode, and score mode skips this line.
            m_CollectInformationDic[collectType].m_Animator.SetInteger("switch", 1);
        }

        cEffectController.Instance.f_Monster_Hurt_Particle_Effect(m_MonsterPosition);

        m_MonsterController.f_SetMonsterState(MONSTER_STATE.HURT);
    }
    //Callback func for hammer
    private void f_CallBackFunc_EffectHammerDone()
    {
        // After the hammer effect, its button is released and the stored cell destroyed, then
        // cascades run in STEP08.
        m_BoosterSupporter.f_ReleaseAndUnselectedButton(BOOSTER_TYPE.HAMMER);
        m_DestroyController.f_DestroyGemAtLocation_Normal(m_GemDestroyLocation);
        f_ChangeState(GAME_STATE.STEP08_DESTROY_AND_DROP);
    }
    /// <summary>
    /// After the magic effect, play resumes; the new magic gem waits to be swapped.
    /// </summary>
    private void f_CallBackFunc_EffectMagicDone()
    {
        f_ChangeState(GAME_STATE.STEP04_USER_DRAG_AND_DROP);
        m_MoveTimeSupporter.f_Time_UnPause();
    }

    //CallBack Function for User Skill
    private void f_CallBackFunc_UserSkillDone(COMMAND_TYPE commandType)
    {
        // Skill results: DESTROY_GEM runs cascades, the END_OF_ cases clear sub-modes, the EFFECT_
        // cases set X2 for 3 or freeze moves for 6, and anything else returns to drag.
        switch (commandType)
        {
            case COMMAND_TYPE.DESTROY_GEM:
                {
                    f_ChangeState(GAME_STATE.STEP08_DESTROY_AND_DROP);
                    m_MoveTimeSupporter.f_Time_Pause();
                }
                break;
            case COMMAND_TYPE.END_OF_X2_SCORE:
                {
                    m_MoveTimeSupporter.f_UnSetSubMode();
                    m_DestroyController.f_SetX2Score(false);
                }
                break;
            case COMMAND_TYPE.END_OF_FREEZE_MOVES:
                {
                    m_MoveTimeSupporter.f_UnSetSubMode();
                    //Change Game To Default
                    f_ChangeState(GAME_STATE.STEP04_USER_DRAG_AND_DROP);
                    m_MoveTimeSupporter.f_Time_UnPause();
                    f_SetActiveButtons(true);
                }
                break;
            case COMMAND_TYPE.END_OF_FREEZE_MOVES_HAVE_X2_SCORE:
                {
                    m_MoveTimeSupporter.f_UnSetSubMode();
                    m_MoveTimeSupporter.f_SetSubMode(MOVE_TIME_TYPE.X2, 3);
                    //Change Game To Default
                    f_ChangeState(GAME_STATE.STEP04_USER_DRAG_AND_DROP);
                    m_MoveTimeSupporter.f_Time_UnPause();
                    f_SetActiveButtons(true);
                }
                break;
            case COMMAND_TYPE.EFFECT_SKILL_3_DONE:
                {
                    m_MoveTimeSupporter.f_SetSubMode(MOVE_TIME_TYPE.X2, 3);
                    //Change Game To Default
                    f_ChangeState(GAME_STATE.STEP04_USER_DRAG_AND_DROP);
                    m_MoveTimeSupporter.f_Time_UnPause();
                    f_SetActiveButtons(true);
                }
                break;
            case COMMAND_TYPE.EFFECT_SKILL_6_DONE:
                {
                    m_MoveTimeSupporter.f_SetSubMode(MOVE_TIME_TYPE.FREEZE_MOVES, 6);
                    m_MoveTimeSupporter.f_SetCountingSubMode(m_UserSkillController.f_MoveFreeze_GetCountingRemain());
                }
                break;
            default:
                {
                    f_ChangeState(GAME_STATE.STEP04_USER_DRAG_AND_DROP);
                    m_MoveTimeSupporter.f_Time_UnPause();
                    f_SetActiveButtons(true);
                }
                break;
        }

    }
    /// <summary>
    /// DESTROY_GEM runs cascades; anything else returns to drag unless the board needs a shuffle
    /// first.
    /// </summary>
    private void f_CallBackFunc_MonsterSkillDone(COMMAND_TYPE commandType)
    {
        switch (commandType)
        {
            case COMMAND_TYPE.DESTROY_GEM:
                {
                    f_ChangeState(GAME_STATE.STEP08_DESTROY_AND_DROP);
                    m_MoveTimeSupporter.f_Time_Pause();
                }
                break;
            default:
                {
                    if (f_CheckRefresh() == false)
                    {
                        f_ChangeState(GAME_STATE.STEP04_USER_DRAG_AND_DROP);
                        m_MoveTimeSupporter.f_Time_UnPause();
                        f_SetActiveButtons(true);

                        cTutorialController.Instance.f_CheckAndShowTutorial(TUTORIAL_TYPE.T08_CLICK_SKILL_BUTTON_AND_PLAY_SKILL_BLACK_HOLE);
                    }
                }
                break;
        }
    }
    /// <summary>
    /// The three tutorials are tried in order and the first one shown stops the rest; only if none
    /// shows does the next tutorial run.
    /// </summary>
    private void f_CallBackFunc_TextEffectDone()
    {
        if (cTutorialController.Instance.f_CheckAndShowTutorial(TUTORIAL_TYPE.T06_MATCH3_TIME_1) == false && cTutorialController.Instance.f_CheckAndShowTutorial(TUTORIAL_TYPE.T18_MONSTER_TURN_GUIDE) == false && cTutorialController.Instance.f_CheckAndShowTutorial(TUTORIAL_TYPE.T21_CREATE_GIANT_COMBO) == false)
        {
            cTutorialController.Instance.f_CheckAndShowNextTutorial();
        }
        f_ChangeState(GAME_STATE.STEP04_USER_DRAG_AND_DROP);
        m_MoveTimeSupporter.f_Time_UnPause();
        f_SetActiveButtons(true);
    }
    /// <summary>
    /// Restarts the countdown so the time shown during the banner is not lost.
    /// </summary>
    private void f_CallBackFunc_TextReadyGoTimeEffectDone()
    {
        if (cTutorialController.Instance.f_CheckAndShowTutorial(TUTORIAL_TYPE.T06_MATCH3_TIME_1) == false && cTutorialController.Instance.f_CheckAndShowTutorial(TUTORIAL_TYPE.T18_MONSTER_TURN_GUIDE) == false && cTutorialController.Instance.f_CheckAndShowTutorial(TUTORIAL_TYPE.T21_CREATE_GIANT_COMBO) == false)
        {
            cTutorialController.Instance.f_CheckAndShowNextTutorial();
        }
        m_MoveTimeSupporter.f_ResetStartTime();
        f_ChangeState(GAME_STATE.STEP04_USER_DRAG_AND_DROP);
        m_MoveTimeSupporter.f_Time_UnPause();
    }
    /// <summary>
    /// Remaining moves or time, truncated to int, set the size of the final destroy pass.
    /// </summary>
    private void f_CallBackFunc_HurrahEffectDone()
    {
        m_DestroyController.f_Destroy_HURA((int)m_MoveTimeSupporter.f_GetRemainMoveTime());
        m_MoveTimeSupporter.f_SetHurrah();
        f_ChangeState(GAME_STATE.STEP08_DESTROY_AND_DROP);
    }
    /// <summary>
    /// The shuffle banner finished: run the animated shuffle and resume the timer.
    /// </summary>
    private void f_CallBackFunc_ShuffleEffectDone()
    {
        f_ProcessRefresh();
        m_MoveTimeSupporter.f_Time_UnPause();
    }
    /// <summary>
    /// Adds exactly 5 seconds when the +5 seconds effect arrives at the label.
    /// </summary>
    private void f_CallBackFunc_Add5SecEffectDone()
    {
        m_MoveTimeSupporter.f_Time_AddMore(5f);
    }
    // CallBackFunc_Action Save Data To Cloud
    private void f_CallbackAction_SaveDataToCloud(cRequestDataBase requestData, RESPONSE_TYPE responseType, object result)
    {
        // Offline continuation counts as a saved result; the first argument string picks the
        // closing dialog.
        switch (responseType)
        {
            case RESPONSE_TYPE.SUCCESS:
            case RESPONSE_TYPE.NETWORK_CONTINUE_OFFLINE_MODE:
                {
                    string t_SaveResult = requestData.m_Args.m_ArgumentsList[0].m_String;
                    switch (t_SaveResult)
                    {
                        case "complete":
                            {
                                // A newly unlocked skill, index 0 or higher, shows the unlock
                                // dialog instead of the completed dialog.
                                if (cDataManager.Instance.m_UserSkillDataManager.f_GetLastUnlockedSkill() >= 0)
                                {
                                    cSoundController.Instance.f_PlayMusic("get_skill",true);
                                    cSoundController.Instance.f_StopAndDestroyMusic("ingame_bg");
                                    cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.UNLOCK_SKILL);
                                }
                                else
                                {
                                    cSoundController.Instance.f_StopAndDestroyMusic("ingame_bg");
                                    cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.GAMEPLAY_COMPLETED);
                                }

                            }
                            break;
                        case "fail":
                            {
                                cSoundController.Instance.f_PlayMusic("lose",true);
                                cSoundController.Instance.f_StopAndDestroyMusic("ingame_bg");
                                cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.FAILED);
                            }
                            break;
                        case "challenge_win":
                            {
                                cSoundController.Instance.f_StopAndDestroyMusic("ingame_bg");
                                cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.BATTLE_WIN);
                            }
                            break;
                        case "challenge_lose":
                            {
                                cSoundController.Instance.f_StopAndDestroyMusic("ingame_bg");
                                cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.BATTLE_LOSE);
                            }
                            break;
                    }
                } break;
            default:
                {
                    // Any other response logs the result and shows the server-fail dialog.
                    Debug.LogError("Can't Save Data to Server!" + (string)result);
                    cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.CONNECTING_TO_SERVER_FAIL);
                } break;
        }
    }
    private void f_CallbackAction_SendFriendBattle(cRequestDataBase requestData, RESPONSE_TYPE responseType, object result)
    {
        // Battle results chain on: battle_complete closes the current dialog and shows the result,
        // while challenge results are saved first and the save callback shows win or lose.
        if (responseType == RESPONSE_TYPE.SUCCESS)
        {
            string t_OK = requestData.m_Args.m_ArgumentsList[0].m_String;
            if (t_OK == "battle_complete")
            {
                cDialogController.Instance.f_CloseCurrentDialog();
                cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.BATTLE_COMPLETE);
            }
            else if (t_OK == "challenge_lose" || t_OK == "challenge_win")
            {
                cDataManager.Instance.f_Public_SaveData(false, new CallBackFunc_Action(f_CallbackAction_SaveDataToCloud), requestData.m_Args);
            }
        }
        else
        {
            cDialogController.Instance.f_CloseCurrentDialog();
            cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.CONNECTING_TO_SERVER_FAIL);
            Debug.LogError("Can't Send Friend Battle!" + (string)result);
        }
    }
    private void f_CallbackAction_DeleteMessage(cRequestDataBase requestData, RESPONSE_TYPE responseType, object result)
    {
        // After the challenge message is deleted, the server is told the enemy lost or won; that
        // call chains into f_CallbackAction_SendFriendBattle.
        if (responseType == RESPONSE_TYPE.SUCCESS)
        {
            string t_OK = requestData.m_Args.m_ArgumentsList[0].m_String;
            if (t_OK == "challenge_win")
            {
                MESSAGE_INFO t_MessageInfo = cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetMessageInfo();
                cNetworkController.Instance.f_SendFriendBattle_EnemyLose(cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetBattleFromUserID(), cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetMapID(), m_ScoreNumber, t_MessageInfo.m_Battle_EnemyScore, new CallBackFunc_Action(f_CallbackAction_SendFriendBattle), requestData.m_Args);
            }
            else if (t_OK == "challenge_lose")
            {
                MESSAGE_INFO t_MessageInfo = cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetMessageInfo();
                cNetworkController.Instance.f_SendFriendBattle_EnemyWin(cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetBattleFromUserID(), cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetMapID(), m_ScoreNumber, t_MessageInfo.m_Battle_EnemyScore, cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetBattleGoldType(), new CallBackFunc_Action(f_CallbackAction_SendFriendBattle), requestData.m_Args);
            }
        }
        else
        {
            cDialogController.Instance.f_CloseCurrentDialog();
            cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.CONNECTING_TO_SERVER_FAIL);
            Debug.LogError("Can't Delete Message!" + (string)result);
        }
    }

    //CallBackFunc_Effect_Monster_FadeOut
    private void f_CallBackFunc_MonsterFadeOutEffect()
    {
        // Replaces a beaten battle monster with the next one and keeps it hidden and parked until
        // the fade-in callback.
        MONSTER_SKILL_INFO t_SkillInfo = cDataManager.Instance.m_GameplayDataManager.m_BattleGameplayData.f_GetNextMonsterData();
        m_MonsterName = string.Empty;
        m_MonsterName = "monster" + t_SkillInfo.m_MonsterID.ToString();
        m_GameObject_Monster.SetActive(false);
        cResourceController.Instance.f_DestroyGameObject(m_GameObject_Monster);
        m_GameObject_Monster = null;
        if (m_GameObject_Monster == null)
        {
            m_GameObject_Monster = (GameObject)(Instantiate((GameObject)cResourceController.Instance.f_LoadPrefab(m_MonsterName)));
            m_GameObject_Monster.transform.localScale = new Vector3(cGlobalSettings.Instance._Scale, cGlobalSettings.Instance._Scale, 1f);
        }
        m_GameObject_Monster.transform.parent = parentGO.transform;
        m_GameObject_Monster.transform.position = m_MonsterXPosition;

        GameObject t_GameObject_Monster = null;
        foreach (Transform t_Child in m_GameObject_Monster.transform)
        {
            if (t_Child.name == "monster")
            {
                t_GameObject_Monster = t_Child.gameObject;
            }
        }
        m_GameObject_Monster.SetActive(false);
        m_MonsterPosition = new Vector2i((float)t_GameObject_Monster.transform.position.x * cGlobalSettings.Instance.m_PixelPerUnit + 30f * cGlobalSettings.Instance._Scale, -(float)t_GameObject_Monster.transform.position.y * cGlobalSettings.Instance.m_PixelPerUnit - 60f * cGlobalSettings.Instance._Scale);
        m_UserSkillController.f_SetMonsterGameObject(t_GameObject_Monster);
        m_MonsterSkillController.f_SetMonsterGameObject(t_GameObject_Monster);
        m_MonsterSkillController.f_SetMonsterName(m_MonsterName);
        m_MonsterController = t_GameObject_Monster.GetComponent<cMonsterEffectController>();
        m_MonsterSkillController.f_SetMonsterEffectController(m_MonsterController);

        GAMEPLAY_DATA t_Data = cDataManager.Instance.m_GameplayDataManager.f_GetData_PlayingLevel();

        for (int t_Index = 0; t_Index < t_Data.m_TargetDataList.Count; t_Index++)
        {
            if (t_Data.m_TargetDataList[t_Index].m_Type == TARGET_TYPE.SCORE_TARGET)
            {
                m_TotalHP = t_Data.m_TargetDataList[t_Index].m_Number;
                // Score keeps growing across monsters while m_HPLost restarts at 0, so the label
                // shows target plus current score, e.g. 5000 + 5300 = 10300.
                m_ScoreTargetTextCtrl.f_SetText((t_Data.m_TargetDataList[t_Index].m_Number + m_ScoreNumber).ToString());
                break;
            }
        }
        m_HPLost = 0;
        f_UpdateCollectCountAndBossHP();

        cEffectController.Instance.f_Create_Monster_In_Effect(m_MonsterXPosition,m_MonsterName, new CallBackFunc_EffectDone(f_CallBackFunc_MonsterFadeInEffect));
        // Parked far off-screen at (1000, 1000, 1000) during the fade-in; the next drag frame
        // after m_FadeInBug is set moves it back.
        m_GameObject_Monster.transform.position = new Vector3(1000f, 1000f, 1000f);
    }
    //CallBackFunc_Effect_Monster_FadeIn
    private void f_CallBackFunc_MonsterFadeInEffect()
    {
        // Flags the next drag frame to move the monster back to its marker and restart the monster
        // skill controller.
        m_FadeInBug = true;
        m_GameObject_Monster.SetActive(true);
        f_ChangeState(GAME_STATE.STEP04_USER_DRAG_AND_DROP);
        m_MoveTimeSupporter.f_Time_UnPause();
        f_SetActiveButtons(true);
    }
}
