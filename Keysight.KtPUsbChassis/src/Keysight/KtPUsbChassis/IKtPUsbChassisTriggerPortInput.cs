/*
 * Input side of a trigger port, holding the Trigger line set as its Destination.
 */
using Ivi.Driver;

namespace Keysight.KtPUsbChassis
{
    public interface IKtPUsbChassisTriggerPortInput
    {
        Trigger Destination { get; set; }
    }
}
