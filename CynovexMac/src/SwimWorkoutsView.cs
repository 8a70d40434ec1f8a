/*
 * Empty NSView subclass registered with Objective-C under its class name so a XIB can create it.
 * The handle and coder constructors both call Initialize, which does nothing, so the view adds no
 * behavior beyond NSView.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Xamarin.Mac;

using Cynovex;

#pragma warning disable 1591

namespace CynoVex.Mac
{
    [Register("SwimWorkoutsView")]
    public class SwimWorkoutsView : NSView
    {
        public SwimWorkoutsView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public SwimWorkoutsView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
        }
    }
}
