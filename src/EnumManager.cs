/*
 * Holds the ship and XP enums and exposes the component statically.
 */
using UnityEngine;

public class EnumManager : MonoBehaviour
{
    public static EnumManager enumManager;

    private void Awake()
    {
        enumManager = this;
    }

    /// <summary>
    /// These values are logged as ints to analytics, so reordering them changes what gets logged.
    /// </summary>
    public enum ShipType
    {
        Raft,
        Sloop,
        Short,
        Flamethrower,
        BaterringRam,
        Medium,
        Fighter,
        Tank,
        Long,
        Catapult,
        Trebuchet,
    }

    public enum XpType
    {
        SmalXp,
        ShipXp,
        Medium,
    }


}
