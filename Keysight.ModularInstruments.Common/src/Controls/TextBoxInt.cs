/*
 * Integer numeric text box whose Value dependency property is clamped to Min..Max by coercion and
 * then shown in Text after scaling by the current unit multiplier. A new value goes through
 * SetValue, then ValueCoerceCallback, then ValueChangeCallback, and finally setDisplayValue, which
 * rewrites the text. The user edits either through a NumberEditorDialog in DoEdit or with
 * Increment/Decrement steps. DoEdit signals EDIT_END itself when the value changed, while stepping
 * signals it only when EndIncrDecr is called.
 */
using Keysight.ModularInstruments.Common.Sfp.ControlsSupport;
using Keysight.ModularInstruments.Common.Sfp.Dialogs;
using System;
using System.Linq;
using System.Windows;

namespace Keysight.ModularInstruments.Common.Sfp.Controls
{
    public class TextBoxInt : TextBoxNumber
    {
        /// <summary>
        /// Last scaled value written into Text, kept only between the scaling and the text update.
        /// </summary>
        private int displayValue = 0;
        //Dependency Properties

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(Int32), typeof(TextBoxInt),
                new UIPropertyMetadata(0, new PropertyChangedCallback(ValueChangeCallback),
                    new CoerceValueCallback(ValueCoerceCallback)));

        /// <summary>
        /// Min and Max have no change callbacks, so changing either does not re-clamp a Value that
        /// is already stored.
        /// </summary>
        public static readonly DependencyProperty MinProperty =
            DependencyProperty.Register("Min", typeof(Int32), typeof(TextBoxInt),
                new UIPropertyMetadata(Int32.MinValue));

        public static readonly DependencyProperty MaxProperty =
            DependencyProperty.Register("Max", typeof(Int32), typeof(TextBoxInt),
                new UIPropertyMetadata(Int32.MaxValue));

        //Constructors

        public TextBoxInt()
        {
        }

        //Properties

        /// <summary>
        /// Gets/sets the value
        /// </summary>
        public int Value
        {
            get
            {
                return (int)GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        private static void ValueChangeCallback(
              DependencyObject source,
              DependencyPropertyChangedEventArgs e)
        {
            Int32 count = (Int32)e.NewValue;
            TextBoxInt countNumeric = source as TextBoxInt;
            countNumeric.setDisplayValue(count);
        }

        /// <summary>
        /// Clamps to Max first and Min second, so with Min 0 and Max 100 an input of 150 becomes
        /// 100; if Min exceeds Max, Min wins because it is checked last.
        /// </summary>
        private static object ValueCoerceCallback(DependencyObject sender, object data)
        {
            Int32 value = (Int32)data;
            TextBoxInt numeric = sender as TextBoxInt;
            if (value > numeric.Max)
            {
                value = numeric.Max;
            }
            if (value < numeric.Min)
            {
                value = numeric.Min;
            }
            return value;
        }

        public int Min
        {
            get
            {
                return (int)GetValue(MinProperty);
            }
            set
            {
                SetValue(MinProperty, value);
            }
        }

        public int Max
        {
            get
            {
                return (int)GetValue(MaxProperty);
            }
            set
            {
                SetValue(MaxProperty, value);
            }
        }

        /// <summary>
        /// Reads the current Value rather than the parameter. The integer cast truncates, so Value
        /// 2500 with a multiplier of 1000 shows 2. If the division or cast throws, the raw Value is
        /// shown instead. The caret is moved to the end of the rewritten text.
        /// </summary>
        private void setDisplayValue(int value)
        {
            try
            {
                displayValue = (int)(Value / Units.Multiplier);
            }
            catch
            {
                displayValue = Value;
            }
            Text = displayValue.ToString();
            CaretIndex = Text.Length;
        }

        /// <summary>
        /// Gets/sets the textbox display units
        /// </summary>
        public UnitMultiplier DisplayUnits
        {
            get
            {
                return Units;
            }
            // Setting the units re-renders the text immediately with the new multiplier; Value
            // itself is unchanged.
            set
            {
                Units = value;
                setDisplayValue(this.Value);
            }
        }

        /// <summary>
        /// Passes the current value and limits to the dialog, then reads HasChanged once edit
        /// returns. The new value goes through coercion, and EDIT_END is signalled only when
        /// something changed.
        /// </summary>
        protected override void DoEdit(string firstChar)
        {
            //Show the KeypadDlg and allow User to edit the value
            editorDialog = new NumberEditorDialog();
            editorDialog.Owner = Window.GetWindow(this);
            var pointDialog = GetLocation(Window.GetWindow(this), ActualWidth);
            editorDialog.edit(FieldName, UnitList, DisplayUnits, Value,
                this.Min, this.Max, firstChar, pointDialog);

            hasChanged = editorDialog.HasChanged;
            if (hasChanged)
            {
                Value = editorDialog.CurrentIntValue;
                SignalEditState(TextBoxNumber.EDIT_END);
            }
        }

        // related to key up/Down increment/Decrement functions
        public void Increment()
        {
            // The comparison stops the step at Max, which also keeps Value + 1 from overflowing at
            // Int32.MaxValue; Decrement does the same at Min.
            if (Value < Max)
            {
                Value += 1;
                hasChanged = true;
            }
        }

        public void Decrement()
        {
            if (Value > Min)
            {
                Value -= 1;
                hasChanged = true;
            }
        }

        /// <summary>
        /// Increment and Decrement do not signal the end of editing themselves; call this after a
        /// run of steps to report it.
        /// </summary>
        public void EndIncrDecr()
        {
            SignalEditState(TextBoxNumber.EDIT_END);
        }
    }
}
