using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Keysight.ModularInstruments.Common.Sfp.Controls.FileInputControl
{
    /// <summary>
    /// This class implements a gesture where a single left mouse single-click, a
    /// pause, and then a second left mouse single-click starts an edit action.
    /// </summary>
    public class InPlaceEditGesture
    {
        private readonly UIElement mTarget;
        private readonly Action mOnEditGesture;

        private DispatcherTimer mDoubleClickExpirationTimer;
        private bool mIsSelectedAtPreviewMouseDown;
        private bool mIsSelectedAtMouseDown;

        [DllImport("user32.dll")]
        private static extern UInt32 GetDoubleClickTime();

        public InPlaceEditGesture(UIElement target, Action onEditGesture)
        {
            mTarget = target;
            mOnEditGesture = onEditGesture;

            target.PreviewMouseLeftButtonDown += TargetPreviewMouseLeftButtonDown;
            target.MouseLeftButtonDown += TargetMouseLeftButtonDown;
            target.MouseLeftButtonUp += TargetMouseLeftButtonUp;
            target.MouseLeave += TargetMouseLeave;
        }

        private void ClearGestureState()
        {
            mIsSelectedAtPreviewMouseDown = false;
            mIsSelectedAtMouseDown = false;

            if (mDoubleClickExpirationTimer != null)
            {
                mDoubleClickExpirationTimer.Stop();
                mDoubleClickExpirationTimer = null;
            }
        }

        private void TargetPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Set only when an earlier single click on the target is still remembered.
            mIsSelectedAtPreviewMouseDown = mIsSelectedAtMouseDown;
        }

        /// <summary>
        /// Preview sets its flag on every press, so this handler decides whether the press counts
        /// as a single click.
        /// </summary>
        private void TargetMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Normally a MouseLeftButtonDown event will be handled as ClickCount == 1.  However,
            // if the user performs a "triple" click on the target, the event will be handled more
            // than once with ClickCount == 3 on the last one.  So test for this here.
            if (e.ClickCount == 1)
            {
                mIsSelectedAtMouseDown = true;
            }
            else
            {
                // Note that ClickCount == 3 has basically the same effect as pausing for a timer
                // to expire (i.e. both mean the "double-click" is not allowed), so we'll just use
                // the same code path here to clear our gesture state.
                ClearGestureState();
            }
        }

        private void TargetMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The timer is only created on a second single click that follows an earlier one; a
            // double-click inside the interval clears both flags before the timer fires.
            if (mIsSelectedAtPreviewMouseDown && mIsSelectedAtMouseDown)
            {
                // Waits one system double-click interval so a quick double-click arrives as
                // ClickCount 2 and clears the state instead of starting an edit.
                mDoubleClickExpirationTimer = new DispatcherTimer(
                    TimeSpan.FromMilliseconds(GetDoubleClickTime()),
                    DispatcherPriority.Normal,
                    DoubleClickExpirationTimer_EventHandler,
                    mTarget.Dispatcher);
            }
        }

        private void TargetMouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving before the first click completes drops the half-made gesture; once the timer
            // is running, leaving does not cancel it.
            if (mDoubleClickExpirationTimer == null)
            {
                ClearGestureState();
            }
        }

        private void DoubleClickExpirationTimer_EventHandler(object sender, EventArgs e)
        {
            // Captured before ClearGestureState resets the flags.
            var isTargetSelectedAndGestureReady = mIsSelectedAtPreviewMouseDown && mIsSelectedAtMouseDown;
            // Clearing stops the timer, so it fires only once per gesture.
            ClearGestureState();

            if (isTargetSelectedAndGestureReady)
            {
                mOnEditGesture.Invoke();
            }
        }
    }
}
