/*
 * Exposes one named switch channel through the IVI switch interfaces, forwarding each property to
 * the channel record that the root KtMSwitch driver keeps under this channel's Name. Every
 * accessor follows the same order: take the driver lock, reject use after disposal, read or change
 * the channel record, then poll the instrument for errors before the lock is released. Getters
 * read the root's m_mapChannels entry directly, while the two setters fetch the record through
 * LookupChannel. The characteristics interface is implemented by this same object, so limits such
 * as voltage, current, power, bandwidth and settling time come from the channel record's
 * characteristics data.
 */
namespace Keysight.KtMSwitch
{
    using MindWorks.Nimbus;
    using Ivi.Driver;
    using Ivi.Swtch;

    /// <summary>
    ///   A mux channel.
    /// </summary>
    [PhysicalNames("", UseQualifiedNames = false)]
    internal sealed class KtMSwitchChannel : RepCap, IKtMSwitchChannel, IIviSwtchChannel, IIviRepeatedCapabilityIdentification, IIviSwtchCharacteristics
    {
        /// <summary>
        ///   Constructs a new instance of this class.
        /// </summary>
        public KtMSwitchChannel()
        {
        }

        #region Names

        /// <summary>
        /// Returns the repeated capability name as the identification name. Like Characteristics,
        /// it is marked to suppress instrument error polling and makes no PollInstrumentErrors
        /// call, so reading it never causes instrument traffic.
        /// </summary>
        [DriverProperty(SuppressPollInstrumentErrors=true)]
        string IIviRepeatedCapabilityIdentification.Name
        {
            get
            {
                // The value is copied out inside the lock and returned after the using block, so
                // the lock is already released when the caller gets the name.
                string value;
                
                // Disposing the lock object at the end of the using block releases it even if
                // CheckDisposed or a later step throws.
                using (AcquireLock())
                {
                    CheckDisposed();
                    value = this.Name;
                }
                return value;
            }
        }
        #endregion Names

        #region Public Properties

        /// <summary>
        /// Reports or sets whether this channel is a configuration channel. The state lives in the
        /// root driver's channel record rather than in this object, so every channel object with
        /// the same Name shares it.
        /// </summary>
        [DriverProperty]
        [Simulation(SimulationMode.Manual)]
        bool IIviSwtchChannel.IsConfigurationChannel
        {
            get
            {
                bool isConfigChannel;
                
                using (AcquireLock())
                {
                    CheckDisposed();
                    // The root is cast to KtMSwitch to reach its channel map; the record is keyed
                    // by this capability's Name.
                    isConfigChannel = (((KtMSwitch)this.Root).m_mapChannels[Name].IsConfigurationChannel());
                    PollInstrumentErrors();
                }
                
                return isConfigChannel;
            }
            // Setting true promotes the channel and then polls for errors. Setting false never
            // demotes a channel: it only succeeds when the channel is not a configuration channel
            // already, so the call has no effect on the record.
            set
            {
                CSwitchChannel channelObject;
                const string VALUE_NOT_SUPPORTED = "Channel {0} must always be a configuration channel.";
                
                using (AcquireLock())
                {
                    CheckDisposed();

                    channelObject = ((KtMSwitch)this.Root).LookupChannel(Name);
                    if (value)
                    {
                        channelObject.MakeConfigurationChannel();
                        PollInstrumentErrors();
                    }
                    else
                    {
                        // Example: if the record named ch3 is a configuration channel, setting
                        // false throws ValueNotSupportedException with the message "Channel ch3
                        // must always be a configuration channel." and the poll below is skipped.
                        if (channelObject.IsConfigurationChannel())
                        {
                            string errorMessage = string.Format(VALUE_NOT_SUPPORTED, this.Name);
                            throw new ValueNotSupportedException(errorMessage);
                        }

                        PollInstrumentErrors();
                    }
                }
                
            }
        }


