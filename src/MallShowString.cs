/*
 * Plain data record: an amount, name, icon, hash id and DaldedorData reference.
 */
using UnityEngine;
using LitJson;

public class MallShowString
{
    public int amount;
    public string name;
    public string icon;
    public int hashId;


    public DaldedorData _pd;
}
