/*
 * Exposes the IVI switch root interface: the channel collection comes from the shared
 * repeated-capability table, and the path and scan interfaces are this same object, whose members
 * live in the other partial files. Each getter takes the lock and checks disposal but does not
 * poll for instrument errors.
 */
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using System.Resources;
using Ivi.Driver;
using Ivi.Swtch;
using KtMSwitchFundamentalWrapper;
using MindWorks.Nimbus;  
  
namespace Keysight.KtMSwitch  
{               
    public sealed partial class KtMSwitch : IIviSwtch
    {
        #region IIviSwtch Properties

        //******************************************************************************
        // Function: Channels
        // Purpose: Get the switch channels
        //******************************************************************************
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        IIviSwtchChannelCollection IIviSwtch.Channels
        {
            [NimbusCompilerModified]
            get
            {
                IIviSwtchChannelCollection retVal;
                using (AcquireLock())
                {
                    CheckDisposed();
                    // Same CollectionStyleRepCaps entry as the driver-specific Channels property,
                    // so both views see one set of channels.
                    retVal = (IIviSwtchChannelCollection)CollectionStyleRepCaps[typeof(KtMSwitchChannel)];
                }
                return retVal;
            }
        }

        //******************************************************************************
        // Function: Path
        // Purpose: Return the IIviSwtchPath interface
        //******************************************************************************
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        IIviSwtchPath IIviSwtch.Path
        {
            [NimbusCompilerModified]
            get
            {
                IIviSwtchPath retVal;
                using (AcquireLock())
                {
                    CheckDisposed();
                    // Path calls reach the explicit IIviSwtchPath implementation on this object
                    // and share its recorded-path list with the route and reset members.
                    retVal = this;
                }
                return retVal;
            }
        }

        //******************************************************************************
        // Function: Scan
        // Purpose: Return the IIviSwtchScan interface
        //******************************************************************************
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        IIviSwtchScan IIviSwtch.Scan
        {
            [NimbusCompilerModified]
            get
            {
                IIviSwtchScan retVal;
                using (AcquireLock())
                {
                    CheckDisposed();
                    // Scan calls likewise go to the explicit IIviSwtchScan implementation on this
                    // object.
                    retVal = this;
                }
                return retVal;
            }
        }
        
        #endregion
    } 
} 
