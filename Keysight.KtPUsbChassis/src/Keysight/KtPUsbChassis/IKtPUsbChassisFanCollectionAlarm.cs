/*
 * Alarm shared by the fan collection: Occurred reports it, Clear resets it.
 */
namespace Keysight.KtPUsbChassis
{
    public interface IKtPUsbChassisFanCollectionAlarm
    {
        void Clear();
        bool Occurred { get; }
    }
}
