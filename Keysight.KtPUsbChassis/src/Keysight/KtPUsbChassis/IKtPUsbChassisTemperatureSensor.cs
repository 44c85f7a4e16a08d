/*
 * One named temperature sensor in its collection, reporting a single temperature reading.
 */
using ingIOLib;
using Ivi.Driver;

namespace Keysight.KtPUsbChassis
{
    public interface IKtPUsbChassisTemperatureSensor : IIviRepeatedCapabilityIdentification
    {
        double Temperature { get; }
    }
}
