/// <summary>
/// Item subclass that declares no members of its own.
/// </summary>
public class TimeHourglass : Item
{
}
