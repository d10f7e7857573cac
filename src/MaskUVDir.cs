/// <summary>
/// Direction of a creature's mask effect.
/// </summary>
public enum MaskUVDir
{
    Top,
    Down,
    Bottom,
    Left,
    Right,
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight,
}
