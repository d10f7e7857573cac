/// <summary>
/// 进化纹章
/// </summary>
public class Emblem : Item
{
}
