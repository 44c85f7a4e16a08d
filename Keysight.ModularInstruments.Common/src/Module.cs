using System.ComponentModel;

namespace Keysight.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// One entry of the Connect dialog's list: a VISA instrument found, a logical name of the
    /// IVI configuration store, or a running driver.
    /// </summary>
    public class Module : INotifyPropertyChanged
    {
        private bool mIsSelected;

        public Module()
        {
            ResourceName = string.Empty;
            Model = string.Empty;
            AliasString = string.Empty;
            ChassisNo = string.Empty;
            SlotNo = string.Empty;
            LiveSfpEventName = string.Empty;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The address the driver opens: a VISA resource or a logical name.</summary>
        public string ResourceName { get; set; }

        public string Model { get; set; }

        /// <summary>The VISA alias of a resource, or the description of a logical name.</summary>
        public string AliasString { get; internal set; }

        public string ChassisNo { get; internal set; }

        public string SlotNo { get; internal set; }

        public bool IsRunningDriver { get; internal set; }

        public bool IsLogicalInstrument { get; internal set; }

        public string LiveSfpEventName { get; internal set; }

        /// <summary>The saved option string of a logical name; null when the entry has none.</summary>
        public string Options { get; internal set; }

        /// <summary>The saved simulation setting of a logical name; null when the entry has none.</summary>
        public bool? Simulate { get; internal set; }

        public bool IsSelected
        {
            get { return mIsSelected; }
            set
            {
                mIsSelected = value;
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs("IsSelected"));
                }
            }
        }
    }
}
