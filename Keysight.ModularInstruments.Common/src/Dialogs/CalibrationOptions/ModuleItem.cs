/*
 * Holds one module's name, due date text and availability flag. Each setter stores the new value
 * and then raises PropertyChanged with that property's name, even when the value is unchanged, so
 * bound views refresh.
 */
using System;
using System.ComponentModel;

namespace Keysight.ModularInstruments.Common.Sfp.Dialogs.CalibrationOptions
{
    public class ModuleItem : INotifyPropertyChanged 
    {
        private String mModuleName;
        public String ModuleName
        {
            get { return mModuleName; }
            set
            {
                mModuleName = value;
                OnPropertyChanged("ModuleName");
            }
        }

        /// <summary>
        /// The due date is kept as a string, so any date formatting happens before it is assigned
        /// here.
        /// </summary>
        private String mModuleDueDate;
        public String ModuleDueDate
        {
            get { return mModuleDueDate; }
            set
            {
                mModuleDueDate = value;
                OnPropertyChanged("ModuleDueDate");
            }
        }

        private bool mModuleAvailability;
        public bool ModuleAvailability
        {
            get { return mModuleAvailability; }
            set
            {
                mModuleAvailability = value;
                OnPropertyChanged("ModuleAvailability");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            // Copying the event to a local first means a handler removed on another thread between
            // the null check and the call cannot cause a null reference.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
