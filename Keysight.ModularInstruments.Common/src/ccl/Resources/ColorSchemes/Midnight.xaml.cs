/*
 * Loads the Midnight colour scheme resources declared in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Keysight.ModularInstruments.Common.Sfp.Ccl.Resources.ColorSchemes
{
    public partial class Midnight : ResourceDictionary
    {
        public Midnight()
        {
            this.InitializeComponent();
        }
    }
}
