/*
 * Chassis-wide operations: saving and recalling numbered states, identifying the chassis, updating
 * firmware and checking it is current, plus serial number, host ID and AutoOn.
 */
using ingIOLib;
using Ivi.Driver;

namespace Keysight.KtPUsbChassis
{
    public interface IKtPUsbChassisSystem
    {
        void RecallState(int state);
        void SaveState(int state);
        string SerialNumber { get; }
        void Identify();
        bool UpdateFw();
        string HostID { get; }
        bool FwUpToDate { get; }
        bool AutoOn { get; set; }
    }
}
