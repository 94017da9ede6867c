using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

using FenvaVo.Silverlight.Common;

namespace FenvaVo.Silverlight.Gauges
{
    /// <summary>
    /// Needle (or marker) of a scale showing Value. The owning scale builds its shape through
    /// CreateShape and moves it to the value through MovePointer; its brushes are the gauge's
    /// Pointer and PointerOutline colours.
    /// </summary>
    public class Pointer : DependencyObject
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(Pointer), new PropertyMetadata(0.0, OnValueChanged));

        internal Polygon _geometry = new Polygon();
        internal Polygon _geometryShadow;
        internal bool _isTracking;
        public bool _isInteractive;

        protected Scale _scale;
        protected double _length;
        protected double _width = 5.0;
        protected bool _extended;

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Length in percent of what the scale allows; 0 lets the scale choose.
        /// </summary>
        public double Length
        {
            get { return _length; }
            set { _length = value; Repos(); }
        }

        public double Width
        {
            get { return _width; }
            set { _width = value; Repos(); }
        }

        /// <summary>
        /// An extended pointer also sticks out behind its base.
        /// </summary>
        public bool Extended
        {
            get { return _extended; }
            set { _extended = value; Repos(); }
        }

        /// <summary>
        /// How the pointer moves to a new value.
        /// </summary>
        public AnimationStyle AnimationStyle { get; set; }

        internal void SetScale(Scale scale)
        {
            _scale = scale;
        }

        internal Scale GetScale()
        {
            return _scale;
        }

        /// <summary>
        /// Builds the pointer as a triangle of the given base width from ptBase, pointing
        /// length units along angle (radians, counterclockwise from the positive X axis).
        /// </summary>
        internal void CreateShape(Point ptBase, double width, double length, double angle)
        {
            // Screen Y grows downward, so the sine is subtracted.
            double dx = Math.Cos(angle), dy = -Math.Sin(angle);
            double nx = -dy * width / 2.0, ny = dx * width / 2.0;

            PointCollection points = new PointCollection();
            points.Add(new Point(ptBase.X + nx, ptBase.Y + ny));
            points.Add(new Point(ptBase.X + dx * length, ptBase.Y + dy * length));
            points.Add(new Point(ptBase.X - nx, ptBase.Y - ny));
            _geometry.Points = points;
        }

        internal void SetColors()
        {
            if (_scale == null || _scale.GetParent() == null)
            {
                return;
            }

            _geometry.Fill = _scale.GetParent().GetColor(ColorField.Pointer);
            _geometry.Stroke = _scale.GetParent().GetColor(ColorField.PointerOutline);
        }

        internal void ShowAnimation(double from, double to, DependencyObject target, DependencyProperty property)
        {
            AnimationEx.ShowAnimation(from, to, target, property, AnimationStyle);
        }

        private void Repos()
        {
            if (_scale != null)
            {
                _scale.ReposPointer(this);
            }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Pointer pointer = d as Pointer;
            if (pointer != null && pointer._scale != null)
            {
                pointer._scale.MovePointer(pointer, true);
            }
        }
    }
}
