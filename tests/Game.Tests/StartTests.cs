using System;
using System.IO;
using UnityEngine;
using Xunit;

// The start: splash screen (job 1), play as a guest (job 2), exit the game (job 7).
public class StartTests
{
    [Fact]
    public void StartReachesTheSplashThroughTheLoadingStates()
    {
        GameScene.Boot();
        Engine.Frames(120);

        Assert.Equal(GAME_STATE.SPLASHSCREEN, cMain.Instance.f_GetGameState());
        Assert.Equal("Play now", GameScene.Text("gui_splash(Clone)/btn1_playnow/txt_playnow"));
        Assert.Equal("Login with Facebook", GameScene.Text("gui_splash(Clone)/btn1_login_facebook/txt_login_facebook"));
        Assert.Null(Engine.Find("gui_loading"));
        Assert.Empty(Engine.Exceptions);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PlayNowTakesTheServersClockAndLeadsAGuestToTheWorldMap()
    {
        GameScene.BootToSplash();
        cDataManager data = cDataManager.Instance;
        data.f_Public_Calculate_Delta_Time_From_Server("2001-01-01 00:00:00");   // a clock far off
        Assert.True(Math.Abs((data.f_GetCurrentServerDateTime() - DateTime.Now).TotalDays) > 365);

        GameScene.Tap("gui_splash(Clone)/btn1_playnow");
        Assert.True(cDialogController.Instance.f_Public_GetCurrentDialogType() == DIALOG_TYPE.CONNECTING_TO_SERVER
            || cMain.Instance.f_GetGameState() == GAME_STATE.WORLDMAP, "the click did not reach GS_SplashScreen");
        Assert.True(Engine.FramesUntil(() => Engine.Find("gui_worldmap(Clone)/chip_01") != null, 300), "no world map");

        // the guest series (/get_time first) set the game's server clock; no login, not offline
        Assert.True(Math.Abs((data.f_GetCurrentServerDateTime() - DateTime.Now).TotalSeconds) < 5, "the server clock was not applied");
        Assert.False(cNetworkController.Instance._IsOfflineMode);
        Assert.False(cNetworkController.Instance.f_Public_IsLogIn());
        Assert.Equal(DATA_EXTEND_TYPE.LOCAL, data._extendDataType);
        Assert.Equal("5/5", GameScene.Text("btn1_energy_bar/txt_energy_value"));
        Assert.Null(Engine.Find("gui_splash(Clone)"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheBackKeyAsksBeforeExitingAndTheExitSavesAndQuits()
    {
        SceneOptions options = new SceneOptions();
        GameScene.BootToSplash(options);
        Engine.Frames(10);   // the splash handles keys once it has loaded

        // the exit dialog's close button (its click goes to cDialogController) destroys the view; the game goes on
        Engine.KeyDown(KeyCode.Escape);
        Engine.Frames(MainScene.ClickFrames);
        GameObject dialog = Engine.Find("dialog_exit_game(Clone)");
        Assert.True(dialog != null, "no exit dialog");
        GameScene.Tap("dialog_exit_game(Clone)/btn1_close");
        Assert.True(dialog == null, "the closed dialog still exists");
        Assert.Equal(DIALOG_TYPE.NONE, cDialogController.Instance.f_Public_GetCurrentDialogType());
        Assert.False(Engine.QuitRequested);

        // confirmed: the local save is written, then the application quits
        Assert.False(File.Exists(options.PlayerPrefsPath));
        Engine.KeyDown(KeyCode.Escape);
        Engine.Frames(MainScene.ClickFrames);
        GameScene.Tap("dialog_exit_game(Clone)/btn1_exit_game_confirm");
        Assert.True(Engine.QuitRequested);
        Assert.Contains("com.mibetor.puzzle", File.ReadAllText(options.PlayerPrefsPath));
    }
}
