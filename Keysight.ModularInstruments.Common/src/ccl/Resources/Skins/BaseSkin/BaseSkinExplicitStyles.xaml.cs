/*
 * Code-behind for a resource dictionary, whose constructor loads the explicit styles of the base
 * skin declared in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Keysight.ModularInstruments.Common.Sfp.ccl.Resources.Skins.BaseSkin
{
    /// <summary>
    /// Interaction logic for BaseSkinExplicitStyles.xaml
    /// </summary>
    public partial class BaseSkinExplicitStyles : ResourceDictionary
    {
        public BaseSkinExplicitStyles()
        {
            this.InitializeComponent();
        }
    }
}
