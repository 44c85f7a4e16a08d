/*
 * Represents one monitored supply rail, identified by a physical name that encodes its slot and
 * nominal voltage. InitNode parses that name once into a slot number, an ADC channel code and an
 * expected voltage, which the Voltage and ExpectedVoltage getters then use. Voltage reads the ADC
 * through the root driver's ingot interface. The Alarm property returns this same object, whose
 * Clear and Occurred members go to the root driver's status store, keyed by the rail's name. In
 * simulation mode no hardware or status store is touched: Voltage and ExpectedVoltage return 0 and
 * Occurred returns true.
 */
using System;
using Ivi.Driver;
using MindWorks.Nimbus;

using Keysight.KtPUsbChassis;
using KtPUsbChassis = Keysight.KtPUsbChassis.KtPUsbChassis;
using ingIOLib;

namespace Keysight.KtPUsbChassis
{
    [PhysicalNames("B1_1_0, B1_1_25, B1_3_3, B1_5_0, M1_12_0, M1_3_3", UseQualifiedNames = false)]
    internal sealed class KtPUsbChassisVoltageRail : RepCap, IKtPUsbChassisVoltageRail, IIviRepeatedCapabilityIdentification, IKtPUsbChassisVoltageRailAlarm
    {
        private KtPUsbChassis _usbChassisDriver;
        internal IngotInterface _ingotInterface;

        /// <summary>
        /// Slot number passed to the ADC read, taken from the first section of the name.
        /// </summary>
        private uint slot;
        /// <summary>
        /// ADC channel code chosen in InitNode and cast to uint for the ingot call.
        /// </summary>
        private uint adcIndex;
        /// <summary>
        /// Nominal rail voltage taken from the name; it stays 0 if no voltage pattern matches.
        /// </summary>
        private double expectedVoltage;

        public KtPUsbChassisVoltageRail()
            : base()
        {
        }

        internal override void InitNode()
        {
            base.InitNode();
            _usbChassisDriver = (KtPUsbChassis)Root;
            if (null == _usbChassisDriver)
            {
                throw new KtPUsbChassisException("KtPUsbChassisDriver not found.");
            }
            _ingotInterface = _usbChassisDriver._ingotInterface;


            // set properties of this subinstance, based on its repcap name which is like B1_1_0, M1_3_3...
            // first section is 'B#' for backplane node (slot 1), or 'M#' for module node, # = slot number
            // remaining sections give the expected voltage of the rail
            string thisRepCapName = PhysicalName;
            // M12_3_3 splits into M12, 3 and 3; only the first section sets the slot, while the
            // voltage tests search the whole name.
            string[] nameSects = thisRepCapName.Split('_');
            bool isBackplaneFlag = false;
            // Any first section containing B counts as backplane, which also decides the 3.3 V
            // channel below.
            if (nameSects[0].Contains("B"))
            {
                slot = 1;
                isBackplaneFlag = true;
            }
            else
            {
                // All digits after the M give the slot, for example M12 is slot 12.
                slot = uint.Parse(nameSects[0].Substring(1));
            }
            // Default channel if no pattern matches. The tests run in order and the first match
            // wins: M1_12_0 fails 1_0, 1_25, 3_3 and 5_0, then matches 12_0, giving VOLTAGE_PXI_12
            // and 12.0.
            IngotInterface.ADC thisADCIndex = IngotInterface.ADC.VOLTAGE_1;
            if (thisRepCapName.Contains("1_0"))
            {
                thisADCIndex = IngotInterface.ADC.VOLTAGE_1;
                expectedVoltage = 1.0;
            }
            else if (thisRepCapName.Contains("1_25"))
            {
                thisADCIndex = IngotInterface.ADC.VOLTAGE_1_25;
                expectedVoltage = 1.25;
            }
            else if (thisRepCapName.Contains("3_3"))
            {
                // The 3.3 V rail uses a different channel for each kind of name: B1_3_3 reads
                // ADC_VOLTAGE_3_3 and M1_3_3 reads VOLTAGE_PXI_3_3.
                if (isBackplaneFlag)
                    thisADCIndex = IngotInterface.ADC.ADC_VOLTAGE_3_3;
                else
                    thisADCIndex = IngotInterface.ADC.VOLTAGE_PXI_3_3;
                expectedVoltage = 3.3;
            }
            else if (thisRepCapName.Contains("5_0"))
            {
                thisADCIndex = IngotInterface.ADC.VOLTAGE_5;
                expectedVoltage = 5.0;
            }
            else if (thisRepCapName.Contains("12_0"))
            {
                thisADCIndex = IngotInterface.ADC.VOLTAGE_PXI_12;
                expectedVoltage = 12.0;
            }
            adcIndex = (uint)thisADCIndex;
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

        #region IKtPUsbChassisVoltageRail


        [DriverProperty(SuppressPollInstrumentErrors = true)]
        IKtPUsbChassisVoltageRailAlarm IKtPUsbChassisVoltageRail.Alarm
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

        [DriverProperty]
        [Simulation(SimulationMode.ConstantValue, Default = "0")]
        double IKtPUsbChassisVoltageRail.Voltage
        {
            get
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    double result;
                    if (Session.InitOptions.SimulationEnabled == true)
                    {
                        // Simulation returns the constant 0 given in the attribute, without
                        // reading hardware.
                        result = Convert.ToDouble("0");
                        PollInstrumentErrors();
                        return result;
                    }
                    result = 0.0;
                    // slot and adcIndex come from InitNode; a non-zero status throws, and the out
                    // value is then discarded.
                    if (0 != _ingotInterface.ingGetADCValue(_usbChassisDriver._hwID, slot, adcIndex, out result))
                        throw new KtPUsbChassisException("Failed to read rail voltage");
                    PollInstrumentErrors();
                    return result;
                }
            }
        }

        [DriverProperty]
        [Simulation(SimulationMode.ConstantValue, Default = "0")]
        double IKtPUsbChassisVoltageRail.ExpectedVoltage
        {
            get
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    double result;
                    if (Session.InitOptions.SimulationEnabled == true)
                    {
                        result = Convert.ToDouble("0");
                        PollInstrumentErrors();
                        return result;
                    }
                    // No hardware call is made: the value was fixed by InitNode from the physical
                    // name.
                    result = expectedVoltage;

                    PollInstrumentErrors();
                    return result;
                }
            }
        }

        #endregion


        #region KtPUsbChassisVoltageRailAlarm


        [DriverMethod]
        void IKtPUsbChassisVoltageRailAlarm.Clear()
        {
            using (AcquireLock())
            {
                CheckDisposed();
                if (Session.InitOptions.SimulationEnabled == true)
                {
                    PollInstrumentErrors();
                    return;
                }
                // Alarm state lives in the root driver's status store, keyed by this rail's name.
                _usbChassisDriver._status.ClearStatus(Name);
                PollInstrumentErrors();
            }
        }

        [DriverProperty]
        [Simulation(SimulationMode.ConstantValue, Default = "True")]
        bool IKtPUsbChassisVoltageRailAlarm.Occurred
        {
            get
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    bool result;
                    if (Session.InitOptions.SimulationEnabled == true)
                    {
                        result = Convert.ToBoolean("True");
                        PollInstrumentErrors();
                        return result;
                    }

                    // Reads the same store and key that Clear resets.
                    result = _usbChassisDriver._status.GetStatus(Name);
                    PollInstrumentErrors();
                    return result;
                }
            }
        }

        #endregion

    }
}
