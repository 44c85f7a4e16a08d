/*
 * Text box editor for double values that filters keystrokes by character class and parses the full
 * text only when the value is read. SetValue loads a value as text in the digit pattern and clears
 * the change flag; GetValue parses the current text with double.TryParse and also clears the flag.
 * Min and Max are checked only through IsValidRange, not while typing or loading.
 */
using System;
using System.Windows;
using System.Windows.Controls;


namespace Keysight.ModularInstruments.Common.Sfp.ControlsSupport
{
    class EditorDouble : EditorNumber
    {
        double currentValue = 0;
        double maxValue = double.MaxValue;
        double minValue = double.MinValue;
        int digits = 3;
        string formatString = "#0.###";

        public EditorDouble()
            : base()
        {
        }

        public EditorDouble(double min, double max)
            : base()
        {
            Min = min;
            Max = max;
        }

        public double Min
        {
            get { return minValue; }
            set { minValue = value; }
        }

        public double Max
        {
            get { return maxValue; }
            set { maxValue = value; }
        }

        /// <summary>
        /// Same pattern as TextBoxDouble: "#0." plus one '#' per digit; only later SetValue calls
        /// use it.
        /// </summary>
        public int Digits
        {
            get { return digits; }
            set
            {
                digits = value;
                formatString = "#0.";
                for (int d = 0; d < digits; d++)
                {
                    formatString += "#";
                }
            }
        }




        /// <summary>
        /// Exponent letters are allowed so text such as "1.5e-3" can be typed.
        /// </summary>
        public override bool IsValidChar(char charData)
        {
            bool valid = false;
            if (Char.IsDigit(charData) || charData == '-' || charData == '.' || charData == 'E' || charData == 'e')
            {
                valid = true;
            }
            return valid;
        }

        /// <summary>
        /// Accepts any candidate text, so intermediate strings like "1e" or "--" pass while typing
        /// and are rejected only when GetValue fails to parse them.
        /// </summary>
        public override bool IsValidPartial(string numberStr)
        {
            bool isValid = false;
            isValid = true;
            return isValid;
        }

        /// <summary>
        /// Inclusive on both ends; NaN fails both comparisons and counts as out of range.
        /// </summary>
        public bool IsValidRange(double value)
        {
            if ((value >= minValue) && (value <= maxValue))
            {
                return true;
            }
            return false;
        }


        private bool ConvertToValue(string numberStr, out double val)
        {
            try
            {
                return double.TryParse(numberStr, out val);
            }
            catch
            {
                val = 0;
                return false;
            }
        }

        

        public bool SetValue(double newValue)
        {
            bool valid = true;
            try
            {
                // keep this value
                currentValue = newValue;
                // set the text to this value
                Text = currentValue.ToString(formatString);
                // place the cursor at the end of the text
                CaretIndex = Text.Length;
                // mark that no change was made
                HasChanged = false;
            }
            catch
            {
                valid = false;
            }
            return valid;
        }

        /// <summary>
        /// Returns false with a zero value when the text does not parse, for example empty text.
        /// </summary>
        public bool GetValue(out double theValue)
        {
            // get the value of the text box 
            bool valid = ConvertToValue(Text, out theValue);
            HasChanged = false;   // no need to save this value
            return valid;
        }

    }
}
