using Keysight.ModularInstruments.Common.Sfp.ccl.Common;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using WinForms = System.Windows.Forms;

namespace Keysight.ModularInstruments.Common.Sfp.Dialogs.CalibrationOptions
{
    #region *** Interface ***

    /// <summary>
    /// Bridge between the calibration dialog and the driver. The Min and Max properties bound the
    /// values the dialog accepts for the matching reminder and interval setters.
    /// </summary>
    public interface ICalibrationOptionsWrapper
    {
        /// <summary>
        /// The module the module-level properties read and write.
        /// </summary>
        string SelectedCalModule { get; set; }

        /// <summary>
        /// This function needs to update the module calibration settings with the selected modules calibration
        /// setting in hardware.  If the module does not have a cal settings file created yet, then it is expected
        /// that it will create one and initialize the cal options to defaults. 
        /// </summary>
        /// <param name="model">module name</param>
        void CalibrationWriteSettings(string model, string passphrase);

        /// <summary>
        /// Passes the passphrase for the named module's calibration settings.
        /// </summary>
        void CalibrationModulePassphrase(string model, string passphrase);

        /// <summary>
        /// Lower bound for CalibrationModuleCalDueReminder; ModuleCalDueReminderMax is the upper
        /// bound.
        /// </summary>
        int ModuleDueReminderMin { get; }
        int ModuleCalDueReminderMax { get; }
        int CalibrationModuleCalDueReminder { get; set; }

        int ModuleCalIntervalMin { get; }
        int ModuleCalIntervalMax { get; }
        int CalibrationModuleCalInterval { get; set; }
        bool CalibrationEnableModuleCalWarnings { get; set; }
        bool CalibrationEnableModulePeriodicCal { get; set; }

        /// <summary>
        /// Dates and status come back as display strings, not parsed dates.
        /// </summary>
        string CalibrationModuleCalVerifyDate { get; }
        string CalibrationModuleCalStatus { get; }
        string CalibrationModuleCalDueDate { get; }
        string CalibrationInstrumentId { get; }
        string CalibrationInstrumentStatus { get;  }
        string CalibrationInstrumentDueDate { get; }
        string CalibrationInstrumentVerifyDate { get; }
        bool CalibrationInstrumentEnablePeriodicCal { get; set; }
        bool CalibrationInstrumentEnableCalWarnings { get; set; }
        int CalibrationInstrumentCalDueReminder { get; set; }
        void CalibrationClearSettings();
        int CalibrationInstrumentCalDueReminderMin { get; }
        int CalibrationInstrumentCalDueReminderMax { get; }
        int CalibrationInstrumentCalIntervalMin { get; }
        int CalibrationInstrumentCalIntervalMax { get; }
        int CalibrationInstrumentCalInterval { get; set; }

        /// <summary>
        /// Write-only; the one-argument CalibrationWriteSettings also takes a passphrase directly.
        /// </summary>
        string CalibrationPassphrase { set; }

        /// <summary>
        /// Instrument-level write; the two-argument overload writes a named module.
        /// </summary>
        void CalibrationWriteSettings(string passphrase);

        string CalibrationModuleDueDate(string name);

        List<string> ModuleNames { get; }

        /// <summary>
        /// Lets the dialog skip modules with no stored calibration settings before asking for
        /// dates.
        /// </summary>
        bool HasCalibrationSettings(string name);
    }

    #endregion *** Interface ***
}
