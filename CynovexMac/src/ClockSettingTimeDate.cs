namespace CynoVex.Mac
{
    using System;
	using Foundation;
	using AppKit;

    [Register ("ClockSettingTimeDate")]
    public class ClockSettingTimeDate : NSView
    {
        public ClockSettingTimeDate (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        [Export ("initWithCoder:")]
        public ClockSettingTimeDate (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

		void Initialize()
		{
		}

    }
}
