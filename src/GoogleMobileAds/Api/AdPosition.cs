/*
 * Seven anchors, Top at 0 through Center at 6; the default value is Top.
 */
namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The position at which an AdView should be placed on the screen.
    /// </summary>
    public enum AdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center
    }
}
