using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace FenvaVo.Silverlight.Gauges
{
    /// <summary>
    /// One character cell of a LED indicator: a template of segments (in template units) and the
    /// segments each character lights.
    /// </summary>
    internal abstract class LedIndicatorCell
    {
        protected Collection<LedIndicatorSegment> _segments = new Collection<LedIndicatorSegment>();
        protected LedIndicatorSegment _point;

        /// <summary>
        /// Indexes into _segments of the segments lit for a character; none for an unknown one.
        /// </summary>
        protected abstract IEnumerable<Int32> GetSegments(Char symbol);

        /// <summary>
        /// Bounds of the whole template, decimal point included.
        /// </summary>
        public Rect Bounds
        {
            get
            {
                Rect bounds = _point.Bounds;
                foreach (LedIndicatorSegment segment in _segments)
                {
                    bounds.Union(segment.Bounds);
                }
                return bounds;
            }
        }

        /// <summary>
        /// Path of the symbol's segments (all of them when allSegments is set) plus the decimal
        /// point, scaled to rect's width. It is centred in its panel and moved by a left margin of
        /// rect.X, which shifts it by half that much (the caller steps cells by twice their width).
        /// </summary>
        internal UIElement CreateCell(Rect rect, Char symbol, Boolean showDecimalPoint, Boolean allSegments)
        {
            Rect template = Bounds;
            Double scale = rect.Width / template.Width;

            PathGeometry geometry = new PathGeometry();
            foreach (Int32 i in allSegments ? Enumerable.Range(0, _segments.Count) : GetSegments(symbol))
            {
                geometry.Figures.Add(_segments[i].CreateFigure(scale));
            }
            if (showDecimalPoint)
            {
                geometry.Figures.Add(_point.CreateFigure(scale));
            }

            return new Path
            {
                Data = geometry,
                Width = template.Right * scale,
                Height = template.Bottom * scale,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(rect.X, 0, 0, 0)
            };
        }

        protected void AddSegment(params Double[] coordinates)
        {
            _segments.Add(CreateSegment(coordinates));
        }

        protected static LedIndicatorSegment CreateSegment(params Double[] coordinates)
        {
            LedIndicatorSegment segment = new LedIndicatorSegment();
            for (Int32 i = 0; i + 1 < coordinates.Length; i += 2)
            {
                segment.Points.Add(new Point(coordinates[i], coordinates[i + 1]));
            }
            return segment;
        }
    }

    /// <summary>
    /// Seven-segment cell with a decimal point: segments a (top), b, c (right), d (bottom), e, f
    /// (left) and g (middle), 10 by 18 units, the point to the right of d.
    /// </summary>
    internal class LedIndicatorCell8 : LedIndicatorCell
    {
        private static readonly Dictionary<Char, String> _symbols = new Dictionary<Char, String>
        {
            { '0', "abcdef" }, { '1', "bc" }, { '2', "abdeg" }, { '3', "abcdg" }, { '4', "bcfg" },
            { '5', "acdfg" }, { '6', "acdefg" }, { '7', "abc" }, { '8', "abcdefg" }, { '9', "abcdfg" },
            { '-', "g" }
        };

        public LedIndicatorCell8()
        {
            AddSegment(1, 0, 9, 0, 8, 2, 2, 2);                 // a
            AddSegment(10, 1, 10, 8.5, 8, 7.5, 8, 2);           // b
            AddSegment(10, 9.5, 10, 17, 8, 16, 8, 10.5);        // c
            AddSegment(2, 16, 8, 16, 9, 18, 1, 18);             // d
            AddSegment(0, 9.5, 2, 10.5, 2, 16, 0, 17);          // e
            AddSegment(0, 1, 2, 2, 2, 7.5, 0, 8.5);             // f
            AddSegment(1, 9, 2, 8, 8, 8, 9, 9, 8, 10, 2, 10);   // g
            _point = CreateSegment(11, 16, 13, 16, 13, 18, 11, 18);
        }

        protected override IEnumerable<Int32> GetSegments(Char symbol)
        {
            String segments;
            if (_symbols.TryGetValue(symbol, out segments))
            {
                foreach (Char c in segments)
                {
                    yield return c - 'a';
                }
            }
        }
    }
}
