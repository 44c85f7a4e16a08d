using System;
using System.Collections.Generic;
using System.ComponentModel;
using Keysight.ModularInstruments.Common.Sfp.Dialogs;
using System.Windows.Controls;
using System.IO;
using System.Reflection;
using Keysight.ModularInstruments.Common.Sfp.Ivi;
using System.Text.RegularExpressions;
using Keysight.ModularInstruments.Common.Sfp;

namespace Keysight.ModularInstruments.Common.Sfp {
    /// <summary>
    /// This manages many of the details associated with the CommonSfpInstrument object.
    /// It handles user interface requests (such as menu commands), initialization, and destruction.
    /// Do not modify this class unless making enhancements to the CommonSfpIntrument object.
    /// </summary>
    public class GenericInstrument {

        // settings
        private List<string> mCurrentAddr = new List<string>();
        private string mCurrentOptions = "";
        private List<string> mModels = new List<string>();

        /// <summary>
        /// The current display configuration which is defined by common instrument (and driver) panels.
        /// </summary>
        private DisplayConfig mDispConfig;

		/// <summary>
        /// The common instrument object for this generic instrument.
        /// </summary>
        public CommonInstrument mInstr;

        /// <summary>
        /// The device finder user interface (with IVI configuration store filtering).
        /// </summary>
        private readonly DeviceFinder mInstrFinder;

        /// <summary>
        /// The IVI configuration store that saved connections are written to and deleted from.
        /// </summary>
        private readonly KeysightIviConfigStore mConfigStore;

        // initialization
        public static int STATUS_NOT_CONNECTED = 0;
        public static int STATUS_SIMULATION = 1;
        public static int STATUS_CONNECTED_ADDR = 2;
        public static int STATUS_CONNECTED = 3;

        /// <summary>
        /// Integer value indicating the ConnectionStatus.
        /// </summary>
        private int mConnectionStatus = STATUS_NOT_CONNECTED;
        
        /// <summary>
        /// Do not permanently modify this flag. (Determines whether or not the instrument should attempt to connect with saved args upon failure of connecting the first time).
        /// </summary>
        private bool mRepeatConnectAttempt;

        private bool mCurrentSimulation = false;

		/// <summary>
        /// The default font used for the main GUI.
        /// </summary>
        private string mDefaultFont;

        /// <summary>
        /// Instantiates an instance of GenericInstrument. This constructor uses the provided instrument factory to instantiate an instance
        /// of CommonInstrument. It also loads the instrument configuration store, which contains instrument identifiers, VISA
        /// addresses, connection options, and simulation settings. 
        /// </summary>
        /// <param name="theDefaultFont">The default font used for the main GUI.</param>
        /// <param name="instrumentFactory">A abstract factory interface from which CommonInstrument can be instantiated.</param>
        /// <param name="configStore">The IVI configuration store, which is used for device finding.</param>
        /// <param name="discoveryFilter">The filter used to limit the displayed identifiers.</param>
        /// <param name="vidPidToModelMap">Specified in DeviceFinder. Used to create a gui new item menu.</param>
        /// <param name="commandLineOptions">The command line options from Program.cs main method (used for getting VISA library from the command line).</param>
        public GenericInstrument(String theDefaultFont, IInstrumentFactory instrumentFactory, KeysightIviConfigStore configStore, string discoveryFilter, Dictionary<String, String> vidPidToModelMap, string commandLineOptions) {
            // We need to know the current visa library at this point (before DeviceFinder gets instantiated
            // so that we can get the correct list of installed ni-visa systems.
            string visaLibraryFromCommandLine = getVisaLibrary(commandLineOptions);
            
            // DeviceFinder is instantiated first because CommonInstrument is dependent on it (it prevents a deadlock situation using common instrument constructor).
            mInstrFinder = new DeviceFinder(configStore, discoveryFilter, vidPidToModelMap, visaLibraryFromCommandLine);
            mConfigStore = configStore;
            
            // Read in the last used values of address, options, and simulation.
            try {
                // Settings store the address list as one semicolon-joined string; "A;B" becomes
                // two entries. An empty string leaves the list empty.
                string current = Properties.Settings.Default.Address;
                if (current.Length > 0) {
                    string[] items = current.Split(';');
                    mCurrentAddr = new List<string>(items);
                }
                mCurrentOptions = Properties.Settings.Default.Options;
                mCurrentSimulation = Properties.Settings.Default.Simulation;
			} catch {
                mCurrentAddr = new List<string>();
                mCurrentOptions = "";
                // When settings cannot be read, the default is to start in simulation with no
                // address.
                mCurrentSimulation = true;
            }

            // Prepare instrument.
            mDefaultFont = theDefaultFont;

            // The instrument is created last, after DeviceFinder exists, because CommonInstrument
            // depends on it.
            mInstr = instrumentFactory.CreateInstrument(this);
            mModels = mInstr.SupportedModels;
        }

