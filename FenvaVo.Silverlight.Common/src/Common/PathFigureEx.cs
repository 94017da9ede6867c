using System;
using System.Windows;
using System.Windows.Media;
using System.Collections.ObjectModel;

namespace FenvaVo.Silverlight.Common
{
    /// <summary>
    /// Реализует обертку для класса PathFigure.
    /// </summary>
    public class PathFigureEx
    {
        #region Конструкторы

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="isClosed">bool - замкнут ли сегмент?</param>
        public PathFigureEx(bool isClosed = true)
        {
            _figure = new PathFigure();
            _figure.IsClosed = isClosed;
            // A figure starts empty. Only the Add methods clear this flag.
            _isEmpty = true;
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="start">Point - начальная точка.</param>
        /// <param name="isClosed">bool - замкнут ли сегмент?</param>
        public PathFigureEx(Point start, bool isClosed = true)
        {
            _figure = new PathFigure();
            _figure.StartPoint = start;
            _figure.IsClosed = isClosed;
            _isEmpty = true;
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="points">Collection<Point> - точки полигона</param>
        public PathFigureEx(Collection<Point> points)
        {
            _figure = new PathFigure();
            _figure.IsClosed = true;
            // The default StartPoint is (0,0), so AddLines makes the first point the start and
            // draws lines through the rest.
            AddLines(points);
        }

        /// <summary>
        /// Конструктор создает экземпляр класса обертки для PathFigure.
        /// </summary>
        /// <param name="path">PathFigure - исходный объект.</param>
        public PathFigureEx(PathFigure path)
        {
            // The given figure is wrapped as it is, not copied, so changes show in the caller's
            // object.
            _figure = path;
            _isEmpty = path == null || path.Segments.Count == 0;
        }
        #endregion

        #region Члены класса

        /// <summary>
        /// Содержит ссылку на универсальный путь.
        /// </summary>
        protected PathFigure _figure = null;

        /// <summary>
        /// bool - определяет, содержит ли фигура сегменты.
        /// </summary>
        protected bool _isEmpty = true;
        #endregion

        #region Методы

        /// <summary>
        /// Get - возвращает исходный объект.
        /// </summary>
        /// <returns>PathFigure - фигура сегмента.</returns>
        public PathFigure Get()
        {
            return _figure;
        }

        /// <summary>
        /// bool - пуста ли фигура?
        /// </summary>
        /// <returns>bool - пуста ли?</returns>
        public bool IsEmpty()
        {
            return _isEmpty;
        }

        /// <summary>
        /// SetStart - задает начальную точку фигруы.
        /// </summary>
        /// <param name="X">double - X координата.</param>
        /// <param name="Y">double - Y координата.</param>
        public void SetStart(Double X, Double Y)
        {
            // Changing the start moves the beginning of every existing figure; it does not add a
            // segment.
            _figure.StartPoint = new Point(X, Y);
        }

        /// <summary>
        /// SetStart - задает начальную точку фигуры.
        /// </summary>
        /// <param name="pt">Point - задаваемая начальная точка.</param>
        public void SetStart(Point pt)
        {
            _figure.StartPoint = pt;
        }

        /// <summary>
        /// AddLine - добавляет линию в фигуру.
        /// </summary>
        /// <param name="X">double - X координата.</param>
        /// <param name="Y">double - Y координата.</param>
        public void AddLine(Double X, Double Y)
        {
            _figure.Segments.Add(new LineSegment() { Point = new Point(X, Y) });
            _isEmpty = false;
        }

        /// <summary>
        /// AddLine - добавляет линию в фигуру.
        /// </summary>
        /// <param name="pt">Point - конечная точка добавляемой линии.</param>
        public void AddLine(Point pt)
        {
            _figure.Segments.Add(new LineSegment() { Point = pt });
            _isEmpty = false;
        }

        /// <summary>
        /// AddArc - добавляет дугу в фигуру.
        /// </summary>
        /// <param name="X">double - X координата конца дуги.</param>
        /// <param name="Y">double - Y координата конца дуги.</param>
        /// <param name="RadiusX">double - X составляющая радиуса дуги.</param>
        /// <param name="RadiusY">double - Y составляющая радиуса дуги.</param>
        /// <param name="dir">SweepDirection - направление развертки.</param>
        /// <param name="isLargeArc">bool - дуга более 180 градусов?</param>
        public void AddArc(Double X, Double Y, Double RadiusX, Double RadiusY, SweepDirection dir = SweepDirection.Clockwise, bool isLargeArc = false)
        {
            _figure.Segments.Add(new ArcSegment
            {
                Point = new Point(X, Y),
                Size = new Size(RadiusX, RadiusY),
                IsLargeArc = isLargeArc,
                SweepDirection = dir
            });

            _isEmpty = false;
        }

        /// <summary>
        /// AddArc - добавляет дугу в фигуру.
        /// </summary>
        /// <param name="pt">Point - конечная точка дуги.</param>
        /// <param name="size">Size - размер.</param>
        /// <param name="dir">SweepDirection - направление развертки.</param>
        /// <param name="isLargeArc">bool - дуга более 180 градусов?</param>
        public void AddArc(Point pt, Size size, SweepDirection dir = SweepDirection.Clockwise, bool isLargeArc = false)
        {
            _figure.Segments.Add(new ArcSegment
            {
                Point = pt,
                Size = size,
                IsLargeArc = isLargeArc,
                SweepDirection = dir
            });

            _isEmpty = false;
        }

        /// <summary>
        /// AddLines - добавляет несколько линий в фигуру.
        /// </summary>
        /// <param name="points">Collection<Point> - точки полигона.</param>
        public void AddLines(Collection<Point> points)
        {
            // An empty collection leaves the figure and its empty flag unchanged.
            if (points.Count < 1)
                return;

            int iStart = 0;

            //Начальная точка 0, 0 проигнорируем - не будем делать линию из этой точки
            if (_figure.StartPoint.X == 0)
                if (_figure.StartPoint.Y == 0)
                {
                    iStart = 1;
                    _figure.StartPoint = points[0];
                }

            for (int i = iStart; i < points.Count; i++)
                _figure.Segments.Add(new LineSegment() { Point = points[i] });

            _isEmpty = false;
        }

        /// <summary>
        /// AddBezierSegments - добавляет несколько BezierSegment в фигуру.
        /// </summary>
        /// <param name="points">Collection<Point> - точки кривой</param>
        public void AddBezierSegments(Collection<Point> points)
        {
            // Point 0 is taken as the current point and is not used. Each following triple forms
            // one cubic segment: control 1, control 2 and end.
            int nextPoint = 1;// Номер следующей точки

            //Число кривых =(points.Count-1)/3
            for (int i = 0; i < (points.Count - 1) / 3; i++)
            {
                _figure.Segments.Add(new BezierSegment
                {
                    Point1 = points[nextPoint],
                    Point2 = points[nextPoint + 1],
                    Point3 = points[nextPoint + 2]
                });

                nextPoint += 3;
                _isEmpty = false;
            }
        }
        #endregion
    }
}
