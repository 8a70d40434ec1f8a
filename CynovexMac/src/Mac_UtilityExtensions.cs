/*
 * Thin wrappers that let a hex string or a button call the Mac_Utility colour helpers with
 * extension syntax, adding no logic of their own.
 */
using AppKit;

namespace CynoVex.Mac
{
    /// <summary>
    /// Extension forms of the Mac_Utility colour helpers.
    /// </summary>
    public static class Mac_UtilityExtensions
    {
        public static NSColor GetColorFromHex(this string hexString)
        {
            return Mac_Utility.GetColorFromHex(hexString);
        }

        public static void SetButtonTitleColor(this NSButton button, NSColor color)
        {
            Mac_Utility.SetButtonTitleColor(button, color);
        }
    }
}
