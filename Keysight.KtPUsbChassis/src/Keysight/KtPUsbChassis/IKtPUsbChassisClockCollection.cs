using System.Collections.Generic;
using Ivi.Driver;

namespace Keysight.KtPUsbChassis
{
    /// <summary>
    /// Enumerable clocks addressed by name: OUTPUT_10, OUTPUT_100 and INPUT_10.
    /// </summary>
    public interface IKtPUsbChassisClockCollection : IIviRepeatedCapabilityCollection<IKtPUsbChassisClocks>, IEnumerable<IKtPUsbChassisClocks>
    {
    }
}
