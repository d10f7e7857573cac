/*
 * Asset holding the exchange table. GetExchange returns a clone of the first row with the given
 * id, or null when no row matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class ST_ExchangeDataMgr : ScriptableObject
{
    [SerializeField]
    private ST_ExchangeDataMgr mgr;

    [SerializeField]
    private List<ST_Exchange> st_ExchangeList;

    public ST_Exchange GetExchange(int id)
    {
        if (st_ExchangeList != null)
            for (int i = 0; i < st_ExchangeList.Count; i++)
                if (st_ExchangeList[i].id == id) return st_ExchangeList[i].Clone();
        return null;
    }

    public List<ST_Exchange> GetExchangeList()
    {
        var list = new List<ST_Exchange>();
        // AddRange copies references, so the rows in the returned list are the asset's own
        // objects, not clones.
        list.AddRange(st_ExchangeList);
        return list;
    }
}
