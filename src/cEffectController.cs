/*
 * Creates and runs the game's visual effects as a single Unity component, reached through
 * Instance. Per-tile animations (cMyEffect) are tracked by a running id, while projectile effects
 * (cMoveEffect), collect effects and delayed trail requests are polled every frame and dropped
 * once they report they are finished. Update moves delayed cMyEffects to the active list and draws
 * and unloads the finished move and collect effects. It also fires trail particles whose delay has
 * run out. FixedUpdate removes active cMyEffects whose ids were queued through
 * f_DestroyEffectGameObject, using two pending-id lists it switches between. Banner methods
 * instantiate text prefabs and store one shared callback, which f_EffectTextDone calls once and
 * then clears.
 */
using System.Collections.Generic;
using UnityEngine;

public class cEffectController : MonoBehaviour
{
    /// <summary>
    /// Each entry is drawn every Update and stays until its f_Draw returns false; it is then
    /// unloaded and removed. While this list is not empty, f_IsEffectDone returns false.
    /// </summary>
    private List<cCollectEffect> m_CollectEffect = new List<cCollectEffect>();

    /// <summary>
    /// Holds cMyEffects that wait on their own delay. Update moves each one to m_MyEffectList once
    /// its f_IsActiveDelayEffect returns true.
    /// </summary>
    private List<cMyEffect> m_MyEffectDelayList = new List<cMyEffect>();
    /// <summary>
    /// Holds active cMyEffects. They leave this list only when FixedUpdate matches their id against
    /// a destroy list, or when f_Exit clears everything. f_IsEffectDone does not look at this list.
    /// </summary>
    private List<cMyEffect> m_MyEffectList = new List<cMyEffect>();
    /// <summary>
    /// Running id counter. Every creation method increments it before passing it to a cMyEffect
    /// constructor, so the first effect gets id 1 and later ones get higher ids. FixedUpdate
    /// matches these ids against the destroy lists.
    /// </summary>
    private int m_Count;

    /// <summary>
    /// The NONE value matches no case in f_ProcessEffectDelay, so a request carrying it is removed
    /// without drawing anything.
    /// </summary>
    private enum EFFECT_TYPE // draw effect that have delay time
    {
        NONE,
        TRAIL_HORIZON,
        TRAIL_VERTICAL
    }

    /// <summary>
    /// This is a value type, so the list stores copies; a field changed on a retrieved element does
    /// not change the stored entry.
    /// </summary>
    private struct EFFECT_DELAYING // effect need drawing after delay time
    {
        public float m_StartTime;
        public float m_TotalTime;
        public Vector2i m_Position;
        public Vector2i m_Location;
        public EFFECT_TYPE m_EffectType;
        /// <summary>
        /// Measures elapsed game time since the request was queued. For example, with m_StartTime
        /// 2.0 and m_TotalTime 0.5 it returns true from Time.time 2.5 onward. A delay of zero or
        /// less is due on the next Update.
        /// </summary>
        public bool f_IsTime()
        {
            if (Time.time - m_StartTime >= m_TotalTime)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Pending trail requests added by the *WithDelay methods. Update fires and removes each one
    /// when it is due. The start time is still measured while paused, so a request whose delay ran
    /// out during a pause fires on the first Update after resuming.
    /// </summary>
    private List<EFFECT_DELAYING> m_EffectDelayList = new List<EFFECT_DELAYING>();

    /// <summary>
    /// The two lists form a double buffer of ids waiting for removal. FixedUpdate drains one list
    /// while new requests go into the other.
    /// </summary>
    private List<int> m_DestroyingIDList1 = new List<int>();
    private List<int> m_DestroyingIDList2 = new List<int>();

    /// <summary>
    /// Names the list that the next FixedUpdate drains (1 or 2); f_DestroyEffectGameObject writes
    /// into the other list. The value switches only when FixedUpdate runs, so it stays put while
    /// paused.
    /// </summary>
    private int m_DestroyingListID = 1;

    /// <summary>
    /// Only one callback is kept at a time. Each banner method overwrites it, so an earlier
    /// banner's callback is lost if a new banner starts before f_EffectTextDone runs.
    /// </summary>
    private CallBackFunc_EffectDone m_CallBackFunc_EffectDone;

    private List<cMoveEffect> m_MoveEffectList = new List<cMoveEffect>();

    private static cEffectController instance = null;
    /// <summary>
    /// Lazy singleton. It first looks for an existing component in the scene; if none is found, it
    /// creates a new GameObject carrying one. The result is cached, so later calls return the same
    /// instance.
    /// </summary>
    public static cEffectController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (cEffectController)FindObjectOfType(typeof(cEffectController));
            }

