/*
 * Holds the trigger port instances and offers them through the IVI collection interfaces:
 * enumeration, lookup by name and count. Each of these members takes the driver lock and checks
 * disposal, then hands the work to the base collection's own enumeration, indexer or Count.
 */
using System.Collections;
using System.Collections.Generic;
using Ivi.Driver;
using MindWorks.Nimbus;

namespace Keysight.KtPUsbChassis
{
    internal sealed class KtPUsbChassisTriggerPortCollection : RepCapCollection<KtPUsbChassisTriggerPort>, IKtPUsbChassisTriggerPortCollection, IIviRepeatedCapabilityCollection<IKtPUsbChassisTriggerPort>, IEnumerable<IKtPUsbChassisTriggerPort>
    {
        public KtPUsbChassisTriggerPortCollection(DriverNode parent, string repCapName)
            : base(parent, repCapName)
        {
        }

        private IEnumerator<IKtPUsbChassisTriggerPort> EnumerateTriggerPorts()
        {
            // As an iterator this body runs lazily: the loop only advances as the caller calls
            // MoveNext, which happens after GetEnumerator has left its lock.
            foreach (IKtPUsbChassisTriggerPort triggerPort in this)
            {
                yield return triggerPort;
            }
        }

        [DriverMethod]
        IEnumerator<IKtPUsbChassisTriggerPort> IEnumerable<IKtPUsbChassisTriggerPort>.GetEnumerator()
        {
            using (AcquireLock())
            {
                CheckDisposed();
                IEnumerator<IKtPUsbChassisTriggerPort> result = EnumerateTriggerPorts();
                PollInstrumentErrors();
                return result;
            }
        }

        [DriverProperty(SuppressPollInstrumentErrors = true)]
        IKtPUsbChassisTriggerPort IIviRepeatedCapabilityCollection<IKtPUsbChassisTriggerPort>.this[[NullAllowed] string name]
        {
            get
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    // Hands the name, which the NullAllowed attribute lets be null, to the base
                    // indexer; the base collection decides the result for unknown or null names.
                    return this[name];
                }
            }
        }

        [DriverProperty(SuppressPollInstrumentErrors = true)]
        int IIviRepeatedCapabilityCollection<IKtPUsbChassisTriggerPort>.Count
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
