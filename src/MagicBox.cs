/*
 * Declares an item type that adds no members to Item.
 */
using UnityEngine;
public class MagicBox : Item
{
}
