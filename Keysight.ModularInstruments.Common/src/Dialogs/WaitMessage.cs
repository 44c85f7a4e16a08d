/*
 * Shows a borderless modal dialog, owned by the main window, while a caller's method runs on a
 * background thread. RunLongOperation starts the worker and then blocks in ShowDialog; Run calls
 * the method, sends any exception to ErrorReporter, and finally either closes the dialog or
 * switches it to the Done state with an OK button. The text setters hand their work to the
 * dispatcher thread when called from elsewhere. Cancel only sets IsCanceled and raises
 * PropertyChanged, so the running method must check that flag to stop early.
 */
using System;
using System.Threading;
using System.Windows;

namespace Keysight.ModularInstruments.Common.Sfp.Dialogs
{
	/// <summary>
	/// Interaction logic for WaitMessage
	/// </summary>
	public partial class WaitMessage : BaseDialog, System.ComponentModel.INotifyPropertyChanged
	{
		#region Private data
		private bool mShowButtons;

		private bool mIsCancellable = true;

		/// <summary>
		/// Running shows Cancel only when cancellable, Done collapses the rotator and shows OK, and
		/// None hides both buttons.
		/// </summary>
		private enum ButtonVisibility
		{
			Running,
			Done,
			None
		}

		private ButtonVisibility mBtnVisibility = ButtonVisibility.None;

		#endregion Private data

		#region Contructors

		/// <summary>
		/// With no arguments the state stays None, so UpdateButtonVisibility hides both buttons.
		/// </summary>
		public WaitMessage()
		{
            WindowStyle = WindowStyle.None;
            HasTitleBar = false;
            HasCloseButton = false;

            Owner = Globals.mainWindow;
            IsModal = true;

			InitializeComponent();
			UpdateButtonVisibility();
		}

        public WaitMessage(bool showButtons)
            : this(showButtons, true)
        {
            
        }

        /// <summary>
        /// construct the wait message
        /// </summary>
        /// <param name="showButtons">If true, display OK and Cancel buttons after the task completes or is cancelled</param>
        public WaitMessage(bool showButtons, bool isCancelable)
        {
            mShowButtons = showButtons;
            mIsCancellable = isCancelable;

            WindowStyle = WindowStyle.None;
            HasTitleBar = false;
            HasCloseButton = false;

            Owner = Globals.mainWindow;
			IsModal = true;

			InitializeComponent();

            if (mShowButtons)
            {
                mBtnVisibility = WaitMessage.ButtonVisibility.Running;
                UpdateButtonVisibility();
            }
		}

		#endregion Constructors

		#region Public interface

	    public string Message
	    {
	        set {
                // Off the UI thread, Invoke calls SetMessage on the dispatcher thread, which runs
                // this setter again. The caller waits until the text is set.
                if (Dispatcher.CheckAccess())
                    mMessageBox.Text = value;
                else
                    Dispatcher.Invoke(new Action<string>(SetMessage), value);
            }
		}


        private void SetMessage(string value)
        {
            Message = value;
        }

            

         public string HiddenMessage
	    {
	        set
	        {
	            if (Dispatcher.CheckAccess())
	                mHiddenMessageBox.Text = value;
	            else
	                Dispatcher.Invoke(new Action<string>(SetHiddenMessage), value);
	        }
	    }

	    private void SetHiddenMessage(string value)
		{
			HiddenMessage = value;
		}


		/// <summary>
		/// PropertyChanged is raised on every set, even when the value does not change.
		/// </summary>
		public bool IsCanceled
		{
			get
			{
				return mIsCanceled;
			}
			set
			{
				mIsCanceled = value;
				OnPropertyChanged("IsCanceled");
			}
		}

		/// <summary>
		/// The worker must start before ShowDialog, because ShowDialog blocks this thread until the
		/// dialog closes.
		/// </summary>
		public void RunLongOperation(ParameterizedThreadStart method, object args)
		{
			// pass an array containing the caller passed method and args to our Run method
			var runArgs = new object[] { method, args };
			var worker = new Thread(Run);
			worker.SetApartmentState(ApartmentState.MTA);
			worker.Start(runArgs);

			ShowDialog();
		}

		#endregion Public interface

		#region Private methods
        private bool mIsCanceled;

        private void Run(object args)
        {
            try
            {
                // The args should be an array of two objects.  The first is the thread start method the user wants to run,
                // the second is a list of objects to pass to it.
				var methodArgList = args as object[];
				// RunLongOperation always passes a two-item array {method, args}. Any other shape
				// does nothing here, but the finally block still runs.
				if (methodArgList != null && methodArgList.Length >= 2)
				{
					var runMethod = methodArgList[0] as ParameterizedThreadStart;

					var methodArgs = methodArgList[1];

					// run the user's specified method
					if (runMethod != null)
						runMethod(methodArgs);
				}
            }
			catch (Exception ex)
			{
				// Exceptions are reported and not rethrown, so the dialog still reaches the
				// finally block.
				ErrorReporter.ReportError(ex);
			}
            finally
            {
                // Without buttons the dialog closes itself. With buttons it goes to Done, and the
                // user closes it with OK.
                if (!mShowButtons)
                    OnClose(this, null);
                else
                {
		            mBtnVisibility = ButtonVisibility.Done;
					// The state is set on the worker thread, but the controls are updated on the
					// UI thread.
					Dispatcher.Invoke(new Action(UpdateButtonVisibility));
                }
            }
		}


		private void UpdateButtonVisibility()
		{
			switch (mBtnVisibility)
			{
				case ButtonVisibility.None:
					mOkBtn.Visibility = mCancelBtn.Visibility = Visibility.Hidden;
					break;

				case ButtonVisibility.Running:
					mOkBtn.Visibility =  Visibility.Hidden;
					mCancelBtn.Visibility = mIsCancellable ? Visibility.Visible:Visibility.Hidden;
					break;

				case ButtonVisibility.Done:
					mRotator.Visibility = Visibility.Collapsed;
					mOkBtn.Visibility = Visibility.Visible;
					mCancelBtn.Visibility = Visibility.Hidden;
					break;

				default:
					break;
			}
		}


		#endregion Private methods

		#region Event Handlers

		/// <summary>
		/// Cancel only sets the flag. With buttons shown, both are hidden until the worker finishes
		/// and Done shows OK.
		/// </summary>
		private void OnCancel(object sender, RoutedEventArgs e)
		{
            if (mIsCancellable)
            {
         		IsCanceled = true;

            	if (mShowButtons)
            	{
             	   mBtnVisibility = ButtonVisibility.None;
             	   UpdateButtonVisibility();
             	}
            }
		}

	    private void OnClose(object sender, RoutedEventArgs e)
		{
			// Dispatcher.Invoke lets the worker thread close the window.
			Dispatcher.Invoke(new Action(Close));
		}


		#endregion

		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			// Copying the handler to a local first means an unsubscribe between the null check and
			// the call cannot cause a null call.
			var ev = PropertyChanged;
			if (ev != null)
				ev(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}
}
