using UnityEngine;
using Xunit;

// Left here for another helper to move.
public class OwnTypesTests
{
    // Sends one request through cServerConnector and runs frames until its network callback answers.
    static RESPONSE_TYPE Send(cRequestDataBase request, out object body)
    {
        RESPONSE_TYPE? type = null;
        object reply = null;
        request.m_CallbackFunc_NetworkControl = (r, t, o) => { type = t; reply = o; };
        cServerConnector.Instance.f_AddRequest(request.m_RequestType, request);
        Assert.True(Engine.FramesUntil(() => type != null, 100), "no answer to " + request.m_RequestType);
        body = reply;
        return type.Value;
    }

    static cRequestDataLogin FacebookLogin(string id, string token)
    {
        return new cRequestDataLogin(false, 0) { m_CredentialType = CREDENTIAL_TYPE.FACEBOOK, m_ID = id, m_Token = token, m_UDID = "udid" };
    }

    [Fact]
    public void ABattleChallengeCarriesItsStakeThroughTheServerToTheDefendersMessages()
    {
        GameScene.BootToSplash();
        object body;
        Assert.Equal(RESPONSE_TYPE.SUCCESS, Send(FacebookLogin("200", "fb-token-200"), out body));   // the defender exists
        Assert.Equal(RESPONSE_TYPE.SUCCESS, Send(FacebookLogin("100", "fb-token-100"), out body));   // the challenger

        RESPONSE_TYPE? sent = null;
        cNetworkController.Instance.f_SendFriendBattle_Request("facebook:200", 3, 1500, BATTLE_GOLD_TYPE.MM2, (r, t, o) => sent = t, new ARGUMENTS());
        Assert.True(Engine.FramesUntil(() => sent != null, 100));
        Assert.Equal(RESPONSE_TYPE.SUCCESS, sent.Value);

        Assert.Equal(RESPONSE_TYPE.SUCCESS, Send(FacebookLogin("200", "fb-token-200"), out body));
        object list = null;
        cNetworkController.Instance.f_GetMessage((r, t, o) => list = o, new ARGUMENTS());
        Assert.True(Engine.FramesUntil(() => list != null, 100));
        cMessageDataManager messages = cDataManager.Instance.m_MessageDataManager;
        messages.f_ParsingMessageFromServer((string)list);

        MESSAGE_INFO challenge = Assert.Single(messages.f_GetAllMessage());
        Assert.Equal(MESSAGE_TYPE.BATTLE_REQUEST, challenge.m_MessageType);
        Assert.Equal(3, challenge.m_Battle_Level);
        Assert.Equal(1500, challenge.m_Battle_EnemyScore);
        Assert.Equal(BATTLE_GOLD_TYPE.MM2, challenge.m_Battle_GoldType);
        Assert.Equal(500, (int)challenge.m_Battle_GoldType);   // the coins the dialogs check and take as the stake
    }
}
