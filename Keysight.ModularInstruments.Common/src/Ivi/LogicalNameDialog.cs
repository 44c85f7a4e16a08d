using System;
using System.Windows.Controls;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Keysight.ModularInstruments.Common.Sfp.Ivi
{
	public partial class LogicalNameDialog : BaseDialog, INotifyPropertyChanged
	{

		#region Constructor(s)

		/// <summary>
		/// LogicalNameDialog
		/// </summary>
		public LogicalNameDialog()
		{
			// connect to IVI config store
			mConfigStore = new KeysightIviConfigStore();
			// The store is assigned before InitializeComponent so that bindings to
			// LogicalNameItems and LogicalName find a non-null store.
			InitializeComponent();
			// DataContext is the dialog itself, so the XAML bindings read this class's properties.
			this.DataContext = this;
		}

		/// <summary>
		/// LogicalNameDialog
		/// </summary>
		public LogicalNameDialog(KeysightIviConfigStore configStore)
		{
			// use specified configuration
			mConfigStore = configStore;
			InitializeComponent();
			this.DataContext = this;
		}

		#endregion

		#region Data Members

		protected KeysightIviConfigStore mConfigStore;
		protected string mLogicalName = "";
		protected string mDescription = "";

		#endregion

		#region Public Properties

		/// <summary>
		/// Property LogicalName.
		/// </summary>
		public string LogicalName
		{
			get { return mLogicalName; }
			set
			{
				// The name is stored first, so a failed lookup below still leaves the chosen name
				// in place.
				mLogicalName = value;
				try
				{
					// update description
					mConfigStore.LogicalName = value;
					// A null result or any exception from the store clears the description instead
					// of aborting the selection.
					var logicalName = mConfigStore.GetLogicalName(value);
					Description = logicalName == null ? "" : logicalName.Description;
				}
				catch( Exception )
				{
					Description = "";
				}
				OnPropertyChanged("LogicalName");
			}
		}

		/// <summary>
		/// Property LogicalNameItems, the list of session names in the configuration store.
		/// </summary>
		public System.Collections.Generic.List<string> LogicalNameItems
		{
			get { return mConfigStore.LogicalNameItems; }
		}

		/// <summary>
		/// Description of session in the configuration store.
		/// </summary>
		public string Description
		{
			get { return mDescription; }
			set
			{
				mDescription = value;
				OnPropertyChanged("Description");
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Check if OK to proceed, called when "OK" button clicked.
		/// </summary>
		protected virtual bool Confirm()
		{
			return true;
		}

		#endregion Protected Methods

		#region Event Handling

		/// <summary>
		///  OK button clicked. Value will be checked by dialog box owner.
		/// </summary>
		public void OkButtonClick(Object sender, System.Windows.RoutedEventArgs args)
		{
			// When typed text matches no list item, SelectedIndex is -1 and the binding never set
			// LogicalName, so the raw text is taken here. This bypasses the setter, so no
			// description lookup or change notification happens.
			if (LogicalNameComboBox.SelectedIndex < 0)
			{
				mLogicalName = LogicalNameComboBox.Text;
			}

			// The dialog stays open when Confirm returns false, letting the user choose again.
			if (Confirm())
			{
				this.DialogResult = true;
				Close();
			}
		}
		#endregion Event Handling

		#region INotifyPropertyChanged Members

		private void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion INotifyPropertyChanged Members

		// Stop Window from resizing after content is loaded.
		void SaveUpdateViewContentRendered(object sender, EventArgs e)
		{
			// Switching to Manual after the first render keeps the size measured for the initial
			// content, so later text changes do not resize the window.
			this.SizeToContent = System.Windows.SizeToContent.Manual;
		}

		private void OnDialogLoaded(Object sender, System.Windows.RoutedEventArgs e)
		{
			// focus
			System.Windows.Input.Keyboard.Focus(LogicalNameComboBox);
		}

	}
}
