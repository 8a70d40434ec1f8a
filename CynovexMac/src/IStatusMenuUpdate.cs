using AppKit;

namespace CynoVex.Mac
{
    /// <summary>
    /// Rebuilds the status-bar menu when it is about to open.
    /// </summary>
    public interface IStatusMenuUpdate
    {
        void UpdateStatusMenu(NSMenu statusMenu);
    }
}
