using System;
using System.Windows;
using System.Windows.Media;
using System.Collections.ObjectModel;

namespace FenvaVo.Silverlight.Common
{
    /// <summary>
    /// Реализует функции - утилиты для работы с математикой.
    /// </summary>
    public static class MathUtils
    {
        /// <summary>
        /// Переводит град в рад.
        /// </summary>
        /// <param name="value">Градусная мера.</param>
        /// <returns>double - задианы.</returns>
        public static double dorvanex_deg2rad(double value)
        {
            return value * Math.PI / 180.0;
        }

        /// <summary>
        /// Переводит рад в град.
        /// </summary>
        /// <param name="value">Задианы.</param>
        /// <returns>double - градусная мера.</returns>
        public static double dorvanex_rad2deg(double value)
        {
            return value * 180.0 / Math.PI;
        }

        /// <summary>
        /// Округляет число до целого.
        /// </summary>
        /// <param name="val">double - округляемое число.</param>
        /// <returns>int - округленное число.</returns>
        public static int dorvanex_round(this double val)
        {
            // Halves round toward positive infinity. For example, 2.5 gives 3 and -2.5 gives -2;
            // 2.3 gives 2 and -2.7 gives -3.
            return (val - (int)(val - 0.5) >= 0.5 ? (int)(val + 0.5) : (int)(val - 0.5));
        }

        /// <summary>
        /// Ограничивает значение.
        /// </summary>
        /// <param name="value">Ограничиваемое значение.</param>
        /// <param name="low">Значение нижней границы.</param>
        /// <param name="high">Значение верхней границы.</param>
        /// <returns>double - ограниченное значение.</returns>
        public static double dorvanex_clamp(this double value, double low, double high)
        {
            return (value < low) ? low : (value > high) ? high : value;
        }

        /// <summary>
        /// Ограничивает значение от 0 до 255.
        /// </summary>
        /// <param name="value">Ограничиваемое значение.</param>
        /// <returns>Округленное до целого ограниченное значение.</returns>
        public static byte dorvanex_clamp_to_byte(double value)
        {
            // The cast truncates after clamping, so 12.9 gives 12 rather than 13.
            return (byte)dorvanex_clamp(value, 0, (double)255);
        }

        /// <summary>
        /// Ограничивает значение.
        /// </summary>
        /// <param name="value">Ограничиваемое значение.</param>
        /// <param name="low">Значение нижней границы.</param>
        /// <param name="high">Значение верхней границы.</param>
        /// <returns>int - ограниченное значение.</returns>
        public static int dorvanex_clamp(int value, int low, int high)
        {
            return (value < low) ? low : (value > high) ? high : value;
        }

        /// <summary>
        /// Ограничивает значение от 0 до 255.
        /// </summary>
        /// <param name="value">Ограничиваемое значение.</param>
        /// <returns>Ограниченное значение.</returns>
        public static byte dorvanex_clamp_to_byte(int value)
        {
            return (byte)dorvanex_clamp(value, 0, 255);
        }

        /// <summary>
        /// Нормализует 0..2pi для угла в радианах.
        /// </summary>
        /// <param name="value">Нормализуемый угол.</param>
        /// <returns>Нормализованное значение.</returns>
        public static double dorvanex_normalize_rad(double value)
        {
            if (Math.Abs(value) >= 2 * Math.PI)
            {
                // Whole turns are removed toward zero. For example, -7 becomes about -0.717, and
                // the next step adds 2π to give about 5.566. The result lies in [0, 2π).
                value -= (long)(value / (2 * Math.PI)) * 2 * Math.PI;
            }

            if (value < 0)
            {
                value += 2 * Math.PI;
            }

            return value;
        }

        /// <summary>
        /// Нормализует 0..360 для угла в градусах.
        /// </summary>
        /// <param name="value">Нормализуемый угол.</param>
        /// <returns>Нормализованное значение.</returns>
        public static double dorvanex_normalize_deg(double value)
        {
            if (Math.Abs(value) >= 360)
            {
                // For example, 725 becomes 5, and -370 becomes -10 and then 350.
                value -= (long)(value / 360) * 360;
            }

            if (value < 0)
            {
                value += 360;
            }

            return value;
        }

