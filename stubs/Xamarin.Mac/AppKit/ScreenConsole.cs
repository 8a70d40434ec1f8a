// Stand-in for Xamarin.Mac AppKit: the screen console of NSApplication.Main. It reads the user's acts from standard input, one a line, runs each on the main thread and prints what the window shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Foundation;
using LibUsbDotNet.DeviceNotify;
using WebKit;

namespace AppKit
{
    /// <summary>
    /// Unlike AppKit, where the run loop takes input from the mouse and keyboard, a background
    /// reader thread here turns each input line into an act run on MainQueue, and the main thread
    /// only drains that queue. After every command the reader waits until the queue is idle and at
    /// least 300 ms have passed, then runs one layout pass of the visible windows and sheets. A
    /// "plug" or "unplug" command is also waited on until its handlers return. Controls are named
    /// by outlet as Owner.Name, and a case-insensitive match is tried when no exact one is found.
    /// </summary>
    internal static class ScreenConsole
    {
        sealed class Entry
        {
            public string Owner, Name;
            public NSObject Value;
            public bool Hidden;
        }

        /// <summary>Runs the main queue on this thread while a reader thread feeds it commands; on quit or end of input the application terminates.</summary>
        internal static void Run()
        {
            var reader = new Thread(ReadCommands) { IsBackground = true, Name = "console" };
            reader.Start();
            MainQueue.Run();
        }

        static void ReadCommands()
        {
            Settle(TimeSpan.FromMilliseconds(300));
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                if (line == "quit")
                    break;
                Task pending = null;
                if (line.StartsWith("wait"))
                {
                    double.TryParse(line.Substring(4).Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var seconds);
                    Thread.Sleep(TimeSpan.FromSeconds(Math.Max(seconds, 0)));
                }
                else
                    MainQueue.Invoke(() => pending = Execute(line));
                pending?.Wait();
                Settle(TimeSpan.FromMilliseconds(300));
            }
            MainQueue.Post(() => NSApplication.SharedApplication.Terminate(NSApplication.SharedApplication), 0);
        }

        /// <summary>Lets the main queue run until it is idle and at least minimum has passed, then does one layout pass.</summary>
        static void Settle(TimeSpan minimum)
        {
            var until = DateTime.UtcNow + minimum;
            while (DateTime.UtcNow < until || MainQueue.HasDueWork)
                Thread.Sleep(20);
            MainQueue.Invoke(LayoutPass);
            while (MainQueue.HasDueWork)
                Thread.Sleep(20);
        }

        static void LayoutPass()
        {
            foreach (var w in NSApplication.SharedApplication.Windows.Where(w => w.IsVisible).ToList())
                foreach (var win in new[] { w }.Concat(w.Sheets))
                {
                    try { win.ContentView.LayoutTree(); }
                    catch (Exception ex) { Console.Error.WriteLine(ex); }
                }
        }

