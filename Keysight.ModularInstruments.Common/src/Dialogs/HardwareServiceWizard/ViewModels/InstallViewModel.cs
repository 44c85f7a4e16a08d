/*
 * Wizard page that checks whether a replacement license is present for the selected module and,
 * when a license manager application is found in the registry, lets the user launch it. Ticking
 * LicenseInstalled restarts the licensing service through the shared driver and validates the
 * license against the new serial and manufacturing numbers. The outcome is recorded in
 * LicenseDetected and in the shared status message. IsValid lets the wizard move on only after a
 * license was detected.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using Keysight.ModularInstruments.Common.Sfp.Dialogs.HardwareServiceWizard.Models;
using Microsoft.Win32;

namespace Keysight.ModularInstruments.Common.Sfp.Dialogs.HardwareServiceWizard.ViewModels
{
    public class InstallViewModel : WizardPageViewModelBase
    {
        private readonly CoreReplModel mCoreReplData;
        private RelayCommand mAlmCommand;
        private string mAlmPath = "";

        public InstallViewModel(CoreReplModel coreRepl)
            : base(coreRepl)
        {
            mCoreReplData = coreRepl;
        }

        #region PageHeader

        public override string DisplayName
        {
            get { return "Install License"; }
        }

        public override string PageHeaderDisplayName
        {
            get { return "Install License"; }
        }

        public bool LicenseDetected { get; set; }
        #endregion PageHeader

        /// <summary>
        /// Backed by the shared model flag, which serial number edits on the earlier page reset to
        /// false.
        /// </summary>
        public bool LicenseInstalled
        {
            get
            {
                return mCoreReplData.IsLicenseInstalled;
            }
            set
            {
                // Only a true value contacts the driver; both calls run synchronously between
                // setting IsBusy and clearing it. Unticking just stores false.
                if (value)
                {
                    IsBusy = true;
                    mCoreReplData.Driver.RestartLicensingService(mCoreReplData.SelectedModule.ModuleName);
                    LicenseDetected = mCoreReplData.Driver.ValidateCoreReplacementLicense(
                            mCoreReplData.SelectedModule.ModuleName,
                            mCoreReplData.NewSerialNumber,
                            mCoreReplData.ManufacturingNumber);
                    
                    if (LicenseDetected)
                    {
                        mCoreReplData.StatusMessage = "License found, click next to proceed";
                    }
                    else
                    {
                        mCoreReplData.StatusMessage = "Unable to detect valid license";
                    }
                    IsBusy = false;
                }
                mCoreReplData.IsLicenseInstalled = value;
                OnPropertyChanged("LicenseInstalled");
            }
        }

        /// <summary>
        /// If the box is ticked but no license was found, it is unticked so the user must check
        /// again; setting false makes no driver calls.
        /// </summary>
        internal override bool IsValid()
        {
            if (LicenseInstalled && !LicenseDetected)
            {
                LicenseInstalled = false;
            }
            return LicenseDetected;
        }

        #region Commands

        public ICommand KeysightLicMgrCommand
        {
            get
            {
                return mAlmCommand ?? (mAlmCommand =
                    new RelayCommand(KeysightLicManager, () => CanKeysightLicMgr));
            }
        }

        /// <summary>
        /// Probes four registry locations in order and uses the first key that exists. The
        /// executable path comes from LicenseManagerExe, or else from InstallLocation joined with
        /// the exe name, and it is cleared if the file does not exist. The result is cached in
        /// mAlmPath for KeysightLicManager; when no key exists, the earlier cached path is kept.
        /// </summary>
        private bool CanKeysightLicMgr
        {
            get
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\Keysight\\License Manager", false);
                if (key == null)
                {
                    key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Keysight\\License Manager", false);
                }
                if (key == null)
                {
                    key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\Agilent\\License Manager", false);
                }
                if (key == null)
                {
                    key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Agilent\\License Manager", false);
                }
                if (key != null)
                {
                    String val = key.GetValue("LicenseManagerExe", "") as string;
                    if (String.IsNullOrEmpty(val))
                    {
                        String locVal = key.GetValue("InstallLocation", "") as string;

                        if (!String.IsNullOrEmpty(locVal))
                        {
                            val = Path.Combine(locVal, "Agilent License Manager.exe");
                        }
                    }
                    if (String.IsNullOrEmpty(val) || !File.Exists(val))
                        val = "";
                    mAlmPath = val;
                    key.Close();
                }
                return !String.IsNullOrEmpty(mAlmPath);
            }
        }

        /// <summary>
        /// Does nothing when no path was found; a launch failure is reported rather than thrown.
        /// </summary>
        private void KeysightLicManager()
        {
            if (!String.IsNullOrEmpty(mAlmPath))
            {
                try
                {
                    Process.Start(mAlmPath);
                }
                catch (Exception ex)
                {
                    ErrorReporter.ReportError(ex);
                }
            }
        }

        #endregion Commands
    }
    }
