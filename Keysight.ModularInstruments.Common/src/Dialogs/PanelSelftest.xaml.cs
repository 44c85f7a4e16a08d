/*
 * Runs the instrument's self test on a background worker and reports it in a results text box.
 * Clicking Run appends a start line, raises SelfTestEvent with true, disables Close and shows a
 * wait cursor. The worker then calls SelfTest. On completion the cursor and Close button are
 * restored, SelfTestEvent fires with false, and the driver message, any exception and, for a
 * nonzero result, the instrument's error queue are appended. SetInstr must be called before
 * running or saving, since both use the instrument.
 */
namespace Keysight.ModularInstruments.Common.Sfp.Dialogs
{
  using System;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using System.Reflection;
  using Microsoft.Win32;
  using System.ComponentModel;
  using System.IO;
  using System.Text;
  using Keysight.ModularInstruments.Common.Sfp.ControlsSupport;

    /// <summary>
    /// Interaction logic for PanelSelftest.xaml
    /// </summary>
    public partial class PanelSelftest : System.Windows.Controls.DockPanel
	{
		/// <summary>
		/// Raised with a boxed bool: true when a run starts, false when it completes.
		/// </summary>
		public delegate void SelfTestHandler(object sender, object args);
		public event SelfTestHandler SelfTestEvent;

		/// <summary>
		/// Status code written by SelfTest on the worker thread and read on completion; a nonzero
		/// value makes the completion handler read the instrument's error queue.
		/// </summary>
		private int result;
		private CommonInstrument myInstr;
		/// <summary>
		/// Set in the Run handler and cleared in the completion handler, so a second click during a
		/// run is ignored.
		/// </summary>
		private bool running;
		private RelayCommand mSaveCommand;

		private BackgroundWorker bgw = new BackgroundWorker();

		//Internal instance variables
		//Message from the driver
		private string theMessage = string.Empty;

		public PanelSelftest()
		{
			DoInitialize();
		}


		public PanelSelftest(CommonInstrument gInstr)
		{
			DoInitialize();
			SetInstr(gInstr);
		}

		public void DoInitialize()
		{
			this.InitializeComponent();
			// Binding to the panel itself lets the XAML reach SaveCommand.
			this.DataContext = this;
			this.bgw.WorkerSupportsCancellation = true;
			this.bgw.WorkerReportsProgress = false;
			this.bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.bgw_WorkerCompleted); //add the handler here
		this.bgw.DoWork += new DoWorkEventHandler(this.bgw_DoWork); //add a handler to do the work here
	}

		public void SetInstr ( CommonInstrument gInstr)
		{
			this.myInstr = gInstr;
		}
        
		public void setInitialState()
		{
			this.textBoxResults.Text = "";
		}

		/// <summary>
		/// Returns early while a run is in progress; calling RunWorkerAsync on a busy worker would
		/// throw.
		/// </summary>
		void buttonRun_Click(object sender, RoutedEventArgs e)
		{
			//Avoid a user from run it when it is still running
			if ( true == this.running)
			{
				return;
			}

			this.textBoxResults.AppendText("Self Testing started at " + DateTime.Now + "..." + "\n");
			this.textBoxResults.AppendText("\n");

			if (null != this.SelfTestEvent)
			{
				this.SelfTestEvent(this, true);
			}

			this.mCloseBtn.IsEnabled = false;
			Mouse.OverrideCursor = Cursors.Wait;
			// RunWorkerCompleted is raised back on this UI thread, which is why the completion
			// handler can touch the controls directly.
			this.bgw.RunWorkerAsync(this);
			this.running = true;

		}

		public void bgw_WorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			this.running = false;

			if (null != this.SelfTestEvent)
			{
				this.SelfTestEvent(this, false);
			}

			this.mCloseBtn.IsEnabled = true;
			Mouse.OverrideCursor = null;

