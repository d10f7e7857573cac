/// <summary>
/// 弯曲板
/// </summary>
public class ElasticPlate : Item
{
}
