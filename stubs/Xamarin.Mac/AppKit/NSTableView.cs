// Stand-in for Xamarin.Mac AppKit: table view, its source, columns and cell views. Rows are pulled from the source when asked for.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using nfloat = System.Runtime.InteropServices.NFloat;

namespace AppKit
{
    public enum NSTableViewSelectionHighlightStyle : long { None = -1 }

    public class NSTableColumn : NSObject
    {
        public NSTableColumn(string identifier) { Identifier = identifier; }
        public string Identifier { get; set; }
        public nfloat Width { get; set; }
    }

    public class NSTableViewSource : NSObject
    {
        public NSTableViewSource() { }
        public virtual nint GetRowCount(NSTableView tableView) => 0;
        public virtual nfloat GetRowHeight(NSTableView tableView, nint row) => 17;
        public virtual NSIndexSet GetSelectionIndexes(NSTableView tableView, NSIndexSet proposedSelectionIndexes) => proposedSelectionIndexes;
        public virtual nfloat GetSizeToFitColumnWidth(NSTableView tableView, nint column) => 100;
        public virtual NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row) => null;
        public virtual bool IsGroupRow(NSTableView tableView, nint row) => false;
        public virtual void SelectionDidChange(NSNotification notification) { }
        public virtual bool ShouldSelectRow(NSTableView tableView, nint row) => true;
        public virtual bool ShouldSelectTableColumn(NSTableView tableView, NSTableColumn tableColumn) => true;
    }

    public class NSTableCellView : NSView
    {
        public NSTableCellView() { }
        protected internal NSTableCellView(IntPtr handle) : base(handle) { }
        public NSTableCellView(NSCoder coder) : base(coder) { }
    }

    public class NSTableView : NSControl
    {
        readonly Dictionary<string, NSNib> nibs = new Dictionary<string, NSNib>();
        readonly List<NSTableColumn> columns = new List<NSTableColumn>();
        readonly Dictionary<(nint column, nint row), NSView> cells = new Dictionary<(nint, nint), NSView>();
        NSTableViewSource source;

        protected internal NSTableView(IntPtr handle) : base(handle) { }

        public NSColor BackgroundColor { get; set; }
        public NSTableViewSelectionHighlightStyle SelectionHighlightStyle { get; set; }
        public bool UsesStaticContents { get; set; }
        public nint SelectedRow { get; private set; } = -1;

        public NSTableViewSource Source
        {
            get => source;
            set { source = value; ReloadData(); }
        }

        public NSTableColumn[] TableColumns() => columns.ToArray();
        public void AddColumn(NSTableColumn tableColumn) => columns.Add(tableColumn);
        public void RemoveColumn(NSTableColumn tableColumn) => columns.Remove(tableColumn);
        public void RegisterNib(NSNib nib, string identifier) => nibs[identifier] = nib;

        public NSView MakeView(string identifier, NSObject owner)
        {
            var name = nibs.TryGetValue(identifier ?? string.Empty, out var nib) ? nib.Name : identifier;
            // When nothing is registered under the name, this gives a new empty NSTableCellView,
            // whereas AppKit gives null when it finds no view for the identifier.
            return NibLoader.FindRegistered(name) != null ? (NSView)NibLoader.Load(name, owner, typeof(NSView)) : new NSTableCellView();
        }

        public nint RowCount => source?.GetRowCount(this) ?? 0;

        /// <summary>Columns shown: a table without columns shows one.</summary>
        internal int ColumnCount => Math.Max(columns.Count, 1);

        /// <summary>The view of a cell, asked of the source once and kept until ReloadData.</summary>
        public NSView GetView(nint column, nint row, bool makeIfNecessary)
        {
            if (cells.TryGetValue((column, row), out var view) || !makeIfNecessary || source == null || row < 0 || row >= RowCount || column < 0 || column >= ColumnCount)
                return view;
            view = source.GetViewForItem(this, columns.ElementAtOrDefault((int)column), row);
            if (view != null)
            {
                cells[(column, row)] = view;
                AddSubview(view);
            }
            return view;
        }

        /// <summary>What a layout pass does: every row gets its views.</summary>
        internal void RealizeRows()
        {
            for (nint r = 0; r < RowCount; r++)
                for (nint c = 0; c < ColumnCount; c++)
                    GetView(c, r, true);
        }

        public void ReloadData()
        {
            foreach (var v in cells.Values)
                v.RemoveFromSuperview();
            cells.Clear();
            if (SelectedRow >= RowCount)
                SelectedRow = -1;
        }

        /// <summary>
        /// byExtendingSelection is ignored, so the selection is always this one row, while AppKit
        /// adds the row to the existing selection when multiple selection is allowed.
        /// </summary>
        public void SelectRow(nint row, bool byExtendingSelection) => SetSelection(row);
        public void DeselectRow(nint row) { if (SelectedRow == row) SetSelection(-1); }
        public void DeselectAll(NSObject sender) => SetSelection(-1);
        /// <summary>
        /// Scrolling does nothing here.
        /// </summary>
        public void ScrollRowToVisible(nint row) { }
        public void ScrollColumnToVisible(nint column) { }

        /// <summary>What a click on a row does: ask ShouldSelectRow, then select.</summary>
        internal bool UserSelect(nint row)
        {
            if (source != null && !source.ShouldSelectRow(this, row))
                return false;
            var proposed = new NSIndexSet();
            proposed.Indexes.Add(row);
            var chosen = source?.GetSelectionIndexes(this, proposed) ?? proposed;
            if (chosen.Count == 0)
                return false;
            SetSelection((nint)chosen.FirstIndex);
            return true;
        }

        void SetSelection(nint row)
        {
            if (SelectedRow == row)
                return;
            SelectedRow = row;
            source?.SelectionDidChange(new NSNotification(new NSString("NSTableViewSelectionDidChangeNotification"), this, null));
        }
    }
}
