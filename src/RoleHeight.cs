/*
 * Role height values for normal movement and for riding a bicycle.
 */
using UnityEngine;

public class RoleHeight
{
    public const float normal = 4.6f;
    public const float bicycle = 5.2f;
}
