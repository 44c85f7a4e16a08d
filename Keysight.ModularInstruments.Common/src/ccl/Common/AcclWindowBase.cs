using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace Keysight.ModularInstruments.Common.Sfp.ccl.Common
{
    /// <summary>
    /// Base class that all Acceleration WPF Window classes derive from.
    /// Use to create custom styles and templates for WPF Windows.
    /// 
    /// If you clear or set the HasTitleBar property to false, the template must have a Border named TitleBar.
    /// If you clear or set the HasCloseButton property to false, the template must have a named CloseButton.
    /// If you clear or set the HasMaximizeButton/HasMinimizeButton property to false, the template must have a named MaximizeButton/MinimizeButton.
    /// If you set the HasSysMenuIcon/HasDialogFrame property to false, the reported width may be off by 6 pixels.
    /// </summary>
    public class AcclWindowBase : Window
    {
        #region Static framework property metadata
        /// <summary>
        /// The options below choose what a change does. AffectsRender only redraws.
        /// OnWindowStyleChanged updates the native window style, and only once an HwndSource
        /// exists.
        /// </summary>
        private static readonly DependencyProperty HasTransparentBackgroundProperty = DependencyProperty.Register("HasTransparentBackground", typeof(Boolean), typeof(AcclWindowBase), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));
        private static readonly DependencyProperty HasSysMenuIconProperty = DependencyProperty.Register("HasSysMenuIcon", typeof(Boolean), typeof(AcclWindowBase), new FrameworkPropertyMetadata(false, OnWindowStyleChanged));
        private static readonly DependencyProperty HasDialogFrameProperty = DependencyProperty.Register("HasDialogFrame", typeof(Boolean), typeof(AcclWindowBase), new FrameworkPropertyMetadata(false, OnWindowStyleChanged));
        private static readonly DependencyProperty HasTitleBarProperty = DependencyProperty.Register("HasTitleBar", typeof(Boolean), typeof(AcclWindowBase), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
        private static readonly DependencyProperty HasHelpButtonProperty = DependencyProperty.Register("HasHelpButton", typeof(Boolean), typeof(AcclWindowBase), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnWindowStyleChanged));
        private static readonly DependencyProperty HasMinimizeButtonProperty = DependencyProperty.Register("HasMinimizeButton", typeof(Boolean), typeof(AcclWindowBase), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnWindowStyleChanged));
        private static readonly DependencyProperty HasMaximizeButtonProperty = DependencyProperty.Register("HasMaximizeButton", typeof(Boolean), typeof(AcclWindowBase), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnWindowStyleChanged));
        private static readonly DependencyProperty IsMinimizedProperty = DependencyProperty.Register("IsMinimized", typeof(Boolean), typeof(AcclWindowBase), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));
        private static readonly DependencyProperty HasCloseButtonProperty = DependencyProperty.Register("HasCloseButton", typeof(Boolean), typeof(AcclWindowBase), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
        #endregion

        #region Properties

        protected Button CloseButton { get; private set; } = null;
        protected Border TitleBar { get; private set; } = null;
        protected HwndSource HwndSource { get; private set; } = null;

        #endregion Properties

        #region Framework Overrides
        protected override void OnClosed(EventArgs e)
        {
            // The source came from PresentationSource.FromVisual and belongs to the window, which
            // disposes it; only the hook added here is removed.
            if (HwndSource != null)
            {
                HwndSource.RemoveHook(WndProcHook);
                HwndSource = null;
            }

            base.OnClosed(e);
        }

        protected virtual void OnCloseButtonClicked(EventArgs e)
        {
            // Raising the event only. Closing the window is left to subclasses or to handlers.
            CloseButtonClicked?.Invoke(this, e);
        }

        protected virtual void OnHelpButtonClicked(EventArgs e)
        {
            HelpButtonClicked?.Invoke(this, e);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Template parts can be found only after base.OnApplyTemplate. FindName calls made
            // earlier return null.
            Configure();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            // This is the first point where the native handle exists, so the hook and the native
            // styles are set up here.
            HwndSource = PresentationSource.FromVisual(this) as HwndSource;
            if (HwndSource == null)
            {
                Trace.Fail("AcclWindowBase.OnSourceInitialized - _hwndSource is null");
            }
            else
            {
                HwndSource.AddHook(WndProcHook);
                // Style properties set before this point only stored their values, so they are
                // applied here in one step.
                UpdateWindowStyle(HwndSource.Handle);
            }

            base.OnSourceInitialized(e);
        }
        #endregion Framework Overrides

        #region Events
        /// <summary>
        /// Event that GenericDialogWindow companion subclass CloseButtonMapper
        /// will register to in order to craft the appropriate response to the
        /// close button click event.
        /// </summary>
        public event EventHandler<EventArgs> CloseButtonClicked;

        /// <summary>
        /// Event that GenericDialogWindow companion subclass CloseButtonMapper
        /// will register to in order to craft the appropriate response to the
        /// help button click event.
        /// </summary>
        public event EventHandler<EventArgs> HelpButtonClicked;
        #endregion Events

        #region Event Handlers
        protected virtual void WindowMouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            // Checking e.Source means clicks on child controls do not start a drag. Only clicks on
            // the bare window area do.
            if (e.Source == this && !HasTitleBar && e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove throws unless the left button is down, which is why this checks the
                // button state.
                DragMove();
            }
        }

        protected virtual void TitleBarMouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Called in response to Windows messages and the end result of some of them calling this 
        /// function is to set the DialogResult property. Intercepts some messages before the WndProc 
        /// of the Window so that we can do our own custom processing if necessary.
        /// Note: Windows messages constants are defined in winuser.h.
        /// More descriptions about Windows message is available in MSDN.
        /// A better place to look at about Windows messages might be http://www.winehq.org/
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="handled"></param>
        protected virtual IntPtr WndProcHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            // Listen for NativeMethods.WM_SYSCOMMAND.  This is the window message that is sent
            // when the user clicks any item on the system menu (this includes hitting Alt+F4 as
            // well as clicking on the icon in the upper left corner).
            if (msg == NativeMethods.WM_SYSCOMMAND && wParam.ToInt32() == NativeMethods.SC_CONTEXTHELP)
            {
                OnHelpButtonClicked(EventArgs.Empty);
                handled = true;
            }

            // Listen for NativeMethods.WM_KEYDOWN.  This is the window message that is sent
            // when the user presses a key; F1 requests help.
            if (msg == NativeMethods.WM_KEYDOWN && wParam.ToInt32() == NativeMethods.VK_F1)
            {
                OnHelpButtonClicked(EventArgs.Empty);
                handled = true;
            }

            // Zero is returned even when a message is handled, and callers read the handled flag,
            // not the return value.
            return IntPtr.Zero;
        }
        #endregion Event Handlers

        #region Public interface
        public AcclWindowBase()
        {
        }

        public object HelpTopicId { get; set; }

        public Boolean HasSysMenuIcon
        {
            get { return (Boolean)GetValue(HasSysMenuIconProperty); }
            set { SetValue(HasSysMenuIconProperty, value); }
        }

        public Boolean HasDialogFrame
        {
            get { return (Boolean)GetValue(HasDialogFrameProperty); }
            set { SetValue(HasDialogFrameProperty, value); }
        }

        // even if a dialog doesn't have a transparent background, the default border has some
        // transparency so this is helpful in trying to make a border opaque
        public Boolean HasTransparentBackground
        {
            get { return (Boolean)GetValue(HasTransparentBackgroundProperty); }
            set { SetValue(HasTransparentBackgroundProperty, value); }
        }

        public Boolean HasTitleBar
        {
            get { return (Boolean)GetValue(HasTitleBarProperty); }
            set { SetValue(HasTitleBarProperty, value); }
        }

        public Boolean HasHelpButton
        {
            get { return (Boolean)GetValue(HasHelpButtonProperty); }
            set { SetValue(HasHelpButtonProperty, value); }
        }

        public Boolean HasMaximizeButton
        {
            get { return (Boolean)GetValue(HasMaximizeButtonProperty); }
            set { SetValue(HasMaximizeButtonProperty, value); }
        }

        public Boolean HasMinimizeButton
        {
            get { return (Boolean)GetValue(HasMinimizeButtonProperty); }
            set { SetValue(HasMinimizeButtonProperty, value); }
        }

        public Boolean IsMinimized
        {
            get { return (Boolean)GetValue(IsMinimizedProperty); }
            set { SetValue(IsMinimizedProperty, value); }
        }

        public Boolean HasCloseButton
        {
            get { return (Boolean)GetValue(HasCloseButtonProperty); }
            set { SetValue(HasCloseButtonProperty, value); }
        }
        #endregion Public interface

        #region Private/protected methods
        private void Configure()
        {
            // Get the TitleBar from the windows chrome and wire up event handlers
            TitleBar = Template.FindName("TitleBar", this) as Border;
            if (TitleBar != null)
            {
                TitleBar.MouseLeftButtonDown += TitleBarMouseLeftButtonDown;
            }

            // In order to handle the case where HasTitleBar == false, we wire the event
            // at this level to provide drag logic for the case where the user clicks the window
            MouseLeftButtonDown += WindowMouseLeftButtonDown;

            // Get the .close button from the windows chrome
            CloseButton = Template.FindName("CloseButton", this) as Button;
            if (CloseButton != null)
            {
                CloseButton.Click += CloseButton_Click;
            }

            // Get the help button from the windows chrome and wire up event handlers
            if (Template.FindName("HelpButton", this) is Button helpButton)
            {
                helpButton.Click += HelpButton_Click;
            }
        }

        private static void OnWindowStyleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // The cast is safe because every property that uses this callback is registered with
            // AcclWindowBase as its owner.
            var window = (AcclWindowBase)obj;
            HwndSource hwndSource = window.HwndSource;
            if (hwndSource != null)
            {
                window.UpdateWindowStyle(hwndSource.Handle);
            }
        }

        /// <summary>
        /// Update the dialog's window style a-la WinForms dialog (HasDialogFrame) or Office dialog
        /// (HasSysMenuIcon), and enable/disable the minimize and maximize buttons in top right hand
        /// corner as determined by the HasMinimizeButton and HasMaximizeButton properties.
        /// </summary>
        /// <param name="hwnd"></param>
        private void UpdateWindowStyle(IntPtr hwnd)
        {
            // The style is read and then modified, so only the minimize and maximize bits change
            // and all other style bits stay as they were.
            int dwNewWindowStyle = NativeMethods.GetWindowLong(hwnd, NativeMethods.GWL_STYLE);
            if (HasMaximizeButton)
                dwNewWindowStyle |= NativeMethods.WS_MAXIMIZEBOX;
            else
                dwNewWindowStyle &= ~NativeMethods.WS_MAXIMIZEBOX;

            if (HasMinimizeButton)
                dwNewWindowStyle |= NativeMethods.WS_MINIMIZEBOX;
            else
                dwNewWindowStyle &= ~NativeMethods.WS_MINIMIZEBOX;

            // SetWindowLong returns the previous value, so zero can also mean the old style was
            // zero and not an error.
            int win32ErrorCode = NativeMethods.SetWindowLong(hwnd, NativeMethods.GWL_STYLE, dwNewWindowStyle);
            if (win32ErrorCode == 0)
            {
                Trace.WriteLine("DialogWindowBase.UpdateWindowStyle SetWindowLong returned " + win32ErrorCode);
            }

            dwNewWindowStyle = NativeMethods.GetWindowLong(hwnd, NativeMethods.GWL_EXSTYLE);
            if (HasDialogFrame)
                dwNewWindowStyle |= NativeMethods.WS_EX_DLGMODALFRAME;
            else
                dwNewWindowStyle &= ~NativeMethods.WS_EX_DLGMODALFRAME;

            if (HasHelpButton)
                dwNewWindowStyle |= NativeMethods.WS_EX_CONTEXTHELP;
            else
                dwNewWindowStyle &= ~NativeMethods.WS_EX_CONTEXTHELP;

            win32ErrorCode = NativeMethods.SetWindowLong(hwnd, NativeMethods.GWL_EXSTYLE, dwNewWindowStyle);
            if (win32ErrorCode == 0)
            {
                Trace.WriteLine("DialogWindowBase.UpdateWindowStyle SetWindowLong returned " + win32ErrorCode);
            }

            // Both icon sizes are cleared to remove the icon from the caption and the system menu.
            // Clearing only one would leave the other in place.
            if (!HasSysMenuIcon)
            {
                // When ICON_BIG is the wParam and zero (null) for the lParam, the small icon is assigned as
                // defined in the sub’s properties or its parent class.  When both the ICON_BIG and ICON_SMALL
                // message are called with zero, the icons are removed from the system menu.
                NativeMethods.SendMessage(hwnd, NativeMethods.WM_SETICON, new IntPtr(NativeMethods.ICON_BIG), IntPtr.Zero);
                NativeMethods.SendMessage(hwnd, NativeMethods.WM_SETICON, new IntPtr(NativeMethods.ICON_SMALL), IntPtr.Zero);
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            OnCloseButtonClicked(EventArgs.Empty);
        }

        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            OnHelpButtonClicked(EventArgs.Empty);
        }

        protected virtual void OnUpdateHelpTopicId()
        {
            // use by the companion to
            //  - determine if the
            //    help button should be enabled
            //  - use the specific HelpTopicId to launch
            //    the correct HTML help page
        }
        #endregion Private methods
    }
}
