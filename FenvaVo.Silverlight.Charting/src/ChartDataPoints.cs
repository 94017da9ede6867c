using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Linq;
using FenvaVo.Silverlight.Common;

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// Represents data point rendered by a single shape (i.e. line data point).
    /// </summary>
    public class ChartDataPointLine : ShapeUIElement
    {
        /// <summary>
        /// Creates a new shape of the inherited class.
        /// </summary>
        protected override void OnCreateShape() { _shape = new Path(); }
        /// <summary>
        /// Gets the index of the ZIndex for the owned shape.
        /// </summary>
        public override int GetZIndex() { return PlotArea.SERIES_SHAPE_LAYER; }
    }

    /// <summary>
    /// Represents data point rendered by a single shape (i.e. column data point).
    /// </summary>
    public class ChartDataPointColumn : ShapeUIElement
    {
        /// <summary>
        /// Creates a new shape of the inherited class.
        /// </summary>
        protected override void OnCreateShape() { _shape = new Path(); }
        /// <summary>
        /// Gets the index of the ZIndex for the owned shape.
        /// </summary>
        public override int GetZIndex() { return PlotArea.SERIES_SHAPE_LAYER; }
    }

    /// <summary>
    /// Represents data point rendered by a single shape (i.e. area data point).
    /// </summary>
    public class ChartDataPointArea : ShapeUIElement
    {
        /// <summary>
        /// Creates a new shape of the inherited class.
        /// </summary>
        protected override void OnCreateShape() { _shape = new Path(); }
        /// <summary>
        /// Gets the index of the ZIndex for the owned shape.
        /// </summary>
        public override int GetZIndex() { return PlotArea.SERIES_SHAPE_LAYER; }
    }

    /// <summary>
    /// Represents base statistics calculations for pie or pyramid data.
    /// </summary>
    public class BaseStatisticsData
    {
        /// <summary>
        /// Percentage of the data point height with respect to all others.
        /// </summary>
        public Double Percentage;
        /// <summary>
        /// Custom data label value to be shown instead of the generated one.
        /// </summary>
        public String CustomText;
    }

    /// <summary>
    /// Represents data for pie data point drawing.
    /// </summary>
    public class PieData : BaseStatisticsData
    {
        ///<summary>
        ///Rotation angle of the start of the sector in radians.
        ///</summary>
        public double StartAngle;
        ///<summary>
        ///Rotation angle of the end of the sector in radians.
        ///</summary>
        public double EndAngle;
        ///<summary>
        ///The distance of an ellipse from its foci measured along the horizontal diameter.
        ///</summary>
        public double RadiusX;
        ///<summary>
        ///The distance of an ellipse from its foci measured along the vertical diameter.
        ///</summary>
        public double RadiusY;
        /// <summary>
        /// Exploded value (shift from the middle).
        /// </summary>
        public double Explosion;
        /// <summary>
        /// Exploded center of the sector.
        /// </summary>
        public Point ExplodedCenter;
    }

    /// <summary>
    /// Represents data point rendered by a single shape (i.e. pie data point).
    /// </summary>
    public class ChartDataPointPie : ShapeUIElement
    {
        /// <summary>
        /// Created once in the constructor and returned by reference, so callers fill in and read
        /// the same instance.
        /// </summary>
        private PieData _data;

        /// <summary>
        /// Gets calculated pie data.
        /// </summary>
        public PieData GetData() { return _data; }
        /// <summary>
        /// Gets the index of the ZIndex for the owned shape.
        /// </summary>
        public override int GetZIndex() { return PlotArea.SERIES_SHAPE_LAYER; }

        /// <summary>
        /// Creates a new instance of the ChartDataPointPie.
        /// </summary>
        public ChartDataPointPie()
            : base()
        {
            _data = new PieData();
        }

        /// <summary>
        /// Creates a new shape of the inherited class.
        /// </summary>
        protected override void OnCreateShape() { _shape = new Path(); }
    }

    /// <summary>
    /// Represents base statistics calculations for pyramid data.
    /// </summary>
    public class PyramidData : BaseStatisticsData
    {
        ///<summary>
        ///Height of the segment.
        ///</summary>
        public double Height;

        /// <summary>
        /// Offset of the segment with respect to the median vertical.
        /// </summary>
        public double Offset;
    }


    /// <summary>
    /// Represents data point rendered by a single shape (i.e. pyramid data point).
    /// </summary>
    public class ChartDataPointPyramid : MultiShapeUIElement
    {
        /// <summary>
        /// Created once in the constructor; GetData exposes the same instance for the pyramid
        /// layout to fill in.
        /// </summary>
        private PyramidData _data;

        /// <summary>
        /// Creates a new instance of the ChartDataPointPyramid.
        /// </summary>
        public ChartDataPointPyramid()
            : base()
        {
            // Shapes start empty; until some are added, theming falls through to the base class.
            _shapes = new Collection<Shape>();
            _data = new PyramidData();
        }

        /// <summary>
        /// When there are more than three shapes, the first three keep their own fill; the others
        /// get the series fill darkened by 0.2 per slice, each on a separate copy.
        /// </summary>
        public override void ApplyThemeColors(Brush fill, Brush stroke)
        {
            if (_shapes.Count > 0)
            {
                Brush sliceBrush = fill;
                // For example, with 5 shapes, shapes 0 to 2 are untouched, shape 3 gets the fill
                // itself and shape 4 a copy darkened once.
                int startFrom = _shapes.Count > 3 ? 3 : 0;
                for (int i = 0; i < _shapes.Count; i++)
                {
                    var shape = _shapes[i];
                    shape.Stroke = stroke;
                    if (i > startFrom)
                        ColorEx.MakeDarker(ref sliceBrush, 0.2);

                    if (i >= startFrom)
                    {
                        shape.Fill = sliceBrush;
                        // A clone is taken after assignment so later darkening does not change the
                        // slice already filled.
                        sliceBrush = ColorTheme.CloneBrush(sliceBrush);
                    }
                }
            }
            else
                base.ApplyThemeColors(fill, stroke);
        }

        /// <summary>
        /// Gets calculated pyramid data.
        /// </summary>
        public PyramidData GetData() { return _data; }
        /// <summary>
        /// Gets the index of the ZIndex for the owned shape.
        /// </summary>
        public override int GetZIndex() { return PlotArea.SERIES_SHAPE_LAYER; }
    }

    /// <summary>
    /// Represents data point rendered by a single shape (i.e. stock data point).
    /// </summary>
    public class ChartDataPointStock : ShapeUIElement
    {
        /// <summary>
        /// Creates a new shape of the inherited class.
        /// </summary>
        protected override void OnCreateShape() { _shape = new Path(); }
        /// <summary>
        /// Gets the index of the ZIndex for the owned shape.
        /// </summary>
        public override int GetZIndex() { return PlotArea.SERIES_SHAPE_LAYER; }
    }
}
