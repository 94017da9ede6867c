using System;
using System.Windows;
using System.Windows.Media;

namespace FenvaVo.Silverlight.Common
{
    /// <summary>
    /// Named colours as 0xRRGGBB values; None (also Empty) stands for no colour.
    /// </summary>
    public enum ColorsEx
    {
        None = -1,
        Empty = None,
        AntiqueWhite = 0xFAEBD7,
        Black = 0x000000,
        Brown = 0xA52A2A,
        BurlyWood = 0xDEB887,
        CadetBlue = 0x5F9EA0,
        CornflowerBlue = 0x6495ED,
        Crimson = 0xDC143C,
        DarkGoldenrod = 0xB8860B,
        DarkGray = 0xA9A9A9,
        DarkGreen = 0x006400,
        DarkKhaki = 0xBDB76B,
        DarkOliveGreen = 0x556B2F,
        DarkRed = 0x8B0000,
        DarkSeaGreen = 0x8FBC8F,
        DarkSlateGray = 0x2F4F4F,
        DeepSkyBlue = 0x00BFFF,
        DimGray = 0x696969,
        FloralWhite = 0xFFFAF0,
        Gray = 0x808080,
        IndianRed = 0xCD5C5C,
        LightGoldenrodYellow = 0xFAFAD2,
        LightGray = 0xD3D3D3,
        LightSteelBlue = 0xB0C4DE,
        Lime = 0x00FF00,
        Maroon = 0x800000,
        PaleGoldenrod = 0xEEE8AA,
        PaleGreen = 0x98FB98,
        Peru = 0xCD853F,
        RoyalBlue = 0x4169E1,
        SaddleBrown = 0x8B4513,
        Silver = 0xC0C0C0,
        SlateGray = 0x708090,
        SteelBlue = 0x4682B4,
        Wheat = 0xF5DEB3,
        White = 0xFFFFFF,
        WhiteSmoke = 0xF5F5F5
    }

    /// <summary>
    /// Layout of a brush made by ColorEx.CreateBrush. A linear gradient runs from the first colour at its start to
    /// the last at its end, a radial one from the first colour at its origin to the last at its rim. The charting
    /// SeriesGradientType repeats the members up to BottomToTop after its Default in this order (mapped by
    /// position), so new members go after them.
    /// </summary>
    public enum GradientType
    {
        NoGradient,               // one solid colour
        HorizontalRectGradient,   // left to right
        VerticalRectGradient,     // top to bottom
        VerticalCylinderGradient, // left to right, the last colour along the middle and the first at both sides
        RadialRectGradient,       // from the centre
        PieDoughnutGradient,      // from the centre
        BottomToTop,              // bottom to top
        TopRight,                 // top right to bottom left
        ToRight,                  // top left to bottom right
        GradientRadialBottom,     // from the middle of the bottom edge
        Horizontal = HorizontalRectGradient,
        Vertical = VerticalRectGradient,
        Radial = RadialRectGradient,
        ToLeft = TopRight
    }

    /// <summary>
    /// Builds colours and brushes and makes colours and brushes lighter, darker or paler.
    /// </summary>
    public static class ColorEx
    {
        /// <summary>
        /// Colour of an 0xRRGGBB value with the given alpha.
        /// </summary>
        public static Color color_from_hex(Int32 hex, byte alpha = 0xFF)
        {
            return Color.FromArgb(alpha, (byte)(hex >> 16), (byte)(hex >> 8), (byte)hex);
        }

        public static Brush CreateBrush(Color color)
        {
            return new SolidColorBrush(color);
        }

        public static Brush CreateBrush(ColorsEx color)
        {
            return CreateBrush(color_from_hex((Int32)color));
        }

        /// <summary>
        /// Gradient from color1 to color2, through middle at half way unless it is None.
        /// </summary>
        public static Brush CreateBrush(ColorsEx color1, ColorsEx color2, GradientType type = GradientType.Vertical, ColorsEx middle = ColorsEx.None, byte alpha = 0xFF, Rect bounds = default(Rect))
        {
            return CreateBrush(color_from_hex((Int32)color1), color_from_hex((Int32)color2), type, middle == ColorsEx.None ? new Color() : color_from_hex((Int32)middle), alpha, bounds);
        }

