/*
 * Draws eight dots on a circle with opacity rising from dot to dot. A render transform, animated
 * from 0 to 360 degrees each second and repeating forever, spins the whole element about its
 * centre.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Keysight.ModularInstruments.Common.Sfp.ControlsSupport
{
    /// <summary>
    /// Busy indicator: a ring of dots fading round, turning once a second while it is shown.
    /// </summary>
    public class Rotator : FrameworkElement
    {
        private const int Dots = 8;
        private const double Size = 32.0;

        public Rotator()
        {
            // The centre (16, 16) matches the 32 by 32 size returned by MeasureOverride, so the
            // ring turns in place.
            var rotation = new RotateTransform(0.0, Size / 2, Size / 2);
            RenderTransform = rotation;
            rotation.BeginAnimation(RotateTransform.AngleProperty,
                new DoubleAnimation(0.0, 360.0, new Duration(TimeSpan.FromSeconds(1))) { RepeatBehavior = RepeatBehavior.Forever });
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            return new Size(Size, Size);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Falls back to the system highlight brush when the resource is absent or is not a
            // Brush.
            Brush brush = TryFindResource("AcclHighlightBrush") as Brush ?? SystemColors.HighlightBrush;
            // A radius of 12 leaves room for the 3-unit dots inside the 32-unit box.
            double radius = Size / 2 - 4;
            for (int i = 0; i < Dots; i++)
            {
                double angle = 2 * Math.PI * i / Dots;
                // Dot i gets opacity (i+1)/8, from 0.125 up to 1.0; Pop restores it before the
                // next dot.
                drawingContext.PushOpacity((i + 1.0) / Dots);
                drawingContext.DrawEllipse(brush, null, new Point(Size / 2 + radius * Math.Cos(angle), Size / 2 + radius * Math.Sin(angle)), 3, 3);
                drawingContext.Pop();
            }
        }
    }
}
