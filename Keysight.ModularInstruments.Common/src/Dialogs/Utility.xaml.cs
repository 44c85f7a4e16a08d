/*
 * A dialog that hosts the error and self-test panels declared as content in its XAML. The
 * constructor sets the title and hands the same instrument to both panels.
 */
namespace Keysight.ModularInstruments.Common.Sfp.Dialogs
{
	using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for Utility.xaml
    /// </summary>
    public partial class Utility : BaseDialog
    {
	    public static int ERROR = 0;
	    public static int SELFTEST = 1;
	    public static int CAL = 2;

	    private PanelSelftest ucSelftest;
	    private PanelErrors ucErrors;
	    private string title;


	    public Utility(CommonInstrument gInstr)
	    {
		    this.InitializeComponent();
		    this.title = "Utility";
		    this.SetTitle(this.title);

		    // These casts throw if the XAML content is of another type.
		    this.ucErrors = (PanelErrors)this.Errors.Content;
		    this.ucErrors.SetInstr(gInstr);
		    this.ucSelftest = (PanelSelftest)this.Selftest.Content;
		    this.ucSelftest.SetInstr(gInstr);
	    }
    }
}
