using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Permissions;
using System.Globalization;
using Ivi.Driver;
using Keysight.KtPUsbChassis;
using MindWorks.Nimbus;
/// <summary>
/// This class is used to create an instance of a repeated capability class.  
/// The methods and properties defined are the hand-coded attributes and methods.
/// 
/// This is generated as a separate class because all the repeated capability
/// classes are derived from a common base class.  Since different
/// drivers have different base classes this has been made a separate class
/// so the driver developer can set the base class as is appropriate for the 
/// driver module being developed.
/// </summary>
namespace Keysight.KtPUsbChassis
{
    /// <summary>
    /// There are no static names. The fan names are all created at run time by
    /// GetDynamicRepCapNames in the collection.
    /// </summary>
    [PhysicalNames("", UseQualifiedNames = false)]
    // not cloneable
    // not exposable
    // strings are not serializable
    // not remote client enabled

    internal sealed class KtPUsbChassisFan : RepCap, IKtPUsbChassisFan
    {
        #region Custom code block for Attributes and Methods

        private KtPUsbChassis _usbChassisDriver;
        internal global::ingIOLib.IngotInterface _ingotInterface;

        /// <summary>
        /// This is the zero-based hardware fan number passed to ingGetFanSpeed.
        /// </summary>
        private UInt32 index;

        #endregion Custom code block for Attributes and Methods

        // Basic Constructor for a Repcap object. DO NOT MODIFY!
        public KtPUsbChassisFan()
        {
        }

        #region Custom code block for InitNode

        // This method overrides the InitNode method in the base class which is called to 
        // intialize this node.
        internal override void InitNode()
        {
            // Important: call the base class first
            base.InitNode();

            _usbChassisDriver = (KtPUsbChassis)Root;
            if (_usbChassisDriver == null)
                throw new KtPUsbChassisException("KtPUsbChassisDriver not found.");

            _ingotInterface = _usbChassisDriver._ingotInterface;

            // The fourth character of the name, which is the digit after "Fan", is converted to the
            // zero-based number the hardware uses by subtracting the code of '1'. For example
            // "Fan3" gives 51 - 49 = 2. Only single-digit fan numbers work.
            index = (UInt32)this.PhysicalName[3] - 49;
        }
        #endregion

        #region Custom code block for Methods

        // Always include this method as it is used by the IviDriver base class.
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        string Ivi.Driver.IIviRepeatedCapabilityIdentification.Name
        {
            [NimbusCompilerModified]
            get
            {
                String result; using (AcquireLock())
                {
                    CheckDisposed();
                    result = this.Name;
                }
                return result;
            }
        }

        #endregion

        #region Custom code block for Attributes

        [DriverProperty]
        [Simulation(SimulationMode.ConstantValue, new string[] { }, Default = "0")]
        Double IKtPUsbChassisFan.RPM
        {
            [NimbusCompilerModified]
            get
            {
                Double result;

                using (AcquireLock())
                {

                    CheckDisposed();
                    if (Session.InitOptions.SimulationEnabled)
                    {
                        // Simulation always returns 0 RPM, which is the constant in the Simulation
                        // attribute, and no cache is kept.
                        result = Convert.ToDouble("0", CultureInfo.InvariantCulture.NumberFormat);
                        PollInstrumentErrors();
                    }
                    else
                    {
                        // A nonzero return code from the driver library means failure. The
                        // hardware fan is addressed by the index parsed from the name.
                        if (_ingotInterface.ingGetFanSpeed(_usbChassisDriver._hwID, index, out result) != 0)
                            throw new KtPUsbChassisException("Unabled to read fan speed.");
                        PollInstrumentErrors();
                    }
                }
                return result;
            }
        }

        #endregion
    }

    // Repcap collection to support fans
    // This class includes all the custom code
    // required to read the fan information from the
    // chassis and implement the alarm class.
    // We put it in both the collection and
    // the alarm classes so that it is
    // shared...this was easier than trying to properly
    // segregate it
    internal sealed class KtPUsbChassisFanCollection : RepCapCollection<KtPUsbChassisFan>, Ivi.Driver.IIviRepeatedCapabilityCollection<IKtPUsbChassisFan>, IKtPUsbChassisFanCollection, IKtPUsbChassisFanCollectionAlarm
    {
        #region Custom code block for Methods
        //This section contains dynamic repcaps
        private Boolean mAlarmEnabled;
        /// <summary>
        /// mAlarmEnabled and mAlarmOccurred are set in the constructor only. Alarm state is
        /// actually read from and cleared in the chassis status bits.
        /// </summary>
        private Boolean mAlarmOccurred;

