using System.Collections.Generic;
using Ivi.Driver;

namespace Keysight.KtMSwitch
{
    /// <summary>
    /// Enumerable channels addressed by name: "port1", "port2", then "ch1" up to the model's last input.
    /// </summary>
    public interface IKtMSwitchChannelCollection : IIviRepeatedCapabilityCollection<IKtMSwitchChannel>, IEnumerable<IKtMSwitchChannel>
    {
    }
}
