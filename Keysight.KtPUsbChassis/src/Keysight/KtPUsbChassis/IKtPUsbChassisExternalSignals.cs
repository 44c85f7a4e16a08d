/*
 * Groups the chassis's external signal capabilities into a collection of clocks and a collection
 * of trigger ports.
 */
using ingIOLib;
using Ivi.Driver;

namespace Keysight.KtPUsbChassis
{
    public interface IKtPUsbChassisExternalSignals
    {
        IKtPUsbChassisClockCollection Clocks { get; }
        IKtPUsbChassisTriggerPortCollection TriggerPorts { get; }
    }
}
