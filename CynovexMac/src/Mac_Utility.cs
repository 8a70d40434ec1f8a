/*
 * Static helpers with no shared state: each call works only from its arguments and the app
 * delegate. They build a documents folder path, a window frame sized as a fraction of the visible
 * screen, an NSColor from hex text, and a button title recolored in place.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;
using MvvmCross.Platform;
using System.IO;
using System.Globalization;

namespace CynoVex.Mac
{
	 public class Mac_Utility
	{
		 public static string GetCynovexDocumentsPath()
		{
			// The folder is created when it is missing, so callers get an existing directory
			// unless creation throws.
			var path = Path.Combine(AppDelegate.ApplicationPAth, "Cynovex/Documents");

			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
			return path;
		}

		public static CGRect getWindowResolution(double ratio, bool isFirstTime = false)
		{
			int X = 200;
			int Y = 200;
			int width = 550;
			int height = 400;

			try
			{
				// Each pass overwrites the values, so the last screen in NSScreen.Screens decides
				// the result; with no screens the defaults 200,200 and 550x400 are returned.
				foreach (var screen in NSScreen.Screens)
				{
					var frame = screen.VisibleFrame;
					width = (int)(frame.Width * ratio);
					height = (int)(frame.Height * ratio);
					if (isFirstTime)
					{
						// The window is centered in the visible frame: width 1440 at ratio 0.5
						// gives width 720 and X = (1440 - 720) / 2 = 360.
						X = (int)(frame.Width - width) / 2;
						Y = (int)(frame.Height - height) / 2;

					}
					else
					{
						// The current main window's origin is kept and only the size changes.
						var bounds = AppDelegate.appDelegate._window.Frame;
						X = (int)bounds.X;
						Y = (int)bounds.Y;
					}
				}
				return new CGRect(X, Y, width, height);
			}
			catch (Exception ex)
			{
				// On any exception, whatever values were set so far are returned.
				return new CGRect(X, Y, width, height);
			}
		}

		public static NSColor GetColorFromHex(string hexString)
		{
			try
			{
				hexString = hexString.Replace("#", "");

				// In the short form each digit is doubled, so "abc" becomes "aabbcc".
				if (hexString.Length == 3)
					hexString = new string(new[] { hexString[0], hexString[0], hexString[1], hexString[1], hexString[2], hexString[2] });


				// Other lengths give black, and non-hex digits make int.Parse throw, which the
				// catch also turns into black.
				if (hexString.Length != 6)
					return NSColor.Black;

				// Divides by 255, so "ff" gives 1, and "3B" gives 59/255, about 0.23.
				float red = (float)(int.Parse(hexString.Substring(0, 2), NumberStyles.AllowHexSpecifier) / 255d);
				float green = (float)(int.Parse(hexString.Substring(2, 2), NumberStyles.AllowHexSpecifier) / 255d);
				float blue = (float)(int.Parse(hexString.Substring(4, 2), NumberStyles.AllowHexSpecifier) / 255d);

				return NSColor.FromDeviceRgba(red, green, blue, 1);
			}
			catch (Exception ex)
			{
				return NSColor.Black;
			}
		}

		public static void SetButtonTitleColor(NSButton button, NSColor color)
		{
			// The existing attributed title is copied so its other attributes stay, and only the
			// foreground color over its full length changes.
			var title = new NSMutableAttributedString(button.AttributedTitle);
			var range = new NSRange(0, title.Length);
			title.AddAttribute(NSStringAttributeKey.ForegroundColor, color, range);

			button.AttributedTitle = title;
		}
	}
}
