using System;
using Foundation;
using MvvmCross.Binding.Mac.Views;

namespace CynoVex.Mac
{
    /// <summary>
    /// Root view of the "CustomUnitElevationView" nib; the register name must match the nib.
    /// </summary>
    [Register("CustomUnitElevationView")]
    public class CustomUnitElevationView : MvxView
    {
        public CustomUnitElevationView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public CustomUnitElevationView(NSCoder coder) : base(coder)
        {
        }
    }
}
