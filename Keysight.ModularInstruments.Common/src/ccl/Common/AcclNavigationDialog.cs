using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Runtime.InteropServices;

namespace Keysight.ModularInstruments.Common.Sfp.ccl.Common
{
    /// <summary>
    /// Dialog base that adds a custom minimize that collapses the height, a flashing highlight
    /// border for modeless dialogs pushed behind, and one process-wide scale and rotate transform
    /// shared by every dialog template.
    /// </summary>
    public class AcclNavigationDialog : AcclNavigationWindowBase
    {
        private const double DEFAULT_MAX_WIDTH = 1024.0;
        private const double DEFAULT_MAX_HEIGHT = 768.0;
        private const double DEFAULT_SCALING_FACTOR = 1.0;
        private const double DEFAULT_ROTATION_ANGLE = 0.0;
        private const int _minimizedDlgHeight = 0;
        private const double MINIMIZE_ANIMATION_DURATION_MS = 300.0;
        private const double FLASH_DLG_ANIMATION_DURATION_MS = 300.0;

        private DialogDisplayStyle _displayStyle = DialogDisplayStyle.Modeless; // keep the original default setting
        /// <summary>
        /// These statics are shared by every dialog, so changing the scale or rotation at run time
        /// affects all dialogs that already applied their template.
        /// </summary>
        private static TransformGroup s_globalTransformGroup;
        private static RotateTransform s_userRotateTransform;
        private static ScaleTransform s_userScaleTransform;
        private static double s_opacity = 1.0;
        private static Size s_defaultMaxSize = new Size(DEFAULT_MAX_WIDTH, DEFAULT_MAX_HEIGHT);

        private Point _defaultLocation;
        private bool _dialogLoadedOnce;
        /// <summary>
        /// The From value is set by SavePreMinimizedState to the current ActualHeight, so the
        /// minimize always shrinks from the live height to zero.
        /// </summary>
        private DoubleAnimation _minimizeAnimation = new DoubleAnimation(0.0, TimeSpan.FromMilliseconds(MINIMIZE_ANIMATION_DURATION_MS));
        /// <summary>
        /// The To value is set to the height saved before minimizing; restore always starts from
        /// the current height of zero.
        /// </summary>
        private DoubleAnimation _restoreAnimation = new DoubleAnimation(0.0, TimeSpan.FromMilliseconds(MINIMIZE_ANIMATION_DURATION_MS));
        private SizeToContent _oldSizeToContent;
        private double _oldWidth;
        private double _oldHeight;
        private double _oldMinHeight;

        private Border mHighlightBorder;
        private bool _minAnimationRunning;
        private bool _restoreAnimationRunning;

        // For the Flash Dialog animation method
        private Storyboard mFlashTitleBarStoryboard = new Storyboard();
        private bool mFlashTitleBarStoryboardRunning;
        private double mAppliedScaleX = 1.0;
        private double mAppliedScaleY = 1.0;

        // These pertain to the root visual element
        private FrameworkElement _animationRootElement;
        private FrameworkElement _controlTemplateRootElement;


        /// <summary>
        /// Scale is applied before rotation, because TransformGroup applies its children in the
        /// order they were added.
        /// </summary>
        static AcclNavigationDialog()
        {
            // Create a transform that we will apply to each AcclDialog control template's root visual element.
            // GuiUtil.Initialize() will set the user portions of this transform at app startup.
            s_userScaleTransform = new ScaleTransform(DefaultScalingFactor, DefaultScalingFactor);
            s_userRotateTransform = new RotateTransform(DefaultRotationAngle);
            s_globalTransformGroup = new TransformGroup();
            s_globalTransformGroup.Children.Add(s_userScaleTransform);
            s_globalTransformGroup.Children.Add(s_userRotateTransform);
        }

        public AcclNavigationDialog()
        {
            Title = "Title"; // give the dialog a default title (used for TaskSwitch.exe)
            // This value is in device-independent units and is only stored here; it sets no
            // position.
            _defaultLocation = new Point(80, 50); // set the default startup location to 80 pixels from the left of the screen, and 50 pixels down from the top

            // Style the DefaultStyle specific to this Acclertor window subclass, if any, else style from the base class
            if (TryFindResource("AcclDefaultNavigationDialogStyle") is Style)
            {
                SetResourceReference(StyleProperty, "AcclDefaultNavigationDialogStyle");
            }
            else if (TryFindResource("AcclBaseDialogStyle") is Style)
            {
                SetResourceReference(StyleProperty, "AcclBaseDialogStyle");
            }
        }