			// theMessage was filled by SelfTest on the worker; e.Error carries any exception
			// thrown there.
			this.textBoxResults.AppendText(this.theMessage + "\n");
			if (null != e.Error)
			{
				this.textBoxResults.AppendText("Self test failed: " + e.Error.Message + "\n");
			}

			//Handle selftest failure
			if (0 != this.result)
			{
				// The buffers hold 20 entries; count, codes and messages come back by reference,
				// and only the first count entries are printed, each as a code,"message" line.
				int count = 0;
				int[] mErrorCode = new int[20];
				string[] mErrorMessage = new string[20];
				this.myInstr.GetErrors(ref count, ref mErrorCode, ref mErrorMessage);

				for (int i = 0; i < count; i++)
				{
					this.textBoxResults.AppendText(mErrorCode[i] + ",\"" + mErrorMessage[i] + "\"" + "\n");
				}

			}

			this.textBoxResults.AppendText("\n");
			this.textBoxResults.AppendText("Self Test complete " + "\n");
			this.textBoxResults.AppendText("\n");

			this.textBoxResults.ScrollToEnd();
		}


		/// <summary>
		/// Runs on a pool thread. It pauses for about 100 ms (ten 10 ms sleeps), then stores the
		/// self-test result code and message in fields for the completion handler.
		/// </summary>
		public void bgw_DoWork(object sender, DoWorkEventArgs e)
		{
			for (int count = 0; count < 10; count++)
			{
				System.Threading.Thread.Sleep(10);
			}

			this.myInstr.SelfTest(ref this.result, ref this.theMessage);
		}


		/// <summary>
		/// The Save command.
		/// </summary>
		public ICommand SaveCommand 
		{
			get 
			{
				// Created on first read and reused, so every binding shares one command; CanSave
				// decides whether it can execute.
				if (this.mSaveCommand == null) 
				{
					this.mSaveCommand = new RelayCommand(this.DoSave, this.CanSave);
				}

				return this.mSaveCommand;
			}
		}


		private void DoSave()
		{
			try
			{
				// Opens in the folder remembered from the last save, or in a directory created
				// from the instrument's model number when no folder is stored.
				string start_path = Sfp.Properties.Settings.Default.SelfTestDialogInitDir;
				if (string.IsNullOrEmpty(start_path))
				{
					start_path = UtilityHelper.CreateDirectory(this.myInstr.ModelNumber);
				}

				SaveFileDialog saveFileDialog = new SaveFileDialog()
												{
													InitialDirectory = start_path,
													FileName = "SelfTestResults",
													DefaultExt = ".txt",
													Filter = "Text File (*.txt)|*.txt"
												};

				if (true == saveFileDialog.ShowDialog())
				{
					// Remembers the chosen folder for the next save dialog.
					Sfp.Properties.Settings.Default.SelfTestDialogInitDir = (System.IO.Path.GetDirectoryName(saveFileDialog.FileName));

					string filename = saveFileDialog.FileName;

					try
					{
						using (System.IO.TextWriter tw = new System.IO.StreamWriter(filename))
						{
							StringBuilder str = new StringBuilder(this.textBoxResults.Text);
							// The text box holds the "\n" breaks this panel appends; the file gets
							// "\r\n" instead.
							str.Replace("\n", "\r\n");
							tw.WriteLine(str.ToString());
						}
					}
					catch (Exception ex)
					{
						// A write failure is reported here. The outer catch covers earlier steps
						// such as reading the setting, creating the directory or showing the
						// dialog.
						ErrorReporter.ReportError("Error writing to file.  " + ex.Message);
					}
				}
			}
			catch (Exception e)
			{
				ErrorReporter.ReportError("Unexpected exception: " + MethodBase.GetCurrentMethod(), e);
			}
		}


		private bool CanSave()
		{
			// Save is available only once the results box contains text.
			if (this.textBoxResults.Text.Length > 0)
				return true;
			else
				return false;
		}
	}
}
