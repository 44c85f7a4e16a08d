/*
 * Declares hardware service calls that write a module serial number, check a core replacement
 * license and restart licensing for a model.
 */
namespace Keysight.ModularInstruments.Common.Sfp.Dialogs
{
    public interface IHardwareServiceWrapper
    {
        bool WriteSerialNumber(string model, string serialNumber, string oldSerialNumber);

        bool ValidateCoreReplacementLicense(string Feature, string SerialNumber, string ReplacementId);
        void RestartLicensingService(string model);
    }
}