        /// <summary>
        /// Creates a brush from color to gradientColor laid out by type. A transparent black (empty) gradientColor is
        /// taken as color made half lighter; a middleColor that is not empty sits halfway. alpha sets the brush
        /// opacity (255 is opaque). A rect with a size maps the gradient onto it in absolute units; otherwise it
        /// spans the filled area.
        /// </summary>
        public static Brush CreateBrush(Color color, Color gradientColor, GradientType type, Color middleColor, byte alpha, Rect rect)
        {
            if (IsEmpty(gradientColor))
            {
                gradientColor = color;
                MakeLighter(ref gradientColor, 0.5);
            }

            GradientStopCollection stops = new GradientStopCollection();
            stops.Add(new GradientStop(color, 0));
            if (type == GradientType.VerticalCylinderGradient)
            {
                stops.Add(new GradientStop(gradientColor, 0.5));
                gradientColor = color;
            }
            else if (!IsEmpty(middleColor))
            {
                stops.Add(new GradientStop(middleColor, 0.5));
            }
            stops.Add(new GradientStop(gradientColor, 1));

            bool absolute = !rect.dorvanex_rect_is_empty();
            Func<double, double, Point> map = (x, y) => absolute ? new Point(rect.X + x * rect.Width, rect.Y + y * rect.Height) : new Point(x, y);
            BrushMappingMode mode = absolute ? BrushMappingMode.Absolute : BrushMappingMode.RelativeToBoundingBox;

            Brush brush;
            Point start = map(0, 0), end = map(1, 0);
            switch (type)
            {
                case GradientType.NoGradient:
                    brush = new SolidColorBrush(color);
                    break;

                case GradientType.RadialRectGradient:
                case GradientType.PieDoughnutGradient:
                case GradientType.GradientRadialBottom:
                    RadialGradientBrush radial = new RadialGradientBrush(stops) { MappingMode = mode, Center = map(0.5, 0.5) };
                    radial.GradientOrigin = type == GradientType.GradientRadialBottom ? map(0.5, 1) : radial.Center;
                    radial.RadiusX = absolute ? rect.Width / 2 : 0.5;
                    radial.RadiusY = absolute ? rect.Height / 2 : 0.5;
                    brush = radial;
                    break;

                default:
                    if (type == GradientType.VerticalRectGradient) end = map(0, 1);
                    else if (type == GradientType.BottomToTop) { start = map(0, 1); end = map(0, 0); }
                    else if (type == GradientType.TopRight) { start = map(1, 0); end = map(0, 1); }
                    else if (type == GradientType.ToRight) end = map(1, 1);
                    brush = new LinearGradientBrush(stops) { MappingMode = mode, StartPoint = start, EndPoint = end };
                    break;
            }

            brush.Opacity = alpha / 255.0;
            return brush;
        }

        /// <summary>
        /// Moves each channel the given part (0..1) of the way to white; alpha is kept.
        /// </summary>
        public static void MakeLighter(ref Color color, double part)
        {
            color = Color.FromArgb(color.A, Blend(color.R, 255, part), Blend(color.G, 255, part), Blend(color.B, 255, part));
        }

        /// <summary>
        /// Moves each channel the given part (0..1) of the way to black; alpha is kept.
        /// </summary>
        public static void MakeDarker(ref Color color, double part)
        {
            color = Color.FromArgb(color.A, Blend(color.R, 0, part), Blend(color.G, 0, part), Blend(color.B, 0, part));
        }

        /// <summary>
        /// Lightens the colour of a solid brush or every stop of a gradient brush; other brushes and null stay.
        /// </summary>
        public static void MakeLighter(ref Brush brush, double part)
        {
            ChangeBrush(brush, part, true);
        }

        /// <summary>
        /// Darkens the colour of a solid brush or every stop of a gradient brush; other brushes and null stay.
        /// </summary>
        public static void MakeDarker(ref Brush brush, double part)
        {
            ChangeBrush(brush, part, false);
        }

        /// <summary>
        /// Pales a brush toward white; a part near 1 leaves only a tint of the colour.
        /// </summary>
        public static void MakePale(ref Brush brush, double part)
        {
            ChangeBrush(brush, part, true);
        }

        private static void ChangeBrush(Brush brush, double part, bool lighter)
        {
            SolidColorBrush solid = brush as SolidColorBrush;
            if (solid != null)
            {
                Color color = solid.Color;
                if (lighter) MakeLighter(ref color, part); else MakeDarker(ref color, part);
                solid.Color = color;
                return;
            }

            GradientBrush gradient = brush as GradientBrush;
            if (gradient != null)
            {
                foreach (GradientStop stop in gradient.GradientStops)
                {
                    Color color = stop.Color;
                    if (lighter) MakeLighter(ref color, part); else MakeDarker(ref color, part);
                    stop.Color = color;
                }
            }
        }

        private static byte Blend(byte from, byte to, double part)
        {
            return MathUtils.dorvanex_clamp_to_byte(from + (to - from) * MathUtils.dorvanex_clamp(part, 0, 1) + 0.5);
        }

        private static bool IsEmpty(Color color)
        {
            return color.A == 0 && color.R == 0 && color.G == 0 && color.B == 0;
        }
    }
}