        /// <summary>
        /// Reports or sets whether this channel is a source channel. Unlike IsConfigurationChannel,
        /// this flag can be cleared as well as set.
        /// </summary>
        [DriverProperty]
        [Simulation(SimulationMode.Manual)]
        bool IIviSwtchChannel.IsSourceChannel
        {
            get
            {
                bool isSrcChannel;
                
                using (AcquireLock())
                {
                    CheckDisposed();
                    isSrcChannel = (((KtMSwitch)this.Root).m_mapChannels[Name].IsSourceChannel());

                    PollInstrumentErrors();
                }
                
                return isSrcChannel;
            }
            set
            {
                CSwitchChannel channelObject;
                
                using (AcquireLock())
                {
                    CheckDisposed();

                    channelObject = ((KtMSwitch)this.Root).LookupChannel(Name);
                    // True calls MakeSourceChannel and false calls RevertSourceChannel on the same
                    // record; both branches then share one error poll.
                    if (value)
                    {
                        channelObject.MakeSourceChannel();
                    }
                    else
                    {
                        channelObject.RevertSourceChannel();
                    }
                    PollInstrumentErrors();
                }
            }
        }

        /// <summary>
        /// Returns this object as the characteristics view, because the class implements
        /// IIviSwtchCharacteristics itself. Every characteristics property therefore reads the live
        /// channel record each time it is accessed, rather than reading a snapshot taken when
        /// Characteristics was read.
        /// </summary>
        [DriverProperty(SuppressPollInstrumentErrors=true)]
        IIviSwtchCharacteristics IIviSwtchChannel.Characteristics
        {
            get
            {
                IIviSwtchCharacteristics value;

                using (AcquireLock())
                {
                    CheckDisposed();
                    // Only the reference is taken under the lock; callers then go through the
                    // property getters below, and each of them takes the lock again.
                    value = this;
                }
                return value;
            }
        }
        #endregion Public Properties

        #region IIviSwtchCharacteristics Members - Properties

        /// <summary>
        /// Each characteristics getter below calls GetCharacteristics on the channel record for
        /// every read and returns one field unchanged, followed by an error poll. The values are
        /// plain doubles passed through as stored, with no unit conversion here, unlike
        /// SettlingTime.
        /// </summary>
        [DriverProperty]
        [Simulation(SimulationMode.Manual)]
        double IIviSwtchCharacteristics.ACCurrentCarryMax
        {
            get
            {
                double value;

                using (AcquireLock())
                {
                    CheckDisposed();
                    value = ((KtMSwitch)Root).m_mapChannels[Name].GetCharacteristics().ACCurrentCarryMax;
                    PollInstrumentErrors();
                }
                return value;
            }
        }

        [DriverProperty]
        [Simulation(SimulationMode.Manual)]
        double IIviSwtchCharacteristics.ACCurrentSwitchingMax
        {
            get
            {
                double value;

                using (AcquireLock())
                {
                    CheckDisposed();
                    // Switching maximum is read from a separate field from the carry maximum
                    // above, so the two limits can differ for the same channel.
                    value = ((KtMSwitch)Root).m_mapChannels[Name].GetCharacteristics().ACCurrentSwitchingMax;
                    PollInstrumentErrors();
                }
                return value;
            }
        }

        [DriverProperty]
        [Simulation(SimulationMode.Manual)]
        double IIviSwtchCharacteristics.ACPowerCarryMax
        {
            get
            {
                double value;

                using (AcquireLock())
                {
                    CheckDisposed();
                    value = ((KtMSwitch)Root).m_mapChannels[Name].GetCharacteristics().ACPowerCarryMax;
                    PollInstrumentErrors();
                }
                return value;
            }
        }

        [DriverProperty]
        [Simulation(SimulationMode.Manual)]
        double IIviSwtchCharacteristics.ACPowerSwitchingMax
        {
            get
            {
                double value;

                using (AcquireLock())
                {
                    CheckDisposed();
                    value = ((KtMSwitch)Root).m_mapChannels[Name].GetCharacteristics().ACPowerSwitchingMax;
                    PollInstrumentErrors();
                }
                return value;
            }
        }

        [DriverProperty]
        [Simulation(SimulationMode.Manual)]
        double IIviSwtchCharacteristics.ACVoltageMax
        {
            get
            {
                double value;

                using (AcquireLock())
                {
                    CheckDisposed();
                    value = ((KtMSwitch)Root).m_mapChannels[Name].GetCharacteristics().ACVoltageMax;
                    PollInstrumentErrors();
                }
                return value;
            }
        }

        /// <summary>
        /// Bandwidth is returned as stored in the characteristics data, with no scaling in this
        /// getter.
        /// </summary>
        [DriverProperty]
        [Simulation(SimulationMode.Manual)]
        double IIviSwtchCharacteristics.Bandwidth
        {
            get
            {
                double value;

                using (AcquireLock())
                {
                    CheckDisposed();
                    value = ((KtMSwitch)Root).m_mapChannels[Name].GetCharacteristics().Bandwidth;
                    PollInstrumentErrors();
                }
                return value;
            }
        }
        
