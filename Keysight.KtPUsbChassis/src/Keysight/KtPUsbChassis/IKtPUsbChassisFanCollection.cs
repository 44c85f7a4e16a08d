/*
 * Indexed, enumerable collection of fans with a shared Auto setting and one alarm for the whole
 * collection.
 */
using System.Collections.Generic;
using ingIOLib;
using Ivi.Driver;

namespace Keysight.KtPUsbChassis
{
    public interface IKtPUsbChassisFanCollection : IIviRepeatedCapabilityCollection<IKtPUsbChassisFan>, IEnumerable<IKtPUsbChassisFan>
    {
        bool Auto { get; set; }
        IKtPUsbChassisFanCollectionAlarm Alarm { get; }
    }
}
