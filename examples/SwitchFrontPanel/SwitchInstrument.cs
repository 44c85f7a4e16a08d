using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using Microsoft.Win32;
using Ivi.Driver;
using Keysight.KtMSwitch;
using Keysight.ModularInstruments.Common.Sfp;

namespace SwitchFrontPanel
{
    /// <summary>The front panel's instrument: the switch driver, its menu and its panel.</summary>
    internal sealed class SwitchInstrument : CommonInstrument
    {
        private readonly SwitchDriver mDriver;
        private readonly SwitchPanel mPanel;

        public SwitchInstrument(GenericInstrument gInstr)
        {
            SupportedModels = new List<string> { "M9164A", "M9165A", "P9164A", "P9165A" };
            mDriver = new SwitchDriver(this);
            mPanel = new SwitchPanel(mDriver);
            mMenu = new SwitchMenu(gInstr, this);
        }

        public override int MaxHistoryBufferSize { get { return 1000; } }

        public override string Description { get { return "Switch"; } }

        public override string HelpDirectory { get { return AppDomain.CurrentDomain.BaseDirectory; } }

        public override string HelpFile { get { return "SwitchFrontPanel.chm"; } }

        public override string DriverHelpDirectory { get { return AppDomain.CurrentDomain.BaseDirectory; } }

        public override string DriverHelpFile { get { return "KtMSwitch.chm"; } }

        public override string SupportSite { get { return string.Empty; } }

        public override bool IsMultiDevicesSupported { get { return false; } }

        public override bool ShowLogicalInstruments { get { return true; } }

        public override IInstr Driver { get { return mDriver; } }

        public override bool DoStartInstr()
        {
            Globals.mainWindow.SetMainPanel(mPanel);
            return true;
        }

        public override void Refresh()
        {
            mPanel.Refresh();
        }

        /// <summary>
        /// Save As writes each port's closed channel ("p1ch3") to a file, one a line, and Load
        /// opens all relays and closes those again; the framework handles every other item.
        /// </summary>
        public override bool MenuHandler(MenuItem selectedItem)
        {
            bool save = ActionCommonItemTags.FileSaveAs.Equals(selectedItem.Tag);
            if (!save && !ActionCommonItemTags.FileLoad.Equals(selectedItem.Tag))
            {
                return false;
            }
            FileDialog dialog = save ? (FileDialog)new SaveFileDialog() : new OpenFileDialog();
            dialog.Filter = "Switch state (*.txt)|*.txt";
            if (dialog.ShowDialog() == true)
            {
                if (save)
                {
                    File.WriteAllLines(dialog.FileName, mDriver.ClosedChannels());
                }
                else
                {
                    mDriver.CloseChannels(File.ReadAllLines(dialog.FileName));
                }
                Refresh();
            }
            return true;
        }
    }

    /// <summary>The framework's standard File, View, Utility, Tools and Help menus.</summary>
    internal sealed class SwitchMenu : AbstractMainMenu
    {
        public SwitchMenu(GenericInstrument gInstr, CommonInstrument instr)
            : base(gInstr, instr)
        {
            CreateFileMenu();
            CreateViewMenu();
            CreateUtilityMenu();
            CreateToolsMenu();
            CreateHelpMenu();
        }
    }

    /// <summary>The framework's driver interface over the switch driver; each call goes to the driver monitor.</summary>
    internal sealed class SwitchDriver : IInstr
    {
        private readonly CommonInstrument mOwner;

        public SwitchDriver(CommonInstrument owner)
        {
            mOwner = owner;
        }

        /// <summary>The open session, null while none is.</summary>
        public KtMSwitch Session { get; private set; }

        public string HwRev { get { return Session.Identity.InstrumentFirmwareRevision; } }

        public string SerialNumber { get { return Session.System.SerialNumber; } }

        public string DriverRev { get { return Session.Identity.Revision; } }

        public string Id { get { return Session.Identity.Identifier; } }