        /// <summary>
        /// The DC limits take the same path as the AC ones, reading separate fields of the same
        /// characteristics data.
        /// </summary>
        [DriverProperty]
        [Simulation(SimulationMode.Manual)]
        double IIviSwtchCharacteristics.DCCurrentCarryMax
        {
            get
            {
                double value;

                using (AcquireLock())
                {
                    CheckDisposed();
                    value = ((KtMSwitch)Root).m_mapChannels[Name].GetCharacteristics().DCCurrentCarryMax;
                    PollInstrumentErrors();
                }
                return value;
            }
        }

        [DriverProperty]
        [Simulation(SimulationMode.Manual)]
        double IIviSwtchCharacteristics.DCCurrentSwitchingMax
        {
            get
            {
                double value;

                using (AcquireLock())
                {
                    CheckDisposed();
                    value = ((KtMSwitch)Root).m_mapChannels[Name].GetCharacteristics().DCCurrentSwitchingMax;
                    PollInstrumentErrors();
                }
                return value;
            }
        }

        [DriverProperty]
        [Simulation(SimulationMode.Manual)]
        double IIviSwtchCharacteristics.DCPowerCarryMax
        {
            get
            {
                double value;

                using (AcquireLock())
                {
                    CheckDisposed();
                    value = ((KtMSwitch)Root).m_mapChannels[Name].GetCharacteristics().DCPowerCarryMax;
                    PollInstrumentErrors();
                }
                return value;
            }
        }

        [DriverProperty]
        [Simulation(SimulationMode.Manual)]
        double IIviSwtchCharacteristics.DCPowerSwitchingMax
        {
            get
            {
                double value;

                using (AcquireLock())
                {
                    CheckDisposed();
                    value = ((KtMSwitch)Root).m_mapChannels[Name].GetCharacteristics().DCPowerSwitchingMax;
                    PollInstrumentErrors();
                }
                return value;
            }
        }

        [DriverProperty]
        [Simulation(SimulationMode.Manual)]
        double IIviSwtchCharacteristics.DCVoltageMax
        {
            get
            {
                double value;

                using (AcquireLock())
                {
                    CheckDisposed();
                    value = ((KtMSwitch)Root).m_mapChannels[Name].GetCharacteristics().DCVoltageMax;
                    PollInstrumentErrors();
                }
                return value;
            }
        }

        /// <summary>
        /// Impedance is also passed through unchanged from the characteristics data.
        /// </summary>
        [DriverProperty]
        [Simulation(SimulationMode.Manual)]
        double IIviSwtchCharacteristics.Impedance
        {
            get
            {
                double value;

                using (AcquireLock())
                {
                    CheckDisposed();
                    value = ((KtMSwitch)Root).m_mapChannels[Name].GetCharacteristics().Impedance;
                    PollInstrumentErrors();
                }
                return value;
            }
        }

        [DriverProperty]
        [Simulation(SimulationMode.Manual)]
        PrecisionTimeSpan IIviSwtchCharacteristics.SettlingTime
        {
            get
            {
                PrecisionTimeSpan value;

                using (AcquireLock())
                {
                    CheckDisposed();
                    // The stored settling time is treated as a number of microseconds and wrapped
                    // in a PrecisionTimeSpan. For example, a stored value of 500 yields a span of
                    // 500 microseconds, or 0.5 ms.
                    value = PrecisionTimeSpan.FromMicroseconds(((KtMSwitch)Root).m_mapChannels[Name].GetCharacteristics().SettlingTime);
                    PollInstrumentErrors();
                }
                return value;
            }
        }

        [DriverProperty]
        [Simulation(SimulationMode.Manual)]
        int IIviSwtchCharacteristics.WireMode
        {
            get
            {
                int value;

                using (AcquireLock())
                {
                    CheckDisposed();
                    // Wire mode comes from the record's GetWireMode call rather than from the
                    // characteristics data, and is cast to int because the interface exposes it as
                    // an integer.
                    value = (int)((KtMSwitch)Root).m_mapChannels[Name].GetWireMode();
                    PollInstrumentErrors();
                }
                return value;
            }
        }
        #endregion IIviSwtchCharacteristics Members - Properties
    }
}