        /// <summary>
        /// Used by constructor. Gets the install visa system based on the specified options.
        /// </summary>
        /// <param name="options">The command line options from Program.cs main method.</param>
        /// <returns>The name of the visa library we desire.</returns>
        public string getVisaLibrary(string options) {
            // The options are upper-cased before matching, so the match with installed library
            // names ignores case; the installed spelling is what is returned.
            string[] installedVisaLibraries = AbsIO.Libraries;
            string desiredVisaLibraryName = "VISA=";
            // A VISA=name entry is split on ';', ',' and ':'. A library name holding one of these
            // characters cannot be given.
            char[] delim = new char[] { ';', ',', ':' };
            string visaLibraryToUse = "";
            bool isFound = false;

            if (options.Length > 0) {
                // split command line options into an options array using the delimiters.
                string[] optionsArray = options.ToUpper().Split(delim);

                for (int i = 0; i < optionsArray.Length; i++) {
                    // Find location of the visa library if user specified VISA.
                    if (optionsArray[i].Contains(desiredVisaLibraryName)) {
                        visaLibraryToUse = optionsArray[i].Replace(desiredVisaLibraryName, "").Trim();
                    }
                }

                // choose installed library if it exists.
                foreach (string s in installedVisaLibraries) {
                    if (s.ToUpper().CompareTo(visaLibraryToUse) == 0) {
                        isFound = true;
                        visaLibraryToUse = s;
                        break;
                    }
                }
            }

            // An empty string is returned when no option is given or the named library is not
            // installed.
            if (!isFound) {
                return "";
            } else {
                return visaLibraryToUse;
            }
        }

        /// <summary>
        /// Does the driver's first run procedure.
        /// </summary>
        /// <returns>True if procedure is successful. Otherwise false.</returns>
        public bool DoStartup(string addr, string options, bool simulation) {
            try {
                // Refresh runs only after a successful first connect; any exception is reported
                // and counted as failure.
                if (DoConnectFirstTime(addr, options, simulation)) {
                    mInstr.Refresh();
                    return true;
                }
            } catch (Exception e) {
                ErrorReporter.ReportError("Unexpected exception: " + System.Reflection.MethodBase.GetCurrentMethod(), e);
            }
            return false;
        }

        private void DoConnectFirstTime() {
            DoConnect(true, "", "", true);
        }

        private bool DoConnectFirstTime(string addr, string options, bool simulation) {
            return DoConnect(true, addr, options, simulation);
        }

        public bool DoConnect()
        {
            // The empty address makes DoConnect show the connection dialog; simulation true is
            // only a placeholder, since that branch takes its values from the dialog.
            return DoConnect(false, "", "", true);
        }

