// Stand-in for HelpShift.Mac: imported by the program, nothing of it is used.
namespace HelpShift.Mac
{
    internal static class NamespaceMarker
    {
    }
}
