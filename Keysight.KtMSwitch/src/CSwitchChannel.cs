/*
 * Models one switch channel: its name, ChannelType, bank and channel number, wire mode and a
 * ChannelCharacteristics record of rating limits, all fixed at construction. Each CSwitchChannel
 * also keeps a list of channels it can connect to. That list is filled through
 * AddConnectableChannel(s) and searched by GetComChannel for the first MuxCom entry. Three role
 * flags (configuration, constant configuration and source) start false and are changed by the Make
 * and Revert methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Keysight.KtMSwitchFundamentalWrapper;

namespace Keysight.KtMSwitch
{
    /// <summary>
    /// Holds a channel's rating limits and signal figures as public fields set by the constructor,
    /// so any holder of the reference can change them later.
    /// </summary>
    public class ChannelCharacteristics
    {
        public double ACCurrentCarryMax;
        public double ACCurrentSwitchingMax;
        public double ACPowerCarryMax;
        public double ACPowerSwitchingMax;
        public double ACVoltageMax;
        public double DCCurrentCarryMax;
        public double DCCurrentSwitchingMax;
        public double DCPowerCarryMax;
        public double DCPowerSwitchingMax;
        public double DCVoltageMax;
        public double SettlingTime;
        public double Bandwidth;
        public double Impedance;

        public ChannelCharacteristics(double ACCurrentCarryMax, double ACCurrentSwitchingMax, double ACPowerCarryMax,
            double ACPowerSwitchingMax, double ACVoltageMax, double DCCurrentCarryMax, double DCCurrentSwitchingMax,
            double DCPowerCarryMax, double DCPowerSwitchingMax, double DCVoltageMax, double SettlingTime, double Bandwidth,
            double Impedance)
        {
            this.ACCurrentCarryMax = ACCurrentCarryMax;
            this.ACCurrentSwitchingMax = ACCurrentSwitchingMax;
            this.ACPowerCarryMax = ACPowerCarryMax;
            this.ACPowerSwitchingMax = ACPowerSwitchingMax;
            this.ACVoltageMax = ACVoltageMax;
            this.DCCurrentCarryMax = DCCurrentCarryMax;
            this.DCCurrentSwitchingMax = DCCurrentSwitchingMax;
            this.DCPowerCarryMax = DCPowerCarryMax;
            this.DCPowerSwitchingMax = DCPowerSwitchingMax;
            this.DCVoltageMax = DCVoltageMax;
            this.SettlingTime = SettlingTime;
            this.Bandwidth = Bandwidth;
            this.Impedance = Impedance;
        }
    }

    /// <summary>
    /// Identity, wire mode and characteristics are set only by the constructor, while the
    /// connectable list and the role flags change over the object's life.
    /// </summary>
    public class CSwitchChannel
    {
        string m_strChannel;
        ChannelType m_eType;
        bool m_bAllowMultipleConnections;
        WireMode m_eWireMode;
        ChannelCharacteristics m_characteristics;
        int m_nBank;
        int m_nChannelNumber;
        bool m_bIsConfigChannel;
        bool m_bIsConstConfigChannel;
        bool m_bIsSourceChannel;
        /// <summary>
        /// Channels this one can be joined to, kept in the order they were added.
        /// </summary>
        List<CSwitchChannel> m_rgConnectableChannels;

        public CSwitchChannel(string strChannel, ChannelType eType, int nBank, int nChannelNumber, bool bAllowMultipleConnections,
            WireMode eWireMode, ChannelCharacteristics channelCharacteristics)
        {
            m_strChannel = strChannel;
            m_eType = eType;
            m_nBank = nBank;
            m_nChannelNumber = nChannelNumber;
            m_bIsConfigChannel = false;
            m_bIsConstConfigChannel = false;
            m_bIsSourceChannel = false;
            m_bAllowMultipleConnections = bAllowMultipleConnections;
            m_eWireMode = eWireMode;
            m_characteristics = channelCharacteristics;
            m_rgConnectableChannels = new List<CSwitchChannel>();
        }

        public string GetName()
        {
            return m_strChannel;
        }

        /// <summary>
        /// Returns the ChannelType and, on a CSwitchChannel reference, hides object.GetType, so the
        /// type checks in this class compare ChannelType values.
        /// </summary>
        public ChannelType GetType()
        {
            return m_eType;
        }

        public ChannelCharacteristics GetCharacteristics()
        {
            return m_characteristics;
        }

        public WireMode GetWireMode()
        {
            return m_eWireMode;
        }

        public int GetBank()
        {
            return m_nBank;
        }

        public int GetChannelNumber()
        {
            return m_nChannelNumber;
        }

        /// <summary>
        /// Returns the live list, not a copy, so a caller that adds or removes entries changes what
        /// GetComChannel later finds.
        /// </summary>
        public List<CSwitchChannel> GetConnectableChannels()
        {
            return m_rgConnectableChannels;
        }

        /// <summary>
        /// Appends each entry in order through AddConnectableChannel, with no check for duplicates.
        /// </summary>
        public void AddConnectableChannels(List<CSwitchChannel> rgChannels)
        {
            for (int i = 0; i < rgChannels.Count(); i++)
            {
                AddConnectableChannel(rgChannels.ElementAt(i));
            }
        }

        public void AddConnectableChannel(CSwitchChannel pChannel)
        {
            m_rgConnectableChannels.Add(pChannel);
        }

        /// <summary>
        /// Scans in insertion order and returns the first MuxCom channel, or null when there is
        /// none; e.g. [MuxInput, MuxCom a, MuxCom b] gives a.
        /// </summary>
        public CSwitchChannel GetComChannel()
        {
            for (int i = 0; i < m_rgConnectableChannels.Count(); i++)
            {
                CSwitchChannel pChannel = m_rgConnectableChannels.ElementAt(i);

                if (pChannel.GetType() == ChannelType.MuxCom)
                {
                    return pChannel;
                }
            }

            return null;
        }

        public bool IsInputChannelType()
        {
            return (GetType() == ChannelType.MuxInput);
        }

        public bool IsMuxChannel()
        {
            // True for MuxThruPath and MuxCom, while MuxInput channels answer false here and are
            // reported by IsInputChannelType instead.
            return ((GetType() == ChannelType.MuxThruPath || GetType() == ChannelType.MuxCom));
        }

        public bool IsGpsChannel()
        {
            // Returns false for every channel.
            return false;
        }

        public bool IsConfigurationChannel()
        {
            // A constant configuration channel also counts as a configuration channel, and
            // RevertConfigurationChannel clears only the ordinary flag, so it still returns true
            // afterwards.
            return (m_bIsConfigChannel || IsConstConfigurationChannel());
        }

        public bool IsConstConfigurationChannel()
        {
            return m_bIsConstConfigChannel;
        }

        public bool IsSourceChannel()
        {
            return m_bIsSourceChannel;
        }

        public bool AllowMultipleConnections()
        {
            return m_bAllowMultipleConnections;
        }


        public void MakeConfigurationChannel()
        {
            m_bIsConfigChannel = true;
        }

        /// <summary>
        /// No matching revert method exists, so once set this flag stays for the object's life.
        /// </summary>
        public void MakeConstConfigurationChannel()
        {
            m_bIsConstConfigChannel = true;
        }

        public void MakeSourceChannel()
        {
            m_bIsSourceChannel = true;
        }

        public void RevertConfigurationChannel()
        {
            m_bIsConfigChannel = false;
        }

        public void RevertSourceChannel()
        {
            m_bIsSourceChannel = false;
        }

    }
}
