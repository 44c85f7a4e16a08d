/*
 * Alarm of a single voltage rail, read through Occurred and reset with Clear.
 */
using ingIOLib;
using Ivi.Driver;
using MindWorks.Nimbus;

namespace Keysight.KtPUsbChassis
{
    public interface IKtPUsbChassisVoltageRailAlarm
    {
        void Clear();
        bool Occurred { get; }
    }
}
