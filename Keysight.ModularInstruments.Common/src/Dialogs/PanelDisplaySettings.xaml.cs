/*
 * A dock panel whose XAML-defined content binds to whatever object is assigned through the
 * write-only DataSource property, which becomes its DataContext.
 */
namespace Keysight.ModularInstruments.Common.Sfp.Dialogs
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Threading;

	/// <summary>
	/// Interaction logic for PanelDisplaySettings.xaml
	/// </summary>
	public partial class PanelDisplaySetting : System.Windows.Controls.DockPanel
	{

		public PanelDisplaySetting()
		{
			this.InitializeComponent();
		}

		public object DataSource
		{
			set
			{
				this.DataContext = value;
			}
		}
	}
}
