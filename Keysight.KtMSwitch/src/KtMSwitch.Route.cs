/*
 * Drives the two ports of the switch directly through instr. Each port holds at most one closed
 * channel, so the hardware state is a pair of channel numbers, and every change goes through a
 * single DrivePath call given both numbers, with 0 for an open port. CloseChannel and OpenBank
 * first read the port they leave alone with GetStateA or GetStateB so its channel is kept. Channel
 * names are parsed by ParseChannelName, and in simulation every member returns early with a fixed
 * or empty result.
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
    public sealed partial class KtMSwitch : IKtMSwitchSystem, IKtMSwitchRoute
    {
        //******************************************************************************
        // Function: CloseChannel
        // Purpose: Close one or two channels, given as a comma-separated list of
        // names of the form "p<port>ch<channel>", one name per port at most.
        //******************************************************************************
        [DriverMethod]
        [NimbusCompilerModified]
        void IKtMSwitchRoute.CloseChannel(string UserInputChannel)
        {          
            using (AcquireLock())
            {
                CheckDisposed();
                if (UserInputChannel == null)
                {
                    throw new ArgumentNullException("UserInputChannel");
                }

	            string msg = string.Empty; 	        
                int nStatus = 0;
                // mwMapMux holds the target channel for port 1 and port 2; -1 marks a port the
                // caller did not name.
                int[] mwMapMux = { -1, -1 };
                string strFunctionName = "CloseChannel";
	        
                // Simulation returns before the name is even split, so malformed names are
                // accepted there.
                if (Session.InitOptions.SimulationEnabled)
                {
                    PollInstrumentErrors();
                    return;
                }
	
                // At most two names are allowed, one per port; an empty string splits to one empty
                // name, which ParseChannelName rejects.
                string[] rgSwitchChannels = UserInputChannel.Split(',');
                if (rgSwitchChannels.Length > 2)
                {
                    msg = string.Format("Invalid channel name : {0} in function {1}", UserInputChannel, strFunctionName);
                    throw new Exception(msg);
                }

                for(int i=0; i< rgSwitchChannels.Length; i++)
	            {
                    int nBankDecode = 0;
                    int nChannelDecode = 0;
                    ParseChannelName(rgSwitchChannels[i], ref nBankDecode, ref nChannelDecode);
		            // A slot above 0 means the same port was already named, so "p1ch3,p1ch5"
		            // throws on its second name.
		            if (mwMapMux[nBankDecode-1] > 0) 
		            {
                        msg = string.Format("Two same port number : {0} in function {1}", nBankDecode, strFunctionName);
			            throw new Exception(msg);
		            }
		            mwMapMux[nBankDecode-1] = nChannelDecode;
	            }
	        	
	            // Both ports on one channel is refused, for example "p1ch4,p2ch4".
	            if (mwMapMux[0] == mwMapMux[1] && mwMapMux[0] != 0) 
	            {
                    msg = string.Format("Both port connecting to the same channel {0} in function {1}", mwMapMux[0], strFunctionName);
		            throw new Exception(msg);
	            }
	
	            // Tracing "p2ch3" with port 1 currently on channel 3: mwMapMux starts as {-1, 3},
	            // GetStateA reads 3, and because that equals port 2's target, port 1 is set to 0
	            // and opened, giving DrivePath(0, 3). With port 1 on channel 5 it stays {5, 3}.
	            if (mwMapMux[0] == -1) 
	            {
		            instr.GetStateA(ref mwMapMux[0]);
                    if (mwMapMux[0] == mwMapMux[1])
                    {
                        mwMapMux[0] = 0;
                    }
	            } 
	            else if (mwMapMux[1] == -1) 
	            {
		            instr.GetStateB(ref mwMapMux[1]);
                    if (mwMapMux[0] == mwMapMux[1])
                    {
                        mwMapMux[1] = 0;
                    }
	            }	

                // Only a negative status counts as failure here; 0 and positive values pass,
                // unlike the scan and temperature calls, which reject any nonzero status.
                nStatus = instr.DrivePath(mwMapMux[0], mwMapMux[1], -1, -1);
	            if (nStatus < 0)
                {
                    msg = string.Format("Operation not successful in function {0} : {1}", strFunctionName, nStatus.ToString());
                    throw new Exception(msg);
                }

                PollInstrumentErrors();  
            }
        }

        //******************************************************************************
        // Function: GetBankState
        // Purpose: Get the state of a port ( map on the channels )
        // input: integer port number; 1 and 2 are supported.
        // return: a integer array with 1 for the closed channel and 0 elsewhere
        //******************************************************************************
        [DriverMethod]
        [NimbusCompilerModified]
        int[] IKtMSwitchRoute.GetBankState(int bank)
        {
            // Returns one entry per channel, 8 for models matched by IsM9165 or IsP9165 and 16
            // otherwise, with 1 at the closed channel's position. Port 1 on channel 3 of a
            // 16-channel module gives 0, 0, 1 and thirteen zeros. In simulation, and for a bank
            // other than 1 or 2, every entry is 0.
            int nCurrentPos = 0;
            int nChannelCount = 0;
            int[] mwResult = null;

            using (AcquireLock())
            {
                CheckDisposed();

                if (IsM9165() || IsP9165())
                {
                    nChannelCount = 8;
	            }
                else 
                {
                    nChannelCount = 16;
	            }

                mwResult = new int[nChannelCount];

                if (Session.InitOptions.SimulationEnabled)
                {
                    for (int mwIndex = 0; mwIndex < nChannelCount; mwIndex++)
                    {
                        mwResult[mwIndex] = 0;
                    } 
                    PollInstrumentErrors();

                    return mwResult;
                }

                if (bank == 1) 
                {
		            instr.GetStateA(ref nCurrentPos);
	            } 
                else if (bank == 2) 
                {
		            instr.GetStateB(ref nCurrentPos);
	            }

                for (int iChannel = 0; iChannel < nChannelCount; iChannel++)
                {
                    // Channel numbers start at 1 while the array starts at 0, hence the +1; a
                    // position of 0 matches no entry, so an open port gives all zeros.
                    if (iChannel + 1 == nCurrentPos)
                    {
                        mwResult[iChannel] = 1;
                    }
                    else
                    {
                        mwResult[iChannel] = 0;
                    }              
                }
                PollInstrumentErrors();
            }
            return mwResult;
        }

        //******************************************************************************
        // Function: IsChannelClosed
        // Purpose: Whether a channel is closed
        // input: channel name
        // return: true if the channel is closed, false otherwise
        //******************************************************************************
        [DriverMethod]
        [NimbusCompilerModified]
        bool IKtMSwitchRoute.IsChannelClosed(string channel)
        {
            bool isClosed;

            using (AcquireLock())
            {
                CheckDisposed();
                if (channel == null)
                {
                    throw new ArgumentNullException("channel");
                }

                // Simulation answers true for any non-null name without parsing it.
                if (Session.InitOptions.SimulationEnabled)
                {
                    PollInstrumentErrors();
                    return true;
                } 

                int closedChannel = 0;
                int nStatus = 0;

                try 
	            {
		            int BankNum = 0;
                    int channelNum = 0;
                    // ParseChannelName throws for a malformed or out-of-range name, and the bare
                    // catch below rethrows it unchanged.
                    ParseChannelName(channel, ref BankNum, ref channelNum);

                    if (BankNum == 1)
		            {			
                        nStatus = instr.GetStateA(ref closedChannel);
		            }
                    else if (BankNum == 2)
		            {
                        nStatus = instr.GetStateB(ref closedChannel);
		            }

		            // A failing status read is reported as not closed rather than as an exception.
		            if( nStatus != 0)
		            {
			            isClosed = false;
		            }
		            else if (closedChannel == channelNum)
		            {
			            isClosed = true; 
		            }
		            else 
		            {
			            isClosed = false;
		            }
	            }
	            catch
	            {
		            throw;
	            }

                PollInstrumentErrors();
            }
            return isClosed;
        }
        
            
        //******************************************************************************
        // Function: OpenAll
        // Purpose: Open all channels of the switch
        //******************************************************************************
        [DriverMethod]
        [NimbusCompilerModified]
        void IKtMSwitchRoute.OpenAll()
        {
            using (AcquireLock())
            {
                CheckDisposed();

                int nStatus = 0;
                string msg = string.Empty; 
                string strFunctionName = "OpenAll";

                if (Session.InitOptions.SimulationEnabled)
                {
                    PollInstrumentErrors();
                    return;
                }

                // Both ports are driven to 0, the value OpenBank also uses for a port it opens.
                nStatus = instr.DrivePath(0, 0, -1, -1);  
	            if (nStatus < 0)
                {
                    msg = string.Format("Operation not successful in function {0} : {1}", strFunctionName, nStatus.ToString());
                    throw new Exception(msg);
                }

                PollInstrumentErrors();  
            }
        }

        //******************************************************************************
        // Function: OpenBank
        // Purpose: Open the channel of one port of the switch
        // input: bank ---- integer, 1/2
        //******************************************************************************
        [DriverMethod]
        [NimbusCompilerModified]
        void IKtMSwitchRoute.OpenBank(int bank)
        {
            using (AcquireLock())
            {
                CheckDisposed();

	            int nStatus = 0;
                int curChA = 0; int curChB = 0;
                string msg = string.Empty;
                string strFunctionName = "OpenBank";

                if (Session.InitOptions.SimulationEnabled)
                {
                    PollInstrumentErrors();
                    return;
                }

                // The other port's current channel is read first and passed back to DrivePath, so
                // only the named port opens; _Disconnect and DisconnectAll call here with the port
                // digit from a recorded name. Any bank other than 1 or 2 leaves both values 0 and
                // so opens both ports, as OpenAll does.
                if (bank == 1) 
	            { 
		            curChA = 0;
                    nStatus = instr.GetStateB(ref curChB);
	            } 
	            else if (bank == 2) 
	            { 
		            curChB = 0;
                    nStatus = instr.GetStateA(ref curChA);
	            } 

                // Only DrivePath's status is tested, and as in CloseChannel only negative values
                // fail.
                nStatus = instr.DrivePath(curChA, curChB, -1, -1);
	            if(nStatus < 0)
	            {
                    msg = string.Format("Operation not successful in function {0} : {1}", strFunctionName, nStatus.ToString());
                    throw new Exception(msg);
                }

                PollInstrumentErrors();  
            }
        }
    } 
} 
