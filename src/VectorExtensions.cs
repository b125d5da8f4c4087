/*
 * Return a Vector3 equal to the given one except for one coordinate; Vector3 is a struct, so each
 * method changes its own copy and the caller's vector stays as it was.
 */
using UnityEngine;

namespace SAL
{
    /// <summary>
    /// Copies of a vector with one coordinate replaced.
    /// </summary>
    public static class VectorExtensions
    {
        public static Vector3 ChangeX(this Vector3 vector, float x)
        {
            vector.x = x;
            return vector;
        }

        public static Vector3 ChangeY(this Vector3 vector, float y)
        {
            vector.y = y;
            return vector;
        }

        public static Vector3 ChangeZ(this Vector3 vector, float z)
        {
            vector.z = z;
            return vector;
        }
    }
}
