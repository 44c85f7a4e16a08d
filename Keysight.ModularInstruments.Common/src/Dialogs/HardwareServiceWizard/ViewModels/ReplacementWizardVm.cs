/*
 * Drives the five-page core replacement wizard. It builds one shared CoreReplModel, creates the
 * page view models around it on first access to Pages, and moves CurrentPage back and forth
 * through commands. Moving forward asks the current page's IsValid, which in these pages writes
 * status messages and copies data into the shared model. Leaving the last page, or cancelling,
 * raises RequestClose for the hosting view to handle.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Keysight.ModularInstruments.Common.Sfp.Dialogs.HardwareServiceWizard.Models;

namespace Keysight.ModularInstruments.Common.Sfp.Dialogs.HardwareServiceWizard.ViewModels
{
    public class ReplacementWizardVm : CommonProperties
    {
        private RelayCommand mCancelCommand;
        private CoreReplModel mReplData;
        private WizardPageViewModelBase mCurrentPage;
        private RelayCommand mMoveNextCommand;
        private RelayCommand mMovePreviousCommand;
        private ReadOnlyCollection<WizardPageViewModelBase> mPages;

        public ReplacementWizardVm(IHardwareServiceWrapper driver, List<ModuleItemInfo>modules)
        {
            // The model must exist before Pages is read, because CreatePages passes CoreReplData
            // to every page.
            mReplData = new CoreReplModel(driver, modules);
            CurrentPage = Pages[0];            
        }

        public ICommand CancelCommand
        {
            get
            {
                return mCancelCommand ?? (mCancelCommand =
                    new RelayCommand(() => CancelWizardCommand(), () => CanCancelCommand));
            }
        }

        /// <summary>
        /// Cancel is disabled only on the last page after a successful write; the null check covers
        /// a model already dropped by cancel.
        /// </summary>
        private bool CanCancelCommand
        {
            get
            {
                if (IsOnLastPage && mReplData != null && mReplData.IsWriteSuccess)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Drops the model before raising RequestClose, so CoreReplData is null for handlers.
        /// </summary>
        private void CancelWizardCommand()
        {
            mReplData = null;
            OnRequestClose();
        }

        public ICommand MovePreviousCommand
        {
            get
            {
                return mMovePreviousCommand ?? (mMovePreviousCommand =
                    new RelayCommand(() => MoveToPreviousPage(), () => CanMoveToPreviousPage));
            }
        }

        /// <summary>
        /// False when there is no current page, since the index is then -1.
        /// </summary>
        private bool CanMoveToPreviousPage
        {
            get { return 0 < CurrentPageIndex; }
        }

        private void MoveToPreviousPage()
        {
            if (CanMoveToPreviousPage)
            {
                CurrentPage = Pages[CurrentPageIndex - 1];
            }
        }

        public ICommand MoveNextCommand
        {
            get
            {
                return mMoveNextCommand ?? (mMoveNextCommand =
                    new RelayCommand(() => MoveToNextPage(), () => CanMoveToNextPage));
            }
        }

        /// <summary>
        /// IsValid has side effects in the pages, and it runs every time this is evaluated,
        /// including the repeat check inside MoveToNextPage.
        /// </summary>
        private bool CanMoveToNextPage
        {
            get
            {
                return CurrentPage != null && CurrentPage.IsValid();
            }
        }

        private void MoveToNextPage()
        {
            if (CanMoveToNextPage)
            {
                // On the last page, Next closes the wizard instead of moving.
                if (CurrentPageIndex < Pages.Count - 1)
                {
                    CurrentPage = Pages[CurrentPageIndex + 1];
                    return;
                }
                OnRequestClose();
            }
        }

        public CoreReplModel CoreReplData
        {
            get
            {
                return mReplData;
            }
        }

        public WizardPageViewModelBase CurrentPage
        {
            get
            {
                return mCurrentPage;
            }
            // Assigning the page already shown does nothing. Otherwise the old page is cleared and
            // the new one flagged, and IsOnLastPage is re-announced because it depends on the
            // page.
            private set
            {
                if (value == mCurrentPage)
                {
                    return;
                }

                if (mCurrentPage != null)
                    mCurrentPage.IsCurrentPage = false;

                mCurrentPage = value;

                if (mCurrentPage != null)
                    mCurrentPage.IsCurrentPage = true;

                OnPropertyChanged("CurrentPage");
                OnPropertyChanged("IsOnLastPage");
            }
        }

        public bool IsOnLastPage
        {
            get { return CurrentPageIndex == Pages.Count - 1; }
        }
        
        public ReadOnlyCollection<WizardPageViewModelBase> Pages
        {
            get
            {
                if (mPages == null)
                    CreatePages();
                return mPages;
            }
        }

        public event EventHandler RequestClose;

        /// <summary>
        /// Order matters: the page index drives navigation and IsOnLastPage, so the write-serial
        /// page must stay last.
        /// </summary>
        private void CreatePages()
        {
            var pages = new List<WizardPageViewModelBase>();

            var lp = new SelectModuleViewModel(CoreReplData);
            var sn = new SerialNumViewModel(CoreReplData);
            var rd = new RedeemViewModel(CoreReplData);
            var il = new InstallViewModel(CoreReplData);
            var ws = new WriteSerialViewModel(CoreReplData);

            pages.Add(lp);
            pages.Add(sn);
            pages.Add(rd);
            pages.Add(il);
            pages.Add(ws);

            mPages = new ReadOnlyCollection<WizardPageViewModelBase>(pages);
        }

        /// <summary>
        /// Linear search over the pages; -1 when no page is set.
        /// </summary>
        private int CurrentPageIndex
        {
            get
            {
                if (CurrentPage == null)
                {
                    return -1;
                }
                return Pages.IndexOf(CurrentPage);
            }
        }

        /// <summary>
        /// Copies the delegate to a local before the null check so an unsubscribe cannot null it
        /// between the check and the call.
        /// </summary>
        private void OnRequestClose()
        {
            EventHandler handler = RequestClose;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
