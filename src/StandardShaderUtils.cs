using UnityEngine;

namespace PELNOTEC
{
    /// <summary>
    /// Switches a standard-shader material between its rendering modes at run time.
    /// </summary>
    public static class StandardShaderUtils
    {
        public enum BlendMode
        {
            Opaque,
            Cutout,
            Fade,
            Transparent
        }

        /// <summary>
        /// Opaque keeps the default render queue; the see-through modes draw after the opaque
        /// geometry, in the transparent queue.
        /// </summary>
        public static void ChangeRenderMode(this Material material, BlendMode blendMode)
        {
            switch (blendMode)
            {
                case BlendMode.Opaque:
                    material.SetOverrideTag("RenderType", "");
                    material.renderQueue = -1;
                    break;
                case BlendMode.Cutout:
                    material.SetOverrideTag("RenderType", "TransparentCutout");
                    material.renderQueue = 2450;
                    break;
                default:
                    material.SetOverrideTag("RenderType", "Transparent");
                    material.renderQueue = 3000;
                    break;
            }
        }
    }
}
