/*
 * AcclMainWindow is a custom-chrome main window that picks its style from application resources,
 * wires the named buttons of its template each time the template is applied, and hooks two Win32
 * messages so that a maximized window fills the work area of its own monitor, borders included,
 * while leaving a strip for an auto-hiding taskbar. Configure adds a fresh GlobalScaleTransform to
 * the shared AcclDialog.GlobalTransformGroup, and OnClosed takes it out again. The minimum width
 * and height are static, so every window shares them, and WmGetMinMaxInfo reads them.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Shell;
using System.Windows.Interop;
using System.Runtime.InteropServices;

namespace Keysight.ModularInstruments.Common.Sfp.ccl.Common
{
    public class AcclMainWindow : AcclWindowBase
    {
        private Style _maximizeButtonStyle;
        private Style _restoreDownButtonStyle;
        private Button _maxAndRestoreButton;
        /// <summary>
        /// Together with _oldResizeMode, this holds the baseline that RestorePreMaximizedState
        /// writes back; it is set by SavePreMaximizedState and by Configure.
        /// </summary>
        private SizeToContent _oldSizeToContent = SizeToContent.Manual;
        private ResizeMode _oldResizeMode = ResizeMode.NoResize;

        public AcclMainWindow()
        {
            Title = "Title";
            // TryFindResource only tests that the style exists. SetResourceReference then binds
            // the style dynamically, so replacing the resource later restyles the window.
            // AcclDefaultMainWindowStyle wins over AcclBaseMainWindowStyle; if neither exists, the
            // style is left unchanged.
            Style ws = TryFindResource("AcclDefaultMainWindowStyle") as Style;
            if (ws != null)
            {
                SetResourceReference(Control.StyleProperty, "AcclDefaultMainWindowStyle");
            }
            else
            {
                ws = TryFindResource("AcclBaseMainWindowStyle") as Style;
                if (ws != null)
                {
                    SetResourceReference(Control.StyleProperty, "AcclBaseMainWindowStyle");
                }
            }
            HasMinimizeButton = true;
            HasMaximizeButton = true;
            HasSysMenuIcon = true;

            // Activate runs after the content is rendered, which brings the window to the
            // foreground; the double-click handler toggles maximize only for the title bar.
            this.ContentRendered += new EventHandler(MainWindow_ContentRendered);
            this.MouseDoubleClick += new MouseButtonEventHandler(Window_MouseDoubleClick);
            // enable showing window in task bar. To show the window in task bar, one has to have an entry in the shortcut in Windows start menu
            ShowInTaskbar = true;
        }

        private void MainWindow_ContentRendered(object sender, EventArgs e)
        {
            Activate();
        }

        public bool HasRestoreButton
        {
            get { return (bool)GetValue(HasRestoreButtonProperty); }
            set { SetValue(HasRestoreButtonProperty, value); }
        }

        /// <summary>
        /// Defaults to true; AffectsRender requests a new render pass whenever the value changes.
        /// </summary>
        public static readonly DependencyProperty HasRestoreButtonProperty =
            DependencyProperty.Register(
                "HasRestoreButton",
                typeof(System.Boolean),
                typeof(AcclMainWindow),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender)
                );

        /// <summary>
        /// Where you can place any menu bar content (File, View and so forth)
        /// </summary>
        public object MenuContent
        {
            get { return GetValue(MenuContentProperty); }
            set { SetValue(MenuContentProperty, value); }
        }

        /// <summary>
        /// The default value is a single object instance that is registered once in the metadata,
        /// so all windows share it until MenuContent is set.
        /// </summary>
        public static readonly DependencyProperty MenuContentProperty =
                DependencyProperty.Register(
                "MenuContent",
                typeof(object),
                typeof(AcclMainWindow),
                new FrameworkPropertyMetadata(new object(), FrameworkPropertyMetadataOptions.AffectsRender)
                );

        /// <summary>
        /// Configure must run after base.OnApplyTemplate so that Template.FindName can locate the
        /// named parts; it runs again on every reapplication of the template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Configure();
        }

        public ScaleTransform GlobalScaleTransform { get; private set; }

        /// <summary>
        /// These fields are static, so a value set through any window applies to every window.
        /// WmGetMinMaxInfo casts them to int, which truncates: 320.7 becomes 320.
        /// </summary>
        private static double mMinWidth = 320;
        private static double mMinHeight = 240;

        public double MinWidth
        {
            get
            {
                return mMinWidth;
            }
            set
            {
                mMinWidth = value;
            }
        }
        public double MinHeight
        {
            get
            {
                return mMinHeight;
            }
            set
            {
                mMinHeight = value;
            }
        }
        /// <summary>
        /// For WM_GETMINMAXINFO, handled is always set to true, even when no monitor was found. For
        /// WM_WINDOWPOSCHANGING, handled reflects whether the position was adjusted. Every message
        /// still reaches the base hook, which receives handled by reference.
        /// </summary>
        protected override IntPtr WndProcHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case 0x0024:  // WM_GETMINMAXINFO
                    {
                        WmGetMinMaxInfo(hwnd, lParam);
                        handled = true;

                        break;
                    }
                case 0x0046:  // WM_WINDOWPOSCHANGING
                    {
                        handled = WmWindowPosChangingHandler(hwnd, lParam);
                        break;
                    }
            }
            return base.WndProcHook(hwnd, msg, wParam, lParam, ref handled);
        }

        /// <summary>
        /// The base class is notified first, then the window closes, which eventually runs
        /// OnClosed.
        /// </summary>
        protected override void OnCloseButtonClicked(EventArgs e)
        {
            base.OnCloseButtonClicked(e);
            Close();
        }

        /// <summary>
        /// Maximize and Restore button handler. Called when the "max and restore" button is pressed
        /// </summary>
        /// <param name="sender">The disguised Button that originated the event</param>
        /// <param name="e">Typical for a click event - the parameters are not used</param>
        protected virtual void OnMaxAndRestoreButtonClicked(Object sender, RoutedEventArgs e)
        {
            // A minimized window keeps its state, but the button visuals are still refreshed
            // below.
            if (this.WindowState == WindowState.Maximized)
            {
                this.WindowState = WindowState.Normal;
            }
            else if (this.WindowState == WindowState.Normal)
            {
                this.WindowState = WindowState.Maximized;
            }

            ConfigureMaxAndRestoreButton();
        }

        /// <summary>
        /// Configure the 'maximize' and 'restore' button.
        /// 
        /// The button will display a 'maximize' or 'restore' button depending on the state of the
        /// window.
        /// </summary>
        protected virtual void ConfigureMaxAndRestoreButton()
        {
            // The field is null before Configure runs, and also when the template has no
            // MaxAndRestoreButton part.
            if (_maxAndRestoreButton == null)
                return;

            if (this.WindowState == WindowState.Maximized)
            {
                SetMaxRestoreButtonVisualState(maximized: true);
            }
            else
            {
                SetMaxRestoreButtonVisualState(maximized: false);
            }
        }

        /// <summary>
        /// The caller must ensure _maxAndRestoreButton is non-null. If a style resource was not
        /// found, the button's Style is set to null.
        /// </summary>
        protected void SetMaxRestoreButtonVisualState(bool maximized)
        {
            if (maximized)
            {
                _maxAndRestoreButton.Style = _restoreDownButtonStyle;
                _maxAndRestoreButton.ToolTip = "Restore Down";
            }
            else
            {
                _maxAndRestoreButton.Style = _maximizeButtonStyle;
                _maxAndRestoreButton.ToolTip = "Maximize";
            }
        }

        /// <summary>
        /// Call this before RestorePreMaximizedState. Without an earlier call, Restore writes back
        /// the values captured in Configure, or the initial Manual and NoResize.
        /// </summary>
        protected void SavePreMaximizedState()
        {
            _oldResizeMode = ResizeMode;
            ResizeMode = ResizeMode.NoResize;
            _oldSizeToContent = SizeToContent;
            SizeToContent = SizeToContent.Manual;
        }

        protected void RestorePreMaximizedState()
        {
            SizeToContent = _oldSizeToContent;
            ResizeMode = _oldResizeMode;
        }

        /// <summary>
        /// Point.X maps to Left and Point.Y maps to Top, both in WPF device-independent units.
        /// </summary>
        protected void SetPosition(Point position)
        {
            this.Top = position.Y;
            this.Left = position.X;
        }

        protected override void OnClosed(EventArgs e)
        {
            // This removes the window's transform from the shared group, so a closed window no
            // longer stays in that group.
            AcclDialog.GlobalTransformGroup.Children.Remove(GlobalScaleTransform);
            base.OnClosed(e);
        }

        private void Configure()
        {
            // The transform of a previous template application is taken out of the shared
            // AcclDialog group before the new one is added; OnClosed takes out the last one.
            AcclDialog.GlobalTransformGroup.Children.Remove(GlobalScaleTransform);
            // Starts at identity scale (1.0, 1.0). Adding it to the shared group gives code that
            // holds the group access to the transform of each open window.
            GlobalScaleTransform = new ScaleTransform(1.0, 1.0);
            AcclDialog.GlobalTransformGroup.Children.Add(GlobalScaleTransform);
            FrameworkElement rootElement = this.Template.FindName("RootElement", this) as FrameworkElement;
            if (rootElement != null)
            {
                // As a LayoutTransform, any later change to the scale also changes the measured
                // layout of RootElement, not only its rendering.
                rootElement.LayoutTransform = GlobalScaleTransform;
            }

            _maximizeButtonStyle = TryFindResource("AcclMaximizeButtonStyle") as Style;
            _restoreDownButtonStyle = TryFindResource("AcclRestoreDownButtonStyle") as Style;
            Button minimizeButton = this.Template.FindName("MinimizeButton", this) as Button;

            if (minimizeButton != null)
            {
                // Handlers are attached to whichever part instances the current template supplies,
                // and each application of the template supplies its own parts.
                minimizeButton.Click += new RoutedEventHandler(MinimizeButtonClick);
            }

            _maxAndRestoreButton = this.Template.FindName("MaxAndRestoreButton", this) as Button;

            if (_maxAndRestoreButton != null)
            {
                _maxAndRestoreButton.Click += new RoutedEventHandler(OnMaxAndRestoreButtonClicked);
                ConfigureMaxAndRestoreButton();
            }

            // Captures the current modes as the baseline for RestorePreMaximizedState.
            _oldResizeMode = ResizeMode;
            _oldSizeToContent = SizeToContent;
        }


        // Called when the 'minimize' button is pressed
        //
        private void MinimizeButtonClick(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        // Called when the window is double clicked.
        //
        void Window_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only a double-click whose original source is the TitleBar element itself toggles the
            // state; a double-click on a child element inside the title bar does not.
            if (e.OriginalSource == TitleBar)
            {
                OnMaxAndRestoreButtonClicked(null, null);
            }
        }

        /// <summary>
        /// Returns mmi unchanged when no taskbar window exists, when the taskbar is on another
        /// monitor, or when auto-hide is off. Otherwise it trims 2 plus the border from the
        /// maximized extent on the taskbar's edge. Example: with a bottom taskbar and borderHeight
        /// 8, ptMaxSize.y shrinks by 10. For top and left, the position also moves by the same
        /// amount, so the gap lands on that edge.
        /// </summary>
        private static NativeMethods.MINMAXINFO AdjustWorkingAreaForAutoHide(IntPtr monitorContainingApplication, NativeMethods.MINMAXINFO mmi, int borderWidth, int borderHeight)
        {
            IntPtr hwnd = NativeMethods.FindWindow("Shell_TrayWnd", null);
            if (hwnd == IntPtr.Zero)
            {
                return mmi;
            }

            IntPtr monitorWithTaskbar = NativeMethods.MonitorFromWindow(hwnd, 2 /*MONITOR_DEFAULT_TONEAREST*/ );
            if (!monitorContainingApplication.Equals(monitorWithTaskbar))
            {
                return mmi;
            }

            NativeMethods.APPBARDATA taskBarData;
            taskBarData = new NativeMethods.APPBARDATA();
            // The Win32 API requires cbSize to hold the structure size before the ABM calls are
            // made.
            taskBarData.cbSize = Marshal.SizeOf(taskBarData);
            taskBarData.hWnd = hwnd;
            NativeMethods.SHAppBarMessage((UInt32)NativeMethods.ABMsg.ABM_GETTASKBARPOS, ref taskBarData);

            int uEdge = GetEdge(taskBarData.rc);

            // For ABM_GETSTATE, the return value itself carries the state bits, so it is converted
            // through UIntPtr before the auto-hide bit is tested.
            NativeMethods.ABState state = (NativeMethods.ABState)((UIntPtr)NativeMethods.SHAppBarMessage((UInt32)NativeMethods.ABMsg.ABM_GETSTATE, ref taskBarData)).ToUInt32();
            bool autoHide = (state & NativeMethods.ABState.ABS_AUTOHIDE) == NativeMethods.ABState.ABS_AUTOHIDE;
            if (!autoHide)
            {
                return mmi;
            }

            switch ((NativeMethods.RECTEdge)uEdge)
            {
                case NativeMethods.RECTEdge.Top:
                    {
                        mmi.ptMaxPosition.y += 2 + borderHeight;
                        mmi.ptMaxTrackSize.y -= 2 + borderHeight;
                        mmi.ptMaxSize.y -= 2 + borderHeight;
                        break;
                    }
                case NativeMethods.RECTEdge.Left:
                    {
                        mmi.ptMaxPosition.x += 2 + borderWidth;
                        mmi.ptMaxTrackSize.x -= 2 + borderWidth;
                        mmi.ptMaxSize.x -= 2 + borderWidth;
                        break;
                    }
                case NativeMethods.RECTEdge.Right:
                    {
                        mmi.ptMaxSize.x -= 2 + borderWidth;
                        mmi.ptMaxTrackSize.x -= 2 + borderWidth;
                        break;
                    }
                case NativeMethods.RECTEdge.Bottom:
                    {
                        mmi.ptMaxSize.y -= 2 + borderHeight;
                        mmi.ptMaxTrackSize.y -= 2 + borderHeight;
                        break;
                    }
                default:
                    {
                        return mmi;
                    }
            }

            return mmi;
        }

        /// <summary>
        /// Infers the taskbar edge from the shape of its rectangle. Example: for (left 0, top 0,
        /// right 1920, bottom 40), top equals left and bottom is less than right, which gives Top.
        /// For (0, 0, 60, 1080), bottom is greater than right, which gives Left. For top 1040 with
        /// left 0, the result is Bottom. Anything else, including a square rectangle at the origin,
        /// gives Right.
        /// </summary>
        private static int GetEdge(NativeMethods.RECT rc)
        {
            int uEdge;

            if (rc.top == rc.left && rc.bottom > rc.right)
            {
                uEdge = (int)NativeMethods.RECTEdge.Left;
            }
            else if (rc.top == rc.left && rc.bottom < rc.right)
            {
                uEdge = (int)NativeMethods.RECTEdge.Top;
            }
            else if (rc.top > rc.left)
            {
                uEdge = (int)NativeMethods.RECTEdge.Bottom;
            }
            else
            {
                uEdge = (int)NativeMethods.RECTEdge.Right;
            }
            return uEdge;
        }

        /// <summary>
        /// Both outputs stay 0 when the window has the WS_EX_LAYERED extended style; otherwise they
        /// take the border sizes reported by GetWindowInfo.
        /// </summary>
        private static void GetWindowBorderWidth(IntPtr hwnd, out int borderWidth, out int borderHeight)
        {
            // Initialize
            borderWidth = 0;
            borderHeight = 0;

            NativeMethods.WINDOWINFO wi = new NativeMethods.WINDOWINFO();
            wi.Size = (uint)Marshal.SizeOf(typeof(NativeMethods.WINDOWINFO));
            NativeMethods.GetWindowInfo(hwnd, ref wi);
            // Borders are only taken into account when the extended style bit is not set.
            if ((wi.ExStyle & 0x00080000 /*WS_EX_LAYERED*/ ) != 0x00080000 /*WS_EX_LAYERED*/ )
            {
                borderWidth = (int)wi.WindowBordersWidth;
                borderHeight = (int)wi.WindowBordersHeight;
            }
        }

        private static void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            // lParam points to the system's MINMAXINFO. Every change is made on this copy and
            // written back below.
            NativeMethods.MINMAXINFO mmi = (NativeMethods.MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(NativeMethods.MINMAXINFO));

            //Adjust the maximized size and position to fit the work area of the correct monitor
            IntPtr monitor = NativeMethods.MonitorFromWindow(hwnd, 2 /*MONITOR_DEFAULT_TONEAREST*/ );
            if (monitor != IntPtr.Zero)
            {
                NativeMethods.MONITORINFO monitorInfo = new NativeMethods.MONITORINFO();
                NativeMethods.GetMonitorInfo(monitor, monitorInfo);

                NativeMethods.RECT rcWorkArea = monitorInfo.rcWork;
                NativeMethods.RECT rcMonitorArea = monitorInfo.rcMonitor;
                int borderWidth;
                int borderHeight;

                GetWindowBorderWidth(hwnd, out borderWidth, out borderHeight);

                // ptMaxPosition is relative to the monitor origin, and it is pushed out by the
                // border so the border sits off screen. Example: a monitor of 0,0,1920,1080 with a
                // work area of 0,0,1920,1040 and border 8 gives a position of (-8,-8) and a size
                // of (1936,1056).
                mmi.ptMaxPosition.x = rcWorkArea.left - rcMonitorArea.left - borderWidth;
                mmi.ptMaxPosition.y = rcWorkArea.top - rcMonitorArea.top - borderHeight;
                mmi.ptMaxSize.x = Math.Abs(rcWorkArea.right - rcWorkArea.left + (2 * borderWidth));
                mmi.ptMaxSize.y = Math.Abs(rcWorkArea.bottom - rcWorkArea.top + (2 * borderHeight));
                mmi.ptMaxTrackSize.x = mmi.ptMaxSize.x;
                mmi.ptMaxTrackSize.y = mmi.ptMaxSize.y;

                mmi.ptMinTrackSize.x = (int)mMinWidth; //in device independant pixels.
                mmi.ptMinTrackSize.y = (int)mMinHeight; //in device independant pixels.

                mmi = AdjustWorkingAreaForAutoHide(monitor, mmi, borderWidth, borderHeight);
                // Passing fDeleteOld as true frees any old structure fields before the modified
                // struct is copied back over the system's buffer.
                Marshal.StructureToPtr(mmi, lParam, true);
            }
        }

        /// <summary>
        /// Acts only when the StateChanged flag is set. It uses the monitor nearest the proposed
        /// rectangle. When the proposed top-left equals the work-area corner minus the borders, in
        /// absolute screen coordinates, the width and height are capped at the work area plus both
        /// borders, written back, and reported as handled. Example: for a work area of
        /// 0,0,1920,1040 with border 8, a move to (-8,-8) caps the size at 1936 by 1056. In every
        /// other case, it returns false and leaves lParam untouched.
        /// </summary>
        private static bool WmWindowPosChangingHandler(IntPtr hwnd, IntPtr lParam)
        {
            NativeMethods.WindowPosition wp = (NativeMethods.WindowPosition)Marshal.PtrToStructure(lParam, typeof(NativeMethods.WindowPosition));

            bool handled = false;
            if ((wp.Flags & NativeMethods.WindowPositionFlags.StateChanged) == NativeMethods.WindowPositionFlags.StateChanged)
            {
                NativeMethods.RECT rc = wp.ToNativeRect();
                IntPtr monitor = NativeMethods.MonitorFromRect(ref rc, 2 /*MONITOR_DEFAULT_TONEAREST*/ );
                if (monitor != IntPtr.Zero)
                {
                    NativeMethods.MONITORINFO monitorInfo = new NativeMethods.MONITORINFO();
                    NativeMethods.GetMonitorInfo(monitor, monitorInfo);

                    NativeMethods.RECT rcWorkArea = monitorInfo.rcWork;
                    int borderWidth;
                    int borderHeight;
                    GetWindowBorderWidth(hwnd, out borderWidth, out borderHeight);
                    int left = rcWorkArea.left - borderWidth;
                    int top = rcWorkArea.top - borderHeight;

                    if ((wp.Left == left) && (wp.Top == top))
                    {
                        int width = Math.Abs(rcWorkArea.right - rcWorkArea.left + (2 * borderWidth));
                        int height = Math.Abs(rcWorkArea.bottom - rcWorkArea.top + (2 * borderHeight));

                        if (wp.Width > width)
                        {
                            wp.Width = width;
                        }
                        if (wp.Height > height)
                        {
                            wp.Height = height;
                        }

                        Marshal.StructureToPtr(wp, lParam, true);
                        handled = true;
                    }
                }
            }
            return handled;
        }
    }
}
