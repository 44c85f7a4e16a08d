using Ivi.Driver;
using Ivi.Swtch;

namespace Keysight.KtMSwitch
{
    /// <summary>
    /// One switch channel, a common port or an input, addressed by name.
    /// </summary>
    public interface IKtMSwitchChannel : IIviSwtchChannel
    {
    }
}
