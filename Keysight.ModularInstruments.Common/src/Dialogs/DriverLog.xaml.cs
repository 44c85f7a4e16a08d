/*
 * Shows an instrument's driver call history in a text box and lets the user save it to a text
 * file, clear it or close the window. The text is held in mCalls, which comes either from the
 * instrument's GetHistory or from the caller, and UpdateCallLog copies it into textBox1. Update
 * and Refresh can be called from any thread: off the UI thread they queue themselves on the
 * dispatcher and block until it runs or the timeout passes. The commands are created on first read
 * and bound through a DataContext that is the dialog itself.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Input;
using Keysight.ModularInstruments.Common.Sfp.ControlsSupport;
using Keysight.ModularInstruments.Common.Sfp.Properties;

namespace Keysight.ModularInstruments.Common.Sfp.Dialogs
{
	/// <summary>
	/// Interaction logic for DriverLog.xaml
	/// </summary>
	public partial class DriverLog : BaseDialog
	{
		#region Properties

		/// <summary>
		/// Created on first read; Save is enabled only while CanSave finds text in the text box.
		/// </summary>
		public ICommand SaveCommand
		{
			get
			{
				if ( this.mSaveCommand == null )
					this.mSaveCommand = new RelayCommand( this.DoSave, this.CanSave );
				return mSaveCommand;
			}
		}

		public ICommand CloseCommand
		{
			get
			{
				if ( this.mCloseCommand == null )
					this.mCloseCommand = new RelayCommand( this.DoClose );
				return mCloseCommand;
			}
		}

		public ICommand ClearCommand
		{
			get
			{
				if ( this.mClearCommand == null )
					this.mClearCommand = new RelayCommand( this.DoClear );
				return mClearCommand;
			}
		}

		#endregion

		#region Fields

		private string mCalls;
		
		private CommonInstrument mInstr = null;

		private RelayCommand mClearCommand = null;
		private RelayCommand mCloseCommand = null;
		private RelayCommand mSaveCommand = null;

		/// <summary>
		/// Default wait for queued UI work is one day (1 day, 0 hours, 0 minutes, 0 seconds).
		/// </summary>
		private TimeSpan mDispatcherTimeout = new TimeSpan( 1, 0, 0, 0 );

		/// <summary>
		/// Indicates whether an update is currently being processed or not - prevents extra update queueing
		/// </summary>
		private bool mUpdatePending = false;

		#endregion

		#region Constructors

		public DriverLog( CommonInstrument theInstr )
		{
			this.InitializeComponent();

			// The XAML binds to this dialog's own command properties.
			this.DataContext = this;

			this.mInstr = theInstr;

			this.Title = "Driver Call Log";

			// initialize default settings
			try
			{
				// Only loads mCalls; the text box stays empty until SetInstr, Update or Refresh
				// runs.
				this.mCalls = this.mInstr.GetHistory();
			}
			catch ( Exception exc )
			{
                ErrorReporter.ReportError( "Unexpected exception: " + MethodBase.GetCurrentMethod(), exc );
			}
			this.Focus();
		}

		#endregion

		#region Methods

		public void SetInstr( CommonInstrument theInstr )
		{
			this.mInstr = theInstr;

			// initialize default settings
			try
			{
				this.mCalls = this.mInstr.GetHistory();
				UpdateCallLog();
				this.textBox1.SelectionLength = 0;
			}
			catch ( Exception exc )
			{
                ErrorReporter.ReportError( "Unexpected exception: " + MethodBase.GetCurrentMethod(), exc );
			}
		}

		/// <summary>
		/// Set for configure driver monitor dialog how long it will wait on UI thread for driver to finish
		/// </summary>
		public int DispatcherTimeout
		{
			// Value in milliseconds, so the one-day default reads as 86,400,000; setting 5000
			// gives a 5-second wait, and the TimeSpan is replaced only when the value differs.
			get { return (int)this.mDispatcherTimeout.TotalMilliseconds; }
			set
			{
				if ( this.mDispatcherTimeout.TotalMilliseconds != value )
					this.mDispatcherTimeout = new TimeSpan( 0, 0, 0, 0, value );
			}
		}

		public void Update()
		{
			// On the UI thread the pending flag is cleared before reading the history, so later
			// calls from other threads can queue again.
			if ( this.Dispatcher.CheckAccess( ) )
			{
				try
				{
					if ( this.mInstr != null )
					{
						this.mUpdatePending = false;
						this.mCalls = this.mInstr.GetHistory();
						UpdateCallLog();
					}
				}
				catch ( Exception exc )
				{
                    ErrorReporter.ReportError( "Unexpected exception: " + MethodBase.GetCurrentMethod(), exc );
				}
			}
			else
			{
				// Off the UI thread, the flag keeps at most one queued no-argument update at a
				// time; extra calls return at once.
				if ( !this.mUpdatePending )
				{
					this.mUpdatePending = true;
					GenericDelegates.NoOutputNoInput updateCallLog = new GenericDelegates.NoOutputNoInput( this.Update );
					var waitHandle = this.textBox1.Dispatcher.BeginInvoke( updateCallLog );
					// Blocks the calling thread until the UI thread has run the update or the
					// timeout passes; the returned status is ignored.
					waitHandle.Wait( this.mDispatcherTimeout );
				}
			}
		}

		/// <summary>
		/// Attempted way to reduce locking in callback.  Callback passes in the 
		/// history that the instrument holds so the driver monitor doesn't have to
		/// get it, and thus possibly lock up.
		/// </summary>
		/// <param name="commands"></param>
		public void Update( string commands )
		{
			// Unlike Update(), there is no pending flag, so each call from another thread queues
			// its own update with its own copy of commands.
			if ( this.textBox1.Dispatcher.CheckAccess( ) )
			{
				try
				{
					this.mCalls = commands;
					UpdateCallLog();
				}
				catch ( Exception exc )
				{
                    ErrorReporter.ReportError( "Unexpected exception: " + MethodBase.GetCurrentMethod(), exc );
				}
			}
			else
			{
				GenericDelegates.NoOutputOneInput<string> updateCallLog = new GenericDelegates.NoOutputOneInput<string>( this.Update );
				var waitHandle = this.textBox1.Dispatcher.BeginInvoke( updateCallLog, commands );
				waitHandle.Wait( this.mDispatcherTimeout );
			}
		}

		public void Refresh()
		{
			if ( this.textBox1.Dispatcher.CheckAccess( ) )
			{
				UpdateCallLog();
			}
			else
			{
				GenericDelegates.NoOutputNoInput refresh = new GenericDelegates.NoOutputNoInput( this.Refresh );
				var waitHandle = this.textBox1.Dispatcher.BeginInvoke( refresh );
				waitHandle.Wait( this.mDispatcherTimeout );
			}
		}

		/// <summary>
		/// Threadsafe update of call log interface.
		/// Only called by local Update functions above.
		/// </summary>
		private void UpdateCallLog()
		{
			// An undo limit of 0 stops the text box from keeping undo history for each full
			// replacement of the log.
			this.textBox1.UndoLimit = 0;
			if ( this.mCalls.Length > 0 )
			{
				this.textBox1.Text = this.mCalls;
				// Scrolls so the newest calls are visible.
				this.textBox1.ScrollToEnd();
			}
			else
				this.textBox1.Clear();
		}

		private void DoSave()
		{
			try
			{
				string initialDir = Settings.Default.DriverMonitorDialogInitDir;
				// With no saved folder, a folder is made from the instrument's model number.
				if ( string.IsNullOrEmpty( initialDir ) )
					initialDir = UtilityHelper.CreateDirectory( this.mInstr.ModelNumber );

				// Configure save file dialog box
				Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog()
				{
					InitialDirectory = initialDir,
					FileName = "DriverCallLog", // Default file name
					DefaultExt = ".txt", // Default file extension
					Filter = "Text File (*.txt)|*.txt" // Filter files by extension
				};

				// Show save file dialog box
				bool? result = dlg.ShowDialog();

				// Process save file dialog box results
				if ( result == true )
				{
					// Save document
					Settings.Default.DriverMonitorDialogInitDir = Path.GetDirectoryName( dlg.FileName );
					string filename = dlg.FileName;
					TextWriter tw = null;
					try
					{
						// Overwrites any existing file; the finally closes the writer even when
						// the write fails, and write errors are reported with their message only.
						tw = new StreamWriter( filename );
						tw.WriteLine( this.mCalls );
					}
					catch ( Exception e )
					{
						ErrorReporter.ReportError( "Error writing to file.  " + e.Message );
					}
					finally
					{
						if ( tw != null ) tw.Close();
					}
				}
			}
			catch ( Exception exc )
			{
                ErrorReporter.ReportError( "Unexpected exception: " + MethodBase.GetCurrentMethod(), exc );
			}
		}

		private void DoClose()
		{
			this.Close();
		}

		private bool CanSave()
		{
			// Judges by the displayed text, not by mCalls.
			if ( this.textBox1.Text.Length > 0 )
				return true;
			else
				return false;
		}

		private void DoClear()
		{
			// Clears the history on the instrument too, so later GetHistory calls start empty.
			this.mInstr.ClearHistory();
			this.mCalls = "";
			this.textBox1.Clear();
			this.textBox1.Text = "";
		}

		private void Window_Closing( object sender, CancelEventArgs e )
		{
			// Clears the global reference to this log when the window closes.
			Globals.callLog = null;
		}

		private void ContentRenderedEvent( object sender, EventArgs e )
		{
			// After the first render the window stops sizing to its content, so later changes to
			// the log text don't resize it.
			this.SizeToContent = SizeToContent.Manual;
		}

		#endregion
	}
}
