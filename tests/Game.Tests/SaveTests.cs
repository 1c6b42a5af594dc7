using UnityEngine;
using Xunit;

// The saves: local (PlayerPrefs, job 33) and the cloud save of a Facebook user (job 34).
public class SaveTests
{
    [Fact]
    public void TheLocalSaveWrittenOnPauseAndOnQuitIsLoadedByTheNextStart()
    {
        SceneOptions options = new SceneOptions();   // Boot fills in its PlayerPrefs path; the restarts reuse it
        GameScene.BootToWorldMap(options);
        cDataManager data = cDataManager.Instance;
        data.f_AddCoins(250);
        data.m_StarManager.f_SetStarAtLevel(0, STAR_TYPE.STAR_3);
        data.m_StarManager.f_SetStarAtLevel(1, STAR_TYPE.STAR_1);
        Engine.Pause(true);   // cMain.OnApplicationPause(true) saves on the world map

        GameScene.BootToWorldMap(options);
        Assert.Equal("250", GameScene.Text("btn1_coin_bar/txt_coin_value"));
        data = cDataManager.Instance;
        Assert.Equal(STAR_TYPE.STAR_3, data.m_StarManager.f_GetStarAtLevel(0));
        Assert.Equal(STAR_TYPE.STAR_1, data.m_StarManager.f_GetStarAtLevel(1));
        data.f_AddCoins(100);
        Engine.Quit();        // cMain.OnApplicationQuit saves too

        GameScene.BootToWorldMap(options);
        Assert.Equal("350", GameScene.Text("btn1_coin_bar/txt_coin_value"));
    }

    [Fact]
    public void AFacebookUsersSpendIsSavedToTheCloudAndLoadedOnAnotherDevice()
    {
        GameScene.BootToSplash(new SceneOptions { FacebookUser = "100:Ann" });
        OneServer.SetCloud("100", 1234, 100);   // an earlier save, past the tutorial
        OneServer.LoginFromSplash();
        Assert.Equal("100", GameScene.Text("btn1_rune_bar/txt_rune_value"));

        // an energy refill costs 40 runes and saves (/set_profile)
        GameScene.Tap("btn1_energy_bar");
        GameScene.Tap("btn1_refill");
        Assert.Equal("60", GameScene.Text("btn1_rune_bar/txt_rune_value"));
        Assert.True(Engine.FramesUntil(() => cDialogController.Instance.f_Public_GetCurrentDialogType() == DIALOG_TYPE.NONE, 100), "the save never ended");

        // another device: the login loads the cloud save (/profile)
        GameScene.BootToSplash(new SceneOptions { FacebookUser = "100:Ann" }, sameServer: true);
        OneServer.LoginFromSplash();
        Assert.Equal("60", GameScene.Text("btn1_rune_bar/txt_rune_value"));
        Assert.Equal("1234", GameScene.Text("btn1_coin_bar/txt_coin_value"));
    }
}
