/*
 * Serializable exchange row. Clone copies its three int fields into a new instance, so edits to
 * the copy never reach the source.
 */
using UnityEngine;

[System.Serializable]
public class ST_Exchange
{
    public int id;
    public int exchangeId;
    public int amount;

    public ST_Exchange Clone()
    {
        var newST_Exchange = new ST_Exchange();
        newST_Exchange.id = id;
        newST_Exchange.exchangeId = exchangeId;
        newST_Exchange.amount = amount;
        return newST_Exchange;
    }
}