        #region Public Properties
        public static ScaleTransform UserScaleTransform { get { return s_userScaleTransform; } }
        public static RotateTransform UserRotateTransform { get { return s_userRotateTransform; } }
        public static TransformGroup GlobalTransformGroup { get { return s_globalTransformGroup; } }
        /// <summary>
        /// Stored as a fraction from 0 to 1 and exposed as a percent, so 50 becomes an Opacity of
        /// 0.5. It takes effect only when RefreshOpacityValue runs, and no range check is made.
        /// </summary>
        public static double OpacityPercent { get { return s_opacity * 100.0; } set { s_opacity = value / 100.0; } }
        public static bool UseTransparentBackground { get; set; }
        public static bool AnimateDialogMinimizeAndRestore { get; set; }
        public static Size DefaultMaxSize { get { return s_defaultMaxSize; } set { s_defaultMaxSize = value; }}
        public static System.Windows.Rect ScreenWorkingArea { get; set; }
        public static double DefaultScalingFactor { get { return DEFAULT_SCALING_FACTOR; } }
        public static double DefaultRotationAngle { get { return DEFAULT_ROTATION_ANGLE; } }

        /// <summary>
        /// This hides Window.ShowDialog and is not virtual, so a call through a Window reference
        /// skips setting DisplayStyle to Modal.
        /// </summary>
        public Nullable<Boolean> ShowDialog()
        {
            DisplayStyle = DialogDisplayStyle.Modal;
            return base.ShowDialog();
        }

        /// <summary>
        /// This still blocks like ShowDialog, but it marks the dialog Modeless so that being pushed
        /// behind can make it flash.
        /// </summary>
        public Nullable<Boolean> ShowDialogNonModal()
        {
            DisplayStyle = DialogDisplayStyle.Modeless;
            return base.ShowDialog();
        }

        public new void Show()
        {
            DisplayStyle = DialogDisplayStyle.Modeless;
            base.Show();
        }

        public DialogDisplayStyle DisplayStyle
        {
            get { return _displayStyle; }
            private set { _displayStyle = value; } // Is set by ShowModal() and ShowMasterless()
        }

        public Point DefaultLocation
        {
            get { return _defaultLocation; }
            set { _defaultLocation = value; }
        }

        public bool IgnoreCloseAllDialogs { get; set; }
        #endregion Public Properties

        #region Public Methods

        public void RefreshOpacityValue()
        {
            this.Opacity = s_opacity;
        }

        /// <summary>
        /// The running flag is set only when the storyboard starts, and its Completed event clears
        /// it.
        /// </summary>
        public void FlashDialog()
        {
            // start the flashing to draw attention to this dialog

            // run the storyboard to flash the dlg title bar
            if ((mFlashTitleBarStoryboard != null) && (!mFlashTitleBarStoryboardRunning))
            {
                if (_animationRootElement != null)
                {
                    mFlashTitleBarStoryboardRunning = true;  // prevent the highlighting storyboard from interupting when it's already running
                    mFlashTitleBarStoryboard.Begin(_animationRootElement);
                }
            }
        }

        // override of FrameworkElement method that is called each time the control template is applied.
        // all calls to FindName will fail within the constructor as they are not available when the template is created.
        public override void OnApplyTemplate()
        {
            // The base call runs Configure first, so the title bar and close and help buttons are
            // wired before the parts below.
            base.OnApplyTemplate();

            // Get the MinimizeButton from the window's chrome and wire up the Click event.
            // The control template may not define the MinimizeButton, so it's null check required. 
            var minimizeButton = Template.FindName("MinimizeButton", this) as Button;
            if (minimizeButton != null)
            {
                // OnApplyTemplate can run more than once, so a handler from a previous run is
                // removed first.
                minimizeButton.Click -= MinimizeButtonClick;
                minimizeButton.Click += MinimizeButtonClick;
            }

            // Get internal, named AcclDlg object in the ControlTemplate
            mHighlightBorder = Template.FindName("HighlightBorder", this) as Border;

            // This is the dlg root element to which the animations are targeted.
            _animationRootElement = Template.FindName("OuterGrid", this) as FrameworkElement;
            if (_animationRootElement != null)
            {
                _controlTemplateRootElement = _animationRootElement;
                FrameworkElement root = _controlTemplateRootElement;
                if (root != null)
                {
                    // Because this is a LayoutTransform, the scaled size takes part in layout and
                    // the window refits around it. A RenderTransform would not do that.
                    root.LayoutTransform = s_globalTransformGroup;
                }
            }

            // Each call replaces the storyboard's animation and Completed handler.
            CreateFlashDlgStoryboard();
            AdjustMinMaxDimensionsForScaling(); // Adjust the window and controls
        }

