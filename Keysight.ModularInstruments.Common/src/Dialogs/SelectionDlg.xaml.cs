using System.ComponentModel;
using Keysight.ModularInstruments.Common.Sfp.ccl.Common;
using Keysight.ModularInstruments.Common.Sfp.ControlsSupport;
using System.Windows;
using System.Windows.Controls;
using WinForms = System.Windows.Forms;

namespace Keysight.ModularInstruments.Common.Sfp.Dialogs
{
    /// <summary>
    /// This enum defines how the resources should be enumerated, to meet the needs of different scenarios.
    /// </summary>
    public enum SelectionStyleEnum
    {
        /// <summary>
        /// Instrument modules and/or plug-in instruments
        /// </summary>
        [Description("Instruments and Modules")]
        Modules_and_Instruments,

        /// <summary>
        /// Filter choices to only include modules like PXIe.  Used for example with Calibration yard stick display
        /// </summary>
        [Description("Modules")]
        Modules,
        
        /// <summary>
        /// Filter choices to only include instruments that have been saved to the Visa list
        /// </summary>
        [Description("Saved Instruments")]
        Saved_Instruments,

        /// <summary>
        /// Filter choices to only include instruments that appear in the active driver indicator (lxi requirement)
        /// </summary>
        [Description("Running Drivers")]
        Running_Drivers,
        
        /// <summary>
        /// Filter choices to only include instruments that are not local to this instrument
        /// </summary>
        [Description("Remote Instruments")] Remote_Instruments,
    };

   
}
