namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Corresponds to the java class com.google.analytics.containertag.proto.Serving.Gender
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Values are set explicitly, so reordering members keeps each number.
        /// </summary>
        Unknown = 0,
        Male = 1,
        Female = 2,
    }
}
