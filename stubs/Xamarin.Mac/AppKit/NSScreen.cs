// Stand-in for Xamarin.Mac AppKit: one screen, the main one, of 1440x900 points.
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
