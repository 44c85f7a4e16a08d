/*
 * Code-behind for a resource dictionary, whose constructor loads the premium skin resources
 * declared in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Keysight.ModularInstruments.Common.Sfp.ccl.Resources.Skins
{
    /// <summary>
    /// Interaction logic for PremiumSkin.xaml
    /// </summary>
    public partial class PremiumSkin : ResourceDictionary
    {
        public PremiumSkin()
        {
            this.InitializeComponent();
        }
    }
}
