using System;
using System.Windows;
using System.Windows.Media;

namespace Keysight.ModularInstruments.Common.Sfp.ccl.Common
{
    /// <summary>
    /// Window twin of AcclNavigationDialog, the base of every dialog. It shares that class's
    /// process-wide scale and rotate transform, applies it to the template's OuterGrid, and
    /// closes on its close button.
    /// </summary>
    public class AcclDialog : AcclWindowBase
    {
        public AcclDialog()
        {
            if (TryFindResource("AcclDefaultDialogStyle") is Style)
            {
                SetResourceReference(StyleProperty, "AcclDefaultDialogStyle");
            }
            else if (TryFindResource("AcclBaseDialogStyle") is Style)
            {
                SetResourceReference(StyleProperty, "AcclBaseDialogStyle");
            }
        }

        public static TransformGroup GlobalTransformGroup
        {
            get { return AcclNavigationDialog.GlobalTransformGroup; }
        }

        /// <summary>
        /// Shows the dialog and waits for it, as AcclNavigationDialog's twin does; this dialog
        /// has no flashing highlight, so modal and modeless display look the same.
        /// </summary>
        public Nullable<Boolean> ShowDialogNonModal()
        {
            return ShowDialog();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var root = Template.FindName("OuterGrid", this) as FrameworkElement;
            if (root != null)
            {
                root.LayoutTransform = GlobalTransformGroup;
            }
        }

        protected override void OnCloseButtonClicked(EventArgs e)
        {
            base.OnCloseButtonClicked(e);
            Close();
        }
    }
}
