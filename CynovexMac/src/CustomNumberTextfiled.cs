/*
 * Text field that attaches a decimal NSNumberFormatter only when it is built from a native handle,
 * for example by a XIB; the parameterless constructor adds no formatter.
 */
using System;

using AppKit;
using Foundation;

namespace CynoVex.Mac
{
    [Register("CustomNumberTextfiled")]
    public class CustomNumberTextfiled : NSTextField, INSTextFieldDelegate
    {
        public CustomNumberTextfiled()
        {
        }

        public CustomNumberTextfiled(System.IntPtr h) : base(h)
        {
            NSNumberFormatter format = new NSNumberFormatter();
            format.NumberStyle = NSNumberFormatterStyle.Decimal;
            this.Formatter = format;
        }
    }
}
