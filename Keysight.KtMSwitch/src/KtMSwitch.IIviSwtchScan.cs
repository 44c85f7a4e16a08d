/*
 * Implements the IVI scan interface by translating each property and method into a
 * status-returning call on instr, the wrapper opened in the main partial class. Every member takes
 * the driver lock and checks disposal. In simulation the hardware is skipped: getters return
 * constants or the value last cached by UpdateCacheValue, and methods that would reach instr
 * return at once. On hardware any nonzero status becomes a plain Exception carrying the status
 * number. Trigger settings travel as strings and are mapped to the codes 0, 3 and 100 to 107 in
 * both directions, with the same tables repeated in the getters, setters and ConfigureTrigger.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net.Sockets;
using System.Resources;
using Ivi.Driver;
using Ivi.Swtch;
using KtMSwitchFundamentalWrapper;
using MindWorks.Nimbus;  
  
namespace Keysight.KtMSwitch  
{               
    public sealed partial class KtMSwitch : IIviSwtchScan
    {

        #region IIviSwtchScan Members
        //******************************************************************************
        // Function: List
        // Purpose: Gets the scanlist
        //******************************************************************************
        [DriverProperty]
        [Simulation(SimulationMode.Manual)]
        string IIviSwtchScan.List
        {
            // Reads the scan list as one string from instr; in simulation the result is always the
            // empty string, whatever was last assigned or configured.
            [NimbusCompilerModified]
            get
            {
                int nStatus = 0;
                string errMsg = string.Empty;

                string returnVal;

                using (AcquireLock())
                {
                    CheckDisposed();

                    // Simulation is tested after the disposal check and before any use of instr,
                    // which stays null when the driver was opened in simulation.
                    if (Session.InitOptions.SimulationEnabled)
                    {
                        returnVal = "";
                        PollInstrumentErrors();

                        return returnVal;
                    }

                    // Get the scanlist
                    string  mwListWorking = ""; 
                    // GetScanlist writes the list into mwListWorking by reference; its int return
                    // is the status, 0 meaning success.
                    nStatus = instr.GetScanlist(ref mwListWorking);

                    // With a status of 5, for instance, the message reads "Error getting the
                    // scanlist : 5"; no text from the wrapper itself is included.
                    if (nStatus != 0)
                    {
                        errMsg = string.Format("Error getting the scanlist : {0}", nStatus);
                        throw new Exception(errMsg);
                    }
                    
                    returnVal = mwListWorking;
                    
                    PollInstrumentErrors();  
                }
                return returnVal;
            }
            [NimbusCompilerModified]
            set
            {
                int nStatus = 0;
                string errMsg = string.Empty;

                using (AcquireLock())
                {
                    CheckDisposed();

                    // The null test precedes the simulation test, so null is rejected in both
                    // modes, while the empty-string test comes after it, so an empty list is
                    // accepted and dropped in simulation.
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }

                    if (Session.InitOptions.SimulationEnabled)
                    {
                        PollInstrumentErrors();  
                        return;
                    }
                    // An empty list is refused before it reaches instr; text made only of spaces
                    // is not caught here and is passed on.
                    if (value == "")
                    {
                        errMsg = string.Format("The scanlist cannot be empty");
                        throw new Exception(errMsg);
                    }

                    // A nonzero status from SetScanlist is reported as an Exception with that
                    // number, and PollInstrumentErrors is then skipped.
                    nStatus = instr.SetScanlist(value);
                    if (nStatus != 0)
                    {
                        errMsg = string.Format("Error setting the scanlist : {0}", nStatus);
                        throw new Exception(errMsg);
                    }
                  
                    PollInstrumentErrors();
                }
            }
        }

        //******************************************************************************
        // Function: IsScanning
        // Purpose: Whether the switch is scanning
        //******************************************************************************
        [DriverProperty]
        [Simulation(SimulationMode.ConstantValue, Default = "True")]
        bool IIviSwtchScan.IsScanning
        {
            // Simulation returns true on every read, matching the constant in the Simulation
            // attribute; Convert.ToBoolean parses the text "True" to true.
            [NimbusCompilerModified]
            get
            {
                int nStatus = 0;
                string errMsg = string.Empty;

                bool returnVal;

                using (AcquireLock())
                {
                    CheckDisposed();

                    if (Session.InitOptions.SimulationEnabled)
                    {
                        returnVal = Convert.ToBoolean("True");
                        PollInstrumentErrors();
                        return returnVal;  
                    }
                    
                    // Get the scanning status
                    bool mwIsScanning = false; 

                    // IsScanning fills mwIsScanning by reference and returns a status;
                    // WaitForScanComplete polls the same call in a loop.
                    nStatus = instr.IsScanning(ref mwIsScanning);
                    if (nStatus != 0)
                    {
                        errMsg = string.Format("Error getting the scanning status : {0}", nStatus);
                        throw new Exception(errMsg);
                    }
                    
                    returnVal = mwIsScanning;
                    
                    PollInstrumentErrors();  
                }
                return returnVal;
            }
        }

        //******************************************************************************
        // Function: Continuous
        // Purpose: Get/set continuous status
        //******************************************************************************
        [DriverProperty]
        [Simulation(SimulationMode.LastValue, Default = "True")]
        bool IIviSwtchScan.Continuous
        {
            [NimbusCompilerModified]
            get
            {
                int nStatus = 0;
                string errMsg = string.Empty;

                bool returnVal;

                using (AcquireLock())
                {
                    CheckDisposed();

                    if (Session.InitOptions.SimulationEnabled)
                    {
                        object val;
                        // GetCacheValue yields the value last stored by the setter's
                        // UpdateCacheValue; before any set it reports no value and the read falls
                        // back to true.
                        var hasVal = GetCacheValue(out val);
                        returnVal = (hasVal ? (bool)val : Convert.ToBoolean("True"));
                        PollInstrumentErrors();
                        return returnVal;
                    }
                                      
                    // Get the continuous state
                    bool mwState = false; 

                    // Outside simulation the hardware state is read fresh on each get; nothing is
                    // cached in this mode.
                    nStatus = instr.GetScanContinous(ref mwState);
                    if (nStatus != 0)
                    {
                        errMsg = string.Format("Error getting continous property : {0}", nStatus);
                        throw new Exception(errMsg);
                    }
                    
                    returnVal = mwState;  
                    
                    PollInstrumentErrors();
                }
                return returnVal;
            }
            [NimbusCompilerModified]
            set
            {
                int nStatus = 0;
                string errMsg = string.Empty;

                using (AcquireLock())
                {
                    CheckDisposed();


                    if (Session.InitOptions.SimulationEnabled)
                    {
                        // In simulation the value is only cached, so the next get returns it;
                        // nothing reaches instr.
                        UpdateCacheValue(value);
                        PollInstrumentErrors();
                        return;
                    }
                    
                    // SetScanContinous takes the bool directly; unlike the trigger setters there
                    // is no name-to-code mapping.
                    nStatus = instr.SetScanContinous(value);
	                if (nStatus != 0)
	                {
		                errMsg = string.Format("Error setting continous property : {0}", nStatus);
		                throw new Exception(errMsg);
	                }
                  
                    PollInstrumentErrors();
                }
            }
        }

        [DriverProperty]
        [Simulation(SimulationMode.Manual)]
        int IIviSwtchScan.NumberOfColumns
        {
            [NimbusCompilerModified]
            get
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    // Throws the not-supported error on every read, in simulation too, once
                    // disposal has been checked.
                    throw ErrorService.OperationNotSupported("IIviSwtchScan", "NumberOfColumns");
                }
            }
        }

        //******************************************************************************
        // Function: NumberOfRows
        // Purpose: Gets the value of rows per scan
        //******************************************************************************
        [DriverProperty]
        [Simulation(SimulationMode.Manual)]
        int IIviSwtchScan.NumberOfRows
        {
            [NimbusCompilerModified]
            get
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    // Rows are not supported either; the read always throws after the disposal
                    // check.
                    throw ErrorService.OperationNotSupported("IIviSwtchScan", "NumberOfRows");
                }
            }
        }

        //******************************************************************************
        // Function: ScannerAdvancedOutput
        // Purpose: Gets/sets the trigger output of scanner
        //******************************************************************************
        [DriverProperty]
        [Simulation(SimulationMode.LastValue, Default = "")]
        string IIviSwtchScan.ScannerAdvancedOutput
        {
            // Reports which trigger line the scanner drives as a name: code 0 reads as "None" and
            // codes 100 to 107 as "PxiTriggger0" to "PxiTriggger7", so 103 gives "PxiTriggger3".
            // In simulation the cached string is returned, or "" before any set, which differs
            // from the "None" a hardware read of 0 gives.
            [NimbusCompilerModified]
            get
            {
                int nStatus = 0;
                string errMsg = string.Empty;
                uint mwTriggerOutput = 0;
                string returnVal;

                using (AcquireLock())
                {
                    CheckDisposed();

                    if (Session.InitOptions.SimulationEnabled)
                    {
                        object val;
                        var hasVal = GetCacheValue(out val);
                        returnVal = (hasVal ? (string)val : "");
                        PollInstrumentErrors();
                        return returnVal;
                    }
                                      
                    nStatus = 0;
                    mwTriggerOutput = 0;

                    returnVal = "None";

                    nStatus = instr.GetTriggerOutput(ref mwTriggerOutput);
                    if (nStatus != 0)
                    {
                        errMsg = string.Format("Error getting the ScannerAdvancedOutput : {0}", nStatus);
		                throw new Exception(errMsg);
                    }
                    
                    // The switch turns the wrapper's numeric code into one of the names the setter
                    // accepts, so a value read here can be written back unchanged.
                    switch (mwTriggerOutput)
                    {
                        case 0:// VI_NORMAL
                            returnVal = "None";
                            break;
                        case 100:
                            returnVal = "PxiTriggger0";
                            break;
                        case 101:
                            returnVal = "PxiTriggger1";
                            break;
                        case 102:
                            returnVal = "PxiTriggger2";
                            break;
                        case 103:
                            returnVal = "PxiTriggger3";
                            break;
                        case 104:
                            returnVal = "PxiTriggger4";
                            break;
                        case 105:
                            returnVal = "PxiTriggger5";
                            break;
                        case 106:
                            returnVal = "PxiTriggger6";
                            break;
                        case 107:
                            returnVal = "PxiTriggger7";
                            break;
                        // Any other code also reads back as "None", so such a code cannot be told
                        // apart from 0 by the caller.
                        default:
                            returnVal = "None";
                            break;
                    }

                    PollInstrumentErrors();  
                }
                return returnVal;
            }
            [NimbusCompilerModified]
            set
            {
                int nStatus = 0;
                string errMsg = string.Empty;
                uint mwOutput = 0;

                using (AcquireLock())
                {
                    CheckDisposed();

                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }

                    // In simulation any non-null string is cached as given, even one the name
                    // table below would reject, and a later get returns it unchanged.
                    if (Session.InitOptions.SimulationEnabled)
                    {
                        UpdateCacheValue(value);
                        PollInstrumentErrors();
                        return;
                    }

                    nStatus = 0;
                    mwOutput = 0;

                    // The match is exact and case-sensitive, so "none" or "pxitriggger0" fall to
                    // the default and throw.
                    switch (value)
                    {
                        case "None": //VI_NORMAL
                            mwOutput = 0;
                            break;
                        case "PxiTriggger0":
                            mwOutput = 100;
                            break;
                        case "PxiTriggger1":
                            mwOutput = 101;
                            break;
                        case "PxiTriggger2":
                            mwOutput = 102;
                            break;
                        case "PxiTriggger3":
                            mwOutput = 103;
                            break;
                        case "PxiTriggger4":
                            mwOutput = 104;
                            break;
                        case "PxiTriggger5":
                            mwOutput = 105;
                            break;
                        case "PxiTriggger6":
                            mwOutput = 106;
                            break;
                        case "PxiTriggger7":
                            mwOutput = 107;
                            break;
                        // An unlisted name throws before SetTriggerOutput is called, leaving the
                        // hardware setting as it was.
                        default:   
                            mwOutput = 0;
                            errMsg = string.Format("The type of ScannerAdvancedOutput is not supported: {0}", value);
                            throw new Exception(errMsg);
                    }

                    // Tracing "PxiTriggger5": the switch sets mwOutput to 105, which is the value
                    // SetTriggerOutput receives.
                    nStatus = instr.SetTriggerOutput(mwOutput);
                    if (nStatus != 0)
                    {
                        errMsg = string.Format("Error setting the ScannerAdvancedOutput : {0}", nStatus);
		                throw new Exception(errMsg);
                    }
                  
                    PollInstrumentErrors();
                }
            }
        }

        /**
         * This is the delay time at the end of each step.
         */
        //******************************************************************************
        // Function: Delay
        // Purpose: Gets/sets the length of delay from one scan to another.
        //******************************************************************************
        [DriverProperty]
        [Simulation(SimulationMode.LastValue, Default = "00:00:00")]
        PrecisionTimeSpan IIviSwtchScan.Delay
        {
            // Reads the scan delay from instr as a whole number of milliseconds, so a reading of
            // 120 becomes a 120 ms span. In simulation the cached span is returned, or a default
            // built from the text "00:00:00" before any set.
            [NimbusCompilerModified]
            get
            {
                int nStatus = 0;
                string errMsg = string.Empty;

                uint mwDelay = 0;

                PrecisionTimeSpan returnVal;

                using (AcquireLock())
                {
                    CheckDisposed();

                    // Simulation never consults instr; the LastValue mode in the attribute matches
                    // the cache lookup below.
                    if (Session.InitOptions.SimulationEnabled)
                    {
                        object val;
                        var hasVal = GetCacheValue(out val);
                        // GetDefaultValueForSimulation is asked for a PrecisionTimeSpan from the
                        // text "00:00:00", the same text as the attribute's Default, so the two
                        // stay in step only while both strings match.
                        returnVal = (hasVal ? (PrecisionTimeSpan)val : (PrecisionTimeSpan)GetDefaultValueForSimulation(typeof(PrecisionTimeSpan), "00:00:00"));
                        PollInstrumentErrors();
                        return returnVal;
                    }
                                      
                    nStatus = 0;
                    mwDelay = 0;

                    // GetScanDelay writes milliseconds into mwDelay by reference; its return value
                    // is the status.
                    nStatus = instr.GetScanDelay(ref mwDelay);
                    if (nStatus != 0)
                    {
                        errMsg = string.Format("Error getting the scan delay : {0}", nStatus);
		                throw new Exception(errMsg);
                    }
                    
                    // Only whole milliseconds come back, since mwDelay is an unsigned integer.
                    returnVal = PrecisionTimeSpan.FromMilliseconds(mwDelay);

                    PollInstrumentErrors();
                }
                return returnVal;                
            }
            [NimbusCompilerModified]
            set
            {
                int nStatus = 0;
                string errMsg = string.Empty;

                using (AcquireLock())
                {
                    CheckDisposed();

                    if (Session.InitOptions.SimulationEnabled)
                    {
                        // Simulation caches the span before any range check, so a delay above 250
                        // ms is accepted and read back there.
                        UpdateCacheValue(value);
                        PollInstrumentErrors();
                        return;
                    }

                    nStatus = 0;
                    uint mwDelay = 0;

		            // Convert.ToUInt32 rounds to the nearest integer with ties to even, so 250.4
		            // ms becomes 250 and passes while 250.6 ms becomes 251 and is rejected; a span
		            // that rounds below zero throws OverflowException from the conversion.
		            mwDelay = Convert.ToUInt32(value.TotalMilliseconds);
		            if (mwDelay > 250)
		            {
			            errMsg = string.Format("Scan delay cannot be longer than 250 miliseconds. ");
			            throw new Exception(errMsg);
		            }

		            // Only values from 0 to 250 reach SetScanDelay, always as whole milliseconds.
		            nStatus = instr.SetScanDelay(mwDelay);
		            if (nStatus != 0)
		            {
			            errMsg = string.Format("Error setting the scan delay : {0}",  nStatus);
			            throw new Exception(errMsg);
		            }
                  
                    PollInstrumentErrors();
                }
            }
        }

        //******************************************************************************
        // Function: Input
        // Purpose: Gets/sets the trigger input of scanner
        //******************************************************************************
        [DriverProperty]
        [Simulation(SimulationMode.LastValue, Default = "")]
        string IIviSwtchScan.Input
        {
            // Mirrors ScannerAdvancedOutput, but hardware code 3 reads as "Software", and so does
            // any code outside 3 and 100 to 107; simulation returns the cached string, or ""
            // before any set.
            [NimbusCompilerModified]
            get
            {
                int nStatus = 0;
                string errMsg = string.Empty;
                uint mwTriggerInput = 0;

                string returnVal;

                using (AcquireLock())
                {
                    CheckDisposed();

                    if (Session.InitOptions.SimulationEnabled)
                    {
                        object val;
                        var hasVal = GetCacheValue(out val);
                        returnVal = (hasVal ? (string)val : "");
                        PollInstrumentErrors();
                        return returnVal;
                    }
                                      
                    nStatus = 0;
                    mwTriggerInput = 0;  
                    returnVal = "Software";

                    // GetTriggerInput writes the numeric code into mwTriggerInput; the switch
                    // below names it.
                    nStatus = instr.GetTriggerInput(ref mwTriggerInput);
                    if (nStatus != 0)
                    {
                        errMsg = string.Format("Error getting the trigger input : {0}", nStatus);
		                throw new Exception(errMsg);
                    }
                    
                    // Tracing a read of 101: the switch yields "PxiTriggger1"; a read of 3 or of
                    // any unlisted code such as 7 yields "Software".
                    switch (mwTriggerInput)
                    {
                        case 3: //VI_EXT_SOFTWARE
                            returnVal = "Software";
                            break;
                        case 100:
                            returnVal = "PxiTriggger0";
                            break;
                        case 101:
                            returnVal = "PxiTriggger1";
                            break;
                        case 102:
                            returnVal = "PxiTriggger2";
                            break;
                        case 103:
                            returnVal = "PxiTriggger3";
                            break;
                        case 104:
                            returnVal = "PxiTriggger4";
                            break;
                        case 105:
                            returnVal = "PxiTriggger5";
                            break;
                        case 106:
                            returnVal = "PxiTriggger6";
                            break;
                        case 107:
                            returnVal = "PxiTriggger7";
                            break;
                        default:
                            returnVal = "Software";
                            break;
                    }

                    PollInstrumentErrors();
                }
                return returnVal;
            }
            [NimbusCompilerModified]
            set
            {
                int nStatus = 0;
                string errMsg = string.Empty;
                uint mwInput = 0;
                
                using (AcquireLock())
                {
                    CheckDisposed();

                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }

                    // As with the output setter, simulation caches any non-null name without
                    // checking it against the table below.
                    if (Session.InitOptions.SimulationEnabled)
                    {
                        UpdateCacheValue(value);
                        PollInstrumentErrors();
                        return;
                    }

                    nStatus = 0;
                    mwInput = 0;

                    // "Software" maps to 3 and "PxiTriggger0" to "PxiTriggger7" map to 100 to 107;
                    // matching is exact and case-sensitive.
                    switch (value)
                    {
                        case "Software":
                            mwInput = 3;
                            break;
                        case "PxiTriggger0":
                            mwInput = 100;
                            break;
                        case "PxiTriggger1":
                            mwInput = 101;
                            break;
                        case "PxiTriggger2":
                            mwInput = 102;
                            break;
                        case "PxiTriggger3":
                            mwInput = 103;
                            break;
                        case "PxiTriggger4":
                            mwInput = 104;
                            break;
                        case "PxiTriggger5":
                            mwInput = 105;
                            break;
                        case "PxiTriggger6":
                            mwInput = 106;
                            break;
                        case "PxiTriggger7":
                            mwInput = 107;
                            break;
                        // An unlisted name throws before SetTriggerInput, so the trigger input on
                        // the hardware is left unchanged.
                        default:
                            mwInput = 0;
                            errMsg = string.Format("The type of trigger input is not supported: {0}", value);
                            throw new Exception(errMsg);
                    }

                    // The mapped code, for example 3 for "Software", is what SetTriggerInput
                    // receives; a nonzero status throws even though the name lookup succeeded.
                    nStatus = instr.SetTriggerInput(mwInput);
                    if (nStatus != 0)
                    {
                        errMsg = string.Format("Error setting the trigger input : {0}", nStatus);
		                throw new Exception(errMsg);
                    }
                  
                    PollInstrumentErrors();
                }
            }
        }

        //******************************************************************************
        // Function: Mode
        // Purpose: Gets the scan mode
        //******************************************************************************
        [DriverProperty]
        [Simulation(SimulationMode.Manual)]
        ScanMode IIviSwtchScan.Mode
        {
            // Scan mode is not supported for reading; the getter throws after the disposal check,
            // in simulation too.
            [NimbusCompilerModified]
            get
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    throw ErrorService.OperationNotSupported("IIviSwtchScan", "Mode");
                }
            }
            [NimbusCompilerModified]
            set
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    // Setting the mode throws the same way, and the value passed in is not
                    // examined.
                    throw ErrorService.OperationNotSupported("IIviSwtchScan", "Mode");
                }
            }
        }

        #endregion

        #region IIviSwtchScan Methods

        //******************************************************************************
        // Function: ConfigureList
        // Purpose: Configure list of channels that scan works through
        //******************************************************************************
        [DriverMethod]
        [NimbusCompilerModified]
        void IIviSwtchScan.ConfigureList(string list, ScanMode mode)  
        {
            // Sends the list to the same SetScanlist call the List setter uses; the mode argument
            // is not read.
            int nStatus = 0;
            string errMsg = string.Empty;

            using (AcquireLock())
            {
                CheckDisposed();

                // Only the null check precedes the simulation test, so any non-null list, even an
                // empty one, is accepted in simulation.
                if (list == null)
                {
                    throw new ArgumentNullException("list");
                }

                nStatus = 0;
                
                // for Simulation Mode
                if (Session.InitOptions.SimulationEnabled)
                {
                    // In simulation nothing is stored, so List still reads back as the empty
                    // string afterwards.
                    PollInstrumentErrors();
                    return;
                }
              
                // Unlike the List setter there is no empty-string test here, so "" goes straight
                // to SetScanlist and its status decides the outcome.
                nStatus = instr.SetScanlist(list);
                if (nStatus != 0)
                {
                    errMsg = string.Format("Error setting the scanlist : {0}", nStatus);
                    throw new Exception(errMsg);
                }

                PollInstrumentErrors();
            }
        }

        //******************************************************************************
        // Function: ConfigureTrigger
        // Purpose: Configures trigger related parameters including scan delay, input and output.
        //******************************************************************************
        [DriverMethod]
        [NimbusCompilerModified]
        void IIviSwtchScan.ConfigureTrigger(PrecisionTimeSpan scanDelay, string triggerInput, string scannerAdvancedOutput)  
        {
            // Applies delay, trigger input and trigger output in that order with three separate
            // instr calls. A failure partway leaves the earlier settings on the hardware; for
            // example, a bad output name throws after the delay and input have already been set.
            int nStatus = 0;
            string errMsg = string.Empty;

            uint mwInput = 0;
            uint mwOutput = 0;
            using (AcquireLock())
            {
                CheckDisposed();

                // scannerAdvancedOutput is tested before triggerInput, so when both are null the
                // exception names scannerAdvancedOutput.
                if (scannerAdvancedOutput == null)
                {
                    throw new ArgumentNullException("scannerAdvancedOutput");
                }

                if (triggerInput == null)
                {
                    throw new ArgumentNullException("triggerInput");
                }

                nStatus = 0;


                if (Session.InitOptions.SimulationEnabled)
                {
                    // Simulation returns without calling UpdateCacheValue, so the Delay, Input and
                    // ScannerAdvancedOutput getters keep returning what they cached before.
                    PollInstrumentErrors();
                    return;
                }
                
                // for delay
                uint mwDelay = 0;

                // Same limit as the Delay setter.
                mwDelay = Convert.ToUInt32(scanDelay.TotalMilliseconds);
                if (mwDelay > 250)
                {
                    errMsg = string.Format("Scan delay cannot be longer than 250 miliseconds. ");
                    throw new Exception(errMsg);
                }

                nStatus = instr.SetScanDelay(mwDelay);
                if (nStatus != 0)
                {
                    errMsg = string.Format("Error setting the scan delay : {0}", nStatus);
                    throw new Exception(errMsg);
                }

                // for input
                mwInput = 0;
                
                // Uses the same name-to-code table as the Input setter, with the same exact,
                // case-sensitive match.
                switch (triggerInput)
                {
                    case "Software":
                       // VI_EXT_SOFTWARE 
                        mwInput = 3;
                        break;
                    case "PxiTriggger0":
                        mwInput = 100;
                        break;
                    case "PxiTriggger1":
                        mwInput = 101;
                        break;
                    case "PxiTriggger2":
                        mwInput = 102;
                        break;
                    case "PxiTriggger3":
                        mwInput = 103;
                        break;
                    case "PxiTriggger4":
                        mwInput = 104;
                        break;
                    case "PxiTriggger5":
                        mwInput = 105;
                        break;
                    case "PxiTriggger6":
                        mwInput = 106;
                        break;
                    case "PxiTriggger7":
                        mwInput = 107;
                        break;
                    default:
                        mwInput = 0;
                        errMsg = string.Format("The type of trigger input is not supported: {0}", triggerInput);
                        throw new Exception(errMsg);
                }

                nStatus = instr.SetTriggerInput(mwInput);
                if (nStatus != 0)
                {
                    errMsg = string.Format("Error setting the trigger input : {0}", nStatus);
                    throw new Exception(errMsg);
                }


                mwOutput = 0;

                // Uses the same name-to-code table as the ScannerAdvancedOutput setter, so "None"
                // gives 0 and an unlisted name throws before SetTriggerOutput.
                switch (scannerAdvancedOutput)
                {
                    case "None": // VI_NORMAL 
                        mwOutput = 0;
                        break;
                    case "PxiTriggger0":
                        mwOutput = 100;
                        break;
                    case "PxiTriggger1":
                        mwOutput = 101;
                        break;
                    case "PxiTriggger2":
                        mwOutput = 102;
                        break;
                    case "PxiTriggger3":
                        mwOutput = 103;
                        break;
                    case "PxiTriggger4":
                        mwOutput = 104;
                        break;
                    case "PxiTriggger5":
                        mwOutput = 105;
                        break;
                    case "PxiTriggger6":
                        mwOutput = 106;
                        break;
                    case "PxiTriggger7":
                        mwOutput = 107;
                        break;
                    default:
                        mwOutput = 0;
                        errMsg = string.Format("The type of ScannerAdvancedOutput is not supported: {0}", scannerAdvancedOutput);
                        throw new Exception(errMsg);
                }

                nStatus = instr.SetTriggerOutput(mwOutput);
                if (nStatus != 0)
                {
                    errMsg = string.Format("Error setting the ScannerAdvancedOutput : {0}", nStatus);
                    throw new Exception(errMsg);
                }

                PollInstrumentErrors();
            }
        }

        //******************************************************************************
        // Function: Initiate
        // Purpose: Scanning begin from the head of scanlist
        //******************************************************************************
        [DriverMethod]
        [NimbusCompilerModified]
        void IIviSwtchScan.Initiate()  
        {
            // Starts a scan through instr.InitiateScan; in simulation it returns without effect,
            // so IsScanning still reads true and List still reads empty.
            int nStatus = 0;
            string errMsg = string.Empty;
            
            using (AcquireLock())
            {
                CheckDisposed();
                nStatus = 0;

		        if (Session.InitOptions.SimulationEnabled)
		        {
                    PollInstrumentErrors();
                    return;
		        }
              
                // A nonzero status from InitiateScan throws; success says nothing about when the
                // scan finishes, which IsScanning or WaitForScanComplete report.
                nStatus = instr.InitiateScan();
                if (nStatus != 0)
                {
                    errMsg = string.Format("Error initiating the scan : {0}", nStatus);
                    throw new Exception(errMsg);
                }

                PollInstrumentErrors();
            }
        }

        //******************************************************************************
        // Function: Abort
        // Purpose: Stop scanning
        //******************************************************************************
        [DriverMethod]
        [NimbusCompilerModified]
        void IIviSwtchScan.Abort()  
        {
            // Stops a scan through instr.AbortScan. WaitForScanComplete also calls this member
            // through the interface when it finishes, in both of its outcomes.
            int nStatus = 0;
            string errMsg = string.Empty;
            
            using (AcquireLock())
            {
                CheckDisposed();
                nStatus = 0;

		        if (Session.InitOptions.SimulationEnabled)
		        {
                    PollInstrumentErrors();
                    return;
		        }
              
                // AbortScan's status is checked like the other calls; when WaitForScanComplete
                // calls here, a failure replaces its normal return or timeout with this Exception.
                nStatus = instr.AbortScan();
                if (nStatus != 0)
                {
                    errMsg = string.Format("Error aborting the scan : {0}", nStatus);
                    throw new Exception(errMsg);
                }

                PollInstrumentErrors();
            }
        }

        //******************************************************************************
        // Function: SendSoftwareTrigger
        // Purpose: Send a software signal to the scanlist engine
        //******************************************************************************
        [DriverMethod]
        [NimbusCompilerModified]
        void IIviSwtchScan.SendSoftwareTrigger()  
        {
            // Sends one software trigger through instr; in simulation nothing happens.
            int nStatus = 0;
            string errMsg = string.Empty;
            
            using (AcquireLock())
            {
                CheckDisposed();
                nStatus = 0;

		        if (Session.InitOptions.SimulationEnabled)
		        {
                    PollInstrumentErrors();
                    return;
		        }

                // The wrapper call is made whatever the Input setting is; this member does not
                // check that the trigger input is "Software".
                nStatus = instr.SendSoftwareTrigger();
                if (nStatus != 0)
                {
                    errMsg = string.Format("Error sending the software trigger : {0}", nStatus);
                    throw new Exception(errMsg);
                }

                PollInstrumentErrors();
            }
        }

        //******************************************************************************
        // Function: WaitForScanComplete
        // Purpose: Poll scan status until it is idle
        //******************************************************************************
        [DriverMethod]
        [NimbusCompilerModified]
        void IIviSwtchScan.WaitForScanComplete(PrecisionTimeSpan maximumTime)  
        {
            // Polls IsScanning repeatedly without sleeping and while holding the driver lock, so
            // other callers of this driver wait until it returns. When a poll reports the scan has
            // stopped, Abort is called and the method returns; if maximumTime elapses first, Abort
            // is called and MaxTimeExceededException is thrown.
            int nStatus = 0;
            string errMsg = string.Empty;
            int mwTimeout =0;

            using (AcquireLock())
            {
                CheckDisposed();

		        // Simulation returns at once, so the wait never times out there even though
		        // IsScanning reads true in simulation.
		        if (Session.InitOptions.SimulationEnabled)
		        {
                    PollInstrumentErrors();
                    return;
		        }

		        //Get first time
		        DateTime mwStartTime = DateTime.Now;

		        // The do-while runs the body before testing the time, so even a zero maximumTime
		        // polls once; with 500 ms, polling goes on until at least 500 ms have passed since
		        // mwStartTime.
		        do
		        {
			        nStatus = 0;
			        errMsg = string.Empty;

                    // mwIsScanning starts false on each pass, so the wrapper's write decides
                    // whether the loop ends.
                    bool mwIsScanning = false;

			        // A failing status ends the wait with an Exception at once, without calling
			        // Abort.
			        nStatus = instr.IsScanning(ref mwIsScanning);
			        if (nStatus != 0)
			        {
				        errMsg = string.Format("Error getting the scanning status : {0} ", nStatus);
				        throw new Exception(errMsg);
			        }

			        // we are not scanning anymore, stop.
			        if (mwIsScanning == false)
			        {
				        ((IIviSwtchScan)this).Abort();
				        
				        PollInstrumentErrors();
				        return;
			        }

			        //Get time
			        DateTime mwCurrentTime = DateTime.Now;

			        // Elapsed time comes from DateTime.Now, the system wall clock, and the int
			        // cast truncates it to whole milliseconds, so 499.9 ms counts as 499.
			        mwTimeout = (int)(mwCurrentTime - mwStartTime).TotalMilliseconds;
		        } while (mwTimeout < maximumTime.TotalMilliseconds);
	
		        ((IIviSwtchScan)this).Abort();

                PollInstrumentErrors();
                // Thrown only after Abort has run, so the scan is already stopped when the caller
                // sees the timeout.
                throw new MaxTimeExceededException("The scan did not complete within the maximum time.");
            }
        }

        #endregion
    } 
} 
