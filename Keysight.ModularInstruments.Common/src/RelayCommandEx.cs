using System;
using System.Windows.Input;

namespace Keysight.ModularInstruments.Common.Sfp
{
	/// <summary>
	/// A command whose sole purpose is to 
	/// relay its functionality to other
	/// objects by invoking delegates. The object extends the refgular relay command by allowing a command
	/// parameter to be passed to the Execute command. This permits the same command to be passed to multiple
	/// buttons and the Execute method can then tell which button was clicked and use that information to control
	/// what it does.
	/// </summary>
	public class RelayCommandEx : ICommand
	{
		/// <summary>
		/// Same rules as RelayCommand, except Execute forwards the command parameter. CanExecute
		/// still ignores the parameter.
		/// </summary>
		readonly Action<object> mExecute;
		readonly Func<bool> mCanExecute;

		/// <summary>
		/// Creates a new command that can always execute.
		/// </summary>
		/// <param name="execute">The execution logic.</param>
		public RelayCommandEx(Action<object> execute)
			: this(execute, null)
		{
		}

		/// <summary>
		/// Creates a new RelayCommandEx.
		/// </summary>
		/// <param name="execute">The execution logic.</param>
		/// <param name="canExecute">The execution status logic.</param>
		public RelayCommandEx(Action<object> execute, Func<bool> canExecute)
		{
			if (execute == null)
				throw new ArgumentNullException("execute");

			mExecute = execute;
			mCanExecute = canExecute;
		}

		[System.Diagnostics.DebuggerStepThrough]
		public bool CanExecute(object parameter)
		{
			// The parameter plays no part here, so every button sharing this command is enabled or
			// disabled together.
			return mCanExecute == null || mCanExecute();
		}

		public event EventHandler CanExecuteChanged
		{
			add
			{
                // Subscribing only when a predicate exists avoids holding handlers on the static
                // RequerySuggested event for commands that never change state.
                if (mCanExecute != null)
				    CommandManager.RequerySuggested += value;
			}

			remove
			{
                if (mCanExecute != null)
				    CommandManager.RequerySuggested -= value;
			}
		}

		public void Execute(object parameter)
		{
            // The parameter is passed through unchanged and may be null.
            mExecute(parameter);
		}

	}
}
