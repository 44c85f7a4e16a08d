/*
 * Implements an instrument-selection dialog, which lists discovered modules, saved logical
 * instruments, running drivers or remote instruments and turns the user's choice into a
 * SelectedDevices result. The caller builds it with a DeviceFinder and feature flags, calls
 * UpdateOptions and UpdateInstrumentList to fill it, shows it, and then reads SelectedDevices().
 * The SelectionStyle and Simulation setters rebuild ModuleList from the lists the finder produced.
 * List selection and the semicolon-separated TextBoxSelectedModules are kept in step in both
 * directions, and SetOkButton derives the OK button's state and label from them. OK writes
 * addresses, models, slots and the advanced options string into mUserSelectedDevices; Cancel marks
 * it cancelled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Controls;

using Keysight.ModularInstruments.Common.Sfp.ControlsSupport;

namespace Keysight.ModularInstruments.Common.Sfp.Dialogs
{
    public partial class ControlInstrumentSelect : BaseDialog, INotifyPropertyChanged
    {

        /// <summary>
        /// Result returned by SelectedDevices(); it is filled by list selection and then rebuilt by
        /// OK, or cleared by Cancel.
        /// </summary>
        private SelectedDevices mUserSelectedDevices = new SelectedDevices();
        private List<Module> mAllModules = new List<Module>();
        private List<Module> mAllLogicalNames = new List<Module>();
        private List<Module> mAllRunningDrivers = new List<Module>();
        /// <summary>
        /// Filled only when the Remote_Instruments style is selected, from the finder's search on
        /// RemoteServerName and RemoteServerPort.
        /// </summary>
        private List<Module> mRemoteModules = new List<Module>();
        private List<string> mSupportedModels = new List<string>();
        private List<Module> mModuleList = new List<Module>();
        /// <summary>
        /// Model used for a simulated session when OK is pressed with an empty selection text; it
        /// defaults to the first supported model.
        /// </summary>
        private string mSelectedModel = "";
        private const int DEFAULT_SOCKET_PORT = 5025;

        private DeviceFinder mInstrFinder;

        /// <summary>
        /// Options text last copied from a logical instrument. It lets a later selection without
        /// options clear the advanced options box only if the user has not edited it since.
        /// </summary>
        private string mLogicalInstrumentOptions = string.Empty;

        private string mRemoteServerName = string.Empty;
        private int mRemoteServerPort = DEFAULT_SOCKET_PORT;

        public string AdvancedOptionsWatermark { get; set; }
        public double DisplayChassisColumnWidth { get; set; }
        public ControlInstrumentSelect(DeviceFinder theInstrFinder, bool supportsMultiDevices, bool showDevicesInSimulation, bool showLogicalInstruments, bool useLogicalInstrumentOptions, bool showAdvanced, string helpPath, bool showSlotNumber, bool reconnect, bool supportLiveSfp, bool supportRemoteServer)
        {
            AdvancedOptionsWatermark = string.Empty;
            RemoteServerName = string.Empty;
            RemoteServerPort = DEFAULT_SOCKET_PORT;
 
            // Only critical WPF data-binding trace messages are written from now on.
            PresentationTraceSources.DataBindingSource.Switch.Level = SourceLevels.Critical;

            // Remote_Instruments is never in this list, so it can only become the style through
            // code such as the RemoteServerName and RemoteServerPort setters.
            var selectionStyles = new List<SelectionStyleEnum>()
            {
                SelectionStyleEnum.Modules_and_Instruments,
                SelectionStyleEnum.Modules,
                SelectionStyleEnum.Saved_Instruments,
            };
            if (supportLiveSfp)
            {
                selectionStyles.Add(SelectionStyleEnum.Running_Drivers);
            }
            SelectionStyleItems = selectionStyles;

            // The steps below use named controls, so they must run after InitializeComponent.
            InitializeComponent();
            mHelpPath = helpPath;
            mInstrFinder = theInstrFinder;
            mAllowMultiSelect = supportsMultiDevices;
            mShowDevicesInSimulation = showDevicesInSimulation;
            mShowLogicalInstruments = showLogicalInstruments;
            mUseLogicalInstrumentOptions = useLogicalInstrumentOptions;
            mShowAdvanced = showAdvanced;
            mReconnect = reconnect;
            // Bindings in the XAML resolve against this instance, so OnPropertyChanged
            // notifications reach them.
            DataContext = this;

            // The built-in help button is hidden in every case; when a help path is given, help
            // comes through the base dialog's help button event instead.
            buttonHelp.Visibility = Visibility.Collapsed;
            if (!string.IsNullOrEmpty(helpPath))
            {
                HasHelpButton = true;
                HelpButtonClicked += ControlInstrumentSelect_HelpButtonClicked;
            }

            if (!mShowLogicalInstruments)
            {
                comboBoxMode.Visibility = Visibility.Collapsed;
                LabelShowSelection.Content = "Modules:";
            }

            if (!mShowAdvanced)
            {
                AdvancedExpander.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Puts options into the advanced box and, if it is non-empty, reads the remote server name
        /// and port out of it. For example, "VisaSocketServerName=lab1, VisaSocketServerPort=6000"
        /// gives name "lab1" and port 6000. When no name is present, the name becomes empty.
        /// Setting these properties can start a new remote search if the remote style is active.
        /// </summary>
        public void UpdateOptions(string options)
        {
            TextBoxAdvancedOptions.Text = options;
            if (options.Length > 0)
            {
                AdvancedExpander.IsExpanded = true;

                RegexOptions matchOptions = RegexOptions.CultureInvariant | RegexOptions.IgnoreCase;

                // The name runs up to the next comma or whitespace.
                Match match = Regex.Match(options, ".*VisaSocketServerName *= *(?<Name>[^,\\s]*).*$", matchOptions);
                RemoteServerName = (match.Success ? match.Groups["Name"].Value : string.Empty);

                match = Regex.Match(options, ".*VisaSocketServerPort *= *(?<Port>[^,\\s]*).*$", matchOptions);
                // A port value that is empty or not an integer gives the default port.
                int port;
                RemoteServerPort = match.Success && Int32.TryParse(match.Groups["Port"].Value, out port) ? port : DEFAULT_SOCKET_PORT;
            }
        }

#region Main Update Functions
        /// <summary>
        /// Runs discovery for the given models and fills the dialog. The models become the
        /// supported list, and the simulation flag is stored in the field directly, so the
        /// Simulation setter's refresh is not run here. The selection style is set to
        /// Modules_and_Instruments or Modules, and that rebuilds ModuleList. Entries of currentAddr
        /// are preselected only if every one of them is in the list. For example, {A, B} with only
        /// A listed preselects nothing, but the text box still shows "A;B". Failures are reported
        /// and not rethrown.
        /// </summary>
        public void UpdateInstrumentList(List<string> models, List<string> currentAddr, bool simulation)
        {
            mSupportedModels = models;
            mSimulation = simulation;

            if (models.Count > 0)
            {
                mSelectedModel = models[0];
            }

            try
            {
                mInstrFinder.Find(models);

                // Width 0 hides the chassis column when no module has a chassis number; NaN lets
                // WPF size a bound width automatically.
                double chassisColumnWidth = 0;
                foreach (Module module in mInstrFinder.Modules)
                {
                    if (!string.IsNullOrEmpty(module.ChassisNo))
                    {
                        chassisColumnWidth = Double.NaN;
                        break;
                    }
                }
                DisplayChassisColumnWidth = chassisColumnWidth;
                OnPropertyChanged("DisplayChassisColumnWidth");

                mAllModules = mInstrFinder.Modules;
                mAllLogicalNames = mInstrFinder.LogicalNames;
                mAllRunningDrivers = mInstrFinder.RunningDrivers;

                // On the first call mInstrListView is null, so the SelectionStyle setter always
                // runs and builds the list, even when the style is unchanged.
                if (mShowLogicalInstruments)
                {
                    SelectionStyle = SelectionStyleEnum.Modules_and_Instruments;
                }
                else
                {
                    SelectionStyle = SelectionStyleEnum.Modules;
                }

                bool foundAddr = true;
                foreach (string addr in currentAddr)
                {
                    bool found = false;
                    // Checked against ModuleList after the style setter has rebuilt it, so logical
                    // names and running drivers count too when they are shown.
                    foreach (Module module in ModuleList)
                    {
                        if (addr == module.ResourceName)
                        {
                            found = true;
                        }
                    }
                    if (!found)
                    {
                        foundAddr = false;
                    }
                }
                if (foundAddr)
                {
                    foreach (Module module in ModuleList)
                    {
                        string rsrc = module.ResourceName;
                        if (currentAddr.Contains(rsrc))
                        {
                            module.IsSelected = true;
                        }
                    }
                }

                SetTextBoxSelectedModules(currentAddr);
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError("UpdateInstrumentList() failed.", ex);
            }
        }

        // Call local Help function.
        void ControlInstrumentSelect_HelpButtonClicked(object sender, EventArgs e)
        {
            ShowHelp();
        }

        // Callback for internal Help button click.
        private void buttonHelp_Click(object sender, RoutedEventArgs e)
        {
            ShowHelp();
        }

        // Help - Show the help file, optionally at a given topic.
        private void ShowHelp()
        {
            try
            {
                char[] splitChars = new char[] { ',', ';' };
                string[] helpPathParts = mHelpPath.Split(splitChars, 2);
                if (helpPathParts.Length == 1)
                {
                    System.Windows.Forms.Help.ShowHelp(null, helpPathParts[0]);
                }
                else if (helpPathParts.Length == 2)
                {
                    System.Windows.Forms.Help.ShowHelp(null, helpPathParts[0], System.Windows.Forms.HelpNavigator.Topic, helpPathParts[1]);
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError("Unexpected exception: " + MethodBase.GetCurrentMethod(), ex);
            }
        }



        // Callback functions
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            string options = TextBoxAdvancedOptions.Text;

            RegexOptions matchOptions = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;

            options = Regex.Replace(options, "(VisaSocketServerName|VisaSocketServerPort) *= *[^,\\s]* *(,|$)", "", matchOptions);
            if (IsSelectionStyleRemote)
            {
                options = String.Format("VisaSocketServerName={0}, VisaSocketServerPort={1}, {2}", RemoteServerName, RemoteServerPort, options);
                // With empty remaining options the formatted string ends in ", ", which this
                // removes.
                options = Regex.Replace(options, ", $", "");
            }
            mUserSelectedDevices.Options = options;

            string text = TextBoxSelectedModules.Text;
            string[] modules = { "" };
            int numSelected = 0;
            try
            {
                text = text.Replace("\r", "");
                text = text.Replace("\n", "");
                // Only the whole text is trimmed, so "A; B" gives the entries "A" and " B". A
                // trailing semicolon adds an empty entry.
                modules = text.Trim().Split(';');
            }
            catch
            {
            }

            numSelected = modules.Length;
            // At most 20 entries are taken into the result; any beyond that are dropped.
            if (numSelected > 20)
            {
                numSelected = 20;
            }
            try
            {
                // An empty selection still gives a usable result: a simulated session of the
                // selected model with no address.
                if (text.Length == 0)
                {
                    mUserSelectedDevices.Clear();
                    mUserSelectedDevices.Simulation = true;
                    mUserSelectedDevices.Model.Add(mSelectedModel);
                }
                else
                {
                    mUserSelectedDevices.Clear();
                    mUserSelectedDevices.Simulation = Simulation;
                    for (int i = 0; i < numSelected; i++)
                    {
                        // The text box entries in simulation are supported model names, as
                        // UpdateModuleList lists them, so each one also serves as the model.
                        mUserSelectedDevices.Add(modules[i]);

                        if (Simulation)
                        {
                            mUserSelectedDevices.Model.Add(modules[i]);
                        }
                        else
                        {
                            string model = "";
                            string slot = "";
                            string resourceString = modules[i];

                            // Model and slot come from the first discovered module whose resource
                            // name matches exactly. An unknown address gets empty strings, so
                            // Model and SlotNo stay aligned with the addresses.
                            foreach (Module module in mAllModules)
                            {
                                if (module.ResourceName.CompareTo(resourceString) == 0)
                                {
                                    model = module.Model;
                                    slot = module.SlotNo;
                                    break;
                                }
                            }
                            mUserSelectedDevices.Model.Add(model);
                            mUserSelectedDevices.SlotNo.Add(slot);
                        }
                    }
                }
                mUserSelectedDevices.IsCancelled = false;
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError("Unexpected exception: " + MethodBase.GetCurrentMethod(), ex);
                mUserSelectedDevices.IsCancelled = true;
                mUserSelectedDevices.Clear();
            }
            Close();
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Clear empties only the address list, so the caller must test IsCancelled.
            mUserSelectedDevices.Clear();
            mUserSelectedDevices.IsCancelled = true;
            Close();
        }

        // Helper function.

        public ListCollectionView InstrumentListView
        {
            get
            {
                // mInstrListView is replaced on every ModuleList assignment, so this returns the
                // view of the current list. Sorting set on an earlier view does not carry over.
                return (ListCollectionView)mInstrListView.View;

            }
        }


        public SelectedDevices SelectedDevices()
        {
            return mUserSelectedDevices;
        }


        /// <summary>
        /// Each assignment wraps the list in a new CollectionViewSource and notifies both
        /// ModuleList and InstrumentListView, so the bindings move to the new view.
        /// </summary>
        public List<Module> ModuleList
        {
            get { return mModuleList; }
            set
            {
                mModuleList = value;
                mInstrListView = new CollectionViewSource { Source = mModuleList };
                OnPropertyChanged("ModuleList");
                OnPropertyChanged("InstrumentListView");
            }
        }


        /// <summary>
        /// Picks the list for the current style. Saved, running and remote styles show their finder
        /// lists as they are. Otherwise the module list is built. In simulation it holds the
        /// discovered modules only when mShowDevicesInSimulation is set, plus one entry per
        /// supported model whose ResourceName is the model name. Outside simulation it is
        /// mAllModules itself, not a copy. Modules_and_Instruments puts logical names first, then
        /// modules, then running drivers.
        /// </summary>
        private void UpdateModuleList()
        {
            if (mSelectionStyle == SelectionStyleEnum.Saved_Instruments)
            {
                ModuleList = mAllLogicalNames;
            }
            else if (mSelectionStyle == SelectionStyleEnum.Running_Drivers)
            {
                ModuleList = mAllRunningDrivers;
            }
            else if (mSelectionStyle == SelectionStyleEnum.Remote_Instruments)
            {
                ModuleList = mRemoteModules;
            }
            else
            {
                List<Module> theModules = new List<Module>();
                if (mSimulation)
                {
                    if (mShowDevicesInSimulation)
                    {
                        theModules.AddRange(mAllModules);
                    }

                    foreach (string supportedModel in mSupportedModels)
                    {
                        Module module = new Module();
                        module.Model = string.Empty;
                        module.ResourceName = supportedModel;
                        theModules.Add(module);
                    }
                }
                else
                {
                    theModules = mAllModules;
                }

                if (mSelectionStyle == SelectionStyleEnum.Modules_and_Instruments)
                {
                    List<Module> modulesAndInstruments = new List<Module>();
                    modulesAndInstruments.AddRange(mAllLogicalNames);
                    modulesAndInstruments.AddRange(theModules);
                    modulesAndInstruments.AddRange(mAllRunningDrivers);
                    ModuleList = modulesAndInstruments;
                }
                else
                {
                    ModuleList = theModules;
                }
            }
        }

        private void RefreshModuleList()
        {
            UpdateModuleList();

            // The ItemsSource binding is pushed to the list view at once so that the selection
            // check below sees the new items.
            listBoxInstrs.GetBindingExpression(ListView.ItemsSourceProperty).UpdateTarget();
            if (listBoxInstrs.SelectedItems.Count == 0)
            {
                TextBoxSelectedModules.Text = "";
            }
        }




        // property notifiers - exposed or auto-generated (dependency possibility over-generates).
        public string CancelButton
        {
            get
            {
                // Without reconnect, cancelling is presented as leaving the application.
                return mReconnect ? "Cancel" : "Close Application";
            }
        }
        public List<string> SupportedModels
        {
            get { return mSupportedModels; }
        }
        public string SelectedModel
        {
            get { return mSelectedModel; }
            set { mSelectedModel = value; }
        }

        /// <summary>
        /// When the remote style is active and the name is non-empty, a change of name resets the
        /// style field and then sets Remote_Instruments again. The setter then sees a change and
        /// repeats the remote search with the new server.
        /// </summary>
        public string RemoteServerName
        {
            get
            {
                return mRemoteServerName;
            }
            set
            {
                if (!mRemoteServerName.Equals(value))
                {
                    mRemoteServerName = value;
                    if (IsSelectionStyleRemote && !string.IsNullOrEmpty(mRemoteServerName))
                    {
                        mSelectionStyle = SelectionStyleEnum.Modules;
                        SelectionStyle = SelectionStyleEnum.Remote_Instruments;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same reset of the style field as RemoteServerName, so a new port repeats the
        /// remote search while a server name is set.
        /// </summary>
        public int RemoteServerPort
        {
            get
            {
                return mRemoteServerPort;
            }
            set
            {
                if (mRemoteServerPort != value)
                {
                    mRemoteServerPort = value;
                    if (IsSelectionStyleRemote && !string.IsNullOrEmpty(mRemoteServerName))
                    {
                        mSelectionStyle = SelectionStyleEnum.Modules;
                        SelectionStyle = SelectionStyleEnum.Remote_Instruments;
                    }
                }
            }
        }

        /// <summary>
        /// The setter also runs while no list view exists yet, so the first assignment always
        /// builds the list.
        /// </summary>
        public bool Simulation
        {
            get { return mSimulation; }
            set
            {
                if ((value != mSimulation) || (mInstrListView == null))
                {
                    mSimulation = value;

                    // Coupling is turned off during the refresh, so selection changes it causes do
                    // not copy a logical instrument's options or simulate flag into the dialog.
                    bool oldVal = mAreInstrumentSettingsCoupled;
                    mAreInstrumentSettingsCoupled = false;
                    RefreshModuleList();
                    mAreInstrumentSettingsCoupled = oldVal;

                    SetOkButton();
                    OnPropertyChanged("Simulation");

                    // Remote instruments are never simulated, so turning simulation on leaves the
                    // remote style for Modules_and_Instruments.
                    if (value && IsSelectionStyleRemote)
                    {
                        SelectionStyle = SelectionStyleEnum.Modules_and_Instruments;
                    }
                }
            }
        }
        private bool IsSelectionStyleRemote { get; set; }
        public Visibility RemoteServerVisibility
        {
            get
            {
                return IsSelectionStyleRemote ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public IEnumerable<SelectionStyleEnum> SelectionStyleItems { get; private set; }

        /// <summary>
        /// Changing the style sets the selection mode and caption, rebuilds the list and updates
        /// OK. The remote style first searches the server and forces Simulation off. That nested
        /// setter may refresh the list once itself, and the refresh here runs again afterwards.
        /// </summary>
        public SelectionStyleEnum SelectionStyle
        {
            get { return mSelectionStyle; }
            set
            {
                if ((value != mSelectionStyle) || (mInstrListView == null))
                {
                    mSelectionStyle = value;
                    IsSelectionStyleRemote = (value == SelectionStyleEnum.Remote_Instruments);
                    OnPropertyChanged("RemoteServerVisibility");


                    if (mAllowMultiSelect)
                    {
                        listBoxInstrs.SelectionMode = SelectionMode.Extended;
                    }
                    else
                    {
                        listBoxInstrs.SelectionMode = SelectionMode.Single;
                    }

                    labelSelected.Content = "Selected Instrument:";
                    switch (value)
                    {
                        case SelectionStyleEnum.Modules:
                            labelFound.Content = "Modules:";
                            break;
                        case SelectionStyleEnum.Saved_Instruments:
                            labelFound.Content = "Instruments:";
                            break;
                        case SelectionStyleEnum.Running_Drivers:
                            labelFound.Content = "Running Drivers:";
                            break;
                        case SelectionStyleEnum.Modules_and_Instruments:
                            labelFound.Content = "Modules and Instruments:";
                            break;
                        case SelectionStyleEnum.Remote_Instruments:
                            labelFound.Content = "Remote Instruments:";
                            mInstrFinder.Find(mSupportedModels, RemoteServerName, RemoteServerPort);
                            mRemoteModules = mInstrFinder.RemoteModules;
                            // IsSelectionStyleRemote is already true here, so the Simulation
                            // setter's switch away from the remote style is not triggered.
                            Simulation = false;
                            break;
                    }

                    bool oldVal = mAreInstrumentSettingsCoupled;
                    mAreInstrumentSettingsCoupled = false;
                    RefreshModuleList();
                    mAreInstrumentSettingsCoupled = oldVal;

                    SetOkButton();
                }
            }
        }



        /// <summary>
        /// Starts false and is set only by UpdateSelectedList. Until a list selection happens, OK
        /// stays disabled even if text is typed.
        /// </summary>
        private bool IsSelectionValid { get; set; }
        /// <summary>
        /// Rebuilds the addresses from the list selection, keeping one entry per resource name.
        /// Combined lists can hold the same resource twice, so later duplicates are deselected. The
        /// counts by kind decide validity: two modules are valid, one logical instrument alone is
        /// valid, and one running driver plus one module is not. On an exception the previous
        /// validity is kept.
        /// </summary>
        private void UpdateSelectedList()
        {
            mUserSelectedDevices.Clear();
            List<string> moduleList = new List<string>();

            try
            {
                List<object> toRemove = new List<object>();
                int numInstruments = 0;
                int numRunningDrivers = 0;
                int numModules = 0;

                foreach (object obj in listBoxInstrs.SelectedItems)
                {
                    Module mod = obj as Module;
                    if (mod != null)
                    {
                        if (!moduleList.Contains(mod.ResourceName))
                        {
                            mUserSelectedDevices.Add(mod.ResourceName);

                            moduleList.Add(mod.ResourceName);
                            // Taken from the last unique item, and it drives the "Attach" label in
                            // SetOkButton.
                            mUserSelectedDevices.LiveSfpEventName = mod.LiveSfpEventName;
                            
                            if (mod.IsRunningDriver)
                            {
                                numRunningDrivers++;
                            }
                            else if (mod.IsLogicalInstrument)
                            {
                                numInstruments++;
                            }
                            else
                            {
                                numModules++;
                            }
                        }
                        else
                        {
                            toRemove.Add(obj);
                        }
                    }
                }

                // Removing items raises SelectionChanged again; the flag makes
                // listBoxInstrs_SelectionChanged ignore those nested events.
                mRemovalHandled = false;
                foreach (object obj in toRemove)
                {
                    listBoxInstrs.SelectedItems.Remove(obj);
                }
                mRemovalHandled = true;

                // When multiple selection is not allowed (multi-mainframe scenario):
                //      If: running driver is selected, user is allowed to select only 1 item (driver or instrument); module cannot be selected
                //      Else: user can select only 1 module
                // When multiple selection is allowed:
                //      User cannot select Module and running driver or instrument simultaneously.
                IsSelectionValid = ((numRunningDrivers + numInstruments <= 1) && ((numRunningDrivers + numInstruments == 0) || numModules == 0));

            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError("Unexpected exception: " + MethodBase.GetCurrentMethod(), ex);
                mUserSelectedDevices.IsCancelled = true;
                mUserSelectedDevices.Clear();
            }

            SetTextBoxSelectedModules(moduleList);
        }

        /// <summary>
        /// Copies a newly selected logical instrument's options and simulate flag into the dialog.
        /// It runs only when the option is enabled and coupling is on, which starts after the first
        /// render. Selecting the same item again does nothing. An item without options clears the
        /// advanced box only if the box still holds the options last copied, so text the user typed
        /// is kept.
        /// </summary>
        private void UpdateLogicalInstrumentOptions()
        {
            if (mUseLogicalInstrumentOptions)
            {
                if (mAreInstrumentSettingsCoupled)
                {
                    Module module = listBoxInstrs.SelectedItem as Module;
                    if ((module != null) && (!object.ReferenceEquals(module, mLastSelectedLogicalInstrument)))
                    {
                        if (module.Options == null)
                        {
                            if (TextBoxAdvancedOptions.Text.Equals(mLogicalInstrumentOptions, StringComparison.InvariantCultureIgnoreCase))
                            {
                                UpdateOptions(string.Empty);
                            }
                        }
                        else
                        {
                            mLogicalInstrumentOptions = module.Options;
                            UpdateOptions(mLogicalInstrumentOptions);
                        }

                        if (module.Simulate != null)
                        {
                            Simulation = module.Simulate.GetValueOrDefault();
                        }
                    }

                    // Also stores null when nothing or a non-Module is selected, so reselecting
                    // the earlier item counts as a new selection.
                    mLastSelectedLogicalInstrument = module;
                }
            }
        }

        private void SetTextBoxSelectedModules(List<string> moduleList)
        {
            string moduleListString = String.Join(";", moduleList.ToArray());
            TextBoxSelectedModules.Text = moduleListString;
        }


        private void listBoxInstrs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (mRemovalHandled)
            {
                UpdateSelectedList();
                UpdateLogicalInstrumentOptions();
                SetOkButton();
            }
        }



        // Set the ok button state
        // The following conditions must be met for the ok button to be enabled.
        // 1.  At least one instrument selected.
        private void SetOkButton()
        {
            // In single mode the count comes from SelectedIndex and is at most 1.
            int numSelected = listBoxInstrs.SelectionMode == SelectionMode.Single ? (listBoxInstrs.SelectedIndex == -1 ? 0 : 1) : listBoxInstrs.SelectedItems.Count;

            if (numSelected > 0 || TextBoxSelectedModules.Text.Length > 0)
            {
                buttonOK.IsEnabled = IsSelectionValid;
            }
            else
            {
                buttonOK.IsEnabled = false;
            }

            // The label is chosen in order of priority: a running driver is attached, otherwise
            // simulation or a real connection.
            if (mUserSelectedDevices.IsRunningDriver)
            {
                buttonOK.Content = "Attach";
            }
            else if (Simulation)
            {
                buttonOK.Content = "Simulate";
            }
            else
            {
                buttonOK.Content = "Connect";
            }
        }

        private void TextBoxSelectedModules_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetOkButton();
        }

        /// <summary>
        /// Makes the list selection follow hand-typed text. For each non-empty entry, selected
        /// items absent from the text are deselected by an exact, case-sensitive match. Items are
        /// then selected whose resource name or alias matches the entry, ignoring case. The loop
        /// assumes every list item is a Module.
        /// </summary>
        private void TextBoxSelectedModules_KeyUp(object sender, KeyEventArgs e)
        {
            // Get the contents of the text box.
            string textString = ((TextBox)sender).Text;

            // Make an array of strings.
            string[] textArray = textString.Split(';');
            if (textArray.Length < 1)
            {
                return;
            }

            foreach (string textItem in textArray)
            {
                if (!String.IsNullOrEmpty(textItem))
                {
                    // Look through the list of instruments on the dialog and set the status appropriately.
                    foreach (Module module in listBoxInstrs.Items)
                    {
                        if (module.IsSelected)
                        {
                            string moduleItem = module.ResourceName;
                            bool exists = Array.Exists(textArray, delegate (string str) { return str.Equals(moduleItem); });
                            if (exists)
                            {
                                continue;
                            }
                            else
                            {
                                module.IsSelected = false;
                            }
                        }

                        if (module.ResourceName.Equals(textItem.ToUpper(), StringComparison.OrdinalIgnoreCase) || module.AliasString.Equals(textItem, StringComparison.OrdinalIgnoreCase))
                        {
                            module.IsSelected = true;
                        }
                    }
                }
            }
        }
        #endregion
#region Member Variables
        private bool mAllowMultiSelect;

        private SelectionStyleEnum mSelectionStyle;
        private bool mSimulation;
        private bool mShowDevicesInSimulation;
        private bool mShowLogicalInstruments;
        private bool mUseLogicalInstrumentOptions;
        private bool mShowAdvanced;
        private string mHelpPath;
        private bool mReconnect;
        /// <summary>
        /// False only while UpdateSelectedList removes duplicate selections.
        /// </summary>
        private bool mRemovalHandled = true;
        /// <summary>
        /// Direction used by the next sort; it flips on each sort, so the first one is descending.
        /// </summary>
        private bool mSortAscending = false;

        private ICommand mSortCommand;
        private Module mLastSelectedLogicalInstrument;
        /// <summary>
        /// Set once the window content has rendered, and turned off during list rebuilds.
        /// </summary>
        private bool mAreInstrumentSettingsCoupled;

        /// <summary>
        /// Null until ModuleList is first set; the Simulation and SelectionStyle setters treat null
        /// as the first run and rebuild even when the value is unchanged.
        /// </summary>
        private CollectionViewSource mInstrListView = null;
#endregion // Member Variables


        /// <summary>
        /// Sorts the current view by the named field with a custom sorter, toggling the direction
        /// each time. Sort descriptions are cleared first so that only the custom order applies.
        /// </summary>
        private void Sorting(object parameter)
        {
            string fieldName = (string)parameter;

            InstrumentListView.SortDescriptions.Clear();
            if (mSortAscending)
            {
                InstrumentListView.CustomSort = new GenericSorter(fieldName, SortDirection.Ascending);
                mSortAscending = false;
            }
            else
            {
                InstrumentListView.CustomSort = new GenericSorter(fieldName, SortDirection.Descending);
                mSortAscending = true;
            }
            
            InstrumentListView.Refresh();
        }

        public ICommand SortListCommand
        {
            get
            {
                if (this.mSortCommand == null)
                {
                    // Created on first use and reused afterwards.
                    this.mSortCommand = new RelayCommandEx(param => this.Sorting(param));
                }

                return this.mSortCommand;
            }
        }


#region exposed_members_of_implemented_interfaces
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

#endregion // exposed_members_of_implemented_interfaces


        private void OnWindowContentRendered(object sender, EventArgs e)
        {
            // Setting this only after the first render keeps the initial preselection in
            // UpdateInstrumentList from overwriting the options passed to UpdateOptions.
            mAreInstrumentSettingsCoupled = true;
        }
    } //ControlInstrumentSelect
} //Keysight.ModularInstruments.Common.Sfp.Dialogs
