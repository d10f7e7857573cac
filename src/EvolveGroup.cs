/*
 * Serializable group id paired with a list of integers.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class EvolveGroup
{
    public int groupId;

    public List<int> data = new List<int>();
}
