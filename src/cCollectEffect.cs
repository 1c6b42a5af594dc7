/*
 * Moves a collected item's sprite from a start point to an end point along a one-second cubic
 * Bezier curve while spinning it. Both constructors fix the four control points, record the start
 * time, build the unit with "GUI" and 37 as its layer arguments, and draw once. Repeated f_Draw
 * calls advance the motion until it returns false, and an unload method then releases the unit.
 */
using UnityEngine;

public class cCollectEffect {

    #region Members
    Vector2 m_Position0;
    Vector2 m_Position1;
    Vector2 m_Position2;
    Vector2 m_Position3;
    float m_StartTime;
    float m_TotalTime = 1.0f;
    CallBackFunc_EffectCollectDone m_CallbackFunc;
    COLLECT_TYPE m_CollectType;
    cUnit m_Unit;
    GameObject m_ParentGameObject;
    #endregion //Members
    
    #region Getter

    #region Getter_Public

    #endregion //Getter_Public

    #region Getter_Private

    #endregion //Getter_Private
    #endregion //Getter
    
    #region InterfaceFunctions
    
    #region Constructor
    public cCollectEffect (Vector2i position1, Vector2i position2, GEM_TYPE gemType, COLLECT_TYPE collectType, CallBackFunc_EffectCollectDone callbackFunc)
    {

        m_Position0 = position1.vector2;
        m_Position3 = position2.vector2;

        // P1 is the start point moved 200 right with y reduced by 100, and P2 is the end point
        // moved 200 right, so the path bows to the right on its way.
        m_Position1 = new Vector2 (m_Position0.x + 200, m_Position0.y - 100);
        m_Position2 = new Vector2 (m_Position3.x + 200, m_Position3.y);

        m_CollectType = collectType;
        m_CallbackFunc = callbackFunc;


        m_StartTime = Time.time;		
        if (gemType == GEM_TYPE.ICE_SPIRIT) {
            m_Unit = new cIceSpirit (1);
        } else {
            string spriteName = cConverter.Instance.f_ConvertGemTypeToSpriteName (gemType, string.Empty);

            m_Unit = new cUnit (spriteName, "GUI", 37);
        }

        // Elapsed time is zero here, so the first draw puts the unit exactly on the start point.
        f_Draw ();
    }

    
    public cCollectEffect (Vector2i position1, Vector2i position2, COLLECT_TYPE mapItemCollectType, CallBackFunc_EffectCollectDone callbackFunc){
        m_Position0 = position1.vector2;
        m_Position3 = position2.vector2;
        
        m_Position1 = new Vector2 (m_Position0.x + 200, m_Position0.y - 100);
        m_Position2 = new Vector2 (m_Position3.x + 200, m_Position3.y);
        
        m_CollectType = mapItemCollectType;
        m_CallbackFunc = callbackFunc;

        m_StartTime = Time.time;
        string spriteName = cConverter.Instance.f_ConvertCollectTypeToSpriteName (mapItemCollectType);

        m_Unit = new cUnit (UNIT_TYPE.STATIC_SPRITE, spriteName);
        m_Unit.f_SetLayer ("GUI", 37);
        
        f_Draw ();
    }
    #endregion //Constructors
    
    
    #region Public_Functions

    /// <summary>
    /// Reports the stored collect type before releasing the unit. Both unload methods set m_Unit to
    /// null, so f_Draw must not be called afterwards.
    /// </summary>
    public void f_UnloadResource ()
    {
        if (m_CallbackFunc != null) {
            m_CallbackFunc (m_CollectType);
        }

        m_Unit.f_UnloadResource ();	
        m_Unit = null;	
    }

    public void f_UnloadResource_NoCallBack ()
    {
        m_Unit.f_UnloadResource ();
        m_Unit = null;
    }

    public bool f_Draw ()
    {
        float currentTime = Time.time;            
        float totalTime = currentTime - m_StartTime;

        if (totalTime > m_TotalTime) {
            return false;
        }

        // t runs from 0 to 1. For example, after 0.25 s with the 1 s duration, t is 0.25.
        Vector2 position = this.f_CalculateBezierPoint(totalTime / m_TotalTime, m_Position0, m_Position1, m_Position2, m_Position3);

        m_Unit.f_SetPositionCenter (new Vector2i (position));
        // Rotation for each call scales with the frame delta, so frames that add up to m_TotalTime
        // turn the unit one full 360 degrees.
        m_Unit.f_RotateCenter (Time.deltaTime / m_TotalTime * 360f);

        return true;
    }

    private Vector2 f_CalculateBezierPoint (float t, Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3)
    {
        float u = 1 - t;
        float tt = t * t;
        float uu = u * u;
        float uuu = uu * u;
        float ttt = tt * t;
        
        // These are the cubic Bernstein weights. At t = 0.5 they are 0.125, 0.375, 0.375 and
        // 0.125.
        Vector2 p = uuu * p0; 
        p += 3 * uu * t * p1; 
        p += 3 * u * tt * p2; 
        p += ttt * p3;
        
        return p;
    }
    
    #endregion //Public_Functions
    
    #region Private_Functions
    
    #endregion //Private_Functions
    
    #endregion //InterfaceFunctions
}
