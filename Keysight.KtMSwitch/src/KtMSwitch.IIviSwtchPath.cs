/*
 * Implements the IVI switch path interface by wrapping private helpers of the main partial class.
 * Each member takes the driver lock, checks disposal and rejects null arguments where it has any.
 * It then delegates to _CanConnect, _Connect, _Disconnect, DisconnectAll or _GetPath and calls
 * PollInstrumentErrors before the lock is released. Path state lives in the recorded-path list
 * those helpers share, so CanConnect, GetPath and Disconnect see what earlier Connect calls
 * recorded. SetPath is refused as not supported, and the debounce members return without waiting.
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
    public sealed partial class KtMSwitch : IIviSwtchPath
    {
        #region IIviSwtchPath Members

        /// <summary>
        /// Always true, as WaitForDebounce returns at once.
        /// </summary>
        [DriverProperty]
        [Simulation(SimulationMode.Manual)]
        bool IIviSwtchPath.IsDebounced
        {
            [NimbusCompilerModified]
            get
            {
                bool retVal;
                using (AcquireLock())
                {
                    CheckDisposed();
                    retVal = true;
                    PollInstrumentErrors();
                }
                return retVal;
            }
        }

        //******************************************************************************
        // Function: CanConnect
        // Purpose: Returns whether a path can be made between the two specified channels.
        //******************************************************************************
        [DriverMethod]
        [NimbusCompilerModified]
        PathCapability IIviSwtchPath.CanConnect(string channel1, string channel2)
        {
            PathCapability returnValue;
            using (AcquireLock())
            {
                CheckDisposed();

                // channel2 is tested before channel1, so when both are null the
                // ArgumentNullException names channel2; Connect, Disconnect and GetPath keep the
                // same order.
                if (channel2 == null)
                {
                    throw new ArgumentNullException("channel2");
                }
                if (channel1 == null)
                {
                    throw new ArgumentNullException("channel1");
                }


                // _CanConnect consults only the channel table and the recorded paths, never instr,
                // so it answers the same way in simulation as on hardware.
                returnValue = _CanConnect(channel1, channel2);
                PollInstrumentErrors();
            }
            return returnValue;
        }

        [DriverMethod]
        [NimbusCompilerModified]
        void IIviSwtchPath.Connect(string channel1, string channel2)
        {
            using (AcquireLock())
            {
                CheckDisposed();
                if (channel2 == null)
                {
                    throw new ArgumentNullException("channel2");
                }
                if (channel1 == null)
                {
                    throw new ArgumentNullException("channel1");
                }
                // On an available path _Connect closes the relay through CloseChannel and records
                // the path; each other capability it knows throws an IVI exception. In simulation
                // CloseChannel returns early but the path is still recorded, so later GetPath and
                // Disconnect calls find it.
                _Connect(channel1, channel2);
                PollInstrumentErrors();
            }
        }
        
        [DriverMethod]
        [NimbusCompilerModified]
        void IIviSwtchPath.Disconnect(string channel1, string channel2)
        {
            using (AcquireLock())
            {
                CheckDisposed();
                if (channel2 == null)
                {
                    throw new ArgumentNullException("channel2");
                }
                if (channel1 == null)
                {
                    throw new ArgumentNullException("channel1");
                }

                // Throws NoSuchPathException when no recorded path has these two end points in
                // either order.
                _Disconnect(channel1, channel2);
                PollInstrumentErrors();
            }
        }

        [DriverMethod]
        [NimbusCompilerModified]
        void IIviSwtchPath.DisconnectAll()
        {
            using (AcquireLock())
            {
                CheckDisposed();

                // Resolves to the private int DisconnectAll, not this explicit interface member,
                // so there is no recursion; it opens every recorded bank and clears the
                // bookkeeping.
                DisconnectAll();
                PollInstrumentErrors();
            }
        }

        [DriverMethod]
        [NimbusCompilerModified]
        string[] IIviSwtchPath.GetPath(string channel1, string channel2)
        {
            string[] retVal;
            using (AcquireLock())
            {
                CheckDisposed();
                if (channel2 == null)
                {
                    throw new ArgumentNullException("channel2");
                }
                if (channel1 == null)
                {
                    throw new ArgumentNullException("channel1");
                }
                // One element for each leg of the comma-joined path string.
                retVal = _GetPath(channel1, channel2).Split(',');
                PollInstrumentErrors();
            }
            return retVal;
        }
        
        [DriverMethod]
        [NimbusCompilerModified]
        void IIviSwtchPath.SetPath(string[] pathList)
        {
            using (AcquireLock())
            {
                CheckDisposed();
                if (pathList == null)
                {
                    throw new ArgumentNullException("pathList");
                }

                // The null check comes first, so a null list still raises ArgumentNullException
                // instead of the not-supported error.
                throw ErrorService.OperationNotSupported("IIviSwtchPath", "SetPath");
            }
        }

        [DriverMethod]
        [NimbusCompilerModified]
        void IIviSwtchPath.WaitForDebounce(PrecisionTimeSpan maximumTime)
        {
            using (AcquireLock())
            {
                CheckDisposed();
                // maximumTime is not read; the call returns as soon as the lock has been taken and
                // disposal checked.
                PollInstrumentErrors();
            }
        }

        #endregion    
    } 
} 
