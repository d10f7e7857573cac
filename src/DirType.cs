/// <summary>
/// Direction of a brain-game block.
/// </summary>
public enum DirType
{
    None,
    Left,
    Right,
}
