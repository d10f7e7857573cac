/// <summary>
/// What RenderQCtrl sets the render queue on.
/// </summary>
public enum RQCType
{
    Effect,
    Panel,
    Root,
    UIPanel,
    UITexture,
}
