// Stand-in for Xamarin.Mac AppKit: NSApplication (its Main runs the main-thread queue and the screen console) and the application delegate.
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;

namespace AppKit
{
    public class NSApplicationDelegate : NSObject
    {
        public NSApplicationDelegate() { }
        protected internal NSApplicationDelegate(IntPtr handle) : base(handle) { }
        public virtual void WillFinishLaunching(NSNotification notification) { }
        public virtual void DidFinishLaunching(NSNotification notification) { }
        public virtual void DidBecomeActive(NSNotification notification) { }
        public virtual void WillTerminate(NSNotification notification) { }
        public virtual bool ApplicationShouldHandleReopen(NSApplication sender, bool hasVisibleWindows) => true;
    }

    public class NSApplication : NSResponder
    {
        static NSApplication shared;
        internal readonly List<NSWindow> Windows = new List<NSWindow>();

        public static NSApplication SharedApplication => shared ??= new NSApplication();

        public NSApplicationDelegate Delegate { get; set; }
        public bool Active { get; internal set; }

        public static void Init() => _ = SharedApplication;

        /// <summary>
        /// Runs the application on the calling thread: creates the delegate registered as "AppDelegate",
        /// launches it, then serves the screen console until "quit" or the end of input.
        /// </summary>
        public static void Main(string[] args)
        {
            MainQueue.Thread = System.Threading.Thread.CurrentThread;
            var app = SharedApplication;
            var type = NibLoader.FindRegistered("AppDelegate");
            if (type != null)
                app.Delegate = (NSApplicationDelegate)Activator.CreateInstance(type, true);
            var note = new NSNotification(new NSString("NSApplicationDidFinishLaunchingNotification"), app, null);
            app.Delegate?.WillFinishLaunching(note);
            app.Delegate?.DidFinishLaunching(note);
            app.Active = true;
            app.Delegate?.DidBecomeActive(note);
            ScreenConsole.Run();
        }

        /// <summary>An inactive application that is brought forward becomes active, as a user's switch back to it.</summary>
        public void ActivateIgnoringOtherApps(bool flag)
        {
            if (Active)
                return;
            Active = true;
            Delegate?.DidBecomeActive(new NSNotification(new NSString("NSApplicationDidBecomeActiveNotification"), this, null));
        }

        /// <summary>Ends the process after the delegate's WillTerminate.</summary>
        public void Terminate(NSObject sender)
        {
            try { Delegate?.WillTerminate(new NSNotification(new NSString("NSApplicationWillTerminateNotification"), this, null)); }
            catch (Exception ex) { Console.Error.WriteLine(ex); }
            Console.Out.Flush();
            Environment.Exit(0);
        }
    }
}
