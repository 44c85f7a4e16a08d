namespace Keysight.ModularInstruments.Common.Sfp.Ivi
{
	public class OpenLogicalNameDialog : LogicalNameDialog
	{
		#region Constructor(s)

		/// <summary>
		/// OpenLogicalNameDialog, constructor for use when dialog box is owned by a main program window.
		/// </summary>
		public OpenLogicalNameDialog(KeysightIviConfigStore configStore)
			: this(configStore, "Open Instrument Connection", "Select the name of the Instrument Connection to open from the IVI Configuration Store.")
		{
		}

		/// <summary>
		/// OpenLogicalNameDialog, constructor for use when dialog box is owned by a main program window.
		/// </summary>
		public OpenLogicalNameDialog(KeysightIviConfigStore configStore, string title, string prompt)
			: base(configStore)
		{
			Title = title;
			// Open only picks an existing entry, so the name list is not editable and the
			// description is shown but cannot be changed.
			OkButton.Content = "Open";
			InstructionsTextBlock.Text = prompt;

			// read only
			DescriptionTextBox.IsReadOnly = true;
			LogicalNameComboBox.IsEditable = false;
		}

		#endregion
	}
}
