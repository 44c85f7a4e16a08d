// Stand-in for the switch module's driver wrapper (a device). It keeps one module's state in
// memory: the relays of the two common ports, the scanner and the temperature control, and
// answers with a status code, 0 for success, as the wrapper does.
using System;
using System.Collections.Generic;
using System.Linq;
using KtMSwitchFundamentalWrapper;

namespace Keysight.KtMSwitchFundamentalWrapper
{
    public class KtMSwitchFundamentalWrapper
    {
        /// <summary>VISA's status for a resource name that is not well formed.</summary>
        public const int InvalidResourceName = -1074135040;
        /// <summary>VISA's status for a resource that is not present.</summary>
        public const int ResourceNotFound = -1074135027;
        /// <summary>A value out of the module's range, or a call the module's state refuses.</summary>
        public const int InvalidValue = -1;
        /// <summary>A call made before IoOpen or after IoClose.</summary>
        public const int NotOpen = -2;

        private const int SoftwareTrigger = 3;
        private static readonly TimeSpan TemperatureSettleTime = TimeSpan.FromSeconds(1);

        private ModuleSetting module;
        private int inputs;
        private int stateA;
        private int stateB;
        private string scanList;
        private List<int[]> scanSteps;
        private int scanStep;
        private bool scanning;
        private bool continuous;
        private uint triggerInput;
        private uint triggerOutput;
        private uint scanDelay;
        private DateTime temperatureControlReset;

        public int IoOpen(string resource)
        {
            string[] parts = (resource ?? "").Split(new[] { "::" }, StringSplitOptions.None);
            if (parts.Length < 2 || !parts[parts.Length - 1].Equals("INSTR", StringComparison.OrdinalIgnoreCase))
            {
                return InvalidResourceName;
            }
            ModuleSetting setting = ModuleSetting.Read();
            if (!resource.Equals(setting.Resource, StringComparison.OrdinalIgnoreCase))
            {
                return ResourceNotFound;
            }
            module = setting;
            inputs = module.Model.Contains("9165") ? 8 : 16;
            temperatureControlReset = DateTime.MinValue;
            return reset();
        }

        public int IoClose()
        {
            module = null;
            return 0;
        }

        public int GetModelNumber(ref string model)
        {
            return Answer(ref model, () => module.Model);
        }

        public int GetSerialNumber(ref string serial)
        {
            return Answer(ref serial, () => module.SerialNumber);
        }

        /// <summary>Revision 3 is the module's firmware; the wrapper knows no other here.</summary>
        public int GetRevisionNumber(int which, ref string revision)
        {
            return which != 3 ? InvalidValue : Answer(ref revision, () => module.FirmwareRevision);
        }

        /// <summary>Opens both ports, stops the scanner and restores its settings.</summary>
        public int reset()
        {
            if (module == null)
            {
                return NotOpen;
            }
            stateA = stateB = 0;
            scanList = "";
            scanSteps = new List<int[]>();
            scanning = false;
            continuous = false;
            triggerInput = SoftwareTrigger;
            triggerOutput = 0;
            scanDelay = 0;
            return 0;
        }

        public int GetStateA(ref int channel)
        {
            return Answer(ref channel, () => stateA);
        }

        public int GetStateB(ref int channel)
        {
            return Answer(ref channel, () => stateB);
        }

        /// <summary>
        /// Drives port 1 to channelA and port 2 to channelB; 0 opens a port. The last two
        /// arguments are not used by this module. One input cannot be closed to both ports.
        /// </summary>
        public int DrivePath(int channelA, int channelB, int unusedC, int unusedD)
        {
            if (module == null)
            {
                return NotOpen;
            }
            if (!IsPosition(channelA) || !IsPosition(channelB) || (channelA != 0 && channelA == channelB))
            {
                return InvalidValue;
            }
            stateA = channelA;
            stateB = channelB;
            return 0;
        }

        /// <summary>
        /// A scan list is a list of steps separated by semicolons; each step closes one or two
        /// channels, "p&lt;port&gt;ch&lt;channel&gt;", separated by a comma, one per port.
        /// </summary>
        public int SetScanlist(string list)
        {
            if (module == null)
            {
                return NotOpen;
            }
            var steps = new List<int[]>();
            foreach (string step in (list ?? "").Split(';').Select(s => s.Trim()))
            {
                int[] positions = ParseStep(step);
                if (positions == null)
                {
                    return InvalidValue;
                }
                steps.Add(positions);
            }
            if (scanning)
            {
                return InvalidValue;
            }
            scanList = list;
            scanSteps = steps;
            return 0;
        }

