/*
 * Code-behind for a resource dictionary, whose constructor loads the named styles of the
 * traditional sub-skin declared in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Keysight.ModularInstruments.Common.Sfp.ccl.Resources.Skins.BaseSkin
{
    /// <summary>
    /// Interaction logic for TraditionalSubSkin_AcclNamedStyles.xaml
    /// </summary>
    public partial class TraditionalSubSkin_AcclNamedStyles : ResourceDictionary
    {
        public TraditionalSubSkin_AcclNamedStyles()
        {
            this.InitializeComponent();
        }
    }
}
