/*
 * One named clock within the external signals, switched on or off through the Enabled property.
 */
using MindWorks.Nimbus;
using ingIOLib;
using Ivi.Driver;
    namespace Keysight.KtPUsbChassis
    {
        public interface IKtPUsbChassisClocks : IIviRepeatedCapabilityIdentification
        {
            bool Enabled { get; set; }
        }
    }
