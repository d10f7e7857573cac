/// <summary>
/// Build settings read by VersionUpdate.
/// </summary>
public class AppConst
{
    /// <summary>Store lookup address for the release version; empty means no check is made.</summary>
    public static string versionCheckUrl = "";

    /// <summary>This build's version, dotted digits compared part by part with the release version.</summary>
    public const string gameVersion = "2.2.7";
}