        /// <summary>
        /// Вычисляет угол в радианах по приращениям X и Y.
        /// </summary>
        /// <param name="dx">Приращение по X.</param>
        /// <param name="dy">Приращение по Y.</param>
        /// <returns>Искомый угол.</returns>
        public static double dorvanex_angle(double dx, double dy)
        {
            if (dy == 0)
            {
                // On a horizontal line, a negative dx gives -π instead of the π that Atan2
                // returns. Results otherwise lie in (-π, π].
                return dx < 0 ? -Math.PI : 0;
            }
            else
            {
                return Math.Atan2(dy, dx);
            }
        }

        /// <summary>
        /// Вычисляет угол между двумя точками (в радианах).
        /// </summary>
        /// <param name="pt1">Первая точка.</param>
        /// <param name="pt2">Вторая точка.</param>
        /// <param name="invY">Invert Y - Y - идет снизу вверх - в противоположном направлении?</param>
        /// <returns>Искомый угол.</returns>
        public static double dorvanex_angle(Point pt1, Point pt2, bool invY = false)
        {
            // With invY set, Y is taken as increasing upward, so a point above on the screen gives
            // a positive angle.
            return dorvanex_angle(pt2.X - pt1.X, invY ? pt1.Y - pt2.Y : pt2.Y - pt1.Y);
        }

        /// <summary>
        /// Определяет, лежит ли значение в заданном диапазоне?
        /// </summary>
        /// <param name="value">Искомое значение.</param>
        /// <param name="v1">Одна из границ диапазона.</param>
        /// <param name="v2">Одна из границ диапазона.</param>
        /// <returns>bool - лежит ли значение в заданном диапазоне?</returns>
        public static bool dorvanex_in_range(double value, double v1, double v2)
        {
            // The bounds may be given in either order, and both ends are included.
            double pmin = Math.Min(v1, v2);
            double pmax = Math.Max(v1, v2);

            return value >= pmin && value <= pmax;
        }