		/// <summary>
        /// Connects the GUI to the instrument after instantiating a new instance of CommonInstrument.
        /// During this method, new options are stored in Settings.Default.Address which is declared in Properties/Settings.Designer.cs.
        /// These settings are stored in %InstrumentName%/bin/debug/%InstrumentName%.vshost.exe.config,
        /// %InstrumentName%/bin/debug/%InstrumentName%.exe.config
        /// </summary>
        /// <param name="startup">Determines whether starting up or changing instrument options.</param>
        /// <param name="previousAddress">Defaults to empty string, however, you pass in semicolon separated addresses. This is used to 
        /// pass in the last connected address in an instrument class's constructor (is the end result of the address property returned after a successful connection).</param>
        /// <param name="previousOptions">Use same format as VISA options to pass in your option string. This is used to pass in the last used options in an instrument's constructor.</param>
        /// <param name="previousSimulation">Represents whether simulation was last true or false.</param>
        private bool DoConnect(bool startup, string previousAddress, string previousOptions, bool previousSimulation) {
            bool ok = true;
            //instrument interop object and connection status
            bool fatal = false;
            bool sim = false;
            List<string> modelList = new List<string>();
            SelectedDevices addrList = new SelectedDevices();
            List<string> addrs = new List<string>();
            string opts = "";

            // At startup ok starts false, which FindAddress receives as its reconnect argument; a
            // later connect passes true.
            if (startup) {
                // A failed open sets ok to false, so a retry inside the same call also passes
                // reconnect as false.
                ok = false;
            } else {
                ok = true;

            }

            int defaultRM = 0;
            int session = 0;

			do {
                // Determine whether previous address has been set.
                if (previousAddress.Length > 0) {
                    addrList.Simulation = previousSimulation;
                    addrList.IsCancelled = false;

                    // Fill addrs with previous address. Note that 'previousAddress' is a semicolon delimted list of address for multiple instrument support ('previousAddress' variable is always a single address for one instrument support).
                    string[] mirrorAddress = previousAddress.Split(';');
                    for (int i = 0; i < mirrorAddress.Length; i++){
                        addrs.Add(mirrorAddress[i]);
                    }

                    // Test session availability & template slot number detection:
                    opts = previousOptions;
                    sim = previousSimulation;
                    
                    try {
                        // open session
                        AbsIO.viOpenDefaultRM(out defaultRM);
                        // The slot is probed on the first address of the list.
                        AbsIO.viOpen(defaultRM, mirrorAddress[0], AbsIO.VI_NO_LOCK, 100, out session);

                        // read template slot number
                        int attrStat, slot;
                        // A failed attribute read leaves SlotNo as it was, so the probe never
                        // blocks the connection.
                        attrStat = AbsIO.viGetAttribute(session, AbsIO.VI_ATTR_SLOT, out slot);

                        // use template slot number
                        if (attrStat == AbsIO.VI_SUCCESS) {
                            addrList.SlotNo.Clear();
                            addrList.SlotNo.Add(slot.ToString());
                        }

                        // close session
                        AbsIO.viClose(session);
                        AbsIO.viClose(defaultRM);

                    } catch (Exception e) {
                        // display error (cannot fatally stop)
                        ErrorReporter.ReportError(e.Message);
                    }

                    // use and clear the previousAddress since this is the first run:
                    previousAddress = "";
                } else {
                    try {
                        addrList = FindAddress(mModels, mCurrentAddr, mCurrentOptions, mCurrentSimulation, startup, ok);

                        addrs = addrList.Address;
                        opts = addrList.Options;
                        sim = addrList.Simulation;
                    } catch (Exception e) {
                        // A failing dialog falls back to simulation with no address, and the loop
                        // carries on rather than stopping.
                        ErrorReporter.ReportError(e);
                        addrList = new SelectedDevices();
                        addrList.Simulation = true;
                        addrs = new List<string>();
                        opts = "";
                        sim = true;
                    }
                }

                // Settings are saved before the open is tried, so an address that fails to open is
                // still what the next startup reads back.
                if (!addrList.IsCancelled) {
                    try {
                        Properties.Settings.Default.Address = String.Join(";", addrs.ToArray());
                        Properties.Settings.Default.Options = opts;
                        Properties.Settings.Default.Simulation = sim;
						Properties.Settings.Default.Save();

					} catch {
                    }

                    // Live SFP Launcher
                    try {
                        // Launching a live session marks the selection cancelled, so the rest of
                        // this method opens nothing and the loop ends with ok unchanged.
                        if (addrList.IsRunningDriver) {
                            mInstrFinder.LaunchLiveSfp(addrList.LiveSfpEventName);
                            addrList.IsCancelled = true;
                        }
                    }catch (Exception e) {
                        // A launch that fails is reported, and the instrument is not opened here.
                        ErrorReporter.ReportError(e);
                        addrList.IsCancelled = true;
                    }

                }

                // Cancelling the dialog counts as fatal and ends the loop; at startup ok is still
                // false then, so DoStartup returns false.
                fatal = addrList.IsCancelled;
                sim = addrList.Simulation;

                try {
                    /* start up instrument */
                    if (!fatal) {
                        // At startup no driver is running yet; on a later connect the old session
                        // is closed and the driver restarted before the new open.
                        if (!startup) {
                            RestartInstr();
                        }
                        
                        try {
                            mInstr.ClearErrorHistory();
                            mCurrentAddr = addrs;
                            mCurrentOptions = opts;
                            mCurrentSimulation = sim;

                            modelList = addrList.Model;

                            // Simulation always runs with the single slot "0", overriding any slot
                            // found by the probe or the dialog.
                            if (sim) {
                                List<string> slotLst = new List<string> { "0" };
								addrList.SlotNo = slotLst;
                            }

                            mInstr.SlotNo = addrList.SlotNo;

                            Exception openException;

                            // Allow subsequence attempts to fail and not display the user lots of dialogs.
                            mInstr.IsQuiet = true;
                            ok = mInstr.Open(mCurrentAddr.ToArray(), mCurrentSimulation, modelList.ToArray(), mCurrentOptions, out openException);
                            // If Open throws, IsQuiet stays true, because the catch below does not
                            // reset it.
                            mInstr.IsQuiet = false;

                            // if not open and there is an exception value (not null)
                            if (!ok) {
                                // handle exception, display a message box with exceptions
                                System.Text.StringBuilder msg = new System.Text.StringBuilder("Unable to open instrument.");

                                if (openException != null) {
                                    // A ShowOpenStackTrace=1 or =true option in the option string,
                                    // case-insensitive, makes the message list every inner
                                    // exception with its stack trace instead of only the top
                                    // message.
                                    if (string.IsNullOrEmpty(mCurrentOptions) || !Regex.IsMatch(mCurrentOptions, @"ShowOpenStackTrace *= *(1|true)", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant)){
                                        msg.Append("\n\n");
                                        msg.Append(openException.Message);
                                    } else{
                                        //add stack trace to message
                                        for (Exception ex1 = openException; ex1 != null; ex1 = ex1.InnerException){
                                            msg.AppendFormat("\n\n{0}\n\n{1}", ex1.Message, ex1.StackTrace);
                                        }
                                    }
                                }

                                //Instrument should not fail if the user selected a resource with the RequestedInstanceId option.
                                if (Regex.IsMatch(mCurrentOptions, @"(^|,|;) *RequestedInstanceId *=", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant)) {
                                    IsRepeatConnectAttempt = false; //Don't allow subsequent connection attempts if repeatconnectattempt.
                                } else {
                                    InfoMessage.ShowError(msg.ToString());
                                    IsRepeatConnectAttempt = true;
                                }
                            }

                            if (ok) {
                                mInstr.DoStartInstr();
                                mInstr.ClearHistory();
                            }

                            // An open driver log belongs to the previous session, so it is closed
                            // after every open attempt, successful or not.
                            if (Globals.callLog != null) {
                                Globals.callLog.Close();
                            }

                        } catch (Exception e) {
                            System.Text.StringBuilder msg = new System.Text.StringBuilder("Unable to open instrument.");
                            for (; e != null; e = e.InnerException) {
                                msg.Append("\n").Append(e.Message);
                            }
                            InfoMessage.ShowError(msg.ToString());
                            // An exception from the open path ends the retry loop at once, while a
                            // plain failed open may loop again.
                            fatal = true;
						}

                        // A single live address gives STATUS_CONNECTED_ADDR; two or more give
                        // STATUS_CONNECTED. Simulation is checked first, so its address count
                        // never matters.
                        if (!ok) {
                            mConnectionStatus = STATUS_NOT_CONNECTED;
                        }else if (sim) {
                            mConnectionStatus = STATUS_SIMULATION;
                        }else if (mCurrentAddr.Count == 1) {
                            mConnectionStatus = STATUS_CONNECTED_ADDR;
                        }else {
                            mConnectionStatus = STATUS_CONNECTED;
                        }
                    }
                } catch {
                    // normal termination
                    fatal = true;
                }
            } while (!(fatal || ok || !IsRepeatConnectAttempt));

            return ok;
		}

