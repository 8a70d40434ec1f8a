/*
 * Negates a bound bool for MvvmCross bindings, so true displays as false and false as true.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace OnTrack.iOS
{
    public class InverseValueConverter : MvxValueConverter<bool, bool>
    {
        protected override bool Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return !value;
        }
    }
}
