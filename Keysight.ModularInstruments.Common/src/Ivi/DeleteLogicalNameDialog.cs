using Keysight.ModularInstruments.Common.Sfp.Dialogs;

namespace Keysight.ModularInstruments.Common.Sfp.Ivi
{
	public class DeleteLogicalNameDialog : LogicalNameDialog
	{
		#region Constructor(s)

		/// <summary>
		/// DeleteLogicalNameDialog, constructor for use when dialog box is owned by a main program window.
		/// </summary>
		public DeleteLogicalNameDialog(KeysightIviConfigStore configStore)
			: this(configStore, "Delete Instrument Connection", "Select the name of the Instrument Connection to delete from the IVI Configuration Store.")
		{
		}

		/// <summary>
		/// DeleteLogicalNameDialog, constructor for use when dialog box is owned by a main program window.
		/// </summary>
		public DeleteLogicalNameDialog(KeysightIviConfigStore configStore, string title, string prompt)
			: base(configStore)
		{
			Title = title;
			// Delete works only on existing entries, so the name list is not editable.
			OkButton.Content = "Delete";
			InstructionsTextBlock.Text = prompt;

			// readonly
			DescriptionTextBox.IsReadOnly = true;
			LogicalNameComboBox.IsEditable = false;
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Check if OK to proceed, called when "OK" button clicked.
		/// </summary>
		protected override bool Confirm()
		{
			// Every delete asks first; anything other than OK cancels and leaves the dialog open.
			string message = string.Format("Are you sure you want to delete '{0}'?", LogicalName);
			return InfoMessage.CloseAction.OK == InfoMessage.ShowMessage("Confirm Delete", message, InfoMessage.ButtonType.YesNo, this);
		}

		#endregion
	}
}
