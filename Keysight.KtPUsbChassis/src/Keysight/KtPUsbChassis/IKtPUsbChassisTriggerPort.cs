/*
 * One named trigger port, whose DriveType selects input or output, with separate Input and Output
 * objects that each hold a Trigger line.
 */
using ingIOLib;
using Ivi.Driver;

namespace Keysight.KtPUsbChassis
{
    public interface IKtPUsbChassisTriggerPort : IIviRepeatedCapabilityIdentification
    {
        TriggerPortDriveType DriveType { get; set; }
        IKtPUsbChassisTriggerPortOutput Output { get; }
        IKtPUsbChassisTriggerPortInput Input { get; }
    }
}
