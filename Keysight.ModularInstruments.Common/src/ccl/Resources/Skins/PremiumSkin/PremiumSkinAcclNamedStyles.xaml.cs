/*
 * Resource dictionary whose constructor loads the premium skin's named styles declared in its XAML
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Keysight.ModularInstruments.Common.Sfp.Ccl.Resources.Skins.PremiumSkin
{
    public partial class PremiumSkinAcclNamedStyles : ResourceDictionary
    {
        public PremiumSkinAcclNamedStyles()
        {
            this.InitializeComponent();
        }
    }
}
