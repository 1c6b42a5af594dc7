using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartReachesTheSplashThroughTheLoadingStatesAndEscapeOpensTheExitDialog()
    {
        GameScene.Boot();
        Engine.Frames(120);

        Assert.Equal(GAME_STATE.SPLASHSCREEN, cMain.Instance.f_GetGameState());
        Assert.NotNull(Engine.Find("gui_splash(Clone)/btn1_playnow"));
        Assert.NotNull(Engine.Find("gui_splash(Clone)/btn1_login_facebook"));
        Assert.Null(Engine.Find("gui_loading"));
        Assert.Empty(Engine.Exceptions);
        Assert.Empty(Engine.Errors);

        Engine.KeyDown(KeyCode.Escape);
        Engine.Frames(MainScene.ClickFrames);
        Assert.NotNull(Engine.Find("dialog_exit_game(Clone)"));
    }
}
