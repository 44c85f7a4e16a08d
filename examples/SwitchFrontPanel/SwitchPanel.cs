using System.Linq;
using System.Windows.Controls;
using Keysight.KtMSwitch;

namespace SwitchFrontPanel
{
    /// <summary>The main panel: the switch's channels, and the input each common port has closed.</summary>
    internal sealed class SwitchPanel : UserControl
    {
        private readonly SwitchDriver mDriver;
        private readonly ListBox mChannels = new ListBox { Margin = new System.Windows.Thickness(5) };
        private readonly TextBlock mPaths = new TextBlock { Margin = new System.Windows.Thickness(5) };

        public SwitchPanel(SwitchDriver driver)
        {
            mDriver = driver;
            var layout = new DockPanel();
            DockPanel.SetDock(mPaths, Dock.Top);
            layout.Children.Add(mPaths);
            layout.Children.Add(mChannels);
            Content = layout;
        }

        /// <summary>Reads the channels and the two banks' relays again.</summary>
        public void Refresh()
        {
            // The self test refreshes from its worker thread; the controls are set on their own.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new System.Action(Refresh));
                return;
            }
            KtMSwitch session = mDriver.Session;
            if (session == null)
            {
                return;
            }
            mDriver.Log("Channels", "");
            mChannels.ItemsSource = session.Channels.Select(c => c.Name).ToList();
            var lines = new string[2];
            for (int bank = 1; bank <= 2; bank++)
            {
                int closed = mDriver.ClosedChannel(bank);
                lines[bank - 1] = string.Format("port{0}: {1}", bank, closed == 0 ? "open" : "ch" + closed);
            }
            mPaths.Text = string.Join("\n", lines);
        }
    }
}
