using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Keysight.ModularInstruments.Common.Sfp.Controls;
using Keysight.ModularInstruments.Common.Sfp.Properties;
using Keysight.ModularInstruments.Common.Sfp.Ivi;
using System.Configuration;

namespace Keysight.ModularInstruments.Common.Sfp
{
	public partial class WindowMain : BaseWindow, INotifyPropertyChanged
	{
		private static Application mApplication;
        public static int MIN_WIDTH = 500;
        public static int MIN_HEIGHT = 400;

		private readonly IInstrumentFactory mInstrumentFactory;
		private readonly KeysightIviConfigStore mConfigStore;
		private GenericInstrument gInstr;
		private bool mCommandLineSimulation;
        private bool mRememberClosingPosition;
        private string mCommandLineAddr = "";
        private string mCommandLineOptions = "";
		private string mDiscoveryFilter;
		private Dictionary<string, string> mVidPidToModelMap;
		
        private SplashWindow mSplash;
		private static string font = "Normal";
		private DisplayConfig mDispConfig;
		private EventWaitHandle mUserEvent;


        public WindowMain(Application application, IInstrumentFactory instrumentFactory, KeysightIviConfigStore configStore) : this(application, instrumentFactory, configStore, "?*INSTR", null, true)
		{
		}

		public WindowMain(Application application, IInstrumentFactory instrumentFactory, KeysightIviConfigStore configStore, string discoveryFilter) : this(application, instrumentFactory, configStore, discoveryFilter, null, true)
		{

		}

		public WindowMain(Application application,  IInstrumentFactory instrumentFactory, KeysightIviConfigStore configStore, string discoveryFilter, Dictionary<string, string> vidPidToModelMap) : this (application, instrumentFactory, configStore, discoveryFilter, vidPidToModelMap, true)
		{

		}

		public WindowMain(Application application, IInstrumentFactory instrumentFactory, KeysightIviConfigStore configStore, string discoveryFilter, Dictionary<string, string> vidPidToModelMap, 
			bool traditionalTheme)
		{
			mApplication = application;
			mInstrumentFactory = instrumentFactory;
			mConfigStore = configStore;
			mDiscoveryFilter = discoveryFilter;
			mVidPidToModelMap = vidPidToModelMap;
			
			// Fix the issue with control fonts not being Segoe/Segoe UI (WPF & SYSTEM fonts)
			try
			{
				object fontfamilyResource = application.TryFindResource("DefaultControlFontFamily");
				if (fontfamilyResource != null)
				{
					// Overrides the default style for all Control types, process-wide, so controls
					// pick up the application's font resource; any failure leaves the WPF defaults
					// in place.
					FrameworkElement.StyleProperty.OverrideMetadata(typeof(Control), new FrameworkPropertyMetadata { DefaultValue = fontfamilyResource });
				}
			}
			catch
			{
			}

			// Calendar controls were not using the right default understanding of the current culture so force the issue with this line
			try
			{
				// Uses the current culture's IETF tag so that date formatting in controls follows
				// the user's locale.
				Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
			}
			catch
			{
			}

			InitializeComponent();

			SetInitialDisplayPreferences(traditionalTheme);
			MainErrorBar.MessageIcon = SystemIcons.Warning;
			MainErrorBar.MouseLeftButtonUp += MessageBar_MouseClick;
			SetTitle(Properties.Resources.mainTitle);

			Globals.mainWindow = this;

			// Need to have this widow icon no longer able to be set through LI framework handlers
			try
			{
				Uri iconSourceUri;
                // should get from resource file
				var iconSource = application.TryFindResource("ApplicationIcon") as BitmapImage;
                if ((iconSource == null))
                {
                    // Without an ApplicationIcon resource, the icon embedded in this assembly is
                    // used.
                    iconSourceUri = new Uri(string.Format("pack://application:,,,/{0};component/images/KeysightIcon.ico", Assembly.GetExecutingAssembly().GetName().Name), UriKind.RelativeOrAbsolute);
                }
                else
                {
                    iconSourceUri = new Uri(iconSource.BaseUri, iconSource.UriSource);
                }

                Icon = BitmapFrame.Create(iconSourceUri);
            }
			catch
			{
			}

			var errors = new ErrorReporter();
		}

		public static Application Application
		{
			// Useful to have this public shared as a few things in there such as instrument specific images are peered with the main window class typeof reference
			get
			{
				// The static Application is set only by a WindowMain constructor, so reading it
				// before one exists throws.
				if (mApplication == null) throw new Exception("Application property not valid until an instance of WindowMain is created");
				return mApplication;
			}
		}

