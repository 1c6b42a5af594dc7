// Stand-in for the Soomla Store billing SDK's store items (the virtual items a game's IStoreAssets lists and
// the market purchase type): plain data, no billing.
namespace Soomla.Store
{
    public abstract class VirtualItem
    {
        /// <summary>
        /// Name and description are dropped in this stub; Soomla's VirtualItem keeps them as Name
        /// and Description.
        /// </summary>
        protected VirtualItem(string name, string description, string itemId)
        {
            ItemId = itemId;
        }

        public string ItemId { get; set; }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId)
            : base(name, description, itemId)
        {
        }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId)
        {
        }
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        /// <summary>
        /// currencyAmount and currencyItemId are ignored here; the SDK's pack keeps them as
        /// CurrencyAmount and CurrencyItemId.
        /// </summary>
        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount,
                                   string currencyItemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    public class EquippableVG : VirtualGood
    {
        public EquippableVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    public class UpgradeVG : VirtualGood
    {
        public UpgradeVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    public abstract class PurchaseType
    {
    }

    public class PurchaseWithMarket : PurchaseType
    {
        public PurchaseWithMarket(string productId, double price)
        {
        }
    }
}
