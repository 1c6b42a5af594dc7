/*
 * Runs the splash-screen game state. A stepwise loader reveals the login and play buttons, button
 * presses lead to a Facebook or a local login, and the network callbacks close the connecting
 * dialog and move the game to the world map. f_Loading advances at most one step per call and
 * always returns false; its last step sets the gameplay state, which makes Update reload dialog
 * prefabs each frame. f_Unload leaves that state, stops music, unloads prefabs and destroys the
 * splash object fetched during loading.
 */
using System.Security.Cryptography;
using UnityEngine;

public class GS_SplashScreen : MonoBehaviour
{
    public GoogleAnalyticsV3 googleAnalytics;

    private GameObject m_Splash_GameObject;
    private int m_LoadingSteps;
    private GS_STATE m_GS_State;

	// <static variables>
	private static GS_SplashScreen instance = null;
	/// <summary>
	/// Uses the component already in the scene if one exists, otherwise creates a new GameObject
	/// carrying it, and caches the result.
	/// </summary>
	public static GS_SplashScreen Instance {
		get {
			if (instance == null) {
				instance = (GS_SplashScreen) FindObjectOfType(typeof(GS_SplashScreen));
			}
			if (instance == null) {
				instance = new GameObject("GS_SplashScreen").AddComponent<GS_SplashScreen>();
			}
			return instance;
		}
	}

    public bool f_Loading()
    {
        // Step 0 only advances the counter, so the splash object is fetched on the second call and
        // loading completes on the third.
        switch (m_LoadingSteps)
        {
            case 0:
                m_LoadingSteps++;
                break;
            case 1:
                //[STEP 1] Get Splash Gameobject
                m_Splash_GameObject = cMain.Instance.f_GetSplashGameObject();
                // Enumerating a Transform visits direct children only, so buttons nested deeper
                // are not matched by name.
                foreach (Transform t in m_Splash_GameObject.transform)
                {
                    if (t.name == "gui_loading")
                    {
                        t.gameObject.SetActive(false);
                    }
                    else if (t.name == "btn1_login_facebook")
                    {
                        t.gameObject.SetActive(true);
                    }
                    else if (t.name == "btn1_playnow")
                    {
                        t.gameObject.SetActive(true);
                    }
                }
                // This runs after the first pass has switched the Facebook button on, so an
                // existing Facebook login ends with that button hidden and only play visible.
                if (cDataManager.Instance._alreadyLoginFB == true)
                {
                    foreach (Transform t in m_Splash_GameObject.transform)
                    {
                        if (t.name == "btn1_login_facebook")
                        {
                            t.gameObject.SetActive(false);
                            break;
                        }
                    }
                }
                m_LoadingSteps++;
                break;
            // Setting GAMEPLAY turns on the per-frame work in Update, and resetting the counter to
            // 0 lets a later load start again from step 0.
            case 2:
                googleAnalytics.LogScreen("SCREEN_GAME_STATE_SPLASH_SCREEN");
                m_GS_State = GS_STATE.GAMEPLAY;
                cMain.Instance.f_LoadingDone();
                m_LoadingSteps = 0;
                break;
        }
        return false;
    }

    public void f_Unload()
    {
        // The state changes first so Update stops reloading dialog prefabs once the splash screen
        // is left.
        m_GS_State = GS_STATE.AT_ANOTHER_GAMESTATE;
        cSoundController.Instance.f_StopAllMusic();
        cResourceController.Instance.f_UnloadAllPrefab();
        Destroy(m_Splash_GameObject);
        m_Splash_GameObject = null;
    }

    void Update()
    {
        // Dialog prefabs are reloaded every frame, but only while this state is in gameplay.
        if (m_GS_State != GS_STATE.GAMEPLAY)
        {
            return;
        }

        cDialogController.Instance.f_Public_ReloadDialogPrefab();
    }

    public void f_ButtonUnClicked(string buttonName)
    {
        // Names other than the two buttons fall through and are ignored.
        switch (buttonName)
        {
            case "btn1_login_facebook":
                googleAnalytics.LogEvent("BUTTON_SPLASH_SCREEN", "CLICK", "BTN_LOGIN_BY_FACEBOOK", 0);
                f_Private_LoginFacebook();
                break;
            case "btn1_playnow":
                googleAnalytics.LogEvent("BUTTON_SPLASH_SCREEN", "CLICK", "BTN_PLAY_GAME", 0);
                f_Private_PlayNow();
                break;
        }
    }

