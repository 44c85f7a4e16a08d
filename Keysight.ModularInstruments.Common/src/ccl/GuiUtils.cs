using System.Windows;
using System.Windows.Media;
using Keysight.ModularInstruments.Common.Sfp.ccl.Common;

namespace Keysight.ModularInstruments.Common.Sfp.ccl
{
    /// <summary>
    /// Screen geometry helpers shared by the windows and dialogs.
    /// </summary>
    public static class GuiUtils
    {
        /// <summary>
        /// Records the rectangle that spans all monitors as the area dialogs keep within.
        /// </summary>
        public static void UpdateVirtualDesktopRect()
        {
            AcclNavigationDialog.ScreenWorkingArea = new Rect(SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop,
                SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);
        }

        /// <summary>
        /// Device pixels per device-independent unit of the visual's display, 1.0 at 96 DPI or
        /// before the visual is shown.
        /// </summary>
        public static double GetCustomDpiScaleFactor(Visual visual)
        {
            PresentationSource source = PresentationSource.FromVisual(visual);
            return source == null || source.CompositionTarget == null ? 1.0 : source.CompositionTarget.TransformToDevice.M11;
        }
    }
}
