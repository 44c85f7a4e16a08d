using System.Windows;

namespace Keysight.ModularInstruments.Common.Sfp
{
	public partial class SplashWindow : Window
	{
		public SplashWindow()
		{
			// DataContext is set before InitializeComponent, so the XAML bindings resolve against
			// this window as soon as it loads.
			this.DataContext = this;
			InitializeComponent();
		}

		#region Public Properties
		/// <summary>
		/// Returns AdditionalInfoText1.
		/// </summary>
        public string AdditionalInfo1
        {
            // Values are static, so they must be set through SetAdditionalInfo before the window
            // is created. The properties raise no change notifications, so later changes are not
            // shown.
            get { return mAdditionalInfo1; }
        }

		/// <summary>
		/// Returns AdditionalInfoText2.
		/// </summary>
        public string AdditionalInfo2
        {
            get { return mAdditionalInfo2; }
        }

		/// <summary>
		/// Returns AdditionalInfoText3.
		/// </summary>
		public string AdditionalInfo3
		{
			get { return mAdditionalInfo3; }
		}

		/// <summary>
		/// Returns AdditionalInfoText4.
		/// </summary>
		public string AdditionalInfo4
		{
			get { return mAdditionalInfo4; }
		}
		#endregion Public Properties

		#region Public Methods
		/// <summary>
		/// Sets the "extra strings" which will be printed onto the Splash Screen.
		/// </summary>
		/// <param name="value1"></param>
		public static void SetAdditionalInfo(string value1, string value2 = "", string value3 = "", string value4 = "")
		{
			// Omitted lines become empty strings, so every call replaces all four lines. For
			// example, SetAdditionalInfo("A") clears lines 2 to 4.
			mAdditionalInfo1 = value1;
            mAdditionalInfo2 = value2;
            mAdditionalInfo3 = value3;
            mAdditionalInfo4 = value4;
		}
		#endregion Public Methods

		#region Data Members
		/// <summary>
		/// Used to store additional informaiton we're printing onto the splash screen.
		/// </summary>
		private static string mAdditionalInfo1 = string.Empty;
        private static string mAdditionalInfo2 = string.Empty;
        private static string mAdditionalInfo3 = string.Empty;
        private static string mAdditionalInfo4 = string.Empty;
		#endregion Data Members
	}
}
