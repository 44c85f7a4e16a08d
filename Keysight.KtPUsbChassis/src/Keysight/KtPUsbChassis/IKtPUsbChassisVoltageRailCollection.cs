using System.Collections.Generic;
using Ivi.Driver;

namespace Keysight.KtPUsbChassis
{
    /// <summary>
    /// Enumerable voltage rails addressed by name, the slot 1 rails and those of each further module.
    /// </summary>
    public interface IKtPUsbChassisVoltageRailCollection : IIviRepeatedCapabilityCollection<IKtPUsbChassisVoltageRail>, IEnumerable<IKtPUsbChassisVoltageRail>
    {
    }
}
