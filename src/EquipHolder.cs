/*
 * Serializable holder of an equipment index, a store flag and an equip number.
 */
using System;

[Serializable]
public class EquipHolder
{
    public int index;
    public bool store;
    public int equip;
}
