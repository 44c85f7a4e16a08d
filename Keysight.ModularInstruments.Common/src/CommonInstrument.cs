/*
 * Provides the shared base for an instrument object that wraps an IInstr driver supplied by a
 * derived class. It forwards open, start, reset, self-test, error query and close calls to that
 * driver and passes any exception to ErrorReporter instead of rethrowing it. Open initializes the
 * driver and then caches identity strings, such as model, serial number, revisions, options and
 * supported models, which the read-only properties return. The status setters write straight into
 * the global main window, and the constructor creates the command and error logs. WaitDriverInit
 * keeps the UI thread in a polling loop behind a wait dialog while a caller-supplied delegate
 * reports initialization progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Keysight.ModularInstruments.Common.Sfp.Dialogs;
using Keysight.ModularInstruments.Common.Sfp.Properties;
using System.ComponentModel;
using System.Reflection;

namespace Keysight.ModularInstruments.Common.Sfp
{
    public abstract class CommonInstrument : IStatus, INotifyPropertyChanged
    {
        /// <summary>
        /// Created in the constructor with a back-reference to this instance, so AddCall,
        /// GetHistory and ClearHistory always have a log to use.
        /// </summary>
        protected CommandHistory mCommandLog;
        protected bool mSimulationMode;
        /// <summary>
        /// Is true only while WaitDriverInit is polling, and is reset to false once the wait dialog
        /// closes.
        /// </summary>
        protected bool mTooBusyToClose;
        /// <summary>
        /// Stays null until GetInstrumentInfo gets past the split of the driver's model list.
        /// </summary>
        private List<string> _supportedModels;

        protected CommonInstrument()
        {
            DriverEulaFile = "EULA.rtf";
            // The log receives this instance, so it can reach back into the instrument that owns
            // it.
            mCommandLog = new CommandHistory(this);
            mErrorLog = new ErrorLog();
            // Both feature flags start false, and a derived class can turn them on through the
            // protected setters.
            IsLiveSfpSupported = false;
            IsRemoteServerSupported = false;
        }

        // Common inherits from IStatus:
        public string InstrumentStatus { set { Globals.mainWindow.InstrumentStatus = value; } }
        /// <summary>
        /// Like InstrumentStatus, this setter only writes through to Globals.mainWindow, so the
        /// main window must exist before any status is set.
        /// </summary>
        public string CalibrationStatus { set { Globals.mainWindow.CalibrationStatus = value; } }
        public bool ErrorStatus { set { Globals.mainWindow.ErrorStatus = value; } }
        bool IStatus.SimulationMode { get { return mSimulationMode; } }


        public bool IsQuiet { get; set; }

        public virtual bool IsIdentifyEnabled
        {
            get { return Driver.IsIdentifyEnabled; }
            set { Driver.IsIdentifyEnabled = value; }
        }

        /// <summary>
        /// Copies the driver's identity strings into the backing fields. Each driver read is a
        /// separate step, so an exception keeps every value assigned before it and leaves the later
        /// fields at their old values. The exception is reported but not rethrown.
        /// </summary>
        protected void GetInstrumentInfo()
        {
            try
            {
                _driverRevision = Driver.DriverRev;
                _modelNumber = Driver.InstrumentModel;
                _cDriverPrefix = Driver.Id;
                _hwRevision = Driver.HwRev;
                string models = Driver.SupportedModels;
                // The driver gives its models as one semicolon-separated string, so "A;B" becomes
                // the list ["A","B"].
                string[] modelNames = models.Split(';');

                _supportedModels = new List<string>(modelNames);
                _serialNumber = Driver.SerialNumber;
                _systemOptions = Driver.SystemOptions;

            }
            catch (Exception e)
            {
                ErrorReporter.ReportError(string.Concat("Unexpected exception: ", MethodInfo.GetCurrentMethod()), e);
            }
        }

        protected ErrorLog mErrorLog;

        public void LogError(string errorStr)
        {
            mErrorLog.LogError(errorStr);
        }

        public void ClearErrorHistory()
        {
            mErrorLog.Clear();
            // Clears the stored messages and also the main window's error indicator, so the two
            // stay in step.
            Globals.mainWindow.ClearError();
        }

        public string ErrorHistory
        {
            get
            {
                return mErrorLog.History;
            }
        }

        /// <summary>
        /// These fields stay empty until GetInstrumentInfo runs, because ModelNumber, SerialNumber
        /// and HwRevision have no setter of their own.
        /// </summary>
        private string _modelNumber = "";
        private string _cDriverPrefix = "";
        private string _driverRevision = "";
        private string _hwRevision = "";
        private string _serialNumber = "";
        private string _otherAboutInfo = "";
        private string _systemOptions = "";
        private string _copyright = "© Keysight Technologies 2010-2014";

        public string ModelNumber
        {
            get { return _modelNumber; }
        }

        public string cDriverPrefix
        {
            get { return _cDriverPrefix; }
            set { _cDriverPrefix = value; }
        }

        public string SerialNumber
        {
            get { return _serialNumber; }
        }

        public string OtherAboutInfo
        {
            get { return _otherAboutInfo; }
            set { _otherAboutInfo = value; }
        }

        public virtual string AboutAdditionalInfo
        {
            get { return String.Empty; }
        }

        public string SystemOptions
        {
            get { return _systemOptions; }
            set { _systemOptions = value; }
        }

        public string DriverRevision
        {
            get { return _driverRevision; }
            set { _driverRevision = value; }
        }

        public string HwRevision
        {
            get { return _hwRevision; }
        }

        public string Copyright
        {
            get { return _copyright; }
            set { _copyright = value; }
        }

        public List<string> SupportedModels
        {
            get { return _supportedModels; }
            set { _supportedModels = value; }
        }

        private List<string> mSlotNo = new List<string>();
        /// <summary>
        /// Open passes this list to Driver.Initialize as an array, so it has to be filled before
        /// Open is called.
        /// </summary>
        public List<string> SlotNo
        {
            get { return mSlotNo; }
            set { mSlotNo = value; }
        }

        /// <summary>
        /// Joins addresses with ';', so {"A","B"} gives "A;B". A null array makes string.Join
        /// throw, and the catch then returns an empty string.
        /// </summary>
        public static string GetAddressList(string[] addresses)
        {
            try
            {
                return (string.Join(";", addresses));
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// The reverse of GetAddressList: "A;B" gives ["A","B"]. A null string makes Split throw,
        /// and the result is then the one-element array {""}.
        /// </summary>
        public static string[] GetAddressArray(string addresses)
        {
            string[] retVal = { "" };
            try
            {
                retVal = addresses.Split(';');
            }
            catch
            {
            }
            return retVal;
        }

        // Available in derived class
        public AbstractMainMenu mMenu;
        public abstract int MaxHistoryBufferSize
        {
            get;
        }

        /// <summary>
        /// Reads mMenu directly, so a derived class must assign mMenu before this is used.
        /// </summary>
        public List<MenuItem> MainMenu
        {
            get { return mMenu.MainMenu; }
        }

        public virtual void StartDriver()
        {
            try
            {
                Driver.Start();
            }
            catch (Exception e)
            {
                ErrorReporter.ReportError(string.Concat("Unexpected exception: ", MethodInfo.GetCurrentMethod()), e);
            }
        }

        public abstract bool DoStartInstr();

        /// <summary>
        /// The address parts are joined with commas here, not semicolons, so {"A","B"} reaches the
        /// driver as "A,B". Simulation mode is recorded before the try, so it stays set even when
        /// initialization fails. If Initialize throws, the method returns false with the exception
        /// in error and skips GetInstrumentInfo. Failures inside GetInstrumentInfo are reported
        /// there and do not change the return value.
        /// </summary>
        public virtual bool Open(string[] address, bool simulation, string[] simulationModels, string options, out Exception error)
        {
            mSimulationMode = simulation;
            bool retval;
            try
            {
                string fullAddress = string.Join(",", address);
                retval = Driver.Initialize(fullAddress, true, false, mSimulationMode, simulationModels, SlotNo.ToArray(), options);
                error = null;
                GetInstrumentInfo();
            }
            catch (Exception err)
            {
                retval = false;
                error = err;
            }
            return retval;
        }

        public abstract string Description { get; }

        public AbstractMainMenu MenuLoader { get { return mMenu; } }

        public abstract string HelpDirectory { get; }
        public abstract string HelpFile { get; }

        public abstract string DriverHelpDirectory { get; }
        public abstract string DriverHelpFile { get; }
        public abstract string SupportSite { get; }

        public abstract bool IsMultiDevicesSupported { get; }

        public abstract IInstr Driver { get; }

        public virtual void ApplicationClosing(CancelEventArgs cancelArgs)
        {
            // The instrument is closed only when no earlier handler has cancelled the shutdown.
            if (!cancelArgs.Cancel)
            {
                CloseInstr();
            }
        }

        public virtual void CloseInstr()
        {
            try
            {
                Driver.Close();
            }
            catch (Exception e)
            {
                ErrorReporter.ReportError(string.Concat("Unexpected exception: ", MethodInfo.GetCurrentMethod()), e);
            }
        }

        public virtual void ResetInstr()
        {
            try
            {
                Driver.Reset();
                // The reset status is shown only after Driver.Reset returns without throwing.
                InstrumentStatus = Properties.Resources.WindowMainStatusReset;
            }
            catch (Exception e)
            {
                ErrorReporter.ReportError(string.Concat("Unexpected exception: ", MethodInfo.GetCurrentMethod()), e);
            }
        }

        public virtual void GetErrors(ref int count, ref int[] errorNumber, ref string[] errorMessage)
        {
            try
            {
                // The driver fills the count and the parallel arrays. The error flag follows the
                // count, and the status line shows the first message, or is cleared when the count
                // is zero.
                Driver.GetErrors(ref count, ref errorNumber, ref errorMessage);
                if (count > 0)
                {
                    ErrorStatus = true;
                }
                else
                {
                    ErrorStatus = false;
                }
                if (count == 0)
                    InstrumentStatus = "";
                else
                    InstrumentStatus = errorMessage[0];
            }
            catch (Exception e)
            {
                ErrorReporter.ReportError(string.Concat("Unexpected exception: ", MethodInfo.GetCurrentMethod()), e);
            }
        }

        public virtual void SelfTest(ref int result, ref string message)
        {
            try
            {
                Driver.SelfTest(ref result, ref message);
                // Refresh runs after the self-test so the view matches the instrument state
                // afterwards. If SelfTest throws, Refresh is skipped.
                Refresh();
            }
            catch (Exception e)
            {
                ErrorReporter.ReportError(string.Concat("Unexpected exception: ", MethodInfo.GetCurrentMethod()), e);
            }
        }

        public virtual bool ShowDevicesInSimulationEnabled { get { return false; } }
        public virtual bool ShowLogicalInstruments { get { return false; } }
        public virtual bool UseLogicalInstrumentOptions { get { return true; } }
        public virtual bool ShowAdvanceOptionsForConnection { get { return false; } }
        public virtual string AdvancedOptionsWatermark { get { return string.Empty; } }
        public virtual bool ShowModuleSlotNumbersInDeviceFinder { get { return false; } }
        public virtual string QuickStartHelpPath { get { return string.Empty; } }
        public virtual bool TraditionalTheme { get { return true; } }
        public virtual bool ShowCalibrationStatus { get { return false; } }
        public virtual void UpdateAboutInfo() { }
        public virtual string SelftestErrorFlag { get { return "ERROR"; } }
        public virtual string SelftestFailedFlag { get { return "FAILED"; } }
        public virtual string SelftestInfoFlag { get { return "INFO"; } }
        public virtual bool IsLiveSfpSupported { get; protected set; }
        public virtual bool IsRemoteServerSupported { get; protected set; }

        public virtual string DriverEulaFile { get; protected set; }

        /// <summary>
        /// Default implementation that throws a NotImplementedException.
        /// Derived classes must override this property.
        /// </summary>
        public virtual bool IsAutoRefresh
        {
            get
            {
                throw new NotImplementedException("MainInstrument must override IsAutoRefresh");
            }

            set
            {
                throw new NotImplementedException("MainInstrument must override IsAutoRefresh");
            }
        }
        
        public void AddCall(string driverCall, string driverParams)
        {
            mCommandLog.AddComCall(driverCall, driverParams);
        }

        public abstract void Refresh();

        public abstract bool MenuHandler(MenuItem selectedItem);

        public string GetHistory() { return mCommandLog.History; }
        public void ClearHistory() { mCommandLog.Clear(); }

        /// <summary>
        /// Polls isBusyDelegate about every 100 ms until it returns false or the user stops waiting
        /// at a timeout prompt. The delegate also reports a busy flag and any exception it caught.
        /// If that final flag is false and IsQuiet is off, an error is shown that includes the
        /// exception message or the user-timeout note.
        /// </summary>
        protected void WaitDriverInit(IsInitializationBusyDelegate isBusyDelegate)
        {
            bool isBusy = false;
            Exception getBusyException = null;
            bool isUserTimeout = false;
            // The first deadline is 90 seconds from now, as is any extension set in the timeout
            // branch. Environment.TickCount is in milliseconds.
            int timeoutTickCount = Environment.TickCount + (90 * 1000);

            WaitMessage waitMessage = new WaitMessage()
            {
                Title = "Initializing Instrument",
                Message = "Please wait while the instrument completes the initialization process.",
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Globals.mainWindow,
                IsModal = false
            };
            // The dialog is modeless, so the loop below can keep running. The owner is disabled
            // instead, which blocks other input until the wait ends.
            waitMessage.Show();
            waitMessage.Owner.IsEnabled = false;
            mTooBusyToClose = true;

            while (isBusyDelegate(ref isBusy, ref getBusyException))
            {
                // The difference stays right when the tick count wraps.
                if (Environment.TickCount - timeoutTickCount > 0)
                {
                    // Only a result of OK resets the deadline. Any other answer ends the loop with
                    // isUserTimeout set, which leaves isBusy at the last value the delegate
                    // reported.
                    if (InfoMessage.CloseAction.OK ==
                        InfoMessage.ShowMessage("Initialization Timeout",
                        "Initialization is taking longer than normal.\n\nDo you want to continue waiting for initialization to complete?",
                        InfoMessage.ButtonType.YesNo,
                        waitMessage.Owner))
                    {
                        // continue waiting for init to complete
                        timeoutTickCount = Environment.TickCount + (90 * 1000);
                    }
                    else
                    {
                        // quit waiting for init to complete
                        isUserTimeout = true;
                        break;
                    }
                }

                // Pumps pending dispatcher work so the wait dialog keeps repainting during this
                // loop on the UI thread.
                DoEvents();
                System.Threading.Thread.Sleep(100);
            }
            // One more pump after the loop lets queued UI work finish before the dialog is closed.
            System.Windows.Forms.Application.DoEvents();
            System.Threading.Thread.Sleep(100);

            waitMessage.Close();
            // The owner is re-enabled and the busy flag cleared before any error dialog is shown
            // below.
            waitMessage.Owner.IsEnabled = true;
            mTooBusyToClose = false;

            if (!isBusy && !IsQuiet)
            {
                StringBuilder msg = new StringBuilder("Unable to open instrument.");
                if (getBusyException != null)
                {
                    msg.Append("\n\n");
                    msg.Append(getBusyException.Message);
                }
                else if (isUserTimeout)
                {
                    msg.Append("\n\nUser Interface timed out while waiting for initialization to complete.");
                }

                InfoMessage.ShowError(msg.ToString());
            }
        }

        public static void DoEvents()
        {
            // Invokes an empty action synchronously at Background priority, so the dispatcher
            // first runs all queued work of higher priority, such as input and rendering.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(
                (System.Windows.Threading.DispatcherPriority.Background),
                new Action(delegate { }));
        }

        // INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            // Copying the event to a local means a subscriber that detaches between the null check
            // and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
