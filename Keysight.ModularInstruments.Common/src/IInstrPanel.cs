using System.Windows;
using System.Windows.Controls;

namespace Keysight.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// Instrument GUI panel classes should subclass this interface.  It is used by the common
    /// framework to call into the instrument panel.  The panel can of course get access to the instrument
    /// instance in other ways, this is just the standard way that the framework does it.  The instrument panel 
    /// class should also have a pubic constructor that takes an IInstr as an argument.
    /// </summary>
    public interface IInstrPanel
    {
        /// <summary>
        /// Tell the panel class to ask the driver for status, and update the UI
        /// </summary>
        void DoRefresh();

        /// <summary>
        /// Return the height of the largest point the panel will ever get to, so that the container window
        /// can be set so it does not truncate the panel
        /// </summary>
        /// <returns></returns>
        double GetStartingHeight();

        /// <summary>
        /// Return the width of the widest point the panel will ever get to, so that the container window
        /// can be set so it does not truncate the panel
        /// </summary>
        /// <returns></returns>
        double GetStartingWidth();

    }
}
