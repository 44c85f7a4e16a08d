/*
 * Shows the instrument's error history and lets the user query new errors, clear the history or
 * close the hosting window, each through a command created on first use. SetInstr loads the stored
 * history. Each newly queried error is both displayed and logged back to the instrument, so it
 * reappears the next time a panel loads the history.
 */
namespace Keysight.ModularInstruments.Common.Sfp
{
	using System.Windows.Input;
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for PanelErrors.xaml
	/// </summary>
	public partial class PanelErrors : DockPanel
	{

		private int mCount;
		/// <summary>
		/// Buffers of 20 entries passed by reference to GetErrors, which reports through mCount how
		/// many are filled.
		/// </summary>
		private int[] mErrorCode = new int[20];
		private string[] mErrorMessage = new string[20];
		private CommonInstrument mMyInstr;

		private RelayCommand mClearCommand = null;
		private RelayCommand mCloseCommand = null;
		private RelayCommand mGetErrorsCommand = null;

		public PanelErrors()
		{
			this.InitializeComponent();
			this.DataContext = this;
		}


		public PanelErrors(CommonInstrument gInstr)
		{
			this.InitializeComponent();
			this.DataContext = this;
			this.SetInstr (gInstr);
		}


		public void SetInstr(CommonInstrument gInstr)
		{
			this.mMyInstr = gInstr;
			// Starts from the history the instrument keeps, so errors logged earlier are visible
			// again when the panel is reopened.
			this.textBoxResults.Text = this.mMyInstr.ErrorHistory;
			this.textBoxResults.ScrollToEnd ();
		}


		/// <summary>
		/// The Get Errors Command
		/// </summary>
		public ICommand GetErrors 
		{
			get 
			{
				if (this.mGetErrorsCommand == null) 
				{
					this.mGetErrorsCommand = new RelayCommand(this.GetInstrumentErrors);
				}

				return this.mGetErrorsCommand;
			}
		}

		private void GetInstrumentErrors()
		{
			this.mMyInstr.GetErrors (ref this.mCount, ref this.mErrorCode, ref this.mErrorMessage);

			// A count of zero prints No Errors. Otherwise each entry becomes a line such as
			// 5,"text" and a blank line follows the batch.
			if (this.mCount == 0)
			{
				this.textBoxResults.AppendText ("No Errors" + "\n");
			}
			else
			{
				for (int i = 0; i < this.mCount; i++)
				{
					string message = this.mErrorCode [i] + ",\"" + this.mErrorMessage [i] + "\"" + "\n";
					this.textBoxResults.AppendText (message);
					// Logging each line feeds the history that SetInstr loads.
					this.mMyInstr.LogError (message);
				}
				this.textBoxResults.AppendText ("\n");
			}

			this.textBoxResults.ScrollToEnd ();
		}


		private void DoClose()
		{
			// Closes whichever window hosts this panel.
			System.Windows.Window window = System.Windows.Window.GetWindow(this);
			window.Close();
		}


		private void DoClear()
		{
			// Clears the instrument's history as well as the display, so a later SetInstr shows
			// only errors logged after this.
			this.mMyInstr.ClearErrorHistory ();
			this.textBoxResults.Clear ();
		}


		/// <summary>
		/// close command.
		/// </summary>
		public ICommand CloseCommand 
		{
			get 
			{
				if (this.mCloseCommand == null) 
				{
					this.mCloseCommand = new RelayCommand(this.DoClose);
				}

				return this.mCloseCommand;
			}
		}

		/// <summary>
		/// clear command.
		/// </summary>
		public ICommand ClearCommand 
		{
			get 
			{
				if (this.mClearCommand == null) 
				{
					this.mClearCommand = new RelayCommand(this.DoClear);
				}

				return this.mClearCommand;
			}
		}

	}


}
