using System.Collections.Generic;
using Ivi.Driver;

namespace Keysight.KtPUsbChassis
{
    /// <summary>
    /// Enumerable rear-panel trigger ports addressed by name.
    /// </summary>
    public interface IKtPUsbChassisTriggerPortCollection : IIviRepeatedCapabilityCollection<IKtPUsbChassisTriggerPort>, IEnumerable<IKtPUsbChassisTriggerPort>
    {
    }
}
