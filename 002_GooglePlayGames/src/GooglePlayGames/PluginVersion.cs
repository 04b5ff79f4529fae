namespace GooglePlayGames{
  /// <summary>
  /// Compile-time constants: code built against them keeps the values it was compiled with, so
  /// changing them means rebuilding those callers.
  /// </summary>
  public class PluginVersion {
    /**
     * The version of this Google4Unity plugin in integer format.
     * Use for debugging purposes to track the installed version when
     * developers report issues.
     */
    public const int VersionInt = 0x0911;

    /**
     * The version of this Google4Unity plugin in string form.
     * Use for debugging purposes to track the installed version when
     * developers report issues.
     */
    public const string VersionString = "0.9.11";

    /**
     * The min GMS-Core version code that a client must require in
     * Android builds.
     */
    public const long MinGmsCoreVersionCode = 6111000;
  }
}
