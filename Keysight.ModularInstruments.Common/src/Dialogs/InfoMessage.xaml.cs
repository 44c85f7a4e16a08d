/*
 * Shows a modal message box with one of four button sets and reports which button closed it.
 * ShowMessage picks the owner window, falling back to Globals.mainWindow. When there is an owner
 * and the call comes from another thread, ShowMessage re-enters itself through that owner's
 * Dispatcher, so the dialog is built on the owner's thread. Each click handler stores a
 * CloseAction in an instance field and then closes the window, and ShowMessage reads that field
 * once ShowDialog returns. The error and warning helpers wrap ShowMessage with only a Close
 * button.
 */
using System.Windows;
using System.Windows.Controls;

namespace Keysight.ModularInstruments.Common.Sfp.Dialogs
{
	/// <summary>
	/// Interaction logic for InfoMessage.xaml
	/// </summary>
	public partial class InfoMessage : BaseDialog
    {
        #region Enums
        public enum ButtonType
        {
            Close,
            OkCancel,
            YesNo,
            YesNoCancel
        }
        public enum CloseAction
        {
            Cancel,
            OK,
            /// <summary>
            /// Yes has the same underlying value as OK, so a caller cannot tell a Yes answer from
            /// an OK answer, and a test against either name matches both.
            /// </summary>
            Yes = OK,
            No
        }
        #endregion
        /// <summary>
        /// Left at its default, Cancel (value 0, the first member), when the window is closed
        /// without any handler running, for example from the title bar.
        /// </summary>
        CloseAction _closeAction;


        #region Constructor
        public InfoMessage()
		{
			this.InitializeComponent();
		}
        #endregion

        #region Utility Functions

        public static CloseAction ShowMessage(string title, string message, ButtonType buttons, Window owner)
        {
            Window owner2 = owner ?? Globals.mainWindow;
            // With no owner and no main window, the thread check is skipped and the dialog is
            // shown on whatever thread called.
            if (owner2 == null || owner2.Dispatcher.CheckAccess()) // UI Thread
            {
                InfoMessage win = new InfoMessage();
                win.SetTitle(title);
                win.Owner = owner2;
                win.messageBox1.Text = message;
                // Exactly one panel is made visible; a ButtonType value outside the four named
                // ones leaves every panel as InitializeComponent set it.
                if (buttons == ButtonType.Close)
                {
                    win.panelClose.Visibility = Visibility.Visible;
                    win.panelOkCancel.Visibility = Visibility.Hidden;
                    win.panelYesNo.Visibility = Visibility.Hidden;
                    win.panelYesNoCancel.Visibility = Visibility.Hidden;
                }
                else if (buttons == ButtonType.OkCancel)
                {
                    win.panelClose.Visibility = Visibility.Hidden;
                    win.panelOkCancel.Visibility = Visibility.Visible;
                    win.panelYesNo.Visibility = Visibility.Hidden;
                    win.panelYesNoCancel.Visibility = Visibility.Hidden;
                }
                else if (buttons == ButtonType.YesNo)
                {
                    win.panelClose.Visibility = Visibility.Hidden;
                    win.panelOkCancel.Visibility = Visibility.Hidden;
                    win.panelYesNo.Visibility = Visibility.Visible;
                    win.panelYesNoCancel.Visibility = Visibility.Hidden;
                }
                else if (buttons == ButtonType.YesNoCancel)
                {
                    win.panelClose.Visibility = Visibility.Hidden;
                    win.panelOkCancel.Visibility = Visibility.Hidden;
                    win.panelYesNo.Visibility = Visibility.Hidden;
                    win.panelYesNoCancel.Visibility = Visibility.Visible;
                }
                // Blocks until one of the click handlers, or the user, closes the window.
                win.ShowDialog();
                return win._closeAction;
            }
            else
            {
                GenericDelegates.OneOutputFourInputs<CloseAction, string, string, ButtonType, Window> temp =
                    new GenericDelegates.OneOutputFourInputs<CloseAction, string, string, ButtonType, Window>(ShowMessage);
                // owner2 is passed instead of owner, so the re-entered call resolves the same
                // window, finds itself on its thread and takes the first branch; Invoke returns
                // object, hence the cast.
                return (CloseAction)owner2.Dispatcher.Invoke(temp, title, message, buttons, owner2);
            }
        }
        public static CloseAction ShowMessage(string title, string message, ButtonType buttons)
        {
            return ShowMessage(title, message, buttons, null);
        }

        public static void ShowError(string message)
        {
            ShowMessage("Error", message, ButtonType.Close, null);
        }
        public static void ShowError(string message, Window owner)
        {
            ShowMessage("Error", message, ButtonType.Close,owner);
        }

        public static void ShowWarning(string message)
        {
            ShowMessage("Warning", message, ButtonType.Close, null);
        }
        public static void ShowWarning(string message,Window owner)
        {
            ShowMessage("Warning", message, ButtonType.Close,owner);
        }
        #endregion Utility Functions

        #region Event Handlers
        private void buttonOK_Click(object sender, RoutedEventArgs e)
		{
            _closeAction = CloseAction.OK;
			this.Close();
		}

		private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            _closeAction = CloseAction.Cancel;
			this.Close();
		}
        private void buttonYes_Click(object sender, RoutedEventArgs e)
        {
            // Recorded as OK, which is the same value as CloseAction.Yes.
            _closeAction = CloseAction.OK;
            this.Close();
        }

        private void buttonNo_Click(object sender, RoutedEventArgs e)
        {
            _closeAction = CloseAction.No;
            this.Close();
        }
        #endregion Event Handlers

    }
}
