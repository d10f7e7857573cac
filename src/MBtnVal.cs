/// <summary>
/// Value of a move button (MoveButtonVal); no value is named in the code.
/// </summary>
public enum MBtnVal
{
}