    public void f_Public_ProcessBackkey()
    {
        cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.EXIT_GAME);
    }
    
    private void f_Private_PlayNow()
    {
        //Play Game
    	if (cDataManager.Instance._alreadyLoginFB == true)
    	{
            //Login Facebook
            f_Private_LoginFacebook();
        }
        else
        {
            //Local Play
            f_Private_LocalPlay();
        }
    }
    private void f_Private_LoginFacebook()
    {
        cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.CONNECTING_TO_SERVER);
        cNetworkController.Instance.f_InitAndLoginFacebook(f_CallBackFunc_LoginToFacebook);
    }

    /// <summary>
    /// Local data is loaded, the tutorial is marked done and the data type is set to LOCAL before
    /// the normal server login starts.
    /// </summary>
    private void f_Private_LocalPlay()
    {
        cDataManager.Instance.f_Public_LoadDataFromLocal();
        cTutorialController.Instance.f_SetTutorialDone(true);
        cDataManager.Instance.f_Public_SetExtendLocalDataType(DATA_EXTEND_TYPE.LOCAL);

        //Login To Server
        cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.CONNECTING_TO_SERVER);
        cNetworkController.Instance.f_Series_NormalLogin(f_CallBackFunc_NormalLogin);
    }

    private void f_CallBackFunc_LoginToFacebook(COMMAND_TYPE commandType)
    {
        switch (commandType)
        {
            case COMMAND_TYPE.INIT_AND_LOGIN_FACEBOOK_DONE:
                cDataManager.Instance.f_SetLoginFacebook();
                cNetworkController.Instance.f_Series_LoginServerByFacebookAccount(f_CallBackFunc_LoginServerByFacebookAccountDone);
                break;
            // Any other command counts as a failed Facebook login; a player whose data type is
            // already FACEBOOK still gets a server login with that account, while others see the
            // connecting dialog replaced by the failure dialog.
            default:
                if (cDataManager.Instance._extendDataType == DATA_EXTEND_TYPE.FACEBOOK)
                {
                    cNetworkController.Instance.f_Series_LoginServerByFacebookAccount(f_CallBackFunc_LoginServerByFacebookAccountDone);
                }
                else
                {
                    cDialogController.Instance.f_CloseCurrentDialog();
                    cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.FACEBOOK_LOGIN_FAIL);
                }
                break;
        }
    }

    private void f_CallBackFunc_LoginServerByFacebookAccountDone(cRequestDataBase requestData, RESPONSE_TYPE responseType, object result)
    {
        // The series ends and the connecting dialog closes for every response, so a response type
        // not handled below leaves the player on the splash screen with no dialog open.
        cNetworkController.Instance.f_Series_EndOfSeries();
        cDialogController.Instance.f_CloseCurrentDialog();

        switch (responseType)
        {
            case RESPONSE_TYPE.SUCCESS:
                Debug.Log("Anonymous: [redacted]");
                cTutorialController.Instance.f_SetTutorialDone(true);
                cMain.Instance.f_ChangeGameState(GAME_STATE.WORLDMAP);
                cDataManager.Instance.m_MessageDataManager.f_ProcessRequestBattleMessages();
                break;
            case RESPONSE_TYPE.NETWORK_GO_OFFLINE_MODE:
            case RESPONSE_TYPE.NETWORK_CONTINUE_OFFLINE_MODE:
                cDataManager.Instance.f_Public_LoadDataFromLocal();
                // LOCAL is only set when no type is recorded, so an existing FACEBOOK type
                // survives the switch to offline mode.
                if (cDataManager.Instance._extendDataType == DATA_EXTEND_TYPE.NONE)
                {
                    cDataManager.Instance.f_Public_SetExtendLocalDataType(DATA_EXTEND_TYPE.LOCAL);
                }
                cTutorialController.Instance.f_SetTutorialDone(true);
                cMain.Instance.f_ChangeGameState(GAME_STATE.WORLDMAP);
                break;
        }
    }

    private void f_CallBackFunc_NormalLogin(cRequestDataBase requestData, RESPONSE_TYPE responseType, object result)
    {
        // The response type is not checked; success and failure alike go to the world map.
        cNetworkController.Instance.f_Series_EndOfSeries();
        cDialogController.Instance.f_CloseCurrentDialog();
        cMain.Instance.f_ChangeGameState(GAME_STATE.WORLDMAP);
    }
}
