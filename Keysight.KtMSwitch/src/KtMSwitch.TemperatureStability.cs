/*
 * Exposes the temperature stabilization controls of the module through instr: one call restarts
 * the temperature control and one reports whether it has settled. Both take the driver lock, skip
 * the hardware in simulation and turn a nonzero status into an Exception carrying the number.
 */
using System;
using System.IO.Ports;
using System.Net.Sockets;
using System.Resources;
using Ivi.Driver;
using Ivi.Swtch;
using KtMSwitchFundamentalWrapper;
using MindWorks.Nimbus;  
  
namespace Keysight.KtMSwitch  
{               
    public sealed partial class KtMSwitch : IKtMSwitchTempatureStability
    {
        //******************************************************************************
        // Function: ResetTemperatureControl
        // Purpose: Resets the temperature status flag and reinitializes the temperature control of the switch/attenuator
        //******************************************************************************
        [DriverMethod]
        [NimbusCompilerModified]
        void IKtMSwitchTempatureStability.ResetTemperatureControl() 
        { 
            using (AcquireLock())
            {
                CheckDisposed();

                int nStatus = 0;
                string msg = string.Empty; 

                if (Session.InitOptions.SimulationEnabled)
                {
                    PollInstrumentErrors();
                    return;
                }

                // A nonzero status throws before PollInstrumentErrors is reached; in simulation
                // the reset is skipped entirely.
                nStatus = instr.ResetTempControl();
                if (nStatus != 0)
                {
                    msg = string.Format("Error reset temperature control: {0}", nStatus);
                    throw new Exception(msg);
                }

                PollInstrumentErrors();  
            }
        } 

        //******************************************************************************
        // Function: IsTemperatureStabilized
        // Purpose: Return TRUE if attenuation/switching are stabilized over temperature.
        //******************************************************************************
        [DriverMethod]
        [NimbusCompilerModified]
        bool IKtMSwitchTempatureStability.IsTemperatureStabilized() 
        { 
            bool stateTempStable = false;

            using (AcquireLock())
            {
                CheckDisposed();

                int nStatus = 0;
                string msg = string.Empty;

                // Simulation always reports true, so a loop polling this method ends on its first
                // read there.
                if (Session.InitOptions.SimulationEnabled)
                {
                    bool mwStatus = true;
                    PollInstrumentErrors();
                    return mwStatus;
                }

                // IsTempStabilized writes the flag into stateTempStable by reference; a failing
                // status throws instead of returning the flag.
                nStatus = instr.IsTempStabilized(ref stateTempStable);
                if (nStatus != 0)
                {
                    msg = string.Format("Error getting temperature stabilized status : {0}", nStatus);
		            throw new Exception(msg);
                }

                PollInstrumentErrors();  
            }
 	        return stateTempStable;
        }
    } 
} 
