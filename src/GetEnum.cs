/*
 * Holds one ship type, settable in the Inspector.
 */
using UnityEngine;

public class GetEnum : MonoBehaviour
{
    public EnumManager.ShipType type;
}
