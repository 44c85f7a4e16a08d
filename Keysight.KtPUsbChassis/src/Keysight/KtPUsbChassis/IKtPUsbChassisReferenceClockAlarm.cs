/*
 * Alarm of the reference clock, read through Occurred and reset with Clear.
 */
namespace Keysight.KtPUsbChassis
{
    public interface IKtPUsbChassisReferenceClockAlarm
    {
        void Clear();
        bool Occurred { get; }
    }
}
