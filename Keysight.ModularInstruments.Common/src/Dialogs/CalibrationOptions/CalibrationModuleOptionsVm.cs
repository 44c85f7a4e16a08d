/*
 * View model for the calibration dialog of a single module. Its status and dates are read live
 * from the shared wrapper, and it holds editable copies of the module's four preferences. The
 * constructor clears the wrapper's pending settings and copies in the current values. A setter
 * that receives a value different from the wrapper's marks the model dirty, which enables Apply.
 * Apply pushes the copies into the wrapper and writes them for ModuleName with CalPassPhrase, and
 * ChangePassPhrase stages a new passphrase the same way. Failures from either write are caught and
 * shown as an orange message.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Keysight.ModularInstruments.Common.Sfp.Dialogs.CalibrationOptions
{
    public class CalibrationModuleOptionsVm : CommonProperties
    {
        #region Private Fields

        /// <summary>
        /// Any preference setter sets this when its value differs from the wrapper's, and only a
        /// successful Apply clears it. Changing a value back to its original does not clear it, so
        /// Apply stays enabled.
        /// </summary>
        private bool mIsDirty;
        private readonly ICalibrationOptionsWrapper mDriver;
        private RelayCommand mChangeCommand;
        private RelayCommand mApplyCommand;
        #endregion
        
        #region public

        /// <summary>
        /// The wrapper's SelectedCalModule must already name the module, because InitParameters
        /// reads it first to build the titles.
        /// </summary>
        public CalibrationModuleOptionsVm(ICalibrationOptionsWrapper driver)
        {
            mDriver = driver;
            mDriver.CalibrationClearSettings();
            InitParameters();
        }

      /// <summary>
      /// Loads through the public setters, so the titles and notifications are produced. Each value
      /// is compared with the same wrapper property it was just read from, so loading leaves
      /// mIsDirty false.
      /// </summary>
      private void InitParameters()
        {
            ModuleName = mDriver.SelectedCalModule;
            EnableModulePeriodicCal = mDriver.CalibrationEnableModulePeriodicCal;
            EnableModuleCalWarnings = mDriver.CalibrationEnableModuleCalWarnings;
            ModuleCalDueReminder = mDriver.CalibrationModuleCalDueReminder;
            ModuleCalInterval = mDriver.CalibrationModuleCalInterval;
          
        }
        private string mModuleName;
        /// <summary>
        /// The setter copies the name into the three titles, and each title adds its own suffix.
        /// The setter raises no change notification, so bindings that have already read a title do
        /// not see a later change.
        /// </summary>
        public string ModuleName
        {
            get { return mModuleName; }

            set
            {
                mModuleName = value;
                DialogTitle = value;
                GroupBoxStatusTitle = value;
                GroupBoxOptionsTitle = value;
            }
        }

        public bool IsModuleAvailable { get; set; }

        /// <summary>
        /// Read from the wrapper on every get. Apply raises notifications for status and due date,
        /// so bound views re-read them after a write.
        /// </summary>
        public string ModuleCalStatus
        {
            get
            { return mDriver.CalibrationModuleCalStatus; }
        }
        public string ModuleCalDueDate
        {
            get
            { return mDriver.CalibrationModuleCalDueDate; }
        }
        public string ModuleVerifyDate
        {
            get
            { return mDriver.CalibrationModuleCalVerifyDate; }
        }
        
        #region Calibration Options

        private bool mEnablePeriodicCal;
        public bool EnableModulePeriodicCal
        {
            get { return mEnablePeriodicCal; }
            set
            {
                if (value != mDriver.CalibrationEnableModulePeriodicCal)
                {
                    mIsDirty = true;
                }

                mEnablePeriodicCal = value;
                OnPropertyChanged("EnableModulePeriodicCal");
            }
        }
        private bool mEnableModuleCalWarnings;
        public bool EnableModuleCalWarnings
        {
            get { return mEnableModuleCalWarnings; }
            set
            {
                if (value != mDriver.CalibrationEnableModuleCalWarnings)
                {
                    mIsDirty = true;
                }

                mEnableModuleCalWarnings = value;
                OnPropertyChanged("EnableModuleCalWarnings");
            }
        }
        private int mCalDueReminder;
        public int ModuleCalDueReminder
        {
            get { return mCalDueReminder; }

            set
            {
                if (value != mDriver.CalibrationModuleCalDueReminder)
                {
                    mIsDirty = true;
                }

                mCalDueReminder = value;
                OnPropertyChanged("ModuleCalDueReminder");
            }
        }

        /// <summary>
        /// The input bounds come from the wrapper. With the base class they are 1 to 1000 for
        /// reminders and 1 to 10000 for intervals. The setters here do not enforce them.
        /// </summary>
        public int ModuleCalDueReminderMin
        {
            get { return mDriver.ModuleDueReminderMin; }
        }
        public int ModuleCalDueReminderMax
        {
            get { return mDriver.ModuleCalDueReminderMax; }
        }
        
        public int ModuleCalIntervalMin
        {
            get { return mDriver.ModuleCalIntervalMin; }
        }
        public int ModuleCalIntervalMax
        {
            get { return mDriver.ModuleCalIntervalMax; }
        }

        private int mModuleCalInterval;
        public int ModuleCalInterval
        {
            get { return mModuleCalInterval; }

            set
            {
                if (value != mDriver.CalibrationModuleCalInterval)
                {
                    mIsDirty = true;
                }

                mModuleCalInterval = value;
                OnPropertyChanged("ModuleCalInterval");
            }
        }
       
        private string mGroupStatusTitle;
        public string GroupBoxStatusTitle
        {
            get { return mGroupStatusTitle; }
            set
            {
                // Stores the formatted text rather than the raw value. Setting "X" yields "X -
                // Calibration Status", and reading the property back does not return "X".
                var title = string.Format("{0} - Calibration Status", value);
                mGroupStatusTitle = title;
            }
        }

        private string mGroupTitle;
        public string GroupBoxOptionsTitle
        {
            get { return mGroupTitle; }
            set
            {
                var title = string.Format("{0} - Calibration Preferences", value);
                mGroupTitle = title;
            }
        }

        private string mDialogTitle;
        public string DialogTitle
        {
            get { return mDialogTitle; }
            set
            {
                var title = string.Format("{0} - Calibration Information and Preferences", value);
                mDialogTitle = title;
            }
        }
        #endregion

        #region change password
        /// <summary>
        /// Created on first read and then cached, so every binding gets the same command instance.
        /// </summary>
        public ICommand ChangePassPhraseCommand
        {
            get
            {
                if (mChangeCommand == null)
                {
                    mChangeCommand =
                    new RelayCommand(ChangePassPhrase, () => CanChangePassPhrase);
                }
                return mChangeCommand;
            }
        }
        
        /// <summary>
        /// True only when both entries are non-empty and equal by ordinal comparison. For example,
        /// "abc" and "abc" enable the command, but "abc" and "Abc", or an empty second entry, do
        /// not.
        /// </summary>
        public bool CanChangePassPhrase
        {
            get
            {
                if (string.IsNullOrEmpty(NewCalPassPhrase) || string.IsNullOrEmpty(NewCalPassPhrase2))
                {
                    return false;
                }

                if (NewCalPassPhrase.Equals(NewCalPassPhrase2))
                {
                    return true;
                }

                return false;
            }
        }

        void ChangePassPhrase()
        {

            try
            {
                // The new passphrase is handed to the wrapper first, then the write is made with
                // the current passphrase. Any exception from either call is shown with its
                // message.
                mDriver.CalibrationModulePassphrase(ModuleName, NewCalPassPhrase);
                mDriver.CalibrationWriteSettings(ModuleName, CalPassPhrase);

                // Later writes are made with the new passphrase.
                CalPassPhrase = NewCalPassPhrase;
                // On success the message is green. TryFindResource returns null when the brush is
                // not found, and the "as Brush" cast passes that null on.
                PasswordChangeMessage = "Password Changed!";
                PasswordMessageVisibility = Visibility.Visible;
                PasswordMessageColor = Application.Current.TryFindResource("GreenIndicatorBrush") as Brush;
            }
            catch (Exception ex)
            {
                // On failure CalPassPhrase is left as it was, so later writes still use the old
                // passphrase.
                PasswordChangeMessage = "Password not changed: " + ex.Message;
                PasswordMessageVisibility = Visibility.Visible;
                PasswordMessageColor = Application.Current.TryFindResource("OrangeIndicatorBrush") as Brush;
            }
        }

        #endregion

        #region Apply Command

        public ICommand ApplyCommand
        {
            get
            {
                if (mApplyCommand == null)
                {
                    mApplyCommand =
                    new RelayCommand(Apply, () => CanApply);
                }
                return mApplyCommand;
            }
        }

        public bool CanApply
        {
            get { return mIsDirty; }
        }

        /// <summary>
        /// All four preferences are pushed before the write, so the wrapper holds them when
        /// CalibrationWriteSettings runs. If the write throws, the values remain set on the
        /// wrapper, mIsDirty stays true and Apply remains available for a retry.
        /// </summary>
        public void Apply()
        {
            try
            {
                // IsBusy is reset in the finally block, so it returns to false whether the write
                // succeeds or throws.
                IsBusy = true;

                mDriver.CalibrationEnableModulePeriodicCal =  EnableModulePeriodicCal;
                mDriver.CalibrationEnableModuleCalWarnings = EnableModuleCalWarnings;
                mDriver.CalibrationModuleCalDueReminder = ModuleCalDueReminder;
                mDriver.CalibrationModuleCalInterval = ModuleCalInterval;
                mDriver.CalibrationWriteSettings(ModuleName, CalPassPhrase);

                OnPropertyChanged("EnableModulePeriodicCal");
                OnPropertyChanged("EnableModuleCalWarnings");
                OnPropertyChanged("ModuleCalInterval");
                OnPropertyChanged("ModuleCalStatus");
                OnPropertyChanged("ModuleCalDueDate");

                // Clearing the flag disables Apply until the next edit, and any earlier message is
                // hidden.
                mIsDirty = false;
                PasswordMessageVisibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                PasswordChangeMessage = "Settings not written: " + ex.Message;
                PasswordMessageVisibility = Visibility.Visible;
                PasswordMessageColor = Application.Current.TryFindResource("OrangeIndicatorBrush") as Brush;
            }
            finally
            {
                IsBusy = false;
            }


        }
        #endregion

        #region Password

        public string NewCalPassPhrase { get; set; }
        public string NewCalPassPhrase2 { get; set; }
        /// <summary>
        /// The current passphrase, used for every write. ChangePassPhrase replaces it with the new
        /// one after a successful change.
        /// </summary>
        public string CalPassPhrase { get; set; }

        private string mPasswordChangeMessage;
        public string PasswordChangeMessage
        {
            get { return mPasswordChangeMessage; }
            set
            {
                mPasswordChangeMessage = value; 
                OnPropertyChanged("PasswordChangeMessage");
            }
        }
        
        private Brush mPasswordMessageColor;
        public Brush PasswordMessageColor
        {
            get { return mPasswordMessageColor; }
            set
            {
                mPasswordMessageColor = value; 
                OnPropertyChanged("PasswordMessageColor");
            }
        }

        private Visibility mPasswordMessageVisibility;
        public Visibility PasswordMessageVisibility
        {
            get { return mPasswordMessageVisibility; }
            set
            {
                mPasswordMessageVisibility = value;
                OnPropertyChanged("PasswordMessageVisibility");
            }
        }
        #endregion
        #endregion
        
    }
}