        /// <summary>
        /// The scale applied by the previous call is taken out first, so calls do not compound.
        /// With a scale of 1.5, a MinWidth of 200 becomes 300 however often the template is
        /// applied.
        /// </summary>
        public void AdjustMinMaxDimensionsForScaling()
        {
            double scaleFactorX;
            double scaleFactorY;

            Matrix transMatrix = GlobalTransformGroup.Value;
            // The length of each matrix row is its scale factor, whatever the rotation.
            scaleFactorX = Math.Sqrt(transMatrix.M11 * transMatrix.M11 + transMatrix.M12 * transMatrix.M12);
            scaleFactorY = Math.Sqrt(transMatrix.M21 * transMatrix.M21 + transMatrix.M22 * transMatrix.M22);
            double previousScaleX = mAppliedScaleX;
            double previousScaleY = mAppliedScaleY;
            mAppliedScaleX = scaleFactorX;
            mAppliedScaleY = scaleFactorY;

            // Adjust the window around the controls
            if ((!Double.IsInfinity(MinWidth)) && (!Double.IsNaN(MinWidth)))
            {
                MinWidth = MinWidth / previousScaleX * scaleFactorX;
            }
            if ((!Double.IsInfinity(MaxWidth)) && (!Double.IsNaN(MaxWidth)))
            {
                MaxWidth = MaxWidth / previousScaleX * scaleFactorX;
            }
            if ((!Double.IsInfinity(MinHeight)) && (!Double.IsNaN(MinHeight)))
            {
                MinHeight = MinHeight / previousScaleY * scaleFactorY;
            }
            if ((!Double.IsInfinity(MaxHeight)) && (!Double.IsNaN(MaxHeight)))
            {
                MaxHeight = MaxHeight / previousScaleY * scaleFactorY;
            }
        }
        #endregion Public Methods

        #region overrided framework element methods

        protected override IntPtr WndProcHook(IntPtr hwnd, Int32 msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            // Every position-changing message is marked handled here, and then the base hook still
            // runs for F1 and context help.
            if (msg == NativeMethods.WNDPROC_WM_WINDOWPOSCHANGING)
            {
                OnPreviewPositionChange(lParam);
                handled = true;
            }

            // The base hook returns zero whatever it handled, which is the expected result for
            // these messages.
            return base.WndProcHook(hwnd, msg, wParam, lParam, ref handled);
        }

        protected override void OnCloseButtonClicked(EventArgs e)
        {
            base.OnCloseButtonClicked(e);

            Close();    // Since a dialog has no concept of keep alive
                        // clients can modify this behavior by overriding
        }
        #endregion overrided framework element methods

        #region protected Methods

        protected void SetPosition(Point position)
        {
            // The point arrives in device pixels and is divided by the DPI scale to get WPF units.
            // For example, with a scale of 1.5, an X of 300 sets Left to 200.
            double dpiScale = GuiUtils.GetCustomDpiScaleFactor(this);

            Top = position.Y / dpiScale;
            Left = position.X / dpiScale;
        }

        protected virtual void DialogInitializeFirstTime()
        {
            RefreshOpacityValue();

            HasTransparentBackground = UseTransparentBackground;

            // MUC specific windows override this method to set styles and brushes.
        }
        #endregion protected Methods

        #region private Methods
        private bool Has_Context_For_WPF_Encroaching_Border_Defect()
        {
            // The workaround applies only to a borderless, non-transparent window that sizes to
            // its content.
            if ((WindowStyle == WindowStyle.None) && (!AllowsTransparency) && (SizeToContent == SizeToContent.WidthAndHeight))
            {
                return true;
            }
            return false;
        }

        private void WPF_Encroaching_Border_Defect_Workaround()
        {
            // Force a window to correctly refit around its visuals. 

            if (Has_Context_For_WPF_Encroaching_Border_Defect())
            {
                // This should cause the window to correctly refit around its visuals. 
                SizeToContent = SizeToContent.Manual;
                // Switching to Manual and back makes WPF measure the window again, so it refits
                // around its content.
                SizeToContent = SizeToContent.WidthAndHeight;
            }
        }

