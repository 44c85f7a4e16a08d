using System;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Markup;
using Keysight.ModularInstruments.Common.Sfp.Controls;

namespace Keysight.ModularInstruments.Common.Sfp
{
	/// <summary>
	/// Interaction logic for Errors.xaml
	/// </summary>
	public partial class Errors : BaseDialog
	{
        private readonly String mTitle;

        /// <summary>
        /// The title is set after InitializeComponent so it is not overwritten by the XAML.
        /// </summary>
        public Errors(CommonInstrument gInstr)
		{
			this.InitializeComponent();
            mTitle = "Errors";
            SetTitle(mTitle);
            ErrorPanel.SetInstr(gInstr);
        }

        /// <summary>
        /// Overrode this method because the erros dialog is popping
        /// in from the bottom left of the screen. SizeToContent is set to
        /// WidthAndHeight in the XAML, but it can't be accurately determined
        /// until after the contents are loaded. Switching SizeToContent to
        /// Manual allows this form to display properly within the bounds of the
        /// screen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void BaseDialog_ContentRendered(object sender, EventArgs e)
        {
            // Once content has rendered, sizing is frozen so the window keeps its measured size
            // and stays on screen.
            this.SizeToContent = System.Windows.SizeToContent.Manual;
        }
    }
}
