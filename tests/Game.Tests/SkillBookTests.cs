using UnityEngine;
using Xunit;

// The skill book (SKILLBOOK): select a skill, equip it, unequip one, upgrade it with coins, and the cloud
// save when the book closes after an upgrade.
public class SkillBookTests
{
    static DIALOG_TYPE Dialog { get { return WorldMapTests.Dialog; } }
    static string Sprite(string path) { return Engine.Find(path).GetComponent<SpriteRenderer>().sprite.name; }
    static string Books { get { return cDataManager.Instance.m_UserSkillDataManager.f_GetDataForSaving(); } }

    // The cloud profile the server stand-in holds for the logged-in player.
    static string CloudProfile()
    {
        return OneServer.Call("/profile?token=" + cServerConnector.Instance.AccessToken + "&filter=" + cServerConnector.Instance._gameName);
    }

    [Fact]
    public void TheBookSelectsEquipsUnequipsAndUpgradesAndClosingItAfterTheCoinShopStillSavesToTheCloud()
    {
        // Rock Missile and Power Thunder unlocked, Rock Missile equipped
        GameScene.BootToWorldMap(GameScene.ReturningPlayer(won: 4, coins: 2200, runes: 100, more: ",\"book_list\":\"0_0_-1_-1_-1_-1_-1_-1_-1_-1|0_-1_-1\"", fb: "1001:Ann"));
        WorldMapTests.LogInFromTheMap();
        GameScene.Tap("btn1_skill_book");
        Assert.Equal(DIALOG_TYPE.SKILLBOOK, Dialog);
        Assert.Equal("skill_013rock_missile1", Sprite("btn6_skill_book0"));
        Assert.Equal("2200", GameScene.Text("txt_196_gold_total"));

        GameScene.Tap("gui_skill_panel1/btn5_lvl_0");   // select: described, and equipped in the free slot
        Assert.Equal("Power Thunder", GameScene.Text("skill_description/gui_skill_description1/txt_skill_title"));
        Assert.Equal("1500 coins", GameScene.Text("gui_skill_description1/txt_202_rune_upgrade"));
        Assert.Equal("skill_010power_thunder1", Sprite("btn6_skill_book1"));
        GameScene.Tap("btn6_skill_book0");   // unequip
        Assert.Equal("skill_022empty2", Sprite("btn6_skill_book0"));
        Assert.Equal("0_0_-1_-1_-1_-1_-1_-1_-1_-1|-1_1_-1", Books);

        GameScene.Tap("btn1_upgrade_enable");   // 1500 coins: level 2
        Assert.Equal("700", GameScene.Text("txt_196_gold_total"));
        Assert.Equal("skill_010power_thunder2", Sprite("btn6_skill_book1"));
        Assert.Equal("0_1_-1_-1_-1_-1_-1_-1_-1_-1|-1_1_-1", Books);

        // the next level costs 3500: the coin shop, closed unbought, back to the book, then the book closed
        GameScene.Tap("btn1_upgrade_enable");
        Assert.Equal(DIALOG_TYPE.BUY_MORE_COIN, Dialog);
        GameScene.Tap("btn1_close");
        Assert.Equal(DIALOG_TYPE.SKILLBOOK, Dialog);
        GameScene.Tap("btn1_close");
        Engine.Frames(10);
        Assert.Equal(DIALOG_TYPE.NONE, Dialog);
        Assert.Contains("\"book_list\":\"0_1_-1_-1_-1_-1_-1_-1_-1_-1|-1_1_-1\"", CloudProfile());
        Assert.Equal("700", GameScene.Text("txt_coin_value"));
        Assert.Empty(Engine.Exceptions);
    }
}
