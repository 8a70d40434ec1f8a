/*
 * Declares the AppKit window type that the remove-watch-list controller casts its window to; it
 * adds nothing beyond its base.
 */
using System;

using Foundation;
using AppKit;

namespace CynoVex.Mac
{
	[Register ("RemoveWatchListWindow")]
	public class RemoveWatchListWindow : NSWindow
	{
		public RemoveWatchListWindow (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public RemoveWatchListWindow (NSCoder coder) : base (coder)
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}
	}
}
