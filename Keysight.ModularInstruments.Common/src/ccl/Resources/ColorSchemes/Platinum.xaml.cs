/*
 * Code-behind that loads this WPF resource dictionary's contents from its XAML.
 */
namespace Keysight.ModularInstruments.Common.Sfp.ccl.Resources.ColorSchemes
{
    public partial class Platinum : System.Windows.ResourceDictionary
    {
        public Platinum()
        {
            this.InitializeComponent();
        }
    }
}
