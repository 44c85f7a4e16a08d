/*
 * Shows a modal dialog for editing one integer or floating-point value in a chosen display unit,
 * and converts the value to and from base units. Each edit overload picks one editor field, sets
 * its limits, shows the value divided by the unit multiplier, places the window on screen and
 * blocks in ShowDialog. Pressing OK, or ending the edit in the field, runs doEnd. doEnd parses the
 * text, scales it back by the selected multiplier and range-checks it, then either closes the
 * dialog or shows an error. After the edit call returns, HasChanged and CurrentIntValue or
 * CurrentDoubleValue give the result.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Keysight.ModularInstruments.Common.Sfp.Dialogs;

namespace Keysight.ModularInstruments.Common.Sfp.ControlsSupport
{
    /// <summary>
    /// Interaction logic for NumberEditorDialog.xaml
    /// </summary>
    public partial class NumberEditorDialog : BaseDialog
    {
        /// <summary>
        /// Holds the display value set by edit until doEnd accepts an entry, and after that holds
        /// the entered value scaled to base units.
        /// </summary>
        private int currentIntValue;
        private double currentDoubleValue;
        /// <summary>
        /// True only when doEnd found an edit in the field or a change of units; Cancel resets it
        /// to false.
        /// </summary>
        private bool hasChanged;
        /// <summary>
        /// Chooses which editor field doEnd reads, and is set by the edit overload that was called.
        /// </summary>
        private bool editInt;
        /// <summary>
        /// Starts true in setUnits. doEnd clears it on a parse or range failure, which forces a
        /// re-parse on the next doEnd even when nothing has changed.
        /// </summary>
        private bool validData;
        /// <summary>
        /// Set by the SelectedUnits setter and cleared at the end of setUnits, so only unit changes
        /// made after setup count as edits.
        /// </summary>
        private bool unitsChanged;
        private List<UnitMultiplier> unitList;
        private UnitMultiplier selectedUnits;

        public NumberEditorDialog()
        {
            InitializeComponent();
            hasChanged = false;
            currentIntValue = 0;
            // Makes the dialog the binding source for its own XAML.
            DataContext = this;
        }


        /// <summary>
        /// Min and max are in base units, because doEnd compares the entry only after multiplying
        /// it back. The int cast truncates the shown value: 1500 with a multiplier of 1000 shows 1.
        /// </summary>
        public void edit(string title, List<UnitMultiplier> theUnitsList, UnitMultiplier units, Int32 value, Int32 min, Int32 max, string firstChars, Point location)
        {
            editInt = true;
            textFieldDouble.Visibility = Visibility.Hidden;
            textFieldInt.Visibility = Visibility.Visible;
            textFieldInt.EditListener += new EditorNumber.EditChangedEventHandler(EditorListener);

            textFieldInt.Min = min;
            textFieldInt.Max = max;

            // Must run before the value is shown, because it sets SelectedUnits, whose multiplier
            // doEnd later uses to scale the entry back.
            setUnits(theUnitsList, units);

            currentIntValue = (int) ((double) value / units.Multiplier);

            textFieldInt.SetValue(currentIntValue);
            textFieldInt.Focus();
            textFieldInt.firstChar(firstChars);


            WindowStartupLocation = WindowStartupLocation.Manual;
            // Adjusts the requested point so the window stays on the virtual screen before Top and
            // Left are set.
            CheckLocationOnScreen(ref location);

            Top = location.Y;
            Left = location.X;

            LabelField.Content = title + ":";

			// Blocks until the dialog closes; the outcome is then read from the public properties.
			showDialog(" Edit Number");
        }

        /// <summary>
        /// Shifts the point up by the title bar allowance, then pulls it back so MinWidth and
        /// MinHeight fit within 20 units of the right and bottom edges, then clamps it at zero.
        /// Example: with screen height 1080, MinHeight 150 and Y 1000, Y becomes 965; the overshoot
        /// is 965 + 150 - 1060 = 55, so Y ends at 910.
        /// </summary>
        public void CheckLocationOnScreen(ref Point location)
        {
            double fudge = 35;   // extra height for the title bar and and spacer window.
            location.Y -= fudge;


            double distanceBottom = (location.Y + MinHeight - (SystemParameters.VirtualScreenHeight - 20));
            if (distanceBottom > 0) location.Y -= distanceBottom;

            double distanceRight = location.X + MinWidth - (SystemParameters.VirtualScreenWidth - 20);
            if (distanceRight > 0) location.X -= distanceRight;

            if (location.X < 0) location.X = 0;
            if (location.Y < 0) location.Y = 0;

        }

        /// <summary>
        /// EDIT_BEGIN hides any earlier error, and EDIT_END validates exactly as the OK button
        /// does.
        /// </summary>
        public void EditorListener(int state)
        {
            if (state == EditorNumber.EDIT_BEGIN){
                labelError.Visibility = Visibility.Hidden;
            }
            if (state == EditorNumber.EDIT_END){
                doEnd();
            }
        }

        /// <summary>
        /// Follows the same flow as the integer overload, with a digit count for the field and no
        /// truncation: 2000 with a multiplier of 1000 shows 2.
        /// </summary>
        public void edit(String title, List<UnitMultiplier> theUnitsList, UnitMultiplier units, double value, int digits, double min, double max, string firstChars, Point location)
        {
            editInt = false;
            textFieldInt.Visibility = Visibility.Hidden;
            textFieldDouble.Visibility = Visibility.Visible;
            textFieldDouble.EditListener += new EditorNumber.EditChangedEventHandler(EditorListener);
            textFieldDouble.Min = min;
            textFieldDouble.Max = max;
            textFieldDouble.Digits = digits;


            setUnits(theUnitsList, units);

            currentDoubleValue = value / units.Multiplier;

            textFieldDouble.SetValue(currentDoubleValue);
            textFieldDouble.Focus();
            textFieldDouble.firstChar(firstChars);


            WindowStartupLocation = WindowStartupLocation.Manual;
            CheckLocationOnScreen(ref location);

            Top = location.Y;
            Left = location.X;

            LabelField.Content = title + ":";

			showDialog(" Edit Number");
        }


        /// <summary>
        /// With more than one unit, the combo box is shown and the matching entry is selected. With
        /// one unit or none, a fixed label shows currentUnits instead.
        /// </summary>
        private void setUnits(List<UnitMultiplier> theUnitList, UnitMultiplier currentUnits)
        {
            validData = true;
            unitList = theUnitList;
            UnitsList = theUnitList;
            bool foundUnit = false;

            if (theUnitList.Count > 1)
            {
                comboBoxUnits.Visibility = Visibility.Visible;
                labelUnits.Visibility = Visibility.Hidden;

                foreach (UnitMultiplier um in theUnitList)
                {
                    // Compared with ==. When nothing matches, only a debug message is written and
                    // SelectedUnits is left as it was.
                    if (currentUnits == um)
                    {
                        // Setting SelectedUnits also sets unitsChanged and hides the error label.
                        SelectedUnits = um;
                        foundUnit = true;
                    }
                }
                if (!foundUnit)
                {
                    Debug.Print("NumberEditorDialog, setUnits(), Specified display units are not in units list");
                }
            }
            else 
            {
                // The label shows currentUnits, so doEnd uses its multiplier too.
                SelectedUnits = currentUnits;

                labelUnits.Content = currentUnits.DisplayUnits;
                labelUnits.Visibility = Visibility.Visible;
                comboBoxUnits.Visibility = Visibility.Collapsed;
            }

            // Reset last, after the SelectedUnits assignments above, so the initial selection is
            // not reported as a change.
            unitsChanged = false;
        }

		private void showDialog(string title)
		{
			this.SetTitle(title);
			ShowDialog();
		}

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Clearing hasChanged makes HasChanged report no edit, whatever was typed.
            hasChanged = false;
            Close();
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            doEnd();
        }

        /// <summary>
        /// Validates the entry in whichever field editInt selects. When neither the field nor the
        /// units changed and the last check passed, nothing is parsed and the dialog closes with
        /// the stored value untouched.
        /// </summary>
        private void doEnd()
        {
            double multiplier = SelectedUnits.Multiplier;
            // Preset to the generic invalid-data text so a parse failure shows it; an out-of-range
            // entry overwrites it below.
            labelError.Content = Properties.Resources.TextEditorInvalidData;

            if (editInt)
            {
                hasChanged = textFieldInt.HasChanged || unitsChanged;
                if (hasChanged || !validData)
                {     
                    int newValue;
                    validData = textFieldInt.GetValue(out newValue);
                    if (validData)
                    {
                        // Converts the displayed entry to base units before the range check: 5
                        // with a multiplier of 1000 becomes 5000.
                        newValue = (int)(newValue * multiplier);

                        if (textFieldInt.IsValidRange(newValue))
                        {
                            currentIntValue = newValue;
                            validData = true;
                        }
                        else
                        {
                            string ranges;
                            try
                            {
                                // Shows the limits converted back to display units: Min 0 and Max
                                // 10000 at multiplier 1000 read (0:10 followed by the unit). Any
                                // exception while building this text falls back to the plain
                                // message.
                                ranges = Properties.Resources.TextEditorValueOutOfRange + " (" + (textFieldInt.Min / multiplier) + ":" + (textFieldInt.Max / multiplier) + " " + SelectedUnits.DisplayUnits + ")";
                            }
                            catch
                            {
                                ranges = Properties.Resources.TextEditorValueOutOfRange;
                            }
                            labelError.Content = ranges;

                            validData = false;
                        }
                    }
                }
            }
            else
            {
                hasChanged = textFieldDouble.HasChanged || unitsChanged;
                if (hasChanged || !validData)
                {

                    double newValue;
                    validData = textFieldDouble.GetValue(out newValue);
                    if (validData)
                    {
                        // Applies the same base-unit scaling and range check as the integer
                        // branch.
                        newValue = newValue * multiplier;
                        if (textFieldDouble.IsValidRange(newValue))
                        {
                            currentDoubleValue = newValue;
                        }
                        else
                        {
                            string ranges;
                            try
                            {
                                ranges = Properties.Resources.TextEditorValueOutOfRange + " (" + (textFieldDouble.Min / multiplier) + ":" + (textFieldDouble.Max / multiplier) + " " + SelectedUnits.DisplayUnits + ")";
                            }
                            catch
                            {
                                ranges = Properties.Resources.TextEditorValueOutOfRange;
                            }
                            labelError.Content = ranges;
                            validData = false;
                        }
                    }
                }
            }

            // A failed entry keeps the dialog open with the error visible, so the value can be
            // corrected.
            if (validData)
            {
                 Close();
            }
            else
            {
                labelError.Visibility = Visibility.Visible; 
            }
        }

        #region *** Public methods ***

        public bool HasChanged
        {
            get { return hasChanged; }
        }

        public int CurrentIntValue
        {
            get { return currentIntValue; }
            set
            {
                currentIntValue = value;
            }
        }

        public double CurrentDoubleValue
        {
            get { return currentDoubleValue; }
            set
            {
                currentDoubleValue = value;
            }
        }

        // Get base units
        public UnitMultiplier BaseUnits
        {
            // Returns the last entry in UnitsList whose multiplier is exactly 1.0, or a new
            // default UnitMultiplier if none matches.
            get
            {
                UnitMultiplier unit = new UnitMultiplier();
                foreach (UnitMultiplier lunit in UnitsList)
                {
                    if (lunit.Multiplier == 1.0)
                    {
                        unit = lunit;
                    }
                }
                return unit;
            }

        }

        public List<UnitMultiplier> UnitsList
        {
            get
            {
                return unitList;
            }
            set
            {
                unitList = value;
            }

        }

        public UnitMultiplier SelectedUnits
        {
            get
            {
                return selectedUnits;
            }
            // Any assignment, including the ones in setUnits, marks the units as changed and hides
            // the error label.
            set
            {
                unitsChanged = true;
                EditorListener(EditorNumber.EDIT_BEGIN);
                selectedUnits = value;
            }

        }

        /// <summary>
        /// For each non-digit typed into either editor field, the combo box selects the unit whose
        /// display text starts with that letter, compared in upper case. If several units match,
        /// the last one wins. The input is not marked handled, so the character still reaches the
        /// field.
        /// </summary>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            if ((e.OriginalSource == textFieldInt) || (e.OriginalSource == textFieldDouble))
            {
                string str = e.Text.ToUpper();
                char ch = str[0];

                if (!char.IsDigit(ch))
                {
                    // Check units
                    foreach (UnitMultiplier um in comboBoxUnits.Items)
                    {
                        string str2 = um.DisplayUnits.ToUpper();
                        if (str2[0] == ch)
                        {
                            comboBoxUnits.SelectedItem = um;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Overrides the base handler with an empty body, so the base dialog's content-rendered
        /// handling does not run here.
        /// </summary>
        protected override void BaseDialog_ContentRendered(object sender, EventArgs e)
        {
        }

        #endregion


    }
}
