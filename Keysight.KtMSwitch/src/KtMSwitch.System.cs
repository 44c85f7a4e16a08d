/*
 * Parses a channel name of the form "p<port>ch<channel>" into port and channel numbers and checks
 * both against the limits of the detected model: ports 1 to 2, and channels 1 to 8 for models
 * matched by IsM9165 or IsP9165, 1 to 16 otherwise.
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
    public sealed partial class KtMSwitch : IKtMSwitchSystem
    {
        private void ParseChannelName(string ChannelNames, ref int pnBank, ref int pnChannel)
        {
	        string strBank;
	        string strChannel;
	        int iBank; 
	        int iChannel;
            string msg = string.Empty;

            int iPortLow = 0;
            int iPortHigh = 0;
            int iChLow = 0;
            int iChHigh = 0;

	        if (IsM9165() || IsP9165())
	        {
                iPortLow = 1;
                iPortHigh = 2;
		        iChLow = 1;
                iChHigh = 8;
	        }
	        else
	        {
                iPortLow = 1;
                iPortHigh = 2;
		        iChLow = 1;
                iChHigh = 16;
	        }

            // The name goes through Session.TranslateVirtualName before parsing, and the
            // translated text is what gets searched.
            string mwCurChannelNames = Session.TranslateVirtualName(ChannelNames);
            // The searches ignore case, so "P1CH3" parses the same as "p1ch3".
            int mwFirstPIndex = mwCurChannelNames.IndexOf("p", StringComparison.OrdinalIgnoreCase);
            int mwChIndex = mwCurChannelNames.IndexOf("ch", StringComparison.OrdinalIgnoreCase);
            // If "p" or "ch" is not found, the channel name is invalid
            if (mwFirstPIndex == -1 || mwChIndex== -1) 
            {
                msg = string.Format("Invalid channel name : {0} ", ChannelNames);
                throw new Exception(msg);
            }
            // The port is the text between the first "p" and the first "ch", and the channel is
            // everything after "ch": "p2ch15" gives "2" and "15". Non-numeric text such as "pxch1"
            // makes Convert.ToInt16 throw FormatException.
            strBank = mwCurChannelNames.Substring(mwFirstPIndex + 1, mwChIndex-(mwFirstPIndex + 1));
            strChannel = mwCurChannelNames.Substring(mwChIndex + 2);

	        iBank = Convert.ToInt16(strBank);
	        iChannel = Convert.ToInt16(strChannel);

	        if (iBank < iPortLow || iBank > iPortHigh)
	        {
                msg = string.Format("Invalid port number : {0} ", iBank);
                throw new Exception(msg);
	        }
	        if (iChannel < iChLow || iChannel > iChHigh)
	        {
                msg = string.Format("Invalid channel number : {0} ", iChannel);
                throw new Exception(msg);
	        }
	        
	        // The ref parameters are written only after both range checks pass.
	        pnBank    = iBank;
            pnChannel = iChannel;
        }
    } 
} 
