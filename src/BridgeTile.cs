/*
 * Has no members; it adds only its type to a GameObject.
 */
using UnityEngine;

public class BridgeTile : MonoBehaviour
{
}