        /// <summary>
        /// Use this for getting address info in case of depricated hardware.
        /// </summary>
        /// <returns>List if strings</returns>
        public List<string> GetAddress() {
            return mCurrentAddr;
        }

        /// <summary>
        /// Present the standard connection dialog to the user.
        /// </summary>
        /// <param name="model">The model being connected.</param>
        /// <param name="currentAddr">The current list of address for the model.</param>
        /// <param name="currentOptions">The currect option string.</param>
        /// <param name="currentSimulation">The current simulation mode setting.</param>
        /// <param name="startup">A boolean indicating whether this is startup time.</param>
        /// <returns>An array of address to use.</returns>
        private SelectedDevices FindAddress(List<string> model, List<string> currentAddr, string currentOptions, bool currentSimulation, bool startup, bool reconnect){
            // Names may be empty; the dialog then starts with no devices selected.
            SelectedDevices ret;

            // build user interface.
            ControlInstrumentSelect ins = new ControlInstrumentSelect(mInstrFinder, 
                mInstr.IsMultiDevicesSupported, 
                mInstr.ShowDevicesInSimulationEnabled, 
                mInstr.ShowLogicalInstruments, 
                mInstr.UseLogicalInstrumentOptions, 
                mInstr.ShowAdvanceOptionsForConnection, 
                mInstr.QuickStartHelpPath, 
                mInstr.ShowModuleSlotNumbersInDeviceFinder, 
                reconnect,
                mInstr.IsLiveSfpSupported,
                mInstr.IsRemoteServerSupported
            );
            ins.AdvancedOptionsWatermark = mInstr.AdvancedOptionsWatermark;
            ins.UpdateInstrumentList(model, currentAddr, currentSimulation);
            ins.UpdateOptions(currentOptions);
            
            // show dialog.
            ins.SetTitle("Connect to Instrument");
            ins.Owner = WindowMain.Application.MainWindow;

            // At startup the dialog is shown in non-modal mode; a later connect blocks on it.
            if (startup) {
                ins.ShowDialogNonModal();
            } else {
                ins.ShowDialog();
            }

            // capture results
            ret = ins.SelectedDevices();


            return ret;
        }

