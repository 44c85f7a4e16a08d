/*
 * One named fan in the fan collection, reporting its speed as RPM.
 */
using ingIOLib;
using Ivi.Driver;

namespace Keysight.KtPUsbChassis
{
    public interface IKtPUsbChassisFan : IIviRepeatedCapabilityIdentification
    {
        double RPM { get; }
    }
}
