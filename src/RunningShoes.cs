/*
 * Declares an item type that adds no members to Item.
 */
using UnityEngine;
public class RunningShoes : Item
{
}
