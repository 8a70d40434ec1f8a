// Stand-in for Xamarin.Mac CoreImage: imported by the program, no type used.
namespace CoreImage
{
    internal static class NamespaceMarker
    {
    }
}
