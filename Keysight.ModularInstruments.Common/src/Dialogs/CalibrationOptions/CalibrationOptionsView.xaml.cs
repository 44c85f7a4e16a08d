using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Keysight.ModularInstruments.Common.Sfp.Dialogs.CalibrationOptions
{
    /// <summary>
    /// Interaction logic for CalibrationOptionsView.xaml
    /// </summary>
    public partial class CalibrationOptionsView : BaseDialog
    {
        /// <summary>
        /// Both entries share this single unit, so days are the only choice offered.
        /// </summary>
        public static readonly UnitMultiplier UNIT_DAY = new UnitMultiplier("Days", 1);

        /// <summary>
        /// This constructor sets no DataContext and leaves the entries unconfigured.
        /// </summary>
        public CalibrationOptionsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model is created and set as DataContext before InitializeComponent, so bindings
        /// in the XAML resolve against it as soon as they are built.
        /// </summary>
        public CalibrationOptionsView(ICalibrationOptionsWrapper driver) : base()
        {
            CalibrationOptionsViewModel cvm = new CalibrationOptionsViewModel (driver, this.Dispatcher);
            this.DataContext = cvm; // Hook the views model to this View.

            InitializeComponent();

            // The named entries only exist after InitializeComponent, so their settings must
            // follow it.
            CalDueReminderEntry.Digits = 3;
            CalDueReminderEntry.FieldName = "Due";
            CalDueReminderEntry.UnitList = new List<UnitMultiplier> { UNIT_DAY };
            CalDueReminderEntry.DisplayUnits = UNIT_DAY;

            InstrumentCalIntervalEntry.Digits = 3;
            InstrumentCalIntervalEntry.FieldName = "Days";
            InstrumentCalIntervalEntry.UnitList = new List<UnitMultiplier> { UNIT_DAY };
            InstrumentCalIntervalEntry.DisplayUnits = UNIT_DAY;

            // This lets the viewModel know what window it's related to, so
            // it can initialize the dialog/wizard in the View/ViewModel framework.
            //
            cvm.OwnerWindow = this;
        }
    }
}
