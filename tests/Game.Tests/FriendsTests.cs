using System.IO;
using UnityEngine;
using Xunit;

// Facebook friends: asking them for energy, answering, and inviting.
public class FriendsTests
{
    [Fact]
    public void AFriendAskedForEnergyGivesOneOfHisAndTheAskerGetsIt()
    {
        SceneOptions ann = GameScene.ReturningPlayer(energy: 3, fb: "100:Ann");
        SceneOptions bo = GameScene.ReturningPlayer(fb: "200:Bo");

        // Ann's phone; Bo is known to the server, so Ann's login makes him her friend
        GameScene.BootToSplash(ann);
        FacebookPlayer.ServerLogin("200");
        FacebookPlayer.LogIn();
        GameScene.Tap("btn1_energy_bar");
        GameScene.Tap("dialog_buy_energy(Clone)/btn1_askmore");
        Assert.Equal("Player 200", GameScene.Text("gui_friend_panel0/txt_005_player_name"));
        Assert.Null(Engine.Find("gui_friend_panel1"));
        GameScene.Tap("gui_friend_panel0/btn1_choose");
        Assert.NotNull(Engine.Find("gui_friend_panel0/btn1_choose/gui_check"));
        GameScene.Tap("dialog_ask_friend(Clone)/btn1_ask");
        Engine.Frames(10);
        GameScene.Tap("btn1_energy_bar");
        GameScene.Tap("dialog_buy_energy(Clone)/btn1_askmore");
        GameScene.Tap("dialog_ask_friend(Clone)/btn1_ask_all");
        Engine.Frames(10);

        // the invite goes out through Facebook's app request
        StringWriter log = new StringWriter();
        Engine.Log = log;
        GameScene.Tap("btn1_invite_friend");
        Assert.Contains("FB.AppRequest", log.ToString());
        Assert.Equal(DIALOG_TYPE.NONE, cDialogController.Instance.f_Public_GetCurrentDialogType());

        // Bo's phone: he gives one of his energy and turns the second ask down
        GameScene.BootToSplash(bo, sameServer: true);
        FacebookPlayer.LogIn();
        GameScene.Tap("btn1_message");
        Assert.Equal("Player 100 asks you for energy.", GameScene.Text("message0/message_energy_request(Clone)/txt_005_player_name"));
        Assert.NotNull(Engine.Find("message1/message_energy_request(Clone)"));   // asked twice: chosen, then all
        GameScene.Tap("message0/message_energy_request(Clone)/btn1_yes_message_energy_request");
        Engine.Frames(10);
        GameScene.Tap("btn1_message");   // the save after the energy change closed the box
        GameScene.Tap("message0/message_energy_request(Clone)/btn1_no_message_energy_request");
        Engine.Frames(10);
        Assert.Equal(4, cDataManager.Instance._totalEnergy);
        Assert.Null(Engine.Find("message_energy_request(Clone)"));

        // Ann's phone again: she takes the one given
        GameScene.BootToSplash(ann, sameServer: true);
        FacebookPlayer.LogIn();
        Assert.Equal(3, cDataManager.Instance._totalEnergy);
        GameScene.Tap("btn1_message");
        GameScene.Tap("message0/message_get_energy(Clone)/btn1_ok_message_get_energy");
        Engine.Frames(10);
        Assert.Equal(4, cDataManager.Instance._totalEnergy);
        Assert.Equal("4/5", GameScene.Text("txt_energy_value"));
        Assert.Empty(Engine.Exceptions);
    }
}
