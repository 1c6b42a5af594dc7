/*
 * Drives a sprite button's appearance and routes its clicks. Start works out the button type from
 * substrings of the object's name. On touch end, the button either plays a click animation, whose
 * end event dispatches the click, or dispatches at once. Animations are chosen by writing an
 * integer state to the Animator parameter "switch". While a dialog is open, clicks go to the
 * dialog controller; otherwise they go to the screen singleton for the current game state,
 * identified by the button's name.
 */
using UnityEngine;

public class cButtonController : MonoBehaviour
{
    /// <summary>
    /// Sorting order that decides whether a click gets through while a dialog is open; if left at
    /// 0, Start takes it from the SpriteRenderer when there is one.
    /// </summary>
    public int m_LayerOrder;

    /// <summary>
    /// Values are sent to the Animator as integers, so they must match the controller's transition
    /// conditions.
    /// </summary>
    enum BUTTON_ANIMATION_STATE
    {
        S00_IDLE = 0,
        S01_FOCUS = 1,
        S02_CLICK_AND_RELEASE_WHEN_FOCUS = 2,
        S03_UNFOCUS = 3,
        S04_CLICK_AND_RELEASE_WHEN_IDLE = 4,
        S05_COUNTDOWN = 5,
        S06_ON = 6,
        S07_OFF = 7,
        S08_HIGHLIGHT = 8,
        S10_DISABLE = 10
    }
    enum BUTTON_TYPE
    {
        UNKNOWN = 0,
        NORMAL = 1,
        CHOOSE = 2,
        SKILL = 3,
        SWITCH = 4,
        ELEMENT = 5,
        SKILLSELECT = 6,
        SKILLREMOVE = 7
    }

    enum BUTTON_MOUSE_STATE
    {
        IDLE = 0,
        FOCUS = 1
    }
    private BUTTON_USER_STATE m_UserState;
    private string m_Name = string.Empty;
    private Animator m_Animator;
    private BUTTON_TYPE m_ButtonType;
    private BUTTON_MOUSE_STATE m_MouseState;

    public BUTTON_USER_STATE userState
    {
        get
        {
            return m_UserState;
        }
    }
    private void Start()
    {
        m_Name = gameObject.name;
        m_Animator = gameObject.GetComponent<Animator>();
        if (m_LayerOrder == 0)
        {
            SpriteRenderer spr = gameObject.GetComponent<SpriteRenderer>();
            if (spr)
            {
                m_LayerOrder = spr.sortingOrder;
            }
        }
        // Checks run in this order, so a name containing several prefixes gets the first match. An
        // unmatched name logs an error and stays UNKNOWN, which makes touches do nothing.
        if (m_Name.Contains("btn1_") || m_Name.Contains("chip_"))
        {
            m_ButtonType = BUTTON_TYPE.NORMAL;
        }
        else if (m_Name.Contains("btn2_"))
        {
            m_ButtonType = BUTTON_TYPE.CHOOSE;
        }
        else if (m_Name.Contains("btn3_"))
        {
            m_ButtonType = BUTTON_TYPE.SKILL;
        }
        else if (m_Name.Contains("btn4_"))
        {
            m_ButtonType = BUTTON_TYPE.SWITCH;
        }
        else if (m_Name.Contains("element_"))
        {
            m_ButtonType = BUTTON_TYPE.ELEMENT;
        }
        else if (m_Name.Contains("btn5_"))
        {
            m_ButtonType = BUTTON_TYPE.SKILLSELECT;
        }
        else if (m_Name.Contains("btn6_"))
        {
            m_ButtonType = BUTTON_TYPE.SKILLREMOVE;
        }
        else
        {
            Debug.LogError("Button " + m_Name + " khong biet la loai gi");
        }
    }

    public void f_OnTouchBegan()
    {

    }

    public void f_OnTouchMoved()
    {
    }

    /// <summary>
    /// Only touch end produces a click; the other touch callbacks are empty.
    /// </summary>
    public void f_OnTouchEnded()
    {

        f_ProcessMouseUpInsideButton();
    }
    public void f_OnTouchStayed()
    {

    }

    /// <summary>
    /// Called when a release animation returns to idle. It acts only while the mouse state is FOCUS
    /// and logs an error otherwise.
    /// </summary>
    public void f_Animation_ReleaseToIdle_Done()
    {
        if (m_MouseState == BUTTON_MOUSE_STATE.FOCUS)
        {
            f_SwitchAnimation(BUTTON_ANIMATION_STATE.S00_IDLE);
            m_MouseState = BUTTON_MOUSE_STATE.IDLE;
        }
        else
        {
            Debug.LogError("Button " + m_Name + " khong co o trang thai focus sao tro ve idle duoc");
        }
    }
    /// <summary>
    /// Runs at the end of the click animation and dispatches with playSound false, because the tap
    /// sound already played when the touch ended.
    /// </summary>
    public void f_Animation_ClickAndRelease_Done()
    {
        m_MouseState = BUTTON_MOUSE_STATE.IDLE;
        f_SwitchAnimation(BUTTON_ANIMATION_STATE.S00_IDLE);
        f_CallToProcessFunction(false);
    }
    /// <summary>
    /// Changes the animation for the new user state and records it. NORMAL leaves the animation
    /// alone unless the mouse state is IDLE, and COUNTING_DOWN animates only buttons whose name
    /// contains btn3_. The state is stored even when no animation changes.
    /// </summary>
    public void f_SetButtonUserState(BUTTON_USER_STATE state)
    {
        switch (state)
        {
            case BUTTON_USER_STATE.NORMAL:
                if (m_MouseState == BUTTON_MOUSE_STATE.IDLE)
                {
                    f_SwitchAnimation(BUTTON_ANIMATION_STATE.S00_IDLE);
                }
                break;
            case BUTTON_USER_STATE.DISABLED:
                f_SwitchAnimation(BUTTON_ANIMATION_STATE.S10_DISABLE);
                break;
            case BUTTON_USER_STATE.HIGHLIGHT:
                f_SwitchAnimation(BUTTON_ANIMATION_STATE.S08_HIGHLIGHT);
                break;
            case BUTTON_USER_STATE.COUNTING_DOWN:
                if (m_Name.Contains("btn3_"))
                {
                    f_SwitchAnimation(BUTTON_ANIMATION_STATE.S05_COUNTDOWN);
                }
                break;
            case BUTTON_USER_STATE.ON:
                f_SwitchAnimation(BUTTON_ANIMATION_STATE.S06_ON);
                break;
            case BUTTON_USER_STATE.OFF:
                f_SwitchAnimation(BUTTON_ANIMATION_STATE.S07_OFF);
                break;
            default:
                break;
        }
        m_UserState = state;
    }

