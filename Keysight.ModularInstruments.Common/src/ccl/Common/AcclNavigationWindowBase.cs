/*
 * Extends a WPF navigation window so its chrome can be customised through dependency properties.
 * Once the Win32 handle exists, it hooks the window procedure and applies the minimize, maximize,
 * dialog-frame, help-button and icon settings by editing the native style words. Later changes to
 * those properties reapply the styles through OnWindowStyleChanged. When the template is applied,
 * it looks up the optional TitleBar, CloseButton and HelpButton parts and wires drag and click
 * handlers to them. Help requests from the caption help button, from F1 or from the template's
 * HelpButton all raise HelpButtonClicked, and the HwndSource is disposed when the window closes.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Navigation;

namespace Keysight.ModularInstruments.Common.Sfp.ccl.Common
{
    public class AcclNavigationWindowBase : NavigationWindow
    {
        #region Members

        /// <summary>
        /// Five properties (HasSysMenuIcon, HasDialogFrame, HasHelpButton, HasMinimizeButton and
        /// HasMaximizeButton) have OnWindowStyleChanged as their change callback and re-apply the
        /// native styles. The other four have no callback here.
        /// </summary>
        private static readonly DependencyProperty HasTransparentBackgroundProperty = DependencyProperty.Register("HasTransparentBackground", typeof (bool), typeof (AcclNavigationWindowBase), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, null));
        /// <summary>
        /// With the default of false, UpdateWindowStyle clears both window icons.
        /// </summary>
        private static readonly DependencyProperty HasSysMenuIconProperty = DependencyProperty.Register("HasSysMenuIcon", typeof (bool), typeof (AcclNavigationWindowBase), new FrameworkPropertyMetadata(false, OnWindowStyleChanged));
        private static readonly DependencyProperty HasDialogFrameProperty = DependencyProperty.Register("HasDialogFrame", typeof (bool), typeof (AcclNavigationWindowBase), new FrameworkPropertyMetadata(false, OnWindowStyleChanged));
        /// <summary>
        /// This defaults to true. When it is false, WindowMouseLeftButtonDown lets a press on the
        /// window body drag the window.
        /// </summary>
        private static readonly DependencyProperty HasTitleBarProperty = DependencyProperty.Register("HasTitleBar", typeof (bool), typeof (AcclNavigationWindowBase), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender, null));
        private static readonly DependencyProperty HasHelpButtonProperty = DependencyProperty.Register("HasHelpButton", typeof (bool), typeof (AcclNavigationWindowBase), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnWindowStyleChanged));
        private static readonly DependencyProperty HasMinimizeButtonProperty = DependencyProperty.Register("HasMinimizeButton", typeof (bool), typeof (AcclNavigationWindowBase), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnWindowStyleChanged));
        private static readonly DependencyProperty HasMaximizeButtonProperty = DependencyProperty.Register("HasMaximizeButton", typeof (bool), typeof (AcclNavigationWindowBase), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnWindowStyleChanged));
        private static readonly DependencyProperty IsMinimizedProperty = DependencyProperty.Register("IsMinimized", typeof (bool), typeof (AcclNavigationWindowBase), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, null));
        private static readonly DependencyProperty HasCloseButtonProperty = DependencyProperty.Register("HasCloseButton", typeof (bool), typeof (AcclNavigationWindowBase), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender, null));

        #endregion Members

        #region Constructors

        public AcclNavigationWindowBase()
        {
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// This is raised only from the template's CloseButton. This class does not close the
        /// window itself.
        /// </summary>
        public event EventHandler<EventArgs> CloseButtonClicked;

        /// <summary>
        /// This is raised by the caption "?" button, by F1 reaching the window procedure, and by
        /// the template's HelpButton.
        /// </summary>
        public event EventHandler<EventArgs> HelpButtonClicked;

        #endregion Events

        #region Properties

        public object HelpTopicId { get; set; }

        public bool HasSysMenuIcon
        {
            get { return (bool)GetValue(HasSysMenuIconProperty); }
            set { SetValue(HasSysMenuIconProperty, value); }
        }

        public bool HasDialogFrame
        {
            get { return (bool)GetValue(HasDialogFrameProperty); }
            set { SetValue(HasDialogFrameProperty, value); }
        }

        public bool HasTransparentBackground
        {
            get { return (bool)GetValue(HasTransparentBackgroundProperty); }
            set { SetValue(HasTransparentBackgroundProperty, value); }
        }

        public bool HasTitleBar
        {
            get { return (bool)GetValue(HasTitleBarProperty); }
            set { SetValue(HasTitleBarProperty, value); }
        }

        public bool HasHelpButton
        {
            get { return (bool)GetValue(HasHelpButtonProperty); }
            set { SetValue(HasHelpButtonProperty, value); }
        }

        public bool HasMaximizeButton
        {
            get { return (bool)GetValue(HasMaximizeButtonProperty); }
            set { SetValue(HasMaximizeButtonProperty, value); }
        }

        public bool HasMinimizeButton
        {
            get { return (bool)GetValue(HasMinimizeButtonProperty); }
            set { SetValue(HasMinimizeButtonProperty, value); }
        }

        public bool IsMinimized
        {
            get { return (bool)GetValue(IsMinimizedProperty); }
            set { SetValue(IsMinimizedProperty, value); }
        }

        public bool HasCloseButton
        {
            get { return (bool)GetValue(HasCloseButtonProperty); }
            set { SetValue(HasCloseButtonProperty, value); }
        }

        /// <summary>
        /// CloseButton and TitleBar are set in Configure. They stay null before OnApplyTemplate, or
        /// when the template has no element of that name and type.
        /// </summary>
        protected Button CloseButton { get; private set; }

        protected Border TitleBar { get; private set; }

        /// <summary>
        /// This is assigned in OnSourceInitialized and cleared in OnClosed. OnWindowStyleChanged
        /// uses null to mean there is no handle to update.
        /// </summary>
        protected HwndSource HwndSource { get; private set; }

        #endregion Properties

        #region Methods

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Configure runs after the base call, so the template parts can already be found by
            // name.
            Configure();
        }

        protected override void OnClosed(EventArgs e)
        {
            if (this.HwndSource != null)
            {
                // The source is nulled after disposal, so a property change after closing finds no
                // HwndSource and does not touch the destroyed handle.
                this.HwndSource.Dispose();
                this.HwndSource = null;
            }
            base.OnClosed(e);
        }

        protected virtual void OnCloseButtonClicked(EventArgs e)
        {
            // The delegate is copied to a local first, so an unsubscribe between the null check
            // and Invoke cannot leave a null to call.
            var handler = this.CloseButtonClicked;
            if (handler != null)
            {
                handler.Invoke(this, e);
            }
        }

        protected virtual void OnHelpButtonClicked(EventArgs e)
        {
            var handler = HelpButtonClicked;
            if (handler != null)
            {
                handler.Invoke(this, e);
            }
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            // FromVisual returns the window's HwndSource once its handle exists. If it is null,
            // Trace.Fail reports it, and neither the hook nor the styles are applied.
            HwndSource = PresentationSource.FromVisual(this) as HwndSource;
            if (HwndSource == null)
            {
                System.Diagnostics.Trace.Fail("AcclNavigationWindowBase.OnSourceInitialized - _hwndSource is null");
            }
            else
            {
                HwndSource.AddHook(WndProcHook);
                // The styles are applied here for the first time, before base.OnSourceInitialized
                // raises SourceInitialized, so subscribers see the final chrome.
                UpdateWindowStyle(HwndSource.Handle);
            }

            base.OnSourceInitialized(e);
        }

        protected virtual void WindowMouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            if (null == e)
            {
                throw new ArgumentNullException("e");
            }

            // e.Source == this limits dragging to presses on the window itself, not on child
            // elements, and only when there is no title bar. DragMove needs the left button held
            // down, which the last test checks.
            if (e.Source == this && !HasTitleBar &&
                e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        protected virtual void TitleBarMouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            if (null == e)
            {
                throw new ArgumentNullException("e");
            }

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        protected virtual IntPtr WndProcHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Clicking the caption "?" button that WS_EX_CONTEXTHELP adds sends SC_CONTEXTHELP.
            // Marking it handled stops the default processing, which would enter Windows'
            // context-help mode.
            if (msg == NativeMethods.WM_SYSCOMMAND && wParam.ToInt32() == NativeMethods.SC_CONTEXTHELP)
            {
                OnHelpButtonClicked(EventArgs.Empty);
                handled = true;
            }
            // An F1 key-down that reaches the window procedure is treated as a help request.
            // Setting handled stops later hooks and WPF's own processing of that message.
            if (msg == NativeMethods.WM_KEYDOWN && wParam.ToInt32() == NativeMethods.VK_F1)
            {
                OnHelpButtonClicked(EventArgs.Empty);
                handled = true;
            }
            return IntPtr.Zero;
        }

        protected virtual void OnUpdateHelpTopicId()
        {
        }

        private void Configure()
        {
            // All three parts are optional, and any missing one is simply not wired.
            TitleBar = Template.FindName("TitleBar", this) as Border;
            if (TitleBar != null)
            {
                TitleBar.MouseLeftButtonDown += TitleBarMouseLeftButtonDown;
            }

            // The window-level handler is attached whether or not a TitleBar exists.
            MouseLeftButtonDown += WindowMouseLeftButtonDown;

            CloseButton = Template.FindName("CloseButton", this) as Button;
            if (CloseButton != null)
            {
                CloseButton.Click += CloseButton_Click;
            }

            var helpButton = Template.FindName("HelpButton", this) as Button;
            if (helpButton != null)
            {
                helpButton.Click += HelpButton_Click;
            }
        }

        /// <summary>
        /// This is a static callback, so the window instance comes from obj. Before the handle
        /// exists nothing happens, because OnSourceInitialized applies the current values later.
        /// </summary>
        private static void OnWindowStyleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var window = (AcclNavigationWindowBase)obj;
            var hwndSource = window.HwndSource;
            if (hwndSource != null)
            {
                window.UpdateWindowStyle(hwndSource.Handle);
            }
        }

        private void UpdateWindowStyle(IntPtr hwnd)
        {
            // This is a read-modify-write, so only the minimize and maximize bits change. For
            // example, HasMaximizeButton false runs style &= ~WS_MAXIMIZEBOX, which clears that
            // one bit and keeps the rest.
            var style = NativeMethods.GetWindowLong(hwnd, NativeMethods.GWL_STYLE);
            if (HasMaximizeButton)
            {
                style |= NativeMethods.WS_MAXIMIZEBOX;
            }
            else
            {
                style &= ~NativeMethods.WS_MAXIMIZEBOX;
            }

            if (HasMinimizeButton)
            {
                style |= NativeMethods.WS_MINIMIZEBOX;
            }
            else
            {
                style &= ~NativeMethods.WS_MINIMIZEBOX;
            }

            var ret = NativeMethods.SetWindowLong(hwnd, NativeMethods.GWL_STYLE, style);
            // A zero result is only written to the trace output; no exception is raised and
            // nothing is retried.
            if (ret == 0)
            {
                Trace.WriteLine("DialogWindowBase.UpdateWindowStyle SetWindowLong returned " + ret);
            }

            // set some styles
            style = NativeMethods.GetWindowLong(hwnd, NativeMethods.GWL_EXSTYLE);
            if (HasDialogFrame)
            {
                style |= NativeMethods.WS_EX_DLGMODALFRAME;
            }
            else
            {
                style &= ~NativeMethods.WS_EX_DLGMODALFRAME;
            }


            // WS_EX_CONTEXTHELP shows the caption "?" only when the window has no minimize or
            // maximize box, so it depends on the two flags set above.
            if (HasHelpButton)
            {
                style |= NativeMethods.WS_EX_CONTEXTHELP;
            }
            else
            {
                style &= ~NativeMethods.WS_EX_CONTEXTHELP;
            }

            ret = NativeMethods.SetWindowLong(hwnd, NativeMethods.GWL_EXSTYLE, style);
            if (ret == 0)
            {
                Trace.WriteLine("DialogWindowBase.UpdateWindowStyle SetWindowLong returned " + ret);
            }

            // Sending WM_SETICON with a null icon for both the big and small slots removes the
            // icon. When HasSysMenuIcon is true, no message is sent and the current icons stay as
            // they are.
            if (!HasSysMenuIcon)
            {
                NativeMethods.SendMessage(hwnd, NativeMethods.WM_SETICON, new IntPtr(NativeMethods.ICON_BIG), IntPtr.Zero);
                NativeMethods.SendMessage(hwnd, NativeMethods.WM_SETICON, new IntPtr(NativeMethods.ICON_SMALL), IntPtr.Zero);
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            OnCloseButtonClicked(EventArgs.Empty);
        }

        /// <summary>
        /// The template's help button takes the same route as the caption "?" and F1, so one
        /// HelpButtonClicked subscriber covers all three.
        /// </summary>
        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            OnHelpButtonClicked(EventArgs.Empty);
        }

        #endregion Methods
    }
}
