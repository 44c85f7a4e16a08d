/*
 * Base for the settings wrappers behind both calibration dialogs. Subclasses supply the instrument
 * and module status strings, the settings and the writes, while this class fixes the allowed
 * ranges and holds the chosen module. The instrument dialog sets SelectedCalModule and passes the
 * same instance to the module dialog, which reads it back. Each dialog calls
 * CalibrationClearSettings when it is built, then reads the settings, sets edited values back here
 * and calls a CalibrationWriteSettings overload to store them.
 */
using System.Collections.Generic;

namespace Keysight.ModularInstruments.Common.Sfp.Dialogs.CalibrationOptions
{
    public abstract class AbstractCalibrationOptionsWrapper : ICalibrationOptionsWrapper
    {
        /// <summary>
        /// The range properties below return these bounds. Due reminders run from 1 to 1000 and
        /// intervals from 1 to 10000, for both the instrument and the modules.
        /// </summary>
        protected const int CALIBRATION_DUE_REMINDER_MIN = 1;
        protected const int CALIBRATION_DUE_REMINDER_MAX = 1000;
        
        protected const int CALIBRATION_INTERVAL_MIN = 1;
        protected const int CALIBRATION_INTERVAL_MAX = 10000;

        protected const int MODULE_CAL_DUE_REMINDER_MIN = 1;
        protected const int MODULE_CAL_DUE_REMINDER_MAX = 1000;

        protected const int MODULE_CAL_INTERVAL_MIN = 1;
        protected const int MODULE_CAL_INTERVAL_MAX = 10000;


        /// <summary>
        /// Names the module that the module members refer to. The instrument dialog sets it from
        /// the clicked grid row, and the module dialog reads it to build its titles.
        /// </summary>
        public virtual string SelectedCalModule
        {
            get;
            set;
        }


        #region Board
        /// <summary>
        /// Both dialogs show the message of any exception from this and keep their changes
        /// pending.
        /// </summary>
        public abstract void CalibrationWriteSettings(string model, string passphrase);


        /// <summary>
        /// Receives a module's new passphrase. The module dialog calls this just before
        /// CalibrationWriteSettings with the current passphrase, and treats an exception from
        /// either call as a failed change.
        /// </summary>
        public abstract void CalibrationModulePassphrase(string model, string passphrase);

        
        public virtual int ModuleDueReminderMin
        {
            get
            {
                return CALIBRATION_DUE_REMINDER_MIN;
            }
        }

        public virtual int ModuleCalDueReminderMax
        {
            get
            {
                return MODULE_CAL_DUE_REMINDER_MAX;
            }
        }

        public virtual int CalibrationModuleCalDueReminder
        {
            get;
            set;
        }



        public virtual int ModuleCalIntervalMin
        {
            get
            {
                return CALIBRATION_INTERVAL_MIN;
            }
        }

        public virtual int ModuleCalIntervalMax
        {
            get
            {
                return CALIBRATION_INTERVAL_MAX;
            }
        }

        public virtual int CalibrationModuleCalInterval
        {
            get;
            set;
        }


       
        public virtual bool CalibrationEnableModuleCalWarnings
        {
            get;
            set;
        }

        public virtual bool CalibrationEnableModulePeriodicCal
        {
            get;
            set;
        }

        public abstract string CalibrationModuleCalVerifyDate { get; }

        public abstract string CalibrationModuleCalStatus { get; }

        public abstract string CalibrationModuleCalDueDate { get; }

        #endregion
    

        #region Instrument
        public abstract string CalibrationInstrumentId { get; }

        public abstract string CalibrationInstrumentStatus { get; }

        public abstract string CalibrationInstrumentDueDate { get; }

        public abstract string CalibrationInstrumentVerifyDate { get; }

        public abstract bool CalibrationInstrumentEnablePeriodicCal { get; set; }

        public abstract bool CalibrationInstrumentEnableCalWarnings { get; set; }

        public abstract int CalibrationInstrumentCalDueReminder { get; set; }


        /// <summary>
        /// Does nothing here. Both dialogs call it in their constructors before reading any
        /// setting, so an override runs before the first value is loaded.
        /// </summary>
        public virtual void CalibrationClearSettings()
        {
        }


        public virtual int CalibrationInstrumentCalDueReminderMin
        {
            get
            {
                return CALIBRATION_DUE_REMINDER_MIN;
            }
        }

        public virtual int CalibrationInstrumentCalDueReminderMax
        {
            get
            {
                return CALIBRATION_DUE_REMINDER_MAX;
            }
        }


        public virtual int CalibrationInstrumentCalIntervalMin
        {
            get
            {
                return CALIBRATION_INTERVAL_MIN;
            }
        }

        public virtual int CalibrationInstrumentCalIntervalMax
        {
            get
            {
                return CALIBRATION_INTERVAL_MAX;
            }
        }

        public abstract int CalibrationInstrumentCalInterval { get; set; }


        /// <summary>
        /// Write-only. The instrument dialog stages the new passphrase here, then calls
        /// CalibrationWriteSettings(string) with the current passphrase to commit it.
        /// </summary>
        public abstract string CalibrationPassphrase { set; }

        public abstract void CalibrationWriteSettings(string passphrase);
        #endregion
       
        /// <summary>
        /// Returns the due date text for one named module. The instrument dialog turns any
        /// exception from this into "n/a" for that grid row.
        /// </summary>
        public abstract string CalibrationModuleDueDate(string name);

        public abstract List<string> ModuleNames { get; }

        /// <summary>
        /// Decides each grid row's availability flag when the module list is first built.
        /// </summary>
        public abstract bool HasCalibrationSettings(string name);
    }
}
