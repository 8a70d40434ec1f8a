// Stand-in for Xamarin.Mac AppKit: combo box, pop-up button, menus, status bar, progress indicator, alerts, workspace.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public interface INSTextFieldDelegate { }

    public class NSComboBox : NSTextField
    {
        internal readonly List<NSObject> Items = new List<NSObject>();

        protected internal NSComboBox(IntPtr handle) : base(handle) { }

        public nint Count => Items.Count;
        public nint SelectedIndex { get; private set; } = -1;
        public NSObject SelectedValue => SelectedIndex >= 0 && SelectedIndex < Items.Count ? Items[(int)SelectedIndex] : null;

        public void Add(NSObject obj) => Items.Add(obj);
        public void RemoveAll() { Items.Clear(); SelectedIndex = -1; }
        public void Select(NSObject obj) => SelectItem(Items.IndexOf(obj));

        public void SelectItem(nint index)
        {
            SelectedIndex = index >= 0 && index < Items.Count ? index : -1;
            if (SelectedIndex >= 0)
                StringValue = Items[(int)SelectedIndex]?.ToString();
        }
    }

    public class NSMenuItem : NSObject
    {
        readonly EventHandler handler;

        public NSMenuItem() { }
        public NSMenuItem(string title) { Title = title; }
        public NSMenuItem(string title, EventHandler handler) { Title = title; this.handler = handler; }
        /// <summary>
        /// The charCode is ignored here, so the item gets no key equivalent, unlike AppKit, which
        /// sets one from this argument.
        /// </summary>
        public NSMenuItem(string title, string charCode, EventHandler handler) : this(title, handler) { }

        public static NSMenuItem SeparatorItem => new NSMenuItem { IsSeparatorItem = true };
        public bool IsSeparatorItem { get; private set; }
        public string Title { get; set; } = string.Empty;
        public NSAttributedString AttributedTitle { get => new NSAttributedString(Title); set => Title = value?.Value; }

        /// <summary>An item without an action is shown greyed.</summary>
        internal bool HasAction => handler != null;
        internal void Activate() => handler?.Invoke(this, EventArgs.Empty);
    }

    public class NSMenuDelegate : NSObject
    {
        public NSMenuDelegate() { }
        public virtual void NeedsUpdate(NSMenu menu) { }
        public virtual void MenuWillHighlightItem(NSMenu menu, NSMenuItem item) { }
    }

    public class NSMenu : NSObject
    {
        internal readonly List<NSMenuItem> Items = new List<NSMenuItem>();
        public NSMenu() { }
        public NSMenuDelegate Delegate { get; set; }
        public void AddItem(NSMenuItem newItem) => Items.Add(newItem);
        public void RemoveAllItems() => Items.Clear();
    }

    public class NSPopUpButton : NSButton
    {
        nint selected = -1;

        protected internal NSPopUpButton(IntPtr handle) : base(handle) { }

        public NSMenu Menu { get; } = new NSMenu();
        public nint ItemCount => Menu.Items.Count;
        /// <summary>
        /// A selection of -1 or past the end reads back as item 0 whenever items exist. AppKit
        /// reports -1 after index -1 is selected.
        /// </summary>
        public nint IndexOfSelectedItem => selected >= 0 && selected < ItemCount ? selected : ItemCount > 0 ? 0 : -1;
        public string TitleOfSelectedItem => IndexOfSelectedItem >= 0 ? Menu.Items[(int)IndexOfSelectedItem].Title : null;
        /// <summary>
        /// Setting the title does nothing here. In AppKit it selects the item with that title on a
        /// pop-up list, and adds one if no item has it.
        /// </summary>
        public override string Title { get => TitleOfSelectedItem ?? string.Empty; set { } }

        public void AddItems(string[] itemTitles)
        {
            foreach (var t in itemTitles)
                Menu.AddItem(new NSMenuItem(t));
        }

        public NSMenuItem ItemAtIndex(nint index) => index >= 0 && index < ItemCount ? Menu.Items[(int)index] : null;
        public void RemoveAllItems() { Menu.RemoveAllItems(); selected = -1; }
        public void SelectItem(nint index) => selected = index;
        public void SelectItem(string title) => selected = Menu.Items.FindIndex(i => i.Title?.Trim() == title?.Trim());
    }

    public enum NSProgressIndicatorStyle : ulong { Spinning = 1 }

    public enum NSControlSize : ulong { Regular = 0 }

    public class NSProgressIndicator : NSView
    {
        public NSProgressIndicator(CGRect frameRect) : base(frameRect) { }
        protected internal NSProgressIndicator(IntPtr handle) : base(handle) { }
        public double DoubleValue { get; set; }
        public NSProgressIndicatorStyle Style { get; set; }
        public NSControlSize ControlSize { get; set; }
        public bool Animating { get; private set; }
        /// <summary>
        /// The body is empty, so the frame keeps its size, whereas AppKit resizes the indicator to
        /// its natural size.
        /// </summary>
        public void SizeToFit() { }
        public void StartAnimation(NSObject sender) => Animating = true;
        public void StopAnimation(NSObject sender) => Animating = false;
    }

    public enum NSStatusItemLength : long { Square = -2 }

    public class NSStatusItem : NSObject
    {
        public NSImage Image { get; set; }
        public NSMenu Menu { get; set; }
    }

    public class NSStatusBar : NSObject
    {
        internal readonly List<NSStatusItem> Items = new List<NSStatusItem>();
        public static NSStatusBar SystemStatusBar { get; } = new NSStatusBar();

        /// <summary>
        /// The length is ignored here, while AppKit uses it as the item's width.
        /// </summary>
        public NSStatusItem CreateStatusItem(NSStatusItemLength length)
        {
            var item = new NSStatusItem();
            Items.Add(item);
            return item;
        }
    }

    /// <summary>An alert on screen waits for the console's "alert BUTTON".</summary>
    public class NSAlert : NSObject
    {
        internal static readonly List<NSAlert> Open = new List<NSAlert>();
        readonly List<(string title, nint code)> buttons = new List<(string, nint)>();
        Action<nint> onEnded;

        public NSAlert() { }
        public string MessageText { get; set; } = string.Empty;
        public string InformativeText { get; set; } = string.Empty;
        internal NSWindow SheetWindow { get; private set; }

        public static NSAlert WithMessage(string message, string defaultButton, string alternateButton, string otherButton, string full)
        {
            var alert = new NSAlert { MessageText = message, InformativeText = full ?? string.Empty };
            alert.buttons.Add((defaultButton ?? "OK", 1));
            if (alternateButton != null)
                alert.buttons.Add((alternateButton, 0));
            if (otherButton != null)
                alert.buttons.Add((otherButton, -1));
            return alert;
        }

        internal IEnumerable<string> ButtonTitles => buttons.Count > 0 ? buttons.Select(b => b.title) : new[] { "OK" };

        public void BeginSheet(NSWindow window) => BeginSheetForResponse(window, null);

        public void BeginSheetForResponse(NSWindow window, Action<nint> onEnded)
        {
            SheetWindow = window;
            this.onEnded = onEnded;
            Open.Add(this);
        }

        /// <summary>Answers the alert by button title or index; false when there is no such button.</summary>
        internal bool Answer(string button)
        {
            var list = buttons.Count > 0 ? buttons : new List<(string title, nint code)> { ("OK", 1000) };
            int i = int.TryParse(button, out var n) ? n : list.FindIndex(b => string.Equals(b.title, button, StringComparison.OrdinalIgnoreCase));
            if (i < 0 || i >= list.Count)
                return false;
            Open.Remove(this);
            onEnded?.Invoke(list[i].code);
            return true;
        }
    }

    public class NSRunningApplication : NSObject
    {
        public string BundleIdentifier { get; internal set; }

        public bool Terminate()
        {
            Console.WriteLine("[terminate] " + BundleIdentifier);
            lock (NSWorkspace.Running)
                return NSWorkspace.Running.Remove(this);
        }
    }

    [Flags]
    public enum NSWorkspaceLaunchOptions : ulong { Async = 65536, AllowingClassicStartup = 131072 }

    public class NSWorkspace : NSObject
    {
        public static NSWorkspace SharedWorkspace { get; } = new NSWorkspace();
        public static NSString DidMountNotification { get; } = new NSString("NSWorkspaceDidMountNotification");
        public static NSString DidUnmountNotification { get; } = new NSString("NSWorkspaceDidUnmountNotification");
        public NSNotificationCenter NotificationCenter { get; } = new NSNotificationCenter();

        /// <summary>The other applications running: the bundle ids listed in CYNOVEX_APPS (comma-separated).</summary>
        internal static readonly List<NSRunningApplication> Running = (Environment.GetEnvironmentVariable("CYNOVEX_APPS") ?? "")
            .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(id => new NSRunningApplication { BundleIdentifier = id }).ToList();

        public NSRunningApplication[] RunningApplications
        {
            get { lock (Running) return Running.ToArray(); }
        }

        /// <summary>
        /// This only prints the URL and always returns true. Nothing is opened, unlike AppKit.
        /// </summary>
        public bool OpenUrl(NSUrl url)
        {
            Console.WriteLine("[open] " + url);
            return true;
        }

        /// <summary>
        /// This only prints the bundle id and records it as running. The options and descriptor are
        /// ignored and no app starts, unlike AppKit.
        /// </summary>
        public bool LaunchApp(string bundleIdentifier, NSWorkspaceLaunchOptions options, NSAppleEventDescriptor descriptor, IntPtr identifier)
        {
            Console.WriteLine("[launch] " + bundleIdentifier);
            lock (Running)
                if (!Running.Exists(a => a.BundleIdentifier == bundleIdentifier))
                    Running.Add(new NSRunningApplication { BundleIdentifier = bundleIdentifier });
            return true;
        }
    }
}
