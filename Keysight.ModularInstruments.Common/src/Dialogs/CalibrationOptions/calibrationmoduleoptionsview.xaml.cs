/*
 * Builds the calibration-options dialog. It sets a CalibrationModuleOptionsVm made from the given
 * driver as the DataContext, then sets both numeric entry fields to three digits with days as
 * their only unit.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Keysight.ModularInstruments.Common.Sfp.Dialogs.CalibrationOptions
{
    /// <summary>
    /// Interaction logic for CalibrationModuleOptionsView.xaml
    /// </summary>
    public partial class CalibrationModuleOptionsView : BaseDialog
    {
        public CalibrationModuleOptionsView(ICalibrationOptionsWrapper driver)
        {
            // Must run first, because the entry controls configured below are created here.
            InitializeComponent();
            CalibrationModuleOptionsVm calibrationModuleOptionsVm = new CalibrationModuleOptionsVm(driver);
            DataContext = calibrationModuleOptionsVm;

            CalDueReminderEntry.Digits = 3;
            CalDueReminderEntry.FieldName = "Due";
            // UNIT_DAY is static, so it is already initialized when this instance constructor
            // runs, even though it is declared below.
            CalDueReminderEntry.UnitList = new System.Collections.Generic.List<UnitMultiplier>() { UNIT_DAY };
            CalDueReminderEntry.DisplayUnits = UNIT_DAY;
            InstrumentCalIntervalEntry.Digits = 3;
            InstrumentCalIntervalEntry.FieldName = "Days";
            InstrumentCalIntervalEntry.UnitList = new System.Collections.Generic.List<UnitMultiplier>() { UNIT_DAY };
            InstrumentCalIntervalEntry.DisplayUnits = UNIT_DAY;
        }
        /// <summary>
        /// A single unit named Days with a multiplier of 1, shared by both entries.
        /// </summary>
        public static readonly UnitMultiplier UNIT_DAY = new UnitMultiplier("Days", 1);
    }
}
