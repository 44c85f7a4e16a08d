/*
 * Loads a native chassis-control library at run time and exposes its exported functions as public
 * delegate fields. The constructor fills most fields with stub methods from IngotHelpers, so calls
 * made before a successful load land on those stubs instead of a null delegate. LoadLibrary finds
 * the library through a registry value, replaces each stub with a delegate bound to the matching
 * export, checks the library's version and fills a process-wide list of supported chassis. On top
 * of these delegates sit a logger that writes to the console or a per-process file, a cached
 * chassis search, and wrappers that fill fixed-size text buffers and tidy the native error codes.
 * Search, the chassis-list readers, the info wrappers and LogString all lock on the instance, so
 * they are serialized per object.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Reflection.Emit;


namespace ingIOLib
{
    /// <summary>
    /// One instance owns one library handle and its bound delegates. The supported-chassis list is
    /// static, so all instances share it. Instance state is guarded by lock(this), so any outside
    /// code that locks the same object also takes part in that exclusion.
    /// </summary>
    public class IngotInterface
    {
        /* Language wrapper functions defined here */
        #region Public Functions

        public IngotHelpers.ingGetDLLVersionType ingGetDLLVersion;
        /// <summary>
        /// Each delegate field starts as a stub set in the constructor and is rebound by
        /// LoadLibrary when the export exists. This field and the next get no stub, so they stay
        /// null until LoadLibrary binds them. LoadLibrary tests both for null before it uses them
        /// to build the supported-chassis list.
        /// </summary>
        public IngotHelpers.ingGetNumSupportedChassisType ingGetNumSupportedChassis;
        public IngotHelpers.ingGetSupportedChassisPIDType ingGetSupportedChassisPID;
        public IngotHelpers.ingSearchForAttachedChassisType ingSearchForAttachedChassis;
        public IngotHelpers.ingGetChassisUniqueIDType ingGetChassisUniqueID;
        public IngotHelpers.ingGetChassisInfoType ingGetChassisInfo;
        public IngotHelpers.ingGetNumPXIModulesType ingGetNumPXIModules;
        public IngotHelpers.ingGetPXIModuleInfoType ingGetPXIModuleInfo;
        public IngotHelpers.ingWriteAddressType ingWriteAddress;
        public IngotHelpers.ingReadAddressType ingReadAddress;
        public IngotHelpers.ingGetHardwareFWRevisionType ingGetHardwareFWRevision;
        public IngotHelpers.ingGetFileFWRevisionType ingGetFileFWRevision;
        public IngotHelpers.ingGetADCValueType ingGetADCValue;
        public IngotHelpers.ingGetPowerSupplyStatusType ingGetPowerSupplyStatus;
        public IngotHelpers.ingSetExt10MHzRefInputStateType ingSetExt10MHzRefInputState;
        public IngotHelpers.ingGetExt10MHzRefInputStateType ingGetExt10MHzRefInputState;
        public IngotHelpers.ingSetExt10MHzRefOutputStateType ingSetExt10MHzRefOutputState;
        public IngotHelpers.ingGetExt10MHzRefOutputStateType ingGetExt10MHzRefOutputState;
        public IngotHelpers.ingSet10MHzRefDACType ingSet10MHzRefDAC;
        public IngotHelpers.ingSetExt100MHzRefOutputStateType ingSetExt100MHzRefOutputState;
        public IngotHelpers.ingGetExt100MHzRefOutputStateType ingGetExt100MHzRefOutputState;
        public IngotHelpers.ingGetChassisModelNumberType ingGetChassisModelNumber;
        public IngotHelpers.ingSetChassisModelNumberType ingSetChassisModelNumber;
        public IngotHelpers.ingGetChassisSerialNumberType ingGetChassisSerialNumber;
        public IngotHelpers.ingSetChassisSerialNumberType ingSetChassisSerialNumber;
        public IngotHelpers.ingGetInstrumentModelNumberType ingGetInstrumentModelNumber;
        public IngotHelpers.ingSetInstrumentModelNumberType ingSetInstrumentModelNumber;
        public IngotHelpers.ingGetInstrumentSerialNumberType ingGetInstrumentSerialNumber;
        public IngotHelpers.ingSetInstrumentSerialNumberType ingSetInstrumentSerialNumber;
        public IngotHelpers.ingGetModuleIdentifierType ingGetModuleIdentifier;
        public IngotHelpers.ingSetModuleIdentifierType ingSetModuleIdentifier;
        public IngotHelpers.ingGetModuleAndSlotCountType ingGetModuleAndSlotCount;
        public IngotHelpers.ingSetModuleAndSlotCountType ingSetModuleAndSlotCount;
        public IngotHelpers.ingSaveChassisIdentifiersType ingSaveChassisIdentifiers;
        /// <summary>
        /// This field and the next also get no stub in the constructor, so calling either one
        /// before a successful LoadLibrary throws a NullReferenceException.
        /// </summary>
        public IngotHelpers.ingSetFWFileNamesType ingSetFWFileNames;
        public IngotHelpers.ingGetFWFileNamesType ingGetFWFileNames;
        public IngotHelpers.ingReBootChassisType ingReBootChassis;
        public IngotHelpers.ingUpdateFWType ingUpdateFW;
        public IngotHelpers.ingForceUpdateFWType ingForceUpdateFW;
        public IngotHelpers.ingFWUpToDateType ingFWUpToDate;
        public IngotHelpers.ingStoreLicenseDataType ingStoreLicenseData;
        public IngotHelpers.ingGetLicenseDataType ingGetLicenseData;
        public IngotHelpers.ingSetTriggerType ingSetTrigger;
        public IngotHelpers.ingGetTriggerSettingsType ingGetTriggerSettings;
        public IngotHelpers.ingGetInternalTriggerStatusType ingGetInternalTriggerStatus;
        public IngotHelpers.ingSetFanSpeedType ingSetFanSpeed;
        public IngotHelpers.ingGetFanSpeedType ingGetFanSpeed;
        public IngotHelpers.ingGetFanSpeedSettingsType ingGetFanSpeedSettings;
        public IngotHelpers.ingGetFanCountType ingGetFanCount;
        public IngotHelpers.ingSetFanPositionRegisterType ingSetFanPositionRegister;
        public IngotHelpers.ingGetFanPositionRegisterType ingGetFanPositionRegister;
        public IngotHelpers.ingGet10MHzReferenceStatusType ingGet10MHzReferenceStatus;
        public IngotHelpers.ingGetHardwareStatusType ingGetHardwareStatus;
        public IngotHelpers.ingSetChassisIdentifyType ingSetChassisIdentify;
        public IngotHelpers.ingInitializeDataStructuresType ingInitializeDataStructures;
        public IngotHelpers.ingChassisFxType ingChassisFx;
        public IngotHelpers.ingGetTempLogType ingGetTempLog;
        public IngotHelpers.ingResetTempLogType ingResetTempLog;
        public IngotHelpers.ingGetFPGAVersionType ingGetFPGAVersion;
        public IngotHelpers.ingGetChassisVersionType ingGetChassisVersion;
        public IngotHelpers.ingSetChassisBootOnPowerUpType ingSetChassisBootOnPowerUp;
        public IngotHelpers.ingGetChassisBootOnPowerUpType ingGetChassisBootOnPowerUp;
        public IngotHelpers.ingSetChassisMinimumPowerSupplyVoltageType ingSetChassisMinimumPowerSupplyVoltage;
        public IngotHelpers.ingGetChassisMinimumPowerSupplyVoltageType ingGetChassisMinimumPowerSupplyVoltage;
        #endregion


        #region Chassis Settings helper functions
        /// <summary>
        /// Turns a native or wrapper result code into a short message. Any code with no case below,
        /// including 0 and any positive value, returns the default text.
        /// </summary>
        public static string ErrorToString(int error)
        {
            // Default text that the switch returns whenever no case matches.
            string s = "No error.";
            switch (error)
            {
                case (int)ingIOLib.IngotInterface.Error.CHASSIS_NOT_FOUND: s = "Chassis not found."; break;
                case (int)ingIOLib.IngotInterface.Error.WRITE_FAILURE: s = "Write failure."; break;
                case (int)ingIOLib.IngotInterface.Error.READ_FAILURE: s = "Read failure."; break;
                case (int)ingIOLib.IngotInterface.Error.BAD_DATA: s = "Bad data."; break;
                case (int)ingIOLib.IngotInterface.Error.BAD_ADDRESS: s = "Bad address."; break;
                case (int)ingIOLib.IngotInterface.Error.PXI_MODULE_NOT_FOUND: s = "PXI module not found."; break;
                case (int)ingIOLib.IngotInterface.Error.BAD_ADC: s = "Bad ADC."; break;
                case (int)ingIOLib.IngotInterface.Error.STRING_LENGTH: s = "String length."; break;
                case (int)ingIOLib.IngotInterface.Error.USB_PROGRAMMING: s = "USB programming."; break;
                case (int)ingIOLib.IngotInterface.Error.FLASH_WRITE: s = "FLASH write."; break;
                case (int)ingIOLib.IngotInterface.Error.FLASH_READ: s = "FLASH read."; break;
                case (int)ingIOLib.IngotInterface.Error.DATA_NOT_FOUND: s = "Data not found."; break;
                case (int)ingIOLib.IngotInterface.Error.FW_PROGRAMMING: s = "FW programming."; break;
                case (int)ingIOLib.IngotInterface.Error.TRIG_NOT_FOUND: s = "Trigger not found."; break;
                case (int)ingIOLib.IngotInterface.Error.FW_FILE_NOT_FOUND: s = "Firmware file not found."; break;
                case (int)ingIOLib.IngotInterface.Error.FW_NOT_UP_TO_DATE: s = "Firmware is not up to date."; break;
                case (int)ingIOLib.IngotInterface.Error.DATA_STRUCTURE_NOT_INITIALIZED: s = "Flash data structures have not been initialized."; break;
                case (int)ingIOLib.IngotInterface.Error.FPGA_NOT_RUNNING: s = "FPGA code in backup mode.  Update FPGA FW."; break;

                // The codes from -1000 down never come from the native library. LoadLibrary
                // produces them itself when the library, its registry entry, a required export or
                // a compatible version is missing.
                case (int)ingIOLib.IngotInterface.Error.DLL_FUNCTION_NOT_FOUND: s = "DLL missing functionality."; break;
                case (int)ingIOLib.IngotInterface.Error.DLL_REVISION: s = "DLL Revision not compatible with Interface."; break;
                case (int)ingIOLib.IngotInterface.Error.DLL_NOT_FOUND: s = "IngIO.dll not found."; break;
                case (int)ingIOLib.IngotInterface.Error.DLL_REGISTRY_NOT_FOUND: s = "IngIO.dll registry not found."; break;
            }

            return s;
        }
        #endregion

        #region Helper functions
        /// <summary>
        /// Numbered from 1, so this enum has no zero member.
        /// </summary>
        public enum ADC : int
        {
            CURRENT_PXI_12 = 1,
            CURRENT_PXI_3_3 = 2,
            VOLTAGE_PXI_12 = 3,
            VOLTAGE_PXI_3_3 = 4,
            ADC_VOLTAGE_3_3 = 5,
            VOLTAGE_5 = 6,
            VOLTAGE_1_25 = 7,
            VOLTAGE_1 = 8,
            VOLTAGE_FAN = 9,
            VOLTAGE_EXT = 10,
            TEMP_CHASSIS = 11,
            TEMP_BOARD = 12,
            VOLTAGE_VCO_TUNE = 13,
        }

        /// <summary>
        /// These are character capacities for the StringBuilder buffers passed to the library.
        /// </summary>
        public enum StringSize : int
        {
            VENDOR_NAME = 256,
            /// <summary>
            /// The same capacity is used for the module board serial buffer in GetModuleInfo. The
            /// module manufacturing-number buffer there uses a literal 32 instead of a member of
            /// this enum.
            /// </summary>
            SERIAL_NUMBER = 32,
            MODEL_NUMBER = 32,
            FILE_NAME_SIZE = 256,
            USB_CONNECTION_SPEED = 256,
            /// <summary>
            /// Capacity of every buffer here that carries a chassis id. That includes the buffer
            /// the native search fills in Search and the buffers seeded with a caller's id in
            /// GetChassisInfo and GetModuleInfo.
            /// </summary>
            UNIQUE_ID = 17,
            DEVICE_PATH = 2048,
            REVISION = 16,
        }

        /// <summary>
        /// Four members numbered from zero.
        /// </summary>
        public enum FWFileType : int
        {
            EZUSB = 0,
            NIOS = 1,
            FPGA = 2,
            BACKUP = 3,
        }

        /// <summary>
        /// Thirteen members with consecutive values from 0 to 12. The eight PXI lines take 0
        /// through 7.
        /// </summary>
        public enum Trigger : int
        {
            PXI_TRIG0 = 0,
            PXI_TRIG1 = 1,
            PXI_TRIG2 = 2,
            PXI_TRIG3 = 3,
            PXI_TRIG4 = 4,
            PXI_TRIG5 = 5,
            PXI_TRIG6 = 6,
            PXI_TRIG7 = 7,
            TRIG_1 = 8,
            TRIG_2 = 9,
            TRIG_IN = 10,
            TRIG_OUT = 11,
            TRIG_DISABLE = 12,
        }
        /// <summary>
        /// LoadLibrary accepts a library of this major version whose minor and build are at least
        /// these.
        /// </summary>
        public enum MinimuDLLRevision : int
        {
            /// <summary>
            /// The library's major number must equal this exactly, while minor and build only have
            /// to reach their values.
            /// </summary>
            MAJOR = 0,
            MINOR = 1,
            BUILD = 1
        }

        #endregion

        #region Error handling
        /// <summary>
        /// Zero means success. Codes -1 through -20 come from the native calls, which return plain
        /// ints that this class compares against these members through casts. Codes -1000 through
        /// -1003 come only from LoadLibrary.
        /// </summary>
        public enum Error : int
        {
            NONE = 0,
            CHASSIS_NOT_FOUND = -1,
            WRITE_FAILURE = -2,
            READ_FAILURE = -3,
            BAD_DATA = -4,
            BAD_ADDRESS = -5,
            PXI_MODULE_NOT_FOUND = -6,
            BAD_ADC = -7,
            STRING_LENGTH = -8,
            USB_PROGRAMMING = -9,
            FLASH_WRITE = -10,
            FLASH_READ = -11,
            DATA_NOT_FOUND = -12,
            FW_PROGRAMMING = -13,
            TRIG_NOT_FOUND = -14,
            FW_FILE_NOT_FOUND = -15,
            FW_NOT_UP_TO_DATE = -16,
            DATA_STRUCTURE_NOT_INITIALIZED = -17,
            FPGA_NOT_RUNNING = -18,
            CHASSIS_CONFIGURATION = -19,
            DATA_BUFFER_TOO_SMALL = -20,

            DLL_FUNCTION_NOT_FOUND = -1000,
            DLL_REVISION = -1001,
            DLL_NOT_FOUND = -1002,
            DLL_REGISTRY_NOT_FOUND = -1003,
        }
        #endregion

        /// <summary>
        /// Handle of the loaded library. It is IntPtr.Zero until LoadLibrary succeeds, and the
        /// finalizer passes it to FreeLibrary.
        /// </summary>
        IntPtr m_pDLL;

        /// <summary>
        /// Order of checks: registry path, then load, then bind every export, then fill the
        /// supported-chassis list, then report. A version mismatch takes precedence over missing
        /// exports in the result. Every export is still attempted, so a library that lacks some
        /// functions leaves the rest usable. Any field whose export was not found keeps whatever it
        /// held before, usually the constructor's stub.
        /// </summary>
        public Error LoadLibrary(bool bLoadLocalDLLFirst = false)
        {
            // Machine-wide registry key whose IngotLibraryPath value holds the full path of the
            // library.
            var sKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Keysight\RemotePxi\USBPxi\CurrentVersion";
            // Registry.GetValue returns null when the key is absent and the supplied "" when only
            // the value is absent. The emptiness test below handles both cases.
            var sVal = (string)Microsoft.Win32.Registry.GetValue(sKey, "IngotLibraryPath", "");

            // The registry value is required even when the caller asks for a local load first.
            // Without it the method returns before attempting any load.
            if (string.IsNullOrEmpty(sVal))
                return Error.DLL_REGISTRY_NOT_FOUND;
            // A bare file name makes Windows use its normal DLL search order, so a copy beside the
            // application or on the path is tried first.
            if (bLoadLocalDLLFirst)
                m_pDLL = NativeMethods.LoadLibrary("IngIO.dll");
            // Falls back to the registry path when the local attempt failed or was not requested.
            // If an earlier call had already loaded a handle and the local load was not requested,
            // that handle is kept and the registry path is not loaded again.
            if(m_pDLL == IntPtr.Zero)
                m_pDLL = NativeMethods.LoadLibrary(sVal);
            // Neither load produced a handle. All delegates keep their constructor stubs, and the
            // supported-chassis list is not touched.
            if (m_pDLL == IntPtr.Zero)
                return Error.DLL_NOT_FOUND;

            // Two separate flags let binding continue past a failure. The final result can then
            // still tell a version problem apart from missing exports.
            bool bAllOk = true;
            bool bRevisionMismatch = false;
            // The version export is bound first so that the version check below runs before any
            // other delegate is replaced.
            IntPtr pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetDLLVersion");
            uint major, minor, build, revision;
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            {
                ingGetDLLVersion = (IngotHelpers.ingGetDLLVersionType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetDLLVersionType));
                // Zeroing the outputs means that a version function which fails also reads as
                // version 0.0.0, which the build test below rejects anyway.
                major=minor=build=revision=0;
                int ret = ingGetDLLVersion.Invoke(out major, out minor, out build, out revision);

                // Minor and build are each compared against their own minimum. Version 0.1.5
                // passes. Version 0.2.0 fails because its build 0 is below 1. Version 1.1.1 fails
                // because the major number differs. A nonzero return code also counts as a
                // mismatch.
                if (ret != 0 || major != (uint)MinimuDLLRevision.MAJOR || minor < (uint)MinimuDLLRevision.MINOR || build < (uint)MinimuDLLRevision.BUILD)
                    bRevisionMismatch = true;
            }

            // Every block from here on follows the same pattern. A zero address only clears
            // bAllOk. Otherwise the function pointer is wrapped in a delegate of the field's own
            // IngotHelpers type, which must match the export's native signature.
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetNumSupportedChassis");

            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetNumSupportedChassis = (IngotHelpers.ingGetNumSupportedChassisType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetNumSupportedChassisType));
         
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetSupportedChassisPID");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetSupportedChassisPID = (IngotHelpers.ingGetSupportedChassisPIDType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetSupportedChassisPIDType));

            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingSearchForAttachedChassis");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingSearchForAttachedChassis = (IngotHelpers.ingSearchForAttachedChassisType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingSearchForAttachedChassisType));

            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetChassisUniqueID");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetChassisUniqueID = (IngotHelpers.ingGetChassisUniqueIDType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetChassisUniqueIDType));

            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetChassisInfo");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetChassisInfo = (IngotHelpers.ingGetChassisInfoType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetChassisInfoType));

            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetNumPXIModules");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetNumPXIModules = (IngotHelpers.ingGetNumPXIModulesType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetNumPXIModulesType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetPXIModuleInfo");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetPXIModuleInfo = (IngotHelpers.ingGetPXIModuleInfoType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetPXIModuleInfoType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingWriteAddress");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingWriteAddress = (IngotHelpers.ingWriteAddressType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingWriteAddressType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingReadAddress");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingReadAddress = (IngotHelpers.ingReadAddressType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingReadAddressType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetHardwareFWRevision");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetHardwareFWRevision = (IngotHelpers.ingGetHardwareFWRevisionType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetHardwareFWRevisionType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetFileFWRevision");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetFileFWRevision = (IngotHelpers.ingGetFileFWRevisionType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetFileFWRevisionType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetADCValue");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetADCValue = (IngotHelpers.ingGetADCValueType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetADCValueType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetPowerSupplyStatus");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetPowerSupplyStatus = (IngotHelpers.ingGetPowerSupplyStatusType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetPowerSupplyStatusType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingSetExt10MHzRefInputState");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingSetExt10MHzRefInputState = (IngotHelpers.ingSetExt10MHzRefInputStateType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingSetExt10MHzRefInputStateType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetExt10MHzRefInputState");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetExt10MHzRefInputState = (IngotHelpers.ingGetExt10MHzRefInputStateType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetExt10MHzRefInputStateType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingSetExt10MHzRefOutputState");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingSetExt10MHzRefOutputState = (IngotHelpers.ingSetExt10MHzRefOutputStateType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingSetExt10MHzRefOutputStateType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetExt10MHzRefOutputState");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetExt10MHzRefOutputState = (IngotHelpers.ingGetExt10MHzRefOutputStateType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetExt10MHzRefOutputStateType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingSet10MHzRefDAC");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingSet10MHzRefDAC = (IngotHelpers.ingSet10MHzRefDACType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingSet10MHzRefDACType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingSetExt100MHzRefOutputState");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingSetExt100MHzRefOutputState = (IngotHelpers.ingSetExt100MHzRefOutputStateType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingSetExt100MHzRefOutputStateType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetExt100MHzRefOutputState");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetExt100MHzRefOutputState = (IngotHelpers.ingGetExt100MHzRefOutputStateType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetExt100MHzRefOutputStateType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetChassisModelNumber");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetChassisModelNumber = (IngotHelpers.ingGetChassisModelNumberType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetChassisModelNumberType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingSetChassisModelNumber");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingSetChassisModelNumber = (IngotHelpers.ingSetChassisModelNumberType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingSetChassisModelNumberType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetChassisSerialNumber");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetChassisSerialNumber = (IngotHelpers.ingGetChassisSerialNumberType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetChassisSerialNumberType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingSetChassisSerialNumber");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingSetChassisSerialNumber = (IngotHelpers.ingSetChassisSerialNumberType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingSetChassisSerialNumberType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetInstrumentModelNumber");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetInstrumentModelNumber = (IngotHelpers.ingGetInstrumentModelNumberType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetInstrumentModelNumberType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingSetInstrumentModelNumber");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingSetInstrumentModelNumber = (IngotHelpers.ingSetInstrumentModelNumberType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingSetInstrumentModelNumberType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetInstrumentSerialNumber");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetInstrumentSerialNumber = (IngotHelpers.ingGetInstrumentSerialNumberType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetInstrumentSerialNumberType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingSetInstrumentSerialNumber");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingSetInstrumentSerialNumber = (IngotHelpers.ingSetInstrumentSerialNumberType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingSetInstrumentSerialNumberType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetModuleIdentifier");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetModuleIdentifier = (IngotHelpers.ingGetModuleIdentifierType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetModuleIdentifierType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingSetModuleIdentifier");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingSetModuleIdentifier = (IngotHelpers.ingSetModuleIdentifierType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingSetModuleIdentifierType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetModuleAndSlotCount");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetModuleAndSlotCount = (IngotHelpers.ingGetModuleAndSlotCountType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetModuleAndSlotCountType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingSetModuleAndSlotCount");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingSetModuleAndSlotCount = (IngotHelpers.ingSetModuleAndSlotCountType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingSetModuleAndSlotCountType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingSaveChassisIdentifiers");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingSaveChassisIdentifiers = (IngotHelpers.ingSaveChassisIdentifiersType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingSaveChassisIdentifiersType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingSetFWFileNames");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingSetFWFileNames = (IngotHelpers.ingSetFWFileNamesType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingSetFWFileNamesType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetFWFileNames");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetFWFileNames = (IngotHelpers.ingGetFWFileNamesType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetFWFileNamesType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingReBootChassis");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingReBootChassis = (IngotHelpers.ingReBootChassisType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingReBootChassisType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingUpdateFW");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingUpdateFW = (IngotHelpers.ingUpdateFWType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingUpdateFWType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingForceUpdateFW");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingForceUpdateFW = (IngotHelpers.ingForceUpdateFWType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingForceUpdateFWType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingFWUpToDate");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingFWUpToDate = (IngotHelpers.ingFWUpToDateType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingFWUpToDateType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingStoreLicenseData");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingStoreLicenseData = (IngotHelpers.ingStoreLicenseDataType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingStoreLicenseDataType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetLicenseData");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetLicenseData = (IngotHelpers.ingGetLicenseDataType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetLicenseDataType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingSetTrigger");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingSetTrigger = (IngotHelpers.ingSetTriggerType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingSetTriggerType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetTriggerSettings");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetTriggerSettings = (IngotHelpers.ingGetTriggerSettingsType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetTriggerSettingsType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetInternalTriggerStatus");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetInternalTriggerStatus = (IngotHelpers.ingGetInternalTriggerStatusType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetInternalTriggerStatusType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingSetFanSpeed");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingSetFanSpeed = (IngotHelpers.ingSetFanSpeedType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingSetFanSpeedType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetFanSpeed");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetFanSpeed = (IngotHelpers.ingGetFanSpeedType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetFanSpeedType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetFanCount");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetFanCount = (IngotHelpers.ingGetFanCountType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetFanCountType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingSetFanPositionRegister");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingSetFanPositionRegister = (IngotHelpers.ingSetFanPositionRegisterType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingSetFanPositionRegisterType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetFanPositionRegister");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetFanPositionRegister = (IngotHelpers.ingGetFanPositionRegisterType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetFanPositionRegisterType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetFanSpeedSettings");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetFanSpeedSettings = (IngotHelpers.ingGetFanSpeedSettingsType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetFanSpeedSettingsType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGet10MHzReferenceStatus");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGet10MHzReferenceStatus = (IngotHelpers.ingGet10MHzReferenceStatusType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGet10MHzReferenceStatusType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetHardwareStatus");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetHardwareStatus = (IngotHelpers.ingGetHardwareStatusType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetHardwareStatusType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingSetChassisIdentify");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingSetChassisIdentify = (IngotHelpers.ingSetChassisIdentifyType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingSetChassisIdentifyType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingInitializeDataStructures");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingInitializeDataStructures = (IngotHelpers.ingInitializeDataStructuresType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingInitializeDataStructuresType));
                
            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingChassisFx");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingChassisFx = (IngotHelpers.ingChassisFxType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingChassisFxType));

            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetTempLog");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetTempLog = (IngotHelpers.ingGetTempLogType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetTempLogType));

            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingResetTempLog");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingResetTempLog = (IngotHelpers.ingResetTempLogType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingResetTempLogType));

            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetFPGAVersion");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetFPGAVersion = (IngotHelpers.ingGetFPGAVersionType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetFPGAVersionType));

            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetChassisVersion");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetChassisVersion = (IngotHelpers.ingGetChassisVersionType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetChassisVersionType));

            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingSetChassisBootOnPowerUp");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingSetChassisBootOnPowerUp = (IngotHelpers.ingSetChassisBootOnPowerUpType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingSetChassisBootOnPowerUpType));

            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetChassisBootOnPowerUp");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetChassisBootOnPowerUp = (IngotHelpers.ingGetChassisBootOnPowerUpType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetChassisBootOnPowerUpType));

            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingSetChassisMinimumPowerSupplyVoltage");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingSetChassisMinimumPowerSupplyVoltage = (IngotHelpers.ingSetChassisMinimumPowerSupplyVoltageType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingSetChassisMinimumPowerSupplyVoltageType));

            pFunction = NativeMethods.GetProcAddress(m_pDLL, "ingGetChassisMinimumPowerSupplyVoltage");
            if (pFunction == IntPtr.Zero) bAllOk = false; else
            ingGetChassisMinimumPowerSupplyVoltage = (IngotHelpers.ingGetChassisMinimumPowerSupplyVoltageType)Marshal.GetDelegateForFunctionPointer(pFunction, typeof(IngotHelpers.ingGetChassisMinimumPowerSupplyVoltageType));


            // The list is static, so one process fills it once, from whichever instance loads
            // first. If the library reports zero chassis, the list stays empty and a later
            // LoadLibrary call tries again.
            if (s_supported_chassis.Count == 0)
            {
                // These two fields have no constructor stubs, so null here means their exports
                // were not found.
                if (ingGetNumSupportedChassis != null && ingGetSupportedChassisPID != null)
                {
                    uint num_chassis = 0;
                    uint cur_pid = 0;
                    // num_chassis starts at 0, so if the native call leaves it unchanged the loop
                    // adds nothing. The call's return code is not checked.
                    ingGetNumSupportedChassis(out num_chassis);
                    // Indices run from 0 to num_chassis - 1. For example, a count of 3 queries
                    // indices 0, 1 and 2.
                    for (uint I = 0; I < num_chassis; I++)
                    {
                        cur_pid = 0;
                        ingGetSupportedChassisPID(I, out cur_pid);
                        // Each entry pairs the fixed vendor value with the product id reported for
                        // that index. CheckChassisConfiguration later matches device paths against
                        // these pairs.
                        s_supported_chassis.Add(new ChassisIdentification(0x2A8Du, cur_pid));
                    }
                }
            }

            
            // A version mismatch is reported even when every export was bound. Success requires
            // both flags to be clear.
            if (bRevisionMismatch)
                return Error.DLL_REVISION;
            if (bAllOk)
                return Error.NONE;
            return Error.DLL_FUNCTION_NOT_FOUND;
        }

        /// <summary>
        /// Reports the same minimum version values that LoadLibrary checks against, so callers can
        /// show what the wrapper requires.
        /// </summary>
        public void ingGetMinimumDLLVersion(out uint Major, out uint Minor, out uint Rev)
        {
            Major = (uint)MinimuDLLRevision.MAJOR;
            Minor = (uint)MinimuDLLRevision.MINOR;
            Rev   = (uint)MinimuDLLRevision.BUILD;
        }
        /// <summary>
        /// Every delegate except four (the supported-chassis count and PID, and the firmware
        /// file-name setter and getter) is pointed at the IngotHelpers stub whose name ends in
        /// NoDLL. Calls on those fields before a successful LoadLibrary therefore reach a stub
        /// instead of a null delegate.
        /// </summary>
        public IngotInterface(bool bEnableConsoleLogging = false)
        {
            // The setter turns this flag into the PID mode value: 0 for console logging, -1 for
            // logging off.
            EnableConsoleLogging = bEnableConsoleLogging;
            ingGetDLLVersion = IngotHelpers.ingGetDLLVersionNoDLL;
            ingSearchForAttachedChassis = IngotHelpers.ingSearchForAttachedChassisNoDLL;
            ingGetChassisUniqueID = IngotHelpers.ingGetChassisUniqueIDNoDLL;
            ingGetChassisInfo = IngotHelpers.ingGetChassisInfoNoDLL;
            ingGetNumPXIModules = IngotHelpers.ingGetNumPXIModulesNoDLL;
            ingGetPXIModuleInfo = IngotHelpers.ingGetPXIModuleInfoNoDLL;
            ingWriteAddress = IngotHelpers.ingWriteAddressNoDLL;
            ingReadAddress = IngotHelpers.ingReadAddressNoDLL;
            ingGetHardwareFWRevision = IngotHelpers.ingGetHardwareFWRevisionNoDLL;
            ingGetFileFWRevision = IngotHelpers.ingGetFileFWRevisionNoDLL;
            ingGetADCValue = IngotHelpers.ingGetADCValueNoDLL;
            ingGetPowerSupplyStatus = IngotHelpers.ingGetPowerSupplyStatusNoDLL;
            ingSetExt10MHzRefInputState = IngotHelpers.ingSetExt10MHzRefInputStateNoDLL;
            ingGetExt10MHzRefInputState = IngotHelpers.ingGetExt10MHzRefInputStateNoDLL;
            ingSetExt10MHzRefOutputState = IngotHelpers.ingSetExt10MHzRefOutputStateNoDLL;
            ingGetExt10MHzRefOutputState = IngotHelpers.ingGetExt10MHzRefOuputStateNoDLL;
            ingSet10MHzRefDAC = IngotHelpers.ingSet10MHzRefDACNoDLL;
            ingSetExt100MHzRefOutputState = IngotHelpers.ingSetExt100MHzRefOutputStateNoDLL;
            ingGetExt100MHzRefOutputState = IngotHelpers.ingGetExt100MHzRefOuputStateNoDLL;
            ingGetChassisModelNumber = IngotHelpers.ingGetChassisModelNumberNoDLL;
            ingSetChassisModelNumber = IngotHelpers.ingSetChassisModelNumberNoDLL;
            ingGetChassisSerialNumber = IngotHelpers.ingGetChassisSerialNumberNoDLL;
            ingSetChassisSerialNumber = IngotHelpers.ingSetChassisSerialNumberNoDLL;
            ingGetInstrumentModelNumber = IngotHelpers.ingGetInstrumentModelNumberNoDLL;
            ingSetInstrumentModelNumber = IngotHelpers.ingSetInstrumentModelNumberNoDLL;
            ingGetInstrumentSerialNumber = IngotHelpers.ingGetInstrumentSerialNumberNoDLL;
            ingSetInstrumentSerialNumber = IngotHelpers.ingSetInstrumentSerialNumberNoDLL;
            ingGetModuleIdentifier = IngotHelpers.ingGetModuleIdentifierNoDLL;
            ingSetModuleIdentifier = IngotHelpers.ingSetModuleIdentifierNoDLL;
            ingGetModuleAndSlotCount = IngotHelpers.ingGetModuleAndSlotCountNoDLL;
            ingSetModuleAndSlotCount = IngotHelpers.ingSetModuleAndSlotCountNoDLL;
            ingSaveChassisIdentifiers = IngotHelpers.ingSaveChassisIdentifiersNoDLL;
            ingReBootChassis = IngotHelpers.ingReBootChassisNoDLL;
            ingUpdateFW = IngotHelpers.ingUpdateFWNoDLL;
            ingForceUpdateFW = IngotHelpers.ingForceUpdateFWNoDLL;
            ingFWUpToDate = IngotHelpers.ingFWUpToDateNoDLL;
            ingStoreLicenseData = IngotHelpers.ingStoreLicenseDataNoDLL;
            ingGetLicenseData = IngotHelpers.ingGetLicenseDataNoDLL;
            ingSetTrigger = IngotHelpers.ingSetTriggerNoDLL;
            ingGetTriggerSettings = IngotHelpers.ingGetTriggerSettingsNoDLL;
            ingGetInternalTriggerStatus = IngotHelpers.ingGetInternalTriggerStatusNoDLL;
            ingSetFanSpeed = IngotHelpers.ingSetFanSpeedNoDLL;
            ingGetFanSpeed = IngotHelpers.ingGetFanSpeedNoDLL;
            ingGetFanCount = IngotHelpers.ingGetFanCountNoDLL;
            ingSetFanPositionRegister = IngotHelpers.ingSetFanPositionRegisterNoDLL;
            ingGetFanPositionRegister = IngotHelpers.ingGetFanPositionRegisterNoDLL;
            ingGetFanSpeedSettings = IngotHelpers.ingGetFanSpeedSettingsNoDLL;
            ingGet10MHzReferenceStatus = IngotHelpers.ingGet10MHzReferenceStatusNoDLL;
            ingGetHardwareStatus = IngotHelpers.ingGetHardwareStatusNoDLL;
            ingSetChassisIdentify = IngotHelpers.ingSetChassisIdentifyNoDLL;
            ingInitializeDataStructures = IngotHelpers.ingInitializeDataStructuresNoDLL;
            ingChassisFx = IngotHelpers.ingChassisFxNoDLL;
            ingGetTempLog = IngotHelpers.ingGetTempLogNoDLL;
            ingResetTempLog = IngotHelpers.ingResetTempLogNoDLL;
            ingGetFPGAVersion = IngotHelpers.ingGetFPGAVersionNoDLL;
            ingGetChassisVersion = IngotHelpers.ingGetChassisVersionNoDLL;
            ingSetChassisBootOnPowerUp    = IngotHelpers.ingSetChassisBootOnPowerUpNoDLL;
            ingGetChassisBootOnPowerUp    = IngotHelpers.ingGetChassisBootOnPowerUpNoDLL;
            ingSetChassisMinimumPowerSupplyVoltage = IngotHelpers.ingSetChassisMinimumPowerSupplyVoltageNoDLL;
            ingGetChassisMinimumPowerSupplyVoltage = IngotHelpers.ingGetChassisMinimumPowerSupplyVoltageNoDLL;
            // File logging has no target until SetupLogger sets one.
            LoggingFile = "";
        }

        /// <summary>
        /// Runs when the object is garbage collected and releases the handle obtained by
        /// LoadLibrary.
        /// </summary>
        ~IngotInterface()
        {
            NativeMethods.FreeLibrary(m_pDLL);
        }

        //logging functions
        public int PID{get; private set;} //PID == 0 when logging to the console, -1 when not logging.
        /// <summary>
        /// Path of the per-process log file. It is "" until SetupLogger switches from the off state
        /// to file logging.
        /// </summary>
        public string LoggingFile {get; private set;}
        /// <summary>
        /// Stores the logging mode in PID. Setting false selects -1 (off), not file logging, so a
        /// later SetupLogger call is needed to log to a file.
        /// </summary>
        public bool EnableConsoleLogging { get { return PID == 0;} set { PID = value ? 0 : -1; } } 
        /// <summary>
        /// True for both console mode (PID 0) and file mode (a process id).
        /// </summary>
        public bool IsLoggingActive { get { return PID != -1; } }
        /// <summary>
        /// Switches to file logging unless console logging is on. Calling it while logging is off
        /// (PID -1) therefore turns file logging on.
        /// </summary>
        public void SetupLogger()
        {
            if (EnableConsoleLogging) return;   //logging to the console.
            // The process id makes the file name unique per process. For example, process 4321
            // writes to C:\TEMP\IODLLLIB4321LOG.TXT. The same number also marks file mode, because
            // a real process id is never 0 or -1.
            PID = System.Diagnostics.Process.GetCurrentProcess().Id;
            LoggingFile = string.Format(@"C:\TEMP\IODLLLIB{0}LOG.TXT", PID);
        }


        /// <summary>
        /// Writes one timestamped line to the console or to the log file, depending on the PID
        /// mode. It does nothing when logging is off.
        /// </summary>
        public void LogString(string s)
        {
            // The off check is done before taking the lock, so disabled logging costs nothing.
            if (PID == -1)
                return;

            // The lock keeps lines from several threads from interleaving. Because it is the same
            // lock the chassis methods use, logging waits while a search holds the lock.
            lock(this)
            {
                // Timestamp layout: four-digit year, two-digit month and day, hour on a 24-hour
                // clock without a leading zero, then minutes, seconds and four fractional digits.
                string sOut = string.Format("{0} {1}", DateTime.Now.ToString("yyyy/MM/dd H:mm:ss.ffff"), s);
                if (PID == 0)
                {
                    //log to the terminal
                    System.Console.WriteLine(sOut);
                    return;
                }
                // The file is opened, appended and closed on every call. AppendText creates the
                // file if it is missing, but the C:\TEMP directory must already exist.
                using (StreamWriter w = File.AppendText(LoggingFile))
                {
                    w.WriteLine(sOut);
                }
            }
        }


        #region Chassis Search
        /// <summary>
        /// The count and the id list are both rebuilt by Search. Readers take the instance lock so
        /// they never see a list that is only partly rebuilt.
        /// </summary>
        uint numberOfChassis = 0;
        List<string> m_chassis_slist = new List<string>();
        public uint NumberOfChassis { get { return numberOfChassis; } }
        /// <summary>
        /// Clears the caller's list and copies the cached ids into it under the lock. The caller
        /// gets a snapshot that a later Search will not change.
        /// </summary>
        public void GetChassisList(List<string> l)
        {
            lock (this)
            {
                l.Clear();
                foreach (var s in m_chassis_slist)
                    l.Add(s);
            }
        }

        /// <summary>
        /// Exact, case-sensitive match against the ids cached by the most recent Search. Before any
        /// search it returns false.
        /// </summary>
        public bool DoesChassisExist(string chassis_id)
        {
            lock (this)
                return m_chassis_slist.Contains(chassis_id);
        }

        /// <summary>
        /// Rebuilds the cached chassis list from the hardware. It also queries each chassis's info,
        /// which can trigger initialization of that chassis's flash data inside GetChassisInfo.
        /// </summary>
        public void Search()
        {
            LogString(string.Format("ingIOLib.Search() called on thread {0}", System.Threading.Thread.CurrentThread.ManagedThreadId));
            lock (this)
            {
                // One buffer is reused for every chassis. ToString copies it out before the next
                // iteration overwrites it.
                StringBuilder sUniqueID = new StringBuilder("", (int)StringSize.UNIQUE_ID);
                // Cleared first, so a failed or empty search leaves zero chassis and an empty list
                // instead of stale entries.
                numberOfChassis = 0;
                m_chassis_slist.Clear();
                // The native search writes the number of attached chassis. The ids below are then
                // read by index from 0 up to that count.
                ingSearchForAttachedChassis(out numberOfChassis);
                for (uint I = 0; I < NumberOfChassis; ++I)
                {
                    // The native call writes the id at this index into the shared buffer,
                    // overwriting the previous chassis's id.
                    ingGetChassisUniqueID(I, sUniqueID);
                    m_chassis_slist.Add(sUniqueID.ToString());
                    string unused_vendor, sModelNumber, sSerialNumber;
                    int vid, pid;
                    // GetChassisInfo locks the same object again. Monitor locks are re-entrant on
                    // one thread, so this nested lock does not deadlock. Its result is used only
                    // for the log line.
                    GetChassisInfo(sUniqueID.ToString(), out unused_vendor, out sModelNumber, out sSerialNumber, out vid, out pid);
                    // Checked before formatting, so the hex conversions are skipped when logging
                    // is off.
                    if (IsLoggingActive)
                        LogString(string.Format("Found chassis: Id={0} Model={1} Serial={2} VID=0x{3} PID=0x{4}", sUniqueID.ToString(), sModelNumber, sSerialNumber, vid.ToString("X4"), pid.ToString("X4")));
                }
            }
            // Logged outside the lock, so the completion line can appear after other threads have
            // already entered the lock.
            LogString(string.Format("ingIOLib.Search() completed on thread {0}", System.Threading.Thread.CurrentThread.ManagedThreadId));
        }
        /// <summary>
        /// Returns false only when the native call reports CHASSIS_NOT_FOUND. Every other code,
        /// such as READ_FAILURE (-3), is turned into success, and the out strings then hold
        /// whatever the buffers contain.
        /// </summary>
        public bool GetChassisInfo(string chassis_id, out string vendor, out string model, out string serial, out int vid, out int pid)
        {
            // The native side writes into these buffers.
            StringBuilder sUniqueID = new StringBuilder(chassis_id, (int)StringSize.UNIQUE_ID);
            StringBuilder sSerialNumber = new StringBuilder("", (int)StringSize.SERIAL_NUMBER);
            StringBuilder sVendorName   = new StringBuilder("", (int)StringSize.VENDOR_NAME);
            StringBuilder sModelNumber  = new StringBuilder("", (int)StringSize.MODEL_NUMBER);
            // Zeroed so the out values stay defined even if the native call leaves them unwritten.
            uint uVendorID  = 0;
            uint uProductID = 0;
            int error;
            // The query and its possible retry run under one lock, so another thread cannot
            // interleave its own call between the initialization and the second read.
            lock (this)
            {
                error = ingGetChassisInfo(sUniqueID, sSerialNumber, sVendorName, sModelNumber, out uVendorID, out uProductID);
                // When the chassis reports uninitialized flash data, the data structures are
                // initialized and the read is repeated once. The initialization call's own result
                // is not checked, and the second read's code replaces the first.
                if (error == ((int)ingIOLib.IngotInterface.Error.DATA_STRUCTURE_NOT_INITIALIZED))
                {
                    //We attempted to read the flash data, but the structure is not initialized.
                    //Initialize it now.
                    ingInitializeDataStructures(sUniqueID);
                    error = ingGetChassisInfo(sUniqueID, sSerialNumber, sVendorName, sModelNumber, out uVendorID, out uProductID);
                }
            }
            Error eret = (Error)error;

            // For example, DATA_BUFFER_TOO_SMALL (-20) falls through to 0 here, while
            // CHASSIS_NOT_FOUND (-1) keeps its value and makes the method return false.
            if(eret != Error.CHASSIS_NOT_FOUND)
                error = 0;
            
            vendor = sVendorName.ToString();
            model = sModelNumber.ToString();
            serial = sSerialNumber.ToString();
            // The unsigned ids are cast to int. For ids up to 0x7FFFFFFF this keeps the value
            // unchanged.
            vid = (int)uVendorID;
            pid = (int)uProductID;
            return error == 0;
        }

        /// <summary>
        /// slot_index is zero-based here and is converted to the one-based slot number the native
        /// call expects.
        /// </summary>
        public bool GetModuleInfo(string chassis_id, int slot_index, out string model, out string manufacturing_number, out string board_serial_number, out int pid)
        {
            StringBuilder sUniqueID = new StringBuilder(chassis_id, (int)StringSize.UNIQUE_ID);
            StringBuilder sModelNumber = new StringBuilder("", (int)StringSize.MODEL_NUMBER);
            // Manufacturing-number buffer with a literal capacity of 32 characters.
            StringBuilder sManufacturingNumber = new StringBuilder("", 32);
            StringBuilder sBoardSerialNumber = new StringBuilder("", (int)StringSize.SERIAL_NUMBER);
            ushort uProductID = 0;
            int error;
            lock (this)
            {
                // Slot index 0 is sent as slot 1, index 3 as slot 4, and so on.
                error = ingGetModuleIdentifier(sUniqueID, (uint)(slot_index + 1), sModelNumber, sManufacturingNumber, sBoardSerialNumber, out uProductID);
                // A slot with no stored identifier data counts as success, so an empty slot
                // returns true with empty strings. Any other nonzero code returns false.
                error = error == ((int)ingIOLib.IngotInterface.Error.DATA_NOT_FOUND) ? 0 : error;
            }
            model = sModelNumber.ToString();
            manufacturing_number = sManufacturingNumber.ToString();
            board_serial_number = sBoardSerialNumber.ToString();
            // The 16-bit product id widens to int without any change in value.
            pid = uProductID;
            return error == 0;
        }
        #endregion

        #region No DLL
        /// <summary>
        /// Formats as uppercase hex padded to at least four digits. For example, 42 gives "0x002A".
        /// Larger values are not cut off: 0x12345 gives "0x12345".
        /// </summary>
        public static string VIDToString(int x) { return "0x" + x.ToString("X4"); }
        /// <summary>
        /// Product ids use the same formatting as vendor ids.
        /// </summary>
        public static string PIDtoString(int x) { return VIDToString(x); }

        /// <summary>
        /// Shared by every instance and filled by the first LoadLibrary call that gets a nonzero
        /// count from the library. Until then it is empty, and CheckChassisConfiguration reports
        /// every path as invalid.
        /// </summary>
        static       List<ChassisIdentification> s_supported_chassis = new List<ChassisIdentification>();
        /// <summary>
        /// Scans the supported-chassis pairs in order and stops at the first entry whose VID and
        /// PID both occur in the given device path text. Both out flags stay false when no entry
        /// matches.
        /// </summary>
        public static void CheckChassisConfiguration(string device_path_substring, out bool IsValid, out bool IsInitialized)
        {
            // Both flags start false, so an empty list or a path with no match reports not valid
            // and not initialized.
            IsValid = false;
            IsInitialized = false;

            for(int I=0; I<s_supported_chassis.Count; I++)
            {
                // Each IndexOf result must be greater than 0, so a match at the very start of the
                // substring does not count. Only a match at a later position does.
                if (device_path_substring.IndexOf(s_supported_chassis[I].VID) > 0 && device_path_substring.IndexOf(s_supported_chassis[I].PID) > 0)
                {
                    IsValid = true;
                    // An entry at list index 1 yields IsValid true with IsInitialized false. A
                    // match on any other index sets both flags to true.
                    if (I != 1)
                        IsInitialized = true;
                    // The first matching entry decides the result, so later entries with the same
                    // VID and PID are never examined.
                    break;
                }
            }
        }
        #endregion
    }

}
