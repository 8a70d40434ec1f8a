/*
 * A table cell view that carries its own MvvmCross binding context. Each constructor calls
 * Initialize, so BindingContext exists before anything uses it. DataContext reads and writes
 * through to that context. Disposing clears all bindings before the native view is released.
 */
using System;
using AppKit;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform.Core;
using Foundation;
namespace CynoVex.Mac
{
    [Register("BaseTableCellView")]
    public class BaseTableCellView : NSTableCellView, IMvxBindingContextOwner, IMvxDataConsumer
    {
        /// <summary>
        /// Used when the runtime wraps an existing native cell, and by the coder constructor when a
        /// cell is decoded from a nib; both start with an empty binding text.
        /// </summary>
        public BaseTableCellView(IntPtr handle) : base(handle)
        {
            this.Initialize(string.Empty);
        }

        [Export("initWithCoder:")]
        public BaseTableCellView(NSCoder coder) : base(coder)
        {
            this.Initialize(string.Empty);
        }

        /// <summary>
        /// Code-created cells can supply a binding text, which is handed unchanged to
        /// CreateBindingContext.
        /// </summary>
        public BaseTableCellView(string bindingText)
        {
            this.Initialize(bindingText);
        }

        private void Initialize(string bindingText)
        {
            this.CreateBindingContext(bindingText);
        }

        public IMvxBindingContext BindingContext { get; set; }

        /// <summary>
        /// Forwards to BindingContext and hides the inherited member, so a value set here reaches
        /// bindings created on this cell.
        /// </summary>
        public new object DataContext
        {
            get { return this.BindingContext.DataContext; }
            set { this.BindingContext.DataContext = value; }
        }

        protected override void Dispose(bool disposing)
        {
            // Bindings are cleared only on an explicit Dispose, not on finalization.
            if (disposing)
            {
                this.BindingContext.ClearAllBindings();
            }
            base.Dispose(disposing);
        }
    }
}