		private void SetInitialDisplayPreferences(bool traditionalTheme)
		{
			// Restore Font and Theme preferences, Show Development preferences if needed
            bool isCorrupt = false;
            string fileToDelete = "";

            // See if need any upgrade of user settings from previous version
            string fontSize = "Normal";
            try
            {
                // IsNewVersion defaults to true in a fresh settings file, so Upgrade copies the
                // previous version's preferences once and the flag then stops it from running
                // again.
                if (Settings.Default.IsNewVersion)
                {
                    Settings.Default.Upgrade();
                    Settings.Default.IsNewVersion = false;
                }

                fontSize = Settings.Default.FontSize;
            }
            catch (ConfigurationErrorsException ex)
            {
                // Settings.Upgrade and reading FontSize throw ConfigurationErrorsException when
                // the user.config file cannot be parsed; the inner exception carries the file
                // name, which is deleted below so the next start begins with default preferences.
                fileToDelete = ((ConfigurationErrorsException)ex.InnerException).Filename;
                isCorrupt = true;
            }

            // If user preferences got corrupted in some way remove them and start again
            if (isCorrupt)
            {
                // The prompt to restart is shown only if the delete succeeded, because the
                // settings already loaded in this session still come from the bad file.
                try { 
                    System.IO.File.Delete(fileToDelete); 
                    MessageBox.Show("Preferences settings file is corrupt.  File has been removed.\nPlease restart the application");
                }
                catch { }
            }


			try
			{
				try
				{
					// Just for now till collecting together enough themes since resources should be independent from each other
					CurrentThemeName = Settings.Default.CurrentTheme;
					// A saved Traditional theme is honoured only when this window was built with
					// traditionalTheme set; otherwise it falls back to Platinum.
					if (CurrentThemeName.Equals("Traditional") && !traditionalTheme) CurrentThemeName = "Platinum";
				}
				catch
				{
					// A missing or unreadable theme setting picks the default that matches the
					// traditionalTheme argument.
					CurrentThemeName = traditionalTheme ? "Traditional" : "Platinum";
				}
				// The skin holds the font sizes and styles, the color scheme the colors.
				SkinManager.Instance.CurrentSkin = Skin.Premium;
				ccl.ColorSchemeManager.Instance.CurrentColorScheme = CurrentThemeName;
				// The main window takes the skin's style by reference, so it follows later changes.
				SkinManager.Instance.CurrentChrome = Chrome.TitleBarStyle;
			}
			catch (Exception ex)
			{
				ErrorReporter.ReportError("Unexpected exception: " + MethodBase.GetCurrentMethod(), ex);
			}
			

			try
			{
				// FontSize is read a second time because the first read may not have happened when
				// the settings file was corrupt; this one falls back to Normal on any failure.
				fontSize = Settings.Default.FontSize;
			}
			catch
			{
				fontSize = "Normal";
			}
			
			try
			{
				// The static font field is handed to GenericInstrument in DoStartup, so it has to
				// be set here before DoStartup runs.
				font = fontSize;
				SetFont(fontSize);
			}
			catch (Exception ex)
			{
				ErrorReporter.ReportError("Unexpected exception: " + MethodBase.GetCurrentMethod(), ex);
			}
			mDispConfig = new DisplayConfig(fontSize, traditionalTheme);
		}

		public string CurrentThemeName {get; private set;}

        /// <summary>
        /// Performs the initial start up of the main window.
        /// </summary>
        /// <param name="theAddr">The IVI address of the device to connect to, usually provided from the command line. See CommonCLI.cs.</param>
        /// <param name="theOptions">The IVI options string of the device to connect to, usually provided from the command line. See CommonCLI.cs.</param>
        /// <param name="theSimulation">Whether or not to start in simulation mode, usually provided from the command line. See CommonCLI.cs.</param>
        /// <returns>True if the device being started up is compatible with the GUI, and false if not.</returns>
        public bool DoStartup(string theAddr, string theOptions, bool theSimulation)
        {
            return DoStartup(theAddr, theOptions, theSimulation, false, false);
        }

