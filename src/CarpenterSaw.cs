/*
 * Declares an item type that adds nothing beyond Item and an empty constructor.
 */
using UnityEngine;

public class CarpenterSaw : Item
{


    public CarpenterSaw()
    {
    }
}
