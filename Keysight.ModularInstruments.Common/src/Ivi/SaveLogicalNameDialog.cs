using System;
using Keysight.ModularInstruments.Common.Sfp.Dialogs;

namespace Keysight.ModularInstruments.Common.Sfp.Ivi
{
	public class SaveLogicalNameDialog : LogicalNameDialog
	{
		#region Constructor(s)

		/// <summary>
		/// SaveLogicalNameDialog, constructor for use when dialog box is owned by a main program window.
		/// </summary>
		public SaveLogicalNameDialog(KeysightIviConfigStore configStore)
			: this(configStore, "Save Instrument Connection", "Enter the name and description of the Instrument Connection to save in the IVI Configuration Store or select a current configuration to replace.")
		{
		}

		/// <summary>
		/// SaveLogicalNameDialog, constructor for use when dialog box is owned by a main program window.
		/// </summary>
		public SaveLogicalNameDialog(KeysightIviConfigStore configStore, string title, string prompt)
			: base(configStore)
		{
			Title = title;
			// Save keeps the combo box editable so a new name can be typed; Confirm below guards
			// overwriting an existing one.
			OkButton.Content = "Save";
			InstructionsTextBlock.Text = prompt;
		}

		#endregion

		#region Protected Methods overrides

		/// <summary>
		/// Check if OK to proceed, called when "OK" button clicked.
		/// </summary>
		protected override bool Confirm()
		{
			// An existing name needs an explicit Yes before it is replaced; a new name proceeds
			// without a prompt.
			if (mConfigStore.LogicalNameItems.Contains(LogicalName))
			{
				string message = string.Format("'{0}' already exists.  Do you want to replace it? ", LogicalName);
				// Only the OK close action counts as consent; any other close action keeps the
				// dialog open.
				return InfoMessage.CloseAction.OK == InfoMessage.ShowMessage("Confirm Save", message, InfoMessage.ButtonType.YesNo, this);
			}
			return true;
		}

		#endregion Protected Methods overrides
	}
}
