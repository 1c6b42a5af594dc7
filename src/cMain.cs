/*
 * Runs the game's startup and screen flow from one MonoBehaviour. Update steps through a loading
 * state machine: it spawns the splash prefab, initializes the store, sets up the controllers, the
 * scroll camera and the ad and reward SDK callbacks, and reloads dialog prefabs. It then calls the
 * current screen's f_Loading every frame until f_LoadingDone switches to input handling. In that
 * final state, the first touch is raycast through the main and scroll cameras and forwarded by
 * SendMessage, and Escape is routed to the open dialog or the current screen. Purchases are
 * verified against a server in a coroutine, and failed verifications are stored in the data
 * manager's purchase manager.
 */
using UnityEngine;
using System.Collections;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System;
using SimpleJSON;
using Soomla.Store;
using System.Collections.Generic;

/// <summary>
/// Shared controller reached through Instance; other code calls its public methods to change
/// screens, show ads and verify purchases.
/// </summary>
public class cMain : MonoBehaviour {
    private static cMain instance = null;
    /// <summary>
    /// Returns the cached instance, or else the first cMain found in the scene, or else one created
    /// on a new GameObject named "cMain", so callers never get null.
    /// </summary>
    public static cMain Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType(typeof(cMain)) as cMain;
            }
            if (instance == null) {
                instance = new GameObject("cMain").AddComponent<cMain>();
            }
            return instance;
        }
    }
    #region Private Attributes
    /// <summary>
    /// Created in f_CallBackFunc_CheckWifiDone; the GAMEPLAY branch of Update reads it, so that
    /// callback must run before touch handling starts.
    /// </summary>
    private GameObject m_ScrollCamera;
    /// <summary>
    /// Active screen; it decides what pause and quit save, which screen receives the back key and
    /// which screen f_ChangeGameState unloads.
    /// </summary>
    private GAME_STATE m_CurrentGameplayStates;
    /// <summary>
    /// Starts at NONE, so the first Update only moves to FIRST and the real loading begins on the
    /// next frame.
    /// </summary>
    private MAIN_LOADING_STATE m_LoadingState = MAIN_LOADING_STATE.NONE;
    private GameObject m_SplashScreenGameObject;
    #region TapJoy Variable
    /// <summary>
    /// Stays null until the connect-success handler creates it.
    /// </summary>
    private TapjoyUnity.TJPlacement m_TapJoyPlacement;
    /// <summary>
    /// Holds the balance between the balance response and the spend response, which reads it and
    /// clears it to zero.
    /// </summary>
    private int m_SpentCoins;
    #endregion
    /// <summary>
    /// Whether music was already paused before ad content was shown, so dismissing the content
    /// restarts music only if it had been playing.
    /// </summary>
    private bool m_PauseBGMusic;
    /// <summary>
    /// Frames spent in LOADING_DIALOG; it caps that phase at 52 frames.
    /// </summary>
    private int m_CountingLoadingPrefab;
    private enum MAIN_LOADING_STATE {
        NONE,
        FIRST,
        STORE,
        INITIATE,
        CHECKING_WIFI,
        NO_WIFI,
        LOADING_DIALOG,
        LOADING_WORLDMAP,
        LOADING_GAMEPLAY,
        LOADING_SPLASHSCREEN,
        GAMEPLAY,
    };
    #endregion
    #region Public Functions
    void Start() {
    }
    /// <summary>
    /// Progress is saved only from the world map or gameplay, the screens whose state is worth
    /// keeping.
    /// </summary>
    void OnApplicationQuit() {
        if( m_CurrentGameplayStates == GAME_STATE.WORLDMAP || m_CurrentGameplayStates == GAME_STATE.GAMEPLAY ) {
            cDataManager.Instance.f_Public_SaveDataToLocal();
        }
    }
    /// <summary>
    /// Going to background saves data in those screens and schedules a notification. Returning
    /// refreshes server info and local data only on the world map with no dialog open, so an open
    /// dialog isn't disturbed.
    /// </summary>
    void OnApplicationPause( bool isPause ) {
        if( isPause ) {
            if( m_CurrentGameplayStates == GAME_STATE.WORLDMAP || m_CurrentGameplayStates == GAME_STATE.GAMEPLAY ) {
                cDataManager.Instance.f_Public_SaveDataToLocal();
            }
            cDataManager.Instance.f_Public_CreateNotification();
        }
        else {
            if( m_CurrentGameplayStates == GAME_STATE.WORLDMAP ) {
                if( !cDialogController.Instance.f_HasDialog() ) {
                    cNetworkController.Instance.f_Series_UpdateInfo();
                    cDataManager.Instance.f_Public_LoadDataFromLocal();
                }
            }
        }
    }
    /// <summary>
    /// Each state does its work and sets the next state, so most startup steps happen on separate
    /// frames.
    /// </summary>
    void Update() {
        switch( m_LoadingState ) {
            case MAIN_LOADING_STATE.NONE:
                m_LoadingState = MAIN_LOADING_STATE.FIRST;
                break;
            case MAIN_LOADING_STATE.FIRST:

                GameObject t_GameObject = ( GameObject )Resources.Load( "prefabs/640_960/gui_splash" , typeof( GameObject ) );
                m_SplashScreenGameObject = ( GameObject )Instantiate( t_GameObject );
                // Only the first child named particle_house gets a particle instance, added as its
                // sibling with the same local position and scale; the loop breaks right after.
                foreach( Transform t in m_SplashScreenGameObject.transform ) {
                    if( t.name == "particle_house" ) {
                        GameObject g = Instantiate( Resources.Load( cGlobalSettings.Instance._ParticleFolderName + "/particle_house" , typeof( GameObject ) ) ) as GameObject;
                        g.transform.parent = t.parent;
                        g.transform.localPosition = t.localPosition;
                        g.transform.localScale = t.localScale;
                        break;
                    }
                }
                // The handler is created before SoomlaStore.Initialize runs in the next state.
                new cIAPEventHandler();
                m_LoadingState = MAIN_LOADING_STATE.STORE;
                break;
            case MAIN_LOADING_STATE.STORE:
                // Only ExitGUIException is caught and logged; the state moves to INITIATE either
                // way.
                try{
                    SoomlaStore.Initialize(new cStoreImplement());
                }
                catch(ExitGUIException e){
                    Debug.Log("Init soomla exeption : " + e.Message);
                }
                m_LoadingState = MAIN_LOADING_STATE.INITIATE;
                break;
            case MAIN_LOADING_STATE.INITIATE:
                // CHECKING_WIFI lasts only inside this call: with "true" the callback sets
                // LOADING_DIALOG before returning.
                m_LoadingState = MAIN_LOADING_STATE.CHECKING_WIFI;
                f_CallBackFunc_CheckWifiDone( "true" );
                break;
            // These three states stay put and call the screen's f_Loading each frame until
            // m_LoadingState is changed, for example by f_LoadingDone.
            case MAIN_LOADING_STATE.LOADING_SPLASHSCREEN:
                GS_SplashScreen.Instance.f_Loading();
                break;
            case MAIN_LOADING_STATE.LOADING_WORLDMAP:
                GS_WorldMap.Instance.f_Loading();
                break;
            case MAIN_LOADING_STATE.LOADING_GAMEPLAY:
                GS_GamePlay.Instance.f_Loading();
                break;
            case MAIN_LOADING_STATE.NO_WIFI:
                break;
            // Reloads dialog prefabs frame by frame and moves to splash loading once the reload
            // returns false or the counter reaches 52. The counter is raised before the check, so
            // on frame 52 no reload is attempted and at most 51 reload calls happen.
            case MAIN_LOADING_STATE.LOADING_DIALOG:
                m_CountingLoadingPrefab ++;
                if( m_CountingLoadingPrefab >= 52 ) {
                    m_CurrentGameplayStates = GAME_STATE.SPLASHSCREEN;
                    m_LoadingState = MAIN_LOADING_STATE.LOADING_SPLASHSCREEN;
                }
                else if( !cDialogController.Instance.f_Public_ReloadDialogPrefab() ) {
                    m_CurrentGameplayStates = GAME_STATE.SPLASHSCREEN;
                    m_LoadingState = MAIN_LOADING_STATE.LOADING_SPLASHSCREEN;
                }
                break;
            case MAIN_LOADING_STATE.GAMEPLAY:
                // Only touch 0 is used. A raycast with Vector2.zero returns the 2D collider under
                // the point, and its object gets the method named after the touch phase. Canceled
                // touches send nothing.
                if( Input.touchCount > 0 ) {
                    RaycastHit2D hit = Physics2D.Raycast( Camera.main.ScreenToWorldPoint( Input.GetTouch( 0 ).position ) , Vector2.zero );
                    if( hit ) {
                        Touch t = Input.GetTouch(0);
                        switch(t.phase) {
                            case TouchPhase.Began:
                                hit.transform.gameObject.SendMessage( "f_OnTouchBegan" );
                                break;
                            case TouchPhase.Moved:
                                hit.transform.gameObject.SendMessage( "f_OnTouchMoved" );
                                break;
                            case TouchPhase.Ended:
                                hit.transform.gameObject.SendMessage( "f_OnTouchEnded" );
                                break;
                            case TouchPhase.Stationary:
                                hit.transform.gameObject.SendMessage( "f_OnTouchStayed" );
                                break;
                        }
                    }
                    // A second raycast through the scroll camera lets objects drawn by it get
                    // touches too, so one touch can reach two objects in the same frame.
                    if( m_ScrollCamera.activeInHierarchy ) {
                        RaycastHit2D hit2 = Physics2D.Raycast( m_ScrollCamera.camera.ScreenToWorldPoint( Input.GetTouch( 0 ).position ) , Vector2.zero );
                        if( hit2 ) {
                            Touch t = Input.GetTouch( 0 );
                            switch( t.phase ) {
                                case TouchPhase.Began:
                                    hit2.transform.gameObject.SendMessage( "f_OnTouchBegan" );
                                    break;
                                case TouchPhase.Moved:
                                    hit2.transform.gameObject.SendMessage( "f_OnTouchMoved" );
                                    break;
                                case TouchPhase.Ended:
                                    hit2.transform.gameObject.SendMessage( "f_OnTouchEnded" );
                                    break;
                                case TouchPhase.Stationary:
                                    hit2.transform.gameObject.SendMessage( "f_OnTouchStayed" );
                                    break;
                            }
                        }
                    }
                }
                // The dialog controller sees Escape first; the current screen handles it only when
                // the dialog controller returns false. Back key handling runs only in this
                // post-loading state.
                if( Input.GetKeyDown( KeyCode.Escape ) && m_CurrentGameplayStates != GAME_STATE.NONE  && !cDialogController.Instance.f_Public_ProcessBackkey()) {
                    switch( m_CurrentGameplayStates ) {
                        case GAME_STATE.SPLASHSCREEN:
                            GS_SplashScreen.Instance.f_Public_ProcessBackkey();
                            break;
                        case GAME_STATE.WORLDMAP:
                            GS_WorldMap.Instance.f_Public_ProcessBackkey();
                            break;
                        case GAME_STATE.GAMEPLAY:
                            GS_GamePlay.Instance.f_Public_ProcessBackkey();
                            break;
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Moves Update to input handling and frees assets that loading no longer references.
    /// </summary>
    public void f_LoadingDone() {
        m_LoadingState = MAIN_LOADING_STATE.GAMEPLAY;
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
    public GAME_STATE f_GetGameState() {
        return m_CurrentGameplayStates;
    }
    /// <summary>
    /// A request for the current state does nothing. Otherwise the old screen unloads before assets
    /// are freed, and the new state picks its loading state. NONE has no case, so m_LoadingState is
    /// left unchanged for it.
    /// </summary>
    public void f_ChangeGameState( GAME_STATE state ) {
        if( state != m_CurrentGameplayStates ) {
            switch( m_CurrentGameplayStates ) {
                case GAME_STATE.SPLASHSCREEN:
                    GS_SplashScreen.Instance.f_Unload();
                    break;
                case GAME_STATE.WORLDMAP:
                    GS_WorldMap.Instance.f_Unload();
                    break;
                case GAME_STATE.GAMEPLAY:
                    GS_GamePlay.Instance.f_Unload();
                    break;
            }
            Resources.UnloadUnusedAssets();
			GC.Collect();

            m_CurrentGameplayStates = state;
            switch( m_CurrentGameplayStates ) {
                case GAME_STATE.SPLASHSCREEN:
                    m_LoadingState = MAIN_LOADING_STATE.LOADING_SPLASHSCREEN;
                    break;
                case GAME_STATE.GAMEPLAY:
                    m_LoadingState = MAIN_LOADING_STATE.LOADING_GAMEPLAY;
                    break;
                case GAME_STATE.WORLDMAP:
                    m_LoadingState = MAIN_LOADING_STATE.LOADING_WORLDMAP;
                    break;
            }
        }
    }
    /// <summary>
    /// Does nothing off the world map. Otherwise it unloads and re-enters world map loading without
    /// changing the game state.
    /// </summary>
    public void f_Public_Reload_World_Map() {
        if( m_CurrentGameplayStates != GAME_STATE.WORLDMAP ) {
            return;
        }
        GS_WorldMap.Instance.f_Unload();
        Resources.UnloadUnusedAssets();
        GC.Collect();
        m_LoadingState = MAIN_LOADING_STATE.LOADING_WORLDMAP;
    }

    public void f_SetScrollCamera( bool active ) {
        // Does nothing until the scroll camera has been created.
        if( m_ScrollCamera ) {
            m_ScrollCamera.SetActive( active );
        }
    }

    public GameObject f_GetSplashGameObject() {
        return m_SplashScreenGameObject;
    }
    /// <summary>
    /// Unless isSilent, the current dialog is replaced by a connecting dialog, which the coroutine
    /// closes. The form carries package, sku and token, while orderID travels only to the coroutine
    /// for the failure record.
    /// </summary>
    public void f_Public_VerifyAndLogIAP( string sku , string orderID , string token , bool isSilent = false ) {
        if( !isSilent ) {
            cDialogController.Instance.f_CloseCurrentDialog();
            cDialogController.Instance.f_ShowDialog( DIALOG_TYPE.CONNECTING_TO_SERVER );
        }

        string t_StringURL = "http://192.168.1.128:1088/iap_verification_android";
        // Domain and scheme come from cGlobalSettings; the m_HTTPS flag picks https or http.
        if( cGlobalSettings.Instance.m_HTTPS ) {
            t_StringURL = "https://" + cGlobalSettings.Instance.m_ServerDomain + ":1088/iap_verification_android";
        }
        else {
            t_StringURL = "http://" + cGlobalSettings.Instance.m_ServerDomain + ":1088/iap_verification_android";
        }

        WWWForm t_FormBuy = new WWWForm();
        t_FormBuy.AddField( "package", "com.mibetor.runemania" );
        t_FormBuy.AddField( "sku" , sku );
        t_FormBuy.AddField( "token" , token );

        StartCoroutine( f_Private_GetVerify(t_StringURL,t_FormBuy,sku,orderID,token,isSilent) );
    }

    /// <summary>
    /// No banner after a purchase flagged by _IsAlreadyBuy or before opening level 5. At level 4
    /// nothing is shown; at level 5 a bottom banner is created.
    /// </summary>
    public void f_Public_ShowAds_Banner() {
        if( cDataManager.Instance._IsAlreadyBuy ) {
            return;
        }
        if( cDataManager.Instance._openningLevel < 5 ) {
            return;
        }
        InMobiAndroid.createBanner(InMobiAdPosition.BOTTOM, "YOUR_INMOBI_APP_ID", InMobiAdSize.IM_320x50, 60);
    }

    public void f_Public_ShowAds_Interstitial(DIALOG_TYPE dialogType)
    {
    }

    /// <summary>
    /// Destroys the banner whatever the purchase or level state.
    /// </summary>
    public void f_Public_HideAds() {
        InMobiAndroid.destroyBanner();
    }
    private void f_Private_Inmobi_OnBannerRequestFailedEvent(IMErrorCode error) {
    }
    
    private void f_Private_Inmobi_OnBannerRequestSucceededEvent() {
    }

    #region TapJoy Public Functions
    /// <summary>
    /// Ready content is shown after turning off music that was playing. Content that isn't ready is
    /// only requested, so the caller must try again later to show it.
    /// </summary>
    public void f_Public_Tapjoy_ShowPlacement() {
        if( m_TapJoyPlacement.IsContentReady() ) {
            m_PauseBGMusic = cSoundController.Instance.isPauseBGMusic;
            if( !m_PauseBGMusic ) {
                cSoundController.Instance.f_TurnOffBGMusic();
            }
            m_TapJoyPlacement.ShowContent();
        }
        else{
            m_TapJoyPlacement.RequestContent();
        }
    }

    /// <summary>
    /// The balance arrives through the balance response handler, which spends it.
    /// </summary>
    public void f_Public_Tapjoy_GetReward() {
        TapjoyUnity.Tapjoy.GetCurrencyBalance();
    }
    #endregion
    #region TapJoy Local Functions
    private void f_Private_Tapjoy_HandlePlacementRequestSuccess( TapjoyUnity.TJPlacement placement ) {
    }

    private void f_Private_Tapjoy_HandlePlacementRequestFail( TapjoyUnity.TJPlacement placement , string error ) {
    }

    /// <summary>
    /// Restores music only if it was playing before showing, then requests the balance so rewards
    /// earned in the content get credited.
    /// </summary>
    private void f_Private_Tapjoy_HandlePlacementContentDismiss( TapjoyUnity.TJPlacement placement ) {
        if( !m_PauseBGMusic ) {
            cSoundController.Instance.f_TurnOnBGMusic();
        }
        f_Public_Tapjoy_GetReward();
    }

    private void f_Private_Tapjoy_HandleOnPurchaseRequest( TapjoyUnity.TJPlacement placement , TapjoyUnity.TJActionRequest request , string productId ) {
    }

    /// <summary>
    /// A nonzero quantity replaces _tapPoints instead of adding to it, and the free-gold dialog
    /// opens; zero is ignored.
    /// </summary>
    private void f_Private_Tapjoy_HandleOnRewardRequest( TapjoyUnity.TJPlacement placement , TapjoyUnity.TJActionRequest request , string itemId , int quantity ) {
        if( quantity != 0 ) {
            cDataManager.Instance._tapPoints = quantity;
            cDialogController.Instance.f_ShowDialog( DIALOG_TYPE.FREE_GOLD_RECEIVED );
        }
    }

    /// <summary>
    /// A zero balance stops the chain, so no dialog appears. A nonzero balance, for example 30, is
    /// stored and fully spent, and the spend response then credits 30.
    /// </summary>
    private void f_Private_Tapjoy_HandleGetCurrencyBalanceResponse( string currencyName , int balance ) {
        if( balance != 0 ) {
            m_SpentCoins = balance;
            TapjoyUnity.Tapjoy.SpendCurrency( balance );
        }
    }

    /// <summary>
    /// The credit comes from m_SpentCoins, not from the balance parameter. It is reset afterwards
    /// so a later spend doesn't reuse it.
    /// </summary>
    private void f_Private_Tapjoy_HandleSpendCurrencyResponse( string currencyName , int balance ) {
        cDataManager.Instance._tapPoints = m_SpentCoins;
        m_SpentCoins = 0;
        cDialogController.Instance.f_CloseCurrentDialog();
        cDialogController.Instance.f_ShowDialog( DIALOG_TYPE.FREE_GOLD_RECEIVED );
    }

    /// <summary>
    /// Creates the placement and subscribes the static placement events, then requests content so
    /// the first show call may find it ready.
    /// </summary>
    private void f_Private_Tapjoy_ConnectSuccess() {
        m_TapJoyPlacement = TapjoyUnity.TJPlacement.CreatePlacement( "Advertising_Android" );
        TapjoyUnity.TJPlacement.OnRequestSuccess += f_Private_Tapjoy_HandlePlacementRequestSuccess;
        TapjoyUnity.TJPlacement.OnRequestFailure += f_Private_Tapjoy_HandlePlacementRequestFail;
        TapjoyUnity.TJPlacement.OnPurchaseRequest += f_Private_Tapjoy_HandleOnPurchaseRequest;
        TapjoyUnity.TJPlacement.OnRewardRequest += f_Private_Tapjoy_HandleOnRewardRequest;
        TapjoyUnity.TJPlacement.OnContentDismiss += f_Private_Tapjoy_HandlePlacementContentDismiss;

        m_TapJoyPlacement.RequestContent();
    }

    private void f_Private_Tapjoy_ConnectFail() {
    }

    private void f_Private_Tapjoy_OfferSuccess() {
    }

    private void f_Private_Tapjoy_OfferFail( string error ) {
    }
    #endregion
    /// <summary>
    /// Any command other than "true" only logs an error and leaves the state unchanged. The
    /// controllers are initialized before local data is loaded, and LOADING_DIALOG is set last.
    /// </summary>
    private void f_CallBackFunc_CheckWifiDone( string command ) {
        if( command == "true" ) {
            cResourceController.Instance.f_Initation();
            cNetworkController.Instance.f_Initiation();
            cDataManager.Instance.f_Initiation();
            GS_GamePlay.Instance.f_Initiation();
            cDataManager.Instance.f_Public_LoadDataFromLocal();

            m_ScrollCamera = Instantiate( cResourceController.Instance.f_LoadPrefab( "scroll_camera" ) ) as GameObject;
            // Uses 100 pixels per world unit, so the orthographic size is half the screen height
            // in units: at 960 pixels high that gives 4.8.
            m_ScrollCamera.camera.orthographicSize = Screen.height / 100.0f / 2;
            Vector3 pos = m_ScrollCamera.camera.transform.position;
            // With a width of 640 and _Scale 1, x = -150 + 3.2 = -146.8, which puts the view's
            // left edge at -150. With a height of 960, y = -4.8, so the view's top edge sits at y
            // 0.
            pos.x = -150 * cGlobalSettings.Instance._Scale + (( Screen.width / 100.0f) / 2.0f);
            pos.y = -(Screen.height / 100.0f) / 2;
            m_ScrollCamera.camera.transform.position = pos;

            // Stops the device from dimming or locking while the game runs.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            TapjoyUnity.Tapjoy.OnSpendCurrencyResponse += f_Private_Tapjoy_HandleSpendCurrencyResponse;
            TapjoyUnity.Tapjoy.OnGetCurrencyBalanceResponse += f_Private_Tapjoy_HandleGetCurrencyBalanceResponse;
            TapjoyUnity.Tapjoy.OnConnectSuccess += f_Private_Tapjoy_ConnectSuccess;
            TapjoyUnity.Tapjoy.OnConnectFailure += f_Private_Tapjoy_ConnectFail;
            TapjoyUnity.Tapjoy.OnOffersResponse += f_Private_Tapjoy_OfferSuccess;
            TapjoyUnity.Tapjoy.OnOffersResponseFailure += f_Private_Tapjoy_OfferFail;

            // Banner callbacks are subscribed right after init; both handlers are empty.
            InMobiAndroid.init("YOUR_INMOBI_APP_ID", null);
            InMobiAndroidManager.onBannerRequestSucceededEvent += f_Private_Inmobi_OnBannerRequestSucceededEvent;
            InMobiAndroidManager.onBannerRequestFailedEvent += f_Private_Inmobi_OnBannerRequestFailedEvent;

            m_LoadingState = MAIN_LOADING_STATE.LOADING_DIALOG;
        }
        else {
            Debug.LogError( "No Network Available!" );
        }
    }
    #endregion

    #region Private Functions
    /// <summary>
    /// Waits for the POST to finish, then closes the connecting dialog unless silent. A reply is
    /// accepted only when its developerPayload equals the configured value. Accepted purchases are
    /// granted and their token is removed from the pending records. A mismatch or a network error
    /// records item, order and token instead.
    /// </summary>
    IEnumerator f_Private_GetVerify( string url , WWWForm formBuy , string itemID , string orderID , string token , bool isSilent = false ) {
        WWW w = new WWW( url , formBuy );
        yield return w;
        if( !isSilent )
            cDialogController.Instance.f_CloseCurrentDialog();

        if( w.error == null ) {
            string t_text = w.text;
            JSONNode t_json = JSONNode.Parse( t_text );
            if( t_json[ "developerPayload" ].Value == cGlobalSettings.Instance.m_DeveloperPayload ) {
                if( !isSilent ) {
                    cDialogController.Instance.f_Public_PurchaseSuccess( itemID );
                }
                else {
                    cDialogController.Instance.f_CloseCurrentDialog();
                    cDataManager.Instance.f_Public_SetSKU_GetItem( itemID );
                    cDialogController.Instance.f_ShowDialog( DIALOG_TYPE.GET_IAP );
                }
                
                cDataManager.Instance.m_PurchaseManager.f_Public_RemoveAnItem( token );
                cDataManager.Instance.f_Public_SaveDataToLocal();
            }
            else {
                cDataManager.Instance.m_PurchaseManager.f_Public_SavingAnItem( itemID , orderID , token );
                if( !isSilent )
                    cDialogController.Instance.f_ShowDialog( DIALOG_TYPE.FAIL_IAP );
            }
        }
        else {
            cDataManager.Instance.m_PurchaseManager.f_Public_SavingAnItem( itemID , orderID , token );
            if(!isSilent)
                cDialogController.Instance.f_ShowDialog( DIALOG_TYPE.FAIL_IAP );
            Debug.Log( "www.error = " + w.error );
        }
        // Saves on every path, so pending records survive a restart; the accepted path has already
        // saved once.
        cDataManager.Instance.f_Public_SaveDataToLocal();
    }
    /// <summary>
    /// Each byte becomes two lowercase hex digits, so 0x0a turns into "0a". The 16 MD5 bytes give
    /// 32 characters, so the final PadLeft leaves the result as it is.
    /// </summary>
    string f_Private_Md5Sum( string strToEncrypt ) {
        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes( strToEncrypt );

        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash( bytes );

        string hashString = string.Empty;

        for( int i = 0; i < hashBytes.Length; i++ ) {
            hashString += Convert.ToString( hashBytes[ i ] , 16 ).PadLeft( 2 , '0' );
        }

        return hashString.PadLeft( 32 , '0' );
    }
    #endregion
}
