/*
 * Makes a one-use gift code through the test server's admin portal, then opens the gift-code
 * dialog from the world map's settings and sends codes through it. Send types on the on-screen
 * keyboard, taps send and waits for the "connecting" indicator to go, so the result can be read
 * from the invalid text or the reward dialog. The player starts with 2 coins and 1 rune; a good
 * code must pay once, while empty, wrong and reused codes change nothing.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;
using Xunit;

// Gift codes: the settings' gift-code dialog, typed on the on-screen keyboard and checked by the server.
public class GiftCodeTests
{
    // One code for 300 coins and 12 runes, made through the server's admin portal call as an admin would.
    static string NewGiftCode()
    {
        // Start and end are both today's date, written day-month-year without zero padding.
        string today = DateTime.Now.Day + "-" + DateTime.Now.Month + "-" + DateTime.Now.Year;
        string reply = OneServer.Portal("/generate_giftcode", new Dictionary<string, string> {
            ["pass"] = "admin", ["game_name"] = "Puzzle Monsters", ["platform_name"] = "Android", ["start_date"] = today,
            ["end_date"] = today, ["code_count"] = "1", ["campain_name"] = "test", ["embed_data"] = "{\"total_gold\":300,\"total_runes\":12}",
        });
        using JsonDocument json = JsonDocument.Parse(reply);
        // The portal's JSON answer lists the created codes under gift_codes; with code_count 1 the
        // first entry is the only one.
        return json.RootElement.GetProperty("gift_codes")[0].GetString();
    }

    static void Send(string typed)
    {
        // A null TYPED skips the keyboard, so send is tapped with the field left as it is.
        if (typed != null)
        {
            GameScene.Tap("btn1_enter_new");
            Engine.KeyboardText(typed);
        }
        Engine.Frames(2);
        GameScene.Tap("btn1_send_gift_code");
        Assert.True(Engine.FramesUntil(() => Engine.Find("connecting") == null, 60), "no answer to the gift code");
    }

    [Fact]
    public void AGoodGiftCodePaysItsCoinsAndRunesOnceAndAWrongOrEmptyOneNothing()
    {
        GameScene.BootToWorldMap(GameScene.ReturningPlayer(coins: 2, runes: 1));
        string code = NewGiftCode();
        cDataManager data = cDataManager.Instance;

        GameScene.Tap("btn1_setting");
        GameScene.Tap("dialog_setting(Clone)/btn1_gift_code");
        Assert.NotNull(Engine.Find("dialog_gift_code(Clone)"));

        // nothing typed (empty): the send is ignored
        Send(null);
        // No indicator is left and no invalid text shows, so an empty field gives no error at all.
        Assert.Null(Engine.Find("connecting"));
        Assert.Null(Engine.Find("text_invalid"));

        Send("WRONGCODE");
        // The rejected text stays in the field after the answer.
        Assert.Equal("WRONGCODE", GameScene.Text("txt_gift"));
        Assert.NotNull(Engine.Find("dialog_gift_code(Clone)/text_invalid"));

        Send(code);
        Assert.NotNull(Engine.Find("dialog_get_gift(Clone)"));
        GameScene.Tap("btn1_claim_reward_giftcode");
        // 2 coins plus 300 make 302 and 1 rune plus 12 make 13, checked in the data and in the top
        // bar's texts.
        Assert.Equal(302, data._totalCoins);
        Assert.Equal(13, data._totalRunes);
        Assert.Equal("302", GameScene.Text("txt_coin_value"));
        Assert.Equal("13", GameScene.Text("txt_rune_value"));

        // the same code again: used
        GameScene.Tap("btn1_setting");
        GameScene.Tap("dialog_setting(Clone)/btn1_gift_code");
        // The reopened dialog starts without the earlier invalid text, so the next check sees only
        // the reused code's answer.
        Assert.Null(Engine.Find("text_invalid"));
        Send(code);
        Assert.NotNull(Engine.Find("dialog_gift_code(Clone)/text_invalid"));
        Assert.Equal(302, data._totalCoins);
        Assert.Equal(13, data._totalRunes);
    }
}