        private void AcclDialog_ContentRendered(Object sender, EventArgs e)
        {
            WPF_Encroaching_Border_Defect_Workaround();
        }

        /// <summary>
        /// This handler and the ones below that follow the same naming must be attached elsewhere,
        /// since this class does not subscribe them.
        /// </summary>
        void AcclDialog_Closed(object sender, EventArgs e)
        {
            // try to activate our owner, since we are non-modal we want to
            // sure that we "reactivate" our owner and send them to the top
            if (Owner != null)
            {
                Owner.Activate();
            }
        }

        private IntPtr OnPreviewPositionChange(IntPtr lParam)
        {
            Boolean isChanged = false;
            // This is a copy of the structure, so changes only reach Windows through the
            // StructureToPtr call below.
            var pos = (NativeMethods.WindowPosition)Marshal.PtrToStructure(lParam, typeof(NativeMethods.WindowPosition));

            // This matches a pure z-order change, meaning no size, no move, no activation, no show
            // and no frame redraw. It also requires a modeless dialog and the mouse to be outside
            // it, which is the case of being pushed behind by a click elsewhere.
            if ((pos.Flags & NativeMethods.WindowPositionFlags.NoSize) != 0
                   && (pos.Flags & NativeMethods.WindowPositionFlags.NoActivate) != 0
                   && (pos.Flags & NativeMethods.WindowPositionFlags.NoMove) != 0
                   && (pos.Flags & NativeMethods.WindowPositionFlags.ShowWindow) == 0
                   && (pos.Flags & NativeMethods.WindowPositionFlags.NoZorder) == 0
                   && (pos.Flags & NativeMethods.WindowPositionFlags.DrawFrame) == 0
                   && DisplayStyle == DialogDisplayStyle.Modeless
                   && !IsMouseWithinDialogBoundingRect())
            {
                // 170570: In Vista with DWM, pushing a window to the back WILL cause a redraw
                //         for {WindowStyle:Toolwindow || None, AllowsTransparency:false, ResizeMode:CanResize || CanResizeWithGrip}
                //         this covers the current use case for modeless windows in Explorer.
                if (WindowStyle != WindowStyle.None ||
                    AllowsTransparency ||
                    (PlatformManager.Instance.PlatformLevel == Platform.XP || ResizeMode == ResizeMode.CanMinimize || ResizeMode == ResizeMode.NoResize))
                {
                    // The structure is not modified, so writing it back leaves the move unchanged,
                    // and the window still goes behind while it flashes.
                    FlashDialog();

                    isChanged = true;
                }
            }

            if (isChanged)
            {
                Marshal.StructureToPtr(pos, lParam, true);
            }

            return IntPtr.Zero;
        }

        // The method returns true if the mouse is within the 
        // dialog's rectangle area and false otherwise.
        bool IsMouseWithinDialogBoundingRect()
        {
            // These bounds are in the dialog's own coordinates, so the mouse point must be
            // converted with PointFromScreen before the test.
            var dlgRect = VisualTreeHelper.GetDescendantBounds(this);
            var mousePos = System.Windows.Forms.Control.MousePosition;
            var visualSource = PresentationSource.FromVisual(this);
            // PointFromScreen throws when there is no presentation source, so a window that is not
            // shown counts as the mouse being outside it.
            if (visualSource != null)
            {
                var ptPutContext = PointFromScreen(new Point(mousePos.X, mousePos.Y));
                if (!dlgRect.Contains(ptPutContext))
                    return false;
                else
                    return true;
            }
            return false;
        }


        private void DlgLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once, for example after a restyle, so the first-time setup
            // is guarded by this flag.
            if (!_dialogLoadedOnce)
            {
                DialogInitializeFirstTime();
                _dialogLoadedOnce = true;
            }
        }

        // This private, internal method stores the dialog's state before minimizing.
        // The state is minimum and maximum heights, the width and height, and general
        // state of the dialog like sizeToContent, canResize. resizeMode. TitleBarVisibility, etc.
        // The elements of the dialog's state that are saved/restored during minimizing/restoring are
        // minHeight, width, height.
        // This method also calls a method that saves some details about animation state.
        private void SavePreMinimizedState()
        {
            _oldSizeToContent = SizeToContent;
            // SizeToContent is turned off first, so the explicit Height set during the animation
            // is not overridden by content sizing.
            SizeToContent = SizeToContent.Manual;

            _oldMinHeight = MinHeight;
            // MinHeight is cleared so the height can reach zero. Otherwise the minimized height
            // would be clamped.
            MinHeight = 0;

            _oldWidth = Width;
            // Width and Height may be NaN while the window sizes to content, so they are fixed to
            // the rendered size and their originals kept for restore.
            Width = ActualWidth;

            _oldHeight = Height;
            Height = ActualHeight;

            _minimizeAnimation.From = ActualHeight;
            _restoreAnimation.To = ActualHeight;

        }

