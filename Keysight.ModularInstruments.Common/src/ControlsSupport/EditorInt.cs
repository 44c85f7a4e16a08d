/*
 * Integer counterpart of the double editor: the same SetValue/GetValue pair loads and reads text
 * while clearing the change flag. Typed and pasted text is parsed at every step, so the box holds
 * only an integer, empty text or a lone minus sign. Range checking stays separate in IsValidRange.
 */
using System;
using System.Windows;
using System.Windows.Controls;


namespace Keysight.ModularInstruments.Common.Sfp.ControlsSupport
{
    class EditorInt : EditorNumber
    { 
        int mCurrentValue = 0;
        int mMaxValue = int.MaxValue;
        int mMinValue = int.MinValue;

        public EditorInt()
            : base()
        {
        }

        public EditorInt(int min, int max)
            : base()
        {
            Min = min;
            Max = max;
        }

        #region Properties
        public int Min
        {
            get { return mMinValue; }
            set { mMinValue = value; }
        }

        public int Max
        {
            get { return mMaxValue; }
            set { mMaxValue = value; }
        }
        #endregion

        /// <summary>
        /// Uses the default integer format, so the text has no grouping separators.
        /// </summary>
        public bool SetValue(int newValue)
        {
            bool valid = true;
            try
            {
                // keep this value
                mCurrentValue = newValue;
                // set the text to this value
                Text = mCurrentValue.ToString();
                // place the cursor at the end of the text
                CaretIndex = Text.Length; ;
                // mark that no change was made
                HasChanged = false;
            }
            catch
            {
                valid = false;
            }
            return valid;
        }

        public bool GetValue(out int theValue)
        {
            // get the value of the text box 
            bool valid = ConvertToValue(Text, out theValue);
            HasChanged = false;   // no need to save this value
            return valid;
        }

        public override bool IsValidChar(char charData)
        {
            bool valid = false;
            if (Char.IsDigit(charData) || charData == '-')
            {
                valid = true;
            }
            return valid;
        }

        /// <summary>
        /// Example with Min 0: "" passes, "-" fails because negatives are impossible, "-5" passes
        /// because only parsing is checked here, and "99999999999" fails because it overflows int.
        /// </summary>
        public override bool IsValidPartial(string numberStr)
        {
            bool isValid = false;
            if (numberStr.Length == 0)
            {
                isValid = true;
            }
            else if (numberStr == "-" && (mMinValue < 0))
            {
                isValid = true;
            }
            else
            {
                int val;
                isValid = ConvertToValue(numberStr, out val);
            }
            return isValid;
        }

        /// <summary>
        /// Both limits are inclusive; with the default limits every int passes.
        /// </summary>
        public bool IsValidRange(int value)
        {
            if ((value >= mMinValue) && (value <= mMaxValue))
            {
                return true;
            }
            return false;
        }


        private bool ConvertToValue(string numberStr, out int val)
        {
            try
            {
                return int.TryParse(numberStr, out val);
            }
            catch
            {
                val = 0;
                return false;
            }
        }
    }
}
