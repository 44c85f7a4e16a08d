/*
 * Holds the driver's core: construction, opening and closing the instrument wrapper instr, reading
 * identification, and the software model of the switch that the path interface uses.
 * InitializeIdentification reads the model and calls AddSwitchChannels, which fills m_mapChannels
 * with two COM channels, "port1" and "port2", and 8 or 16 inputs named "ch<n>". Connect flows
 * through FindPath and FindPathMuxToMux to SetPath, which closes the relay through CloseChannel
 * and records the path in m_rgPathsInUse and its "p<port>ch<n>" name in
 * m_mapPhysicalChannelsInUse; disconnecting reads those records back to open banks. The remaining
 * helpers build zero-filled arrays and waveforms for simulation.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net.Sockets;
using System.Diagnostics;
using System.Resources;
using Ivi.Driver;
using Ivi.Swtch;
using KtMSwitchFundamentalWrapper;  
using MindWorks.Nimbus;  
  
namespace Keysight.KtMSwitch  
{               
    public sealed partial class KtMSwitch : MindWorks.Nimbus.Driver, IKtMSwitch 
    {

        /// <summary>
        /// Used as the prefix of the messages thrown when opening the wrapper or reading
        /// identification fails.
        /// </summary>
        private const string ERROR_NOT_INITIALIZED        = "A connection to the instrument has not been establish.";        
        private const string ERROR_UNEXPECTED_RESPONSE    = "Unexpected response from instrument.";  
        private const string ERROR_SWITCH_API             = "Switch returned error:";
        private const string ERROR_VISA_API               = "Switch returned a VISA error";
        private const string ERROR_ALREADY_INITIALIZED    = "The driver is already initialized.";

        /// <summary>
        /// Created only by InitializeFundamentalWrapper and reset to null by
        /// CloseFundamentalWrapper or a failed open; it stays null in simulation, so members that
        /// use it test SimulationEnabled or null first.
        /// </summary>
        internal KtMSwitchFundamentalWrapper.KtMSwitchFundamentalWrapper instr;

        /// <summary>
        /// Set to false by AddSwitchChannels; while false, FindPath and ParsePath refuse to join
        /// two input-type channels whose wire modes differ.
        /// </summary>
        internal bool m_bAllowMixedWireModeConnections;
        /// <summary>
        /// Keyed by lower-case channel name; AddSwitchChannels replaces the whole table together
        /// with the recorded paths.
        /// </summary>
        internal Dictionary<string, CSwitchChannel> m_mapChannels;
        /// <summary>
        /// Every path made by SetPath, removed again by _Disconnect or DisconnectAll; FindPath,
        /// IsChannelInUse and the get-path helpers search it in order.
        /// </summary>
        internal List<CSwitchPath> m_rgPathsInUse;
        /// <summary>
        /// Each key equals its value, a name such as "p2ch5"; DisconnectAll takes the character
        /// after "p" as the bank to open.
        /// </summary>
        internal Dictionary<string, string> m_mapPhysicalChannelsInUse;

        public KtMSwitch(string resourceName, bool idQuery, bool reset) 
            : this(resourceName, idQuery, reset, string.Empty)    
        {     
        }
    
        /// <summary>
        /// Whatever the caller passes, idQuery is replaced by false before Initialize runs; the
        /// other constructors either chain here or do the same.
        /// </summary>
        public KtMSwitch(string resourceName, bool idQuery, bool reset, string options)
        {
            idQuery = false;   
            Initialize(resourceName, idQuery, reset, options, LockType.None, string.Empty, 2000, 2000, 5000);
            FinalConstruct(); 
        }
       
        public KtMSwitch(string resourceName, bool idQuery, bool reset, LockType lockType, string accessKey, string options)
        {
            idQuery = false;
            Initialize(resourceName, idQuery, reset, options, lockType, accessKey, 2000, 2000, 5000);
            FinalConstruct();
        }     

        protected override void CleanupUnmanagedResources()
        {
        }

        /// <summary>
        /// Opens the wrapper through InitializeFundamentalWrapper; in simulation that returns
        /// without creating instr.
        /// </summary>
        protected override void InitializeIO()
        {
            InitializeFundamentalWrapper();  
        }

        /// <summary>
        /// CloseFundamentalWrapper catches errors from IoClose and always sets instr to null.
        /// </summary>
        internal override void CloseIO()
        {
            CloseFundamentalWrapper();
        }

        /// <summary>
        /// Does nothing in either mode: the simulation test returns, and the hardware case has no
        /// statements.
        /// </summary>
        protected override void ClearIO()
        {
            if (Session.InitOptions.SimulationEnabled)
            {
                return;
            }
        }

        /// <summary>
        /// Simulation skips every instr call and builds the channel table straight away. On
        /// hardware the model, serial number and firmware revision are read into the session in
        /// that order, and each failing status throws with the ERROR_NOT_INITIALIZED prefix; the
        /// channel table is built last because AddSwitchChannels chooses its layout from the model
        /// just stored.
        /// </summary>
        protected override void InitializeIdentification()
        {
            if (Session.InitOptions.SimulationEnabled)
            {
                AddSwitchChannels();
                return;
            }

            // The manufacturer is a fixed string stored in the session, not read from the module.
            Session.InstrumentManufacturer = "Keysight Technologies";
            string strGet = string.Empty;
            string errMsg = string.Empty;
            int statusret  = 0;

            // GetModelNumber fills strGet by reference; a status of 0 stores it in the session,
            // where IsM9161 and the other model checks read it.
            statusret = instr.GetModelNumber(ref strGet);
            if (statusret == 0)
            {
                Session.InstrumentModel = strGet;
            }
            else
            {
                errMsg = string.Format("{0} Error getting Model number.", ERROR_NOT_INITIALIZED);
                throw new Exception(errMsg);
            }

            // strGet is cleared before each read so one value does not carry into the next.
            strGet = string.Empty;

            statusret = instr.GetSerialNumber(ref strGet);
            if (statusret == 0)
            {
                Session.InstrumentSerialNumber = strGet;
            }
            else
            {
                errMsg = string.Format("{0} Error getting Serial number.", ERROR_NOT_INITIALIZED);
                throw new Exception(errMsg);
            }

            strGet = string.Empty;
            // Unlike the model and serial failures, a failing revision read appends the status
            // number to its message.
            statusret = instr.GetRevisionNumber(3, ref strGet);
            if (statusret == 0)
            {
                Session.InstrumentFirmwareRevision = strGet;
            }
            else
            {
                errMsg = string.Format("{0} Error getting Firmware revision.{1}", ERROR_NOT_INITIALIZED, statusret);
                throw new Exception(errMsg);
            }

            AddSwitchChannels();
        }

        /// <summary>
        /// Empty, so every PollInstrumentErrors call in the class has no effect; instrument
        /// failures surface only through the status codes each member checks.
        /// </summary>
        protected override void PollInstrumentErrors()
        {
        }

        /// <summary>
        /// The model checks are case-insensitive substring searches on Session.InstrumentModel, so
        /// a model string containing the text anywhere matches.
        /// </summary>
        private bool IsM9161()
        {
            string model = Session.InstrumentModel;
            int nReturn = model.IndexOf("M9161", StringComparison.OrdinalIgnoreCase);
            return nReturn != -1;
        }

        private bool IsM9164()
        {
            string model = Session.InstrumentModel;
            int nReturn = model.IndexOf("M9164", StringComparison.OrdinalIgnoreCase);
            return nReturn != -1;
        }

        private bool IsP9164()
        {
            string model = Session.InstrumentModel;
            int nReturn = model.IndexOf("P9164", StringComparison.OrdinalIgnoreCase);
            return nReturn != -1;
        }

        private bool IsM9165()
        {
            string model = Session.InstrumentModel;
            int nReturn = model.IndexOf("M9165", StringComparison.OrdinalIgnoreCase);
            return nReturn != -1;
        }

        private bool IsP9165()
        {
            string model = Session.InstrumentModel;
            int nReturn = model.IndexOf("P9165", StringComparison.OrdinalIgnoreCase);
            return nReturn != -1;
        }

        /// <summary>
        /// Rebuilds the channel table and empties the recorded paths and physical names, then picks
        /// a layout from the model: 16 inputs for models matched by IsM9164 or IsP9164, 8 for
        /// IsM9165 or IsP9165. Both layouts use the same ChannelCharacteristics values and
        /// WireMode.WireModeOne. Any other model throws, naming it, after the old state has already
        /// been cleared.
        /// </summary>
        internal void AddSwitchChannels()
        {
            string strError = string.Empty;
            m_bAllowMixedWireModeConnections = false;
            m_mapChannels = new Dictionary<string, CSwitchChannel>();
            m_rgPathsInUse = new List<CSwitchPath>();
            m_mapPhysicalChannelsInUse = new Dictionary<string, string>();
	        if (IsM9164() || IsP9164())
	        {
                ChannelCharacteristics mux164ChannelCharacteristics = new ChannelCharacteristics(
                                                                        1.73,
                                                                        0.141,
                                                                        150.0,
                                                                        2.0,
                                                                        86.6,
                                                                        0.05,
                                                                        0.2,
                                                                        1.6,
                                                                        6.4,
                                                                        32.0,
                                                                        0.015,
                                                                        2.65e10,
                                                                        50.0);
                // Bank 1, inputs 1 to 16, and false for bAllowMultipleComConnections.
                AddMux(1,
                        1,
                        16,
                        false,
                        WireMode.WireModeOne,
                        mux164ChannelCharacteristics);
	            return;
	        }
	        else if (IsM9165() || IsP9165())
	        {
                ChannelCharacteristics mux165ChannelCharacteristics = new ChannelCharacteristics(
                                                                        1.73,
                                                                        0.141,
                                                                        150.0,
                                                                        2.0,
                                                                        86.6,
                                                                        0.05,
                                                                        0.2,
                                                                        1.6,
                                                                        6.4,
                                                                        32.0,
                                                                        0.015,
                                                                        2.65e10,
                                                                        50.0);
                // Same call with inputs 1 to 8.
                AddMux(1,
                        1,
                        8,
                        false,
                        WireMode.WireModeOne,
                        mux165ChannelCharacteristics);
	            return;
	        }

	        else
	        {
		        strError = string.Format("{0} Unrecognized model: {1}. ", ERROR_NOT_INITIALIZED, Session.InstrumentModel ?? "");
                throw new Exception(strError);
	        }	
        }

        //******************************************************************************
        // Function: AddMux
        // Purpose:	Add the switch channels of a multiplexer
        //******************************************************************************
        private void AddMux(int nBank,
            int nStartChan,
            int nEndChan,
            bool bAllowMultipleComConnections, 
            WireMode eWireMode,
            ChannelCharacteristics channelCharacteristics)
        {
            // Adds the two COM channels, then one input per number from nStartChan to nEndChan,
            // and lets each input connect to both COM channels. Both COM channels are created with
            // bank 1, whatever nBank is, and with the numbers 1 and 2, which GetPathChannelNames
            // reads through GetChannelNumber as the port.
            string strChannel = GetSwitchChannelName(ChannelType.MuxCom, 1, 1);
            CSwitchChannel pComChan = AddSwitchChannel(strChannel, ChannelType.MuxCom, 1, 1, bAllowMultipleComConnections, eWireMode, channelCharacteristics);
    
	        // GetSwitchChannelName builds MuxCom names from its bank argument, so passing 2 here
	        // yields "port2" while the channel itself is stored with bank 1 and number 2.
	        strChannel = GetSwitchChannelName(ChannelType.MuxCom, 2, 2);
            CSwitchChannel pComChan2 = AddSwitchChannel(strChannel, ChannelType.MuxCom, 1, 2, bAllowMultipleComConnections, eWireMode, channelCharacteristics);

            // With nStartChan 1 and nEndChan 8 this adds "ch1" to "ch8", each with bank nBank.
            for (int i = nStartChan; i <= nEndChan; i++)
            {
                strChannel = GetSwitchChannelName(ChannelType.MuxInput, nBank, i);
                CSwitchChannel pMuxChan = AddSwitchChannel(strChannel, ChannelType.MuxInput, nBank, i, false, eWireMode, channelCharacteristics);
                pMuxChan.AddConnectableChannel(pComChan);
                pMuxChan.AddConnectableChannel(pComChan2);

            }
        }

        //******************************************************************************
        // Function: AddSwitchChannel
        // Purpose: Add a CSwitchChannel to the m_mapChannels map
        //******************************************************************************
        private CSwitchChannel AddSwitchChannel(
                                    string strChannel,
                                    ChannelType eType,
                                    int nBank,
                                    int nChannelNumber,
                                    bool bAllowMultipleConnections,
                                    WireMode eWireMode,
                                    ChannelCharacteristics channelCharacteristics)
        {
            // Keys are lower-cased here, while LookupChannel matches keys exactly, so "CH3" is not
            // found there even though "ch3" is.
            string strSwitchChannel = strChannel.ToLower();

            var pSwitchChannel = new CSwitchChannel(strSwitchChannel, eType, nBank, nChannelNumber, bAllowMultipleConnections, eWireMode, channelCharacteristics);
            // Dictionary.Add throws ArgumentException on a repeated name, so a layout cannot
            // define the same channel twice.
            m_mapChannels.Add(strSwitchChannel, pSwitchChannel);
            return pSwitchChannel;
        }
        
        //******************************************************************************
        // Function: GetSwitchChannelName
        // Purpose: Creates a channel name string for the specified ChannelType with the port or mux channel prefix.
        //******************************************************************************
        private string GetSwitchChannelName(ChannelType eType, int nBank,  int nChannel)
        {
            // MuxCom names use nBank and MuxInput names use nChannel: (MuxCom, 2, 2) gives "port2"
            // and (MuxInput, 1, 7) gives "ch7"; any other type gives the empty string.
            string strChannelName = "";
            switch (eType)
            {
                case ChannelType.MuxCom:
                    strChannelName = "port" + Convert.ToString(nBank);
                    break;
                case ChannelType.MuxInput:
                    strChannelName = "ch" + Convert.ToString(nChannel);
                    break;
                default:
                    break;
            }
            return strChannelName;
        }

        /// <summary>
        /// Runs the same FindPath used by Connect but only translates the capability into the IVI
        /// PathCapability value; the found path is discarded and nothing is recorded or switched.
        /// </summary>
        PathCapability _CanConnect(
            string bstrChannel1, 
            string bstrChannel2)
        {

            PathCapabilityEnum ePathCapability = PathCapabilityEnum.KTMSWITCH_VAL_PATH_UNSUPPORTED;
            CSwitchPath pPath = new CSwitchPath();

            FindPath(bstrChannel1, bstrChannel2, ref ePathCapability, ref pPath);

            switch (ePathCapability)
            {
                case PathCapabilityEnum.KTMSWITCH_VAL_PATH_AVAILABLE:
                    return PathCapability.Available;
         
                case PathCapabilityEnum.KTMSWITCH_VAL_PATH_EXISTS:
                    return PathCapability.Exists;
               
                case PathCapabilityEnum.KTMSWITCH_VAL_PATH_UNSUPPORTED:
                    return PathCapability.Unsupported;
                
                case PathCapabilityEnum.KTMSWITCH_VAL_RSRC_IN_USE:
                    return PathCapability.ResourceInUse;
                
                case PathCapabilityEnum.KTMSWITCH_VAL_SOURCE_CONFLICT:
                    return PathCapability.SourceConflict;
                
                case PathCapabilityEnum.KTMSWITCH_VAL_CHANNEL_NOT_AVAILABLE:
                    return PathCapability.ChannelNotAvailable;
                
                default:
                    return PathCapability.Unsupported;
            }
        }

        /// <summary>
        /// Removes the single recorded path whose end points match the two channels in either
        /// order, opens its relay and frees its physical names. Throws NoSuchPathException if no such
        /// path exists.
        /// </summary>
        bool _Disconnect(string bstrChannel1, string bstrChannel2)
        {
            string strError = string.Empty;

            // Empty names are refused here with a plain Exception; null names are already stopped
            // by the interface method.
            if (String.IsNullOrEmpty(bstrChannel1))
            {
                strError = string.Format("Invalid value {0} for method {1},parameter {2}", bstrChannel1, "Disconnect", "Channel1");
                throw new Exception(strError);
            }
            if (String.IsNullOrEmpty(bstrChannel2))
            {
                strError = string.Format("Invalid value {0} for method {1},parameter {2}", bstrChannel2, "Disconnect", "Channel2");
                throw new Exception(strError);
            }

            // The caller's names are resolved through the Channels collection, and the Name it
            // reports is what the comparisons below use.
            string strChannel1 = Channels[bstrChannel1].Name; 
            string strChannel2 = Channels[bstrChannel2].Name;
            
            // Each recorded path is compared on its first and last channel only, in either order
            // and ignoring case.
            for (int i = 0; i < GetNumPathsInUse(); i++)
            {
                CSwitchPath pPath = GetPathInUse(i);
    
                if ((string.Compare(pPath.GetFirstChannel().GetName(), strChannel1, StringComparison.CurrentCultureIgnoreCase) == 0 &&
                     string.Compare(pPath.GetLastChannel().GetName(),  strChannel2, StringComparison.CurrentCultureIgnoreCase) == 0) ||
                    (string.Compare(pPath.GetFirstChannel().GetName(), strChannel2, StringComparison.CurrentCultureIgnoreCase) == 0 &&
                     string.Compare(pPath.GetLastChannel().GetName(),  strChannel1, StringComparison.CurrentCultureIgnoreCase) == 0))
                {
                    var rgChannelNames = new List<string>();
                    GetPathChannelNames(pPath, ref rgChannelNames);
                    // A matching path that yields no physical name stays in the list and the
                    // search goes on, so such a path ends in NoSuchPathException.
                    if (rgChannelNames.Count > 0)
                    {
                        // The path is removed before its banks are opened; the method returns
                        // straight after the loop over names, so the index shift from RemoveAt
                        // does not affect the outer loop.
                        m_rgPathsInUse.RemoveAt(i);
                        for (int j = 0; j < rgChannelNames.Count; j++)
                        {
                            // Each name is "p<port>ch<n>", so its port's bank holds the relay.
                            ((IKtMSwitchRoute)this).OpenBank(rgChannelNames[j][1] - '0');
                            m_mapPhysicalChannelsInUse.Remove(rgChannelNames[j]);
                        }
                        return true;
                    }
                }
            }
            throw new NoSuchPathException(bstrChannel1, bstrChannel2);
        }

        /// <summary>
        /// Finds the recorded path with these end points, matched as in _Disconnect, and returns it
        /// as text; a path recorded by Connect("ch3", "port1") reads back as "ch3-&gt;port1", which
        /// GetPath then splits on commas.
        /// </summary>
        string _GetPath(
            string bstrChannel1,
            string bstrChannel2)
        {

            string strError = string.Empty;

            if (String.IsNullOrEmpty(bstrChannel1))
            {
                strError = string.Format("Invalid value {0} for method {1},parameter {2}", bstrChannel1, "Disconnect", "Channel1");
                throw new Exception(strError);
            }
            if (String.IsNullOrEmpty(bstrChannel2))
            {
                strError = string.Format("Invalid value {0} for method {1},parameter {2}", bstrChannel2, "Disconnect", "Channel2");
                throw new Exception(strError);
            }

            string strChannel1 = Channels[bstrChannel1].Name;
            string strChannel2 = Channels[bstrChannel2].Name;

            for (int i = 0; i < GetNumPathsInUse(); i++)
            {
                CSwitchPath pPath = GetPathInUse(i);

                if ((string.Compare(pPath.GetFirstChannel().GetName(), strChannel1, StringComparison.CurrentCultureIgnoreCase) == 0 &&
                    string.Compare(pPath.GetLastChannel().GetName(), strChannel2, StringComparison.CurrentCultureIgnoreCase) == 0) ||
                    (string.Compare(pPath.GetFirstChannel().GetName(), strChannel2, StringComparison.CurrentCultureIgnoreCase) == 0 &&
                    string.Compare(pPath.GetLastChannel().GetName(), strChannel1, StringComparison.CurrentCultureIgnoreCase) == 0))
                { 
                    return PathToString(pPath);
                }
            }
            throw new NoSuchPathException(bstrChannel1, bstrChannel2);
        }

        void _SetPath(string bstrPath)
        {
            // Surrounding white space is trimmed before the empty test, so a path of only spaces
            // counts as empty.
            string strPath = bstrPath.Trim();
            if (String.IsNullOrEmpty(strPath))
            {
                throw new EmptySwitchPathException();
            }
            var pPath = new CSwitchPath();
            // ParsePath writes pPath only when every check passes, so SetPath never sees a
            // half-built path.
            ParsePath(strPath, ref pPath);
            SetPath(pPath);
        }

        //******************************************************************************
        // Function: ParsePath
        // Purpose: Parses the path from a string into a CSwitchPath object.
        //******************************************************************************
        private void ParsePath(
            string strPath,
            ref CSwitchPath pPath)
        {
            // Splits the text into comma-separated legs of the form "a->b", checks each leg and
            // then the path as a whole, and throws the first IVI exception that applies. For
            // "ch3->port1" there is one leg whose channel1 is "ch3" and channel2 is "port1". The
            // checks run in a fixed order, so when several rules are broken the earliest one
            // decides the exception.
            string[] Legs = strPath.Split(',');
            var pPathOut = new CSwitchPath();

            string strError = string.Empty;

            for (int i = 0; i < Legs.Length; i++)
            {
                string strLeg = Legs[i];

                int nArrow = strLeg.IndexOf("->");
                // A missing arrow gives -1 and a leading arrow gives 0; both mean the leg has no
                // first channel.
                if (nArrow <= 0)
                {
                    strError = string.Format("Invalid path string {0} for method SetPath", strPath);
                    throw new ValueNotSupportedException(strError);
                }

                string strChannel1 = strLeg.Substring(0, nArrow);
                string strChannel2 = strLeg.Substring(nArrow + 2);

                strChannel1 = strChannel1.Trim();
                strChannel2 = strChannel2.Trim();

                // Names are trimmed but not lower-cased before lookup, so they must match the
                // table's lower-case keys exactly.
                CSwitchChannel pChannel1 = LookupChannel(strChannel1);
                if (pChannel1 == null)
                {
                    throw new NoSuchPathException("Channel name " + strChannel1 + " in leg number " + (i + 1) + " is not recognized");
                }

                CSwitchChannel pChannel2 = LookupChannel(strChannel2);
                if (pChannel2 == null)
                {
                    throw new NoSuchPathException("Channel name " + strChannel2 + " in leg number " + (i + 1) + " is not recognized");
                }

                // With more than one leg, a leg whose two channels already share a recorded path
                // is refused.
                if (Legs.Length > 1 && AreChannelsConnected(pChannel1, pChannel2))
                {
                    throw new ChannelsAlreadyConnectedException("Channel " + strChannel1 + " and " + strChannel2 + " are already connected.");
                }

                if (IsChannelInUse(pChannel1))
                {
                    throw new ResourceInUseException("Channel " + strChannel1 + " in leg number " + (i + 1) + " is in use by another path.");
                }

                if (IsChannelInUse(pChannel2))
                {
                    throw new ResourceInUseException("Channel " + strChannel2 + " in leg number " + (i + 1) + " is in use by another path.");
                }

                // Inside a multi-leg path every joint must be a configuration channel: the second
                // channel of each leg but the last, and the first channel of each leg but the
                // first.
                if (Legs.Length > 1)
                {
                    if (i > 0 && !pChannel1.IsConfigurationChannel())
                    {
                        throw new NotAConfigurationChannelException("Channel " + strChannel1 + " in leg number " + (i + 1) + " is not a configuration channel.");
                    }
                    if (i != Legs.Length - 1 && !pChannel2.IsConfigurationChannel())
                    {
                        throw new NotAConfigurationChannelException("Channel " + strChannel2 + " in leg number " + (i + 1) + " is not a configuration channel.");
                    }
                }

                // A leg joining a channel to itself is refused, ignoring case; this comes after
                // the lookups, so an unknown name is reported first.
                if (String.Compare(strChannel1, strChannel2, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    throw new ChannelDuplicatedInLegException("Channel name " + strChannel2 + " appears twice in leg number " + (i + 1) + ".");
                }

                // pPathOut holds the channels of the earlier legs, so these tests catch a channel
                // reused from a previous leg.
                if (pPathOut.ContainsChannel(pChannel1))
                {
                    throw new ChannelDuplicatedInPathException("Channel name " + strChannel1 + " appears more than once in the path.");
                }

                if (pPathOut.ContainsChannel(pChannel2))
                {
                    throw new ChannelDuplicatedInPathException("Channel name " + strChannel2 + " appears more than once in the path.");
                }

                // Check if the channels on this leg can be explicitly connected together
                if (!CanConnectDirectly(pChannel1, pChannel2))
                {
                    throw new CannotConnectDirectlyException("Channels " + strChannel1+ " and " + strChannel2 + " of leg " + (i + 1) + " are not directly connectable.");
                }

                // Add this leg to the path
                pPathOut.AppendChannel(pChannel1);

                // Only the first channel of each leg is appended, plus the second channel of the
                // last leg, so "a->b,b->c" yields a, b, c with no repeat of b.
                if (i == Legs.Length - 1)
                {
                    pPathOut.AppendChannel(pChannel2);
                }
       
            } // end for

            // The finished path's ends may not be configuration channels, may not already be
            // connected to each other, may not both be sources and, unless mixed modes are
            // allowed, must share a wire mode when both are inputs.
            if (pPathOut.GetFirstChannel().IsConfigurationChannel())
            {
                throw new IsConfigurationChannelException("Cannot connect directly to configuration channel "+ pPathOut.GetFirstChannel());
            }
            if (pPathOut.GetLastChannel().IsConfigurationChannel())
            {
                throw new IsConfigurationChannelException("Cannot connect directly to configuration channel " + pPathOut.GetLastChannel());
            }

            // See if the path is already in the connection list
            if (AreChannelsConnected(pPathOut.GetFirstChannel(), pPathOut.GetLastChannel()))
            {
                throw new ExplicitConnectionExistsException();
            }

            // See if the path connects 2 source channels
            if (pPathOut.GetFirstChannel().IsSourceChannel() && pPathOut.GetLastChannel().IsSourceChannel())
            {
                strError = string.Format("First Channel {0} and last channel {1} are both source channels",
                                        pPathOut.GetFirstChannel().GetName(),
                                        pPathOut.GetLastChannel().GetName());

                throw new AttemptToConnectSourcesException(strError);
            }

            // Verify that wire modes are compatible
            if (!m_bAllowMixedWireModeConnections &&
                pPathOut.GetFirstChannel().IsInputChannelType() &&
                pPathOut.GetLastChannel().IsInputChannelType() &&
                pPathOut.GetFirstChannel().GetWireMode() != pPathOut.GetLastChannel().GetWireMode())
            {
                strError = string.Format("First channel ({0}) and last channel ({1}) are in different wire modes.", 
                    pPathOut.GetFirstChannel().GetName(), 
                    pPathOut.GetLastChannel().GetName());
                throw new CannotConnectDirectlyException(strError);
            }

            pPath = pPathOut;
        }

        //******************************************************************************
        // Function: CanConnectDirectly
        // Purpose: Returns TRUE if channels can be connected directly.
        //******************************************************************************
        bool CanConnectDirectly(CSwitchChannel pChannel1, CSwitchChannel pChannel2)
        {

            // True only for an input and a COM channel of the same bank, in either order; two
            // inputs or two COM channels never connect directly. With the layouts built by
            // AddSwitchChannels every channel has bank 1, so any input and COM pair passes.
            switch (pChannel1.GetType())
            {
                case ChannelType.MuxInput:

                    return (pChannel2.GetType() == ChannelType.MuxCom &&
                            pChannel1.GetBank() == pChannel2.GetBank());
                case ChannelType.MuxCom:
                    if (pChannel2.GetType() == ChannelType.MuxInput &&
                            pChannel1.GetBank() == pChannel2.GetBank())
                    { 
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                default:
                    return false;
            }
        }

        //******************************************************************************
        // Function: PathToString
        // Purpose: Converts a CSwitchPath object to a string.
        //******************************************************************************
        private string PathToString(CSwitchPath pPath)
        {
            // Writes each inner channel twice so the text reads as legs: a path of ch1, port1, ch2
            // gives "ch1->port1,port1->ch2", a two-channel path gives "ch3->port1", and null gives
            // the empty string.
            if (pPath == null)
            {
                return "";
            }

            string strDelimiter = "->";

            string strPath = "";
            for (int i = 0; i < pPath.GetNumChannels(); i++)
            {
                CSwitchChannel pChannel = pPath.GetChannel(i);
                if (i == 0)
                {
                    strPath += pChannel.GetName();
                }
                else if (i == pPath.GetNumChannels() - 1)
                {
                    strPath += strDelimiter + pChannel.GetName();
                }
                else
                {
                    strPath += strDelimiter + pChannel.GetName() + "," + pChannel.GetName();
                }

            }
            return strPath;
        }

        /// <summary>
        /// Opens the relay of each recorded path, then clears the recorded paths and names.
        /// </summary>
        int DisconnectAll()
        {
            // The character after "p" is the port digit: "p2ch5" gives '2' - '0' = 2, the bank
            // OpenBank opens. In simulation OpenBank returns early, so only the clearing below
            // takes effect.
            foreach (string strPhysicalChannel in m_mapPhysicalChannelsInUse.Keys)
            {
                ((IKtMSwitchRoute)this).OpenBank(strPhysicalChannel[1] - '0');
            }
            m_rgPathsInUse.Clear();
            m_mapPhysicalChannelsInUse.Clear();
            // Always returns 0; a failure inside OpenBank arrives as an exception and leaves both
            // collections uncleared.
            return 0;
        }

        /// <summary>
        /// Looks the path up with FindPath and, only when it is available, makes it with SetPath;
        /// each other capability becomes an IVI exception. Connecting "ch3" to itself gives
        /// PATH_UNSUPPORTED from the name check and then CannotConnectToItselfException, while an
        /// unknown name such as "ch99" gives PATH_UNSUPPORTED and then PathNotFoundException.
        /// </summary>
        int _Connect(
            string bstrChannel1,
            string bstrChannel2)
        {             
            int nStatus = 0;
            PathCapabilityEnum ePathCapability = PathCapabilityEnum.KTMSWITCH_VAL_PATH_UNSUPPORTED;
            CSwitchPath pPath = new CSwitchPath();

            nStatus = FindPath(bstrChannel1, bstrChannel2, ref ePathCapability, ref pPath);

            switch (ePathCapability)
            {
                case PathCapabilityEnum.KTMSWITCH_VAL_PATH_AVAILABLE:
                    nStatus = SetPath(pPath);
                    break;

                case PathCapabilityEnum.KTMSWITCH_VAL_PATH_EXISTS:
                    throw new ExplicitConnectionExistsException();
                    
                case PathCapabilityEnum.KTMSWITCH_VAL_PATH_UNSUPPORTED:
                    if (string.Compare(bstrChannel1, bstrChannel2, StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        throw new CannotConnectToItselfException();
                    }
                    else
                    {
                        throw new PathNotFoundException();
                    }

                case PathCapabilityEnum.KTMSWITCH_VAL_RSRC_IN_USE:
                    throw new ResourceInUseException();

                case PathCapabilityEnum.KTMSWITCH_VAL_SOURCE_CONFLICT:
                    throw new AttemptToConnectSourcesException();

                case PathCapabilityEnum.KTMSWITCH_VAL_CHANNEL_NOT_AVAILABLE:
                    // A configuration channel at either end is reported as
                    // IsConfigurationChannelException.
                    throw new IsConfigurationChannelException();

                default:
                    break;
            }
            // nStatus is SetPath's result, or FindPath's, and is 0 in every case that reaches
            // here.
            return nStatus;
        }

        //******************************************************************************
        // Function: FindPath
        // Purpose: Finds the switching path between the two channels specified
        //******************************************************************************
        int FindPath(
            string strChannel1In,
            string strChannel2In,
            ref PathCapabilityEnum pePathCapability,
            ref CSwitchPath ppPath )
        {
            // The checks run in a fixed order and the first match decides: equal names, unknown
            // names, two sources, a configuration channel, an existing explicit connection, a
            // channel already in use, then mismatched wire modes; only if none applies is
            // FindPathMuxToMux asked. The int result is always 0; the outcome is carried in
            // pePathCapability and ppPath.
            ppPath = null;
	        int nStatus = 0;
 
	        if (string.Compare(strChannel1In, strChannel2In, StringComparison.CurrentCultureIgnoreCase) == 0)
	        {
		        pePathCapability = PathCapabilityEnum.KTMSWITCH_VAL_PATH_UNSUPPORTED;
		        return nStatus;
	        }

	        CSwitchChannel pChannel1 = LookupChannel(strChannel1In);
	        CSwitchChannel pChannel2 = LookupChannel(strChannel2In);

	        if (pChannel1 == null || pChannel2 == null)
	        {
		        pePathCapability = PathCapabilityEnum.KTMSWITCH_VAL_PATH_UNSUPPORTED;
		        return nStatus;
	        }

	        if (pChannel1.IsSourceChannel() && pChannel2.IsSourceChannel())
	        {
		        pePathCapability = PathCapabilityEnum.KTMSWITCH_VAL_SOURCE_CONFLICT;
		        return nStatus;
	        }	

	        if (pChannel1.IsConfigurationChannel() || pChannel2.IsConfigurationChannel())
	        {
		        pePathCapability = PathCapabilityEnum.KTMSWITCH_VAL_CHANNEL_NOT_AVAILABLE;
		        return nStatus;
	        }

	        // After Connect("ch3", "port1"), asking again for the same pair in either order gives
	        // PATH_EXISTS; asking for "ch4" and "port1" then gives RSRC_IN_USE when port1 does not
	        // allow multiple connections.
	        if (AreChannelsExplicitlyConnected(pChannel1, pChannel2))
	        {
		        pePathCapability = PathCapabilityEnum.KTMSWITCH_VAL_PATH_EXISTS;
		        return nStatus;
	        }
	
	        if (IsChannelInUse(pChannel1) || IsChannelInUse(pChannel2))
	        {
		        pePathCapability = PathCapabilityEnum.KTMSWITCH_VAL_RSRC_IN_USE;
		        return nStatus;
	        }
            if (!m_bAllowMixedWireModeConnections &&
                pChannel1.IsInputChannelType() &&
                pChannel2.IsInputChannelType() &&
                pChannel1.GetWireMode() != pChannel2.GetWireMode())
            {               
		        pePathCapability = PathCapabilityEnum.KTMSWITCH_VAL_PATH_UNSUPPORTED;		        
                return nStatus;
            }

	        pePathCapability = PathCapabilityEnum.KTMSWITCH_VAL_PATH_UNSUPPORTED;

	        FindPathMuxToMux(pChannel1, pChannel2, ref pePathCapability, ref ppPath);

	        return nStatus;
        }

        /// <summary>
        /// Exact, case-sensitive key lookup; null means the name is not in the table.
        /// </summary>
        internal CSwitchChannel LookupChannel(string strChannel)
        {
	        if (m_mapChannels.ContainsKey(strChannel))
	        {
		        return m_mapChannels[strChannel];
	        }
	
	        return null;
        }

        //******************************************************************************
        // Function: AreChannelsExplicitlyConnected
        // Purpose: Return TRUE if the two channels are already connected
        //******************************************************************************
        private bool AreChannelsExplicitlyConnected(CSwitchChannel pChannel1, CSwitchChannel pChannel2)
        {
            // Compares only the end points of each recorded path, in either order and ignoring
            // case, unlike AreChannelsConnected, which accepts the two channels anywhere in one
            // path.
            if (pChannel1 == null || pChannel2 == null)
            {
                return false;
            }
            for (int i = 0; i < m_rgPathsInUse.Count; i++)
            {
                CSwitchPath pPath = m_rgPathsInUse[i];
                if ((string.Compare(pPath.GetFirstChannel().GetName(), pChannel1.GetName(), StringComparison.CurrentCultureIgnoreCase) == 0 &&
                    string.Compare(pPath.GetLastChannel().GetName(), pChannel2.GetName(), StringComparison.CurrentCultureIgnoreCase) == 0) ||
                    (string.Compare(pPath.GetFirstChannel().GetName(), pChannel2.GetName(), StringComparison.CurrentCultureIgnoreCase) == 0 &&
                    string.Compare(pPath.GetLastChannel().GetName(), pChannel1.GetName(), StringComparison.CurrentCultureIgnoreCase) == 0))
                {
                    return true;
                }
            }
            return false;
        }

        //******************************************************************************
        // Function: FindPathMuxToMux
        // Purpose: Determines the switch path between two mux channels and sets pePathCapability.
        //******************************************************************************
        private bool FindPathMuxToMux(CSwitchChannel pChannel1, CSwitchChannel pChannel2,
            ref PathCapabilityEnum pePathCapability,
            ref CSwitchPath ppPath)
        {

            // Two inputs of one bank are joined through pChannel1.GetComChannel(), but only when
            // that COM channel allows multiple connections; an input and a COM channel of one bank
            // form a two-channel path in the order given. Anything else, including two COM
            // channels, is unsupported.
            ppPath = null;

            if (pChannel1.GetBank() == pChannel2.GetBank() &&
                pChannel1.GetType() == ChannelType.MuxInput &&
                pChannel2.GetType() == ChannelType.MuxInput)
            {
                if (!pChannel1.GetComChannel().AllowMultipleConnections())
                {
                    pePathCapability = PathCapabilityEnum.KTMSWITCH_VAL_PATH_UNSUPPORTED;
                    return false;
                }

                CSwitchPath pPath = new CSwitchPath();
                pPath.AppendChannel(pChannel1);
                pPath.AppendChannel(pChannel1.GetComChannel());
                pPath.AppendChannel(pChannel2);

                // But if the channels are OK, we can connect them.
                pePathCapability = PathCapabilityEnum.KTMSWITCH_VAL_PATH_AVAILABLE;
                ppPath = pPath;
                return true;
            }

            if (pChannel1.GetBank() == pChannel2.GetBank())
            {
                if ((pChannel1.GetType() == ChannelType.MuxInput && pChannel2.GetType() == ChannelType.MuxCom) ||
                    (pChannel1.GetType() == ChannelType.MuxCom && pChannel2.GetType() == ChannelType.MuxInput))
                {
                    var pPath = new CSwitchPath();
                    pPath.AppendChannel(pChannel1);
                    pPath.AppendChannel(pChannel2);

                    // But if the channels are OK, we can connect them.
                    pePathCapability = PathCapabilityEnum.KTMSWITCH_VAL_PATH_AVAILABLE;
                    ppPath = pPath;

                    return true;
                }
            }

            pePathCapability = PathCapabilityEnum.KTMSWITCH_VAL_PATH_UNSUPPORTED;
            return false;

        }

        //******************************************************************************
        // Function: IsChannelInUse
        // Purpose: Return TRUE if channel is in use
        //******************************************************************************
        private bool IsChannelInUse(CSwitchChannel pChannel)
        {
            // A channel that allows multiple connections is never in use; any other channel is in
            // use as soon as a recorded path contains it, at any position.
            if (!pChannel.AllowMultipleConnections())
            {
                for (int i = 0; i < GetNumPathsInUse(); i++)
                {
                    CSwitchPath pPath = m_rgPathsInUse[i];
                    if (pPath.ContainsChannel(pChannel))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        
        //******************************************************************************
        // Function: GetNumPathsInUse
        // Purpose: Returns # of paths in Use
        //******************************************************************************
        private Int32 GetNumPathsInUse()
        {
            return m_rgPathsInUse.Count;
        }

        //******************************************************************************
        // Function: GetPathInUse
        // Purpose: Returns the nth path in Use
        //******************************************************************************
        private CSwitchPath GetPathInUse(Int32 nPath)
        {
            // An index at or past the end yields null; a negative index is passed to the list
            // indexer, which throws ArgumentOutOfRangeException.
            if (nPath < GetNumPathsInUse())
            {
                return m_rgPathsInUse[nPath];
            }
            return null;
        }

        /// <summary>
        /// Turns the path into physical names, closes each through CloseChannel, then records the
        /// path and the name. A path with no physical name, such as a three-channel path, returns 0
        /// with nothing switched or recorded. GetPathChannelNames gives at most one name, so the
        /// path is added once; if CloseChannel throws, nothing is recorded.
        /// </summary>
        int SetPath(CSwitchPath pPath)
        {
            int nStatus = 0;

	        var rgChannelNames = new List<string>();
            GetPathChannelNames(pPath, ref rgChannelNames);

            if (rgChannelNames.Count == 0)
            {
                return nStatus;
            }

	        for (int i = 0; i < rgChannelNames.Count; i++)
	        {
                ((IKtMSwitchRoute)this).CloseChannel(rgChannelNames[i]);

		        CSwitchPath pPathInUse = pPath;
		        m_rgPathsInUse.Add(pPathInUse);

                string strPhysicalChannel = rgChannelNames[i];
		        // The map is assigned by key, so recording the same name again overwrites it
		        // instead of throwing.
		        m_mapPhysicalChannelsInUse[strPhysicalChannel] = strPhysicalChannel;
	        }

            return nStatus;
        }

        //******************************************************************************
        // Function: GetPathChannelNames
        // Purpose: Gets the rgChannelNames array from the specified switch path.
        //******************************************************************************
        private void GetPathChannelNames(CSwitchPath pPath, ref List<string> rgChannelNames)
        {
            // Only two-channel paths with a COM channel at one end yield a name, built from the
            // COM channel's number as the port and the input's number as the channel: a path of
            // ch3 and port1 gives "p1ch3". Null paths and all other shapes add nothing.
            if (pPath == null)
            {
                return;
            }

            // Check for mux paths
            if (pPath.GetNumChannels() == 2)
            {
                CSwitchChannel pChannel1 = pPath.GetChannel(0);
                CSwitchChannel pChannel2 = pPath.GetChannel(1);
                if (pChannel1.GetType() == ChannelType.MuxCom)
                {                    
                    // The "p" and "ch" markers make the name readable by CloseChannel and
                    // ParseChannelName, and put the port digit where DisconnectAll and _Disconnect
                    // read it.
                    String strName = "p"+ pChannel1.GetChannelNumber() + "ch" +pChannel2.GetChannelNumber();
                    rgChannelNames.Add(strName);
                    return;
                }
                else if (pChannel2.GetType() == ChannelType.MuxCom)
                {
                    String strName = "p" + pChannel2.GetChannelNumber() + "ch" + pChannel1.GetChannelNumber();
                    rgChannelNames.Add(strName);
                    return;
                }
            }

        }
        
        
        //******************************************************************************
        // Function: GetSwitchChannelPhysicalName
        // Purpose: Translate Keysight's channel names to instrument's channel names
        //******************************************************************************
        private string GetSwitchChannelPhysicalName(ChannelType eType, string strChannelName)
        {
            // Returns the name unchanged; eType is not read.
            return strChannelName;
        }

        //******************************************************************************
        // Function: AreChannelsConnected
        // Purpose: Return TRUE if the two channels are already connected
        //******************************************************************************
        private bool AreChannelsConnected(CSwitchChannel pChannel1, CSwitchChannel pChannel2)
        {
            // Used by ParsePath to spot a leg, or a whole path, whose channels are already joined
            // by some recorded path.
            if (pChannel1 == null || pChannel2 == null)
            {
                return false;
            }
            for (int i = 0; i < m_rgPathsInUse.Count; i++)
            {
                CSwitchPath pPath = m_rgPathsInUse[i];
                if (pPath.ContainsChannel(pChannel1) && pPath.ContainsChannel(pChannel2))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Delegates to DisconnectAll, so resetting opens every recorded bank before forgetting the
        /// paths.
        /// </summary>
        internal void ResetVars()
        {
            DisconnectAll();
        } 
  
       internal void FinalConstruct() 
        {  
        } 
  
        // 
        // Returns a double[] of the specified number of elements 
        // 
        internal double[]  GetSimArrayDouble(int elements) 
        { 
            // The simulation array helpers each allocate an array of the requested length and fill
            // it with zero or the given value; a negative length throws from the allocation.
            var array = new double[elements];
            for (var i = 0; i < elements; i++)
                array[i] = 0;

            return array;
        }
  
        // 
        // Returns a int[] of the specified number of elements 
        // 
        internal int[]  GetSimArrayInt(int elements) 
        { 
            var array = new int[elements];
            for (var i = 0; i < elements; i++)
                array[i] = 0;

            return array;
        }
  
        // 
        // Returns a byte[] of the specific number of elements 
        // 
        internal byte[]  GetSimArrayByte(int elements) 
       { 
            var array = new byte[elements];
            for (var i = 0; i < elements; i++)
                array[i] = 0;

            return array;
       } 
  
        // 
        // Returns a bool[] of the specific number of elements with the specific value 
        // 
        internal bool[] GetSimArrayBool(int elements, bool val) 
        { 
            var array = new bool[elements]; 
            for (var i = 0; i < elements; i++) 
                array[i] = val; 
             
            return array; 
        } 
  
        // 
        // Returns a string[] of the specific number of elements with the specified value 
        // 
        internal string[]  GetSimArrayString(int elements, string val) 
        { 
            var array = new string[elements];
            for (var i = 0; i < elements; i++)
                array[i] = val;

            return array;
        }

        // 
        // Returns an enum array of the specific number of elements with the specified value 
        // 
        internal TEnum[] GetSimArrayEnum<TEnum>(int elements, string enumVal)
        {
            // Enum.Parse runs once per element, so an enumVal that is not a member name of TEnum
            // throws ArgumentException, and a zero length returns an empty array without parsing
            // at all.
            var array = new TEnum[elements];
            for (var i = 0; i < elements; i++)
                array[i] = (TEnum)global::System.Enum.Parse(typeof(TEnum), enumVal);

            return array;
        }
  
        internal TimeSpan[] GetSimArrayTimeSpan( int elements ) 
        { 
            var array = new TimeSpan[elements]; 
            for(var i = 0; i < elements; i++) 
                array[i] = TimeSpan.FromSeconds(0) ; 
              
            return array; 
        } 

        // 
        // Creates and fills a waveform 
        // 
        internal IWaveform<double> GetSimWaveformDouble(int points)
        {
            // The waveform is built with a 10 ms PrecisionTimeSpan and then given points zero
            // samples through PutElements.
            IWaveform<double> waveformDescriptor = new Waveform<double>(PrecisionTimeSpan.FromMilliseconds(10));

            var waveformData = new double[points];
            for(var i=0; i < points; i++ )
            {
                waveformData[i] = 0;
            }

            waveformDescriptor.PutElements(waveformData);
            return waveformDescriptor;
        }

        /// <summary>
        /// Opens instr on hardware: refuses a second open while instr is set, creates the wrapper,
        /// then opens Session.ResourceDescriptor with IoOpen. Any failure leaves instr null and
        /// throws an Exception with the ERROR_NOT_INITIALIZED prefix; the two VISA codes named in
        /// the comments get their own text and any other code is quoted in the message.
        /// </summary>
        private void InitializeFundamentalWrapper()
        {
            int errStatus = 0;
            string errMsg = string.Empty;
            
            if (Session.InitOptions.SimulationEnabled)
            {
                // No need to connect to instruments
                return;
            }
            else
            {
                // A non-null instr means the wrapper is already open; this check keeps a second
                // open from replacing it.
                if (instr != null)
                {
                    errMsg = ERROR_ALREADY_INITIALIZED;
                    throw new Exception(errMsg);
                }

                try
                {  
                    instr = new KtMSwitchFundamentalWrapper.KtMSwitchFundamentalWrapper();
                }
                catch (Exception)
                {
                    // The message carries only the ERROR_NOT_INITIALIZED text; the construction
                    // exception is not attached.
                    instr = null;
                    errMsg = ERROR_NOT_INITIALIZED;
                    throw new Exception(errMsg);
                } 
              
                int funcErr = 0;  
                funcErr = instr.IoOpen(Session.ResourceDescriptor); 
                errStatus = funcErr; 
                if (funcErr != 0) 
                { 
                    switch (funcErr) 
                    { 
                        case -1074135040: //VI_ERROR_INV_RSRC_NAME 
                            errMsg = string.Format("{0} {1}", ERROR_NOT_INITIALIZED, "Invalid VISA resource string."); 
                            break; 
                        case -1074135027: //VI_ERROR_RSRC_NFOUND 
                            errMsg = string.Format("{0} {1}", ERROR_NOT_INITIALIZED, "Unable to open VISA resource to switch."); 
                            break; 
                        default: 
                            errMsg = string.Format("{0} {1}", ERROR_NOT_INITIALIZED, "Fundamental reported error " + funcErr); 
                            break; 
                    } 
                    // drop the wrapper when an error occurs 
                    if (errStatus != 0) 
                    { 
                        instr = null; 
                        throw new Exception(errMsg); 
                    } 
                }  
            }
        }

        private void CloseFundamentalWrapper()
        {
            string errMsg = string.Empty;

            try
            {
                // A second call finds instr null and only sets it to null again, so closing twice
                // does not call IoClose twice.
                if (instr != null)
                {
                    instr.IoClose();
                }
            }
            catch (Exception ex)
            {
                errMsg = string.Format("CloseIO failed. {0}", ex);
            }
            finally
            {
                instr = null;
            }
        }
    } 
} 
