/*
 * Menu delegate that hands menu refreshes to a listener: when AppKit signals that the menu needs
 * updating, the menu is passed to UpdateStatusMenu. Item highlighting is ignored.
 */
using AppKit;
using Foundation;
using ObjCRuntime;

namespace CynoVex.Mac
{
    public class StatusBarMenuDelegate : NSMenuDelegate
    {
        IStatusMenuUpdate statusMenuListener;
        public StatusBarMenuDelegate(IStatusMenuUpdate statusMenuListener)
        {
            this.statusMenuListener = statusMenuListener;
        }
        public override void NeedsUpdate(NSMenu menu)
        {
            statusMenuListener.UpdateStatusMenu(menu);

        }

        public override void MenuWillHighlightItem(NSMenu menu, NSMenuItem item)
        {
        }
    }
}
