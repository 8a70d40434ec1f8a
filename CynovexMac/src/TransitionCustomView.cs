/*
 * Fills a panel for a transition from a WorkOutModelItem: LoadData copies the item's ready-made
 * title and time strings into the nib's label outlets and sets a fixed image. The outlets must be
 * connected before LoadData runs, and any failure while filling is logged through the Mvx logger
 * rather than rethrown.
 */
using System;
using System.Drawing;

using Foundation;
using AppKit;
using Cynovex;
using Cynovex.Code.ViewModels;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Mac.Views;
using MvvmCross.Platform;
using CoreGraphics;

namespace CynoVex.Mac
{
    [Register("TransitionCustomView")]
    public class TransitionCustomView : NSView
    {
        #region Constructors

        public TransitionCustomView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public TransitionCustomView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        #endregion

        void Initialize()
        {
        }

        /// <summary>
        /// Nothing is computed here; every value is already a formatted string on the item. A null
        /// loadItem or an unconnected outlet throws a NullReferenceException that the catch below
        /// absorbs, so labels set before the fault keep their new text and later ones keep their
        /// old text.
        /// </summary>
        public void LoadData(WorkOutModelItem loadItem)
        {
            try
            {
                // The image is looked up by name in the app bundle and does not depend on
                // loadItem.
                transitionImageView.Image = NSImage.ImageNamed("Transition.png");
                transitionTitle.StringValue = loadItem.TransitionName;

                activeTimeTitle.StringValue = loadItem.ActiveTimeTitle;
                totalDurationTitle.StringValue = loadItem.TotalDurationTitle;

                activeTimeValue.StringValue = loadItem.TransitionActiveTimeWithMilliSec;
                totalDurationvalue.StringValue = loadItem.TransitionDurationWithMilliSec;
                           
            }
            catch (Exception e)
            {
                // Writes the type name, then the stack trace, then the full exception text as one
                // string; the exception is swallowed, so callers get no sign the panel is only
                // partly filled.
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + e.StackTrace + e.ToString());
            }

        }

        [Outlet]
        NSTextField activeTimeTitle { get; set; }

        [Outlet]
        NSTextField activeTimeValue { get; set; }

        [Outlet]
        NSTextField totalDurationTitle { get; set; }

        [Outlet]
        NSTextField totalDurationvalue { get; set; }

        [Outlet]
        NSImageView transitionImageView { get; set; }

        [Outlet]
        NSTextField transitionTitle { get; set; }

        /// <summary>
        /// Each outlet is disposed and then set to null, so a second run finds them all null and
        /// does nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (transitionImageView != null)
            {
                transitionImageView.Dispose();
                transitionImageView = null;
            }

            if (transitionTitle != null)
            {
                transitionTitle.Dispose();
                transitionTitle = null;
            }

            if (activeTimeValue != null)
            {
                activeTimeValue.Dispose();
                activeTimeValue = null;
            }

            if (totalDurationvalue != null)
            {
                totalDurationvalue.Dispose();
                totalDurationvalue = null;
            }

            if (activeTimeTitle != null)
            {
                activeTimeTitle.Dispose();
                activeTimeTitle = null;
            }

            if (totalDurationTitle != null)
            {
                totalDurationTitle.Dispose();
                totalDurationTitle = null;
            }
        }

    }
}