        /// <summary>
        /// Displays the About window in modal mode.
        /// </summary>
        private void ShowAbout() {
            About ab = new About(mInstr);
            ab.Owner = WindowMain.Application.MainWindow;
            ab.ShowDialog();
            ab = null;
        }

        /// <summary>
        /// Opens the instrument help file (or part of it).
        /// </summary>
        /// <param name="instrHelpDirectory">Help file directory.</param>
        /// <param name="instrHelpFile">Help file name.</param>
        private void ShowHelp(string instrHelpDirectory, string instrHelpFile) {
            try {
                string pfile = "";

                // The help directory comes first, then the current directory's parents up to the
                // root, then any .chm file in the help directory.
                string file = System.IO.Path.Combine(instrHelpDirectory, instrHelpFile);

                // 1. Instrument SFP Directory version. (theDir/instrhelp.chm)
                if (System.IO.File.Exists(file)) {
                    pfile = file;
                }

                // 2. Adjacent Directory version
                if (string.IsNullOrEmpty(pfile)) {
                    // find directory where the help file lives.
                    for (System.IO.DirectoryInfo dirCandidateMaybe = System.IO.Directory.GetParent(System.IO.Directory.GetCurrentDirectory());
                            dirCandidateMaybe != null;
                            dirCandidateMaybe = dirCandidateMaybe.Parent) {
                        string candidate = System.IO.Path.Combine(dirCandidateMaybe.FullName, instrHelpFile);
                        if (System.IO.File.Exists(candidate)) {
                            pfile = candidate;
                            break;
                        }
                    }
                }

                // 3. Any .chm file in the help directory (theDir/*.chm)
                if (string.IsNullOrEmpty(pfile)) {
                    // capture the files
                    string[] files = System.IO.Directory.GetFiles(instrHelpDirectory, "*.chm", System.IO.SearchOption.TopDirectoryOnly);

                    // this logic is when the help file name is set.
                    if (instrHelpFile.Length > 0) {
                        // go through list
                        foreach (string f in files) {
                            // if the file contains the help file name, then we have a match
                            if (f.IndexOf(instrHelpFile, StringComparison.InvariantCultureIgnoreCase) >= 0) {
                                // this is the file
                                pfile = f;
                            }
                        }
                    }

                    // if there are no matching files (and we found *.chm files)
                    if ((pfile.Length == 0) && (files.Length > 0))
                        // use the first file
                        pfile = files[0];
                }

                // if we found a file, open it:
                if (pfile.Length > 0) {
                    // Any .chm found is opened with its default handler; if none is found, nothing
                    // happens and no message is shown.
                    System.Diagnostics.Process.Start(pfile);
                }
            } catch (Exception e) {
                ErrorReporter.ReportError(e);
            }
        }

        /// <summary>
        /// Display the support web page.
        /// </summary>
        private void ShowSupport() {
            try {
                string site = mInstr.SupportSite;

                // An empty SupportSite falls back to a fixed vendor page; launch failures are
                // ignored.
                if (site.Length == 0) {
                    site = "http://www.instrument-vendor.example";
                }

                System.Diagnostics.Process.Start(site);
            } catch { }
        }

