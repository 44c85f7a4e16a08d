using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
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
    /// Each physical name selects one hardware clock. InitNode binds the getter and setter only for
    /// these three exact strings, so a new name added here also needs a branch there.
    /// </summary>
    [PhysicalNames("OUTPUT_10, OUTPUT_100, INPUT_10", UseQualifiedNames = false)]
    // not cloneable
    // not exposable
    // strings are not serializable
    // not remote client enabled

    internal sealed class KtPUsbChassisClocks : RepCap, IKtPUsbChassisClocks
    {
        #region Custom code block for Attributes and Methods

        // These are the definitions for the two method pointer objects for the clocks

        // Ext(10|100)MHz Ref ClkGetter
        private delegate Int32 RefClkGetter(StringBuilder chassisUniqueID, out Boolean refEnabled);
        /// <summary>
        /// Bound once in InitNode and then called by Enabled. It stays null in simulation, and also
        /// for any physical name that InitNode does not match.
        /// </summary>
        private RefClkGetter getClockState;
        // end of Ext(10|100)MHz Ref ClkGetter

        //Ext(10|100)MHz Ref ClkSetter
        private delegate Int32 RefClkSetter(StringBuilder chassisUniqueID, Boolean refEnable);
        /// <summary>
        /// Set alongside getClockState. The same null rule applies: in hardware mode a name that is
        /// not matched would make the Enabled setter fail with a null reference.
        /// </summary>
        private RefClkSetter setClockState;
        // end of Ext(10|100)MHz Ref ClkSetter

        private KtPUsbChassis _usbChassisDriver;
        internal global::ingIOLib.IngotInterface _IngotInterface;

        #endregion

        // Basic Constructor for a Repcap object. DO NOT MODIFY!
        public KtPUsbChassisClocks()
        {
        }

        #region Custom code block for InitNode

        // This method overrides the InitNode method in the base class which is called to 
        // intialize this node.
        internal override void InitNode()
        {
            // Important: call the base class first
            base.InitNode();

            // Root is cast to the concrete driver. A Root of any other type throws
            // InvalidCastException here, so the null check only covers a missing root.
            _usbChassisDriver = (KtPUsbChassis)Root;
            if (_usbChassisDriver == null)
                throw new KtPUsbChassisException("KtPUsbChassisDriver not found.");

            // The interface is taken from the root driver rather than created here, so every clock
            // shares the driver's single hardware connection.
            _IngotInterface = _usbChassisDriver._ingotInterface;

            // In simulation the delegates are never bound. Enabled must therefore branch on
            // SimulationEnabled before it touches getClockState or setClockState.
            if (!Session.InitOptions.SimulationEnabled)
            {
                // The names must match the PhysicalNames attribute exactly, case included, because
                // plain string equality is used.
                if (this.PhysicalName == "OUTPUT_10")
                {
                    setClockState = _IngotInterface.ingSetExt10MHzRefOutputState.Invoke;
                    getClockState = _IngotInterface.ingGetExt10MHzRefOutputState.Invoke;
                }

                else if (this.PhysicalName == "OUTPUT_100")
                {
                    setClockState = _IngotInterface.ingSetExt100MHzRefOutputState.Invoke;
                    getClockState = _IngotInterface.ingGetExt100MHzRefOutputState.Invoke;
                }

                else if (this.PhysicalName == "INPUT_10")
                {
                    setClockState = _IngotInterface.ingSetExt10MHzRefInputState.Invoke;
                    getClockState = _IngotInterface.ingGetExt10MHzRefInputState.Invoke;
                }
            }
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
                // The lock is held while the name is read, so the read cannot interleave with
                // disposal on another thread.
                String result; using (AcquireLock())
                {
                    CheckDisposed();
                    result = this.Name;
                }
                return result;
            }
        }

        #endregion

        #region HandCodedAttributesAndMethods
        // If there are any properties or methods that are not contained in Primary.cs
        // to be included in the RepCap class then they can be added in this file.
        #endregion

        #region Custom code block for Attributes

        [DriverProperty]
        [Simulation(SimulationMode.LastValue, new string[] { }, Default = "True")]
        bool IKtPUsbChassisClocks.Enabled
        {
            [NimbusCompilerModified]
            get
            {
                // The value is always assigned, either from the cache, from the default or through
                // the out parameter, before it is returned.
                Boolean result;
                Object tempVal;
                using (AcquireLock())
                {
                    CheckDisposed();
                    if (Session.InitOptions.SimulationEnabled)
                    {
                        // In simulation the last value written is returned. Before any write the
                        // default is True, which matches the Simulation attribute.
                        if (GetCacheValue(out tempVal))
                            result = (Boolean)tempVal;
                        else
                            result = Convert.ToBoolean("True", CultureInfo.InvariantCulture.NumberFormat);
                    }
                    else
                    {
                        // A nonzero status from the hardware getter means the read failed.
                        if (getClockState(_usbChassisDriver._hwID, out result) != 0)
                            throw new KtPUsbChassisException("Unable to read clock state.");
                    }

                    PollInstrumentErrors();
                }
                return result;
            }
            [NimbusCompilerModified]
            set
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    if (Session.InitOptions.SimulationEnabled)
                        UpdateCacheValue(value);
                    else
                    {
                        // As in the getter, a nonzero status means the write failed.
                        if (setClockState(_usbChassisDriver._hwID, value) != 0)
                            throw new KtPUsbChassisException("Unable to set clock state.");
                    }
                    PollInstrumentErrors();
                }
            }
        }

        #endregion HandCodedAttributesAndMethods
    }

    /// <summary>
    /// The collection holds the three statically named clocks from the attribute on the class.
    /// </summary>
    internal sealed class KtPUsbChassisClocksCollection : RepCapCollection<KtPUsbChassisClocks>, Ivi.Driver.IIviRepeatedCapabilityCollection<IKtPUsbChassisClocks>, IKtPUsbChassisClockCollection
    {
        #region Custom code block for Methods

        public KtPUsbChassisClocksCollection(DriverNode parent, String repCapName)
            : base(parent, repCapName)
        {
        }

        [NimbusCompilerModified]
        [DriverMethod]
        IEnumerator<IKtPUsbChassisClocks> IEnumerable<IKtPUsbChassisClocks>.GetEnumerator()
        {
            IEnumerator<IKtPUsbChassisClocks> result;
            using (AcquireLock())
            {
                CheckDisposed();
                result = EnumerateClocks();
                PollInstrumentErrors();
            }
            return result;
        }

        /// <summary>
        /// This iterator is lazy. GetEnumerator returns it while holding the lock, but the items
        /// are produced after the lock has been released.
        /// </summary>
        private IEnumerator<IKtPUsbChassisClocks> EnumerateClocks()
        {
            foreach (IKtPUsbChassisClocks clock in this)
                yield return clock;
        }

        [DriverProperty(SuppressPollInstrumentErrors = true)]
        IKtPUsbChassisClocks Ivi.Driver.IIviRepeatedCapabilityCollection<IKtPUsbChassisClocks>.this[[NullAllowed] String name]
        {
            [NimbusCompilerModified]
            get
            {
                IKtPUsbChassisClocks result;
                using (AcquireLock())
                {
                    CheckDisposed();
                    result = this[name];
                }
                return result;
            }
        }

        [DriverProperty(SuppressPollInstrumentErrors = true)]
        Int32 Ivi.Driver.IIviRepeatedCapabilityCollection<IKtPUsbChassisClocks>.Count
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
    }
}