            if (instance == null)
            {
                GameObject singletonObject = new GameObject("cEffectController");
                instance = singletonObject.AddComponent<cEffectController>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Returns at once while paused. Otherwise it runs four passes in order: promote delayed
    /// cMyEffects, draw collect effects, draw move effects, fire due trail requests.
    /// </summary>
    void Update()
    {
        if(m_IsPause)
        {
            return;
        }
        // active delay effect
        int i = 0;

        // Every removal loop in this class decrements i after RemoveAt so the next element, which
        // shifts into slot i, is not skipped. With [A,B], removing A at i=0 moves B to index 0, i
        // becomes -1, and the loop increment brings it back to 0.
        for (i = 0; i < m_MyEffectDelayList.Count; i++)
        {
            if (m_MyEffectDelayList[i].f_IsActiveDelayEffect())
            {
                m_MyEffectList.Add(m_MyEffectDelayList[i]);
                m_MyEffectDelayList.RemoveAt(i);
                i--;
            }
        }

        for (i = 0; i < m_CollectEffect.Count; i++)
        {
            // A false result from f_Draw means the effect has finished. Its resources are unloaded
            // before the entry is dropped from the list.
            if (!m_CollectEffect[i].f_Draw())
            {
                m_CollectEffect[i].f_UnloadResource();
                m_CollectEffect.RemoveAt(i);
                i--;
            }
        }

        for (i = 0; i < m_MoveEffectList.Count; i++)
        {
            if (!m_MoveEffectList[i].f_Draw())
            {
                m_MoveEffectList[i].f_UnloadResource();
                m_MoveEffectList.RemoveAt(i);
                i--;
            }
        }

        for (i = 0; i < m_EffectDelayList.Count; i++)
        {
            if (m_EffectDelayList[i].f_IsTime())
            {
                // A copy of the struct is handed over; the request is then removed, so each
                // delayed trail fires exactly once.
                f_ProcessEffectDelay(m_EffectDelayList[i]);
                m_EffectDelayList.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// Drains only the list named by m_DestroyingListID, then flips the flag. An id queued while
    /// the flag is 1 goes into list 2: the next pass drains list 1 and sets the flag to 2, and the
    /// pass after that removes the effect. So a removal always waits at least one full FixedUpdate.
    /// </summary>
    void FixedUpdate()
    {
        if(m_IsPause)
        {
            return;
        }
        if (m_DestroyingListID == 1)
        {
            if (m_DestroyingIDList1.Count > 0)
            {
                for (int i = 0; i < m_MyEffectList.Count; i++)
                {
                    // The search runs over the pending ids in order. A matched id is taken off the
                    // pending list, so it is used only once. An id that matches no active effect
                    // stays queued and is checked again each time this list is drained.
                    int x = m_DestroyingIDList1.IndexOf(m_MyEffectList[i].id);
                    if (x > -1)
                    {
                        m_MyEffectList[i].f_UnloadResource();
                        m_MyEffectList.RemoveAt(i);
                        i--;
                        m_DestroyingIDList1.RemoveAt(x);
                    }
                }
            }
            m_DestroyingListID = 2;
        }
        else
        {
            if (m_DestroyingIDList2.Count > 0)
            {
                for (int i = 0; i < m_MyEffectList.Count; i++)
                {
                    int x = m_DestroyingIDList2.IndexOf(m_MyEffectList[i].id);
                    if (x > -1)
                    {
                        m_MyEffectList[i].f_UnloadResource();
                        m_MyEffectList.RemoveAt(i);
                        i--;
                        m_DestroyingIDList2.RemoveAt(x);
                    }
                }
            }
            m_DestroyingListID = 1;
        }
    }

    /// <summary>
    /// Queues an id on the list that the next FixedUpdate does not drain, so the effect is not
    /// removed in the same pass. The Contains check keeps duplicates out of that one list.
    /// </summary>
    public void f_DestroyEffectGameObject(int id)
    {
        if (m_DestroyingListID == 1)
        {
            if (!m_DestroyingIDList2.Contains(id))
            {
                m_DestroyingIDList2.Add(id);
            }
        }
        else
        {
            if (!m_DestroyingIDList1.Contains(id))
            {
                m_DestroyingIDList1.Add(id);
            }
        }
    }

    /// <summary>
    /// Runs the stored banner callback at most once. Further calls do nothing until a banner method
    /// stores a new callback. The field is cleared after the callback returns, so a callback stored
    /// during the call is cleared as well.
    /// </summary>
    public void f_EffectTextDone()
    {
        if (m_CallBackFunc_EffectDone != null)
        {
            m_CallBackFunc_EffectDone();
            m_CallBackFunc_EffectDone = null;
        }
    }

    /// <summary>
    /// Hands the stored board location to the matching immediate trail method; any other type does
    /// nothing.
    /// </summary>
    private void f_ProcessEffectDelay(EFFECT_DELAYING effectDelaying)
    {
        switch (effectDelaying.m_EffectType)
        {
            case EFFECT_TYPE.TRAIL_HORIZON:
                f_HorizonTrail(effectDelaying.m_Location);
                break;
            case EFFECT_TYPE.TRAIL_VERTICAL:
                f_VerticalTrail(effectDelaying.m_Location);
                break;
        }
    }

    /// <summary>
    /// Returns true only when the collect, move and delayed-trail lists are all empty. It does not
    /// wait for cMyEffects in either list.
    /// </summary>
    public bool f_IsEffectDone()
    {
        if (m_CollectEffect.Count == 0 && m_MoveEffectList.Count == 0 && m_EffectDelayList.Count == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// While true, Update and FixedUpdate return early. Creation methods still add effects, and
    /// those effects start running after the pause ends.
    /// </summary>
    bool m_IsPause;
    /// <summary>
    /// Sets or clears the pause flag that Update and FixedUpdate check.
    /// </summary>
    public void f_Pause(bool isPause)
    {
        m_IsPause = isPause;
    }

    /// <summary>
    /// Unloads every tracked effect through the no-callback variant and empties the four effect
    /// lists. Pending trail requests, queued destroy ids, the banner callback and m_Count are left
    /// as they are.
    /// </summary>
    public void f_Exit()
    {
        for(int i=0;i<m_MyEffectDelayList.Count;i++)
        {
            m_MyEffectDelayList[i].f_UnloadResource_NoCallBack();
        }
        m_MyEffectDelayList.Clear();

        for (int i = 0; i < m_MyEffectList.Count; i++)
        {
            m_MyEffectList[i].f_UnloadResource_NoCallBack();
        }
        m_MyEffectList.Clear();

        for(int i=0;i < m_CollectEffect.Count; i++)
        {
            m_CollectEffect[i].f_UnloadResource_NoCallBack();
        }
        m_CollectEffect.Clear();

        for (int i = 0; i < m_MoveEffectList.Count; i++)
        {
            m_MoveEffectList[i].f_UnloadResource_NoCallBack();
        }
        m_MoveEffectList.Clear();
    }

    /// <summary>
    /// Returns the created effect so the caller can keep a handle on it. The "glow" sprite variant
    /// of the gem type is drawn on the gem effect layer.
    /// </summary>
    public cMyEffect f_Hint(Vector2i position,GEM_TYPE gemType, CallBackFunc_EffectDone callback)
    {
        m_Count++;
        cMyEffect effect = new cMyEffect(m_Count, "anictrl_gem_hint", cConverter.Instance.f_ConvertGemTypeToSpriteName(gemType, "glow"), position, false, callback);
        effect.f_SetLayer(BOARD_GEM_LAYOUT.GEM_EFFECT);
        m_MyEffectList.Add(effect);
        return effect;
    }

    /// <summary>
    /// Plays the gem change animation at the given position, always using the yellow gem sprite
    /// with no variant suffix.
    /// </summary>
    public void f_Switch_Gem_Effect(Vector2i position)
    {
        m_Count++;
        m_MyEffectList.Add(new cMyEffect(m_Count, "anictrl_change_gem", cConverter.Instance.f_ConvertGemTypeToSpriteName(GEM_TYPE.YELLOW,string.Empty), position, false));
    }

    /// <summary>
    /// Plays the chip animation at the given position, using the sprite name supplied by the
    /// caller.
    /// </summary>
    public void f_Chip_Clicked_Effect(Vector2i position,string spriteName)
    {
        m_Count++;
        m_MyEffectList.Add(new cMyEffect(m_Count, "anictrl_chip", spriteName, position, false));
    }

    /// <summary>
    /// The checks run in order. Bomb types are tested first, then horizontal or vertical types;
    /// everything else gets the plain gem particle. The callback goes to whichever effect is
    /// created.
    /// </summary>
    public void f_Destroy_Normal_Gem_Effect(Vector2i position,GEM_TYPE gemType, CallBackFunc_EffectDone callbackFunc)
    {
        if(cConverter.Instance.f_IsBombType(gemType))
        {
            m_Count++;
            m_MyEffectList.Add(new cMyEffect(m_Count, "particle_bomb_normal", position, false, callbackFunc));
        }
        else if (cConverter.Instance.f_IsHorizonType(gemType) || cConverter.Instance.f_IsVerticalType(gemType))
        {
            m_Count++;
            m_MyEffectList.Add(new cMyEffect(m_Count, "particle_blaster", position, false, callbackFunc));
        }
        else
        {
            m_Count++;
            m_MyEffectList.Add(new cMyEffect(m_Count, "particle_gems", position, false, callbackFunc));
        }
    }

    /// <summary>
    /// Converts the board location to its centre position in pixels, then to world units: x is
    /// divided by m_PixelPerUnit, and y is divided and negated so that larger pixel y sits lower.
    /// For example, with pixel position (200, 300) and 100 pixels per unit the particle lands at
    /// (2, -3). The pooled particle is not added to any list here.
    /// </summary>
    public void f_HorizonTrail(Vector2i location)
    {
        Vector2i position = cPositionController.Instance.f_ConvertLocationToCenterPosition(location);
        GameObject particle = cResourceController.Instance.f_LoadParticleFromPool("effect_blaster_horizon");
        Vector2 v = new Vector2((float)position.x / cGlobalSettings.Instance.m_PixelPerUnit, -(float)position.y / cGlobalSettings.Instance.m_PixelPerUnit);
        particle.transform.position = v;
        particle.name = "effect_blaster_horizon";
    }

    /// <summary>
    /// Queues a horizontal trail to fire after delayTime seconds; Update checks it each frame.
    /// </summary>
    public void f_HorizonTrailWithDelay(Vector2i location,float delayTime)
    {
        EFFECT_DELAYING delayEffect = new EFFECT_DELAYING();
        delayEffect.m_StartTime = Time.time;
        delayEffect.m_Location = location;
        delayEffect.m_TotalTime = delayTime;
        delayEffect.m_EffectType = EFFECT_TYPE.TRAIL_HORIZON;
        m_EffectDelayList.Add(delayEffect);
    }

    /// <summary>
    /// Same conversion as f_HorizonTrail, using the vertical particle.
    /// </summary>
    public void f_VerticalTrail(Vector2i location)
    {
        Vector2i position = cPositionController.Instance.f_ConvertLocationToCenterPosition(location);
        GameObject particle = cResourceController.Instance.f_LoadParticleFromPool("effect_blaster_vertical");
        Vector2 v = new Vector2((float)position.x / cGlobalSettings.Instance.m_PixelPerUnit, -(float)position.y / cGlobalSettings.Instance.m_PixelPerUnit);
        particle.transform.position = v;
        particle.name = "effect_blaster_vertical";
    }

    /// <summary>
    /// Queues a vertical trail to fire after delayTime seconds; Update checks it each frame.
    /// </summary>
    public void f_VerticalTrailWithDelay(Vector2i location, float delayTime)
    {
        EFFECT_DELAYING delayEffect = new EFFECT_DELAYING();
        delayEffect.m_StartTime = Time.time;
        delayEffect.m_Location = location;
        delayEffect.m_TotalTime = delayTime;
        delayEffect.m_EffectType = EFFECT_TYPE.TRAIL_VERTICAL;
        m_EffectDelayList.Add(delayEffect);
    }

    /// <summary>
    /// Unlike the other multi-target move effects here, this one passes the caller's delay. The
    /// real-time callback and the completion callback are both handed to cMoveEffect.
    /// </summary>
    public void f_Create_Star_Effect(Vector2i starPosition,List<Vector2i> gemPositions,float delayTime,CallBackFunc_EffectDoneRealtime callBackRealTime, CallBackFunc_EffectDone callbackAll)
    {
        cMoveEffect moveEffect = new cMoveEffect(starPosition, gemPositions, "effect_magic0", false, delayTime, callBackRealTime,callbackAll);
        m_MoveEffectList.Add(moveEffect);
    }

    /// <summary>
    /// Thrown-item effects differ only in the sprite name; each passes true as the fourth argument
    /// and a delay of zero.
    /// </summary>
    public void f_Create_Throw_Stone_Effect(Vector2i monsterPosition, List<Vector2i> gemPositionList,CallBackFunc_EffectDoneRealtime callbackRealtime, CallBackFunc_EffectDone callbackFunc)
    {
        cMoveEffect moveEffect = new cMoveEffect(monsterPosition, gemPositionList, "map_item_010stone", true, 0, callbackRealtime, callbackFunc);
        m_MoveEffectList.Add(moveEffect);
    }

    /// <summary>
    /// Thrown-item effect using the root-trap sprite; same arguments as the other throws.
    /// </summary>
    public void f_Create_Throw_Root_Trap_Effect(Vector2i monsterPosition, List<Vector2i> gemPositionList, CallBackFunc_EffectDoneRealtime callbackRealtime, CallBackFunc_EffectDone callbackFunc)
    {
        cMoveEffect moveEffect = new cMoveEffect(monsterPosition, gemPositionList, "map_item_011root", true, 0, callbackRealtime, callbackFunc);
        m_MoveEffectList.Add(moveEffect);
    }

    /// <summary>
    /// Plays the stone-change animation using the yellow gem sprite with no suffix; the callback is
    /// optional and may be null.
    /// </summary>
    public void f_Create_Gem_Change_To_Stone_Effect(Vector2i position, CallBackFunc_EffectDone callbackFunc = null)
    {
        m_Count++;
        cMyEffect cMyEffect = new cMyEffect(m_Count, "anictrl_stone", cConverter.Instance.f_ConvertGemTypeToSpriteName(GEM_TYPE.YELLOW, string.Empty), position, false, callbackFunc);
        m_MyEffectList.Add(cMyEffect);
    }

    /// <summary>
    /// Thrown-item effect using the trunk sprite; same arguments as the other throws.
    /// </summary>
    public void f_Create_Throw_Trunk_Effect(Vector2i monsterPosition, List<Vector2i> gemPositionList, CallBackFunc_EffectDoneRealtime callbackRealtime, CallBackFunc_EffectDone callbackFunc)
    {
        cMoveEffect moveEffect = new cMoveEffect(monsterPosition, gemPositionList, "map_item_001bough1", true, 0, callbackRealtime, callbackFunc);
        m_MoveEffectList.Add(moveEffect);
    }

    /// <summary>
    /// Shot overloads that take a real-time callback use the seven-argument cMoveEffect constructor
    /// with delay 0. The overloads that take only a completion callback use the shorter
    /// constructor.
    /// </summary>
    public void f_Create_Shot_Effect(Vector2i startPosition, List<Vector2i> gemPositionList, CallBackFunc_EffectDoneRealtime callbackRealtime, CallBackFunc_EffectDone callbackFunc)
    {
        cMoveEffect moveEffect = new cMoveEffect(startPosition, gemPositionList, "effect_magic0", false,0, callbackRealtime, callbackFunc);
        m_MoveEffectList.Add(moveEffect);
    }

    /// <summary>
    /// Same as the previous overload, but with a caller-chosen particle name.
    /// </summary>
    public void f_Create_Shot_Effect(Vector2i startPosition, List<Vector2i> gemPositionList, string particleName, CallBackFunc_EffectDoneRealtime callbackRealtime, CallBackFunc_EffectDone callbackFunc)
    {
        cMoveEffect moveEffect = new cMoveEffect(startPosition, gemPositionList, particleName, false, 0, callbackRealtime, callbackFunc);
        m_MoveEffectList.Add(moveEffect);
    }

    /// <summary>
    /// Overload taking several start positions instead of one.
    /// </summary>
    public void f_Create_Shot_Effect(List<Vector2i> startPositionList, List<Vector2i> gemPositionList, string particleName, CallBackFunc_EffectDoneRealtime callbackRealtime, CallBackFunc_EffectDone callbackFunc)
    {
        cMoveEffect moveEffect = new cMoveEffect(startPositionList, gemPositionList, particleName, false, 0, callbackRealtime, callbackFunc);
        m_MoveEffectList.Add(moveEffect);
    }

    /// <summary>
    /// Overload without a real-time callback, using the default magic particle toward a list of
    /// targets.
    /// </summary>
    public void f_Create_Shot_Effect(Vector2i startPosition, List<Vector2i> gemPositionList,CallBackFunc_EffectDone callbackFunc)
    {
        cMoveEffect moveEffect = new cMoveEffect(startPosition, gemPositionList, "effect_magic0", false, callbackFunc);
        m_MoveEffectList.Add(moveEffect);
    }

    /// <summary>
    /// Overload aimed at a single target position instead of a list.
    /// </summary>
    public void f_Create_Shot_Effect(Vector2i startPosition, Vector2i gemPosition, CallBackFunc_EffectDone callbackFunc)
    {
        cMoveEffect moveEffect = new cMoveEffect(startPosition, gemPosition, "effect_magic0", false, callbackFunc);
        m_MoveEffectList.Add(moveEffect);
    }

    /// <summary>
    /// Single-target overload with a caller-chosen particle name.
    /// </summary>
    public void f_Create_Shot_Effect(Vector2i startPosition, Vector2i gemPosition,string particleName, CallBackFunc_EffectDone callbackFunc)
    {
        cMoveEffect moveEffect = new cMoveEffect(startPosition, gemPosition, particleName, false, callbackFunc);
        m_MoveEffectList.Add(moveEffect);
    }

    /// <summary>
    /// Plays the poison animation using the yellow gem sprite with no suffix; the callback is
    /// optional.
    /// </summary>
    public void f_Create_Poison_Effect(Vector2i position, CallBackFunc_EffectDone callbackFunc = null)
    {
        m_Count++;
        cMyEffect cMyEffect = new cMyEffect(m_Count, "anictrl_poison", cConverter.Instance.f_ConvertGemTypeToSpriteName(GEM_TYPE.YELLOW, string.Empty), position, false, callbackFunc);
        m_MyEffectList.Add(cMyEffect);
    }

    /// <summary>
    /// Thrown-item effect using the sand sprite; same arguments as the other throws.
    /// </summary>
    public void f_Create_Throw_Sand_Effect(Vector2i monsterPosition, List<Vector2i> gemPositionList, CallBackFunc_EffectDoneRealtime callbackRealtime, CallBackFunc_EffectDone callbackFunc)
    {
        cMoveEffect moveEffect = new cMoveEffect(monsterPosition, gemPositionList, "map_item_008sand", true, 0, callbackRealtime, callbackFunc);
        m_MoveEffectList.Add(moveEffect);
    }

    /// <summary>
    /// Shows nothing for combos below 3. Otherwise it places a pooled combo text at the converted
    /// position and scales it by the global scale.
    /// </summary>
    public void f_Create_Counter_Combo_Effect(Vector2i position,int combo)
    {
        if (combo < 3)
        {
            return;
        }

        GameObject effet = cResourceController.Instance.f_LoadGameObjectFromPool("text_combo");

        Vector2 v = new Vector2(0,0);
        v.x = (float)position.x / cGlobalSettings.Instance.m_PixelPerUnit;
        v.y = -(float)position.y / cGlobalSettings.Instance.m_PixelPerUnit;

        effet.transform.localPosition = v;
        effet.transform.localScale = new Vector3(cGlobalSettings.Instance._Scale, cGlobalSettings.Instance._Scale, 1);
        // Only direct children named "text_combo" are searched, and inside them only the
        // grandchildren named "text_0" and "text_1".
        foreach (Transform child in effet.transform)
        {
            if (child.name == "text_combo")
            {
                foreach (Transform grandChid in child.transform)
                {
                    if (grandChid.name == "text_0")
                    {
                        // The tens digit is hidden for single-digit combos. For combo 7 only
                        // text_1 shows, with sprite "text_7"; for combo 12 the sprites are
                        // "text_1" and "text_2". For combo 123 the tens index is 12 and the ones
                        // index is 3.
                        if (combo < 10)
                        {
                            grandChid.gameObject.SetActive(false);
                        }
                        else
                        {
                            grandChid.gameObject.SetActive(true);
                            int so0 = combo / 10;
                            SpriteRenderer spr0 = grandChid.gameObject.GetComponent<SpriteRenderer>();
                            spr0.sprite = cResourceController.Instance.f_LoadSprite("text_" + so0);
                        }
                    }

                    else if (grandChid.name == "text_1")
                    {
                        // The ones digit is always shown, as combo % 10.
                        int so0 = combo % 10;
                        SpriteRenderer spr0 = grandChid.gameObject.GetComponent<SpriteRenderer>();
                        spr0.sprite = cResourceController.Instance.f_LoadSprite("text_" + so0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Picks a banner by the total: over 55, over 45, over 35, over 25, over 15; the highest
    /// matching band wins, so a total of 40 shows "text_great". It returns true and stores the
    /// callback only when a banner is shown; for 15 or less it returns false and leaves the stored
    /// callback unchanged.
    /// </summary>
    public bool f_Create_End_Combo_Effect(int totalGem, CallBackFunc_EffectDone callback)
    {
        if (totalGem > 15)
        {
            m_CallBackFunc_EffectDone = callback;
        }

        if (totalGem > 55)
        {
            // Each banner is instantiated rather than pooled. It is placed under a new empty
            // parent named after it plus "_maker", and that parent gets a cAnchor with fresh X and
            // Y anchor data.
            GameObject eff0 = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("text_amazing"));
            GameObject empty = new GameObject(eff0.name + "_maker");
            eff0.transform.parent = empty.transform;
            cAnchor anc0 = empty.AddComponent<cAnchor>();
            anc0.m_X_AnchorData = new X_ANCHOR_DATA();
            anc0.m_Y_AnchorData = new Y_ANCHOR_DATA();
            return true;
        }
        else if (totalGem > 45)
        {
            GameObject eff0 = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("text_perfect"));
            GameObject empty = new GameObject(eff0.name + "_maker");
            eff0.transform.parent = empty.transform;
            cAnchor anc0 = empty.AddComponent<cAnchor>();
            anc0.m_X_AnchorData = new X_ANCHOR_DATA();
            anc0.m_Y_AnchorData = new Y_ANCHOR_DATA();
            return true;
        }
        else if (totalGem > 35)
        {
            GameObject eff0 = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("text_great"));
            GameObject empty = new GameObject(eff0.name + "_maker");
            eff0.transform.parent = empty.transform;
            cAnchor anc0 = empty.AddComponent<cAnchor>();
            anc0.m_X_AnchorData = new X_ANCHOR_DATA();
            anc0.m_Y_AnchorData = new Y_ANCHOR_DATA();
            return true;
        }
        else if (totalGem > 25)
        {
            GameObject eff0 = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("text_nice"));
            GameObject empty = new GameObject(eff0.name + "_maker");
            eff0.transform.parent = empty.transform;
            cAnchor anc0 = empty.AddComponent<cAnchor>();
            anc0.m_X_AnchorData = new X_ANCHOR_DATA();
            anc0.m_Y_AnchorData = new Y_ANCHOR_DATA();
            return true;
        }
        else if (totalGem > 15)
        {
            GameObject eff0 = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("text_cool"));
            GameObject empty = new GameObject(eff0.name + "_maker");
            eff0.transform.parent = empty.transform;
            cAnchor anc0 = empty.AddComponent<cAnchor>();
            anc0.m_X_AnchorData = new X_ANCHOR_DATA();
            anc0.m_Y_AnchorData = new Y_ANCHOR_DATA();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows the bring-down ready banner and replaces the shared callback with the one given.
    /// </summary>
    public void f_Create_Ready_And_Go_Effect_BringDownItem(CallBackFunc_EffectDone callback)
    {
        m_CallBackFunc_EffectDone = callback;
        GameObject eff0 = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("text_ready_bring_down"));
        GameObject empty = new GameObject(eff0.name + "_maker");
        eff0.transform.parent = empty.transform;
        cAnchor anc0 = empty.AddComponent<cAnchor>();
        anc0.m_X_AnchorData = new X_ANCHOR_DATA();
        anc0.m_Y_AnchorData = new Y_ANCHOR_DATA();
    }

    /// <summary>
    /// Shows the glass ready banner and replaces the shared callback with the one given.
    /// </summary>
    public void f_Create_Ready_And_Go_Effect_Glass(CallBackFunc_EffectDone callback)
    {
        m_CallBackFunc_EffectDone = callback;
        GameObject eff0 = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("text_ready_glass"));
        GameObject empty = new GameObject(eff0.name + "_maker");
        eff0.transform.parent = empty.transform;
        cAnchor anc0 = empty.AddComponent<cAnchor>();
        anc0.m_X_AnchorData = new X_ANCHOR_DATA();
        anc0.m_Y_AnchorData = new Y_ANCHOR_DATA();
    }

    /// <summary>
    /// Shows the time ready banner and replaces the shared callback with the one given.
    /// </summary>
    public void f_Create_Ready_And_Go_Effect_Time(CallBackFunc_EffectDone callback)
    {
        m_CallBackFunc_EffectDone = callback;
        GameObject eff0 = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("text_ready_go_time"));
        GameObject empty = new GameObject(eff0.name + "_maker");
        eff0.transform.parent = empty.transform;
        cAnchor anc0 = empty.AddComponent<cAnchor>();
        anc0.m_X_AnchorData = new X_ANCHOR_DATA();
        anc0.m_Y_AnchorData = new Y_ANCHOR_DATA();
    }

    /// <summary>
    /// Shows the score ready banner and replaces the shared callback with the one given.
    /// </summary>
    public void f_Create_Ready_And_Go_Effect_ScoreTarget(CallBackFunc_EffectDone callback)
    {
        m_CallBackFunc_EffectDone = callback;
        GameObject eff0 = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("text_ready_score"));
        GameObject empty = new GameObject(eff0.name + "_maker");
        eff0.transform.parent = empty.transform;
        cAnchor anc0 = empty.AddComponent<cAnchor>();
        anc0.m_X_AnchorData = new X_ANCHOR_DATA();
        anc0.m_Y_AnchorData = new Y_ANCHOR_DATA();
    }

    /// <summary>
    /// Shows the collect ready banner and replaces the shared callback with the one given.
    /// </summary>
    public void f_Create_Ready_And_Go_Effect_Collect(CallBackFunc_EffectDone callback)
    {
        m_CallBackFunc_EffectDone = callback;
        GameObject eff0 = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("text_ready_collect"));
        GameObject empty = new GameObject(eff0.name + "_maker");
        eff0.transform.parent = empty.transform;
        cAnchor anc0 = empty.AddComponent<cAnchor>();
        anc0.m_X_AnchorData = new X_ANCHOR_DATA();
        anc0.m_Y_AnchorData = new Y_ANCHOR_DATA();
    }

    /// <summary>
    /// Shows the hurrah banner and replaces the shared callback with the one given.
    /// </summary>
    public void f_Create_Hurra_Effect(CallBackFunc_EffectDone callback)
    {
        m_CallBackFunc_EffectDone = callback;
        GameObject eff0 = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("text_hurrah"));
        GameObject empty = new GameObject(eff0.name + "_maker");
        eff0.transform.parent = empty.transform;
        cAnchor anc0 = empty.AddComponent<cAnchor>();
        anc0.m_X_AnchorData = new X_ANCHOR_DATA();
        anc0.m_Y_AnchorData = new Y_ANCHOR_DATA();
    }

    /// <summary>
    /// Shows the no-more-moves banner and replaces the shared callback with the one given.
    /// </summary>
    public void f_Create_Shuffle_Effect(CallBackFunc_EffectDone callback)
    {
        m_CallBackFunc_EffectDone = callback;
        GameObject eff0 = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("text_no_more_move"));
        GameObject empty = new GameObject(eff0.name + "_maker");
        eff0.transform.parent = empty.transform;
        cAnchor anc0 = empty.AddComponent<cAnchor>();
        anc0.m_X_AnchorData = new X_ANCHOR_DATA();
        anc0.m_Y_AnchorData = new Y_ANCHOR_DATA();
    }

    /// <summary>
    /// Takes a world position directly and instantiates the particle without tracking it; the
    /// caller's name is applied to the new object.
    /// </summary>
    public void f_Switch_Black_Star_Particle_Effect(Vector3 unitPosition, string name)
    {
        GameObject effect = (GameObject)Instantiate(cResourceController.Instance.f_LoadParticle("particle_star_ingame"));
        effect.transform.position = unitPosition;
        effect.name = name;
    }

    /// <summary>
    /// Plays the glass-break particle at the given position as a tracked cMyEffect.
    /// </summary>
    public void f_Glass_Break_Particle_Effect(Vector2i position)
    {
        m_Count++;
        cMyEffect cMyEffect = new cMyEffect(m_Count, "particle_glass_break", position, false);
        m_MyEffectList.Add(cMyEffect);
    }

    /// <summary>
    /// Creates three tracked effects, each with its own id: "particle_stone_0", "particle_stone_1",
    /// then "particle_stones".
    /// </summary>
    public void f_Stone_Break_Particle_Effect(Vector2i position)
    {
        cMyEffect cMyEffect;
        for (int i = 0; i < 2; i++)
        {
            m_Count++;
            cMyEffect = new cMyEffect(m_Count, "particle_stone_" + i.ToString(), position, false);
            m_MyEffectList.Add(cMyEffect);
        }

        m_Count++;
        cMyEffect = new cMyEffect(m_Count, "particle_stones", position, false);
        m_MyEffectList.Add(cMyEffect);
    }

    /// <summary>
    /// Same pattern as f_Stone_Break_Particle_Effect, but the third effect uses the roots particle.
    /// </summary>
    public void f_Stone_Root_Particle_Effect(Vector2i position)
    {
        cMyEffect cMyEffect;
        for (int i = 0; i < 2; i++)
        {
            m_Count++;
            cMyEffect = new cMyEffect(m_Count, "particle_stone_" + i.ToString(), position, false);
            m_MyEffectList.Add(cMyEffect);
        }

        m_Count++;
        cMyEffect = new cMyEffect(m_Count, "particle_roots", position, false);
        m_MyEffectList.Add(cMyEffect);
    }

    /// <summary>
    /// Plays the cactus bomb particle at the given position as a tracked cMyEffect.
    /// </summary>
    public void f_Destroy_Cactus_Bomb_Particle_Effect(Vector2i position)
    {
        m_Count++;
        cMyEffect cMyEffect = new cMyEffect(m_Count, "particle_bomb_cactus", position, false);
        m_MyEffectList.Add(cMyEffect);
    }

    /// <summary>
    /// Guard flag: while true, new hurt particles are ignored, so only one plays at a time. Only
    /// f_CallbackFunc_ParticleMonsterHurt resets it.
    /// </summary>
    bool m_IsMonsterHurt;
    /// <summary>
    /// Returns at once if a hurt particle is already playing; otherwise sets the guard and starts
    /// the particle with a callback that clears it.
    /// </summary>
    public void f_Monster_Hurt_Particle_Effect(Vector2i position)
    {
        if(m_IsMonsterHurt)
        {
            return;
        }
        m_IsMonsterHurt = true;
        m_Count++;
        cMyEffect cMyEffect = new cMyEffect(m_Count, "particle_monster_hurt", position, false,new CallBackFunc_EffectDone(f_CallbackFunc_ParticleMonsterHurt));
        m_MyEffectList.Add(cMyEffect);
    }

    /// <summary>
    /// Completion callback of the hurt particle; clearing the flag allows the next hurt particle.
    /// </summary>
    private void f_CallbackFunc_ParticleMonsterHurt()
    {
        m_IsMonsterHurt = false;
    }

    /// <summary>
    /// Skill levels 0, 1 and 2 map to the three lightning particles; any other level keeps the
    /// first one.
    /// </summary>
    public void f_Lightning_Particle_Effect(Vector2i position,int levelOfSkill)
    {
        m_Count++;
        string particleName = "particle_lightning1";
        switch (levelOfSkill)
        {
            case 0:
                particleName = "particle_lightning1";
                break;
            case 1:
                particleName = "particle_lightning2";
                break;
            case 2:
                particleName = "particle_lightning3";
                break;
        }
        cMyEffect cMyEffect = new cMyEffect(m_Count, particleName, position, false);
        m_MyEffectList.Add(cMyEffect);
    }

    /// <summary>
    /// Plays a tracked particle by name using the constructor that takes only an id and a name.
    /// </summary>
    public void f_Play_Particle_Effect(string particleName)
    {
        m_Count++;
        cMyEffect cMyEffect = new cMyEffect(m_Count, particleName);
        m_MyEffectList.Add(cMyEffect);
    }
    /// <summary>
    /// Plays a tracked particle by name at a given position.
    /// </summary>
    public void f_Play_Particle_Effect(string particleName, Vector2i position)
    {
        m_Count++;
        cMyEffect cMyEffect = new cMyEffect(m_Count, particleName, position);
        m_MyEffectList.Add(cMyEffect);
    }

    /// <summary>
    /// Uses the "poison" sprite variant only for poisoned gems, otherwise no suffix. The effect is
    /// drawn on the gem effect layer and returned to the caller.
    /// </summary>
    public cMyEffect f_Create_Gem_Bounce(Vector2i position,GEM_TYPE gemType, GEM_INSIDE_STATE gemInsideState, CallBackFunc_EffectDone callbackFunc)
    {
        m_Count++;
        string str0 = string.Empty;
        if(gemInsideState == GEM_INSIDE_STATE.POISON)
        {
            str0 = "poison";
        }
        cMyEffect effect = new cMyEffect(m_Count, "anictrl_bounce", cConverter.Instance.f_ConvertGemTypeToSpriteName(gemType, str0), position, false, callbackFunc);
        effect.f_SetLayer(BOARD_GEM_LAYOUT.GEM_EFFECT);
        m_MyEffectList.Add(effect);
        return effect;
    }

    /// <summary>
    /// Picks the animation from the gem's position relative to the bomb. In the same column, a
    /// larger gem y gives "up", otherwise "down" (an equal y also gives "down"). In different
    /// columns, a larger gem x gives "left", otherwise "right". For example, gem (3,5) with bomb
    /// (3,2) gives "anictrl_blaster_up".
    /// </summary>
    public void f_Create_COMBO2_NO_NGANG_HOAC_NO_DOC_VOI_BOMB_Effect(Vector2i gemLocation,GEM_TYPE gemType,Vector2i bombLocation,GEM_TYPE bombType)
    {
        string animName = string.Empty;
        if(gemLocation.x == bombLocation.x)
        {
            if(gemLocation.y > bombLocation.y)
            {
                animName = "anictrl_blaster_up";
            }
            else
            {
                animName = "anictrl_blaster_down";
            }

        }
        else
        {
            if (gemLocation.x > bombLocation.x)
            {
                animName = "anictrl_blaster_left";
            }
            else
            {
                animName = "anictrl_blaster_right";
            }
        }

        // This method takes board locations, so both are converted here to centre positions before
        // the effects are built.
        Vector2i gemPosition = cPositionController.Instance.f_ConvertLocationToCenterPosition(gemLocation);

        Vector2i bombPosition = cPositionController.Instance.f_ConvertLocationToCenterPosition(bombLocation);

        m_Count++;

        // particle effect on bomb position
        m_Count++;
        cMyEffect cMyEffect = new cMyEffect(m_Count, "particle_bomb_normal", bombPosition, true);
        m_MyEffectList.Add(cMyEffect);

        // hide gem
        m_Count++;
        // The bomb effect created just above is passed into the gem effect's constructor.
        cMyEffect cMyEffect_Gem = new cMyEffect(m_Count, animName, cConverter.Instance.f_ConvertGemTypeToSpriteName(gemType, string.Empty), gemPosition, cMyEffect, false);
        m_MyEffectList.Add(cMyEffect_Gem);
    }

    /// <summary>
    /// Collect effect for a gem, from position1 to position2; its callback type reports collect
    /// completion.
    /// </summary>
    public void f_Create_Collect_Gem_Effect(Vector2i position1, Vector2i position2, GEM_TYPE gemType,COLLECT_TYPE collectType, CallBackFunc_EffectCollectDone callbackFunc)
    {
        m_CollectEffect.Add(new cCollectEffect(position1, position2, gemType,collectType, callbackFunc));
    }

    /// <summary>
    /// Collect effect for a map item, without a gem type.
    /// </summary>
    public void f_Create_Collect_Map_Item_Effect(Vector2i position1, Vector2i position2, COLLECT_TYPE mapItemCollectType, CallBackFunc_EffectCollectDone callbackFunc)
    {
        m_CollectEffect.Add(new cCollectEffect(position1, position2, mapItemCollectType, callbackFunc));
    }

    /// <summary>
    /// Plays the hammer animation using the yellow gem sprite with no suffix.
    /// </summary>
    public void f_Create_Hammer_Effect(Vector2i position,CallBackFunc_EffectDone callbackFunc)
    {
        m_Count++;
        cMyEffect cMyEffect = new cMyEffect(m_Count, "anictrl_hammer", cConverter.Instance.f_ConvertGemTypeToSpriteName(GEM_TYPE.YELLOW, string.Empty), position, false, callbackFunc);
        m_MyEffectList.Add(cMyEffect);
    }

    /// <summary>
    /// Plays the change-gem particle; the callback is optional.
    /// </summary>
    public void f_Create_Change_Gem_Effect(Vector2i position, CallBackFunc_EffectDone callbackFunc = null)
    {
        m_Count++;
        m_MyEffectList.Add(new cMyEffect(m_Count, "particle_change_gem", position, false, callbackFunc));
    }

    /// <summary>
    /// Plays the thunder animation using the yellow gem sprite with no suffix; the callback is
    /// optional.
    /// </summary>
    public void f_Create_Thunder_Effect(Vector2i position,CallBackFunc_EffectDone callbackFunc = null)
    {
        m_Count++;
        cMyEffect cMyEffect = new cMyEffect(m_Count, "anictrl_thunder", cConverter.Instance.f_ConvertGemTypeToSpriteName(GEM_TYPE.YELLOW, string.Empty), position, false, callbackFunc);
        m_MyEffectList.Add(cMyEffect);
    }

    /// <summary>
    /// Uses the same pixel-to-world conversion as the trails. Only the first child named
    /// "txt_score_number" receives the number text.
    /// </summary>
    public void f_Create_Score_Number_Effect(Vector2i position,int number)
    {
        GameObject effet = cResourceController.Instance.f_LoadGameObjectFromPool("text_score");

        Vector2 v = new Vector2(0, 0);
        v.x = (float)position.x / cGlobalSettings.Instance.m_PixelPerUnit;
        v.y = -(float)position.y / cGlobalSettings.Instance.m_PixelPerUnit;

        effet.transform.localPosition = v;
        effet.transform.localScale = new Vector3(cGlobalSettings.Instance._Scale, cGlobalSettings.Instance._Scale, 1);

        foreach (Transform tr in effet.transform)
        {
            if (tr.gameObject.name == "txt_score_number")
            {
                cTextController cText = tr.gameObject.GetComponent<cTextController>();
                cText.f_SetText(number.ToString());
                break;
            }
        }
    }

    /// <summary>
    /// Unlike the score version, the position is used as given with no pixel conversion. The child
    /// searched for is also named "txt_score_number".
    /// </summary>
    public void f_Create_Mana_Number_Effect(Vector3 realPosition, int number)
    {
        GameObject effet = cResourceController.Instance.f_LoadGameObjectFromPool("text_mana");

        effet.transform.localPosition = realPosition;
        effet.transform.localScale = new Vector3(cGlobalSettings.Instance._Scale, cGlobalSettings.Instance._Scale, 1);

        foreach (Transform tr in effet.transform)
        {
            if (tr.gameObject.name == "txt_score_number")
            {
                cTextController cText = tr.gameObject.GetComponent<cTextController>();
                cText.f_SetText(number.ToString());
                break;
            }
        }
    }
    /// <summary>
    /// Moves a time-item sprite from position1 to position2 and calls back when done.
    /// </summary>
    public void f_Add_5Sec_Effect(Vector2i position1,Vector2i position2,CallBackFunc_EffectDone callback)
    {
        cMoveEffect moveEffect = new cMoveEffect(position1, position2, "map_item_012time", false, callback);
        m_MoveEffectList.Add(moveEffect);
    }

    /// <summary>
    /// The skill prefab is nested under a mark prefab with unit local scale, so the mark's global
    /// scale applies to both. The child's sprite is replaced, and its cEffectEventController
    /// receives the callback.
    /// </summary>
    public void f_Create_Passive_Skill_Effect(Vector3 unitPosition, string spriteName, CallBackFunc_EffectDone callback)
    {
        GameObject effect0 = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("skill_passive_mark"));
        GameObject effect1 = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("skill_passive"));
        effect1.transform.parent = effect0.transform;
        effect1.transform.localScale = new Vector3(1, 1, 1);

        effect0.transform.position = unitPosition;
        effect0.transform.localScale = new Vector3(cGlobalSettings.Instance._Scale, cGlobalSettings.Instance._Scale, 1);

        SpriteRenderer sprRender = effect1.gameObject.GetComponent<SpriteRenderer>();
        sprRender.sprite = cResourceController.Instance.f_LoadSprite(spriteName);

        cEffectEventController animEvent = effect1.gameObject.GetComponent<cEffectEventController>();
        animEvent.f_SetCallbackFunction(callback);
    }

