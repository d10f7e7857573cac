/// <summary>
/// Integer codes for scene transitions: 0 to 4 are consecutive, while PlayToLanSys and LanSysToPlay
/// use 22 and 33.
/// </summary>
public class SceneChange
{
    public const int LogoToStart = 0;
    public const int StartToCRole = 1;
    public const int CRoleToPlay = 2;
    public const int PlayToPlay = 3;
    public const int StartToPlay = 4;

    public const int PlayToLanSys = 22;
    public const int LanSysToPlay = 33;
}