    private void f_ProcessMouseUpInsideButton()
    {
        switch (m_ButtonType)
        {
            case BUTTON_TYPE.NORMAL:
                // While a dialog is open, a button sorted below 51 counts as covered and ignores
                // the touch.
                if (cDialogController.Instance.f_HasDialog() && m_LayerOrder < 51)
                {
                    return;
                }
                cSoundController.Instance.f_PlayMusic("tap", true);
                if (m_MouseState == BUTTON_MOUSE_STATE.FOCUS)
                {
                    f_SwitchAnimation(BUTTON_ANIMATION_STATE.S02_CLICK_AND_RELEASE_WHEN_FOCUS);
                }
                else
                {
                    f_SwitchAnimation(BUTTON_ANIMATION_STATE.S04_CLICK_AND_RELEASE_WHEN_IDLE);
                }
                break;
            case BUTTON_TYPE.CHOOSE:
            case BUTTON_TYPE.SKILL:
                if (cDialogController.Instance.f_HasDialog() && m_LayerOrder < 51)
                {
                    return;
                }
                cSoundController.Instance.f_PlayMusic("tap", true);
                // Choose and skill buttons react only in the NORMAL and HIGHLIGHT user states, so
                // disabled or counting-down buttons neither animate nor fire.
                if (m_UserState == BUTTON_USER_STATE.NORMAL || m_UserState == BUTTON_USER_STATE.HIGHLIGHT)
                {
                    f_SwitchAnimation(BUTTON_ANIMATION_STATE.S02_CLICK_AND_RELEASE_WHEN_FOCUS);
                }
                break;
            // These types skip the click animation and dispatch at once; their tap sound is
            // suppressed inside f_CallToProcessFunction.
            case BUTTON_TYPE.SWITCH:
            case BUTTON_TYPE.ELEMENT:
                f_CallToProcessFunction(true);
                break;
            case BUTTON_TYPE.SKILLSELECT:
                // A skill-select button switches to the highlight animation as it is picked,
                // before dispatching.
                f_SwitchAnimation(BUTTON_ANIMATION_STATE.S08_HIGHLIGHT);
                f_CallToProcessFunction(true);
                break;
            case BUTTON_TYPE.SKILLREMOVE:
                f_CallToProcessFunction(true);
                break;
        }
    }

    private void f_SwitchAnimation(BUTTON_ANIMATION_STATE animationState)
    {
        m_Animator.SetInteger("switch", (int)animationState);
        // Evaluates the Animator with zero elapsed time so the new state takes effect immediately
        // instead of on the next frame.
        m_Animator.Update(0f);
    }

    private void f_CallToProcessFunction(bool playSound)
    {
        string name = m_Name;
        // Chip buttons report their parent's name, so all chips under one parent are handled as a
        // single control.
        if (m_Name.Contains("chip_"))
        {
            name = gameObject.transform.parent.name;
        }

        // An open dialog takes every dispatched click, so the screen handlers receive none while
        // it is shown.
        if (cDialogController.Instance.f_HasDialog())
        {
            if (playSound && m_ButtonType != BUTTON_TYPE.ELEMENT && m_ButtonType != BUTTON_TYPE.SWITCH)
            {
                cSoundController.Instance.f_PlayMusic("tap", true);
            }
            cDialogController.Instance.f_ButtonUnClicked(name, gameObject);
            return;
        }

        if (playSound && m_ButtonType != BUTTON_TYPE.ELEMENT && m_ButtonType != BUTTON_TYPE.SWITCH)
        {
            cSoundController.Instance.f_PlayMusic("tap", true);
        }
        // Game states not listed here drop the click.
        switch (cMain.Instance.f_GetGameState())
        {
            case GAME_STATE.SPLASHSCREEN:
                GS_SplashScreen.Instance.f_ButtonUnClicked(name);
                break;
            case GAME_STATE.WORLDMAP:
                GS_WorldMap.Instance.f_Public_ButtonUnClicked(name);
                break;
            case GAME_STATE.GAMEPLAY:
                GS_GamePlay.Instance.f_ButtonUnClicked(name);
                break;
        }
    }
}
