using Soomla.Store;

/// <summary>
/// The store's assets for Soomla: the five rune packs sold on the market.
/// An item id is the market SKU the purchase code keys on; the runes are credited by the game
/// itself once a purchase is verified.
/// </summary>
public class cStoreImplement : IStoreAssets
{
	public const string RUNE_CURRENCY_ITEM_ID = "currency_rune";

	public static VirtualCurrencyPack MIBETOR_PACK0 = new VirtualCurrencyPack("20 Runes", "", "com.mibetor.runemania.pack0.99", 20, RUNE_CURRENCY_ITEM_ID, new PurchaseWithMarket("com.mibetor.runemania.pack0.99", 0.99));
	public static VirtualCurrencyPack MIBETOR_PACK1 = new VirtualCurrencyPack("45 Runes", "", "com.mibetor.runemania.pack1.99", 45, RUNE_CURRENCY_ITEM_ID, new PurchaseWithMarket("com.mibetor.runemania.pack1.99", 1.99));
	public static VirtualCurrencyPack MIBETOR_PACK2 = new VirtualCurrencyPack("115 Runes", "", "com.mibetor.runemania.pack4.99", 115, RUNE_CURRENCY_ITEM_ID, new PurchaseWithMarket("com.mibetor.runemania.pack4.99", 4.99));
	public static VirtualCurrencyPack MIBETOR_PACK3 = new VirtualCurrencyPack("240 Runes", "", "com.mibetor.runemania.pack9.99", 240, RUNE_CURRENCY_ITEM_ID, new PurchaseWithMarket("com.mibetor.runemania.pack9.99", 9.99));
	public static VirtualCurrencyPack MIBETOR_PACK4 = new VirtualCurrencyPack("500 Runes", "", "com.mibetor.runemania.pack19.99", 500, RUNE_CURRENCY_ITEM_ID, new PurchaseWithMarket("com.mibetor.runemania.pack19.99", 19.99));

	public int GetVersion()
	{
		return 1;
	}

	public VirtualCurrencyPack[] GetCurrencyPacks()
	{
		return new VirtualCurrencyPack[] { MIBETOR_PACK0, MIBETOR_PACK1, MIBETOR_PACK2, MIBETOR_PACK3, MIBETOR_PACK4 };
	}
}
