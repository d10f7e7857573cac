// Stand-in for NGUI's UIButtonColor: the base of UIButton.
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
}
