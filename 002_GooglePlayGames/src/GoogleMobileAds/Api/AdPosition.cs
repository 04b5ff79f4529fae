namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Corresponds to the java class GoogleMobileAds.com.google.enums.AdPosition
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Only top and bottom banner placements are offered.
        /// </summary>
        Top,
        Bottom,
    }
}
