/*
 * Comparer that orders DaldedorDataInDB entries by ascending hashId.
 */
using System;
using System.Collections.Generic;

public class HashIdLowToHighSort : IComparer<DaldedorDataInDB>
{
    public int Compare(DaldedorDataInDB x, DaldedorDataInDB y)
    {
        return x.hashId.CompareTo(y.hashId);
    }
}
