/*
 * Declares an item type that adds nothing beyond Item and an empty constructor.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class Bicycle : Item
{
    public Bicycle()
    {
    }


}
