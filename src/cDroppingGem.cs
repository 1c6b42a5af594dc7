/*
 * Moves one gem down its column toward a target row, using a small state machine that each
 * f_Update call advances. DELAYING waits a set time and then resumes the state saved before the
 * delay. The two dropping states move the gem at m_DropSpeed until it passes the target position.
 * A normal drop ends in DONE and notifies cDroppingController. A drop onto a space-type cell ends
 * in WAITING, and nothing moves there until f_SetToLocationY or f_SetToYLocationAndWaiting
 * supplies a new target. f_Destroy retargets the gem to the first non-space row at or below it and
 * marks the landing callback for destruction.
 */
using UnityEngine;
public class cDroppingGem {

    #region Members

    private float m_StartDroppingTime;
    private float m_StartDelayTime;
    private float m_TotalDelayTime;
    private int m_DropSpeed;

    private Vector2i m_ToPosition = new Vector2i (0, 0);
    private int m_ToLocationY = -1;
    private cMap m_Map;
    private cGem m_Gem;
    private int m_Column;
    private bool m_WillBeDestroy;
    private DROPPING_GEM_STATES m_State;
    /// <summary>
    /// This is the state to resume when a delay ends. Only the two dropping states are ever stored
    /// here.
    /// </summary>
    private DROPPING_GEM_STATES m_StateAfterDelay = DROPPING_GEM_STATES.DROPPING_TO_NORMAL;

    private cPositionController m_PositionController;

    private Vector2i m_BoardSize;
    private Vector2i m_GemSize;

    #endregion //Members

    #region Getter

    #region Getter_Public
    public int id
    {
        get
        {
            return m_Gem.id;
        }
    }

    public int toLocationY
    {
        get
        {
            return m_ToLocationY;
        }
    }


    #endregion //Getter_Public

    #region Getter_Private

    #endregion //Getter_Private

    #endregion //Getter

    #region InterfaceFunctions

    #region Constructor
    public cDroppingGem (cGem gem, int column, cMap map)
    {
        m_StartDroppingTime = Time.time;

        m_Gem = gem;
        m_Column = column;


        m_State = DROPPING_GEM_STATES.DROPPING_TO_NORMAL;
        m_Map = map;

        m_DropSpeed = cGlobalSettings.Instance.m_GemDropSpeed;
        m_PositionController = cPositionController.Instance;

        m_BoardSize = cGlobalSettings.Instance._BoardSize;
        m_GemSize = cGlobalSettings.Instance._GemSize;
    }
    #endregion //Constructors
    
    
    #region Public_Functions

    public void f_SetDelayTime (float delayTime)
    {
        m_StartDelayTime = Time.time;

        m_TotalDelayTime = delayTime;
        // A second call while already delaying restarts the timer but keeps the state saved by the
        // first call. A gem that was WAITING or DONE resumes as DROPPING_TO_NORMAL.
        if (m_State != DROPPING_GEM_STATES.DELAYING) {
            m_StateAfterDelay = (m_State == DROPPING_GEM_STATES.DROPPING_TO_WAITING) ? DROPPING_GEM_STATES.DROPPING_TO_WAITING : DROPPING_GEM_STATES.DROPPING_TO_NORMAL;
        }
        m_State = DROPPING_GEM_STATES.DELAYING;
    }

    public void f_Update ()
    {
        if (m_State == DROPPING_GEM_STATES.DONE || m_State == DROPPING_GEM_STATES.WAITING) {
            return;
        }

        if (m_Gem == null) {
            return;
        }


        switch (m_State) {
        case DROPPING_GEM_STATES.DELAYING:
            {
                float currentTime = Time.time;
                float dalayingTime = currentTime - m_StartDelayTime;

                if (dalayingTime >= m_TotalDelayTime) {
                    // Restarting the drop clock here keeps the delay from being counted as falling
                    // distance.
                    m_StartDroppingTime = currentTime;
                    m_State = m_StateAfterDelay;
                }
                break;
            }
            
        default:
            f_UpdatePositionGemDropping ();
            break;
        }



    }

    public DROPPING_GEM_STATES state
    {
        get {
            return m_State;
        }
    }

    public cGem gem
    {
        get {
            return m_Gem;
        }
    }

    public float bottomY
    {
        get {
            // Dropping raises y, so the top plus the gem height gives the lower edge.
            return gem.positionTopLeft.y + m_GemSize.height;
        }
    }

    public Rect rect
    {
        get {
            return m_Gem.rect;
        }
    }
    
    public int column
    {
        get {
            return m_Column;
        }
    }
    public void f_Destroy ()
    {
        // Bring-down item types keep falling to their existing target, with no destroy flag and no
        // retarget.
        if (cConverter.Instance.f_IsBringDownItemType (gem.gemType) == true) {
            return;
        }
        // The flag is passed to cDroppingController when a normal drop lands.
        m_WillBeDestroy = true;

        f_StopDroppingForDestroy ();
    }

