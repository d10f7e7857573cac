/// <summary>
/// 杀虫剂
/// </summary>
public class Extinguisher : Item
{
}
