/*
 * Wizard page where the user types the new serial number twice; both fields write straight into
 * the shared model. IsValid accepts only two matching entries in 'XX12345678' form. It then copies
 * the selected module's old serial and manufacturing number into the model.
 */
using System;
using System.ComponentModel;
using Keysight.ModularInstruments.Common.Sfp.Dialogs.HardwareServiceWizard.Models;

namespace Keysight.ModularInstruments.Common.Sfp.Dialogs.HardwareServiceWizard.ViewModels
{
    public class SerialNumViewModel : WizardPageViewModelBase
    {
        private readonly CoreReplModel mCoreReplModel;

        public SerialNumViewModel(CoreReplModel coreRepl) : base(coreRepl)
        {
            mCoreReplModel = coreRepl;
        }

        public string SerialNumber
        {
            get
            {
                return mCoreReplModel.NewSerialNumber;
            }
            // Any edit resets the shared license flag, so the install page must detect the license
            // again for the new serial.
            set
            {
                mCoreReplModel.NewSerialNumber = value;
                OnPropertyChanged("SerialNumber");

                // set this off to trigger checking to see if a license is preset
                // since it is dependent on a valid serial number check
                mCoreReplModel.IsLicenseInstalled = false;
            }
        }

        public string ReSerialNumber
        {
            get
            {
                return mCoreReplModel.ReSerialNumber;
            }
            set
            {
                mCoreReplModel.ReSerialNumber = value;
                OnPropertyChanged("ReSerialNumber");

                mCoreReplModel.IsLicenseInstalled = false;
            }
        }

        public override string DisplayName
        {
            get { return "Serial Number"; }
        }

        public override string PageHeaderDisplayName
        {
            get { return "Enter the Serial Number"; }
        }

        private static bool IsValidSerialNumber(string input)
        {
            bool result = System.Text.RegularExpressions.Regex.IsMatch(input, @"^\w{2}\d{8}$") &&
                          System.Text.RegularExpressions.Regex.IsMatch(input, "(.*[0-9]){8}") &&
                        System.Text.RegularExpressions.Regex.IsMatch(input, "(.*[A-Z]){2}");

            return result;
        }

        /// <summary>
        /// Sets IsBacktoSelectPage first, even on failure, so the select page can later restore the
        /// remembered module. Null entries, a bad format ("ab12345678" or an empty string) or a
        /// mismatch each set their own status message and block the move; "AB12345678" entered
        /// twice passes.
        /// </summary>
        internal override bool IsValid()
        {
            mCoreReplModel.IsBacktoSelectPage = true;
            if (SerialNumber == null || ReSerialNumber == null)
            {
                mCoreReplModel.StatusMessage = "Serial number cannot be empty";
                return false;
            }
            if (!IsValidSerialNumber(SerialNumber) || !IsValidSerialNumber(ReSerialNumber))
            {
                mCoreReplModel.StatusMessage = "Serial #  should be in 'XX12345678' format.";
                return false;
            }
            if (ReSerialNumber.Equals(SerialNumber))
            {
                mCoreReplModel.NewSerialNumber = SerialNumber;
                mCoreReplModel.ReSerialNumber = ReSerialNumber;
                mCoreReplModel.OldSerialNumber = mCoreReplModel.SelectedModule.SerialNumber;
                mCoreReplModel.ManufacturingNumber = mCoreReplModel.SelectedModule.ManufacturingNumber;
                mCoreReplModel.StatusMessage = string.Format("Serial Number Entered: {0}", SerialNumber);
                return true;
            }
            mCoreReplModel.StatusMessage = "Serial numbers did not match";
            return false;
        }
    }
}
