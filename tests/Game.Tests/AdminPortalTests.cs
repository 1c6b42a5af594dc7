using System;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// The admin portal (cServerSettings, `--scene admin`): its password, the boss settings' check-out and commit,
// gift codes and bans, against the server stand-in the next player's game then reads.
public class AdminPortalTests
{
    static string Log() { return Engine.DescribeScene(); }

    static void Gui(string label) { Engine.GuiClick(label); Engine.Frames(2); }
    static void Type(string field, string text) { Engine.GuiType(field, text); Engine.Frames(2); }

    static void Replied(string text)
    {
        Assert.True(Engine.FramesUntil(() => Log().Contains(text), 100), "no \"" + text + "\" in\n" + Log());
    }

    // A project of its own: the Data files copied (the portal writes its check-outs there), the views shared.
    static string CopyProject()
    {
        string real = Engine.AssetsPath;
        string assets = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"), "Assets");
        Directory.CreateDirectory(Path.Combine(assets, "Data", "ServerSettings"));
        foreach (string f in Directory.GetFiles(Path.Combine(real, "Data"), "*", SearchOption.AllDirectories))
            File.Copy(f, Path.Combine(assets, Path.GetRelativePath(real, f)));
        Directory.CreateSymbolicLink(Path.Combine(assets, "Resources"), Path.Combine(real, "Resources"));
        return assets;
    }

    [Fact]
    public void TheAdminCommitsAnEditedCheckOutMakesGiftCodesAndBansAndTheNextPlayersMapShowsTheEdit()
    {
        string assets = CopyProject();
        string checkout = Path.Combine(assets, "Data", "ServerSettings", "element_map_settings.txt");
        string shipped = File.ReadAllText(checkout);
        Engine.AssetsPath = assets;
        try
        {
            GameScene.Boot(new SceneOptions { Scene = "admin" });
            Engine.Frames(2);

            // a wrong password: the server refuses, nothing is written
            Type("Administrator Password :", "guess");
            Gui("Boss Setting");
            Gui("Check out");
            Replied("Wrong password");
            Assert.Equal(shipped, File.ReadAllText(checkout));

            // the right one: commit the shipped settings, check them out, edit the file, commit it
            Gui("Back To Main Menu");
            Type("Administrator Password :", "admin");
            Gui("Boss Setting");
            Gui("Commit");
            Replied("OK: element map settings saved");
            Gui("Clear Logs");
            Gui("Check out");
            Replied("Done!");
            JsonNode settings = JsonNode.Parse(File.ReadAllText(checkout));
            Assert.Equal("element_01", (string)settings["ELEMENT1"]["N"]);
            settings["ELEMENT1"]["TD"] = "Holiday";   // no day: never open
            settings["ELEMENT2"]["TA"] = "0";         // every day, all day
            settings["ELEMENT2"]["TE"] = 1440;
            settings["ELEMENT2"]["TD"] = "Monday,Tuesday,Wednesday,Thursday,Friday,Saturday,Sunday";
            settings["ELEMENT1"]["GR"] = 999;         // a fee that holds the wrong-password code
            File.WriteAllText(checkout, settings.ToJsonString());
            Gui("Clear Logs");
            Gui("Commit");
            Replied("OK: element map settings saved");
            File.WriteAllText(checkout, shipped);
            Gui("Clear Logs");
            Gui("Check out");
            Replied("Done!");
            Assert.Equal(999, (int)JsonNode.Parse(File.ReadAllText(checkout))["ELEMENT1"]["GR"]);

            // gift codes: two codes of 100 coins and 5 runes, written to the portal's file
            Gui("Back To Main Menu");
            Gui("Gift Code Management");
            Type("Event Name:#2", "winter");
            Type("Gold :", "100");
            Type("Runes :", "5");
            Type("Total:", "2");
            Gui("Generate");
            Replied("Done!");
            JsonNode codes = JsonNode.Parse(File.ReadAllText(Path.Combine(assets, "Data", "ServerSettings", "giftcode.txt")));
            Assert.Equal("winter", (string)codes["campain_name"]);
            Assert.Equal(2, codes["gift_codes"].AsArray().Count);

            // a ban by Facebook id
            Gui("Back To Main Menu");
            Gui("Ban Users Management");
            Type("FacebookID:", "4242");
            Gui("Ban User");
            Replied("Done!");
            Assert.Equal("OK: user banned", File.ReadAllText(Path.Combine(assets, "Data", "ServerSettings", "userban.txt")));

            // the next player, on the same server: the edited boss events on the world map
            GameScene.BootToSplash(null, sameServer: true);
            GameScene.Tap("btn1_playnow");
            Assert.True(Engine.FramesUntil(() => Engine.Find("element_02/element_02/txt_info") != null, 300), "element_02 not open");
            Assert.Equal("Boss event open!", GameScene.Text("element_02/element_02/txt_info"));
            Assert.Null(Engine.Find("element_01/element_01/txt_info"));
            Assert.Empty(Engine.Exceptions);
        }
        finally
        {
            Engine.AssetsPath = null;
        }
    }
}
