/*
 * Implements a WPF one-way converter that picks one of two colon-separated values from the
 * converter parameter according to a boolean and parses it into the binding's target type. The
 * text before the colon is used for false and the text after it for true. Any parse failure is
 * printed and turned into null.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Data;

namespace Keysight.ModularInstruments.Common.Sfp.ControlsSupport
{
    public class BooleanSelectObjectConverter : IValueConverter
    {
        private static readonly GridLength mStar = new GridLength(1, GridUnitType.Star);

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Input that is null or not a bool, or a missing parameter, yields the integer 0
                // whatever the target type is.
                if (value == null || parameter == null || (value as bool?) == null)
                {
                    return 0;
                }

                var split = parameter.ToString().Split(':');
                // For example, parameter "Collapsed:Visible" with true gives index 1 and
                // "Visible". If the parameter has no colon, true finds no second value and the
                // result is null.
                var index = (bool) value ? 1 : 0;

                if (index < 0 || index >= split.Length)
                {
                    return null;
                }

                if (targetType == typeof (bool))
                {
                    return bool.Parse(split[index]);
                }

                if (targetType == typeof (int))
                {
                    return int.Parse(split[index]);
                }

                if (targetType == typeof (double))
                {
                    // The parameter is written in XAML, so it is parsed with the invariant culture.
                    return double.Parse(split[index], System.Globalization.CultureInfo.InvariantCulture);
                }

                if (targetType == typeof (GridLength))
                {
                    // "*" gives a single star, "2*" a weighted star and a number a pixel length.
                    return split[index].Trim() == "*" ? mStar : split[index].Contains("*")
                        ? new GridLength(Double.Parse(split[index].Replace("*", ""), System.Globalization.CultureInfo.InvariantCulture), GridUnitType.Star)
                        : new GridLength(Double.Parse(split[index], System.Globalization.CultureInfo.InvariantCulture));
                }

                // Any other target type is treated as an enum and parsed ignoring case. A bad name
                // throws and is caught below.
                return Enum.Parse(targetType, split[index],true);
            }
            catch (Exception e)
            {
                Debug.PrintException(e);
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
