/*
 * Describes one module offered by the wizard: its name, serial and manufacturing numbers, host
 * identifier and whether it qualifies for a license update. Only NewSerialNumber raises a change
 * notification, so bound views update when CoreReplModel writes it back.
 */
namespace Keysight.ModularInstruments.Common.Sfp.Dialogs.HardwareServiceWizard.Models
{
    public class ModuleItemInfo : CommonProperties
    {
        private string mNewSerialNumber;

        public string ModuleName { get; set; }
        public string SerialNumber { get; set; }
        public string ManufacturingNumber { get; set; }
        public string HostIdentifier { get; set; }
        public bool LicenseUpdate { get; set; }

        public string NewSerialNumber
        {
            get { return mNewSerialNumber; }
            set
            {
                mNewSerialNumber = value;
                OnPropertyChanged("NewSerialNumber");
            }
        }
    }
}
