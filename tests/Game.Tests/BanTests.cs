using UnityEngine;
using Xunit;

// Ban and account lock (job 32): the server's ban (/checking_ban, the cloud save's field) and the local rule.
public class BanTests
{
    [Fact]
    public void AUserTheServerBansFindsBattlesAndBossEventsLockedUntilUnbanned()
    {
        SceneOptions device = new SceneOptions { FacebookUser = "100:Ann" };
        GameScene.BootToSplash(device);
        OneServer.SetCloud("100", 0, 0);   // past the tutorial
        Assert.StartsWith("OK", OneServer.Call("/portal_ban_user?pass=admin&facebook_id=100"));
        OneServer.LoginFromSplash();

        GameScene.Tap("btn1_battle");
        Assert.NotNull(Engine.Find("dialog_lock_account(Clone)"));
        Assert.Equal(DIALOG_TYPE.LOCK_ACCOUNT, cDialogController.Instance.f_Public_GetCurrentDialogType());
        cDialogController.Instance.f_CloseCurrentDialog();
        Engine.Frames(2);
        GameScene.Tap("element_01/element_01");
        Assert.Equal(DIALOG_TYPE.LOCK_ACCOUNT, cDialogController.Instance.f_Public_GetCurrentDialogType());

        // unbanned, the next login's /checking_ban clears it (the save is Facebook-backed now: no /profile)
        Assert.StartsWith("OK", OneServer.Call("/portal_unban_user?pass=admin&facebook_id=100"));
        GameScene.BootToSplash(device, sameServer: true);
        GameScene.Tap("gui_splash(Clone)/btn1_playnow");   // a saved Facebook login: Play now logs in
        OneServer.WaitForWorldMap();
        GameScene.Tap("btn1_battle");
        Assert.Equal(DIALOG_TYPE.BATTLE, cDialogController.Instance.f_Public_GetCurrentDialogType());
    }

    [Fact]
    public void TooMuchGoldBeforeLevel21IsTakenForCheatingWhenTheSaveIsRead()
    {
        SceneOptions options = new SceneOptions();
        GameScene.BootToSplash(options);
        Assert.False(cDataManager.Instance._IsBanned);
        // more than 49876 coins before level 21
        cDataManager.Instance.f_AddCoins(49877);
        cDataManager.Instance.f_Public_SaveDataToLocal();
        GameScene.BootToSplash(options);
        Assert.True(cDataManager.Instance._IsBanned);
    }
}
