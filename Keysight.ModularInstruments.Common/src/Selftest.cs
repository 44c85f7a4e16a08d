using System;
using System.Windows;
using Keysight.ModularInstruments.Common.Sfp.Dialogs;

namespace Keysight.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// The self-test dialog: hosts a PanelSelftest for the instrument, as Errors hosts a
    /// PanelErrors, sized to its content.
    /// </summary>
    public class Selftest : BaseDialog
    {
        public Selftest(CommonInstrument gInstr)
        {
            Content = new PanelSelftest(gInstr);
            SetTitle("Self Test");
        }

        /// <summary>Keeps the size measured from the content once it is shown, as Errors does.</summary>
        protected override void BaseDialog_ContentRendered(object sender, EventArgs e)
        {
            SizeToContent = SizeToContent.Manual;
        }
    }
}
