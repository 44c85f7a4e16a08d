/*
 * Shows a double-valued dependency property as formatted text and sends all editing to a
 * NumberEditorDialog opened beside the control. Setting Value first runs the coerce callback,
 * which clamps it into Min..Max. The change callback then rewrites Text by dividing by the display
 * unit's multiplier and formatting with the digit pattern. Changing DisplayUnits re-renders at
 * once, while a Digits change only affects later renders. DoEdit, which the base class calls on
 * key, text or menu input, writes an accepted dialog value back into Value.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Keysight.ModularInstruments.Common.Sfp.ControlsSupport;

namespace Keysight.ModularInstruments.Common.Sfp.Controls
{
    public class TextBoxDouble : TextBoxNumber
    {
        /// <summary>
        /// Only Value has coercion; Min and Max register no callbacks, so changing them does not
        /// re-clamp a Value already stored.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double),
            typeof(TextBoxDouble), new UIPropertyMetadata(0.0, new PropertyChangedCallback(ValueChangeCallback),
            new CoerceValueCallback(ValueCoerceCallback)));
        public static readonly DependencyProperty MinProperty = DependencyProperty.Register("Min", typeof(double), 
            typeof(TextBoxDouble), new UIPropertyMetadata(double.MinValue));
        public static readonly DependencyProperty MaxProperty = DependencyProperty.Register("Max", typeof(double),
            typeof(TextBoxDouble), new UIPropertyMetadata(double.MaxValue));


        double displayValue = 0;
        int digits = 3;
        string formatString = "#0.###";


        public TextBoxDouble()
            : base()
        {
            // Rebuilds formatString; with 3 digits it yields the same "#0.###" pattern as the
            // field initializer.
            Digits = 3;
        }

        //----------------------
        // The Properties
        //----------------------

        public double Value
        {
            get { return (double)base.GetValue(ValueProperty); }
            set { base.SetValue(ValueProperty, value); }
        }
        private static void ValueChangeCallback(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            double newValue = (double)e.NewValue;
            TextBoxDouble uc = source as TextBoxDouble;
            uc.setDisplayValue(newValue);
        }

        /// <summary>
        /// The upper bound is applied before the lower bound, so if Min exceeds Max the result is
        /// Min. Example: with Min 0 and Max 10, 12 becomes 10 and -3 becomes 0.
        /// </summary>
        private static object ValueCoerceCallback(DependencyObject sender, object data)
        {
            double localValue = (double)data;
            TextBoxDouble uc = sender as TextBoxDouble;
            if (localValue > uc.Max)
            {
                localValue = uc.Max;
            }
            if (localValue < uc.Min)
            {
                localValue = uc.Min;
            }
            return localValue;
        }
        public double Min
        {
            get { return (double)base.GetValue(MinProperty); }
            set { base.SetValue(MinProperty, value); }
        }
        public double Max
        {
            get { return (double)base.GetValue(MaxProperty); }
            set { base.SetValue(MaxProperty, value); }
        }

        /// <summary>
        /// Example: 2500 with a multiplier of 1000 shows "2.5", and 1234.56789 with a multiplier of
        /// 1 and three digits shows "1234.568". If reading the multiplier throws, the unscaled
        /// value is shown.
        /// </summary>
        private void setDisplayValue(double value)
        {
            try
            {
                displayValue = value / Units.Multiplier;
            }
            catch
            {
                // no multiplier, just display the value 
                displayValue = value;
            }
            Text = displayValue.ToString(formatString);
            CaretIndex = Text.Length;

        }

        public UnitMultiplier DisplayUnits
        {
            get { return Units; }
            set
            {
                Units = value;
                // re-compute display value
                setDisplayValue(Value);
            }
        }

        /// <summary>
        /// Builds "#0." followed by one '#' per digit, so 2 gives "#0.##"; trailing zeros are
        /// dropped because '#' is optional. Text is not refreshed here.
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
        /// The dialog gets the current Value, units, digits and limits. Value is assigned, and so
        /// clamped, and EDIT_END is signalled only when the dialog reports a change, so an
        /// unchanged edit leaves state and listeners untouched.
        /// </summary>
        protected override void DoEdit(string firstChars)
        {
            // launch edit window right next to control
            editorDialog = new NumberEditorDialog();

            editorDialog.Owner = Window.GetWindow(this);
            Point locationPt = GetLocation(Window.GetWindow(this), ActualWidth);

            editorDialog.edit(FieldName, UnitList, DisplayUnits, Value, digits, Min, Max, firstChars, locationPt);

            // don't update value if dialog's value didn't change.                  
            hasChanged = editorDialog.HasChanged;

            if (hasChanged)
            {
                Value = editorDialog.CurrentDoubleValue;

                // signal not in edit mode
                SignalEditState(EDIT_END);
            }
        }
    }
}
