/*
 * Declares one delegate type per native chassis-library export, and static fallbacks with matching
 * signatures that IngotInterface can bind in place of the native entry points. Every delegate
 * returns an int status and hands results back through out parameters or caller-supplied
 * StringBuilder and array buffers; most take the chassis as a uniqueID buffer. A fallback sets any
 * output it has to zero, false or an empty buffer and returns an IngotInterface.Error code cast to
 * int, DLL_NOT_FOUND in all but one. The fallbacks keep no state, so they can be called in any
 * order.
 */
using System.Text;

namespace ingIOLib
{
    /// <summary>
    /// The signatures of the native chassis library's exports, one delegate type for each, and
    /// the offline fallbacks that IngotInterface binds until LoadLibrary finds the library. A
    /// fallback clears what it would have returned and reports the library as missing.
    /// </summary>
    public static class IngotHelpers
    {
        /// <summary>
        /// Takes no chassis argument; the four version parts come back as separate out values, and
        /// the int result is the status, not a version.
        /// </summary>
        public delegate int ingGetDLLVersionType(out uint major, out uint minor, out uint build, out uint revision);
        public delegate int ingGetNumSupportedChassisType(out uint numChassis);
        public delegate int ingGetSupportedChassisPIDType(uint index, out uint pid);
        public delegate int ingSearchForAttachedChassisType(out uint numChassis);
        /// <summary>
        /// A StringBuilder passed through platform invoke is marshalled as a writable buffer sized
        /// by its capacity, so the caller must give it enough capacity before the call and reads
        /// the text from it afterwards.
        /// </summary>
        public delegate int ingGetChassisUniqueIDType(uint index, StringBuilder uniqueID);
        /// <summary>
        /// Uses both output styles: three text buffers filled in place, plus two numeric IDs
        /// through out parameters.
        /// </summary>
        public delegate int ingGetChassisInfoType(StringBuilder uniqueID, StringBuilder serialNumber, StringBuilder vendorName, StringBuilder modelNumber, out uint vendorID, out uint productID);
        public delegate int ingGetNumPXIModulesType(StringBuilder uniqueID, out uint numModules);
        public delegate int ingGetPXIModuleInfoType(StringBuilder uniqueID, uint slot, StringBuilder info);
        public delegate int ingWriteAddressType(StringBuilder uniqueID, uint address, uint data);
        public delegate int ingReadAddressType(StringBuilder uniqueID, uint address, out uint data);
        public delegate int ingGetHardwareFWRevisionType(StringBuilder uniqueID, uint fwType, StringBuilder revision);
        public delegate int ingGetFileFWRevisionType(uint fwType, StringBuilder revision);
        public delegate int ingGetADCValueType(StringBuilder uniqueID, uint slot, uint adc, out double value);
        public delegate int ingGetPowerSupplyStatusType(StringBuilder uniqueID, out uint status);
        public delegate int ingSetExt10MHzRefInputStateType(StringBuilder uniqueID, bool state);
        public delegate int ingGetExt10MHzRefInputStateType(StringBuilder uniqueID, out bool state);
        public delegate int ingSetExt10MHzRefOutputStateType(StringBuilder uniqueID, bool state);
        public delegate int ingGetExt10MHzRefOutputStateType(StringBuilder uniqueID, out bool state);
        public delegate int ingSet10MHzRefDACType(StringBuilder uniqueID, uint value);
        public delegate int ingSetExt100MHzRefOutputStateType(StringBuilder uniqueID, bool state);
        public delegate int ingGetExt100MHzRefOutputStateType(StringBuilder uniqueID, out bool state);
        public delegate int ingGetChassisModelNumberType(StringBuilder uniqueID, StringBuilder model);
        public delegate int ingSetChassisModelNumberType(StringBuilder uniqueID, StringBuilder model);
        public delegate int ingGetChassisSerialNumberType(StringBuilder uniqueID, StringBuilder serial);
        public delegate int ingSetChassisSerialNumberType(StringBuilder uniqueID, StringBuilder serial);
        public delegate int ingGetInstrumentModelNumberType(StringBuilder uniqueID, StringBuilder model);
        public delegate int ingSetInstrumentModelNumberType(StringBuilder uniqueID, StringBuilder model);
        public delegate int ingGetInstrumentSerialNumberType(StringBuilder uniqueID, StringBuilder serial);
        public delegate int ingSetInstrumentSerialNumberType(StringBuilder uniqueID, StringBuilder serial);
        /// <summary>
        /// productID is a ushort here, narrower than the uint IDs elsewhere; the matching setter
        /// below takes it by value.
        /// </summary>
        public delegate int ingGetModuleIdentifierType(StringBuilder uniqueID, uint slot, StringBuilder modelNumber, StringBuilder manufacturingNumber, StringBuilder boardSerialNumber, out ushort productID);
        public delegate int ingSetModuleIdentifierType(StringBuilder uniqueID, uint slot, StringBuilder modelNumber, StringBuilder manufacturingNumber, StringBuilder boardSerialNumber, ushort productID);
        public delegate int ingGetModuleAndSlotCountType(StringBuilder uniqueID, out uint modules, out uint slots);
        public delegate int ingSetModuleAndSlotCountType(StringBuilder uniqueID, uint modules, uint slots);
        public delegate int ingSaveChassisIdentifiersType(StringBuilder uniqueID);
        public delegate int ingSetFWFileNamesType(StringBuilder ezusb, StringBuilder nios, StringBuilder fpga, StringBuilder backup);
        public delegate int ingGetFWFileNamesType(StringBuilder ezusb, StringBuilder nios, StringBuilder fpga, StringBuilder backup);
        public delegate int ingReBootChassisType(StringBuilder uniqueID);
        public delegate int ingUpdateFWType(StringBuilder uniqueID);
        public delegate int ingForceUpdateFWType(StringBuilder uniqueID);
        public delegate int ingFWUpToDateType(StringBuilder uniqueID, out bool upToDate);
        /// <summary>
        /// The array goes in as a buffer, with its length passed separately; nothing in the
        /// signature ties that length to the array's own Length.
        /// </summary>
        public delegate int ingStoreLicenseDataType(StringBuilder uniqueID, byte[] data, uint length);
        public delegate int ingGetLicenseDataType(StringBuilder uniqueID, byte[] data, uint length);
        /// <summary>
        /// The setter takes direction, intTrigger and inverted by value for one extTrigger, and the
        /// getter below returns the same three through out parameters for that extTrigger.
        /// </summary>
        public delegate int ingSetTriggerType(StringBuilder uniqueID, uint extTrigger, uint direction, uint intTrigger, bool inverted);
        public delegate int ingGetTriggerSettingsType(StringBuilder uniqueID, uint extTrigger, out uint direction, out uint intTrigger, out bool inverted);
        public delegate int ingGetInternalTriggerStatusType(StringBuilder uniqueID, out uint status);
        public delegate int ingSetFanSpeedType(StringBuilder uniqueID, bool auto, uint powerLevel);
        public delegate int ingGetFanSpeedType(StringBuilder uniqueID, uint fan, out double rpm);
        public delegate int ingGetFanSpeedSettingsType(StringBuilder uniqueID, out bool auto, out double speed);
        public delegate int ingGetFanCountType(StringBuilder uniqueID, out uint fanCount);
        public delegate int ingSetFanPositionRegisterType(StringBuilder uniqueID, uint value);
        public delegate int ingGetFanPositionRegisterType(StringBuilder uniqueID, out uint value);
        public delegate int ingGet10MHzReferenceStatusType(StringBuilder uniqueID, out bool locked);
        /// <summary>
        /// The only 64-bit output in these signatures.
        /// </summary>
        public delegate int ingGetHardwareStatusType(StringBuilder uniqueID, out ulong status);
        public delegate int ingSetChassisIdentifyType(StringBuilder uniqueID, bool on);
        public delegate int ingInitializeDataStructuresType(StringBuilder uniqueID);
        public delegate int ingChassisFxType(StringBuilder uniqueID, uint fx, uint arg);
        /// <summary>
        /// Same buffer-plus-length shape as the license calls, but with double elements.
        /// </summary>
        public delegate int ingGetTempLogType(StringBuilder uniqueID, double[] log, uint length);
        public delegate int ingResetTempLogType(StringBuilder uniqueID);
        public delegate int ingGetFPGAVersionType(StringBuilder uniqueID, StringBuilder version);
        public delegate int ingGetChassisVersionType(StringBuilder uniqueID, out uint version);
        public delegate int ingSetChassisBootOnPowerUpType(StringBuilder uniqueID, bool enable);
        public delegate int ingGetChassisBootOnPowerUpType(StringBuilder uniqueID, out bool enable);
        public delegate int ingSetChassisMinimumPowerSupplyVoltageType(StringBuilder uniqueID, double volts);
        public delegate int ingGetChassisMinimumPowerSupplyVoltageType(StringBuilder uniqueID, out double volts);