        /// <summary>
        /// Displays the driver log in non-modal mode.
        /// </summary>
        private void doMonitor() {
            bool ok = true;

            // if there is an instrument call log, bring it to the front.
            try {
                // Only one driver log exists at a time; when it is already open, it gets focus and
                // no new log is created.
                if (Globals.callLog != null) {
                    // bring it to the front
                    Globals.callLog.Focus();
                    ok = false;
                }
            } catch { }

            // if no log exists yet, create it and draw it to the screen.
            if (ok) {
                try {
                    // create the instrument call log
                    Globals.callLog = new DriverLog(mInstr);

                    // update the log
                    Globals.callLog.Update();

                    // Bind with window. 
                    Globals.callLog.Owner = WindowMain.Application.MainWindow;

                    // Turn off modality.
                    Globals.callLog.IsModal = false;

                    // Show it.
                    Globals.callLog.Show();
                } catch (Exception ex) {
                    ErrorReporter.ReportError(ex);
                }
            }
        }

        /// <summary>
        /// Saves the current connection (address, options and simulation) under a logical name
        /// the user chooses in the IVI configuration store.
        /// </summary>
        private void SaveConnection() {
            SaveLogicalNameDialog dialog = new SaveLogicalNameDialog(LoadedConfigStore());
            dialog.Owner = WindowMain.Application.MainWindow;
            if (dialog.ShowDialog() == true) {
                mConfigStore.CreateOrReplaceLogicalInstrument(dialog.LogicalName, dialog.Description, mConfigStore.RequiredSoftwareModule,
                    String.Join(";", mCurrentAddr.ToArray()), mCurrentOptions, mCurrentSimulation, null);
            }
        }

        /// <summary>
        /// Deletes a saved connection the user chooses from the IVI configuration store.
        /// </summary>
        private void DeleteConnection() {
            DeleteLogicalNameDialog dialog = new DeleteLogicalNameDialog(LoadedConfigStore());
            dialog.Owner = WindowMain.Application.MainWindow;
            if (dialog.ShowDialog() == true) {
                mConfigStore.DeleteLogicalInstrument(dialog.LogicalName);
            }
        }

        /// <summary>
        /// Reads the store file when it changed; with no file yet the store starts empty.
        /// </summary>
        private KeysightIviConfigStore LoadedConfigStore() {
            try {
                mConfigStore.Refresh();
            } catch (IOException) {
            }
            return mConfigStore;
        }

        /// <summary>
        /// Displays the instrument preferences dialog.
        /// </summary>
        private void ShowPreferences() {
            Preferences preferences = new Preferences(mDispConfig);
            preferences.Owner = WindowMain.Application.MainWindow;
            preferences.ShowDialog();
            preferences = null;
        }

        /// <summary>
        /// Handles the closing of the main user interface.
        /// </summary>
        /// <param name="cancelArgs">The cancel event arguments.</param>
        public void DoApplicationClosing(CancelEventArgs cancelArgs) {
            // Settings are saved before the instrument closes, so the last connection survives
            // even if closing throws.
            Properties.Settings.Default.Save();

			// Have the instrument close itself.
			try{
                if (mInstr != null){
					mInstr.ApplicationClosing(cancelArgs);
				}
			} catch (Exception) { } //Eat the exception from the firmware if there is no connection, we don't want an exception when we exit the app. 
		}

        /// <summary>
        /// Closes the instrument and starts its driver again.
        /// </summary>
        private void RestartInstr(){
            try{
                if (mInstr != null) {
                    mInstr.CloseInstr();
                    mInstr.StartDriver();
                }
            } catch { }
        }

        /// <summary>
        /// Displays the selftest options.
        /// </summary>
        public void ShowSelftest() {
            Selftest st = new Selftest(mInstr);
            st.Owner = WindowMain.Application.MainWindow;
            st.ShowDialog();
            st = null;
        }

        /// <summary>
        /// Pop up the error dialog, filling it with instrument Errors using synchronous mode.
        /// </summary>
        public void ShowErrors() {
            Errors anErrors = new Errors(mInstr);
            anErrors.Owner = WindowMain.Application.MainWindow;
            anErrors.IsModal = true;
            anErrors.ShowDialog();
            anErrors = null;
        }

        /// <summary>
        /// This instructs the instrument to refresh its GUI.
        /// </summary>
        public void doRefresh() {
            mInstr.Refresh();
        }

