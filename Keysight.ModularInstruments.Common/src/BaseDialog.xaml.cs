/*
 * BaseDialog sets up a WPF dialog window: both constructors call Initialize, which wires the
 * SourceInitialized, Closing, ContentRendered and Escape-key handlers and applies the background
 * brush, icon, fixed size mode and font size. When RememberPosition is true, the dialog restores
 * its position and size at SourceInitialized and saves them on closing. Both steps use one
 * settings string of comma-separated "key:int" entries, parsed into the shared WindowPositions
 * dictionary under mLock. After any restore, the window is clamped so its top-left corner stays
 * inside the work area. Closing runs the virtual WindowClosing hook first, then detaches the child
 * that AddChild stored.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using System.Windows.Media;
using Keysight.ModularInstruments.Common.Sfp;
using Keysight.ModularInstruments.Common.Sfp.Properties;
using Keysight.ModularInstruments.Common.Sfp.ccl.Common;
using System.Windows.Controls;

namespace Keysight.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// BaseDialog is the base for other dialog forms (other than the main window)
    /// Implements help and uses close on escape logic.
    /// </summary>
    public class BaseDialog : ccl.Common.AcclDialog
    {
        /// <summary>
        /// The element passed to AddChild, kept so window_Closing can remove it as a logical child.
        /// </summary>
        private UIElement mChild;
        private bool mRememberPosition;
        /// <summary>
        /// Keys are the dialog's type name plus a suffix, and values are whole pixels;
        /// SaveWindowSettings and RestoreSettings both fill this dictionary.
        /// </summary>
        private Dictionary<string, int> WindowPositions = new Dictionary<string, int>();
        /// <summary>
        /// Guards WindowPositions while settings are parsed and rebuilt.
        /// </summary>
        private readonly object mLock = new object();
        /// <summary>
        /// These suffixes are appended to the type name to form keys, so a dialog class named Dlg
        /// stores "DlgTop", "DlgLeft", "DlgHeight" and "DlgWidth".
        /// </summary>
        private static string WindowTop = "Top";
        private static string WindowLeft = "Left";
        private static string WindowHeight = "Height";
        private static string WindowWidth = "Width";
        /// <summary>
        /// Cached copy of the value set through the SizeToContent property below, which Initialize
        /// applies as the default.
        /// </summary>
        private SizeToContent mDesiredSizeToContent = SizeToContent.WidthAndHeight;
        private bool mIsModal = true;

        /// <summary>
        /// constructor
        /// </summary>
        public BaseDialog()
        {
            Initialize();
        }
        /// <summary>
        /// overridden constructor
        /// </summary>
        /// <param name="child"></param>
        public BaseDialog(DockPanel child)
        {
            // Sizing is switched to Manual before AddChild, so the window takes the Height and
            // Width that AddChild derives from the panel's MinHeight and MinWidth.
            Initialize();
            SizeToContent = SizeToContent.Manual;
            AddChild(child,child.MinHeight,child.MinWidth);
        }

        /// <summary>
        /// common dialog default close on escape behavior
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseOnEscape(object sender, KeyEventArgs e)
        {
            // Hooked to PreviewKeyDown, a tunneling event, so Escape reaches the window before the
            // focused child control sees it.
            if (e.Key == Key.Escape)
                Close();
        }

        /// <summary>
        /// set the defaults for the dialog window
        /// </summary>
        private void Initialize()
        {
            // RestoreSettings switches this to Manual when a complete saved position exists.
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            SourceInitialized += BaseDialog_SourceInitialized;
            this.SizeToContent = mDesiredSizeToContent;
            Closing += window_Closing;
            this.ContentRendered += BaseDialog_ContentRendered;
            // TryFindResource gives null when the key is missing; the default background is then
            // kept.
            Brush b = Application.Current.TryFindResource("AcclWindowBrush") as Brush;
            if (b != null)
                this.Background = b;
            this.PreviewKeyDown += new KeyEventHandler(CloseOnEscape);
            // Globals.mainWindow must already be set when any dialog is constructed, because its
            // Icon is read here.
            this.Icon = Globals.mainWindow.Icon;
            HasHelpButton = false;
            this.ResizeMode = ResizeMode.NoResize;
            // The font size is copied once at construction; SetFont changes it later.
            double f = BaseWindow.CurrentFontSize;
            this.FontSize = f;
            // AddChild overwrites these minimums with values taken from the child.
            this.MinHeight = 80;
            this.MinWidth = 200;
        }

        /// <summary>
        /// restore the remembered position and keep the dialog inside the work area
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseDialog_SourceInitialized(object sender, EventArgs e)
        {
            // The restore runs before the clamp, so a saved position above or left of the work
            // area is pulled back in. For example, a saved Top of -20 with a work-area top of 0
            // becomes 0.
            if (RememberPosition)
            {
                RestoreSettings();
            }
            if (this.Top < SystemParameters.WorkArea.Top)
            {
                this.Top = SystemParameters.WorkArea.Top;
            }
            if (this.Left < SystemParameters.WorkArea.Left)
            {
                this.Left = SystemParameters.WorkArea.Left;
            }
        }

        /// <summary>
        /// Get the size to content property
        /// </summary>
        public SizeToContent SizeToContent
        {
            // Hides the base property; reads return the cached field, not base.SizeToContent.
            get { return mDesiredSizeToContent; }
            set
            {
                base.SizeToContent = mDesiredSizeToContent = value;
            }
        }
       /// <summary>
       /// IsModal override property
       /// </summary>
        public bool IsModal
        {
            get { return mIsModal; }
            set
            {
                mIsModal = value;
            }
        }
        /// <summary>
        /// optionally save and restore dialog positions.
        /// </summary>
        public bool RememberPosition
        {
            get { return mRememberPosition; }
            set { mRememberPosition = value; }
        }

        /// <summary>
        /// Find the name of a resource from its value
        /// </summary>
        /// <param name="resourceItem"></param>
        /// <returns></returns>
        public static string FindNameFromResource(object resourceItem)
        {
            // Uses reference equality, so only the same object instance matches. The first match,
            // searched in merged-dictionary order, wins, and null is returned when nothing
            // matches.
            foreach (ResourceDictionary dictionary in WindowMain.Application.Resources.MergedDictionaries)
            {
                foreach (object key in dictionary.Keys)
                {
                    if (dictionary[key] == resourceItem)
                    {
                        return key.ToString();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// add the content of the dialog
        /// </summary>
        /// <param name="newChild"></param>
        public void AddChild(UIElement newChild,double minHeight, double minWidth)
        {
            // Stored so window_Closing can detach it later.
            this.mChild = newChild;
            AddChild((object)newChild);
            // Example: a child with MinHeight 200 and MinWidth 300 gives MinHeight and Height 230
            // and MinWidth and Width 300. This replaces the 80 and 200 minimums set in Initialize.
            this.MinHeight = minHeight + 30;
            this.MinWidth = minWidth;
            this.Height = minHeight + 30;
            this.Width = minWidth;
        }


        /// <summary>
        /// clean up when closing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Each step has its own catch, so an exception in the hook still lets the child be
                // removed.
                WindowClosing(sender, e);
            }
            catch (Exception ee)
            {
                Debug.PrintException(ee);
            }
            try
            {
                if (mChild != null)
                {
                    this.RemoveLogicalChild(mChild);
                }
            }
            catch (Exception ee)
            {
                Debug.PrintException(ee);
            }
        }

        /// <summary>
        /// allows for possible derived class processing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void WindowClosing(object sender, CancelEventArgs e)
        {
            // Derived classes that override this must call the base method to keep positions
            // saved.
            if (mRememberPosition)
            {
               SaveWindowSettings();
            }
        }
        /// <summary>
        /// save the state from the last time the window was open
        /// </summary>
        private void SaveWindowSettings()
        {
            lock (mLock)
            {
                string typeName;
                string value;
                string propertyName;
                try
                {
                    // The existing string is read and parsed first so that entries belonging to
                    // other dialog types are kept.
                    typeName = this.GetType().Name;
                    value = Keysight.ModularInstruments.Common.Sfp.Properties.Settings.Default.DialogPositions;
                    // Cleared because RestoreSettings may already have filled the dictionary from
                    // the same string.
                    WindowPositions.Clear();

                    if (value.Length > 0)
                    {
                        string[] settings = value.Split(',');
                        foreach (string setting in settings)
                        {
                            // An entry without a colon or with a non-integer value throws. The
                            // catch below then resets the whole stored string to empty.
                            string[] elements = setting.Split(':');
                            WindowPositions.Add(elements[0], int.Parse(elements[1]));
                        }
                    }
                    propertyName = typeName + WindowLeft;
                    // AddProperty replaces any earlier value for the key. Doubles are truncated by
                    // the int cast, so a Left of 100.7 is stored as 100. Height and width come
                    // from the rendered ActualHeight and ActualWidth.
                    AddProperty(WindowPositions, propertyName, Left);
                    propertyName = typeName + WindowTop;
                    AddProperty(WindowPositions, propertyName, this.Top);
                    propertyName = typeName + WindowHeight;
                    AddProperty(WindowPositions, propertyName, ActualHeight);
                    propertyName = typeName + WindowWidth;
                    AddProperty(WindowPositions, propertyName, ActualWidth);
                    System.Text.StringBuilder settingList = new System.Text.StringBuilder();
                    foreach (string key in WindowPositions.Keys)
                    {
                        settingList.Append(key);
                        settingList.Append(':');
                        settingList.Append(WindowPositions[key].ToString());
                        settingList.Append(',');
                    }
                    // The trailing comma is trimmed, giving for example
                    // "DlgLeft:100,DlgTop:50,DlgHeight:230,DlgWidth:300".
                    value = settingList.ToString().TrimEnd(',');
                    Keysight.ModularInstruments.Common.Sfp.Properties.Settings.Default.DialogPositions = value;
                }
                catch (Exception e)
                {
                    // A parse failure discards every remembered position, not just this dialog's.
                    Keysight.ModularInstruments.Common.Sfp.Properties.Settings.Default.DialogPositions = "";
                    Debug.PrintException(e);
                }
                return;
            }
        }
        /// <summary>
        /// helper to add a window property to the settings for remembered positioning
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="PropertyName"></param>
        /// <param name="value"></param>
        private void AddProperty(Dictionary<string, int> settings, string PropertyName, double value)
        {
            // Removing and then adding makes a repeated key overwrite rather than throw.
            if (settings.ContainsKey(PropertyName))
            {
                settings.Remove(PropertyName);
            }
            settings.Add(PropertyName, (int)value);
        }

        /// <summary>
        /// restore the settings for the last time the dialog was open
        /// </summary>
        private void RestoreSettings()
        {
            lock (mLock)
            {
                double top, left, height, width;
                string value;
                try
                {
                    // NaN marks a value that was not found in the stored string.
                    top = double.NaN;
                    left = double.NaN;
                    height = double.NaN;
                    width = double.NaN;
                    value = Keysight.ModularInstruments.Common.Sfp.Properties.Settings.Default.DialogPositions;
                    if (value.Length > 0)
                    {
                        string[] settings = value.Split(',');
                        foreach (string setting in settings)
                        {
                            string[] elements = setting.Split(':');
                            // Add throws if a key repeats within the string. The catch below then
                            // reports the error, and no position is restored.
                            WindowPositions.Add(elements[0], int.Parse(elements[1]));
                        }
                        string baseName = this.GetType().Name;
                        string key = baseName + WindowHeight;
                        if (WindowPositions.ContainsKey(key))
                        {
                            height = WindowPositions[key];
                        }
                        key = baseName + WindowTop;
                        if (WindowPositions.ContainsKey(key))
                        {
                            top = WindowPositions[key];
                        }
                        key = baseName + WindowLeft;
                        if (WindowPositions.ContainsKey(key))
                        {
                            left = WindowPositions[key];
                        }
                        key = baseName + WindowWidth;
                        if (WindowPositions.ContainsKey(key))
                        {
                            width = WindowPositions[key];
                        }
                    }
                    // All four values must be present; a partial set is ignored and the
                    // CenterOwner startup is kept.
                    if (!double.IsNaN(top) && !double.IsNaN(left) && !double.IsNaN(height) && !double.IsNaN(width))
                    {
                        // Manual, so the startup location applied after SourceInitialized keeps
                        // the restored position.
                        this.WindowStartupLocation = WindowStartupLocation.Manual;
                        this.Top = top;
                        this.Left = left;
                        this.Height = height;
                        this.Width = width;
                    }
                }
                catch (Exception e)
                {
                    Debug.PrintException(e);
                }
            }
        }
        /// <summary>
        /// default dialog behavior
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void BaseDialog_ContentRendered(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Sets the title of the dialog to the passed name
        /// </summary>
        /// <param name="title"></param>
        public void SetTitle(string title)
        {
            Title = title;
        }

        /// <summary>
        /// Maps a size name to a font-size resource, and any other name uses "baseFontSize". Each
        /// resource must exist and hold a double, because unboxing a missing (null) resource
        /// throws. The initial 12 is always replaced.
        /// </summary>
        public void SetFont(string font)
        {
            double fontsize = 12;
            if (font == "Huge")
                fontsize =(double)TryFindResource("hugeFontSize");
            else if (font == "Large")
                fontsize = (double)TryFindResource("largeFontSize");
            else if (font == "Small")
                fontsize = (double)TryFindResource("smallFontSize");
            else if (font == "Tiny")
                fontsize = (double)TryFindResource("tinyFontSize");
            else
                // use base size when not between huge and tiny
                fontsize = (double)TryFindResource("baseFontSize");
            FontSize = fontsize;
        }

        /// <summary>
        /// Force a style change to be reflected in the window
        /// </summary>
        public void StyleChanged()
        {
            // Repeats the brush lookup from Initialize so a changed resource dictionary takes
            // effect; if the brush is missing, the current background stays.
            Brush b = Application.Current.TryFindResource("AcclWindowBrush") as Brush;
            if (b != null)
                this.Background = b;
        }
    }
}
