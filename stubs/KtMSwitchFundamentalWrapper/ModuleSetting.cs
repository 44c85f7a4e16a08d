// Stand-in for the switch module's driver wrapper (a device): the setting that tells the
// stand-in which module it answers as.
using System;

namespace KtMSwitchFundamentalWrapper
{
    /// <summary>
    /// The module the stand-in answers as, read from the environment variable KTMSWITCH_MODULE
    /// when a session opens: "key=value" entries separated by semicolons, with the keys
    /// resource, model, serial and firmware. Keys left out keep their defaults.
    /// </summary>
    public sealed class ModuleSetting
    {
        public const string Variable = "KTMSWITCH_MODULE";

        private ModuleSetting()
        {
            Resource = "PXI0::CHASSIS1::SLOT2::INDEX0::INSTR";
            Model = "M9164A";
            SerialNumber = "MY00000001";
            FirmwareRevision = "1.0.0";
        }

        public string Resource { get; private set; }

        public string Model { get; private set; }

        public string SerialNumber { get; private set; }

        public string FirmwareRevision { get; private set; }

        public static ModuleSetting Read()
        {
            var setting = new ModuleSetting();
            foreach (string entry in (Environment.GetEnvironmentVariable(Variable) ?? "").Split(';'))
            {
                int equals = entry.IndexOf('=');
                if (equals <= 0)
                {
                    continue;
                }
                string value = entry.Substring(equals + 1).Trim();
                switch (entry.Substring(0, equals).Trim().ToLowerInvariant())
                {
                    case "resource": setting.Resource = value; break;
                    case "model": setting.Model = value; break;
                    case "serial": setting.SerialNumber = value; break;
                    case "firmware": setting.FirmwareRevision = value; break;
                }
            }
            return setting;
        }
    }
}
