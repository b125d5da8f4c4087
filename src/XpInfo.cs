using UnityEngine;

/// <summary>
/// What a pickup on the water is worth; a ship pickup's xp is set when the ship sinks.
/// </summary>
public class XpInfo : MonoBehaviour
{
    public EnumManager.XpType xpType;
    public int xp;
}
