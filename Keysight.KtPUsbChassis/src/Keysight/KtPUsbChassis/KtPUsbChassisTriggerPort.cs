/*
 * Exposes each of the chassis's two external trigger connectors as a repeated capability, whose
 * direction and routed backplane line are read and written through the root driver's ingot
 * interface. InitNode must run first: it takes the root driver, which supplies the hardware id,
 * and picks the connector index from the physical name. Each hardware write first reads the port's
 * direction, line index and inversion into shared fields, then writes all three back with one of
 * them changed, so the settings it does not touch survive. Input.Destination and Output.Source
 * both reach the same line index in hardware. In simulation mode the drive type and routing
 * properties work from the value cache and make no hardware call.
 */
using System;
using System.Collections.Generic;
using Ivi.Driver;
using MindWorks.Nimbus;

using Keysight.KtPUsbChassis;
using KtPUsbChassis = Keysight.KtPUsbChassis.KtPUsbChassis;
using ingIOLib;

namespace Keysight.KtPUsbChassis
{
    /// <summary>
    /// One instance exists per listed physical name, and the name alone decides which connector the
    /// instance controls, so these names must match the string checks in InitNode.
    /// </summary>
    [PhysicalNames("TriggerPort1, TriggerPort2", UseQualifiedNames = false)]
    internal sealed class KtPUsbChassisTriggerPort : RepCap, IKtPUsbChassisTriggerPort, IIviRepeatedCapabilityIdentification, IKtPUsbChassisTriggerPortInput, IKtPUsbChassisTriggerPortOutput
    {
        /// <summary>
        /// Root driver, used for its hardware id on every ingot call; null until InitNode runs.
        /// </summary>
        private KtPUsbChassis _usbChassisDriver;
        internal IngotInterface _ingotInterface;
        /// <summary>
        /// Connector selector passed to every ingot call; it stays 0 if the physical name matches
        /// neither port.
        /// </summary>
        private uint m_extTrigIndex;
        /// <summary>
        /// These three fields hold the last hardware read, filled by GetTriggerSettings through out
        /// parameters; setters pass them back so the settings they do not change are written as
        /// read.
        /// </summary>
        private uint m_intTrigIndex;
        private uint m_trigDirection;
        private Boolean m_inverted;

        public KtPUsbChassisTriggerPort()
            : base()
        {
        }

        /// <summary>
        /// Picks the external trigger index from the physical name: TriggerPort1 is TRIG_1,
        /// TriggerPort2 is TRIG_2. Any other name leaves the index at 0.
        /// </summary>
        internal override void InitNode()
        {
            base.InitNode();
            // A root of an unrelated type makes this cast throw InvalidCastException; the null
            // check below covers only a null root.
            _usbChassisDriver = (KtPUsbChassis)Root;
            if (null == _usbChassisDriver )
            {
                throw new KtPUsbChassisException("KtPUsbChassisDriver not found.");
            }
            // Must be set before any property runs, since every hardware path below calls through
            // it.
            _ingotInterface = _usbChassisDriver._ingotInterface;
            if (PhysicalName == "TriggerPort1")
            {
                m_extTrigIndex = (uint)IngotInterface.Trigger.TRIG_1;
            }
            else if (PhysicalName == "TriggerPort2")
            {
                m_extTrigIndex = (uint)IngotInterface.Trigger.TRIG_2;
            }
        }

        /// <summary>
        /// Forward map from backplane trigger to hardware line index. It must hold the exact
        /// inverse of triggerByLineIndex, or a value written through one map will read back as a
        /// different line through the other.
        /// </summary>
        private static Dictionary<Trigger, uint> lineIndexByTrigger = new Dictionary<Trigger, uint>()
                                                                  {
                                                                      {Trigger.PXI_TRIG0, 0},
                                                                      {Trigger.PXI_TRIG1, 1},
                                                                      {Trigger.PXI_TRIG2, 2},
                                                                      {Trigger.PXI_TRIG3, 3},
                                                                      {Trigger.PXI_TRIG4, 4},
                                                                      {Trigger.PXI_TRIG5, 5},
                                                                      {Trigger.PXI_TRIG6, 6},
                                                                      {Trigger.PXI_TRIG7, 7},
                                                                  };

