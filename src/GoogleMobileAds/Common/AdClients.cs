/*
 * Defines internal client contracts for ad loaders, banners, native express views and custom
 * native templates. Each view client's methods cover creating a view from an ad unit ID, size and
 * position, loading it with a request, showing, hiding and destroying it. Outcomes come back
 * through the five events rather than return values.
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    #region Interface listing all the methods that must be provided.
    /// <summary>
    /// A loaded custom template arrives through its own event args type, not through plain
    /// EventArgs.
    /// </summary>
    internal interface IAdLoaderClient
    {
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<CustomNativeEventArgs>
          OnCustomNativeTemplateAdLoaded;

        void LoadAd(AdRequest request);
    }
    #endregion

    #region Interface listing all the methods that must be provided.
    internal interface IBannerClient
    {
        event EventHandler<EventArgs> OnAdLoaded;

        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<EventArgs> OnAdOpening;

        event EventHandler<EventArgs> OnAdClosed;

        event EventHandler<EventArgs> OnAdLeavingApplication;

        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        void LoadAd(AdRequest request);

        void ShowBannerView();

        void HideBannerView();

        void DestroyBannerView();
    }
    #endregion

    #region Interface listing all the custom native methods that must be provided.
    /// <summary>
    /// Template assets are looked up by name: GetAvailableAssetNames lists the names, and GetText
    /// and GetImageByteArray take a name as their key. Image data comes back as raw bytes.
    /// </summary>
    internal interface ICustomNativeTemplateClient
    {
        string GetTemplateId();

        byte[] GetImageByteArray(string key);

        List<string> GetAvailableAssetNames();

        string GetText(string key);

        void PerformClick(string assetName);

        void RecordImpression();
    }
    #endregion

    #region Interface listing all the methods that must be provided.
    internal interface INativeExpressAdClient
    {
        event EventHandler<EventArgs> OnAdLoaded;

        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<EventArgs> OnAdOpening;

        event EventHandler<EventArgs> OnAdClosed;

        event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>
        /// Same shape as IBannerClient, so both view kinds follow one calling pattern.
        /// </summary>
        void CreateNativeExpressAdView(string adUnitId, AdSize adSize, AdPosition position);

        void LoadAd(AdRequest request);

        void ShowNativeExpressAdView();

        void HideNativeExpressAdView();

        void DestroyNativeExpressAdView();
    }
    #endregion
}
