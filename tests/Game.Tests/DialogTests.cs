/*
 * Boots the scene to its splash and drives cDialogController directly instead of through taps. The
 * first test shows each dialog type in turn, checks that a second show is refused while it is
 * open, that its view appears as a clone, and that closing clears both the view and the current
 * type. The second gives the player pending ad points and checks the free-gold dialog turns them
 * into coins.
 */
using UnityEngine;
using Xunit;

// The dialogs: one open at a time, each its own view, filled by cDialogController.
public class DialogTests
{
    [Fact]
    public void EachDialogTypeOpensItsOwnViewAndOnlyOneAtATime()
    {
        GameScene.BootToSplash();
        cDialogController dialogs = cDialogController.Instance;
        // Each dialog type is paired with the name of the prefab its view is built from; Unity
        // names the instantiated copy with "(Clone)" appended, which is what the lookups search
        // for.
        var views = new[] {
            (DIALOG_TYPE.BUY_MORE_COIN, "dialog_buy_coins"), (DIALOG_TYPE.RETRY_CONFIRM, "dialog_exit_level"),
            (DIALOG_TYPE.FAIL_IAP, "dialog_failed_iap"), (DIALOG_TYPE.LOCK_ACCOUNT, "dialog_lock_account") };
        foreach (var (type, view) in views)
        {
            Assert.True(dialogs.f_ShowDialog(type), type.ToString());
            Assert.False(dialogs.f_ShowDialog(DIALOG_TYPE.EXIT_GAME));
            // Two frames let the view be built before it is looked up; the close below waits the
            // same before expecting it gone.
            Engine.Frames(2);
            Assert.NotNull(Engine.Find(view + "(Clone)"));
            Assert.Equal(type, dialogs.f_Public_GetCurrentDialogType());
            dialogs.f_CloseCurrentDialog();
            Engine.Frames(2);
            Assert.Null(Engine.Find(view + "(Clone)"));
            Assert.Equal(DIALOG_TYPE.NONE, dialogs.f_Public_GetCurrentDialogType());
        }
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AdPointsArePaidAsCoinsAndTheFreeGoldDialogShowsThem()
    {
        GameScene.BootToSplash();
        cDataManager data = cDataManager.Instance;
        int coins = data._totalCoins;
        // Set straight on the data, so showing the dialog must pay exactly 250 coins and leave the
        // points at 0.
        data._tapPoints = 250;

        Assert.True(cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.FREE_GOLD_RECEIVED));
        Engine.Frames(2);

        Assert.Equal("You received 250 coins!", GameScene.Text("dialog_free_gold_received(Clone)/txt_value"));
        Assert.Equal(coins + 250, data._totalCoins);
        Assert.Equal(0, data._tapPoints);
    }
}
