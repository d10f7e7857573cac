/*
 * Declares an item type that adds nothing beyond Item and an empty constructor.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;


public class Aircraft : Item//飞翔机
{
    public Aircraft()
    {


    }
}
