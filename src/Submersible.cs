/*
 * An item type adding nothing to Item.
 */
using UnityEngine;
public class Submersible : Item
{
}
