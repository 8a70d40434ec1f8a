// Stand-in for Xamarin.Mac CoreGraphics: geometry structs and CGColor (a colour value, nothing drawn).
using System;
using nfloat = System.Runtime.InteropServices.NFloat;

namespace CoreGraphics
{
    public struct CGPoint
    {
        public CGPoint(nfloat x, nfloat y) { X = x; Y = y; }
        public nfloat X { get; set; }
        public nfloat Y { get; set; }
    }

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
        public CGRect(double x, double y, double width, double height) : this((nfloat)x, (nfloat)y, (nfloat)width, (nfloat)height) { }
        public nfloat X { get; set; }
        public nfloat Y { get; set; }
        public nfloat Width { get; set; }
        public nfloat Height { get; set; }
        public CGSize Size => new CGSize(Width, Height);
        public CGRect Inset(nfloat dx, nfloat dy) => new CGRect(X + dx, Y + dy, Width - 2 * dx, Height - 2 * dy);
        public override string ToString() => $"{X},{Y} {Width}x{Height}";
    }

    public class CGColor : IDisposable
    {
        public CGColor(nfloat red, nfloat green, nfloat blue, nfloat alpha) { Red = red; Green = green; Blue = blue; Alpha = alpha; }
        public nfloat Red { get; }
        public nfloat Green { get; }
        public nfloat Blue { get; }
        public nfloat Alpha { get; }
        public void Dispose() { }
        public override string ToString() => $"#{(int)(Red * 255):x2}{(int)(Green * 255):x2}{(int)(Blue * 255):x2}" + (Alpha < 1 ? $"/{(double)Alpha:0.##}" : "");
    }
}
