using Keysight.ModularInstruments.Common.Sfp.Dialogs;

namespace Keysight.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// The self-test dialog: hosts a PanelSelftest for the instrument, as Errors hosts a
    /// PanelErrors.
    /// </summary>
    public class Selftest : BaseDialog
    {
        public Selftest(CommonInstrument gInstr)
            : base(new PanelSelftest(gInstr))
        {
            SetTitle("Self Test");
        }
    }
}
