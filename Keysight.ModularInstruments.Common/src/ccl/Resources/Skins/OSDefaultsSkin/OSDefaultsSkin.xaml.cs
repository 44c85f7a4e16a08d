/*
 * Code-behind for a resource dictionary, whose constructor loads the OS defaults skin resources
 * declared in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Keysight.ModularInstruments.Common.Sfp.ccl.Resources.Skins.OSDefaultsSkin
{
    /// <summary>
    /// Interaction logic for OSDefaultsSkin.xaml
    /// </summary>
    public partial class OSDefaultsSkin : ResourceDictionary
    {
        public OSDefaultsSkin()
        {
            this.InitializeComponent();
        }
    }
}
