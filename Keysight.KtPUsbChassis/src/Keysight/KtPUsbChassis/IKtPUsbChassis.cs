/*
 * Root interface of the chassis driver, exposing each subsystem as a get-only property: system
 * operations, external signals, fans, reference clock, temperature sensors and voltage rails.
 */
using Ivi.Driver;
using ingIOLib;

namespace Keysight.KtPUsbChassis
{
    public interface IKtPUsbChassis
    {
        IKtPUsbChassisSystem System { get; }
        IKtPUsbChassisExternalSignals ExternalSignals { get; }
        IKtPUsbChassisFanCollection Fans { get; }

        IKtPUsbChassisReferenceClock ReferenceClock { get; }

        IKtPUsbChassisTemperatureSensorCollection TemperatureSensors { get; }

        IKtPUsbChassisVoltageRailCollection VoltageRails { get; }
    }
}
