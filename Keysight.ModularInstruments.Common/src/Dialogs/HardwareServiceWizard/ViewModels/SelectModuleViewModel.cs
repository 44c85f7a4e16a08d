using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Keysight.ModularInstruments.Common.Sfp.Dialogs.HardwareServiceWizard.Models;

namespace Keysight.ModularInstruments.Common.Sfp.Dialogs.HardwareServiceWizard.ViewModels
{
    public class SelectModuleViewModel : WizardPageViewModelBase
    {
        private bool mBShowAll;
        private ModuleItemInfo mSelectedModule;
        private readonly CoreReplModel mCoreReplData;
        private readonly ObservableCollection<ModuleItemInfo> mModules =
            new ObservableCollection<ModuleItemInfo>();

        public SelectModuleViewModel(CoreReplModel coreRepl)
            : base(coreRepl)
        {
            mCoreReplData = coreRepl;
            foreach (var modItem in coreRepl.Modules)
            {
                mModules.Add(modItem);
            }
            // Initially shows only modules flagged for license update.
            FilterModulesList(!mBShowAll);
        }

        public bool ShowAllModels
        {
            get { return mBShowAll; }
            set
            {
                mBShowAll = value;
                FilterModulesList(!mBShowAll);
                OnPropertyChanged("ShowAllModels");
            }
        }

        public ModuleItemInfo SelectedModule
        {
            get { return mSelectedModule; }
            set
            {
                mSelectedModule = value;
                OnPropertyChanged("SelectedModule");
                // Clearing the selection clears the model's status message; the model ignores the
                // null selection.
                if (value == null)
                {
                    mCoreReplData.SelectedModule = null;
                    mCoreReplData.StatusMessage = string.Empty;
                }
            }
        }

        public override string DisplayName
        {
            get { return "Select Module"; }
        }

        public override string PageHeaderDisplayName
        {
            get { return "Select a Module"; }
        }

        internal override bool IsValid()
        {
            //this is covering user not selecting anything and then pressing next
            if (SelectedModule == null) // no item selected here
            {
                // if a selection was lost and we are going back to select another, use our saved value
                if (mCoreReplData.IsBacktoSelectPage && mCoreReplData.SelectedModule != null)
                {
                    SelectedModule = mCoreReplData.SelectedModule;
                    mCoreReplData.StatusMessage = string.Format("Selected Module: {0}", SelectedModule.ModuleName);
                    mCoreReplData.ModuleNumber = SelectedModule.ModuleName;
                    return true;
                }

                // With nothing to restore, entered serials and status are wiped.
                mCoreReplData.EraseCachedData();
                return false;
            }

            // set a selected module if none has been set, but should be remembered in the case of back being selected later in the Repl process
            if (mCoreReplData.SelectedModule == null)
            {
                mCoreReplData.SelectedModule = SelectedModule;
                mCoreReplData.StatusMessage = string.Format("Selected Module: {0}", SelectedModule.ModuleName);
                mCoreReplData.ModuleNumber = SelectedModule.ModuleName;
                return true;
            }
            // otherwise check to make sure the selected item isn't different than the saved item.
            // if it is?  erase the caches
            if (!mCoreReplData.ModuleNumber.Equals(SelectedModule.ModuleName))
            {
                mCoreReplData.EraseCachedData();
            }
            //either way set the newly selected module and go to next
            mCoreReplData.SelectedModule = SelectedModule;
            mCoreReplData.StatusMessage = string.Format("Selected Module: {0}", SelectedModule.ModuleName);
            mCoreReplData.ModuleNumber = SelectedModule.ModuleName;
            return true;
        }

        #region modules

        public ObservableCollection<ModuleItemInfo> ModulesList
        {
            get { return mModules; }
        }

        protected void FilterModulesList(bool bOnlyReplace)
        {
            // The list is rebuilt in place so the bound ObservableCollection keeps its identity.
            mModules.Clear();

            // add or not based on the checkbox value
            foreach (var modItem in mCoreReplData.Modules)
            {
                if (bOnlyReplace)
                {
                    if (modItem.LicenseUpdate)
                    {
                        mModules.Add(modItem);
                    }
                }
                else
                {
                    mModules.Add(modItem);
                }
            }
        }

        #endregion modules
    }
}
