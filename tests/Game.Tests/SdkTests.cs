using System.Collections.Generic;
using Soomla.Store;
using UnityEngine;
using Xunit;

// Left here for another helper to move.
public class SdkTests
{
    [Fact]
    public void AServerMessageListParsesWithItsOptionalFieldsMissing()
    {
        cMessageDataManager messages = new cMessageDataManager();
        messages.f_ParsingMessageFromServer("[{\"m_ID\":\"7\",\"m_FromUserID\":\"facebook:100:G\",\"m_FromUserName\":\"Ann\",\"m_Body\":{\"body\":\"ask_friend\"}},"
            + "{\"m_ID\":\"8\",\"m_FromUserID\":\"facebook:200:G\",\"m_FromUserName\":\"Bo\",\"m_ToUserName\":\"Me\",\"m_Body\":{\"body\":\"friend_battle_refuse:1000:Cy\"}}]");

        List<MESSAGE_INFO> list = messages.f_GetAllMessage();
        Assert.Equal(2, list.Count);
        Assert.Equal(MESSAGE_TYPE.REQUEST_ENERGY, list[0].m_MessageType);
        Assert.Equal("7", list[0].m_MessageID);
        Assert.Equal("Ann", list[0].m_FromUserName);
        Assert.Equal("Someone", list[0].m_ToUserName);   // no m_ToUserName in the reply
        Assert.Equal(MESSAGE_TYPE.BATTLE_REFUSE, list[1].m_MessageType);
        Assert.Equal(BATTLE_GOLD_TYPE.MM3, list[1].m_Battle_GoldType);
        Assert.Equal("Cy", list[1].m_FromUserName);      // the refuser's name rides in the body
        Assert.Equal("Me", list[1].m_ToUserName);

        messages.f_ParsingMessageFromServer("");          // an empty reply keeps the list
        Assert.Equal(2, messages.f_GetAllMessage().Count);
    }

    [Fact]
    public void ARunePackBoughtInTheShopEndsUnpaid()
    {
        GameScene.BootToSplash();
        int runes = cDataManager.Instance._totalRunes;
        // the shop the world map's rune bar opens (a new player's map is held by the chip-1 tutorial)
        Assert.True(cDialogController.Instance.f_ShowDialog(DIALOG_TYPE.BUY_MORE_RUNE));
        Engine.Frames(2);

        // billing answers unpaid: no purchase event, no runes
        Assert.True(Engine.Tap("dialog_buy_rune(Clone)/btn1_buy_rune0"));
        Engine.Frames(MainScene.ClickFrames);
        Assert.Equal(runes, cDataManager.Instance._totalRunes);
        Assert.Equal(DIALOG_TYPE.BUY_MORE_RUNE, cDialogController.Instance.f_Public_GetCurrentDialogType());

        // the store pays (the test's own call), but the server's verification answers unpaid: FAIL_IAP, no runes
        StoreInventory.TestPaysPurchases = true;
        try
        {
            Assert.True(Engine.Tap("dialog_buy_rune(Clone)/btn1_buy_rune0"));
            Assert.True(Engine.FramesUntil(() => Engine.Find("dialog_failed_iap(Clone)") != null, 100), "no FAIL_IAP dialog");
        }
        finally
        {
            StoreInventory.TestPaysPurchases = false;
        }
        Engine.Frames(MainScene.ClickFrames);
        Assert.Equal(runes, cDataManager.Instance._totalRunes);
        Assert.Equal(DIALOG_TYPE.FAIL_IAP, cDialogController.Instance.f_Public_GetCurrentDialogType());
    }
}
