/// <summary>
/// Item tagged only by TType; ItemMgr registers one per tag.
/// </summary>
public class TaskItem : Item
{
	public enum TType
	{
		Goods,
		CastIron,
		NotePage,
		ModelWeiget,
		Earrings,
		Shoe,
		Card,
		Rose,
		Widget
	}
	public TaskItem.TType tType;
}
