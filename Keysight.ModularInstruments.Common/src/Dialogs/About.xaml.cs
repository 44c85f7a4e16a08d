using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace Keysight.ModularInstruments.Common.Sfp.Dialogs
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : BaseDialog
    {
        // Instrument object that called this dialog.
        // Not gauranteed to be initialized on entry to this dialog
        // Caller may not set up this variable.
        // Setup for supporting identify command
        private readonly CommonInstrument mCommonInstrument; // Instrument object that called this dialog.  

        /// <summary>
        /// This constructor sets neither DataContext nor mCommonInstrument, so the bindings show
        /// nothing and clicking the image does nothing.
        /// </summary>
        public About()
        {
            UseLayoutRounding = true;
            // Commands is created before InitializeComponent, so it already exists when
            // OnWindowLoaded reads its count.
            Commands = new ObservableCollection<object>();
            InitializeComponent();
        }

        public About(CommonInstrument gInstr)
        {
            mCommonInstrument = gInstr;

            DataContext = this;
            // Refreshes the instrument's about data first, so the fields read below are current.
            gInstr.UpdateAboutInfo();

            var title = "About " + gInstr.Description;
            this.SetTitle(title);

            ApplicationName = gInstr.Description;
            ApplicationNameSubtitle = "Soft Front Panel";
            // Falls back to the executing assembly when there is no entry assembly, so the version
            // line still has a value.
            var entryAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            ApplicationVersionInformation = string.Format("Version: {0}", entryAssembly.GetName().Version);
            // An empty license string makes ApplicationLicenseInformationVisibility return
            // Collapsed.
            ApplicationLicenseInformation = string.Empty;

            Copyright = gInstr.Copyright;

            var strOptions = string.Empty;

            // Each non-empty field adds one line ending in a newline. An instrument with only
            // serial number S1 yields just "Serial Number: S1" followed by a newline.
            if (gInstr.SerialNumber.Length > 0)
            {
                strOptions += "Serial Number: " + gInstr.SerialNumber + "\n";
            }

            if (gInstr.DriverRevision.Length > 0)
            {
                strOptions += "Driver Revision: " + gInstr.DriverRevision + "\n";
            }

            if (gInstr.ModelNumber.Length > 0)
            {
                strOptions += "Instrument Model: " + gInstr.ModelNumber + "\n";
            }

            if (gInstr.SystemOptions.Length > 0)
            {
                strOptions += "System Options: " + gInstr.SystemOptions + "\n";
            }

            if (gInstr.HwRevision.Length > 0)
            {
                strOptions += "Hardware Revision: " + gInstr.HwRevision + "\n";
            }

            if (gInstr.OtherAboutInfo.Length > 0)
            {
                strOptions += gInstr.OtherAboutInfo + '\n';
            }

            OptionsLabelText = "Instrument Information:";
            Options = strOptions;

            AdditionalInformation = gInstr.AboutAdditionalInfo;

            Commands = new ObservableCollection<object>();

            // All properties are assigned before InitializeComponent, because they are plain
            // auto-properties that raise no change notification of their own.
            InitializeComponent();
        }

        private void _closeButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        // Make accessibility-related bindings
        private void Hyperlink_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Space)
            {
                // Check that space key was pressed
                return;
            }

            // Space pressed together with Ctrl, Shift or any other modifier is ignored; only an
            // unmodified space activates the link.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
            {
                // Check that no modifier keys were pressed along with the space key
                return;
            }

            var hyperlink = e.Source as System.Windows.Documents.Hyperlink;
            if (hyperlink == null)
            {
                // A source that is not a hyperlink is only traced, and the key is left unhandled.
                Trace.WriteLine("Expected type HyperLink, got " + e.Source.GetType().FullName);
                return;
            }

            // Marking the event handled stops it routing further; the link's command then runs
            // with a null parameter.
            e.Handled = true;
            hyperlink.Command.Execute(null);
        }

        private void _applicationImage_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        // Enable/disable Identify mode by single clicking the Keysight image
        private void _applicationImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The null check covers the parameterless constructor, which leaves mCommonInstrument
            // unset. Only a left-button press toggles the flag.
            if ((mCommonInstrument != null) && (e.ChangedButton == MouseButton.Left) && (e.ButtonState == MouseButtonState.Pressed))
            {
                mCommonInstrument.IsIdentifyEnabled = !mCommonInstrument.IsIdentifyEnabled;
            }
        }

        #region Property definitions
        public string ApplicationName { get; set; }

        public string ApplicationNameSubtitle { get; set; }

        public string ApplicationVersionInformation { get; set; }

        public string ApplicationLicenseInformation { get; set; }

        public Visibility ApplicationLicenseInformationVisibility
        {
            get
            {
                // Hides the license line whenever its text is null or empty.
                return string.IsNullOrEmpty(ApplicationLicenseInformation) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public string Copyright { get; set; }

        public string AdditionalInformation { get; set; }

        public string OptionsLabelText { get; set; }

        public string Options { get; set; }

        /// <summary>
        /// The private setter lets only this class replace the collection, but its contents can
        /// still be changed through the public reference.
        /// </summary>
        public ObservableCollection<object> Commands { get; private set; }
        #endregion

        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            // With no commands, the options panel spans three columns with 12-unit side margins,
            // and the command-link panel moves to row 5 and spans two rows.
            if (Commands.Count == 0)
            {
                _optionsStackPanel.SetValue(System.Windows.Controls.Grid.ColumnSpanProperty, 3);
                _optionsStackPanel.Margin = new Thickness(12, 0, 12, 0);
                _commandLinksStackPanel.SetValue(System.Windows.Controls.Grid.RowProperty, 5);
                _commandLinksStackPanel.SetValue(System.Windows.Controls.Grid.RowSpanProperty, 2);
            }
        }
    }
}