        /// <summary>
        /// Performs the initial start up of the main window.
        /// </summary>
        /// <param name="theAddr">The IVI address of the device to connect to, usually provided from the command line. See CommonCLI.cs.</param>
        /// <param name="theOptions">The IVI options string of the device to connect to, usually provided from the command line. See CommonCLI.cs.</param>
        /// <param name="theSimulation">Whether or not to start in simulation mode, usually provided from the command line. See CommonCLI.cs.</param>
        /// <param name="doRepeatConnectAttempt"></param>
        /// <returns>True if the device being started up is compatible with the GUI, and false if not.</returns>
        public bool DoStartup(string theAddr, string theOptions, bool theSimulation, bool doRepeatConnectAttempt)
        {
            return DoStartup(theAddr, theOptions, theSimulation, doRepeatConnectAttempt, false);
        }

        /// <summary>
        /// Performs the initial start up of the main window.
        /// </summary>
        /// <param name="theAddr">The IVI address of the device to connect to, usually provided from the command line. See CommonCLI.cs.</param>
        /// <param name="theOptions">The IVI options string of the device to connect to, usually provided from the command line. See CommonCLI.cs.</param>
        /// <param name="theSimulation">Whether or not to start in simulation mode, usually provided from the command line. See CommonCLI.cs.</param>
        /// <param name="doRepeatConnectAttempt"></param>
        /// <param name="isLiveSfp"></param>
        /// <returns>True if the device being started up is compatible with the GUI, and false if not.</returns>
        public bool DoStartup(string theAddr, string theOptions, bool theSimulation, bool doRepeatConnectAttempt, bool isLiveSfp)
        {
            try
            {
                mCommandLineAddr = theAddr;
                mCommandLineOptions = theOptions;
                mCommandLineSimulation = theSimulation;

				gInstr = new GenericInstrument(font, mInstrumentFactory, mConfigStore, mDiscoveryFilter, mVidPidToModelMap, mCommandLineOptions);
                gInstr.IsRepeatConnectAttempt = doRepeatConnectAttempt;
                //live driver flag
                gInstr.IsLiveSfp = isLiveSfp;

				// The display config and the instrument are connected to each other before
				// gInstr.DoStartup, so startup code can already use them.
				mDispConfig.Instr = gInstr.mInstr;
				gInstr.DispConfig = mDispConfig;

                bool isCompatibleDevice = gInstr.DoStartup(mCommandLineAddr, mCommandLineOptions, mCommandLineSimulation);

                // Menus, the restored position and position saving are set up only for a
                // compatible device; an incompatible one returns false and leaves the closing
                // position unsaved.
                if (isCompatibleDevice)
                {
                    AddMainMenu(gInstr.MainMenu);
                    UpdateInstrInfo();
                    RestoreLastPosition();
                    // Set only after RestoreLastPosition, so closing the window before a
                    // successful startup never overwrites the saved geometry with the default
                    // content-sized one.
                    mRememberClosingPosition = true;
                    StyleChanged();
                }

                return isCompatibleDevice;
            }
            catch (Exception e)
            {
                ErrorReporter.ReportError("Unexpected exception in " + MethodBase.GetCurrentMethod() + ": " + e.Message, e);
            }

            return false;
        }

        public void DisableScrollViewer()
        {
            scrollViewer1.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            scrollViewer1.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
        }

        private void RestoreLastPosition()
        {
            double left = global::Keysight.ModularInstruments.Common.Sfp.Properties.Settings.Default.MainWindowLeft;
            double top = global::Keysight.ModularInstruments.Common.Sfp.Properties.Settings.Default.MainWindowTop;

            // The saved corner is clamped into the work area first, so a window saved on a monitor
            // that is now gone still opens on screen.
            left = Math.Max(left, SystemParameters.WorkArea.Left);
            left = Math.Min(left, SystemParameters.WorkArea.Right);
            top = Math.Max(top, SystemParameters.WorkArea.Top);
            top = Math.Min(top, SystemParameters.WorkArea.Bottom);

            double width = global::Keysight.ModularInstruments.Common.Sfp.Properties.Settings.Default.MainWindowWidth;
            double height = global::Keysight.ModularInstruments.Common.Sfp.Properties.Settings.Default.MainWindowHeight;

            // If the saved width runs past the right edge, the window is moved left, and shrunk
            // only when it is wider than the work area. For example, with a work area of 0..1920,
            // left 1500 and width 800 become left 1120 and width 800; a width of 2500 becomes left
            // 0 and width 1920.
            if (left + width > SystemParameters.WorkArea.Right)
			{
				left = Math.Max(SystemParameters.WorkArea.Right - width, SystemParameters.WorkArea.Left);
				width = Math.Min((left + width), SystemParameters.WorkArea.Right) - left;
			}

            // This compares against WorkArea.Height rather than Bottom, so the vertical fit
            // behaves the same as the horizontal one only while the work area starts at the top of
            // the screen.
            if (top + height > SystemParameters.WorkArea.Height)
            {
                top = Math.Max(SystemParameters.WorkArea.Bottom - height, SystemParameters.WorkArea.Top);
				height = Math.Min((top + height), SystemParameters.WorkArea.Bottom) - top;
            }

			Left = left;
            Top = top;

			// A saved size of 50 or less is treated as never saved, and the window sizes itself to
			// its content instead.
			if (width > 50 && height > 50)
			{
                SizeToContent = SizeToContent.Manual;
                Height = height;
                Width = width;
			}
			else
			{
				// Go back to forced content sizing
                SizeToContent = SizeToContent.WidthAndHeight;

				// Push messages on so make sure size fits title etc (not just bare border)
                Dispatcher.CurrentDispatcher.Invoke(
					DispatcherPriority.Background,
					new Action(
						delegate
						{ }));

                SizeToContent = SizeToContent.Manual;
			}

			
			if (global::Keysight.ModularInstruments.Common.Sfp.Properties.Settings.Default.MainWindowMaximized)
			{
			    // Maximizing requires manual sizing, because SizeToContent would otherwise keep
			    // resizing the window to its content.
			    SizeToContent = SizeToContent.Manual;
				WindowState = WindowState.Maximized;
			}
		}

