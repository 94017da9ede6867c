/*
 * Builds Silverlight lines, rectangles and text blocks placed by absolute rectangles inside a
 * parent, for calendar layouts drawn in code. Each line is shifted by half its stroke thickness so
 * the stroke lies inside the rectangle edge instead of straddling it, and DrawRectangle joins four
 * such lines into an outline. CreateTextBlock measures the text straight away, moves and resizes
 * the block to match the requested alignment, and clips it to the original area when the text is
 * larger. CalculateTextSize uses CreateTextBlock only to measure text. AdjustFrameworkElement
 * places elements with top-left alignment plus a margin, so the parent has to honour margins.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace FenvaVo.Silverlight.Planner
{
    class CalendarInternals
    {
        /// <summary>
        /// Each side stops one thickness short and starts at the corner where the previous side
        /// ended, so every corner is covered by exactly one stroke. For example, a 100x50 rectangle
        /// with thickness 2 gets horizontal sides of 98 and vertical sides of 48.
        /// </summary>
        internal static void DrawRectangle(Rect rect, UIElementCollection children, Brush brush, double thickness = 1.0)
        {
            var dx = rect.Width - thickness;
            var dy = rect.Height - thickness;

            children.Add(CreateHorzLine1(new Point(rect.Left, rect.Top), dx, brush, thickness));    // Top line
            children.Add(CreateVertLine2(new Point(rect.Right, rect.Top), dy, brush, thickness));    // Right line
            children.Add(CreateHorzLine2(new Point(rect.Right, rect.Bottom), -dx, brush, thickness));  // Bottom line
            children.Add(CreateVertLine1(new Point(rect.Left, rect.Bottom), -dy, brush, thickness));  // Left line
        }

        internal static Line CreateLine(Brush brush, double thickness = 1.0)
        {
            Line line = new Line();
            line.Stroke = brush;
            line.StrokeThickness = thickness;
            return line;
        }

        internal static Line CreateLine(double X1, double Y1, double X2, double Y2, Brush brush, double thickness = 1.0)
        {
            Line line = CreateLine(brush, thickness);

            line.X1 = X1;
            line.Y1 = Y1;
            line.X2 = X2;
            line.Y2 = Y2;

            return line;
        }

        /// <summary>
        /// Moves the line down by half the thickness, for a top edge; CreateHorzLine2 moves it up,
        /// for a bottom edge. A negative width draws toward the left.
        /// </summary>
        internal static Line CreateHorzLine1(Point point, double width, Brush brush, double thickness = 1.0)
        {
            var offsetY = thickness / 2;

            return CreateLine(point.X, point.Y + offsetY, point.X + width, point.Y + offsetY,
                              brush, thickness);
        }

        internal static Line CreateHorzLine2(Point point, double width, Brush brush, double thickness = 1.0)
        {
            var offsetY = thickness / 2;

            return CreateLine(point.X, point.Y - offsetY, point.X + width, point.Y - offsetY,
                              brush, thickness);
        }

        /// <summary>
        /// Moves the line right by half the thickness, for a left edge; CreateVertLine2 moves it
        /// left, for a right edge. A negative height draws upward.
        /// </summary>
        internal static Line CreateVertLine1(Point point, double height, Brush brush, double thickness = 1.0)
        {
            var offsetX = thickness / 2;

            return CreateLine(point.X + offsetX, point.Y, point.X + offsetX, point.Y + height,
                              brush, thickness);
        }

        internal static Line CreateVertLine2(Point point, double height, Brush brush, double thickness = 1.0)
        {
            var offsetX = thickness / 2;

            return CreateLine(point.X - offsetX, point.Y, point.X - offsetX, point.Y + height,
                              brush, thickness);
        }

        internal static Rectangle CreateRectangle(Rect rect)
        {
            Rectangle rectangle = new Rectangle();

            AdjustFrameworkElement(rectangle, rect);

            return rectangle;
        }

        /// <summary>
        /// The alignment argument is applied by repositioning the block around the text rather than
        /// through TextAlignment, which stays Left so the block is exactly as wide as its text.
        /// </summary>
        internal static TextBlock CreateTextBlock(Rect rect, string text,
            DORVANEXControlFont font, TextAlignment textAligment, bool centerVertically)
        {
            TextBlock tb = new TextBlock();

            tb.FontFamily = font.FontFamily;
            tb.FontSize = font.FontSize;
            tb.FontStretch = font.FontStretch;
            tb.FontStyle = font.FontStyle;
            tb.FontWeight = font.FontWeight;

            tb.Text = text;
            tb.TextAlignment = TextAlignment.Left;
            tb.TextWrapping = TextWrapping.NoWrap;
            // Silverlight sizes a text block as soon as its text is set; WPF does it in a layout pass.
            tb.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            // Arranging at the desired size fills ActualWidth and ActualHeight, which the
            // positioning below reads.
            tb.Arrange(new Rect(tb.DesiredSize));

            // oldRect keeps the requested size at origin 0,0. Later it becomes the clip in the
            // block's own coordinates.
            Rect oldRect = rect;
            Rect rectEx = new Rect(0, 0, tb.ActualWidth, tb.ActualHeight);

            oldRect.X = 0;
            oldRect.Y = 0;

            // For left alignment, X stays the same and only the width changes to the text width.
            if (textAligment == TextAlignment.Left)
                rect.Width = rectEx.Width;
            else if (textAligment == TextAlignment.Center)
            {
                // Centring example: for a rect at X=10 with width 100 and text 60 wide, oldRect.X
                // = -20, so the block moves to X=30 with width 60. For text 140 wide, oldRect.X =
                // 20, so the block moves to X=-10 with width 140.
                oldRect.X = (rectEx.Width - rect.Width) / 2;
                rect.X -= oldRect.X;
                rect.Width = rectEx.Width;
            }
            else if (textAligment == TextAlignment.Right)
            {
                // Lines up the right edges: for a rect at X=10 with width 100 and text 60 wide,
                // the block moves to X=50.
                oldRect.X = rectEx.Width - rect.Width;
                rect.X -= oldRect.X;
                rect.Width = rectEx.Width;
            }

            if (centerVertically)
            {
                // Uses the same arithmetic as horizontal centring, applied to heights.
                oldRect.Y = (rectEx.Height - rect.Height) / 2;
                rect.Y -= oldRect.Y;
                rect.Height = rectEx.Height;
            }

            AdjustFrameworkElement(tb, rect);

            // Clips only when the text overflows the requested size. Because oldRect is relative
            // to the block, only the original area stays visible: in the 140-wide example, the
            // clip at X=20 with width 100 shows the screen span from 10 to 110.
            if (rect.Width > oldRect.Width || rect.Height > oldRect.Height)
                tb.Clip = new RectangleGeometry() { Rect = oldRect };

            return tb;
        }

        /// <summary>
        /// A null element is ignored. The margin is written only when the offset is non-zero, so an
        /// element placed at 0,0 keeps whatever margin it already had.
        /// </summary>
        internal static void AdjustFrameworkElement(FrameworkElement element,
            Rect rect)
        {
            if (element == null)
                return;

            element.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            element.VerticalAlignment = System.Windows.VerticalAlignment.Top;

            if (rect.Left != 0.0 || rect.Top != 0.0)
                element.Margin = new Thickness(rect.Left, rect.Top, 0, 0);

            element.Width = rect.Width;
            element.Height = rect.Height;
        }

        /// <summary>
        /// Passes a 1x1 rect with left alignment and no vertical centring. The block's position and
        /// clip are thrown away, and only its ActualWidth and ActualHeight are returned.
        /// </summary>
        internal static Size CalculateTextSize(string text, DORVANEXControlFont font)
        {
            var rect = new Rect(0, 0, 1, 1);
            var tb = CreateTextBlock(rect, text, font, TextAlignment.Left, false);

            return new Size(tb.ActualWidth, tb.ActualHeight);
        }
    }
}
