/*
 * Output side of a trigger port, holding the Trigger line set as its Source.
 */
using Ivi.Driver;

namespace Keysight.KtPUsbChassis
{
    public interface IKtPUsbChassisTriggerPortOutput
    {
        Trigger Source { get; set; }
    }
}