		public void UpdateInstrInfo()
		{
			try
			{
				List<string> theAddress = gInstr.GetAddress();
				int theConnectionStatus = gInstr.ConnectionStatus;
				// Simulation and not-connected are checked before the address count, so the
				// address is shown only for a real connection with exactly one address; several
				// addresses show the plain connected text.
				if (theConnectionStatus == GenericInstrument.STATUS_SIMULATION)
                {
                    ConnectStatus = Properties.Resources.WindowMainStatusSimulation;
                }
				else if (theConnectionStatus == GenericInstrument.STATUS_NOT_CONNECTED)
                {
                    ConnectStatus = Properties.Resources.WindowMainStatusNotConnected;
                }
				else if (theAddress.Count == 1)
                {
                    ConnectStatus = Properties.Resources.WindowMainStatusConnected + ": " + theAddress[0];                    
                }
				else
                {
                    ConnectStatus = Properties.Resources.WindowMainStatusConnected;
                }

				if (gInstr.mInstr.ShowCalibrationStatus)
				{
					StatusBarCalibrationStatus.Visibility = Visibility.Visible;
					StatusBarCalibrationSeparator.Visibility = Visibility.Visible;
				}
				else
				{
					StatusBarCalibrationStatus.Visibility = Visibility.Hidden;
					StatusBarCalibrationSeparator.Visibility = Visibility.Hidden;
				}

				SetTitle(gInstr.Title);

				// The menu is rebuilt from gInstr.MainMenu each time, because a reconnect can
				// change the instrument's menu items.
				UpdateMainMenu();
				gInstr.doRefresh();
			} 
			catch (Exception ex)
			{
				ErrorReporter.ReportError("Unexpected exception: " + MethodBase.GetCurrentMethod(), ex);
			}
		}

		private String ConnectStatus
		{
			set
			{
				// These status setters can be called from worker threads; off the UI thread the
				// update is queued with BeginInvoke and is applied later, not before the setter
				// returns.
				if (StatusBarConnect.Dispatcher.CheckAccess())
				{
					StatusBarConnect.Content = value;
				}
				else
				{
					GenericDelegates.NoOutputNoInput ctx = () => StatusBarConnect.Content = value;
					StatusBarConnect.Dispatcher.BeginInvoke(ctx);
				}
			}
		}

		public bool ErrorStatus
		{
			set
			{
				string status = value ? Properties.Resources.WindowMainStatusError : Properties.Resources.WindowMainStatusNoError;

                ImageSource iconSource = value ? Application.Current.TryFindResource("AcclInstrumentBadImage") as ImageSource : Application.Current.TryFindResource("AcclInstrumentOKImage") as ImageSource;

                if (StatusBarError.Dispatcher.CheckAccess())
				{
					StatusBarError.Content = status;
				}
				else
				{
					GenericDelegates.NoOutputNoInput ctx = () => StatusBarError.Content = status;
					StatusBarError.Dispatcher.BeginInvoke(ctx);
				}

				if (StatusBarErrorIcon.Dispatcher.CheckAccess())
				{
					StatusBarErrorIcon.Source = iconSource;
				}
				else
				{
					GenericDelegates.NoOutputNoInput ctx = () => StatusBarErrorIcon.Source = iconSource;
					StatusBarErrorIcon.Dispatcher.BeginInvoke(ctx);
				}
			}
		}

