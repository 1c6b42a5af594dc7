using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The message box of a Facebook player: battle results, refusals and challenges from friends, claimed, refunded,
// deleted, cleared and refreshed against the server.
public class MessageTests
{
    // A call of the game's own made as Bo (Facebook 200) would from his phone: Bo's session in Ann's game process
    // for the call (as OwnTypesTests' battle challenge does), then Ann's (Facebook 100) again. Gives the answer body.
    static string AsBo(Action<CallBackFunc_Action> call)
    {
        FacebookPlayer.ServerLogin("200");
        RESPONSE_TYPE? answer = null;
        object body = null;
        call((r, t, o) => { answer = t; body = o; });
        Assert.True(Engine.FramesUntil(() => answer != null, 100), "no answer to Bo's call");
        Assert.Equal(RESPONSE_TYPE.SUCCESS, answer.Value);
        FacebookPlayer.ServerLogin("100");
        return body as string;
    }

    [Fact]
    public void BattleMessagesAreClaimedDeletedRefundedRefusedClearedAndRefreshed()
    {
        SceneOptions ann = GameScene.ReturningPlayer(coins: 10, fb: "100:Ann");
        GameScene.BootToSplash(ann);
        cNetworkController net = cNetworkController.Instance;
        FacebookPlayer.ServerLogin("100");   // Ann is known to the server
        AsBo(done => net.f_SendFriendBattle_EnemyWin("facebook:100", 1, 900, 1000, BATTLE_GOLD_TYPE.MM2, done, new ARGUMENTS()));
        AsBo(done => net.f_SendFriendBattle_EnemyLose("facebook:100", 1, 1000, 900, done, new ARGUMENTS()));
        AsBo(done => net.f_SendFriendBattle_Refuse("facebook:100", (int)BATTLE_GOLD_TYPE.MM3, done));
        AsBo(done => net.f_SendFriendBattle_Request("facebook:100", 2, 1200, BATTLE_GOLD_TYPE.FRIEND_AND_MM1, done, new ARGUMENTS()));
        AsBo(done => net.f_SendFriendBattle_Request("facebook:100", 2, 1200, BATTLE_GOLD_TYPE.MM2, done, new ARGUMENTS()));

        FacebookPlayer.LogIn();
        GameScene.Tap("btn1_message");
        Assert.NotNull(Engine.Find("message3/message_battle_request(Clone)"));

        // claim a won battle's prize (950 for a 500 stake), delete a lost one, take back a refused stake (1000)
        Tap("message0/message_result_win(Clone)/btn1_claim_reward");
        Assert.Equal(960, cDataManager.Instance._totalCoins);
        Assert.Equal("960", GameScene.Text("txt_coin_value"));
        Assert.Null(Engine.Find("dialog_message(Clone)"));   // the cloud save after a coin change closes the box
        GameScene.Tap("btn1_message");
        Tap("message0/message_result_lose(Clone)/btn1_delete_message_result_lose");
        Assert.NotNull(Engine.Find("message0/message_refuse_battle(Clone)"));
        Tap("message0/message_refuse_battle(Clone)/btn1_refuse_battle_ok");
        Assert.Equal(1960, cDataManager.Instance._totalCoins);
        GameScene.Tap("btn1_message");

        // refuse one challenge; clear all: the other goes too; Bo is told of both refusals with their stakes
        Tap("message0/message_battle_request(Clone)/dialog_win1/btn1_battle_request_refuse");
        Assert.NotNull(Engine.Find("message0/message_battle_request(Clone)/dialog_win2"));
        Tap("btn1_clear_all");
        Assert.Null(Engine.Find("message_battle_request(Clone)"));
        Assert.Empty(cDataManager.Instance.m_MessageDataManager.f_GetAllMessage());
        string bos = AsBo(done => net.f_GetMessage(done, new ARGUMENTS()));
        Assert.Contains("friend_battle_refuse:100\"", bos);
        Assert.Contains("friend_battle_refuse:500\"", bos);

        // a new message from Bo shows on refresh, alone: the server has deleted the others
        AsBo(done => net.f_SendFriendBattle_EnemyWin("facebook:100", 1, 900, 1000, BATTLE_GOLD_TYPE.FRIEND_AND_MM1, done, new ARGUMENTS()));
        Tap("btn1_refresh");
        Assert.Equal("190 coins", GameScene.Text("message0/message_result_win(Clone)/gui_reward_panel0"));
        Assert.Single(cDataManager.Instance.m_MessageDataManager.f_GetAllMessage());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AMessageWithoutTheReceiversNameOrWithTheRefusersNameInItsBodyParsesAndAnEmptyReplyKeepsTheList()
    {
        cMessageDataManager messages = new cMessageDataManager();
        messages.f_ParsingMessageFromServer("[{\"m_ID\":\"7\",\"m_FromUserID\":\"facebook:100:G\",\"m_FromUserName\":\"Ann\",\"m_Body\":{\"body\":\"ask_friend\"}},"
            + "{\"m_ID\":\"8\",\"m_FromUserID\":\"facebook:200:G\",\"m_FromUserName\":\"Bo\",\"m_ToUserName\":\"Me\",\"m_Body\":{\"body\":\"friend_battle_refuse:1000:Cy\"}}]");

        List<MESSAGE_INFO> list = messages.f_GetAllMessage();
        Assert.Equal(2, list.Count);
        Assert.Equal("Someone", list[0].m_ToUserName);   // no m_ToUserName in the reply
        Assert.Equal(MESSAGE_TYPE.BATTLE_REFUSE, list[1].m_MessageType);
        Assert.Equal(BATTLE_GOLD_TYPE.MM3, list[1].m_Battle_GoldType);
        Assert.Equal("Cy", list[1].m_FromUserName);      // the refuser's name rides in the body

        messages.f_ParsingMessageFromServer("");          // an empty reply keeps the list
        Assert.Equal(2, messages.f_GetAllMessage().Count);
    }

    // A tap, then the frames for the server's answers (each frame waits for the requests before it).
    static void Tap(string name)
    {
        GameScene.Tap(name);
        Engine.Frames(10);
    }
}

// A Facebook player's way in, on one server with other players.
static class FacebookPlayer
{
    // The splash's Facebook button (play now, once the player has logged in before), until the world map has
    // loaded and the server series has ended.
    public static void LogIn()
    {
        GameScene.Tap(Engine.Find("btn1_login_facebook") != null ? "btn1_login_facebook" : "btn1_playnow");
        Assert.True(Engine.FramesUntil(() => cMain.Instance.f_GetGameState() == GAME_STATE.WORLDMAP
            && Engine.Find("btn1_message") != null && cDialogController.Instance.f_Public_GetCurrentDialogType() == DIALOG_TYPE.NONE, 600), "no world map");
        Engine.Frames(30);
        Assert.True(FB.IsLoggedIn);
    }

    // A Facebook login through cServerConnector, run until the server answers: the server then knows the user,
    // and the game's next requests carry that user's session.
    public static void ServerLogin(string facebookId)
    {
        object body;
        Assert.Equal(RESPONSE_TYPE.SUCCESS, GameScene.Send(GameScene.FacebookLogin(facebookId, "token-" + facebookId), out body));
    }
}