        /// <summary>
        /// All four parts are zeroed, so a caller that ignores the status still reads defined
        /// values rather than uninitialised ones.
        /// </summary>
        public static int ingGetDLLVersionNoDLL(out uint major, out uint minor, out uint build, out uint revision)
        {
            major = 0;
            minor = 0;
            build = 0;
            revision = 0;
            // The cast to int matches the delegate return type; the Error enum lives in
            // IngotInterface.
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingSearchForAttachedChassisNoDLL(out uint numChassis)
        {
            // Reporting zero chassis means a loop bounded by this count runs no times.
            numChassis = 0;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingGetChassisUniqueIDNoDLL(uint index, StringBuilder uniqueID)
        {
            // Setting Length to 0 empties the caller's builder in place and keeps its capacity, so
            // text left from an earlier call is gone. A null builder throws
            // NullReferenceException.
            uniqueID.Length = 0;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        /// <summary>
        /// The only fallback that returns CHASSIS_NOT_FOUND rather than DLL_NOT_FOUND. The uniqueID
        /// input is left as given, while the three output buffers and both IDs are cleared.
        /// </summary>
        public static int ingGetChassisInfoNoDLL(StringBuilder uniqueID, StringBuilder serialNumber, StringBuilder vendorName, StringBuilder modelNumber, out uint vendorID, out uint productID)
        {
            serialNumber.Length = 0;
            vendorName.Length = 0;
            modelNumber.Length = 0;
            vendorID = 0;
            productID = 0;
            return (int)IngotInterface.Error.CHASSIS_NOT_FOUND;
        }

        public static int ingGetNumPXIModulesNoDLL(StringBuilder uniqueID, out uint numModules)
        {
            numModules = 0;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingGetPXIModuleInfoNoDLL(StringBuilder uniqueID, uint slot, StringBuilder info)
        {
            // Only the output buffer is cleared; uniqueID and slot are ignored.
            info.Length = 0;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        /// <summary>
        /// With no outputs, this write fallback only returns the status; the address and data are
        /// dropped.
        /// </summary>
        public static int ingWriteAddressNoDLL(StringBuilder uniqueID, uint address, uint data)
        {
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingReadAddressNoDLL(StringBuilder uniqueID, uint address, out uint data)
        {
            // A failed read still yields data 0.
            data = 0;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingGetHardwareFWRevisionNoDLL(StringBuilder uniqueID, uint fwType, StringBuilder revision)
        {
            revision.Length = 0;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingGetFileFWRevisionNoDLL(uint fwType, StringBuilder revision)
        {
            revision.Length = 0;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingGetADCValueNoDLL(StringBuilder uniqueID, uint slot, uint adc, out double value)
        {
            // The ADC reading comes back as 0.0.
            value = 0;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingGetPowerSupplyStatusNoDLL(StringBuilder uniqueID, out uint status)
        {
            status = 0;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingSetExt10MHzRefInputStateNoDLL(StringBuilder uniqueID, bool state)
        {
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingGetExt10MHzRefInputStateNoDLL(StringBuilder uniqueID, out bool state)
        {
            // Each of the reference-state getters sets its bool to false before returning.
            state = false;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingSetExt10MHzRefOutputStateNoDLL(StringBuilder uniqueID, bool state)
        {
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingGetExt10MHzRefOuputStateNoDLL(StringBuilder uniqueID, out bool state)
        {
            state = false;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        /// <summary>
        /// The DAC value is discarded.
        /// </summary>
        public static int ingSet10MHzRefDACNoDLL(StringBuilder uniqueID, uint value)
        {
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingSetExt100MHzRefOutputStateNoDLL(StringBuilder uniqueID, bool state)
        {
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingGetExt100MHzRefOuputStateNoDLL(StringBuilder uniqueID, out bool state)
        {
            state = false;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingGetChassisModelNumberNoDLL(StringBuilder uniqueID, StringBuilder model)
        {
            // Each identity getter empties only its own output buffer; the matching setters leave
            // their input buffers untouched.
            model.Length = 0;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingSetChassisModelNumberNoDLL(StringBuilder uniqueID, StringBuilder model)
        {
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingGetChassisSerialNumberNoDLL(StringBuilder uniqueID, StringBuilder serial)
        {
            serial.Length = 0;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingSetChassisSerialNumberNoDLL(StringBuilder uniqueID, StringBuilder serial)
        {
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingGetInstrumentModelNumberNoDLL(StringBuilder uniqueID, StringBuilder model)
        {
            model.Length = 0;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingSetInstrumentModelNumberNoDLL(StringBuilder uniqueID, StringBuilder model)
        {
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingGetInstrumentSerialNumberNoDLL(StringBuilder uniqueID, StringBuilder serial)
        {
            serial.Length = 0;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingSetInstrumentSerialNumberNoDLL(StringBuilder uniqueID, StringBuilder serial)
        {
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        /// <summary>
        /// All three text buffers must be non-null, since each is emptied; the ushort ID is zeroed.
        /// </summary>
        public static int ingGetModuleIdentifierNoDLL(StringBuilder uniqueID, uint slot, StringBuilder modelNumber, StringBuilder manufacturingNumber, StringBuilder boardSerialNumber, out ushort productID)
        {
            modelNumber.Length = 0;
            manufacturingNumber.Length = 0;
            boardSerialNumber.Length = 0;
            productID = 0;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingSetModuleIdentifierNoDLL(StringBuilder uniqueID, uint slot, StringBuilder modelNumber, StringBuilder manufacturingNumber, StringBuilder boardSerialNumber, ushort productID)
        {
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingGetModuleAndSlotCountNoDLL(StringBuilder uniqueID, out uint modules, out uint slots)
        {
            // Both counts are zero, so a caller iterating modules or slots does nothing.
            modules = 0;
            slots = 0;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingSetModuleAndSlotCountNoDLL(StringBuilder uniqueID, uint modules, uint slots)
        {
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingSaveChassisIdentifiersNoDLL(StringBuilder uniqueID)
        {
            // This fallback and the reboot and firmware-update fallbacks below do nothing but
            // return the status.
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingReBootChassisNoDLL(StringBuilder uniqueID)
        {
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingUpdateFWNoDLL(StringBuilder uniqueID)
        {
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingForceUpdateFWNoDLL(StringBuilder uniqueID)
        {
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingFWUpToDateNoDLL(StringBuilder uniqueID, out bool upToDate)
        {
            // upToDate is false, so a caller that ignores the status sees it as false, not as
            // true.
            upToDate = false;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingStoreLicenseDataNoDLL(StringBuilder uniqueID, byte[] data, uint length)
        {
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingGetLicenseDataNoDLL(StringBuilder uniqueID, byte[] data, uint length)
        {
            // Clears the whole array over data.Length, not just the length argument. A null array
            // throws ArgumentNullException before the status can be returned.
            System.Array.Clear(data, 0, data.Length);
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingSetTriggerNoDLL(StringBuilder uniqueID, uint extTrigger, uint direction, uint intTrigger, bool inverted)
        {
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingGetTriggerSettingsNoDLL(StringBuilder uniqueID, uint extTrigger, out uint direction, out uint intTrigger, out bool inverted)
        {
            // All three trigger settings are reset to zero or false, whatever extTrigger was asked
            // for.
            direction = 0;
            intTrigger = 0;
            inverted = false;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingGetInternalTriggerStatusNoDLL(StringBuilder uniqueID, out uint status)
        {
            // The internal trigger status reads as 0.
            status = 0;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingSetFanSpeedNoDLL(StringBuilder uniqueID, bool auto, uint powerLevel)
        {
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingGetFanSpeedNoDLL(StringBuilder uniqueID, uint fan, out double rpm)
        {
            // The fan index is ignored; every fan reads 0 rpm.
            rpm = 0;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingGetFanSpeedSettingsNoDLL(StringBuilder uniqueID, out bool auto, out double speed)
        {
            // Both the auto flag and the speed are reset.
            auto = false;
            speed = 0;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingGetFanCountNoDLL(StringBuilder uniqueID, out uint fanCount)
        {
            // A zero fan count means loops bounded by it do not run.
            fanCount = 0;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingSetFanPositionRegisterNoDLL(StringBuilder uniqueID, uint value)
        {
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingGetFanPositionRegisterNoDLL(StringBuilder uniqueID, out uint value)
        {
            // The fan position register reads 0.
            value = 0;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingGet10MHzReferenceStatusNoDLL(StringBuilder uniqueID, out bool locked)
        {
            // locked is false whenever the library is absent.
            locked = false;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingGetHardwareStatusNoDLL(StringBuilder uniqueID, out ulong status)
        {
            // The 64-bit hardware status is zeroed.
            status = 0;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingSetChassisIdentifyNoDLL(StringBuilder uniqueID, bool on)
        {
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        /// <summary>
        /// Like the reboot and firmware-update fallbacks, this has no output and only returns the
        /// status.
        /// </summary>
        public static int ingInitializeDataStructuresNoDLL(StringBuilder uniqueID)
        {
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingChassisFxNoDLL(StringBuilder uniqueID, uint fx, uint arg)
        {
            // fx and arg are ignored.
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingGetTempLogNoDLL(StringBuilder uniqueID, double[] log, uint length)
        {
            // Zeros every element of log with Array.Clear, the same way as the license fallback,
            // regardless of length; a null log throws.
            System.Array.Clear(log, 0, log.Length);
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingResetTempLogNoDLL(StringBuilder uniqueID)
        {
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingGetFPGAVersionNoDLL(StringBuilder uniqueID, StringBuilder version)
        {
            // The version buffer is emptied in place.
            version.Length = 0;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingGetChassisVersionNoDLL(StringBuilder uniqueID, out uint version)
        {
            // The numeric chassis version reads 0.
            version = 0;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingSetChassisBootOnPowerUpNoDLL(StringBuilder uniqueID, bool enable)
        {
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingGetChassisBootOnPowerUpNoDLL(StringBuilder uniqueID, out bool enable)
        {
            // enable is false.
            enable = false;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingSetChassisMinimumPowerSupplyVoltageNoDLL(StringBuilder uniqueID, double volts)
        {
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }

        public static int ingGetChassisMinimumPowerSupplyVoltageNoDLL(StringBuilder uniqueID, out double volts)
        {
            // The minimum voltage reads as 0.0.
            volts = 0;
            return (int)IngotInterface.Error.DLL_NOT_FOUND;
        }
    }
}
