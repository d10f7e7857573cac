/// <summary>
/// How a skill's buff target is chosen; Default is 0.
/// </summary>
public enum TargetSelectType
{
    Default = 0,
    Auto,
}
