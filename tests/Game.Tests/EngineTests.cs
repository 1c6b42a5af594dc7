using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine behaviours the game's own code rests on, each through the game's classes: button clicks by
// Animator events, coroutines waiting on WWW, Instantiate of views, Destroy, Start, particles that stop by
// themselves, and Time's fixed step (PlayerPrefs with OnApplicationPause: SdkTests' local save test).
public class EngineTests
{
    static string Text(string path)
    {
        GameObject go = Engine.Find(path);
        Assert.True(go != null, "no " + path);
        return go.GetComponent<TextMesh>().text;
    }

    // ---- buttons: the click clip's Animator event passes the click to the game state or the dialog ----

    [Fact]
    public void PlayNowOnTheSplashIsDeliveredByTheClickClipAndLeadsToTheWorldMap()
    {
        GameScene.BootToSplash();
        Assert.True(Engine.Tap("gui_splash(Clone)/btn1_playnow"));
        Engine.Frames(MainScene.ClickFrames);

        // GS_SplashScreen's local play: the CONNECTING dialog, then the world map when the login series ends
        Assert.True(cDialogController.Instance.f_Public_GetCurrentDialogType() == DIALOG_TYPE.CONNECTING_TO_SERVER
            || cMain.Instance.f_GetGameState() == GAME_STATE.WORLDMAP, "the click did not reach GS_SplashScreen");
        Assert.True(Engine.FramesUntil(() => cMain.Instance.f_GetGameState() == GAME_STATE.WORLDMAP, 300), "no world map");
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AClosedDialogIsDestroyedAndEqualsNullAndANewBootsSingletonsFindTheNewScene()
    {
        GameScene.BootToSplash();
        Assert.True(cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.EXIT_GAME));   // as the back key does
        Engine.Frames(2);
        GameObject dialog = Engine.Find("dialog_exit_game(Clone)");
        Assert.True(dialog != null, "no exit dialog");

        // the dialog's close button (its click goes to cDialogController) destroys the view
        Assert.True(Engine.Tap("dialog_exit_game(Clone)/btn1_close"));
        Engine.Frames(MainScene.ClickFrames);
        Assert.True(dialog == null, "the closed dialog still exists");
        Assert.Null(Engine.Find("dialog_exit_game(Clone)"));
        Assert.Equal(DIALOG_TYPE.NONE, cDialogController.Instance.f_Public_GetCurrentDialogType());

        // a new boot destroys the old scene: the static Instance fields see null and find the new objects
        cMain old = cMain.Instance;
        GameScene.BootToSplash();
        Assert.True(old == null);
        Assert.NotSame(old, cMain.Instance);
        Assert.Same(UnityEngine.Object.FindObjectOfType(typeof(cMain)), cMain.Instance);
    }

    // ---- coroutines waiting on WWW ----

    [Fact]
    public void TheLoginSeriesCoroutineResumesWithTheServersTimeAndTheGameTakesItsClock()
    {
        GameScene.BootToSplash();
        cDataManager data = cDataManager.Instance;
        data.f_Public_Calculate_Delta_Time_From_Server("2001-01-01 00:00:00");   // a clock far off
        Assert.True(Math.Abs((data.f_GetCurrentServerDateTime() - DateTime.Now).TotalDays) > 365);

        RESPONSE_TYPE? answer = null;
        cNetworkController.Instance.f_Series_NormalLogin((r, t, o) => answer = t);
        Assert.True(Engine.FramesUntil(() => answer != null, 100), "the series never answered");

        Assert.Equal(RESPONSE_TYPE.SUCCESS, answer.Value);
        Assert.False(cNetworkController.Instance._IsOfflineMode);
        Assert.True(Math.Abs((data.f_GetCurrentServerDateTime() - DateTime.Now).TotalSeconds) < 5, "the server clock was not applied");
    }

    [Fact]
    public void AFriendsAvatarComesFromThePictureHostAsATextureAndIsCached()
    {
        GameScene.BootToSplash();
        Texture2D avatar = null;
        string id = null;
        cNetworkController.Instance.f_GetAvatar("facebook:4242", "facebook:4242", (fb, full, texture) => { id = fb; avatar = texture; });
        Assert.True(Engine.FramesUntil(() => avatar != null, 100), "no avatar");

        Assert.Equal("4242", id);
        Assert.Equal(100, avatar.width);
        Assert.Equal(100, avatar.height);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "4242.png")), "the avatar was not cached");
    }

    // ---- Instantiate and Start ----

    [Fact]
    public void AnInstantiatedDialogViewKeepsItsChildrenAndTheirTextFieldsSoTheGameFillsIt()
    {
        GameScene.BootToSplash();
        cDataManager data = cDataManager.Instance;
        int coins = data._totalCoins;
        data._tapPoints = 250;

        // the view is cResourceController.f_LoadPrefab + Instantiate; cDialogController finds "txt_value" by
        // name and its cTextController (m_TextID from the view) formats the language text
        Assert.True(cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.FREE_GOLD_RECEIVED));
        Engine.Frames(2);

        Assert.Equal("You received 250 coins!", Text("dialog_free_gold_received(Clone)/txt_value"));
        Assert.Equal(coins + 250, data._totalCoins);
        Assert.Equal(0, data._tapPoints);
    }

    [Fact]
    public void TheSettingsButtonsStartBeforeTheDialogSetsTheirSwitches()
    {
        GameScene.BootToSplash();
        // the dialog's buttons become active now; cDialogController's next Update sets their switch animations,
        // which needs each cButtonController's Start (it takes its Animator) to have run first
        Assert.True(cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.SETTING));
        Engine.Frames(2);

        BUTTON_USER_STATE sound = cSoundController.Instance.isStopSFX ? BUTTON_USER_STATE.OFF : BUTTON_USER_STATE.ON;
        BUTTON_USER_STATE music = cSoundController.Instance.isPauseBGMusic ? BUTTON_USER_STATE.OFF : BUTTON_USER_STATE.ON;
        Assert.Equal(sound, Engine.Find("dialog_setting(Clone)/btn4_sound").GetComponent<cButtonController>().userState);
        Assert.Equal(music, Engine.Find("dialog_setting(Clone)/btn4_music").GetComponent<cButtonController>().userState);
        Assert.Empty(Engine.Exceptions);
    }

    // ---- particles and Time ----

    [Fact]
    public void AMonsterHurtParticleStopsAfterItsDurationAndThenTheNextOnePlays()
    {
        GameScene.BootToSplash();
        cEffectController effects = cEffectController.Instance;
        effects.f_Monster_Hurt_Particle_Effect(new Vector2i(100, 100));
        Engine.Frame();
        GameObject particle = Engine.Find("particle_monster_hurt(Clone)");
        Assert.True(particle != null, "no particle");

        // one at a time: a second hurt while it plays adds none
        effects.f_Monster_Hurt_Particle_Effect(new Vector2i(100, 100));
        Engine.Frame();
        Assert.Same(particle, Engine.Find("particle_monster_hurt(Clone)"));

        // the ParticleSystem stops after its 0.5 s; cParticleController calls back and destroys it
        Assert.True(Engine.FramesUntil(() => particle == null, 60), "the particle never stopped");
        effects.f_Monster_Hurt_Particle_Effect(new Vector2i(100, 100));
        Engine.Frame();
        Assert.NotNull(Engine.Find("particle_monster_hurt(Clone)"));
    }
}
