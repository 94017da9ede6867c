/*
 * Describes one colored band on a gauge scale. From and To are dependency properties, so they can
 * be animated; the widths, offset and brushes are plain fields. The range keeps its own Path, and
 * FillColor and StrokeColor apply to it at once. The owning Scale is attached through SetScale,
 * and until then changes are only stored. Once it is attached, geometry changes call
 * Scale.RebuildColoredRange, label or tick colour changes call Scale.SetColors, and changes to
 * From or To go through OnPropertyChanged, which both rebuilds and recolors.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

using FenvaVo.Silverlight.Common;

namespace FenvaVo.Silverlight.Gauges
{
	public class ColoredRange : DependencyObject
    {
        public static readonly DependencyProperty FromProperty =
            DependencyProperty.Register("From", typeof(double), typeof(ColoredRange), 
            new PropertyMetadata(0d, OnPropertyChanged));

        public static readonly DependencyProperty ToProperty =
           DependencyProperty.Register("To", typeof(double), typeof(ColoredRange),
           new PropertyMetadata(0d, OnPropertyChanged));

		/// <summary>
		/// Owning scale. It is null until SetScale runs, and every rebuild or recolor call below is
		/// skipped while it is null.
		/// </summary>
		protected Scale _scale;

		/// <summary>
		/// Drawn shape of the band. It starts with an empty PathGeometry, and its Fill and Stroke
		/// are set by FillColor and StrokeColor.
		/// </summary>
		public Path _geometry;
        protected Brush _fill;
        protected Brush _outline;

        /// <summary>
        /// When this is non-null, a change to From or To rebuilds the parent's whole element set
        /// instead of only this range (see OnPropertyChanged).
        /// </summary>
        protected Brush _LabelColor;
        protected Brush _TickMarksColor;
        protected Brush _TickMarksFillColor;

        protected double _StartWidth;
        protected double _FinishWidth;
        protected double _OffsetFromFrame;

        public ColoredRange()
        {
			_scale = null;

			_geometry = new Path();
            _geometry.Data = new PathGeometry();

            _StartWidth = 0;
            _FinishWidth = 0;
            _OffsetFromFrame = 0;

            _fill = null;
            _outline = null;

            _LabelColor = null;
            _TickMarksColor = null;
            _TickMarksFillColor = null;
        }

        /// <summary>
        /// Only stores the reference; it triggers no rebuild or recolor by itself.
        /// </summary>
        internal void SetScale(Scale scale)
        {
            if (this._scale != scale)
            {
                this._scale = scale;
            }
        }

        public double From
        {
            get { return (double)GetValue(FromProperty); }
            set { SetValue(FromProperty, value); }
        }

        public double To
        {
            get { return (double)GetValue(ToProperty); }
            set { SetValue(ToProperty, value); }
        }

        /// <summary>
        /// Animates To (or From when animateTo is false) to the given value. AnimationStyle.NoAnimation
        /// assigns the value to that end directly.
        /// </summary>
        public void AnimateRange(double value, bool animateTo = true, AnimationStyle style = AnimationStyle.BounceEaseOut_4)
        {
            // NoAnimation sets the chosen end at once and skips AnimationEx entirely.
            if (style == AnimationStyle.NoAnimation)
            {
                SetValue(animateTo ? ToProperty : FromProperty, value);
                return;
            }

            if (animateTo)
            {
                // The animation starts from the value currently read through To (or From below)
                // and ends at the requested value.
                AnimationEx.ShowAnimation(this.To, value, this, ToProperty, style);
            }
            else
            {
                AnimationEx.ShowAnimation(this.From, value, this, FromProperty, style);
            }
        }

        public double WidthFrom
        {
            get { return _StartWidth; }
            set
            {
                // Negative widths throw before the field changes, so a failed set keeps the old
                // width and causes no rebuild.
                if (value < 0)
                    throw new ArgumentOutOfRangeException();

                _StartWidth = value;

                if (_scale != null)
                {
                    _scale.RebuildColoredRange(this);
                }
            }
        }

        public double WidthTo
        {
            get { return _FinishWidth; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException();

                _FinishWidth = value;

                if (_scale != null)
                {
                    _scale.RebuildColoredRange(this);
                }
            }
        }

        public double OffsetFromFrame
        {
            get { return _OffsetFromFrame; }
            set
            {
                // Unlike the widths, any offset is accepted, including a negative one.
                _OffsetFromFrame = value;

                if (_scale != null)
                {
                    _scale.RebuildColoredRange(this);
                }
            }
        }

        public Brush FillColor
        {
            get { return _fill; }
            set
            {
                _fill = value;
                // Fill and outline brushes go straight to the Path, so no scale rebuild is needed
                // for them.
                _geometry.Fill = _fill;
            }
        }

        public Brush StrokeColor
        {
            get { return _outline; }
            set
            {
                _outline = value;
                _geometry.Stroke = _outline;
            }
        }

        public Brush LabelColor
        {
            get { return _LabelColor; }
            set
            {
                _LabelColor = value;
                // Label and tick colours are applied by the scale through SetColors, not by this
                // range, so they take effect only while a scale is attached.
                SetScaleColors();
            }
        }

        public Brush TickMarksColor
        {
            get { return _TickMarksColor; }
            set
            {
                _TickMarksColor = value;
                SetScaleColors();
            }
        }

        public Brush TickMarksFillColor
        {
            get { return _TickMarksFillColor; }
            set
            {
                _TickMarksFillColor = value;
                SetScaleColors();
            }
        }

        internal void SetScaleColors()
        {
            if (_scale != null)
            {
                _scale.SetColors();
            }
        }

        /// <summary>
        /// Shared change callback for both From and To.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColoredRange range = d as ColoredRange;
            if (range != null)
            {
                if (range._scale != null)
                {
                    // Without a label colour, only this range's geometry is rebuilt. With one, the
                    // parent's whole element set is rebuilt, and only when the scale has a parent.
                    if (range._LabelColor == null)
                    {
                        range._scale.RebuildColoredRange(range);
                    }
                    else
                    {
                        if(range._scale.GetParent() != null)
                        {
                            range._scale.GetParent().RebuildUIElements();
                        }
                    }

                    // Colours are reapplied after either rebuild path.
                    range._scale.SetColors();
                }
            }
        }
    }
}
