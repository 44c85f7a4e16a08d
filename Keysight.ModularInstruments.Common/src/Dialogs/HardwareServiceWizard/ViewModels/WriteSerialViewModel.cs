using System.ComponentModel;
using System.Security.Principal;
using Keysight.ModularInstruments.Common.Sfp.Dialogs.HardwareServiceWizard.Models;
using Keysight.ModularInstruments.Common.Sfp.Properties;

namespace Keysight.ModularInstruments.Common.Sfp.Dialogs.HardwareServiceWizard.ViewModels
{
    /// <summary>
    /// The last wizard page: once it is shown it writes the new serial number to the selected
    /// module through the driver and reports the result; Finish is enabled after a successful
    /// write.
    /// </summary>
    public class WriteSerialViewModel : WizardPageViewModelBase
    {
        private readonly CoreReplModel mCoreReplData;

        public WriteSerialViewModel(CoreReplModel coreRepl)
            : base(coreRepl)
        {
            mCoreReplData = coreRepl;
            PropertyChanged += OnCurrentPageChanged;
        }

        public override string DisplayName
        {
            get { return "Write Serial Number"; }
        }

        public override string PageHeaderDisplayName
        {
            get { return Resources.WritePageText; }
        }

        internal override bool IsValid()
        {
            return mCoreReplData.IsWriteSuccess;
        }

        /// <summary>
        /// Writes only when this page becomes current and no write has succeeded yet. Returning to
        /// the page after a success does not write again, but returning after a failure tries
        /// again.
        /// </summary>
        private void OnCurrentPageChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsCurrentPage" && IsCurrentPage && !mCoreReplData.IsWriteSuccess)
            {
                WriteSerialNumber();
            }
        }

        private void WriteSerialNumber()
        {
            string model = mCoreReplData.SelectedModule.ModuleName;
            mCoreReplData.IsWriteSuccess = mCoreReplData.Driver.WriteSerialNumber(model, mCoreReplData.NewSerialNumber, mCoreReplData.OldSerialNumber);
            if (mCoreReplData.IsWriteSuccess)
            {
                mCoreReplData.StatusMessage = string.Format(Resources.MessageUpdatedSerialNumber, model, mCoreReplData.NewSerialNumber);
            }
            else
            {
                // The administrator hint is added only when the write failed and the user is not
                // in the Administrators role.
                bool isAdmin = new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
                mCoreReplData.StatusMessage = "Unable to write the serial number." + (isAdmin ? string.Empty : " " + Resources.NotRunningAsAdmin);
            }
        }
    }
}
