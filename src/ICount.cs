/// <summary>
/// Filled by an item's EndSelect callback for the select panel: how many items were used, and whether
/// the gift-pack path was taken.
/// </summary>
public class ICount
{
    public int count;
    public bool isGiftPage;
}
