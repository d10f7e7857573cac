/*
 * Scene-level access to the exchange table. Awake stores this component in Instance, replacing any
 * earlier one. Both lookups log an error and return null or an empty list when the asset field is
 * unset.
 */
using UnityEngine;
using System.Collections.Generic;

public class ST_ExchangeManager : MonoBehaviour
{
    public static ST_ExchangeManager Instance { get; private set; }
    [SerializeField]
    private ST_ExchangeDataMgr mgr;

    void Awake()
    {
        Instance = this;
    }

    public ST_Exchange GetExchange(int id)
    {
        if (mgr == null)
        {
            Debug.LogError("ST_ExchangeDataMgr已丢失");
            return null;
        }
        return mgr.GetExchange(id);
    }

    public List<ST_Exchange> GetExchangeList()
    {
        if (mgr == null)
        {
            Debug.LogError("ST_ExchangeDataMgr已丢失");
            return new List<ST_Exchange>();
        }
        return mgr.GetExchangeList();
    }
}
