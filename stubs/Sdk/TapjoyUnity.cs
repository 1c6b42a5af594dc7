// Stand-in for the Tapjoy ad SDK (TapjoyUnity): no content. It connects at once (the SDK connects by
// itself when the app starts), but no placement is ever ready, no currency or reward is ever given; a
// content request fails as one with no content does.
namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public delegate void OnConnectSuccessHandler();
        public delegate void OnConnectFailureHandler();
        public delegate void OnOffersResponseHandler();
        public delegate void OnOffersResponseFailureHandler(string error);
        public delegate void OnGetCurrencyBalanceResponseHandler(string currencyName, int balance);
        public delegate void OnSpendCurrencyResponseHandler(string currencyName, int balance);

        // Already connected: a handler added now is told so at once.
        public static event OnConnectSuccessHandler OnConnectSuccess
        {
            add { value(); }
            remove { }
        }
        public static event OnConnectFailureHandler OnConnectFailure;
        public static event OnOffersResponseHandler OnOffersResponse;
        public static event OnOffersResponseFailureHandler OnOffersResponseFailure;
        public static event OnGetCurrencyBalanceResponseHandler OnGetCurrencyBalanceResponse;
        public static event OnSpendCurrencyResponseHandler OnSpendCurrencyResponse;

        // No currency is ever earned: there is no balance to report and none to spend, so neither answers.
        public static void GetCurrencyBalance()
        {
        }

        public static void SpendCurrency(int amount)
        {
        }
    }

    public class TJActionRequest
    {
    }

    public class TJPlacement
    {
        public delegate void OnRequestSuccessHandler(TJPlacement placement);
        public delegate void OnRequestFailureHandler(TJPlacement placement, string error);
        public delegate void OnContentDismissHandler(TJPlacement placement);
        public delegate void OnPurchaseRequestHandler(TJPlacement placement, TJActionRequest request, string productId);
        public delegate void OnRewardRequestHandler(TJPlacement placement, TJActionRequest request, string itemId, int quantity);

        public static event OnRequestSuccessHandler OnRequestSuccess;
        public static event OnRequestFailureHandler OnRequestFailure;
        public static event OnContentDismissHandler OnContentDismiss;
        public static event OnPurchaseRequestHandler OnPurchaseRequest;
        public static event OnRewardRequestHandler OnRewardRequest;

        readonly string m_Name;

        TJPlacement(string name)
        {
            m_Name = name;
        }

        public static TJPlacement CreatePlacement(string name)
        {
            return new TJPlacement(name);
        }

        public bool IsContentReady()
        {
            return false;
        }

        public void RequestContent()
        {
            if (OnRequestFailure != null)
                OnRequestFailure(this, "No content available for placement " + m_Name);
        }

        public void ShowContent()
        {
        }
    }
}
