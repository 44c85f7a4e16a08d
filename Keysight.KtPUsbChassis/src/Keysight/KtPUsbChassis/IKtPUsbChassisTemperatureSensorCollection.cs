/*
 * Indexed, enumerable collection of temperature sensors with one alarm that covers the whole
 * collection rather than each sensor.
 */
using System.Collections.Generic;
using Ivi.Driver;

namespace Keysight.KtPUsbChassis
{
    public interface IKtPUsbChassisTemperatureSensorCollection : IIviRepeatedCapabilityCollection<IKtPUsbChassisTemperatureSensor>, IEnumerable<IKtPUsbChassisTemperatureSensor>
    {
        IKtPUsbChassisTemperatureSensorCollectionAlarm Alarm { get; }
    }
}
