/// <summary>
/// Payment kind of an item (ItemDataInDB); no value is named in the code.
/// </summary>
public enum PayType
{
}
