/// <summary>
/// Bag category of an item: four categories 1..4 in the bag's tab order (labels k8190..k8193). Equipment is
/// the fourth tab (Panel_Backpack drops equipped items from it), Importance (key items) the third; categories
/// 1 and 2 have no name in the code.
/// </summary>
public enum ItemType
{
    Importance = 3,
    Equipment = 4,
}