    /// <summary>
    /// The monster prefab is placed at the origin of the first child named "monster_maker". If no
    /// such child exists, the monster stays unparented where it was instantiated.
    /// </summary>
    public void f_Create_Monster_Effect(Vector3 unitPosition, string monsterName, CallBackFunc_EffectDone callback)
    {
        GameObject effect0 = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("monster_skill_prepare_mark"));
        GameObject effect1 = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("monster_skill_prepare"));
        GameObject monster = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab(monsterName));
        effect1.transform.parent = effect0.transform;
        effect1.transform.localScale = new Vector3(1, 1, 1);

        effect0.transform.position = unitPosition;
        effect0.transform.localScale = new Vector3(cGlobalSettings.Instance._Scale, cGlobalSettings.Instance._Scale, 1);
        // chinh callback

        cEffectEventController animEvent = effect1.GetComponent<cEffectEventController>();
        animEvent.f_SetCallbackFunction(callback);

        //change monster to new monster
        foreach (Transform child in effect1.transform)
        {
            if (child.name == "monster_maker")
            {
                monster.transform.parent = child;
                monster.transform.localPosition = Vector3.zero;
                monster.transform.localScale = new Vector3(1, 1, 1);
                break;
            }
        }
    }

    /// <summary>
    /// The monster is attached to the "monster_maker" child before the effect is nested under the
    /// mark and moved to unitPosition, so it moves along with them.
    /// </summary>
    public void f_Create_Monster_In_Effect(Vector3 unitPosition, string monsterName, CallBackFunc_EffectDone callback)
    {
        GameObject effect0 = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("monster_in_mark"));
        GameObject effect1 = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("monster_in"));
        GameObject monster = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab(monsterName));
        effect0.transform.position = Vector3.zero;
        foreach (Transform child in effect1.transform)
        {
            if (child.name == "monster_maker")
            {
                monster.transform.parent = child;
                monster.transform.localScale = new Vector3(1, 1, 1);
                break;
            }
        }
        

        effect1.transform.parent = effect0.transform;
        effect1.transform.localScale = new Vector3(1, 1, 1);

        effect0.transform.position = unitPosition;
        effect0.transform.localScale = new Vector3(cGlobalSettings.Instance._Scale, cGlobalSettings.Instance._Scale, 1);
        // chinh callback

        cEffectEventController animEvent = effect1.GetComponent<cEffectEventController>();
        animEvent.f_SetCallbackFunction(callback);
    }

    /// <summary>
    /// Same assembly as f_Create_Monster_In_Effect, using the "out" prefabs.
    /// </summary>
    public void f_Create_Monster_Out_Effect(Vector3 unitPosition, string monsterName, CallBackFunc_EffectDone callback)
    {
        GameObject effect0 = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("monster_out_mark"));
        GameObject effect1 = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab("monster_out"));
        GameObject monster = (GameObject)Instantiate(cResourceController.Instance.f_LoadPrefab(monsterName));
        effect0.transform.position = Vector3.zero;
        foreach (Transform child in effect1.transform)
        {
            if (child.name == "monster_maker")
            {
                monster.transform.parent = child;
                monster.transform.localScale = new Vector3(1, 1, 1);
                break;
            }
        }
        effect1.transform.parent = effect0.transform;
        effect1.transform.localScale = new Vector3(1, 1, 1);

        effect0.transform.position = unitPosition;
        effect0.transform.localScale = new Vector3(cGlobalSettings.Instance._Scale, cGlobalSettings.Instance._Scale, 1);
        // chinh callback

        cEffectEventController animEvent = effect1.GetComponent<cEffectEventController>();
        animEvent.f_SetCallbackFunction(callback);
    }
}
