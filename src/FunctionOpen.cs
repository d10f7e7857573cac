using UnityEngine;

/// <summary>
/// Added by InstanceHolder beside the data managers; Init is its only entry.
/// </summary>
public class FunctionOpen : MonoBehaviour
{
    public void Init()
    {
    }
}
