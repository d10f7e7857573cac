/*
 * Calls UnifiedChange.ResetShader on this object's transform each time it is enabled.
 */
using UnityEngine;

public class ResetShader : MonoBehaviour
{
    void OnEnable()
    {
        UnifiedChange.ResetShader(transform);
    }
}
