/*
 * Draws a vector logo: a stroked wave followed by bold 20-unit Arial text. Both parts are scaled
 * from the text's measured height, so they stay in proportion. Measuring and rendering build the
 * same text, so the size reported for layout matches what is drawn.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace Keysight.ModularInstruments.Common.Sfp.Controls.DynamicVectorImages
{
    /// <summary>
    /// The company logo drawn as vectors, so it stays sharp at any scale: a red wave mark
    /// followed by the company name.
    /// </summary>
    public class KeysightLogoImage : FrameworkElement
    {
        /// <summary>
        /// One static brush is shared by every instance.
        /// </summary>
        private static readonly Brush LogoBrush = new SolidColorBrush(Color.FromRgb(0xE9, 0x00, 0x29));

        private FormattedText CompanyName()
        {
            return new FormattedText("KEYSIGHT", CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                new Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), 20, Brushes.Black);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            FormattedText name = CompanyName();
            // The width is 1.5 text heights for the mark plus the text width. With a text height
            // of 20, the text starts 30 units in.
            return new Size(name.Height * 1.5 + name.Width, name.Height);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            FormattedText name = CompanyName();
            double h = name.Height;
            var wave = new StreamGeometry();
            using (StreamGeometryContext context = wave.Open())
            {
                context.BeginFigure(new Point(0, h * 0.8), false, false);
                // Two cubic curves make one hump: the first rises from 0.8h to 0.1h at x = 0.6h,
                // and the second falls back to 0.8h at x = 1.2h.
                context.BezierTo(new Point(h * 0.4, h * 0.8), new Point(h * 0.4, h * 0.1), new Point(h * 0.6, h * 0.1), true, true);
                context.BezierTo(new Point(h * 0.8, h * 0.1), new Point(h * 0.8, h * 0.8), new Point(h * 1.2, h * 0.8), true, true);
            }
            // The fill is null, so only the stroke, 0.15h wide, is drawn.
            drawingContext.DrawGeometry(null, new Pen(LogoBrush, h * 0.15), wave);
            // Starting the text at 1.5h leaves a 0.3h gap after the wave ends at 1.2h.
            drawingContext.DrawText(name, new Point(h * 1.5, 0));
        }
    }
}
