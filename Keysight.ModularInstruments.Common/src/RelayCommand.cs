using System;
using System.Windows.Input;

namespace Keysight.ModularInstruments.Common.Sfp
{
	/// <summary>
	/// A command whose sole purpose is to 
	/// relay its functionality to other
	/// objects by invoking delegates. The
	/// default return value for the CanExecute
	/// method is 'true'.
	/// </summary>
	public class RelayCommand : ICommand
	{
		/// <summary>
		/// A command that has no canExecute delegate is always enabled.
		/// </summary>
		readonly Action mExecute;
		readonly Func<bool> mCanExecute;

		/// <summary>
		/// Creates a new command that can always execute.
		/// </summary>
		/// <param name="execute">The execution logic.</param>
		public RelayCommand(Action execute)
			: this(execute, null)
		{
		}

		/// <summary>
		/// Creates a new command.
		/// </summary>
		/// <param name="execute">The execution logic.</param>
		/// <param name="canExecute">The execution status logic.</param>
		public RelayCommand(Action execute, Func<bool> canExecute)
		{
			if (execute == null)
				throw new ArgumentNullException("execute");

			mExecute = execute;
			mCanExecute = canExecute;
		}

		[System.Diagnostics.DebuggerStepThrough]
		public bool CanExecute(object parameter)
		{
			// A null predicate means the command is always enabled.
			return mCanExecute == null || mCanExecute();
		}

		public event EventHandler CanExecuteChanged
		{
			add
			{
                // RequerySuggested is a static event, so only commands that can change state
                // subscribe. Always-enabled commands never need requery.
                if (mCanExecute != null)
                {
                    CommandManager.RequerySuggested += value;
                }
			}

			remove
			{
                if (mCanExecute != null)
                {
                    CommandManager.RequerySuggested -= value;
                }
			}
		}

		public void Execute(object parameter)
		{
            // The command parameter is ignored; use RelayCommandEx when the caller needs it.
            mExecute();
		}

	}
}
