/*
 * Sets up a dialog that takes its background from the application's "AcclWindowBrush" resource,
 * when that resolves to a Brush, and its font size from BaseWindow.CurrentFontSize at
 * construction.
 */
using Keysight.ModularInstruments.Common.Sfp.ccl.Common;
using System.Windows;
using System.Windows.Media;

namespace Keysight.ModularInstruments.Common.Sfp
{
    public class BaseNavigationDialog : AcclNavigationDialog
    {
        public BaseNavigationDialog()
        {
            Initialize();
        }

        private void Initialize()
        {
            // Re-style the base window - use system theme color
            if (Application.Current.TryFindResource("AcclWindowBrush") is Brush defaultBrush)
            {
                // A missing or non-Brush resource leaves the background to the base class style.
                Background = defaultBrush;
            }

            double fontSize = BaseWindow.CurrentFontSize;
            FontSize = fontSize;
        }
    }
}
