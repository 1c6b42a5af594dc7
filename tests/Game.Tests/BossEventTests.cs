using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Boss events (element levels): the window the server's settings open, the countdown, the fee and the play.
public class BossEventTests
{
    static DIALOG_TYPE Dialog { get { return cDialogController.Instance.f_Public_GetCurrentDialogType(); } }

    [Fact]
    public void AnOpenBossEventCountsDownAndItsPlayTakesTheFeeAndEnergy()
    {
        GameScene.BootToSplash(GameScene.ReturningPlayer());
        // the admin's settings on the server: every event open all day but the third, open for 0 minutes
        int n = 0;
        string settings = Regex.Replace(File.ReadAllText(Path.Combine(Engine.AssetsPath, "Data", "ServerSettings", "element_map_settings.txt")),
            "\"TE\":\\d+,\"TA\":\"[\\d,]*\",\"TD\":\"[A-Za-z,]*\"",
            m => "\"TE\":" + (++n == 3 ? 0 : 1440) + ",\"TA\":\"0\",\"TD\":\"Monday,Tuesday,Wednesday,Thursday,Friday,Saturday,Sunday\"");
        Assert.StartsWith("OK", OneServer.Portal("/set_element_map_setting", new Dictionary<string, string> {
            ["pass"] = "admin", ["value"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(settings)) }));
        GameScene.PlayNow();

        // a guest's world map (one level open): the events in their window are open
        Assert.Equal("Boss event open!", GameScene.Text("element_02/element_02/txt_info"));
        Assert.Null(Engine.Find("element_03/element_03/txt_info"));
        GameScene.Tap("element_03/element_03");
        Assert.Equal(DIALOG_TYPE.NONE, Dialog);

        GameScene.Tap("element_02/element_02");
        Assert.Equal(DIALOG_TYPE.BOSS_EVENT, Dialog);
        int left = Left();
        Engine.Frames(90);   // three seconds
        Assert.InRange(left - Left(), 2, 4);

        // the start dialog asks for the fee
        GameScene.Tap("btn1_play_boss_event");
        Assert.Equal(DIALOG_TYPE.START_BOSS, Dialog);
        Assert.Equal("250 coins", GameScene.Text("btn1_play_boss_event/txt_value"));
        Assert.Empty(Engine.Exceptions);
        // the fee is more than the player has
        GameScene.Tap("btn1_play_boss_event");
        Assert.Equal(DIALOG_TYPE.BUY_MORE_COIN, Dialog);
        GameScene.Tap("btn1_close");

        cDataManager.Instance.f_AddCoins(1000);
        GameScene.Tap("element_02/element_02");
        GameScene.Tap("btn1_play_boss_event");
        GameScene.Tap("btn1_play_boss_event");
        Assert.True(Engine.FramesUntil(GameScene.Idle, 600), "the boss board never waited for a move");
        Assert.Equal(750, cDataManager.Instance._totalCoins);
        Assert.Equal(4, cDataManager.Instance._totalEnergy);
        Assert.Equal(GAMEPLAY_DATA_TYPE.ELEMENT, cDataManager.Instance.m_GameplayDataManager.f_GetGameplayDataType());
        Assert.Equal(1, cDataManager.Instance.m_GameplayDataManager.f_GetPlayingLevel());
        Assert.Empty(Engine.Exceptions);
    }

    // The seconds the boss event dialog shows as left ("Time left: mm : ss").
    static int Left()
    {
        Match m = Regex.Match(GameScene.Text("txt_036_boss_description2"), "(\\d+) : (\\d+)");
        return int.Parse(m.Groups[1].Value) * 60 + int.Parse(m.Groups[2].Value);
    }
}
