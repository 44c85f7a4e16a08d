/*
 * Builds and serves the set of voltage rail instances. Besides the names the base collection
 * supplies, it adds five rail names for each slot from 2 up to the root driver's module count, and
 * each rail's InitNode later parses its name. InitNode assigns the root driver before it calls the
 * base initialization, so the reference is already set if that initialization builds the name
 * list. The IVI collection members take the lock, check disposal and hand the work to the base
 * collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ivi.Driver;
using MindWorks.Nimbus;

using Keysight.KtPUsbChassis;
using KtPUsbChassis = Keysight.KtPUsbChassis.KtPUsbChassis;
using ingIOLib;

namespace Keysight.KtPUsbChassis
{
    internal sealed class KtPUsbChassisVoltageRailCollection : RepCapCollection<KtPUsbChassisVoltageRail>, IKtPUsbChassisVoltageRailCollection, IIviRepeatedCapabilityCollection<IKtPUsbChassisVoltageRail>, IEnumerable<IKtPUsbChassisVoltageRail>
    {
        /// <summary>
        /// GetDynamicRepCapNames reads the module count through this field; it is null until
        /// InitNode runs.
        /// </summary>
        private KtPUsbChassis _usbChassisDriver;

        internal IngotInterface _ingotInterface;


        public KtPUsbChassisVoltageRailCollection(DriverNode parent, string repCapName)
            : base(parent, repCapName)
        { }

        protected override void GetDynamicRepCapNames(string repCapName, IList<string> physicalNames)
        {
            base.GetDynamicRepCapNames(repCapName, physicalNames);
            // The loop starts at slot 2. With _numPxiModules of 3 it runs for slots 2 and 3 and
            // adds ten names, from B2_1_0 to M3_12_0; a count below 2 adds none.
            for (int i = 2; i <= _usbChassisDriver._numPxiModules; i++)
            {
                // add the pxi modules adc names for this slot
                string backplaneNameBase = (String.Format("B{0}_", i));
                string pxiNameBase = (String.Format("M{0}_", i));

                // For each slot, the backplane entries get 1.0, 3.3 and 5.0 V rails and the module
                // entries get 3.3 and 12 V rails, in the name form that
                // KtPUsbChassisVoltageRail.InitNode parses.
                String nameVar = backplaneNameBase + "1_0";
                physicalNames.Add(nameVar);
                nameVar = backplaneNameBase + "3_3";
                physicalNames.Add(nameVar);
                nameVar = backplaneNameBase + "5_0";
                physicalNames.Add(nameVar);
                nameVar = pxiNameBase + "3_3";
                physicalNames.Add(nameVar);
                nameVar = pxiNameBase + "12_0";
                physicalNames.Add(nameVar);
            }
        }

        internal override void InitNode()
        {
            _usbChassisDriver = (KtPUsbChassis)Root;
            if (null == _usbChassisDriver)
            {
                throw new KtPUsbChassisException("KtPUsbChassisDriver not found.");
            }
            _ingotInterface = _usbChassisDriver._ingotInterface;
            // Called after the fields are assigned; in the other order, _usbChassisDriver would
            // still be null for any name building that the base initialization does.
            base.InitNode();
        }

        private IEnumerator<IKtPUsbChassisVoltageRail> EnumerateVoltageRails()
        {
            // Lazy iterator: the loop runs only as the caller advances it, after GetEnumerator has
            // left its lock.
            foreach (IKtPUsbChassisVoltageRail voltageRail in this)
            {
                yield return voltageRail;
            }
        }

        [DriverMethod]
        IEnumerator<IKtPUsbChassisVoltageRail> IEnumerable<IKtPUsbChassisVoltageRail>.GetEnumerator()
        {
            using (AcquireLock())
            {
                CheckDisposed();
                IEnumerator<IKtPUsbChassisVoltageRail> result = EnumerateVoltageRails();
                PollInstrumentErrors();
                return result;
            }
        }

        [DriverProperty(SuppressPollInstrumentErrors = true)]
        IKtPUsbChassisVoltageRail IIviRepeatedCapabilityCollection<IKtPUsbChassisVoltageRail>.this[[NullAllowed] string name]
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
        int IIviRepeatedCapabilityCollection<IKtPUsbChassisVoltageRail>.Count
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
