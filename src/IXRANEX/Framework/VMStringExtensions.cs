using UnityEngine;

namespace IXRANEX
{
    public static class VMStringExtensions
    {
        public static bool IsNullOrEmpty(this string text) => string.IsNullOrEmpty(text);

        /// <summary>
        /// The text in the colour, as rich text.
        /// </summary>
        public static string AddColor(this string text, Color color) =>
            $"<color=#{(int)(color.r * 255):X2}{(int)(color.g * 255):X2}{(int)(color.b * 255):X2}>{text}</color>";
    }
}
