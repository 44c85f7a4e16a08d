/*
 * Shows a preferences dialog bound to a DisplayConfig; its single button handler only closes the
 * window.
 */
using System.Windows;

namespace Keysight.ModularInstruments.Common.Sfp.Dialogs
{
    /// <summary>
    /// Interaction logic for Preferences.xaml
    /// </summary>
    public partial class Preferences : BaseDialog
    {
        #region Constructor
        public Preferences(DisplayConfig data)
        {
            // Set before InitializeComponent so the bindings declared in the XAML find the
            // DisplayConfig as soon as they are created.
            DataContext = data;

            InitializeComponent();
            this.SetTitle("Preferences");
        }
        #endregion

        #region Event Handlers
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion Event Handlers
    }
}
