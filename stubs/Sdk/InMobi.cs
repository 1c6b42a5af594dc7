// Stand-in for the InMobi ad SDK for Android (global types): no content. A banner request fails with
// no fill, and no banner is ever shown.
using System;
using System.Collections.Generic;

public enum InMobiAdPosition
{
    BOTTOM
}

public enum InMobiAdSize
{
    IM_320x50
}

public enum IMErrorCode
{
    NO_FILL
}

public static class InMobiAndroid
{
    public static void init(string appId, Dictionary<string, string> requestParams)
    {
    }

    public static void createBanner(InMobiAdPosition position, string appId, InMobiAdSize adSize, int refreshInterval)
    {
        InMobiAndroidManager.RaiseBannerRequestFailed(IMErrorCode.NO_FILL);
    }

    public static void destroyBanner()
    {
    }
}

public static class InMobiAndroidManager
{
    public static event Action onBannerRequestSucceededEvent;
    public static event Action<IMErrorCode> onBannerRequestFailedEvent;

    internal static void RaiseBannerRequestFailed(IMErrorCode error)
    {
        if (onBannerRequestFailedEvent != null)
            onBannerRequestFailedEvent(error);
    }
}
