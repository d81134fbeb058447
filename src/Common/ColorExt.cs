/*
 * Turns a Unity Color into an uppercase hex code: six digits for RGB, or eight for RGBA, with
 * alpha last.
 */
using UnityEngine;

namespace Common
{
    /// <summary>
    /// 色拡張
    /// </summary>
    public static class ColorExt
    {
        /// <summary>
        /// カラーコード形式（RGB）に変換
        /// </summary>
        /// <returns>The code.</returns>
        /// <param name="color">Color.</param>
        public static string ToCodeRGB(this Color color)
        {
            // Each channel is scaled to 0–255 and truncated, not rounded, then clamped so that
            // out-of-range values still give two digits. For example, 0.5 gives 127.5, truncated
            // to 127, written 7F.
            int r = Mathf.Clamp((int)(0xFF * color.r), 0, 0xFF);
            int g = Mathf.Clamp((int)(0xFF * color.g), 0, 0xFF);
            int b = Mathf.Clamp((int)(0xFF * color.b), 0, 0xFF);

            return string.Format("{0:X2}{1:X2}{2:X2}", r, g, b);
        }

        /// <summary>
        /// カラーコード形式（RGBA）に変換
        /// </summary>
        /// <returns>The code.</returns>
        /// <param name="color">Color.</param>
        public static string ToCodeRGBA(this Color color)
        {
            int r = Mathf.Clamp((int)(0xFF * color.r), 0, 0xFF);
            int g = Mathf.Clamp((int)(0xFF * color.g), 0, 0xFF);
            int b = Mathf.Clamp((int)(0xFF * color.b), 0, 0xFF);
            int a = Mathf.Clamp((int)(0xFF * color.a), 0, 0xFF);

            return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", r, g, b, a);
        }
    }
}
