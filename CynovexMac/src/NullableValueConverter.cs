/*
 * Lets a bound value pass through unchanged toward the view. On the way back, it turns null or
 * empty text into null and strips commas from any other value's string form.
 */
using System;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Cynovex.Code.ViewModels;
using MvvmCross.Platform.Converters;
using System.Globalization;
using AppKit;

namespace CynoVex.Mac
{
    public class NullableValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // For example, "1,234" becomes "1234", and "" becomes null, so an empty field clears a
            // nullable property instead of failing to parse.
            return string.IsNullOrEmpty(value?.ToString()) ? null : value.ToString().Replace(",", "");
        }
    }
}
