/*
 * Alarm covering the temperature sensor collection, read through Occurred and reset with Clear.
 */
namespace Keysight.KtPUsbChassis
{
    public interface IKtPUsbChassisTemperatureSensorCollectionAlarm
    {
        void Clear();
        bool Occurred { get; }
    }
}