    public float f_GetRemainDelayTime ()
    {
        switch (m_State) {
        case DROPPING_GEM_STATES.DELAYING:
            // This value goes negative if the delay has run out but f_Update has not yet switched
            // the state.
            return (m_TotalDelayTime - (Time.time - m_StartDelayTime));
        default:
            return 0f;
        }
    }

    public void f_SetToLocationY (int locationY)
    {
        // A negative row parks the gem in WAITING and leaves the previous target in place.
        if (locationY < 0) {
            m_State = DROPPING_GEM_STATES.WAITING;
            return;
        }


        m_ToLocationY = locationY;
        m_ToPosition = m_PositionController.f_ConvertLocationToPosition (new Vector2i (m_Column, locationY));

        // Leaving WAITING resets the drop clock, because otherwise all the time spent waiting
        // would turn into one large jump.
        if (m_State == DROPPING_GEM_STATES.WAITING) {
            m_StartDroppingTime = Time.time;
        }

        // Any current state is replaced here, including DELAYING, so a pending delay is cancelled.
        if (m_Map.f_IsSpaceType (m_Column, m_ToLocationY) == true) {
            m_State = DROPPING_GEM_STATES.DROPPING_TO_WAITING;
        } else {
            m_State = DROPPING_GEM_STATES.DROPPING_TO_NORMAL;
        }
    }

    public void f_SetToYLocationAndWaiting (int locationY)
    {
        m_ToLocationY = locationY;



        if (m_State == DROPPING_GEM_STATES.WAITING) {
            m_StartDroppingTime = Time.time;
        }

        // For a negative row, the target is the position of row 0 moved up by one gem height.
        if (locationY < 0) {
            m_ToPosition = m_PositionController.f_ConvertLocationToPosition (new Vector2i (m_Column, 0));
            m_ToPosition.y -= m_GemSize.height;	//1칸 위에서 멈추기

        } else {
            m_ToPosition = m_PositionController.f_ConvertLocationToPosition (new Vector2i (m_Column, locationY));
        }

        m_State = DROPPING_GEM_STATES.DROPPING_TO_WAITING;


    }

    public void f_UnloadResource ()
    {
        //리소스 해제
        m_Gem.f_Destroy_Force_Without_Generate_New_And_Effect ();
    }


    #endregion //Public_Functions

    #region Private_Functions

    private void f_UpdatePositionGemDropping ()
    {
        float currentTime = Time.time;
        float totalTime = currentTime - m_StartDroppingTime;
        // Elapsed time is measured from the adjusted clock, so it covers only time that has not
        // yet been turned into whole pixels.
        float totalMovingLength = totalTime * (float)(m_DropSpeed);
        Vector2i position = m_Gem.positionTopLeft;


        float next_position_y = position.y + totalMovingLength;


        // Overshooting snaps the gem exactly onto the target. Only the DROPPING_TO_NORMAL branch
        // notifies cDroppingController.
        if (next_position_y > m_ToPosition.y) { //완전히 도착했으면
            //끝낸다				
            m_Gem.f_SetPositionLeftTop (m_ToPosition);

            switch (m_State) {
            case DROPPING_GEM_STATES.DROPPING_TO_NORMAL:
                m_State = DROPPING_GEM_STATES.DONE;
                cDroppingController.Instance.f_CallBackFunc_StopDroppingGem (this, m_WillBeDestroy);
                break;
            case DROPPING_GEM_STATES.DROPPING_TO_WAITING:
                m_State = DROPPING_GEM_STATES.WAITING;
                break;
            default:
                break;
            }

        } else {
            // For example, at speed 600 with 0.0175 s elapsed, next y is 10.5 px lower. The gem
            // moves 10 px, the clock advances 10/600 s, and 0.5 px is left for the next frame.
            int moved = (int)next_position_y - position.y;
            position.y = (int)next_position_y;
            m_Gem.f_SetPositionLeftTop (position);
            // The clock advances only by the time the whole pixels moved took, so the fraction
            // left over by truncating to int carries into the next frame.
            if (moved > 0) {
                m_StartDroppingTime += moved / (float)m_DropSpeed;
            }
        }
    }

    private void f_StopDroppingForDestroy()
    {
        Vector2i pos = m_Gem.positionTopLeft;
        // The row chosen is the one that holds the gem's centre, not its top edge.
        pos.y += m_GemSize.height / 2; //중앙값

        Vector2i location = m_PositionController.f_ConvertPositionToLocation (pos);

        if (location.y < 0) { //최악의 경우 상단의 경우
            location.y = 0;
        }

        //실제 Map을 검사한다.
        for (int answerY = location.y; answerY < m_BoardSize.height; answerY++) {
            // The loop scans down for the first non-space cell and retargets there. For example,
            // with a centre in row 3, rows 3 and 4 space and row 5 not, the gem lands on row 5. If
            // every row from here down is space, the target stays unchanged.
            if (m_Map.f_IsSpaceType (m_Column, answerY) == false) {
                f_SetToLocationY (answerY);
                break;
            }
        }
    }
    #endregion //Private_Functions

    #endregion //InterfaceFunctions

}