        public string SupportedModels { get { return string.Join(";", Session.Identity.GetSupportedInstrumentModels()); } }

        public string InstrumentModel { get { return Session.Identity.InstrumentModel; } }

        public string SystemOptions { get { return string.Empty; } }

        /// <summary>The switch module has no identify light.</summary>
        public bool IsIdentifyEnabled { get { return false; } set { } }

        /// <summary>The driver runs in this process, so there is nothing to start.</summary>
        public void Start()
        {
        }

        /// <summary>
        /// Opens the switch. A simulated session reports the first model given when the switch
        /// supports it, through the driver's DriverSetup, unless the options name one themselves.
        /// </summary>
        public bool Initialize(string address, bool id, bool reset, bool simulation, string[] simModels, string[] slotList, string optional)
        {
            var options = new List<string>();
            if (simulation)
            {
                options.Add("Simulate=1");
            }
            if (!string.IsNullOrEmpty(optional))
            {
                options.Add(optional);
            }
            if (simulation && simModels.Length > 0 && mOwner.SupportedModels.Contains(simModels[0]) && (optional ?? "").IndexOf("DriverSetup", StringComparison.OrdinalIgnoreCase) < 0)
            {
                options.Add("DriverSetup=Model=" + simModels[0]);
            }
            string optionString = string.Join(", ", options);
            mOwner.AddCall("Initialize", string.Format("\"{0}\", {1}, {2}, \"{3}\"", address, id, reset, optionString));
            Session = new KtMSwitch(address, id, reset, optionString);
            return true;
        }

        public void Close()
        {
            if (Session != null)
            {
                mOwner.AddCall("Close", "");
                Session.Close();
                Session = null;
            }
        }

        public void Reset()
        {
            mOwner.AddCall("Utility.Reset", "");
            Session.Utility.Reset();
        }

        public void SelfTest(ref int result, ref string message)
        {
            mOwner.AddCall("Utility.SelfTest", "");
            SelfTestResult selfTest = Session.Utility.SelfTest();
            result = selfTest.Code;
            message = selfTest.Message;
        }

        /// <summary>Reads the error queue until it answers no error.</summary>
        public void GetErrors(ref int count, ref int[] errorCode, ref string[] errorMessage)
        {
            var codes = new List<int>();
            var messages = new List<string>();
            for (ErrorQueryResult error = Query(); error.Code != 0; error = Query())
            {
                codes.Add(error.Code);
                messages.Add(error.Message);
            }
            count = codes.Count;
            errorCode = codes.ToArray();
            errorMessage = messages.ToArray();
        }

        private ErrorQueryResult Query()
        {
            mOwner.AddCall("Utility.ErrorQuery", "");
            return Session.Utility.ErrorQuery();
        }

        /// <summary>The channel a common port (1 or 2) has closed; 0 when it is open.</summary>
        public int ClosedChannel(int port)
        {
            Log("Route.GetBankState", port.ToString());
            return Array.IndexOf(Session.Route.GetBankState(port), 1) + 1;
        }

        /// <summary>Each port's closed channel, as "p1ch3"; an open port has none.</summary>
        public IEnumerable<string> ClosedChannels()
        {
            for (int port = 1; port <= 2; port++)
            {
                int channel = ClosedChannel(port);
                if (channel > 0)
                {
                    yield return string.Format("p{0}ch{1}", port, channel);
                }
            }
        }

        /// <summary>Opens all relays, then closes the channels given.</summary>
        public void CloseChannels(string[] channels)
        {
            mOwner.AddCall("Route.OpenAll", "");
            Session.Route.OpenAll();
            string list = string.Join(",", channels.Where(c => c.Trim().Length > 0));
            if (list.Length > 0)
            {
                mOwner.AddCall("Route.CloseChannel", list);
                Session.Route.CloseChannel(list);
            }
        }

        /// <summary>Logs a panel's read of the driver.</summary>
        public void Log(string call, string arguments)
        {
            mOwner.AddCall(call, arguments);
        }
    }
}
