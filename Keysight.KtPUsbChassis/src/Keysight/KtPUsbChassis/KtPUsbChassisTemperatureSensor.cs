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
    /// The sensors are fixed as TS1 and TS2. The Temperature property maps each name to an ADC
    /// channel.
    /// </summary>
    [PhysicalNames("TS1, TS2", UseQualifiedNames = false)]
    // not cloneable
    // not exposable
    // strings are not serializable
    // not remote client enabled

    internal sealed class KtPUsbChassisTemperatureSensor : RepCap, IKtPUsbChassisTemperatureSensor
    {
        #region Custom code block for Attributes and Methods

        private KtPUsbChassis _usbChassisDriver;
        internal global::ingIOLib.IngotInterface _ingotInterface;

        #endregion Custom code block for Attributes and Methods

        // Basic Constructor for a Repcap object. DO NOT MODIFY!
        public KtPUsbChassisTemperatureSensor()
        {
        }

        #region Custom code block for InitNode

        // This method overrides the InitNode method in the base class which is called to 
        // intialize this node.
        internal override void InitNode()
        {
            // Important: call the base class first
            base.InitNode();

            // As with the clocks and fans, the hardware interface comes from the root driver and
            // is shared.
            _usbChassisDriver = (KtPUsbChassis)Root;
            if (_usbChassisDriver == null)
                throw new KtPUsbChassisException("KtPUsbChassisDriver not found.");

            _ingotInterface = _usbChassisDriver._ingotInterface;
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
        Double IKtPUsbChassisTemperatureSensor.Temperature
        {
            [NimbusCompilerModified]
            get
            {
                Double result;
                UInt32 tempSensor;

                using (AcquireLock())
                {
                    CheckDisposed();
                    if (Session.InitOptions.SimulationEnabled)
                    {
                        // Simulation always returns 0, which is the constant default, and no cache
                        // is kept.
                        result = Convert.ToDouble("0", CultureInfo.InvariantCulture.NumberFormat);
                        PollInstrumentErrors();
                    }
                    else
                    {
                        // TS1 reads the board temperature. Any other name, meaning TS2, reads the
                        // chassis temperature. The 1 passed below is a fixed first argument to
                        // ingGetADCValue.
                        if (PhysicalName == "TS1")
                            tempSensor = (UInt32)global::ingIOLib.IngotInterface.ADC.TEMP_BOARD;
                        else
                            tempSensor = (UInt32)global::ingIOLib.IngotInterface.ADC.TEMP_CHASSIS;

                        result = 0.0;
                        // The ADC value is returned as it is read, and a nonzero status throws.
                        if (_ingotInterface.ingGetADCValue(_usbChassisDriver._hwID, 1, tempSensor, out result) != 0)
                            throw new KtPUsbChassisException("Failed to read temperature sensor value.");
                        PollInstrumentErrors();
                    }
                }
                return result;
            }
        }

        #endregion
    }

    // Temperature sensor collection.  This class
    // also implements the temperature sensor alarm
    // class as well to share common code.
    // All of this custom code block is there
    // to deal with the special case of a shared
    // alarm status register.
    internal sealed class KtPUsbChassisTemperatureSensorCollection : RepCapCollection<KtPUsbChassisTemperatureSensor>, Ivi.Driver.IIviRepeatedCapabilityCollection<IKtPUsbChassisTemperatureSensor>, IKtPUsbChassisTemperatureSensorCollection, IKtPUsbChassisTemperatureSensorCollectionAlarm 
    {
        #region Custom code block for Attributes and Methods

        /// <summary>
        /// These flags are set only in the constructor. The alarm members read and clear the shared
        /// ChassisTemp status bit instead.
        /// </summary>
        private Boolean mAlarmEnabled;
        private Boolean mAlarmOccurred;
        private KtPUsbChassis _usbChassisDriver;
        internal global::ingIOLib.IngotInterface _ingotInterface;

        public KtPUsbChassisTemperatureSensorCollection(DriverNode parent, String repCapName)
            : base(parent, repCapName)
        {
            mAlarmEnabled = true;
            mAlarmOccurred = false;
        }
        #endregion

        #region Custom code block for InitNode

        // This method overrides the InitNode method in the base class which is called to 
        // intialize this node.
        internal override void InitNode()
        {
            // Important: call the base class first
            base.InitNode();

            // Unlike the fan collection, this one calls base.InitNode first. That works because
            // sensor names are static and no dynamic names need these fields.
            _usbChassisDriver = (KtPUsbChassis)Root;
            if (_usbChassisDriver == null)
                throw new KtPUsbChassisException("KtPUsbChassisDriver not found.");

            _ingotInterface = _usbChassisDriver._ingotInterface;
        }
        #endregion

        #region Custom code block for Methods

        [NimbusCompilerModified]
        [DriverMethod]
        IEnumerator<IKtPUsbChassisTemperatureSensor> IEnumerable<IKtPUsbChassisTemperatureSensor>.GetEnumerator()
        {
            IEnumerator<IKtPUsbChassisTemperatureSensor> result;
            using (AcquireLock())
            {
                CheckDisposed();
                result = EnumerateSensors();
                PollInstrumentErrors();
            }
            return result;
        }

        /// <summary>
        /// This iterator is lazy, so the sensors are produced after the lock taken in GetEnumerator
        /// has been released.
        /// </summary>
        private IEnumerator<IKtPUsbChassisTemperatureSensor> EnumerateSensors()
        {
            foreach (IKtPUsbChassisTemperatureSensor sensor in this)
                yield return sensor;
        }
        #endregion

        #region Custom code block for Attributes

        [DriverProperty(SuppressPollInstrumentErrors = true)]
        IKtPUsbChassisTemperatureSensor Ivi.Driver.IIviRepeatedCapabilityCollection<IKtPUsbChassisTemperatureSensor>.this[[NullAllowed] String name]
        {
            [NimbusCompilerModified]
            get
            {
                IKtPUsbChassisTemperatureSensor result;
                using (AcquireLock())
                {
                    CheckDisposed();
                    result = this[name];
                }
                return result;
            }
        }

        [DriverProperty(SuppressPollInstrumentErrors = true)]
        Int32 Ivi.Driver.IIviRepeatedCapabilityCollection<IKtPUsbChassisTemperatureSensor>.Count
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

        #region TemperatureSensorAlarm
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        IKtPUsbChassisTemperatureSensorCollectionAlarm IKtPUsbChassisTemperatureSensorCollection.Alarm
        {
            [NimbusCompilerModified]
            get
            {
                IKtPUsbChassisTemperatureSensorCollectionAlarm result;
                using (AcquireLock())
                {
                    CheckDisposed();
                    // The collection is its own alarm object.
                    result = this;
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
        void IKtPUsbChassisTemperatureSensorCollectionAlarm.Clear()
        {
            using (AcquireLock())
            {
                CheckDisposed();
                if (Session.InitOptions.SimulationEnabled == true)
                {
                    PollInstrumentErrors();
                    return;
                }
                // One ChassisTemp bit covers every sensor, so clearing it clears the alarm for TS1
                // and TS2 together.
                _usbChassisDriver._status.ClearStatus(Status.StatusBit.ChassisTemp);
                PollInstrumentErrors();
            }
        }
        #endregion

        #region Custom code block for Attributes
        // Since the Alarm object is a property of the Collection object
        // we put the commands directly in there...it doesn't make sense
        // to make a new class so we cheat here and see realize it in
        // terms of the collection class.
        [DriverProperty]
        [Simulation(SimulationMode.ConstantValue, new string[] { }, Default = "False")]
        Boolean IKtPUsbChassisTemperatureSensorCollectionAlarm.Occurred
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
                        result = Convert.ToBoolean("False", CultureInfo.InvariantCulture.NumberFormat);
                        PollInstrumentErrors();
                    }
                    else
                    {
                        // A single shared bit is read, so the alarm cannot tell which sensor
                        // raised it.
                        result = _usbChassisDriver._status.GetStatus(Status.StatusBit.ChassisTemp);
                        PollInstrumentErrors();
                    }
                }
                return result;
            }
        }
        #endregion
    }
}
