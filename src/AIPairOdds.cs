using System.Collections.Generic;
using System;

[Serializable]
public class AIPairOdds
{
    /// <summary>
    /// odds holds percentages indexed by pole tier: 0 shabby, 1 nice, 2 best.
    /// </summary>
    public int aiId;

    public List<int> odds = new List<int>();
}
