/*
 * Outcomes a purchase can be resolved with; Failure is 0, the default value.
 */
namespace GoogleMobileAds.Api
{
    public enum PurchaseResolutionType
    {
        Failure,
        Success,
        Cancelled,
        InvalidProduct
    }
}
