/*
 * View model for the instrument calibration dialog. It shows the instrument's identity, status and
 * dates from the wrapper, holds editable copies of the instrument's four preferences and lists the
 * modules in a grid. Edits mark the model dirty until Apply writes them with CalPassPhrase.
 * ChangePassPhrase stages a new passphrase on the wrapper and commits it with the current one.
 * Clicking a module row sets the wrapper's SelectedCalModule and opens the module dialog on the
 * same wrapper, then refreshes that row's due date.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Keysight.ModularInstruments.Common.Sfp.Dialogs.CalibrationOptions
{
    public class CalibrationOptionsViewModel : CommonProperties
    {
        #region Private Fields

        /// <summary>
        /// Any preference setter sets this when its value differs from the wrapper's, and only a
        /// successful Apply clears it. Reverting an edit does not clear it.
        /// </summary>
        private bool mIsDirty;
        /// <summary>
        /// Built once, on the first read of Modules, and reused after that. Its rows are updated in
        /// place after a module dialog closes.
        /// </summary>
        private ReadOnlyCollection<ModuleItem> mModules;
        private readonly ICalibrationOptionsWrapper mDriver;
        private RelayCommand mChangeCommand;
        private RelayCommand mApplyCommand;
        private RelayCommand mCopyCommand;
        private RelayCommandEx mModuleStatusCommand;
        #endregion

        /// <summary>
        /// The wrapper's pending settings are cleared before any value is read. The three
        /// passphrases start empty, so the change command starts disabled, and an Apply before
        /// anything is entered writes with an empty passphrase.
        /// </summary>
        public CalibrationOptionsViewModel(ICalibrationOptionsWrapper driver, Dispatcher dispatcher)
        {
            mDriver = driver;
            mDriver.CalibrationClearSettings();
            Dispatcher = dispatcher;

            PasswordMessageVisibility = Visibility.Collapsed;

            CalPassPhrase = string.Empty;
            NewCalPassPhrase = string.Empty;
            NewCalPassPhrase2 = string.Empty;
            
            InitParameters();
        }

        #region public

        /// <summary>
        /// Loads through the setters. Each setter compares its value with the wrapper property the
        /// value came from, so the model starts clean.
        /// </summary>
        private void InitParameters()
        {
            EnablePeriodicCal = mDriver.CalibrationInstrumentEnablePeriodicCal;
            EnableInstrumentCalWarnings = mDriver.CalibrationInstrumentEnableCalWarnings;
            CalDueReminder = mDriver.CalibrationInstrumentCalDueReminder;
            InstrumentCalInterval = mDriver.CalibrationInstrumentCalInterval;
        }

        /// <summary>
        /// Becomes the owner of the module dialog that ModuleDetails opens. It is assigned from
        /// outside; if left null, that dialog opens with no owner.
        /// </summary>
        public Window OwnerWindow { get; set; }


        public string InstrumentId
        {
            get { return mDriver.CalibrationInstrumentId; }
        }
        public string InstrumentStatus
        {
            get { return mDriver.CalibrationInstrumentStatus; }
        }
        public string InstrumentDueDate
        {
            get { return mDriver.CalibrationInstrumentDueDate; }
        }
        /// <summary>
        /// A null or empty value from the wrapper becomes "n/a". Status and due date are passed on
        /// unchanged.
        /// </summary>
        public string InstrumentVerifyDate
        {
            get
            {
                var date = mDriver.CalibrationInstrumentVerifyDate;
                if (string.IsNullOrEmpty(date))
                {
                    date = "n/a";
                }
                return date;
            }
        }

        #region Calibration Options

        private bool mEnablePeriodicCal;
        public bool EnablePeriodicCal
        {
            get { return mEnablePeriodicCal; }
            set
            {
                if (value != mDriver.CalibrationInstrumentEnablePeriodicCal)
                {
                    mIsDirty = true;
                }

                mEnablePeriodicCal = value;
                OnPropertyChanged("EnablePeriodicCal");
            }
        }
        private bool mEnableIstrCalWarnings;
        public bool EnableInstrumentCalWarnings
        {
            get { return mEnableIstrCalWarnings; }
            set
            {
                if (value != mDriver.CalibrationInstrumentEnableCalWarnings)
                {
                    mIsDirty = true;
                }

                mEnableIstrCalWarnings = value;
                OnPropertyChanged("EnableInstrumentCalWarnings");
            }
        }
        private int mCalDueReminder;
        public int CalDueReminder
        {
            get { return mCalDueReminder; }

            set
            {
                if (value != mDriver.CalibrationInstrumentCalDueReminder)
                {
                    mIsDirty = true;
                }

                mCalDueReminder = value;
                OnPropertyChanged("CalDueReminder");
            }
        }

        /// <summary>
        /// The bounds are read from the wrapper. With the base class, reminders run from 1 to 1000
        /// and intervals from 1 to 10000. The setters here do not clamp to them.
        /// </summary>
        public int CalDueReminderMin
        {
            get { return mDriver.CalibrationInstrumentCalDueReminderMin; }
        }
        public int CalDueReminderMax
        {
            get { return mDriver.CalibrationInstrumentCalDueReminderMax; }
        }
        
        public int CalIntervalMin
        {
            get { return mDriver.CalibrationInstrumentCalIntervalMin; }
        }
        public int CalIntervalMax
        {
            get { return mDriver.CalibrationInstrumentCalIntervalMax; }
        }

        private int mInstrumentCalInterval;
        public int InstrumentCalInterval
        {
            get { return mInstrumentCalInterval; }

            set
            {
                if (value != mDriver.CalibrationInstrumentCalInterval)
                {
                    mIsDirty = true;
                }

                mInstrumentCalInterval = value;
                OnPropertyChanged("InstrumentCalInterval");
            }
        }
        #endregion

        #region Password

        public string NewCalPassPhrase { get; set; }
        public string NewCalPassPhrase2 { get; set; }
        /// <summary>
        /// The current passphrase, used for every write. It starts empty and is replaced after a
        /// successful change.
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

        #region Modules
        public ModuleItem SelectedModule { get; set; }
        #endregion
        
        #region Command
      
        #region change password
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
        /// True only when both entries are non-empty and ordinally equal. For example, "abc" and
        /// "abc" pass, but "abc" and "Abc" do not.
        /// </summary>
        public bool CanChangePassPhrase
        {
            get
            {
                if (string.IsNullOrEmpty(NewCalPassPhrase) ||
                    string.IsNullOrEmpty(NewCalPassPhrase2))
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
                // The new passphrase is staged on the wrapper, then the write is made with the
                // current one. Any exception from either step is reported with its message.
                mDriver.CalibrationPassphrase = NewCalPassPhrase;
                mDriver.CalibrationWriteSettings(CalPassPhrase);

                // Later writes are made with the new passphrase.
                CalPassPhrase = NewCalPassPhrase;
                PasswordChangeMessage = "Password Changed!";
                PasswordMessageVisibility = Visibility.Visible;
                PasswordMessageColor = Application.Current.TryFindResource("GreenIndicatorBrush") as Brush;
            }
            catch (Exception ex)
            {
                // CalPassPhrase keeps its old value, so the next Apply still writes with the old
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
        /// The four preferences are pushed onto the wrapper before the write. If the write throws,
        /// they stay set there, mIsDirty stays true and Apply stays enabled. IsBusy is cleared in
        /// every case.
        /// </summary>
        public void Apply()
        {
            try
            {
                IsBusy = true;

                mDriver.CalibrationInstrumentEnablePeriodicCal = EnablePeriodicCal;
                mDriver.CalibrationInstrumentEnableCalWarnings = EnableInstrumentCalWarnings;
                mDriver.CalibrationInstrumentCalDueReminder = CalDueReminder;
                mDriver.CalibrationInstrumentCalInterval = InstrumentCalInterval;
                mDriver.CalibrationWriteSettings(CalPassPhrase);

                // Status and due date are re-read because the write can change them. The other
                // four notifications refresh the bindings from the stored copies.
                OnPropertyChanged("InstrumentStatus");
                OnPropertyChanged("InstrumentDueDate");
                OnPropertyChanged("EnablePeriodicCal");
                OnPropertyChanged("EnableInstrumentCalWarnings");
                OnPropertyChanged("CalDueReminder");
                OnPropertyChanged("InstrumentCalInterval");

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

        #region Copy

        public ICommand CopyCommand
        {
            get
            {
                if (mCopyCommand == null)
                {
                    mCopyCommand =
                    new RelayCommand(DoCopy, () => CanCopy);
                }
                return mCopyCommand;
            }
        }

        /// <summary>
        /// Always enabled. DoCopy puts InstrumentId on the clipboard as plain text.
        /// </summary>
        public bool CanCopy
        {
            get { return true; }
        }

        public void DoCopy()
        {
            Clipboard.SetText(InstrumentId);
        }
        #endregion

        #region ModuleStatus

        /// <summary>
        /// Created once and cached. On the first read, the assignment inside the return statement
        /// hands back the new instance.
        /// </summary>
        public ICommand ModuleStatusCommand
        {
            get
            {
                if (mModuleStatusCommand == null)
                {
                    return mModuleStatusCommand =
                           new RelayCommandEx(ModuleDetails, CanModuleDetails);
                }
                return mModuleStatusCommand;
            }
        }

        public bool CanModuleDetails()
        {
            return true;
        }

        /// <summary>
        /// The parameter carries the clicked module's name, and a null parameter does nothing. The
        /// module dialog is modal and shares this wrapper, so the loop runs after it closes. The
        /// loop re-reads the due date for every row with that name, which picks up any write the
        /// dialog made.
        /// </summary>
        public void ModuleDetails(object parameter)
        {
            if (parameter != null)
            {
                mDriver.SelectedCalModule = parameter.ToString();
                // Passing this same wrapper lets the module dialog read the SelectedCalModule
                // value set on the previous line.
                var dlg = new CalibrationModuleOptionsView(mDriver) {Owner = OwnerWindow};
                dlg.ShowDialog();

                // update grid module due date
                foreach (var item in mModules)
                {
                    if (item.ModuleName == mDriver.SelectedCalModule)
                    {
                        item.ModuleDueDate = GetModuleDueDate(item.ModuleName);
                    }
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Any exception becomes "n/a", so one unreadable module does not stop either the grid
        /// build or the refresh after a module dialog.
        /// </summary>
        private string GetModuleDueDate(string name)
        {
            try
            {
                return mDriver.CalibrationModuleDueDate(name);
            }
            catch
            {
                return "n/a";
            }
        }

        #region Modules Grid

        /// <summary>
        /// Built lazily on the first get and reused after that, so the grid does not show modules
        /// added to the wrapper later.
        /// </summary>
        public ReadOnlyCollection<ModuleItem> Modules
        {
            get
            {
                if (mModules == null)
                    CreateModulesData();

                return mModules;
            }
        }

        /// <summary>
        /// Creates one row per name, in the wrapper's order, so duplicate names produce duplicate
        /// rows. Availability comes from HasCalibrationSettings and the due date from
        /// GetModuleDueDate.
        /// </summary>
        private void CreateModulesData()
        {
            var list = new List<ModuleItem>();

            foreach (var name in mDriver.ModuleNames)
            {
                var item = new ModuleItem
                {
                    ModuleDueDate = GetModuleDueDate(name),
                    ModuleName =   name,
                    ModuleAvailability = mDriver.HasCalibrationSettings(name)
                };

                list.Add(item); 
            }
            mModules = new ReadOnlyCollection<ModuleItem>(list);
        }
        #endregion
        #endregion
    }
}
