/// <summary>
/// Enumerates ad formats, plus a two-value reward type for ads.
/// </summary>
public enum AD_TYPE
{
    BANNER, INTERSTITIAL, VIDEO
}

public enum AdRewardType
{
    NULL, GETREWARD
}