        /// <summary>
        /// Reverse map used by the getters. A hardware line index of 8 or more has no entry, so the
        /// lookup throws KeyNotFoundException; index 5 reads back as PXI_TRIG5.
        /// </summary>
        private static Dictionary<uint, Trigger> triggerByLineIndex = new Dictionary<uint, Trigger>()
                                                                  {
                                                                      {0, Trigger.PXI_TRIG0},
                                                                      {1, Trigger.PXI_TRIG1},
                                                                      {2, Trigger.PXI_TRIG2},
                                                                      {3, Trigger.PXI_TRIG3},
                                                                      {4, Trigger.PXI_TRIG4},
                                                                      {5, Trigger.PXI_TRIG5},
                                                                      {6, Trigger.PXI_TRIG6},
                                                                      {7, Trigger.PXI_TRIG7},
                                                                  };

        /// <summary>
        /// Refreshes the cached direction, line index and inversion flag from hardware. A failed
        /// read throws.
        /// </summary>
        private void GetTriggerSettings()
        {
            // Any non-zero status counts as failure, whatever code the hardware returns.
            if (0 != _ingotInterface.ingGetTriggerSettings(_usbChassisDriver._hwID, m_extTrigIndex,
                                                 out m_trigDirection, out m_intTrigIndex, out m_inverted))
                throw new KtPUsbChassisException("Failed to read trigger settings.");
        }

        /// <summary>
        /// Changes only the routed line. The fresh read first keeps the port's current direction
        /// and inversion, so writing them back leaves both unchanged. The cached index is updated
        /// only when the hardware returns 0; a failed write leaves the old value and throws.
        /// </summary>
        private void SetInternalTriggerIndex(Trigger trig)
        {
            // get current settings from ingot
            GetTriggerSettings();
            // A Trigger value with no entry in the map throws KeyNotFoundException here, before
            // anything is written to hardware.
            uint trigIndex = lineIndexByTrigger[trig];
            if (0 == _ingotInterface.ingSetTrigger(_usbChassisDriver._hwID, m_extTrigIndex, m_trigDirection, trigIndex, m_inverted))
            {
                m_intTrigIndex = trigIndex;
            }
            else
            {
                throw new KtPUsbChassisException("Failed to set trigger route.");
            }
        }

        #region IIviRepeatedCapabilityIdentification

