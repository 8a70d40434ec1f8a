/*
 * Enum values naming the two platforms, Mac and Windows.
 */
namespace Cynovex
{
    public enum PlatForm
    {
        Mac,
        Windows
    }
}
