// Stand-in for ModernHttpClient: imported by the program, nothing of it is used.
namespace ModernHttpClient
{
    internal static class NamespaceMarker
    {
    }
}