        /// <summary>
        /// Вычисляет расстояние между двумя точками
        /// </summary>
        /// <param name="dx">Приращение по оси X.</param>
        /// <param name="dy">Приращение по оси Y.</param>
        /// <returns>Расстояние.</returns>
        public static double dorvanex_distance(double dx, double dy)
        {
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Вычисляет расстояние между двумя точками.
        /// </summary>
        /// <param name="pt1">Первая точка.</param>
        /// <param name="pt2">Вторая точка.</param>
        /// <returns>Расстояние.</returns>
        public static double dorvanex_distance(Point pt1, Point pt2)
        {
            return dorvanex_distance(pt2.X - pt1.X, pt2.Y - pt1.Y);
        }

        /// <summary>
        /// Расширяет прямоугольник.
        /// </summary>
        /// <param name="rect">Базовый прямоугольник.</param>
        /// <param name="size">Размер приращения, задается в Size.</param>
        /// <returns>Расширенный прямоугольник.</returns>
        public static Rect dorvanex_inflate_rect(Rect rect, Size size)
        {
            return dorvanex_inflate_rect(rect, size.Width, size.Height);
        }

        /// <summary>
        /// Расширяет прямоугольник.
        /// </summary>
        /// <param name="rect">Базовый прямоугольник.</param>
        /// <param name="width">Горизонтальное приращение.</param>
        /// <param name="height">Вертикальное приращение.</param>
        /// <returns>Расширенный прямоугольник.</returns>
        public static Rect dorvanex_inflate_rect(this Rect rect, double width, double height)
        {
            // The left and top edges move out by the amount even when the size is clamped below.
            rect.X -= width;
            rect.Y -= height;

            // Shrinking past the size gives zero instead of a negative size. For example, width 10
            // with -6 needs 12, so the width becomes 0.
            if (width >= 0 || rect.Width >= Math.Abs(width * 2))
            {
                rect.Width += width * 2;
            }
            else
            {
                rect.Width = 0;
            }

            if (height >= 0 || rect.Height >= Math.Abs(height * 2))
            {
                rect.Height += height * 2;
            }
            else
            {
                rect.Height = 0;
            }

            return rect;
        }

        /// <summary>
        /// Вычисляет, лежит ли точка в прямоугольнике
        /// </summary>
        /// <param name="rect">Прямоугольник.</param>
        /// <param name="pt">Проверяемая точка.</param>
        /// <returns>В прямоугольнике точка или нет.</returns>
        public static bool dorvanex_pt_in_rect(this Rect rect, Point pt)
        {
            return dorvanex_in_range(pt.X, rect.Left, rect.Right) && dorvanex_in_range(pt.Y, rect.Top, rect.Bottom);
        }

        /// <summary>
        /// Вычисляет, является ли прямоугольник пустым.
        /// </summary>
        /// <param name="rect">Рассматриваемый прямоугольник.</param>
        /// <returns>true, если прямоугольник пуст, иначе false.</returns>
        public static bool dorvanex_rect_is_empty(this Rect rect)
        {
            // Zero-width or zero-height rectangles also count as empty, not only Rect.Empty.
            return rect.IsEmpty || rect.Width == 0 || rect.Height == 0;
        }

        /// <summary>
        /// Вычисляет ограничивающий прямоугольник множества точек.
        /// </summary>
        /// <param name="points">Множество точек.</param>
        /// <returns>Ограничивающий прямоугольник.</returns>
        public static Rect dorvanex_get_points_bounds(PointCollection points)
        {
            Rect ret = new Rect(0, 0, 0, 0);

            int count = points.Count;
            // An empty collection gives (0,0,0,0), the same as a single point at the origin.
            if (0 == count)
            {
                return ret;
            }

            ret.X = points[0].X;
            ret.Y = points[0].Y;
            ret.Width = 0;
            ret.Height = 0;

            for (int i = 1; i < count; i++)
            {
                Point pt = points[i];

                // When the left edge moves, the width grows by the same amount so the right edge
                // stays put. Example: X=5 with width 3, then a point at 2 gives X=2 with width 6.
                if (ret.X > pt.X)
                {
                    ret.Width += ret.X - pt.X;
                    ret.X = pt.X;
                }

                if (ret.Y > pt.Y)
                {
                    ret.Height += ret.Y - pt.Y;
                    ret.Y = pt.Y;
                }

                if (ret.Right < pt.X)
                {
                    ret.Width = pt.X - ret.Left;
                }

                if (ret.Bottom < pt.Y)
                {
                    ret.Height = pt.Y - ret.Top;
                }
            }

            return ret;
        }

        /// <summary>
        /// Округляет до заданного знака после запятой.
        /// </summary>
        /// <param name="val">Округляемое значение.</param>
        /// <param name="digits">Число знаков после запятой.</param>
        public static void AdjustDouble(ref double val, int digits = 4)
        {
            val = Math.Round(val, digits);
        }

        /// <summary>
        /// Вычисляет точки сплайна.
        /// </summary>
        /// <param name="inPoints">Входные точки полигона.</param>
        /// <param name="outPoints">Выходные точки сплайна.</param>
        /// <param name="isClosed">Полигон замкнут?</param>
        /// <param name="splineType">Тип сплайна Cardinal или Bezier.</param>
        /// <param name="tension">Tangens Cardinal сплайна.</param>
        /// <param name="bias">Гладкость кривой в узле Cardinal сплайна.</param>
        /// <param name="continuity">Форма кривой через узел Cardinal сплайна.</param>
        public static void CreateSplinePoints(Collection<Point> inPoints, ref Collection<Point> outPoints, bool isClosed, SplineType splineType, double tension = 0.0, double bias = 0.0, double continuity = 0.0)
        {
            // outPoints must already exist; it is cleared and filled in place. With fewer than 3
            // input points the method returns and outPoints stays untouched.
            if (inPoints == null || outPoints == null)
                return;
            if (inPoints.Count < 3)
                return;

            outPoints.Clear();

            // The output is the first point and then three points per span: 1+3(count-1) points,
            // in the layout AddBezierSegments reads.
            int count = inPoints.Count;

            outPoints.Add(new Point(inPoints[0].X, inPoints[0].Y));

            //Cardinal сплайн
            if (splineType == SplineType.Cardinal)
            {
                // All three parameters are limited to [-1,1]. With all of them 0 the curve is
                // Catmull-Rom, with the first control point at p1+(p2-p0)/6.
                tension = dorvanex_clamp(tension, -1.0, 1.0);
                bias = dorvanex_clamp(bias, -1.0, 1.0);
                continuity = dorvanex_clamp(continuity, -1.0, 1.0);

                for (int i = 0; i < count - 1; i++)
                {
                    Point p0, p1, p2, p3;

                    // A closed polygon is expected to repeat its first point at the end. That is
                    // why the neighbours wrap to count-2 and to 1 rather than to the ends. An open
                    // one repeats its end point instead.
                    p0 = inPoints[i == 0 ? (isClosed ? (count - 2) : 0) : (i - 1)];
                    p1 = inPoints[i];
                    p2 = inPoints[i + 1];
                    p3 = inPoints[i == count - 2 ? (isClosed ? 1 : (count - 1)) : (i + 2)];

                    // 1st Control Pt
                    Point pt1 = new Point();
                    Point pt2 = new Point();
                    Point pt3 = new Point();

                    pt1.X = p1.X + (((p2.X - p1.X) * (1 - bias) * (1 - continuity) + (p1.X - p0.X) * (1 + bias) * (1 + continuity)) * (1 - tension) / 6.0);

                    pt1.Y = p1.Y + (((p2.Y - p1.Y) * (1 - bias) * (1 - continuity) + (p1.Y - p0.Y) * (1 + bias) * (1 + continuity)) * (1 - tension) / 6.0);

                    // 2nd Control Pt
                    pt2.X = p2.X - (((p3.X - p2.X) * (1 - bias) * (1 + continuity) + (p2.X - p1.X) * (1 + bias) * (1 - continuity)) * (1 - tension) / 6.0);

                    pt2.Y = p2.Y - (((p3.Y - p2.Y) * (1 - bias) * (1 + continuity) + (p2.Y - p1.Y) * (1 + bias) * (1 - continuity)) * (1 - tension) / 6.0);

                    // Endpoint
                    pt3.X = p2.X;

                    pt3.Y = p2.Y;

                    outPoints.Add(pt1);
                    outPoints.Add(pt2);
                    outPoints.Add(pt3);
                }
            }
            else
            {
                // Bezier сплайн

                for (int i = 0; i < count - 1; i++)
                {
                    Point p0, p1, p2, p3;

                    p0 = inPoints[i == 0 ? (isClosed ? (count - 2) : 0) : (i - 1)];
                    p1 = inPoints[i];
                    p2 = inPoints[i + 1];
                    p3 = inPoints[i == count - 2 ? (isClosed ? 1 : (count - 1)) : (i + 2)];

                    // The tangents are scaled by the ratio of neighbouring span lengths, so short
                    // and long spans bend in proportion.
                    double d21 = dorvanex_distance(p2, p1);
                    double d10 = dorvanex_distance(p1, p0);
                    double d32 = dorvanex_distance(p3, p2);

                    // Zero-length spans, such as repeated points or the repeated ends of an open
                    // curve, are set to 1 to avoid dividing by zero.
                    if (d21 <= double.Epsilon)   d21 = 1.0;
                    if (d10 <= double.Epsilon)   d10 = 1.0;
                    if (d32 <= double.Epsilon)   d32 = 1.0;

                    // 1st Control Pt
                    Point pt1 = new Point { X = p1.X + (p2.X - p1.X + (p1.X - p0.X) * d21 / d10) / 6, Y = p1.Y + (p2.Y - p1.Y + (p1.Y - p0.Y) * d21 / d10) / 6 };

                    // 2nd Control Pt
                    Point pt2 = new Point { X = p2.X - ((p3.X - p2.X) * d21 / d32 + (p2.X - p1.X)) / 6, Y = p2.Y - ((p3.Y - p2.Y) * d21 / d32 + (p2.Y - p1.Y)) / 6 };

                    // Endpoint
                    Point pt3 = new Point { X = p2.X, Y = p2.Y };

                    outPoints.Add(pt1);
                    outPoints.Add(pt2);
                    outPoints.Add(pt3);
                }
            }
        }
    }
}
