/*
 * Takes two channel names and, optionally, a resource and options, then opens the switch driver,
 * simulated when no resource is given. It checks and connects the path between the channels,
 * prints that path and the states of banks 1 and 2, and then disconnects it. The session is closed
 * in finally even when a step throws.
 */
using System;
using Ivi.Swtch;
using Keysight.KtMSwitch;

namespace SwitchExample
{
    /// <summary>
    /// Connects a path on the switch, prints it and the bank states, then disconnects it.
    /// Usage: SwitchExample.exe channel1 channel2 [resource [options]], for example "ch3 port1";
    /// without a resource the session is simulated.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Both channel names are required; without them the usage goes to standard error and
            // exit code 2 is returned before any session is opened.
            if (args.Length < 2)
            {
                Console.Error.WriteLine("Usage: SwitchExample.exe channel1 channel2 [resource [options]]");
                return 2;
            }
            string resource = args.Length > 2 ? args[2] : "PXI0::SIM::INSTR";
            // Same rule as the resource: simulated only when neither a resource nor options follow
            // the channel names.
            string options = args.Length > 3 ? args[3] : (args.Length > 2 ? "" : "Simulate=true");

            // Both flags are set, so the identity is queried and the instrument is reset as the
            // session opens.
            var driver = new KtMSwitch(resource, true, true, options);
            try
            {
                Console.WriteLine("Instrument: {0}, serial {1}, firmware {2}", driver.Identity.InstrumentModel, driver.System.SerialNumber, driver.Identity.InstrumentFirmwareRevision);
                IIviSwtchPath path = ((IIviSwtch)driver).Path;
                Console.WriteLine("Can connect {0} and {1}: {2}", args[0], args[1], path.CanConnect(args[0], args[1]));
                // Connect is called whatever CanConnect printed.
                path.Connect(args[0], args[1]);
                Console.WriteLine("Path: {0}", string.Join(" ", path.GetPath(args[0], args[1])));
                for (int bank = 1; bank <= 2; bank++)
                {
                    Console.WriteLine("Bank {0}: {1}", bank, string.Join(" ", driver.Route.GetBankState(bank)));
                }
                path.Disconnect(args[0], args[1]);
                Console.WriteLine("Disconnected {0} and {1}", args[0], args[1]);
            }
            finally
            {
                driver.Close();
            }
            return 0;
        }
    }
}
