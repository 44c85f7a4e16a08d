using System.Linq;

namespace Keysight.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// This interface is implemented by sFPDialog.xaml.cs  It is passed to the Instrument class from sFPDialog.xaml.cs and subsequently passed to
    /// the driver class as part of the GenericInstrument class.  It is used by the driver (GUI version) to call to the appropriate window controls to display status to the user.
    /// </summary>
    public interface IStatus
    {
        /// <summary>
        /// Used by the driver to display status on the top right corner of the GUI application
        /// </summary>
        string InstrumentStatus { set; }

        /// <summary>
        /// Used by the driver to display status on the top row of the GUI information block in the lower left corner of the GUI application
        /// </summary>
        string CalibrationStatus { set; }

        /// <summary>
        /// Used by the driver to control the display color state of the error status in the GUI
        /// </summary>
        bool ErrorStatus { set; }

        /// <summary>
        /// Used by the driver to know if it should be simualted or not
        /// </summary>
        bool SimulationMode { get; }
    }
}
