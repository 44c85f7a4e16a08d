/*
 * Common base of the wizard pages. Each page gets the shared CoreReplModel and supplies its titles
 * and an IsValid check that the wizard calls before moving forward. IsCurrentPage is set by the
 * wizard as it changes pages.
 */
using System.ComponentModel;
using Keysight.ModularInstruments.Common.Sfp.Dialogs.HardwareServiceWizard.Models;

namespace Keysight.ModularInstruments.Common.Sfp.Dialogs.HardwareServiceWizard.ViewModels
{
    public abstract class WizardPageViewModelBase : CommonProperties
    {
        private readonly CoreReplModel mCoreRepl;
        private bool mIsCurrentPage;

        public abstract string DisplayName { get; }
        public abstract string PageHeaderDisplayName { get; }

        internal abstract bool IsValid();

        protected WizardPageViewModelBase(CoreReplModel coreRepl)
        {
            mCoreRepl = coreRepl;
        }

        #region CoreReplacement Model Data
        public CoreReplModel CoreReplacement
        {
            get { return mCoreRepl; }
        }

        public bool IsCurrentPage
        {
            get
            {
                return mIsCurrentPage;
            }
            set
            {
                // Returns early on an unchanged value, so a notification is raised only on a real
                // change.
                if (value == mIsCurrentPage)
                {
                    return;
                }
                mIsCurrentPage = value;
                OnPropertyChanged("IsCurrentPage");
            }
        }
        #endregion
    }
}
