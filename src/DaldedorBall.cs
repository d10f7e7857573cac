/// <summary>
/// Capture ball; type tells the grades apart.
/// </summary>
public class DaldedorBall : Item
{
	public enum Enums
	{
		Normal,
		Good,
		High,
		Diamond
	}
	public DaldedorBall.Enums type;
}