        // This is the reverse of SavePreMinimizedState.  It restores the values that were saved during
        // the minimize operation.
        private void RestorePreMinimizedState()
        {
            // SizeToContent is restored before Width and Height. If content sizing is on, WPF
            // recomputes the size anyway.
            SizeToContent = _oldSizeToContent;

            Width = _oldWidth;
            Height = _oldHeight;

            MinHeight = _oldMinHeight;
        }

        // Handler for the MinimizeButton's Click event. Either restores a minimized window or
        // else minimizes the window.
        private void MinimizeButtonClick(Object sender, RoutedEventArgs e)
        {
            // Clicks made while an animation is running are ignored, so the saved state is not
            // overwritten halfway through.
            if (_restoreAnimationRunning || _minAnimationRunning)
                return;

            if (IsMinimized) // If the dialog has already been minimized
            {
                if (AnimateDialogMinimizeAndRestore)
                {
                    _restoreAnimationRunning = true;
                    // The animation holds the Height value until it is removed, so
                    // RestorePreMinimizedState cannot set Height while this animation is still
                    // applied.
                    BeginAnimation(HeightProperty, _restoreAnimation);
                }
                else
                {
                    RestorePreMinimizedState();
                    IsMinimized = false;
                }
            }
            else
            {
                SavePreMinimizedState();

                if (AnimateDialogMinimizeAndRestore)
                {
                    _minAnimationRunning = true;
                    BeginAnimation(HeightProperty, _minimizeAnimation);
                }
                else
                {
                    SetMinimizedState();
                    IsMinimized = true;
                }
            }
        }

        // This event handler cleans up after the dialog is restored.
        void RestoreAnimationCompleted(Object sender, EventArgs e)
        {
            RestorePreMinimizedState();
            _restoreAnimationRunning = false;
            IsMinimized = false;
        }

        // This event handler cleans up after the dialog shrinks to its minimized height.
        private void SetMinimizedState()
        {
            // A height of zero is limited by the window's minimum track size, so the window keeps
            // at least its frame height.
            Height = _minimizedDlgHeight;
        }

        private void mMinimizeAnimation_Completed(object sender, EventArgs e)
        {
            SetMinimizedState();
            _minAnimationRunning = false;
            IsMinimized = true;
        }

        private void CreateFlashDlgStoryboard()
        {
            // This method sets up the flash-dialog animation. The highlight border is defined in the
            // style's control template. Here, we just find the element defined in the control template and animate it,
            // with some specified settings.

            DoubleAnimation FlashAnimation;

            // Each fade lasts a fifth of the total time. For example, 300 ms divided by 5 gives 60
            // ms per fade.
            FlashAnimation = new DoubleAnimation(0.0, 1.0, TimeSpan.FromMilliseconds(FLASH_DLG_ANIMATION_DURATION_MS / 5));
            FlashAnimation.AutoReverse = true;
            // Each repeat fades up and back down, so 5 repeats take 5 × 2 × 60 ms, or 600 ms in
            // all.
            FlashAnimation.RepeatBehavior = new RepeatBehavior(5); // 5 times
            FlashAnimation.AccelerationRatio = 0.5;
            FlashAnimation.DecelerationRatio = 0.5;
            // mHighlightBorder may be null when the template has no HighlightBorder. In that case
            // the storyboard has no target when it begins.
            Storyboard.SetTarget(FlashAnimation, mHighlightBorder);
            Storyboard.SetTargetProperty(FlashAnimation, new PropertyPath(Border.OpacityProperty));
            mFlashTitleBarStoryboard.Children.Clear();
            mFlashTitleBarStoryboard.Children.Add(FlashAnimation);
            mFlashTitleBarStoryboard.Completed -= mFlashTitleBarStoryboard_Completed;
            mFlashTitleBarStoryboard.Completed += mFlashTitleBarStoryboard_Completed;
        }

        private void mFlashTitleBarStoryboard_Completed(object sender, EventArgs e)
        {
            mFlashTitleBarStoryboardRunning = false;
        }
        #endregion private Methods
    }
}
