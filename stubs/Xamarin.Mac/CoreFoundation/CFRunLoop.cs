// Stand-in for Xamarin.Mac CoreFoundation: the run loop a reachability watch is scheduled on (the main queue).
using Foundation;

namespace CoreFoundation
{
    public class CFRunLoop
    {
        public static CFRunLoop Current { get; } = new CFRunLoop();
        public static NSString ModeDefault { get; } = new NSString("kCFRunLoopDefaultMode");
    }
}
