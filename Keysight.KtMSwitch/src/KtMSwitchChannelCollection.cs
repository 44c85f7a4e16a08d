/*
 * Exposes the switch channels as one named collection under both the driver's own channel
 * interface and the IVI switch channel interface. Its names are the keys of the root driver's
 * channel map, appended to the base class's names when the framework asks for dynamic names. Every
 * explicit interface member takes the driver lock and checks disposal before forwarding to the
 * base collection's indexer, count or enumeration.
 */
namespace Keysight.KtMSwitch
{
    using System;
    using System.Collections.Generic;
    using MindWorks.Nimbus;
    using Ivi.Driver;
    using Ivi.Swtch;

    /// <summary>
    ///   The channels of the model found: one per entry of the channel table that
    ///   AddSwitchChannels built, in the order it built them.
    /// </summary>
    internal sealed class KtMSwitchChannelCollection : RepCapCollection<KtMSwitchChannel>, IKtMSwitchChannelCollection, IIviSwtchChannelCollection
    {
        public KtMSwitchChannelCollection(DriverNode parent, string repCapName)
            : base(parent, repCapName)
        {
        }

        /// <summary>
        /// Each key of the root's channel map becomes one physical name, so the collection's count
        /// and lookups cover exactly the base names plus those keys.
        /// </summary>
        protected override void GetDynamicRepCapNames(string repCapName, IList<string> physicalNames)
        {
            base.GetDynamicRepCapNames(repCapName, physicalNames);
            foreach (string channelName in ((KtMSwitch)Root).m_mapChannels.Keys)
            {
                physicalNames.Add(channelName);
            }
        }

        /// <summary>
        /// Lazy iterator: nothing runs until the caller's first MoveNext. Each channel is cast with
        /// "as", so one that does not implement TChannel comes back as null instead of throwing.
        /// </summary>
        private IEnumerator<TChannel> EnumerateChannels<TChannel>() where TChannel : class
        {
            foreach (KtMSwitchChannel channel in this)
            {
                yield return channel as TChannel;
            }
        }

        [DriverMethod]
        IEnumerator<IKtMSwitchChannel> IEnumerable<IKtMSwitchChannel>.GetEnumerator()
        {
            using (AcquireLock())
            {
                CheckDisposed();
                IEnumerator<IKtMSwitchChannel> result = EnumerateChannels<IKtMSwitchChannel>();
                // Errors are polled here after the enumerator is built; the indexers and counts
                // below skip that poll through their attribute.
                PollInstrumentErrors();
                return result;
            }
        }

        [DriverMethod]
        IEnumerator<IIviSwtchChannel> IEnumerable<IIviSwtchChannel>.GetEnumerator()
        {
            using (AcquireLock())
            {
                CheckDisposed();
                IEnumerator<IIviSwtchChannel> result = EnumerateChannels<IIviSwtchChannel>();
                PollInstrumentErrors();
                return result;
            }
        }

        [DriverProperty(SuppressPollInstrumentErrors = true)]
        IKtMSwitchChannel IIviRepeatedCapabilityCollection<IKtMSwitchChannel>.this[[NullAllowed] string name]
        {
            get
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    // Forwards to the base indexer; the attribute lets a null name reach it.
                    return this[name];
                }
            }
        }

        [DriverProperty(SuppressPollInstrumentErrors = true)]
        IIviSwtchChannel IIviRepeatedCapabilityCollection<IIviSwtchChannel>.this[[NullAllowed] string name]
        {
            get
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    return this[name];
                }
            }
        }

        [DriverProperty(SuppressPollInstrumentErrors = true)]
        int IIviRepeatedCapabilityCollection<IKtMSwitchChannel>.Count
        {
            get
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    // The base count: one per physical name gathered above.
                    return Count;
                }
            }
        }

        [DriverProperty(SuppressPollInstrumentErrors = true)]
        int IIviRepeatedCapabilityCollection<IIviSwtchChannel>.Count
        {
            get
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    return Count;
                }
            }
        }
    }
}