        static Task Execute(string line)
        {
            var parts = line.Split(new[] { ' ' }, 2);
            var verb = parts[0].ToLowerInvariant();
            var rest = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            try
            {
                switch (verb)
                {
                    case "show": Console.Write(Show(null)); return null;
                    case "click": Click(rest); return null;
                    case "type": TypeText(rest); return null;
                    case "select": Select(rest); return null;
                    case "check": Check(rest); return null;
                    case "alert": Alert(rest); return null;
                    case "menu": Menu(rest); return null;
                    case "notification":
                        if (!NSUserNotificationCenter.DefaultUserNotificationCenter.Activate(rest))
                            Console.WriteLine("error: no notification");
                        return null;
                    case "close":
                        // the main window's close button; the user is then in another application
                        foreach (var w in NSApplication.SharedApplication.Windows.Where(w => w.IsVisible && w.SheetParent == null).ToList())
                            w.Close();
                        NSApplication.SharedApplication.Active = false;
                        return null;
                    case "plug": return DeviceNotifier.Plug(int.TryParse(rest, out var pid) ? pid : 55052);
                    case "unplug": return DeviceNotifier.Unplug();
                    default: Console.WriteLine("error: unknown command " + verb); return null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("[error] " + ex.GetType().Name + ": " + ex.Message);
                Console.Error.WriteLine(ex);
                return null;
            }
        }

        // ---- what is on screen ----

        static string Show(List<Entry> entries)
        {
            var sb = new StringBuilder();
            entries ??= new List<Entry>();
            var seen = new HashSet<object>();
            foreach (var w in NSApplication.SharedApplication.Windows.Where(w => w.IsVisible && w.SheetParent == null).ToList())
            {
                sb.AppendLine("window \"" + w.Title + "\"");
                WriteWindow(w, sb, entries, seen);
                foreach (var sheet in w.Sheets)
                {
                    sb.AppendLine("sheet " + (sheet.WindowController?.GetType().Name ?? sheet.GetType().Name));
                    WriteWindow(sheet, sb, entries, seen);
                    WriteAlerts(a => a.SheetWindow == sheet, sb);
                }
                WriteAlerts(a => a.SheetWindow == w || a.SheetWindow == null || !a.SheetWindow.IsVisible, sb);
            }
            return sb.ToString();
        }

        static void WriteAlerts(Func<NSAlert, bool> on, StringBuilder sb)
        {
            foreach (var a in NSAlert.Open.Where(on))
                sb.AppendLine("alert \"" + a.MessageText + "\" " + Quote(a.InformativeText) + "  " + string.Join(" ", a.ButtonTitles.Select(b => "[" + b + "]")));
        }

        static void WriteWindow(NSWindow w, StringBuilder sb, List<Entry> entries, HashSet<object> seen)
        {
            var owners = new List<NSObject>();
            if (w.WindowController != null)
                owners.Add(w.WindowController);
            if (NibLoader.Outlets(w.GetType()).Any())
                owners.Add(w);
            if (w.ContentViewController != null)
                owners.Add(w.ContentViewController);
            CollectControllers(w.ContentView, owners);
            foreach (var owner in owners.Distinct())
            {
                if (!seen.Add(owner))
                    continue;
                bool hidden = owner is NSViewController vc && vc.IsViewLoaded && vc.View.EffectivelyHidden;
                sb.AppendLine("  " + owner.GetType().Name + (hidden ? "  hidden" : ""));
                WriteOutlets(owner, owner.GetType().Name, "    ", sb, entries, seen, hidden);
            }
        }

        static void CollectControllers(NSView view, List<NSObject> list)
        {
            if (view.ViewController != null)
                list.Add(view.ViewController);
            foreach (var v in view.Subviews)
                CollectControllers(v, list);
        }

        static void WriteOutlets(NSObject owner, string ownerName, string indent, StringBuilder sb, List<Entry> entries, HashSet<object> seen, bool ownerHidden)
        {
            foreach (var p in NibLoader.Outlets(owner.GetType()))
            {
                if (!(p.GetValue(owner) is NSObject value) || value is NSLayoutConstraint)
                    continue;
                bool hidden = ownerHidden || (value is NSView v && v.EffectivelyHidden);
                entries.Add(new Entry { Owner = ownerName, Name = p.Name, Value = value, Hidden = hidden });
                sb.AppendLine(indent + p.Name + "  " + value.GetType().Name + Describe(value, hidden));
                if (value is NSTableView table)
                    WriteRows(table, p.Name, indent + "  ", sb, entries, seen, hidden);
                else if (value is NSView && value.GetType().Assembly != typeof(NSView).Assembly && seen.Add(value))
                    WriteOutlets(value, p.Name, indent + "  ", sb, entries, seen, hidden);
            }
        }

        static void WriteRows(NSTableView table, string name, string indent, StringBuilder sb, List<Entry> entries, HashSet<object> seen, bool hidden)
        {
            for (nint r = 0; r < table.RowCount; r++)
                for (nint c = 0; c < table.ColumnCount; c++)
                {
                    var cell = table.GetView(c, r, true);
                    var at = table.ColumnCount > 1 ? r + "," + c : r.ToString();
                    sb.AppendLine(indent + "[" + at + "] " + (cell?.GetType().Name ?? "(no view)") + (table.SelectedRow == r ? "  selected" : ""));
                    if (cell != null && seen.Add(cell))
                        WriteOutlets(cell, name + "[" + at + "]", indent + "  ", sb, entries, seen, hidden);
                }
        }

        static string Describe(NSObject o, bool hidden)
        {
            var s = new StringBuilder();
            switch (o)
            {
                case NSComboBox c:
                    s.Append("  " + Quote(c.StringValue) + "  items: " + string.Join(" | ", c.Items.Select(i => i?.ToString())));
                    break;
                case NSTextField t:
                    s.Append("  " + Quote(t.StringValue));
                    if (t.StringValue.Length == 0 && !string.IsNullOrEmpty(t.Cell.PlaceholderString))
                        s.Append("  placeholder " + Quote(t.Cell.PlaceholderString));
                    break;
                case NSPopUpButton p:
                    s.Append("  " + Quote(p.TitleOfSelectedItem ?? "") + "  items: " + string.Join(" | ", p.Menu.Items.Select(i => i.Title)));
                    break;
                case NSButton b:
                    s.Append("  " + Quote(b.Title));
                    if (b.State == NSCellStateValue.On)
                        s.Append("  on");
                    break;
                case NSImageView i:
                    if (i.Image != null)
                        s.Append("  image " + i.Image);
                    break;
                case NSTableView tv:
                    s.Append("  " + tv.RowCount + " rows");
                    break;
                case NSProgressIndicator pi:
                    s.Append("  " + pi.DoubleValue + (pi.Animating ? "  spinning" : ""));
                    break;
                case WebView wv:
                    s.Append("  " + Quote(wv.MainFrameUrl));
                    break;
            }
            if (o is NSControl ctl && !ctl.Enabled)
                s.Append("  disabled");
            if (hidden)
                s.Append("  hidden");
            return s.ToString();
        }

        static string Quote(string s) => "\"" + (s ?? "").Replace("\n", "\\n") + "\"";

        // ---- acts ----

        static T Find<T>(string name) where T : NSObject
        {
            var entries = new List<Entry>();
            Show(entries);
            var dot = name.LastIndexOf('.');
            var owner = dot > 0 ? name.Substring(0, dot) : null;
            var key = dot > 0 ? name.Substring(dot + 1) : name;
            var matches = entries.Where(e => e.Name == key && (owner == null || e.Owner == owner)).ToList();
            if (matches.Count == 0)
                matches = entries.Where(e => string.Equals(e.Name, key, StringComparison.OrdinalIgnoreCase) && (owner == null || string.Equals(e.Owner, owner, StringComparison.OrdinalIgnoreCase))).ToList();
            if (matches.Select(m => m.Value).Distinct().Count() > 1)
            {
                var visible = matches.Where(m => !m.Hidden).ToList();
                if (visible.Select(m => m.Value).Distinct().Count() == 1)
                    matches = visible;
                else
                {
                    Console.WriteLine("error: " + name + " is ambiguous: " + string.Join(", ", matches.Select(m => m.Owner + "." + m.Name)));
                    return null;
                }
            }
            if (matches.Count == 0)
            {
                Console.WriteLine("error: no " + name + " on screen");
                return null;
            }
            if (!(matches[0].Value is T found))
            {
                Console.WriteLine("error: " + name + " is a " + matches[0].Value.GetType().Name);
                return null;
            }
            if (matches[0].Hidden)
            {
                Console.WriteLine("error: " + name + " is hidden");
                return null;
            }
            return found;
        }

        static (string name, string arg) Split(string rest)
        {
            var parts = rest.Split(new[] { ' ' }, 2);
            var arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            if (arg.Length >= 2 && arg[0] == '"' && arg[arg.Length - 1] == '"')
                arg = arg.Substring(1, arg.Length - 2);
            return (parts[0], arg);
        }

        static bool Usable(NSControl c, string name)
        {
            if (c.Enabled)
                return true;
            Console.WriteLine("error: " + name + " is disabled");
            return false;
        }

        static void Click(string rest)
        {
            var (name, item) = Split(rest);
            var control = Find<NSControl>(name);
            if (control == null || !Usable(control, name))
                return;
            if (control is NSPopUpButton popup && item.Length > 0)
            {
                int index = int.TryParse(item, out var n) ? n : popup.Menu.Items.FindIndex(i => string.Equals(i.Title?.Trim(), item, StringComparison.OrdinalIgnoreCase));
                if (index < 0 || index >= popup.ItemCount)
                {
                    Console.WriteLine("error: " + name + " has no item " + item);
                    return;
                }
                popup.SelectItem(index);
            }
            control.PerformClick(control);
        }

        static void TypeText(string rest)
        {
            var (name, text) = Split(rest);
            var field = Find<NSTextField>(name);
            if (field == null || !Usable(field, name))
                return;
            if (!field.Editable)
            {
                Console.WriteLine("error: " + name + " is not editable");
                return;
            }
            field.Type(text);
        }

        static void Select(string rest)
        {
            var (name, arg) = Split(rest);
            var control = Find<NSControl>(name);
            if (control == null || !Usable(control, name))
                return;
            switch (control)
            {
                case NSTableView table:
                    if (!int.TryParse(arg, out var row) || row < 0 || row >= table.RowCount)
                        Console.WriteLine("error: " + name + " has no row " + arg);
                    else if (!table.UserSelect(row))
                        Console.WriteLine("(row " + row + " can't be selected)");
                    break;
                case NSComboBox combo:
                    int ci = int.TryParse(arg, out var c) ? c : combo.Items.FindIndex(i => string.Equals(i?.ToString(), arg, StringComparison.OrdinalIgnoreCase));
                    if (ci < 0 || ci >= combo.Items.Count)
                    {
                        Console.WriteLine("error: " + name + " has no item " + arg);
                        break;
                    }
                    combo.SelectItem(ci);
                    combo.PerformClick(combo);
                    break;
                case NSPopUpButton _:
                    Click(rest);
                    break;
                default:
                    Console.WriteLine("error: " + name + " is a " + control.GetType().Name);
                    break;
            }
        }

        static void Check(string rest)
        {
            var (name, arg) = Split(rest);
            var button = Find<NSButton>(name);
            if (button == null || !Usable(button, name))
                return;
            button.State = arg.Equals("off", StringComparison.OrdinalIgnoreCase) ? NSCellStateValue.Off : NSCellStateValue.On;
            button.PerformClick(button);
        }

        static void Alert(string button)
        {
            var alert = NSAlert.Open.LastOrDefault();
            if (alert == null)
                Console.WriteLine("error: no alert");
            else if (!alert.Answer(button.Trim('"')))
                Console.WriteLine("error: the alert has no button " + button);
        }

        static void Menu(string title)
        {
            var item = NSStatusBar.SystemStatusBar.Items.LastOrDefault(i => i.Menu != null);
            if (item == null)
            {
                Console.WriteLine("error: no status-bar menu");
                return;
            }
            var menu = item.Menu;
            menu.Delegate?.NeedsUpdate(menu);
            if (title.Length == 0)
            {
                foreach (var i in menu.Items)
                    Console.WriteLine(i.IsSeparatorItem ? "  ----" : "  " + i.Title + (i.HasAction ? "" : "  (greyed)"));
                return;
            }
            title = title.Trim('"');
            var chosen = menu.Items.FirstOrDefault(i => !i.IsSeparatorItem && string.Equals(i.Title?.Trim(), title, StringComparison.OrdinalIgnoreCase));
            if (chosen == null)
                Console.WriteLine("error: no menu item " + title);
            else if (!chosen.HasAction)
                Console.WriteLine("error: " + title + " is greyed");
            else
                chosen.Activate();
        }
    }
}