		public string InstrumentStatus
		{
			set
			{
				if (StatusBarInstrumentStatus.Dispatcher.CheckAccess())
				{
					StatusBarInstrumentStatus.Content = value;
				}
				else
				{
					GenericDelegates.NoOutputNoInput ctx = () => StatusBarInstrumentStatus.Content = value;
					StatusBarInstrumentStatus.Dispatcher.BeginInvoke(ctx);
				}
			}
		}

		public string CalibrationStatus
		{
			set
			{
				if (StatusBarCalibrationStatus.Dispatcher.CheckAccess())
				{
					StatusBarCalibrationStatus.Content = value;
				}
				else
				{
					GenericDelegates.NoOutputNoInput ctx = () => StatusBarCalibrationStatus.Content = value;
					StatusBarCalibrationStatus.Dispatcher.BeginInvoke(ctx);
				}
			}
		}

		public void AddMainMenu(List<MenuItem> newMenuItems)
		{
			foreach (var currentMenuItem in newMenuItems)
			{
				menu1.Items.Add(currentMenuItem);
			}
		}

		public void SetMainPanel(UserControl thePanel)
		{			
			try
			{
				// The panel holds at most one child, so removing index 0 replaces the previous
				// panel.
				if (Panel1.Children.Count > 0)
				{
					Panel1.Children.RemoveAt(0);
				}
			}
			catch
			{
			}

			try
			{
				Panel1.Children.Add(thePanel);
			}
			catch (Exception ex)
			{
				ErrorReporter.ReportError("Unexpected exception: " + MethodBase.GetCurrentMethod(), ex);
			}

			try
			{
				// Now can show status bar and menu
				menu1.Visibility = Visibility.Visible;
				MainStatusBar.Visibility = Visibility.Visible;
			}
			catch (Exception ex)
			{
				ErrorReporter.ReportError("Unexpected exception: " + MethodBase.GetCurrentMethod(), ex);
			}

			// The splash window opened in WindowMainLoaded stays up until the first panel is shown
			// here.
			try
			{
				if (mSplash != null)
				{
					mSplash.Close();
					mSplash = null;
				}
			}
			catch (Exception ex)
			{
				ErrorReporter.ReportError("Unexpected exception: " + MethodBase.GetCurrentMethod(), ex);
			}

			// The minimum size is applied only once a panel exists, so the earlier content-sized
			// layout is not forced larger.
			MinWidth = WindowMain.MIN_WIDTH;
			MinHeight = WindowMain.MIN_HEIGHT;
		}

		private void UpdateMainMenu()
		{			
			menu1.Items.Clear();
			AddMainMenu(gInstr.MainMenu);
		}

		private void NewStatusButtonErrorClick(object sender, RoutedEventArgs e)
		{
            gInstr.ShowErrors();
		}

		private void NewStatusButtonConnectedClick(object sender, RoutedEventArgs e)
		{
            // In live SFP mode the connect button does nothing. Otherwise, a failed connect
            // attempt closes the main window.
            if (!Instrument.IsLiveSfp) {
			    if (gInstr.DoConnect())
			    {
				    UpdateInstrInfo();
			    }
			    else
			    {
				    Close();
			    }
            }
		}

