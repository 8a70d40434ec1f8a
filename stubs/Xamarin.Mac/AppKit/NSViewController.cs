// Stand-in for Xamarin.Mac AppKit: view controllers, windows, window controllers and nib loading by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSViewController : NSResponder
    {
        NSView view;

        public NSViewController() { }
        /// <summary>
        /// The bundle is ignored, and the name is used only to find a [Register]ed class through
        /// NibLoader, not to read a nib file as AppKit does.
        /// </summary>
        public NSViewController(string nibNameOrNull, NSBundle nibBundleOrNull) { NibName = nibNameOrNull; }
        protected internal NSViewController(IntPtr handle) : base(handle) { }
        public NSViewController(NSCoder coder) : base(coder) { }

        public string NibName { get; }
        internal bool IsViewLoaded => view != null;

        public virtual NSView View
        {
            get
            {
                if (view == null)
                {
                    NibLoader.Load(NibName, this, typeof(NSView), root => View = (NSView)root);
                    ViewDidLoad();
                }
                return view;
            }
            set
            {
                view = value;
                if (value != null)
                    value.ViewController = this;
            }
        }

        public virtual void ViewDidLoad() { }
        public virtual void ViewWillAppear() { }
        public virtual void ViewDidAppear() { }
        public virtual void ViewWillDisappear() { }
        public virtual void ViewDidDisappear() { }
        public virtual void ViewDidLayout() { }
    }

    public interface INSWindowDelegate { }

    [Flags]
    public enum NSWindowStyle : ulong { Titled = 1, Closable = 2, Miniaturizable = 4, Resizable = 8, UnifiedTitleAndToolbar = 4096 }

    public enum NSBackingStore : ulong { Buffered = 2 }

    public class NSWindow : NSResponder
    {
        NSView contentView;
        NSViewController contentViewController;
        internal readonly List<(NSWindow sheet, Action<nint> done)> SheetList = new List<(NSWindow, Action<nint>)>();
        internal NSWindow SheetParent;

        public NSWindow(CGRect contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation, NSScreen screen)
        {
            // The rectangle becomes the frame as given, whereas AppKit treats it as the content
            // area, so its frame also includes the title bar. The backing, defer and screen
            // arguments are ignored.
            Frame = contentRect;
            StyleMask = aStyle;
        }
        /// <summary>
        /// Windows made from a handle or a coder always start with a 600 by 400 frame at the
        /// origin, and the coder is never read.
        /// </summary>
        protected internal NSWindow(IntPtr handle) : base(handle) { Frame = new CGRect(0, 0, 600, 400); }
        public NSWindow(NSCoder coder) : this(IntPtr.Zero) { }

        public NSWindowController WindowController { get; internal set; }
        public INSWindowDelegate Delegate { get; set; }
        public CGRect Frame { get; private set; }
        public CGSize MinSize { get; set; }
        public bool PreventsApplicationTerminationWhenModal { get; set; }
        public bool ReleasedWhenClosed { get; set; }
        public NSWindowStyle StyleMask { get; set; }
        public string Title { get; set; } = string.Empty;
        internal bool IsVisible { get; set; }
        public NSWindow[] Sheets => SheetList.Select(s => s.sheet).ToArray();

        public NSView ContentView
        {
            get
            {
                if (contentView == null)
                    SetContent(new NSView(new CGRect(0, 0, Frame.Width, Frame.Height)));
                return contentView;
            }
            set => SetContent(value);
        }

        public NSViewController ContentViewController
        {
            get => contentViewController;
            set
            {
                // The view loads first: its ViewDidLoad may read the window's ContentView.
                var view = value?.View;
                contentViewController = value;
                SetContent(view);
            }
        }

        void SetContent(NSView view)
        {
            if (view == contentView)
                return;
            var old = contentView;
            if (old != null)
            {
                if (IsVisible)
                    NibLoader.Appearance(old, false);
                old.OwnerWindow = null;
            }
            contentView = view;
            if (view != null)
            {
                view.RemoveFromSuperview();
                view.OwnerWindow = this;
                view.Frame = new CGRect(0, 0, Frame.Width, Frame.Height);
                if (contentViewController != null && view.ViewController != contentViewController)
                    contentViewController = null;
                if (IsVisible)
                    NibLoader.Appearance(view, true);
            }
        }

        public void SetFrame(CGRect frameRect, bool display) => Frame = frameRect;
        /// <summary>
        /// Always reports success without recording any first responder, unlike AppKit, which can
        /// refuse and tracks the current first responder.
        /// </summary>
        public bool MakeFirstResponder(NSResponder aResponder) => true;
        /// <summary>
        /// Does nothing, so constraint constants never change any frame here.
        /// </summary>
        public void UpdateConstraintsIfNeeded() { }

        public void MakeKeyAndOrderFront(NSObject sender)
        {
            if (IsVisible)
                return;
            IsVisible = true;
            NSApplication.SharedApplication.Windows.Remove(this);
            NSApplication.SharedApplication.Windows.Add(this);
            if (contentView != null)
                NibLoader.Appearance(contentView, true);
        }

        public void BeginSheet(NSWindow sheetWindow, Action<nint> completionHandler)
        {
            if (sheetWindow == null)
                return;
            SheetList.Add((sheetWindow, completionHandler));
            sheetWindow.SheetParent = this;
            sheetWindow.IsVisible = true;
            NibLoader.Appearance(sheetWindow.ContentView, true);
        }

        public void EndSheet(NSWindow sheetWindow) => EndSheet(sheetWindow, -1000);

        internal void EndSheet(NSWindow sheetWindow, nint returnCode)
        {
            int i = SheetList.FindIndex(s => s.sheet == sheetWindow);
            if (i < 0)
                return;
            var done = SheetList[i].done;
            SheetList.RemoveAt(i);
            sheetWindow.SheetParent = null;
            sheetWindow.IsVisible = false;
            NibLoader.Appearance(sheetWindow.ContentView, false);
            done?.Invoke(returnCode);
        }

        public void Close()
        {
            SheetParent?.EndSheet(this);
            IsVisible = false;
            NSApplication.SharedApplication.Windows.Remove(this);
            // The delegate hears windowWillClose only through a public method marked
            // [Export("windowWillClose:")], found by reflection, and only after the window is
            // already hidden and dropped from Windows. AppKit sends it before closing and also
            // posts the notification through NSNotificationCenter.
            var close = Delegate?.GetType().GetMethods().FirstOrDefault(m => m.GetCustomAttribute<ExportAttribute>()?.Selector == "windowWillClose:");
            close?.Invoke(Delegate, new object[] { new NSNotification(new NSString("NSWindowWillCloseNotification"), this, null) });
        }
    }

    public class NSWindowController : NSResponder
    {
        NSWindow window;

        public NSWindowController(string windowNibName) { WindowNibName = windowNibName; }
        protected internal NSWindowController(IntPtr handle) : base(handle) { }
        public NSWindowController(NSCoder coder) : base(coder) { }

        internal string WindowNibName { get; }

        public NSWindow Window
        {
            get
            {
                if (window == null && WindowNibName != null)
                {
                    NibLoader.Load(WindowNibName, this, typeof(NSWindow), root => Window = (NSWindow)root);
                    WindowDidLoad();
                }
                return window;
            }
            set
            {
                window = value;
                if (value != null)
                    value.WindowController = this;
            }
        }

        public virtual void WindowDidLoad() { }
    }

    public class NSNib : NSObject
    {
        /// <summary>
        /// The bundle is ignored and no file is read, so the nib is only a name, looked up among
        /// [Register]ed classes when a table view makes a view.
        /// </summary>
        public NSNib(string nibName, NSBundle bundle) { Name = nibName; }
        internal string Name { get; }
    }

    /// <summary>
    /// Loads a "nib" by name: the class [Register]ed under that name (else a plain view or window) is created
    /// through its handle constructor, null [Outlet]s of the owner get new controls of their declared types
    /// (custom views get their own outlets the same way), the views among them become subviews of the root,
    /// then everything gets AwakeFromNib.
    /// </summary>
    internal static class NibLoader
    {
        static Dictionary<string, Type> registered;

        internal static Type FindRegistered(string name)
        {
            if (registered == null)
            {
                var map = new Dictionary<string, Type>();
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = asm.GetTypes(); }
                    catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
                    foreach (var t in types)
                        if (t.GetCustomAttribute<RegisterAttribute>(false) is RegisterAttribute r && r.Name != null)
                            map[r.Name] = t;
                }
                registered = map;
            }
            return name != null && registered.TryGetValue(name, out var type) ? type : null;
        }

        internal static NSObject Load(string nibName, NSObject owner, Type rootKind = null, Action<NSObject> connect = null)
        {
            rootKind ??= typeof(NSView);
            var type = FindRegistered(nibName);
            if (type == null || !rootKind.IsAssignableFrom(type))
                type = rootKind;
            var root = Create(type);
            if (root is NSView rootView)
                rootView.Frame = new CGRect(0, 0, 600, 400);
            var awake = new List<NSObject>();
            var container = root is NSWindow w ? w.ContentView : root as NSView;
            FillOutlets(owner, container, awake, 0);
            if (root != owner)
                FillOutlets(root, container, awake, 0);
            NibConnections.Connect(owner);
            if (root != owner)
                NibConnections.Connect(root);
            connect?.Invoke(root);
            awake.Add(root);
            if (owner != null && owner != root)
                awake.Add(owner);
            foreach (var o in awake)
                o.AwakeFromNib();
            return root;
        }

        internal static NSObject Create(Type type)
        {
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var handleCtor = type.GetConstructor(flags, null, new[] { typeof(IntPtr) }, null);
            var obj = handleCtor != null ? handleCtor.Invoke(new object[] { IntPtr.Zero }) : Activator.CreateInstance(type, true);
            return (NSObject)obj;
        }

        static void FillOutlets(NSObject owner, NSView container, List<NSObject> awake, int depth)
        {
            if (owner == null || depth > 4)
                return;
            foreach (var p in Outlets(owner.GetType()))
            {
                if (p.GetValue(owner) != null || !typeof(NSObject).IsAssignableFrom(p.PropertyType) || p.PropertyType.IsAbstract || p.SetMethod == null)
                    continue;
                NSObject value;
                try { value = Create(p.PropertyType); }
                catch (Exception) { continue; }
                p.SetValue(owner, value);
                if (value is NSView view)
                {
                    if (view is NSTableView)
                    {
                        var scroll = new NSScrollView();
                        scroll.AddSubview(view);
                        container?.AddSubview(scroll);
                    }
                    else
                        container?.AddSubview(view);
                    if (view.GetType().Assembly != typeof(NSView).Assembly)
                        FillOutlets(view, view, awake, depth + 1);
                }
                awake.Add(value);
            }
        }

        /// <summary>The [Outlet] properties of a type and its bases, in declaration order.</summary>
        internal static IEnumerable<PropertyInfo> Outlets(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(NSObject); t = t.BaseType)
                chain.Insert(0, t);
            foreach (var t in chain)
                foreach (var p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (p.GetCustomAttribute<OutletAttribute>() != null && p.GetIndexParameters().Length == 0)
                        yield return p;
        }

        /// <summary>Appearance callbacks for the controllers in a view tree that joins (or leaves) a window on screen.</summary>
        internal static void Appearance(NSView root, bool appear)
        {
            var controllers = new List<NSViewController>();
            Collect(root, controllers);
            foreach (var c in controllers)
                if (appear) c.ViewWillAppear(); else c.ViewWillDisappear();
            foreach (var c in controllers)
                if (appear) c.ViewDidAppear(); else c.ViewDidDisappear();
        }

        static void Collect(NSView view, List<NSViewController> controllers)
        {
            if (view.ViewController != null)
                controllers.Add(view.ViewController);
            foreach (var v in view.Subviews)
                Collect(v, controllers);
        }
    }
}
