/*
 * Wizard page that shows the host identifier needed to redeem a license, lets the user correct its
 * machine part and copies the full identifier to the clipboard. The PC part, machine part, new
 * serial and manufacturing number all come from the shared CoreReplModel. A valid machine part
 * rebuilds the stored host identifier. The page never blocks moving on.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Keysight.ModularInstruments.Common.Sfp.Dialogs.HardwareServiceWizard.Models;

namespace Keysight.ModularInstruments.Common.Sfp.Dialogs.HardwareServiceWizard.ViewModels
{
    public class RedeemViewModel : WizardPageViewModelBase
    {
        private RelayCommand mCopyCommand;
        private readonly CoreReplModel mCoreReplData;
        private bool mIsHostIdValidated;

        public RedeemViewModel(CoreReplModel coreRepl)
            : base(coreRepl)
        {
            mCoreReplData = coreRepl;
        }

        #region Repl Variables

        /// <summary>
        /// The read value is the stored identifier with the manufacturing number appended; the
        /// setter stores the value as given.
        /// </summary>
        public string HostId
        {
            get
            {
                return mCoreReplData.HostIdentifier + mCoreReplData.ManufacturingNumber;
            }
            set { mCoreReplData.HostIdentifier = value; }
        }

        public string HostIdPart1
        {
            get { return mCoreReplData.HostIdPcPart; }
            // This empty setter and the ones below ignore writes, so the values always come from
            // the shared model.
            set { }
        }

        public string HostIdPart2
        {
            // Reading marks the id validated when the stored machine part matches the expected
            // format; it never sets the flag back to false.
            get
            {
                if (IsValidHostId(mCoreReplData.HostIdMachinePart))
                {
                    IsHostIdValidated = true;
                }
                return mCoreReplData.HostIdMachinePart;
            }
            set
            {
                // A valid part rebuilds HostIdentifier as PC part + machine part + new serial
                // number. An invalid one sets the status message and throws, so the value is not
                // stored.
                if (IsValidHostId(value))
                {
                    IsHostIdValidated = true;
                    mCoreReplData.HostIdMachinePart = value;
                    HostId = HostIdPart1 + mCoreReplData.HostIdMachinePart + NewSerialNumber;
                }
                else
                {
                    IsHostIdValidated = false;
                    mCoreReplData.StatusMessage = "HostId should be in 'XX12345678' format.";
                    throw (new ApplicationException("HostId is invalid."));
                }
            }
        }

        public bool IsHostIdValidated
        {
            get { return mIsHostIdValidated; }
            set
            {
                mIsHostIdValidated = value;
                OnPropertyChanged("IsHostIdValidated");
            }
        }

        public string NewSerialNumber
        {
            get { return mCoreReplData.NewSerialNumber; }
            set { }
        }

        public string OldSerialNumber
        {
            get { return mCoreReplData.OldSerialNumber; }
            set { }
        }

        public string ManufacturingNumber
        {
            get { return mCoreReplData.ManufacturingNumber; }
            set { }
        }

        #endregion Repl Variables

        #region Commands

        public ICommand CopyCommand
        {
            get
            {
                return mCopyCommand ?? (mCopyCommand =
                    new RelayCommand(CopyHostId, () => CanCopyHostId));
            }
        }

        private bool CanCopyHostId
        {
            get
            {
                return HostId != null && !string.IsNullOrEmpty(HostId);
            }
        }

        /// <summary>
        /// Joins the four parts with commas, for example "PC1,AB12345678,XY00000001,M1".
        /// </summary>
        private void CopyHostId()
        {
            string currentHostId = string.Format("{0},{1},{2},{3}", HostIdPart1, HostIdPart2, NewSerialNumber, ManufacturingNumber);
            Clipboard.SetText(currentHostId);
        }

        #endregion Commands

        #region PageHeader

        public override string DisplayName
        {
            get { return "Redeem License"; }
        }

        public override string PageHeaderDisplayName
        {
            get { return "Redeem License"; }
        }

        #endregion PageHeader

        /// <summary>
        /// Clears the status left by earlier pages and always allows moving on.
        /// </summary>
        internal override bool IsValid()
        {
            mCoreReplData.StatusMessage = "";
            return true;
        }

        /// <summary>
        /// The first pattern requires exactly two word characters followed by eight digits. The
        /// third requires two uppercase A–Z letters somewhere, and with eight trailing digits that
        /// forces the first two characters to be A–Z. So "AB12345678" passes and "ab12345678"
        /// fails.
        /// </summary>
        private static bool IsValidHostId(string input)
        {
            bool result = System.Text.RegularExpressions.Regex.IsMatch(input, "^\\w{2}\\d{8}$") &&
                        System.Text.RegularExpressions.Regex.IsMatch(input, "(.*[0-9]){8}") &&
                        System.Text.RegularExpressions.Regex.IsMatch(input, "(.*[A-Z]){2}");

            return result;
        }
    }
}
