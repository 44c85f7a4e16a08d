/*
 * One named voltage rail reporting its measured voltage and its expected voltage, with an alarm of
 * its own.
 */
using ingIOLib;
using Ivi.Driver;

namespace Keysight.KtPUsbChassis
{
    public interface IKtPUsbChassisVoltageRail : IIviRepeatedCapabilityIdentification
    {
        double Voltage { get; }
        double ExpectedVoltage { get; }
        IKtPUsbChassisVoltageRailAlarm Alarm { get; }
    }
}