        [DriverProperty(SuppressPollInstrumentErrors = true)]
        string IIviRepeatedCapabilityIdentification.Name
        {
            get
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    return Name;
                }
            }
        }

        #endregion

        #region IKtPUsbChassisTriggerPort
        [DriverProperty]
        [Simulation(SimulationMode.LastValue, Default = "Input")]
        TriggerPortDriveType IKtPUsbChassisTriggerPort.DriveType
        {
            get
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    // In simulation the last value set is returned, or Input when nothing has been
                    // set yet.
                    if (Session.InitOptions.SimulationEnabled == true)
                    {
                        object value;
                        TriggerPortDriveType returnValue = GetCacheValue(out value) ? (TriggerPortDriveType)value : (TriggerPortDriveType)Enum.Parse(typeof(TriggerPortDriveType), "Input");
                        PollInstrumentErrors();
                        return returnValue;
                    }
                    else
                    {
                        // Refreshes m_trigDirection so the answer reflects the hardware rather
                        // than an earlier cached read.
                        GetTriggerSettings();
                        // The hardware reports TRIG_IN as input; every other value, including an
                        // unexpected one, is reported as Output.
                        if (m_trigDirection == (uint)IngotInterface.Trigger.TRIG_IN)
                        {
                            PollInstrumentErrors();
                            return TriggerPortDriveType.Input;
                        }
                        else
                        {
                            PollInstrumentErrors();
                            return TriggerPortDriveType.Output;
                        }
                    }
                }
            }

            set
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    if (Session.InitOptions.SimulationEnabled == true)
                    {
                        // Only the cache changes, and a later simulated get returns this value.
                        UpdateCacheValue(value);
                    }
                    else
                    {
                        // Read first so the current line index and inversion are written back
                        // unchanged along with the new direction.
                        GetTriggerSettings();
                        uint trigDir;
                        if (value == TriggerPortDriveType.Input)
                        {
                            // The direction codes match the check in the getter.
                            trigDir = (uint)IngotInterface.Trigger.TRIG_IN;
                        }
                        else // output
                        {
                            // Any value other than Input, not only Output, selects TRIG_OUT.
                            trigDir = (uint)IngotInterface.Trigger.TRIG_OUT;
                        }
                        // m_trigDirection is not updated after this write; the next
                        // GetTriggerSettings call refreshes it from hardware.
                        if (0 != _ingotInterface.ingSetTrigger(_usbChassisDriver._hwID, m_extTrigIndex, trigDir, m_intTrigIndex, m_inverted))
                            throw new KtPUsbChassisException("Failed to set trigger direction.");
                    }
                    // Reached in both modes, after either a successful write or a cache update.
                    PollInstrumentErrors();
                }
            }
        }
        
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        IKtPUsbChassisTriggerPortInput IKtPUsbChassisTriggerPort.Input
        {
            get
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    // Input and Output both return this same object, so their properties act on
                    // this port's fields and hardware connector.
                    return this;
                }
            }
        }

        [DriverProperty(SuppressPollInstrumentErrors = true)]
        IKtPUsbChassisTriggerPortOutput IKtPUsbChassisTriggerPort.Output
        {
            get
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    return this;
                }
            }
        }
        #endregion


        #region IKtPUsbChassisTriggerPortInput
        [DriverProperty]
        [Simulation(SimulationMode.LastValue, Default = "PXI_TRIG0")]
        Trigger IKtPUsbChassisTriggerPortInput.Destination
        {
            get
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    if (Session.InitOptions.SimulationEnabled == true)
                    {
                        object value;
                        Trigger returnValue = GetCacheValue(out value) ? (Trigger)value : (Trigger)Enum.Parse(typeof(Trigger), "PXI_TRIG0");
                        PollInstrumentErrors();
                        return returnValue;
                    }
                    else
                    {
                        // Reads into locals, so the cached fields keep their old values; only the
                        // line index is used.
                        uint direction;
                        uint externalRouteDestinationIndex;
                        Boolean inverted;
                        if (0 != _ingotInterface.ingGetTriggerSettings(_usbChassisDriver._hwID, m_extTrigIndex,
                            out direction, out externalRouteDestinationIndex, out inverted))
                            throw new KtPUsbChassisException("Failed to read trigger settings.");
                        // A returned line index of 3 maps to PXI_TRIG3; an index outside 0 to 7
                        // throws KeyNotFoundException.
                        Trigger retVal = triggerByLineIndex[externalRouteDestinationIndex];
                        PollInstrumentErrors();
                        return retVal;
                    }
                }
            }

            set
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    if (Session.InitOptions.SimulationEnabled == true)
                    {
                        UpdateCacheValue(value);
                    }
                    else
                    {
                        // Writes the same hardware line index that Output.Source writes, so
                        // setting either one changes what both report.
                        SetInternalTriggerIndex(value);
                    }
                    PollInstrumentErrors();
                }
            }
        }
        #endregion

        #region IKtPUsbChassisTriggerPortOutput
        [DriverProperty]
        [Simulation(SimulationMode.LastValue, Default = "PXI_TRIG0")]
        Trigger IKtPUsbChassisTriggerPortOutput.Source
        {
            get
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    if (Session.InitOptions.SimulationEnabled == true)
                    {
                        object value;
                        Trigger returnValue = GetCacheValue(out value) ? (Trigger)value : (Trigger)Enum.Parse(typeof(Trigger), "PXI_TRIG0");
                        PollInstrumentErrors();
                        return returnValue;
                    }
                    else
                    {
                        uint direction;
                        uint externalRouteDestinationIndex;
                        Boolean inverted;
                        if (0 != _ingotInterface.ingGetTriggerSettings(_usbChassisDriver._hwID, m_extTrigIndex,
                            out direction, out externalRouteDestinationIndex, out inverted))
                            throw new KtPUsbChassisException("Failed to read trigger settings.");
                        // Same read and lookup as Input.Destination: source and destination both
                        // report the one line the port is routed to.
                        Trigger retVal = triggerByLineIndex[externalRouteDestinationIndex];
                        PollInstrumentErrors();
                        return retVal;
                    }
                }
            }

            set
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    if (Session.InitOptions.SimulationEnabled == true)
                    {
                        UpdateCacheValue(value);
                    }
                    else
                    {
                        // The hardware holds one line index per port, whatever its direction, so
                        // this shares SetInternalTriggerIndex with Input.Destination.
                        SetInternalTriggerIndex(value); 
                    }
                    PollInstrumentErrors();
                }
            }
        }
        #endregion
    }
}