        /// <summary>
        /// This runs during base InitNode, so _usbChassisDriver and _ingotInterface must already be
        /// assigned. That is why this collection's InitNode sets them before calling base.
        /// </summary>
        protected override void GetDynamicRepCapNames(String repCapName, System.Collections.Generic.IList<string> physicalNames)
        {
            //This is required to prevent strangeness on init
            //in the case that fw doesn't match aptr dll version
            if (!_usbChassisDriver.System.FwUpToDate)
                return;

            //Call the base class to create the static rep caps
            base.GetDynamicRepCapNames(repCapName, physicalNames);

            // Create the dynamic repcaps in addition to the static ones
            UInt32 fanCount = 0;

            // The count is read from hardware. Simulation assumes 8 fans, which matches the Fan1
            // to Fan8 status bits used by the alarm code.
            if (!_usbChassisDriver.Session.InitOptions.SimulationEnabled)
            {
                if (_ingotInterface.ingGetFanCount(_usbChassisDriver._hwID, out fanCount) != 0)
                    throw new KtPUsbChassisException("Unable to read fan count.");
            }
            else
                fanCount = 8;

            // Names are one-based, "Fan1" to "FanN". The single-digit parse in
            // KtPUsbChassisFan.InitNode limits N to 9. A count of 0 produces no fans.
            for (int i = 1; i <= fanCount; i++)
            {
                physicalNames.Add("Fan" + i.ToString());
            }
        }
        /// <summary>
        /// mInitialized is set false in the constructor and is not changed anywhere in this class.
        /// </summary>
        private Boolean mInitialized;
        #endregion

        #region Custom code block for Attributes and Methods

        private KtPUsbChassis _usbChassisDriver;
        internal global::ingIOLib.IngotInterface _ingotInterface;
        private UInt32 mFanCount;

        public KtPUsbChassisFanCollection(DriverNode parent, String repCapName)
            : base(parent, repCapName)
        {
            mAlarmEnabled = true;
            mAlarmOccurred = false;
            mInitialized = false;
        }
        #endregion

        #region Custom code block for InitNode

        // This method overrides the InitNode method in the base class which is called to 
        // intialize this node.
        internal override void InitNode()
        {
            // The fields are assigned before base.InitNode. That call builds the dynamic names,
            // and building them needs these fields.
            _usbChassisDriver = (KtPUsbChassis)Root;
            if (_usbChassisDriver == null)
                throw new KtPUsbChassisException("KtPUsbChassisDriver not found.");

            _ingotInterface = _usbChassisDriver._ingotInterface;

            base.InitNode();
        }
        #endregion

        #region Custom code block for Methods

        [NimbusCompilerModified]
        [DriverMethod]
        IEnumerator<IKtPUsbChassisFan> IEnumerable<IKtPUsbChassisFan>.GetEnumerator()
        {
            IEnumerator<IKtPUsbChassisFan> result;
            using (AcquireLock())
            {
                CheckDisposed();
                result = EnumerateFans();
                PollInstrumentErrors();
            }
            return result;
        }

        /// <summary>
        /// This iterator is lazy, so the fans are produced after the lock taken in GetEnumerator
        /// has been released.
        /// </summary>
        private IEnumerator<IKtPUsbChassisFan> EnumerateFans()
        {
            foreach (IKtPUsbChassisFan fan in this)
                yield return fan;
        }

        [DriverProperty(SuppressPollInstrumentErrors = true)]
        IKtPUsbChassisFan Ivi.Driver.IIviRepeatedCapabilityCollection<IKtPUsbChassisFan>.this[[NullAllowed] String name]
        {
            [NimbusCompilerModified]
            get
            {
                IKtPUsbChassisFan result;
                using (AcquireLock())
                {
                    CheckDisposed();
                    result = this[name];
                }
                return result;
            }
        }

        [DriverProperty(SuppressPollInstrumentErrors = true)]
        Int32 Ivi.Driver.IIviRepeatedCapabilityCollection<IKtPUsbChassisFan>.Count
        {
            [NimbusCompilerModified]
            get
            {
                Int32 result;
                using (AcquireLock())
                {
                    CheckDisposed();
                    result = this.Count;
                }
                return result;
            }
        }
        #endregion

