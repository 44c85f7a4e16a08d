using System.Windows.Input;
using System.Windows;

namespace Keysight.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// The BaseWindow class, defines the base window for SFP windows.
    /// </summary>
    public class BaseWindow : ccl.Common.AcclMainWindow
    {
        /// <summary>
        /// The base window constructor.
        /// </summary>
        public BaseWindow()
        {
            // currentStyle is static, so a new window picks up the last font chosen by any window.
            // The font is applied only if a style resource with that name exists. SetFont takes the
            // size name inside the style name, such as "Huge" in "DefaultWindowHugeFont".
            Style speStyle = TryFindResource(currentStyle) as Style;
            if (speStyle != null)
            {
                SetFont(currentStyle.Replace("DefaultWindow", "").Replace("Font", ""));
            }
            // enable showing window in task bar. To show the window in task bar, one has to have an entry in the shortcut in Windows start menu
            ShowInTaskbar = true;
        }

        /// <summary>
        /// Set the title of the form. 
        /// </summary>
        /// <param name="title">A string containing the title of the form.</param>
        public void SetTitle(string title)
        {
            this.Title = title;
            this.Title = title;
        }

        /// <summary>
        /// The current font size.
        /// </summary>
        /// <value>CurrentFontSize is a double containing the font size</value>
        public static double CurrentFontSize
        {
            get
            {
                return mCurrentFontSize;
            }
        }

        /// <summary>
        /// set the font size for the BaseWindow
        /// </summary>
        /// <param name="font">a string containing the value of the font size</param>
        public void SetFont(string font)
        {
            // 12 is the fallback whenever the matching font size resource is missing or is not a
            // double.
            mCurrentFontSize = 12.0;

            object resource;
            // Any string other than the four listed names, null included, selects the default
            // window style and the base font size.
            if (font == "Huge")
            {
                // Sets the static currentStyle, so the choice carries over to windows created
                // later.
                currentStyle = "DefaultWindowHugeFont";
                resource = TryFindResource("hugeFontSize");
            }
            else if (font == "Large")
            {
                currentStyle = "DefaultWindowLargeFont";
                resource = TryFindResource("largeFontSize");
            }
            else if (font == "Small")
            {
                currentStyle = "DefaultWindowSmallFont";
                resource = TryFindResource("smallFontSize");
            }
            else if (font == "Tiny")
            {
                currentStyle = "DefaultWindowTinyFont";
                resource = TryFindResource("tinyFontSize");
            }
            else
            {
                currentStyle = "DefaultWindow";
                resource = TryFindResource("baseFontSize");
            }
            if (resource != null && resource is double)
            {
                mCurrentFontSize = (double)resource;
            }
            this.FontSize = mCurrentFontSize;
        }

        /// <summary>
        /// callback routine for the styleComboBox to change SFP styles
        /// </summary>
        public void StyleChanged()
        {

        }


        /// <summary>
        /// current style set
        /// </summary>
        public static string currentStyle = "DefaultStyle";
        /// <summary>
        /// current font size
        /// </summary>
        public static double mCurrentFontSize = 12.0;

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Handles a left mouse button press on the title bar by dragging the window.
        /// </summary>
        /// <param name="sender">WPF sender the drag is initiated from</param>
        /// <param name="e">standard WPF event args</param>
        private void titleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws when the left button is no longer pressed, and that exception is
            // discarded here.
            try
            {
                this.DragMove();
            }
            catch { } // ignore errors in DragMove.
        }

    }
}
