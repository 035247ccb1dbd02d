/*
 * Six screen anchors: the top or bottom edge, or one of the four corners.
 */
namespace GoogleMobileAds.Api
{
    /// <summary>Specifies the position of an ad on the screen.</summary>
    public enum AdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
