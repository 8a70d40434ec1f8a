// Stand-in for Xamarin.Mac CoreGraphics: geometry structs and CGColor (no colour value kept, nothing drawn).
using nfloat = System.Runtime.InteropServices.NFloat;

namespace CoreGraphics
{
    public struct CGSize
    {
        public CGSize(nfloat width, nfloat height) { Width = width; Height = height; }
        public nfloat Width { get; set; }
        public nfloat Height { get; set; }
    }

    public struct CGRect
    {
        public CGRect(nfloat x, nfloat y, nfloat width, nfloat height) { X = x; Y = y; Width = width; Height = height; }
        public CGRect(float x, float y, float width, float height) : this((nfloat)x, (nfloat)y, (nfloat)width, (nfloat)height) { }
        public nfloat X { get; set; }
        public nfloat Y { get; set; }
        public nfloat Width { get; set; }
        public nfloat Height { get; set; }
        /// <summary>
        /// Size is get-only here and is built from Width and Height each time, while the CGRect of
        /// Xamarin.Mac also lets Size be set.
        /// </summary>
        public CGSize Size => new CGSize(Width, Height);
        public CGRect Inset(nfloat dx, nfloat dy) => new CGRect(X + dx, Y + dy, Width - 2 * dx, Height - 2 * dy);
    }

    public class CGColor
    {
    }
}