        public int GetScanlist(ref string list)
        {
            return Answer(ref list, () => scanList);
        }

        public int GetScanContinous(ref bool state)
        {
            return Answer(ref state, () => continuous);
        }

        public int SetScanContinous(bool state)
        {
            return Set(() => continuous = state);
        }

        /// <summary>Output codes: 0 none, 100 to 107 the PXI trigger lines 0 to 7.</summary>
        public int GetTriggerOutput(ref uint code)
        {
            return Answer(ref code, () => triggerOutput);
        }

        public int SetTriggerOutput(uint code)
        {
            return code != 0 && !IsPxiTrigger(code) ? InvalidValue : Set(() => triggerOutput = code);
        }

        /// <summary>Input codes: 3 software, 100 to 107 the PXI trigger lines 0 to 7.</summary>
        public int GetTriggerInput(ref uint code)
        {
            return Answer(ref code, () => triggerInput);
        }

        public int SetTriggerInput(uint code)
        {
            return code != SoftwareTrigger && !IsPxiTrigger(code) ? InvalidValue : Set(() => triggerInput = code);
        }

        /// <summary>The delay after each step, in milliseconds.</summary>
        public int GetScanDelay(ref uint milliseconds)
        {
            return Answer(ref milliseconds, () => scanDelay);
        }

        public int SetScanDelay(uint milliseconds)
        {
            return Set(() => scanDelay = milliseconds);
        }

        /// <summary>Starts the scan: the first step is closed and each trigger advances one step.</summary>
        public int InitiateScan()
        {
            if (module == null)
            {
                return NotOpen;
            }
            if (scanning || scanSteps.Count == 0)
            {
                return InvalidValue;
            }
            scanning = true;
            scanStep = 0;
            return CloseStep();
        }

        /// <summary>
        /// Advances to the next step. After the last step the scan ends, or starts over when it
        /// is continuous. Refused unless a scan is running on the software trigger.
        /// </summary>
        public int SendSoftwareTrigger()
        {
            if (module == null)
            {
                return NotOpen;
            }
            if (!scanning || triggerInput != SoftwareTrigger)
            {
                return InvalidValue;
            }
            scanStep++;
            if (scanStep == scanSteps.Count)
            {
                if (!continuous)
                {
                    scanning = false;
                    return 0;
                }
                scanStep = 0;
            }
            return CloseStep();
        }

        public int AbortScan()
        {
            return Set(() => scanning = false);
        }

        public int IsScanning(ref bool state)
        {
            return Answer(ref state, () => scanning);
        }

        /// <summary>Restarts the temperature control; it is stable again after a settling time.</summary>
        public int ResetTempControl()
        {
            return Set(() => temperatureControlReset = DateTime.UtcNow);
        }

        public int IsTempStabilized(ref bool stable)
        {
            return Answer(ref stable, () => DateTime.UtcNow - temperatureControlReset >= TemperatureSettleTime);
        }

        private int CloseStep()
        {
            int[] positions = scanSteps[scanStep];
            return DrivePath(positions[0] < 0 ? stateA : positions[0], positions[1] < 0 ? stateB : positions[1], -1, -1);
        }

        /// <summary>Returns the positions of port 1 and port 2 a step names, -1 for a port left as it is.</summary>
        private int[] ParseStep(string step)
        {
            var positions = new[] { -1, -1 };
            foreach (string name in step.Split(',').Select(n => n.Trim().ToLowerInvariant()))
            {
                int ch = name.IndexOf("ch", StringComparison.Ordinal);
                int port, channel;
                if (!name.StartsWith("p") || ch < 2 || !int.TryParse(name.Substring(1, ch - 1), out port)
                    || !int.TryParse(name.Substring(ch + 2), out channel) || port < 1 || port > 2
                    || channel < 1 || channel > inputs || positions[port - 1] != -1)
                {
                    return null;
                }
                positions[port - 1] = channel;
            }
            return positions;
        }

        private bool IsPosition(int channel)
        {
            return channel >= 0 && channel <= inputs;
        }

        private static bool IsPxiTrigger(uint code)
        {
            return code >= 100 && code <= 107;
        }

        private int Answer<T>(ref T result, Func<T> read)
        {
            if (module == null)
            {
                return NotOpen;
            }
            result = read();
            return 0;
        }

        private int Set(Action write)
        {
            if (module == null)
            {
                return NotOpen;
            }
            write();
            return 0;
        }
    }
}
