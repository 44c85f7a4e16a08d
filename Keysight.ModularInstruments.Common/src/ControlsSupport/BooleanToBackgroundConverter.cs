/*
 * Maps a boolean to one of two brushes looked up in the application resources. The parameter is a
 * name such as "RedGreen", and its first colour is used for true and its second for false. The
 * default colour falls back to the system control brush when its resource is missing.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;


namespace Keysight.ModularInstruments.Common.Sfp.ControlsSupport
{
    public class BooleanToBackgroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //get the colors to use
            var defaultColor = Application.Current.TryFindResource("AcclHorizontalControlGradientBrush") as Brush;
            defaultColor = defaultColor ?? SystemColors.ControlBrush;

            // A null value skips the parameter entirely and shows the default brush.
            if (value == null)
            {
                return defaultColor;
            }
            // A missing resource leaves the brush null, so any choice that uses it returns null.
            var green = Application.Current.TryFindResource("StatusGreenGradientBrush") as Brush;
            var red = Application.Current.TryFindResource("StatusRedGradientBrush") as Brush;
            var yellow = Application.Current.TryFindResource("StatusYellowGradientBrush") as Brush;

            //Check the parameter to see what colors to return based on the return
            Brush Color1;
            Brush Color2;
            // A null parameter, and any unrecognised name at the final else, behave as
            // GreenDefault. Names are matched ignoring case.
            string parameterStr = parameter == null ? "GreenDefault" : parameter.ToString();
            if (parameterStr.Equals("GreenDefault", StringComparison.InvariantCultureIgnoreCase))
            {
                Color1 = green;
                Color2 = defaultColor;
            }
            else if (parameterStr.Equals("DefaultGreen", StringComparison.InvariantCultureIgnoreCase))
            {
                Color1 = defaultColor;
                Color2 = green;
            }
            else if (parameterStr.Equals("RedDefault", StringComparison.InvariantCultureIgnoreCase))
            {
                Color1 = red;
                Color2 = defaultColor;
            }
            else if (parameterStr.Equals("DefaultRed", StringComparison.InvariantCultureIgnoreCase))
            {
                Color1 = defaultColor;
                Color2 = red;
            }
            else if (parameterStr.Equals("RedGreen", StringComparison.InvariantCultureIgnoreCase))
            {
                Color1 = red;
                Color2 = green;
            }
            else if (parameterStr.Equals("GreenRed", StringComparison.InvariantCultureIgnoreCase))
            {
                Color1 = green;
                Color2 = red;
            }
            else if (parameterStr.Equals("GreenYellow", StringComparison.InvariantCultureIgnoreCase))
            {
                Color1 = green;
                Color2 = yellow;
            }
            else
            {
                Color1 = green;
                Color2 = defaultColor;
            }

            // The value goes through ToString, so both a bool and the strings "True" or "false"
            // work. Any other text makes bool.Parse throw, and nothing here catches it. For
            // example, "RedGreen" with true gives red and with false gives green.
            return (bool.Parse(value.ToString())) ? Color1 : Color2;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