        // Since the Alarm object is a property of the Collection object
        // we put the commands directly in there...it doesn't make sense
        // to make a new class so we cheat here and see realize it in
        // terms of the collection class.
        #region Custom code block for IKtPUsbChassisFanCollectionAlarm
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        IKtPUsbChassisFanCollectionAlarm IKtPUsbChassisFanCollection.Alarm
        {
            [NimbusCompilerModified]
             get
            {
                IKtPUsbChassisFanCollectionAlarm result;
                using (AcquireLock())
                {
                    CheckDisposed();
                    // The collection itself is the alarm object, so the alarm state and the fan
                    // state share one lock and one session.
                    result = this;
                }
                return result;
            }
        }
        #endregion

        #region Custom code block for Attributes

        [DriverProperty]
        [Simulation(SimulationMode.LastValue, new string[] { }, Default = "True")]
        Boolean IKtPUsbChassisFanCollection.Auto
        {
            [NimbusCompilerModified]
            get
            {
                Boolean result;
                Object tempVal;
                Boolean fanSpeedAuto;
                Double fanSpeed;

                using (AcquireLock())
                {
                    CheckDisposed();
                    if (Session.InitOptions.SimulationEnabled)
                    {
                        if (GetCacheValue(out tempVal))
                            result = (Boolean)tempVal;
                        else
                            result = Convert.ToBoolean("True", CultureInfo.InvariantCulture.NumberFormat);
                    }
                    else
                    {

                        fanSpeedAuto = false;
                        fanSpeed = 0;

                        // Only the auto flag is used here. The returned fan speed is discarded.
                        if (_ingotInterface.ingGetFanSpeedSettings(_usbChassisDriver._hwID, out fanSpeedAuto, out fanSpeed) != 0)
                            throw new KtPUsbChassisException("Error communicating with chassis.");

                        result = fanSpeedAuto;
                    }
                    PollInstrumentErrors();
                }
                return result;
            }
            [NimbusCompilerModified]
            set
            {
                // The same power level of 1 is always sent whether or not auto is turned on.
                UInt32 fanPowerLevel = 1;

                using (AcquireLock())
                {
                    CheckDisposed();
                    if (Session.InitOptions.SimulationEnabled)
                        UpdateCacheValue(value);
                    else
                    {
                        if (_ingotInterface.ingSetFanSpeed(_usbChassisDriver._hwID, value, fanPowerLevel) != 0)
                            throw new KtPUsbChassisException("Error communicating with chassis.");
                    }
                    PollInstrumentErrors();

                }
            }
        }

        // Since the Alarm object is a property of the Collection object
        // we put the commands directly in there...it doesn't make sense
        // to make a new class so we cheat here and see realize it in
        // terms of the collection class.
        [DriverProperty]
        [Simulation(SimulationMode.ConstantValue, new string[] { }, Default = "True")]
        Boolean IKtPUsbChassisFanCollectionAlarm.Occurred
        {
            [NimbusCompilerModified]
            get
            {
                Boolean result;
                using (AcquireLock())
                {
                    CheckDisposed();
                    if (Session.InitOptions.SimulationEnabled)
                    {
                        // In simulation a fan alarm is always reported, unlike the temperature
                        // alarm, which reports False.
                        result = Convert.ToBoolean("True", CultureInfo.InvariantCulture.NumberFormat);
                        PollInstrumentErrors();
                    }
                    else
                    {
                        result = false;
                        // look for any alarms
                        for (Status.StatusBit bit = Status.StatusBit.Fan1; bit <= Status.StatusBit.Fan8; ++bit)
                        {
                            result = _usbChassisDriver._status.GetStatus(bit);
                            if (result)
                                break;
                        }

                        PollInstrumentErrors();
                    }
                }

                return result;

            }
        }
        #endregion

        #region Custom code block for Methods

        // Since the Alarm object is a property of the Collection object
        // we put the commands directly in there...it doesn't make sense
        // to make a new class so we cheat here and see realize it in
        // terms of the collection class.
        [NimbusCompilerModified]
        [DriverMethod]
        void IKtPUsbChassisFanCollectionAlarm.Clear()
        {
            using (AcquireLock())
            {
                CheckDisposed();
                // In simulation there are no status bits to clear, so only the error poll runs.
                if (Session.InitOptions.SimulationEnabled == true)
                {
                    PollInstrumentErrors();
                    return;
                }
                // Every fan bit from Fan1 to Fan8 is cleared, whatever the actual fan count is.
                for (Status.StatusBit bit = Status.StatusBit.Fan1; bit <= Status.StatusBit.Fan8; ++bit)
                {
                    _usbChassisDriver._status.ClearStatus(bit);
                }
                PollInstrumentErrors();
            }
        }
        #endregion
    }
}
