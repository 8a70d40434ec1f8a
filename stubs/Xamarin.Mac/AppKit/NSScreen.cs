// Stand-in for Xamarin.Mac AppKit: the one screen of this machine (1440x900).
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSScreen : NSObject
    {
        public static NSScreen MainScreen { get; } = new NSScreen();
        public static NSScreen[] Screens => new[] { MainScreen };
        public CGRect VisibleFrame => new CGRect(0, 0, 1440, 877);
    }
}
