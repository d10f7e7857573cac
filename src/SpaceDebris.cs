/*
 * An item type that declares nothing beyond Item.
 */
using UnityEngine;
public class SpaceDebris : Item
{
}
