using Soomla.Store;
using UnityEngine;
using Xunit;

// The shops: rune packs bought through billing, runes spent on coins, energy and extra moves.
public class ShopTests
{
    [Fact]
    public void RunePacksBoughtInTheShopEndUnpaidAndGrantNothing()
    {
        GameScene.BootToWorldMap(GameScene.ReturningPlayer(runes: 7));
        GameScene.Tap("btn1_rune_bar");
        Assert.NotNull(Engine.Find("dialog_buy_rune(Clone)"));

        // billing answers unpaid: no purchase event, no runes, the shop stays
        for (int pack = 0; pack < 5; pack++)
        {
            GameScene.Tap("dialog_buy_rune(Clone)/btn1_buy_rune" + pack);
        }
        Assert.Equal(7, cDataManager.Instance._totalRunes);
        Assert.Equal(DIALOG_TYPE.BUY_MORE_RUNE, cDialogController.Instance.f_Public_GetCurrentDialogType());

        // the store pays (the test's own call), but the server's verification answers unpaid: FAIL_IAP, no runes,
        // and the purchase is kept pending for a later check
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
        Assert.Equal(7, cDataManager.Instance._totalRunes);
        Assert.Equal("7", GameScene.Text("txt_rune_value"));
        Assert.True(cDataManager.Instance.m_PurchaseManager.f_Public_HasItem_SKU(cStoreImplement.MIBETOR_PACK0.ItemId));
    }

    [Fact]
    public void RunesBuyCoinsAndAnEnergyRefillAndTooFewRunesOpenTheRuneShop()
    {
        GameScene.BootToWorldMap(GameScene.ReturningPlayer(runes: 100, energy: 2));
        cDataManager data = cDataManager.Instance;

        GameScene.Tap("btn1_coin_bar");
        GameScene.Tap("dialog_buy_coins(Clone)/btn1_buy0");   // 20 runes -> 500 coins
        Assert.Equal(500, data._totalCoins);
        Assert.Equal(80, data._totalRunes);
        Assert.Equal("500", GameScene.Text("txt_coin_value"));
        Assert.Equal(DIALOG_TYPE.NONE, cDialogController.Instance.f_Public_GetCurrentDialogType());

        GameScene.Tap("btn1_energy_bar");
        GameScene.Tap("dialog_buy_energy(Clone)/btn1_refill");   // 40 runes -> full energy
        Assert.Equal(5, data._totalEnergy);
        Assert.Equal(40, data._totalRunes);
        Assert.Equal("5/5", GameScene.Text("txt_energy_value"));
        Assert.Equal("40", GameScene.Text("txt_rune_value"));

        // 100 runes for 2500 coins: too few, the rune shop opens and nothing changes
        GameScene.Tap("btn1_coin_bar");
        GameScene.Tap("dialog_buy_coins(Clone)/btn1_buy2");
        Assert.Equal(DIALOG_TYPE.BUY_MORE_RUNE, cDialogController.Instance.f_Public_GetCurrentDialogType());
        Assert.Equal(500, data._totalCoins);
        Assert.Equal(40, data._totalRunes);
    }

    [Fact]
    public void RunesBuyFiveMoreMovesWhenALevelRunsOut()
    {
        GameScene.BootToWorldMap(GameScene.ReturningPlayer(won: 15, runes: 25));
        GameScene.Tap("chip_16/chip_0star");
        GameScene.Tap("btn1_play");
        Assert.True(Engine.FramesUntil(GameScene.Idle, 600), "the board never waited for a move");
        OutOfMoves();
        GameScene.Tap("btn1_buy_move_out_of_move");   // 20 runes
        Assert.Equal(5, cDataManager.Instance._totalRunes);
        Assert.True(GameScene.Idle());
        Assert.Equal("5", GameScene.Text("txt_moves_number"));
    }

    // Matches of colours level 16 does not want (it wants 20 purple and 20 green gems) until its 25 moves run out;
    // a swap the board refuses is passed over the next time.
    static void OutOfMoves()
    {
        int skip = 0;
        for (int i = 0; i < 60 && GameScene.Idle(); i++)
        {
            float moves = GS_GamePlay.Instance.m_MoveTimeSupporter.remainMove;
            Matches.PlayAMatch(g => g != GEM_TYPE.PURPLE && g != GEM_TYPE.GREEN, skip);
            Assert.True(Engine.FramesUntil(() => GameScene.Idle() || Engine.Find("dialog_more_move(Clone)") != null, 900), "the board never waited for a move");
            skip = GS_GamePlay.Instance.m_MoveTimeSupporter.remainMove < moves ? 0 : skip + 1;
        }
        Assert.True(Engine.FramesUntil(() => Engine.Find("dialog_more_move(Clone)") != null, 300), "no out-of-moves dialog");
    }
}
