using System;
using System.Windows;
using Keysight.ModularInstruments.Common.Sfp;
using Keysight.ModularInstruments.Common.Sfp.Ivi;

namespace SwitchFrontPanel
{
    /// <summary>
    /// Starts the front panel of the switch.
    /// Usage: SwitchFrontPanel.exe [address [options [simulate]]], simulate being true or false;
    /// with no address the Connect dialog asks for one.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            var application = new Application { ShutdownMode = ShutdownMode.OnMainWindowClose };
            var configStore = new KeysightIviConfigStore { RequiredSoftwareModule = "KtMSwitch" };
            var window = new WindowMain(application, new SwitchInstrumentFactory(), configStore);
            application.MainWindow = window;

            string address = args.Length > 0 ? args[0] : "";
            string options = args.Length > 1 ? args[1] : "";
            bool simulate = args.Length > 2 && bool.Parse(args[2]);
            // Dialogs take the main window as owner, so the connection starts once it is shown.
            window.Loaded += (sender, e) =>
            {
                if (!window.DoStartup(address, options, simulate))
                {
                    application.Shutdown(1);
                }
            };
            return application.Run(window);
        }
    }

    internal sealed class SwitchInstrumentFactory : IInstrumentFactory
    {
        public CommonInstrument CreateInstrument(GenericInstrument gInstr)
        {
            return new SwitchInstrument(gInstr);
        }
    }
}
