/*
 * Numeric entry control that wraps an inner entry text box with min, max, zero, up and down
 * buttons, mouse-wheel stepping and dependency properties for Value, Min, Max, Resolution and
 * UnitList. Each Value set is first coerced into the Min..Max range. The change callback then
 * reformats the text box, raises a changed flag that is cleared when read, and sends EDIT_END to
 * EditListener subscribers. Many plain properties only forward to the text box, so they need the
 * XAML children built by the constructor. Stepping is either left to the text box's own button
 * handling, when the configured increment is zero, or done here with decimal arithmetic on Value,
 * clamped to the range.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

namespace Keysight.ModularInstruments.Common.Sfp
{
    public partial class NumericEntry : UserControl
    {
        #region Custom XAML properties
        /// <summary>
        /// Defaults to null, which UnitListChangeCallback ignores, so the text box keeps whatever
        /// unit list it already has.
        /// </summary>
        public static readonly DependencyProperty UnitListProperty =
            DependencyProperty.Register("UnitList", typeof(List<UnitMultiplier>), typeof(NumericEntry),
                                        new UIPropertyMetadata(null, UnitListChangeCallback));
        /// <summary>
        /// The double.MinValue default is never pushed to the text box, because the change callback
        /// runs only when the value actually changes.
        /// </summary>
        public static readonly DependencyProperty ResolutionProperty =
            DependencyProperty.Register("Resolution", typeof(double), typeof(NumericEntry),
                                        new UIPropertyMetadata(double.MinValue, ResolutionChangeCallback));
        /// <summary>
        /// Every set of Value passes through ValueCoerceCallback before ValueChangeCallback sees
        /// it, so the callback only ever receives a value already clamped to Min..Max.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(NumericEntry),
                                        new UIPropertyMetadata((double)0, ValueChangeCallback, ValueCoerceCallback));
        /// <summary>
        /// Min and Max default to the extreme doubles, so Value is not clamped until a range is
        /// set.
        /// </summary>
        public static readonly DependencyProperty MinProperty =
            DependencyProperty.Register("Min", typeof(double), typeof(NumericEntry),
            new UIPropertyMetadata(double.MinValue, MinChangeCallback));
        public static readonly DependencyProperty MaxProperty =
            DependencyProperty.Register("Max", typeof(double), typeof(NumericEntry),
            new UIPropertyMetadata(double.MaxValue, MaxChangeCallback));
        #endregion


        public NumericEntry()
        {
            InitializeComponent();
            // Gives the text box a back-reference to this control. It must follow
            // InitializeComponent, because mEntryTextBox is only assigned there.
            this.mEntryTextBox.SetNumericEntry(this);
        }


        #region Event handlers

        private void OnMinButtonClick(object sender, RoutedEventArgs e)
        {
            this.mEntryTextBox.ProcessButton(SpecialButtons.MinButton);
        }

        /// <summary>
        /// When UpDownButtonIncrement is zero the text box decides the step. Otherwise the
        /// subtraction is done in decimal so that, for example, 0.3 minus 0.1 gives exactly 0.2
        /// rather than 0.19999999999999998, and the result is floored at Min. The decimal casts
        /// throw OverflowException when Value or the increment lies outside decimal's range of
        /// about ±7.9e28.
        /// </summary>
        private void OnDownButtonClick(object sender, RoutedEventArgs e)
        {
            if (this.UpDownButtonIncrement == 0)
                this.mEntryTextBox.ProcessButton(SpecialButtons.DownButton);
            else
                this.Value = Math.Max((double)((decimal)this.Value - (decimal)this.UpDownButtonIncrement), this.Min);
        }

        private void OnZeroButtonClick(object sender, RoutedEventArgs e)
        {
            this.mEntryTextBox.ProcessButton(SpecialButtons.ZeroButton);
        }

        /// <summary>
        /// Mirror of the down button: a decimal addition capped at Max, or the text box's own up
        /// step when the increment is zero.
        /// </summary>
        private void OnUpButtonClick(object sender, RoutedEventArgs e)
        {
            if (this.UpDownButtonIncrement == 0)
                this.mEntryTextBox.ProcessButton(SpecialButtons.UpButton);
            else
                this.Value = Math.Min((double)((decimal)this.Value + (decimal)this.UpDownButtonIncrement), this.Max);
        }

        private void OnMaxButtonClick(object sender, RoutedEventArgs e)
        {
            this.mEntryTextBox.ProcessButton(SpecialButtons.MaxButton);
        }

        /// <summary>
        /// Only the sign of Delta is used, so one notch and a fast multi-notch flick both move a
        /// single step. A Delta of zero does nothing and leaves the event unhandled. Marking the
        /// event handled keeps a surrounding scroll viewer from also scrolling.
        /// </summary>
        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta < 0)
            {
                if (this.MouseWheelIncrement == 0)
                    this.mEntryTextBox.ProcessButton(SpecialButtons.DownButton);
                else
                    this.Value = Math.Max((double)((decimal)this.Value - (decimal)this.MouseWheelIncrement), this.Min);
                e.Handled = true;
            }
            if (e.Delta > 0)
            {
                if (this.MouseWheelIncrement == 0)
                    this.mEntryTextBox.ProcessButton(SpecialButtons.UpButton);
                else
                    this.Value = Math.Min((double)((decimal)this.Value + (decimal)this.MouseWheelIncrement), this.Max);
                e.Handled = true;
            }
        }

        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Enable double clicking on text to select all.
            if (e.OriginalSource.GetType().Name.Contains("Text"))
            {
                this.mEntryTextBox.SelectAll();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Keeps the button width tied to its parent's height, for example a parent 30 high gives a
        /// button 24 wide. It reacts only to height changes and only when the sender and its parent
        /// are FrameworkElements.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Hack for Windows Vista.
            // Width of button does not automatically resize.
            FrameworkElement button = sender as FrameworkElement;
            if (button != null && e.HeightChanged)
            {
                FrameworkElement parent = button.Parent as FrameworkElement;
                if (parent != null)
                {
                    button.Width = parent.ActualHeight / 1.25;
                }
            }
        }
        #endregion


        #region Custom properties to gain access to child properties
        public bool HasMinButton
        {
            get { return this.mMinButton.Visibility == Visibility.Visible; }
            set { this.mMinButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }
        public bool HasMaxButton
        {
            get { return this.mMaxButton.Visibility == Visibility.Visible; }
            set { this.mMaxButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }
        public bool HasZeroButton
        {
            get { return this.mZeroButton.Visibility == Visibility.Visible; }
            set { this.mZeroButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }
        /// <summary>
        /// The small-button panel and the large up/down buttons are mutually exclusive. The getter
        /// reports only the panel's visibility.
        /// </summary>
        public bool HasSmallButtons
        {
            get { return this.mSmallButtons.Visibility == Visibility.Visible; }
            set
            {
                if (value)
                {
                    this.mSmallButtons.Visibility = Visibility.Visible;
                    this.mUpBtn.Visibility = Visibility.Collapsed;
                    this.mDownBtn.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.mSmallButtons.Visibility = Visibility.Collapsed;
                    this.mUpBtn.Visibility = Visibility.Visible;
                    this.mDownBtn.Visibility = Visibility.Visible;
                }
            }
        }
        #endregion


        #region UnitList
        public List<UnitMultiplier> UnitList
        {
            get { return (List<UnitMultiplier>)GetValue(UnitListProperty); }
            // The reference check means that adding or removing items in the list already assigned
            // raises no change callback. A new list instance must be assigned for the text box to
            // see the change.
            set
            {
                if (!object.ReferenceEquals(value, GetValue(UnitListProperty)))
                    SetValue(UnitListProperty, value);
            }
        }
        private static void UnitListChangeCallback(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            List<UnitMultiplier> newValue = (List<UnitMultiplier>)e.NewValue;
            NumericEntry numericEntry = source as NumericEntry;
            if (numericEntry != null && newValue != null)
            {
                numericEntry.mEntryTextBox.UnitList = newValue;
                // The write-back goes through the CLR setter, which finds the same reference
                // already stored and does not call SetValue again.
                numericEntry.UnitList = newValue;
            }
        }
        #endregion


        #region ShowAllDigits
        public bool ShowAllDigits
        {
            get { return this.mEntryTextBox.ShowAllDigits; }
            set { this.mEntryTextBox.ShowAllDigits = value; }
        }
        #endregion


        #region ShortFormat
        public string ShortFormat
        {
            get { return this.mEntryTextBox.ShortFormat; }
            set { this.mEntryTextBox.ShortFormat = value; }
        }
        #endregion


        #region Digits
        public int Digits
        {
            get { return this.mEntryTextBox.Digits; }
            set { this.mEntryTextBox.Digits = value; }
        }
        #endregion


        #region Resolution
        public double Resolution
        {
            get { return (double)GetValue(ResolutionProperty); }
            set
            {
                if (value != (double)GetValue(ResolutionProperty))
                    SetValue(ResolutionProperty, value);
            }
        }
        private static void ResolutionChangeCallback(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            double newValue = (double)e.NewValue;
            NumericEntry numericEntry = source as NumericEntry;
            if (numericEntry != null)
            {
                numericEntry.mEntryTextBox.Resolution = newValue;
                // As with UnitList, the write-back compares equal to the stored value and stops,
                // so there is no recursion.
                numericEntry.Resolution = newValue;
            }
        }
        #endregion


        #region UpDownButtonIncrement
        /// <summary>
        /// Zero, the default, means the up/down buttons use the text box's own stepping instead of
        /// a fixed amount.
        /// </summary>
        public double UpDownButtonIncrement { get; set; }
        #endregion


        #region MouseWheelIncrement
        public double MouseWheelIncrement { get; set; }
        #endregion


        #region PreferredIncrement
        public double PreferredIncrement
        {
            get { return this.mEntryTextBox.PreferredIncrement; }
            set { this.mEntryTextBox.PreferredIncrement = value; }
        }
        #endregion


        #region PreferUnitStep
        public bool PreferUnitStep
        {
            get { return this.mEntryTextBox.PreferUnitStep; }
            set { this.mEntryTextBox.PreferUnitStep = value; }
        }
        #endregion


        #region DisplayUnits
        public UnitMultiplier DisplayUnits
        {
            get { return this.mEntryTextBox.DisplayUnits; }
            set { this.mEntryTextBox.DisplayUnits = value; }
        }
        #endregion


        #region IsPerDiv
        public bool IsPerDiv
        {
            get { return this.mEntryTextBox.IsPerDiv; }
            set { this.mEntryTextBox.IsPerDiv = value; }
        }
        #endregion


        #region EditListenerHandler
        /// <summary>
        /// These two states are the only arguments passed to EditListener subscribers from this
        /// class; ValueChangeCallback sends EDIT_END on each value change.
        /// </summary>
        public const int EDIT_BEGIN = 0; // User begins entering new value (begin keypad/tweak)
        public const int EDIT_END = 1; // User has completed new value (exited keypad or user changed focus; not triggered by clear field)
        private EditChangedEventHandler mEditChangedEventHandler;
        public delegate void EditChangedEventHandler(int editState);
        /// <summary>
        /// The custom accessors keep the combined delegate in a field, so the static
        /// ValueChangeCallback can invoke it through the instance.
        /// </summary>
        public event EditChangedEventHandler EditListener
        {
            add { this.mEditChangedEventHandler = (EditChangedEventHandler)Delegate.Combine(this.mEditChangedEventHandler, value); }
            remove { this.mEditChangedEventHandler = (EditChangedEventHandler)Delegate.Remove(this.mEditChangedEventHandler, value); }
        }
        #endregion


        #region HasChanged
        private bool mHasChanged = false;
        /// <summary>
        /// Read-and-reset: the first read after a Value change returns true, and later reads return
        /// false until Value changes again.
        /// </summary>
        public bool HasChanged
        {
            get
            {
                bool hasChanged = this.mHasChanged;
                this.mHasChanged = false;
                return hasChanged;
            }
        }
        #endregion


        #region FieldName
        public string FieldName { get; set; }
        #endregion


        #region IsForceUpdate
        private bool mForceUpdate = false;
        /// <summary>
        /// When true, the Value setter calls SetValue even if the new value equals the current one.
        /// </summary>
        public bool IsForceUpdate
        {
            get { return this.mForceUpdate; }
            set { this.mForceUpdate = value; }
        }
        #endregion


        #region Refresh
        /// <summary>
        /// Reformats the text box from the current Value without changing it, for example after a
        /// format property such as Digits or DisplayUnits is changed.
        /// </summary>
        public void Refresh()
        {
            this.mEntryTextBox.FormatEntry(this.Value);
        }
        #endregion


        #region Value
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set
            {
                if (this.IsForceUpdate || value != (double)GetValue(ValueProperty))
                    SetValue(ValueProperty, value);
            }
        }
        /// <summary>
        /// Receives the already coerced value. It formats the text box, then writes back through
        /// the CLR setter, which stops on an equal value unless IsForceUpdate is set. It then marks
        /// the control changed and notifies listeners with EDIT_END.
        /// </summary>
        private static void ValueChangeCallback(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            double newValue = (double)e.NewValue;
            NumericEntry numericEntry = source as NumericEntry;
            if (numericEntry != null)
            {
                numericEntry.mEntryTextBox.FormatEntry(newValue);
                numericEntry.Value = newValue;
                numericEntry.mHasChanged = true;

                if (numericEntry.mEditChangedEventHandler != null)
                    // Updated value, newState = EDIT_END
                    numericEntry.mEditChangedEventHandler(EDIT_END);
            }
        }
        private static object ValueCoerceCallback(DependencyObject sender, object data)
        {
            // With Min 0 and Max 10, a value of 12 becomes 10 and -3 becomes 0. NaN fails both
            // comparisons and passes through unchanged.
            double coerced = (double)data;
            NumericEntry numericEntry = sender as NumericEntry;
            if (numericEntry != null)
            {
                if (coerced > numericEntry.Max)
                    coerced = numericEntry.Max;
                else if (coerced < numericEntry.Min)
                    coerced = numericEntry.Min;
            }

            return coerced;
        }
        #endregion


        #region Min
        public double Min
        {
            get { return (double)GetValue(MinProperty); }
            set { SetValue(MinProperty, value); }
        }
        /// <summary>
        /// WPF does not re-run Value's coercion when Min changes, so this callback does it. With
        /// Value 5, setting Min to 8 sets Value to 8, which in turn fires ValueChangeCallback and
        /// EDIT_END. Lowering Min leaves Value alone.
        /// </summary>
        private static void MinChangeCallback(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            double newValue = (double)e.NewValue;
            NumericEntry numericEntry = source as NumericEntry;
            if (numericEntry != null && numericEntry.Value < newValue)
            {
                numericEntry.Value = newValue; // Min changed
            }
        }
        #endregion


        #region Max
        public double Max
        {
            get { return (double)GetValue(MaxProperty); }
            set { SetValue(MaxProperty, value); }
        }
        /// <summary>
        /// Mirror of MinChangeCallback: lowering Max below Value pulls Value down to it, while
        /// raising Max leaves Value unchanged.
        /// </summary>
        private static void MaxChangeCallback(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            double newValue = (double)e.NewValue;
            NumericEntry numericEntry = source as NumericEntry;
            if (numericEntry != null && numericEntry.Value > newValue)
            {
                numericEntry.Value = newValue; // Max changed
            }
        }
        #endregion


        #region Min/Max ToolTip
        /// <summary>
        /// The tooltip is rebuilt each time it opens, so it always shows the current Min and Max. A
        /// bound for which the text box returns a null or empty string is left out, and when both
        /// are empty the tooltip is removed.
        /// </summary>
        private void MinMaxToolTipToolTipOpening(object sender, ToolTipEventArgs e)
        {
            EntryTextBox textBox = sender as EntryTextBox;
            if (textBox != null)
            {
                string minStr = textBox.FormatToolTipEntry(this.Min);
                string maxStr = textBox.FormatToolTipEntry(this.Max);
                if (string.IsNullOrEmpty(minStr))
                {
                    if (string.IsNullOrEmpty(maxStr))
                        textBox.ToolTip = null;
                    else
                        textBox.ToolTip = string.Format("Maximum = {0}", maxStr);
                    return;
                }
                if (string.IsNullOrEmpty(maxStr))
                {
                    textBox.ToolTip = string.Format("Minimum = {0}", minStr);
                    return;
                }
                textBox.ToolTip = string.Format("Minimum = {0} and Maximum = {1}", minStr, maxStr);
            }
        }
        #endregion
    }
}
