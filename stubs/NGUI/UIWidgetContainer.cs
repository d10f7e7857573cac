// Stand-in for NGUI's UIWidgetContainer: the base of tables, grids, buttons and sliders.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}
