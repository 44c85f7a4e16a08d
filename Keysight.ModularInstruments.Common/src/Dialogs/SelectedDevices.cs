/*
 * Holds the dialog's result: chosen addresses with matching model and slot lists, the options
 * string, the simulation and cancel flags, and the running-driver event name.
 */
using System.Collections.Generic;

namespace Keysight.ModularInstruments.Common.Sfp.Dialogs
{
	public class SelectedDevices
	{
	    private bool simulation;
	    private bool cancel;
        private List<string> address;
        private List<string> model;
        private string options;
        private List<string> slotNo;
		public SelectedDevices()
		{
			simulation = false;
			// A new instance counts as cancelled until the dialog's OK handler sets this to false.
			cancel = true;
            model = new List<string>();
            address = new List<string>();
            options = "";
            slotNo = new List<string>();
		}

		public void Clear()
		{
		    // Empties only Address; Model, SlotNo, Options and the flags keep their values.
		    address.Clear();
		}

		public void Add(string device)
        {
            address.Add(device);
		}

		public bool Simulation
		{
			get { return simulation; }
			set { simulation = value; }
		}

        public bool IsCancelled
        {
            get { return cancel; }
            set { cancel = value; }
        }

        public List<string> Address
        {
            get { return address; }
            set { address = value; }
        }

        public List<string> Model
        {
            get { return model; }
            set { model = value; }
        }

        public string Options
        {
            get { return options; }
            set { options = value; }
        }

        public List<string> SlotNo
        {
            get { return slotNo; }
            set { slotNo = value; }
        }

        public string LiveSfpEventName { get; set; }

        public bool IsRunningDriver
        {
            // A non-empty event name marks the selection as a running driver to attach to.
            get { return !string.IsNullOrEmpty(LiveSfpEventName); }
        }
	}
}
