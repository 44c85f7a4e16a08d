using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Keysight.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// NumericEntry's text box. It shows the value in the best unit of the unit list with the
    /// digits asked for, reads typed values such as "2.5 GHz", "2.5G" or "250u", steps the value
    /// on the special buttons, and writes the result back to its NumericEntry.
    /// </summary>
    public class EntryTextBox : TextBox
    {
        private static readonly Regex NumberPattern = new Regex(@"^\s*([+-]?(\d+\.?\d*|\.\d+)([eE][+-]?\d+)?)\s*(.*?)\s*$");
        private NumericEntry mNumericEntry;
        private List<UnitMultiplier> mUnitList = new List<UnitMultiplier>();
        private double mResolution = double.MinValue;

        public EntryTextBox()
        {
            Digits = 6;
        }

        public List<UnitMultiplier> UnitList
        {
            set { mUnitList = value ?? new List<UnitMultiplier>(); }
        }

        /// <summary>Shows every digit of the value instead of Digits significant ones.</summary>
        public bool ShowAllDigits { get; set; }

        /// <summary>A numeric format string, such as "F3", used instead of Digits when set.</summary>
        public string ShortFormat { get; set; }

        /// <summary>The significant digits shown.</summary>
        public int Digits { get; set; }

        /// <summary>Entered values are rounded to a multiple of it when it is positive.</summary>
        public double Resolution
        {
            set { mResolution = value; }
        }

        /// <summary>The step of the up and down buttons when positive.</summary>
        public double PreferredIncrement { get; set; }

        /// <summary>Steps by one of the shown unit instead of the last shown digit.</summary>
        public bool PreferUnitStep { get; set; }

        /// <summary>The unit always shown; null chooses the best unit of the list for each value.</summary>
        public UnitMultiplier DisplayUnits { get; set; }

        /// <summary>Shows "/div" after the unit.</summary>
        public bool IsPerDiv { get; set; }

        public void SetNumericEntry(NumericEntry numericEntry)
        {
            mNumericEntry = numericEntry;
        }

        public void ProcessButton(SpecialButtons button)
        {
            double value = mNumericEntry.Value;
            switch (button)
            {
                case SpecialButtons.MinButton:
                    value = mNumericEntry.Min;
                    break;
                case SpecialButtons.MaxButton:
                    value = mNumericEntry.Max;
                    break;
                case SpecialButtons.ZeroButton:
                    value = 0.0;
                    break;
                case SpecialButtons.UpButton:
                    value = (double)((decimal)value + (decimal)Increment(value));
                    break;
                case SpecialButtons.DownButton:
                    value = (double)((decimal)value - (decimal)Increment(value));
                    break;
            }
            mNumericEntry.Value = value;
        }

        public void FormatEntry(double value)
        {
            Text = Format(value);
        }

        /// <summary>The value as the tooltip shows a bound; empty for an unbounded one.</summary>
        public string FormatToolTipEntry(double value)
        {
            return value <= double.MinValue || value >= double.MaxValue ? string.Empty : Format(value);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                Commit();
                SelectAll();
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                FormatEntry(mNumericEntry.Value);
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            Commit();
            base.OnLostKeyboardFocus(e);
        }

        /// <summary>Reads the typed text; text that is no value puts the current value back.</summary>
        private void Commit()
        {
            double value;
            if (TryParse(Text, out value))
            {
                if (mResolution > 0)
                {
                    value = Math.Round(value / mResolution) * mResolution;
                }
                mNumericEntry.Value = value;
            }
            FormatEntry(mNumericEntry.Value);
        }

        private bool TryParse(string text, out double value)
        {
            value = 0.0;
            Match match = NumberPattern.Match(text.Replace("/div", string.Empty));
            if (!match.Success || !double.TryParse(match.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return false;
            }
            string suffix = match.Groups[4].Value;
            UnitMultiplier unit = suffix.Length == 0 ? ShownUnit(mNumericEntry.Value) : FindUnit(suffix);
            if (unit == null)
            {
                return false;
            }
            value *= unit.Multiplier;
            return true;
        }

        /// <summary>
        /// The unit a suffix names: its exact name, else one name that ignores case, else the
        /// unit whose name starts with the suffix, such as "G" for "GHz" or "m" for "mV".
        /// </summary>
        private UnitMultiplier FindUnit(string suffix)
        {
            return mUnitList.FirstOrDefault(u => u.DisplayUnits == suffix)
                ?? mUnitList.FirstOrDefault(u => string.Equals(u.DisplayUnits, suffix, StringComparison.OrdinalIgnoreCase))
                ?? mUnitList.FirstOrDefault(u => u.DisplayUnits.StartsWith(suffix, StringComparison.Ordinal));
        }

        /// <summary>The display unit, else the largest unit of the list not above the value.</summary>
        private UnitMultiplier ShownUnit(double value)
        {
            if (DisplayUnits != null || mUnitList.Count == 0)
            {
                return DisplayUnits ?? UnitMultiplier.UNIT_NONE;
            }
            List<UnitMultiplier> ascending = mUnitList.OrderBy(u => u.Multiplier).ToList();
            return ascending.LastOrDefault(u => u.Multiplier <= Math.Abs(value)) ?? ascending[0];
        }

        private string Format(double value)
        {
            UnitMultiplier unit = ShownUnit(value);
            double shown = value / unit.Multiplier;
            string number = ShowAllDigits ? shown.ToString("R", CultureInfo.InvariantCulture)
                : shown.ToString(string.IsNullOrEmpty(ShortFormat) ? "G" + Math.Max(Digits, 1) : ShortFormat, CultureInfo.InvariantCulture);
            string units = unit.DisplayUnits + (IsPerDiv ? "/div" : string.Empty);
            return units.Length == 0 ? number : number + " " + units;
        }

        /// <summary>
        /// The preferred increment, else one of the shown unit, else the resolution, else one in
        /// the last of the Digits significant digits shown.
        /// </summary>
        private double Increment(double value)
        {
            double unit = ShownUnit(value).Multiplier;
            if (PreferredIncrement > 0)
            {
                return PreferredIncrement;
            }
            if (PreferUnitStep)
            {
                return unit;
            }
            if (mResolution > 0)
            {
                return mResolution;
            }
            double shown = Math.Abs(value / unit);
            int leading = shown == 0.0 ? 0 : (int)Math.Floor(Math.Log10(shown));
            return Math.Pow(10, leading - Math.Max(Digits, 1) + 1) * unit;
        }
    }
}
