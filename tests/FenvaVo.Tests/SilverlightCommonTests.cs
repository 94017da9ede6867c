using System;
using System.Collections.ObjectModel;
using System.Windows;
using FenvaVo.Silverlight.Common;
using Xunit;

namespace FenvaVo.Tests
{
    // MathUtils of Silverlight Common needs only WindowsBase (Point, Rect), which Mono has; App,
    // DORVANEXPopup and PathFigureEx need PresentationCore/PresentationFramework, which it lacks.
    public class SilverlightCommonTests
    {
        [Fact]
        public void RoundingAndAnglesFollowTheirRules()
        {
            // Halves round toward positive infinity: 2.5 gives 3 but -2.5 gives -2.
            Assert.Equal(3, MathUtils.dorvanex_round(2.5));
            Assert.Equal(-2, MathUtils.dorvanex_round(-2.5));
            Assert.Equal(-3, MathUtils.dorvanex_round(-2.7));

            // Whole turns are added or taken away: -370 + 720 = 350, 725 - 720 = 5.
            Assert.Equal(350, MathUtils.dorvanex_normalize_deg(-370));
            Assert.Equal(5, MathUtils.dorvanex_normalize_deg(725));
            Assert.Equal(2 * Math.PI - 7 + 2 * Math.PI, MathUtils.dorvanex_normalize_rad(-7), 12);

            // A point straight to the left gives exactly -π, not π.
            Assert.Equal(-Math.PI, MathUtils.dorvanex_angle(new Point(5, 5), new Point(1, 5)));
            Assert.Equal(Math.PI / 2, MathUtils.dorvanex_angle(new Point(0, 10), new Point(0, 0), true), 12);
            // The fraction is cut off rather than rounded: 12.9 gives 12.
            Assert.Equal(12, MathUtils.dorvanex_clamp_to_byte(12.9));
        }

        [Fact]
        public void InflatingPastTheSizeGivesAnEmptyRect()
        {
            // The width 10 - 2 × 6 = -2 is held at 0, x moves to 16, and the height grows to 50
            // with y at 5.
            Rect rect = MathUtils.dorvanex_inflate_rect(new Rect(10, 10, 10, 40), -6, 5);
            Assert.Equal(new Rect(16, 5, 0, 50), rect);
            Assert.True(MathUtils.dorvanex_rect_is_empty(rect));
            // A point on the right edge counts as inside.
            Assert.True(MathUtils.dorvanex_pt_in_rect(new Rect(0, 0, 10, 10), new Point(10, 0)));
        }

        [Fact]
        public void SplinePassesThroughThePointsWithCatmullRomControls()
        {
            Collection<Point> input = new Collection<Point> { new Point(0, 0), new Point(10, 0), new Point(10, 10), new Point(0, 10) };
            Collection<Point> output = new Collection<Point>();

            MathUtils.CreateSplinePoints(input, ref output, false, SplineType.Cardinal);

            // Four points make three spans, each adding two control points and an end point, after
            // the start point.
            Assert.Equal(1 + 3 * 3, output.Count);
            Assert.Equal(input[0], output[0]);
            Assert.Equal(input[3], output[9]);
            // Second span: first control at p1 + (p2 - p0) / 6, second at p2 - (p3 - p1) / 6.
            Assert.Equal(new Point(10 + 10 / 6.0, 10 / 6.0), output[4]);
            Assert.Equal(new Point(10 + 10 / 6.0, 10 - 10 / 6.0), output[5]);

            // Fewer than three points leave the output as it was.
            MathUtils.CreateSplinePoints(new Collection<Point> { new Point(1, 1), new Point(2, 2) }, ref output, false, SplineType.Bezier);
            Assert.Equal(10, output.Count);
        }
    }
}
