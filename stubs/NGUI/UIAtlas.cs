// Stand-in for NGUI's UIAtlas: a named sprite atlas (no sprites held).
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
