/*
 * Loads the XAML resources that PlatformManager registers internally for the XP platform level.
 */
using System.Windows;
using System.Windows.Controls;

namespace Keysight.ModularInstruments.Common.Sfp.ccl.Resources.Platforms
{
    internal partial class Accl_XP_PlatformResources : ResourceDictionary
    {
        public Accl_XP_PlatformResources()
        {
            this.InitializeComponent();
        }
    }
}
