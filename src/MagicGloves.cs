/*
 * An item type with no fields or overrides of its own.
 */
using UnityEngine;
public class MagicGloves : Item
{
}