        /// <summary>
        /// This is the title of the main window.
        /// </summary>
        public string Title
        {
            get
            {
                return Properties.Resources.mainTitle + " " + mInstr.Description;
            }
        }

        // Compares a menu name with a property name, ignoring the spaces in the property name.
        private bool compareMenuName(string name, string propertyName) {
            string propName = propertyName.Replace(" ", "");
            if (name == propName) { return true; } //if names == return true
            return false;
        }

        public void HandleAction(object action) {
            try {

                // The action declared in actionableStub is the designator of what has been clicked.
                switch ((ActionCommonItemTags)action) {

                    // file menu
                    case ActionCommonItemTags.FileConnect:
                        // When a connect fails or is cancelled from the menu, the main window is
                        // closed and the application exits.
                        if (DoConnect()) {
                            Globals.mainWindow.UpdateInstrInfo();
                            doRefresh();
                        }else {
                            WindowMain.Application.MainWindow.Close();
                        }
                        break;

                    case ActionCommonItemTags.FileSaveConnection:
                        SaveConnection();
                        break;

                    case ActionCommonItemTags.FileDeleteConnection:
                        DeleteConnection();
                        break;

                    case ActionCommonItemTags.FileExit:
                        WindowMain.Application.MainWindow.Close();
                        break;


                    // view menu
                    case ActionCommonItemTags.ViewRefresh:
                        // Clearing keyboard focus first commits any pending edit before the panel
                        // refresh overwrites fields.
                        System.Windows.Input.Keyboard.ClearFocus();
                        doRefresh();
                        break;

                    case ActionCommonItemTags.ViewPreferences:
                        ShowPreferences();
                        break;


                    // utility menu
                    case ActionCommonItemTags.UtilityReset:
                        mInstr.ResetInstr();
                        System.Windows.Input.Keyboard.ClearFocus();
                            mInstr.Refresh();
                        break;

                    case ActionCommonItemTags.UtilitySelftest:
                        ShowSelftest();
                        break;

                    case ActionCommonItemTags.UtilityErrors:
                        ShowErrors();
                        break;


                    // tools menu
                    case ActionCommonItemTags.ToolsMonitor:
                        doMonitor();
                        break;

                    // help menu
                    case ActionCommonItemTags.HelpContents:
                        ShowHelp(mInstr.HelpDirectory,mInstr.HelpFile);
                        break;
                
                    case ActionCommonItemTags.HelpDriver:
                        ShowHelp(mInstr.DriverHelpDirectory, mInstr.DriverHelpFile);
                        break;

                    case ActionCommonItemTags.HelpSupport:
                        ShowSupport();
                        break;

                    case ActionCommonItemTags.HelpEula:
                        ShowHelp(mInstr.DriverHelpDirectory, mInstr.DriverEulaFile);
                        break;

                    case ActionCommonItemTags.HelpAbout:
                        ShowAbout();
                        break;
                }
            } catch (Exception e) {
                // Every menu action reports its own errors here, so an exception never escapes
                // into the UI event handler.
                ErrorReporter.ReportError(string.Format("Error handling action: {0}", action), e);
            }
        }

        public int ConnectionStatus {
            get {
                return mConnectionStatus;
            }

            set {
                mConnectionStatus = value;
            }
        }

        public List<string> CurrentAddress {
            get {
                return mCurrentAddr;
            }

            set {
                mCurrentAddr = value;
            }
        }

        public string CurrentOptions {
            get {
                return mCurrentOptions;
            }

            set {
                mCurrentOptions = value;
            }
        }

        public bool CurrentSimulation {
            get {
                return mCurrentSimulation;
            }

            set {
                mCurrentSimulation = value;
            }
        }

        public List<MenuItem> MainMenu {
            get {
                return mInstr.MainMenu;
            }
        }

        public DisplayConfig DispConfig {
            get {
                return mDispConfig;
            }

            set {
                mDispConfig = value;
            }
        }

        public bool IsRepeatConnectAttempt {
            get {
                return mRepeatConnectAttempt;
            }

            set {
                mRepeatConnectAttempt = value;
            }
        }

        public bool IsLiveSfp { get; set; }
    }

    public class Globals{
	    // references to dialogs we need to monitor and make non-modal
	    public static Keysight.ModularInstruments.Common.Sfp.Dialogs.DriverLog callLog;
        public static WindowMain mainWindow;
    }
}
