/*
 * Declares an item type with no members of its own.
 */
using UnityEngine;
public class StoneBreaker : Item
{
}
