/*
 * Holds the shared state of the core replacement wizard. One instance is handed to every page view
 * model, and each page reads and writes its serial numbers, host identifier parts and flags as the
 * user moves through the pages. Only StatusMessage raises a change notification; the other
 * properties are plain. Selecting a module derives the host identifier fields from it.
 */
using System;
using System.Collections.Generic;

namespace Keysight.ModularInstruments.Common.Sfp.Dialogs.HardwareServiceWizard.Models
{
    public class CoreReplModel : CommonProperties
    {
        private string mStatusMessage;
        private ModuleItemInfo mSelectedModule;
        private readonly List<ModuleItemInfo> mModules;
        
        public CoreReplModel(IHardwareServiceWrapper driver, List<ModuleItemInfo> modules)
        {
            Driver = driver;
            mModules = modules;
        }

        public string StatusMessage
        {
            get
            {
                return mStatusMessage;
            }
            set
            {
                mStatusMessage = value;
                OnPropertyChanged("StatusMessage");
            }
        }
                
        public string ManufacturingNumber { get; set; }
        public string OldSerialNumber { get; set; }
        public string NewSerialNumber { get; set; }
        public string ReSerialNumber { get; set; }
        public string ModuleNumber { get; set; }
        public string HostIdentifier { get; set; }
        public string HostIdMachinePart { set; get; }
        public string HostIdPcPart { get; set; }
        public bool IsLicenseInstalled { get; set; }
        public IHardwareServiceWrapper Driver { get; set; }

        public ModuleItemInfo SelectedModule
        {
            get
            {
                return mSelectedModule;
            }
            // Null assignments are ignored, so the previous module stays selected, including when
            // EraseCachedData assigns null. If the module already carries a new serial number, it
            // is treated as licensed and that number is copied into both serial fields. The
            // model's NewSerialNumber is then written back to the module.
            set
            {
                if (value != null)
                {
                    mSelectedModule = value;
                    if (!string.IsNullOrEmpty(mSelectedModule.NewSerialNumber))
                    {
                        IsLicenseInstalled = true;
                        NewSerialNumber = mSelectedModule.NewSerialNumber;
                        ReSerialNumber = mSelectedModule.NewSerialNumber;
                    }
                    mSelectedModule.NewSerialNumber = NewSerialNumber;
                    HostIdentifier = mSelectedModule.HostIdentifier + ManufacturingNumber;

                    // A host identifier of "PC1,MACH2" gives PcPart "PC1" and MachinePart "MACH2";
                    // without a comma, MachinePart keeps its earlier value.
                    var hostIdSplit = SelectedModule.HostIdentifier.Split(',');
                    HostIdPcPart = hostIdSplit[0];
                    if (hostIdSplit.Length > 1)
                    {
                        HostIdMachinePart = hostIdSplit[1];
                    }
                }
            }
        }

        public bool IsBacktoSelectPage { get; set; }
        public bool IsWriteSuccess { get; set; }

        public List<ModuleItemInfo> Modules
        {
            get { return mModules; }
        }

        /// <summary>
        /// Resets the license flag, both entered serials and the status, but SelectedModule stays
        /// because null is ignored, and ManufacturingNumber, OldSerialNumber and the host fields
        /// are untouched.
        /// </summary>
        public void EraseCachedData()
        {
            IsLicenseInstalled = false;
            NewSerialNumber = String.Empty;
            ReSerialNumber = String.Empty;
            SelectedModule = null;
            StatusMessage = String.Empty;
        }
    }
}
