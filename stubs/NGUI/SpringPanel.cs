// Stand-in for NGUI's SpringPanel: the scroll spring, only enabled or not here.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
}
