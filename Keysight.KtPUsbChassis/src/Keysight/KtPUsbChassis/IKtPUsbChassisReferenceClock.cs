/*
 * Reference clock state: a phase-lock indication, a selectable internal or external source, and
 * its own alarm.
 */
using ingIOLib;
using Ivi.Driver;

namespace Keysight.KtPUsbChassis
{
    public interface IKtPUsbChassisReferenceClock
    {
        bool IsPhaseLocked { get; }
        RefClockSource Source { get; set; }
        IKtPUsbChassisReferenceClockAlarm Alarm { get; }
    }
}
