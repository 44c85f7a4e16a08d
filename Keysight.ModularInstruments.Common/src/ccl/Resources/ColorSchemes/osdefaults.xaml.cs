/*
 * Loads the OS default colour scheme resources from its XAML.
 */
namespace Keysight.ModularInstruments.Common.Sfp.ccl.Resources.ColorSchemes
{
    public partial class OSDefaults : System.Windows.ResourceDictionary
    {
        public OSDefaults()
        {
            this.InitializeComponent();
        }
    }
}
