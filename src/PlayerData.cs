using UnityEngine;

namespace PELNOTEC
{
    /// <summary>
    /// Times the player's round for the analytics sent on death.
    /// </summary>
    public static class PlayerData
    {
        static float startTime;

        public static void StartTime()
        {
            startTime = Time.time;
        }

        /// <summary>
        /// Seconds since StartTime.
        /// </summary>
        public static float FinishTime()
        {
            return Time.time - startTime;
        }
    }
}