        private void WindowMainLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if ((Application.Current.TryFindResource("SplashScreen") != null))
                {
                    mSplash = new SplashWindow();
                    mSplash.Owner = this;
                    mSplash.Show();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void CloseBtn_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Closing(object sender, CancelEventArgs cancelArgs)
        {			
			if (gInstr != null)
			{

                if (mRememberClosingPosition)
                {
					global::Keysight.ModularInstruments.Common.Sfp.Properties.Settings.Default.MainWindowMaximized = WindowState == WindowState.Maximized;

					// When the window is maximized or minimized, RestoreBounds holds the
					// normal-state geometry, so that is what gets saved for the next
					// RestoreLastPosition.
					if (WindowState == WindowState.Normal)
					{
						global::Keysight.ModularInstruments.Common.Sfp.Properties.Settings.Default.MainWindowLeft = Left;
						global::Keysight.ModularInstruments.Common.Sfp.Properties.Settings.Default.MainWindowTop = Top;
						global::Keysight.ModularInstruments.Common.Sfp.Properties.Settings.Default.MainWindowWidth = ActualWidth;
						global::Keysight.ModularInstruments.Common.Sfp.Properties.Settings.Default.MainWindowHeight = ActualHeight;
					}
					else
					{
                        global::Keysight.ModularInstruments.Common.Sfp.Properties.Settings.Default.MainWindowLeft = RestoreBounds.Left;
                        global::Keysight.ModularInstruments.Common.Sfp.Properties.Settings.Default.MainWindowTop = RestoreBounds.Top;
                        global::Keysight.ModularInstruments.Common.Sfp.Properties.Settings.Default.MainWindowWidth = RestoreBounds.Width;
                        global::Keysight.ModularInstruments.Common.Sfp.Properties.Settings.Default.MainWindowHeight = RestoreBounds.Height;
					}

                    // A failure to save preferences must not stop the window from closing.
                    try { global::Keysight.ModularInstruments.Common.Sfp.Properties.Settings.Default.Save(); } catch { }
                }

				// Runs after the geometry is saved; the instrument may set Cancel on cancelArgs to
				// keep the window open.
				gInstr.DoApplicationClosing(cancelArgs);
			}
		}

        public void ReportError(string error)
        {
            if (MainErrorBar.Dispatcher.CheckAccess())
            {				
                // Before DoStartup has created gInstr there is no error bar log to use, so the
                // error is shown in a message box instead.
                if ((gInstr == null))
                {
                    MessageBox.Show(error, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                // Just log the error
                gInstr.mInstr.LogError(error);
                MainErrorBar.ShowMessage(error);
            }
            else
            {
                // Calls from other threads are sent back to this method on the UI thread.
                GenericDelegates.NoOutputOneInput<string> ctx = ReportError;
                MainErrorBar.Dispatcher.BeginInvoke(ctx, new object[] { error });
            }
        }

        public void ClearError()
        {
            ErrorStatus = false;
            MainErrorBar.CloseErrorBar();
        }

		private void MessageBar_MouseClick(object sender, MouseButtonEventArgs e)
		{
			// Marked handled so the click does not bubble up to parent elements.
			gInstr.ShowErrors();
			e.Handled = true;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void Notify(string name)
		{
			if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name));
		}

		public GenericInstrument Instrument
		{
			get { return gInstr; }
		}

		private void GoToLocal(object sender, RoutedEventArgs e)
		{
			IsInLocal = true;
		}

		public bool IsInLocal
		{
			get
			{
				// Local mode is inferred from the Remote indicator's visibility; the indicator is
				// never Collapsed once set, only Visible or Hidden.
				return RemoteIndicator.Visibility != Visibility.Visible;
			}
			set
			{
				if (value) // in local
				{
					menu1.IsEnabled = true;
					scrollViewer1.IsEnabled = true;
					StatusBarError.IsEnabled = true;
					RemoteIndicator.Visibility = Visibility.Hidden;
					RemoteIndicatorSeparator.Visibility = Visibility.Hidden;
				}
				else
				{
					menu1.IsEnabled = false;
					scrollViewer1.IsEnabled = false;
					StatusBarError.IsEnabled = false;
					RemoteIndicator.Visibility = Visibility.Visible;
					RemoteIndicatorSeparator.Visibility = Visibility.Visible;
				}

				// In remote mode every other window of the application is disabled too, and local
				// mode enables them all again.
				foreach (Window wnd in Application.Current.Windows)
				{
					if (!object.ReferenceEquals(wnd, this))
						wnd.IsEnabled = value;
				}
			}
		}

		private void OnUserEventClick(object sender, RoutedEventArgs e)
		{
			if (mUserEvent != null)
			{
				// Signals whatever code is waiting on the handle passed to SetUserEvent; clicks
				// before any handle is set do nothing.
				mUserEvent.Set();
			}
		}

		public void SetUserEvent(EventWaitHandle userEvent, string prompt)
		{
			mUserEvent = userEvent;

			// A null or empty prompt hides the button, but the handle is still stored, so a later
			// click could still signal it.
			if (string.IsNullOrEmpty(prompt))
			{
				UserEventSeparator.Visibility = Visibility.Hidden;
				UserEventItem.Visibility = Visibility.Hidden;
			}
			else
			{
				UserEventSeparator.Visibility = Visibility.Visible;
				UserEventItem.Visibility = Visibility.Visible;
				UserEventButton.Content = prompt;
			}
		}
	}
}
