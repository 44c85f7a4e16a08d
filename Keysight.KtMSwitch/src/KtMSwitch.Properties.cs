/*
 * Returns the module serial number without taking the driver lock: the fixed text "Sim0000" in
 * simulation, otherwise the value InitializeIdentification stored in the session from
 * instr.GetSerialNumber.
 */
using System.IO.Ports;
using System.Net.Sockets;
using System.Resources;
using Ivi.Driver;
using Ivi.Swtch;
using KtMSwitchFundamentalWrapper;
using MindWorks.Nimbus;  
  
namespace Keysight.KtMSwitch  
{               
    public sealed partial class KtMSwitch : IKtMSwitchSystem
    {
        //******************************************************************************
        // Function: SerialNumber
        // Purpose: Get the serial number of the module
        //******************************************************************************
        [DriverProperty(Lock = false, SuppressPollInstrumentErrors = true)]
        [Simulation(SimulationMode.ConstantValue, Default = "Sim0000")]
        string IKtMSwitchSystem.SerialNumber
        {
            [NimbusCompilerModified]
            get
            {
                // Only disposal is checked; no instrument call is made on read, so the value is
                // the one stored at initialization.
                CheckDisposed();
                if (Session.InitOptions.SimulationEnabled)
                {
                    return "Sim0000";
                }

                return Session.InstrumentSerialNumber;
            }
        }
    } 
} 
