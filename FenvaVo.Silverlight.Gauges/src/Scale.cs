/*
 * Holds the settings and shared drawing state of a gauge scale (value range, step, tickmark sizes,
 * styles and brushes, pointers and colored ranges) and leaves the actual geometry to derived
 * classes through the abstract members. AdjustLayout is the central rebuild. It clears the
 * tickmarks, the frame figures and the labels, redraws the frame, calls RebuildTickMarksAndLabels,
 * then SetColors, repositions pointers and rebuilds every colored range, in that order. Nothing is
 * drawn until SetParent attaches a GaugeImpl, because the layout methods return early while _impl
 * is null. Property setters and OnPropertyChanged lead into AdjustLayout, while changes to the
 * pointer or range collections ask the parent for a full RebuildUIElements.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media.Animation;
using FenvaVo.Silverlight.Common;



namespace FenvaVo.Silverlight.Gauges
{
	/// <summary>
	/// Base class for DORVANEXLinearScale and DORVANEXRadialScale
	/// </summary>
	public abstract class Scale : DependencyObject
	{
		#region Member variables

		/// <summary>
		/// Parent gauge, set only through SetParent; while it is null, AdjustLayout,
		/// RebuildColoredRange and SetColors do nothing.
		/// </summary>
		internal GaugeImpl _impl = null;

		protected TickMarkStyle _majorTickMarkStyle;
		protected TickMarkStyle _minorTickMarkStyle;

		protected Brush _fill;
		protected Brush _outline;
		protected Brush _text;
		protected Brush _tickMarkMajor;
		protected Brush _tickMarkMajorFill;
		protected Brush _tickMarkMinor;
		protected Brush _tickMarkMinorFill;

		protected bool _drawTextBeforeTicks;
		/// <summary>
		/// Raised only for the duration of the AdjustLayout call made from SetParent.
		/// </summary>
		protected bool _dontAddLabels = false;

		/// <summary>
		/// Recomputed at the end of every AdjustLayout as the largest WidthFrom or WidthTo of any
		/// colored range, and left at 0 when there are no ranges.
		/// </summary>
		protected Double _maxRangeSize = 0.0;
		protected String _strLabelTextFormat;
		protected Collection<Path> _arTickMarksMajor = new Collection<Path>();
		protected Collection<Path> _arTickMarksMinor = new Collection<Path>();

		public Path _geometry;

		/// <summary>
		/// _textValues[i] is meant to hold the value shown by _textLabels[i]; SetColors uses the
		/// values only when both counts match.
		/// </summary>
		internal Collection<TextBlock> _textLabels = new Collection<TextBlock>();
		internal DoubleCollection _textValues = new DoubleCollection();
		/// <summary>
		/// Values parallel to _arTickMarksMajor and _arTickMarksMinor; a tick is colored by range
		/// only when its list and its value list have equal counts.
		/// </summary>
		internal DoubleCollection _arTickMarksMajorValues = new DoubleCollection();
		internal DoubleCollection _arTickMarksMinorValues = new DoubleCollection();

		public ObservableCollection<Pointer> _pointers = null;
		public ObservableCollection<ColoredRange> _coloredRanges = null;

		#endregion Member variables

		#region Constructors and destructors

		/// <summary>
		/// Default constructor
		/// </summary>
		public Scale()
		{
			// Data is always a PathGeometry, and AdjustLayout relies on that when it casts it.
			_geometry = new Path();
			_geometry.Data = new PathGeometry();

			_pointers = new ObservableCollection<Pointer>();
			_pointers.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(_pointers_CollectionChanged);

			_coloredRanges = new ObservableCollection<ColoredRange>();
			_coloredRanges.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(_coloredRanges_CollectionChanged);

			_sizeMaxLabel = new Size(0, 0);
		}

		/// <summary>
		/// Called when collection <see cref="ColoredRanges"/> has been changed.
		/// </summary>
		private void _coloredRanges_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// SetScale is called on every range, not only on added ones, so any change (add,
			// remove, replace, reset) leaves all ranges pointing at this scale.
			for (int i = 0; i < _coloredRanges.Count; i++)
			{
				_coloredRanges[i].SetScale(this);
			}

			if (_impl != null)
			{
				// A collection change triggers a full rebuild of the parent's UI elements rather
				// than only AdjustLayout.
				_impl.RebuildUIElements();
			}
		}

		#endregion Constructors and destructors

		#region Dependency properties

		/// <summary>
		/// ValueFrom, ValueTo and StepValue default to 0, 100 and 5, and all three re-layout
		/// through OnPropertyChanged.
		/// </summary>
		public static readonly DependencyProperty ValueFromProperty =
			DependencyProperty.Register("ValueFrom", typeof(double), typeof(Scale), new PropertyMetadata(0.0,
		  new PropertyChangedCallback(OnPropertyChanged)));

		public double ValueFrom
		{
			get { return (double)GetValue(ValueFromProperty); }
			set
			{
				double dblValue = value;
				// The value passes through MathUtils.AdjustDouble with 4 before it is stored;
				// bindings and styles set the dependency property directly and skip this CLR
				// setter.
				FenvaVo.Silverlight.Common.MathUtils.AdjustDouble(ref dblValue, 4);

				SetValue(ValueFromProperty, dblValue);
			}
		}

		public static readonly DependencyProperty ValueToProperty =
			DependencyProperty.Register("ValueTo", typeof(double), typeof(Scale), new PropertyMetadata(100.0,
		  new PropertyChangedCallback(OnPropertyChanged)));

		public double ValueTo
		{
			get { return (double)GetValue(ValueToProperty); }
			set
			{
				double dblValue = value;
				FenvaVo.Silverlight.Common.MathUtils.AdjustDouble(ref dblValue, 4);

				SetValue(ValueToProperty, dblValue);
			}
		}

		/// <summary>
		/// Value increment between adjacent labels and tickmarks
		/// </summary>
		public static readonly DependencyProperty StepValueProperty =
			DependencyProperty.Register("StepValue", typeof(double), typeof(Scale), new PropertyMetadata(5.0,
		  new PropertyChangedCallback(OnPropertyChanged)));

		public double StepValue
		{
			// The sign of the step is taken from the direction of ValueFrom to ValueTo in
			// CalcTextLabelMaxSize, so a positive StepValue also works for a descending scale; a
			// zero step makes that loop measure nothing.
			get { return (double)GetValue(StepValueProperty); }
			set
			{
				double dblValue = value;
				FenvaVo.Silverlight.Common.MathUtils.AdjustDouble(ref dblValue, 4);

				SetValue(StepValueProperty, dblValue);
			}
		}

		/// <summary>
		/// Distance from the scale to the frame's center
		/// </summary>
		public static readonly DependencyProperty OffsetFromFrameProperty =
			DependencyProperty.Register("OffsetFromFrame", typeof(double), typeof(Scale), new PropertyMetadata(5.0,
		  new PropertyChangedCallback(OnPropertyChanged)));

		public double OffsetFromFrame
		{
			get { return (double)GetValue(OffsetFromFrameProperty); }
			set { SetValue(OffsetFromFrameProperty, value); }
		}

		/// <summary>
		/// Draw layout labels near to tickmarks
		/// </summary>
		public static readonly DependencyProperty DrawTextLabelsProperty =
			DependencyProperty.Register("DrawTextLabels", typeof(bool), typeof(Scale), new PropertyMetadata(true,
		  new PropertyChangedCallback(OnPropertyChanged)));

		public bool DrawTextLabels
		{
			get { return (bool)GetValue(DrawTextLabelsProperty); }
			set { SetValue(DrawTextLabelsProperty, value); }
		}

		/// <summary>
		/// The tick styles and brushes are plain fields, not dependency properties, so their
		/// setters call AdjustLayout themselves.
		/// </summary>
		public TickMarkStyle MajorTickMarkStyle
		{
			get { return _majorTickMarkStyle; }
			set
			{
				_majorTickMarkStyle = value;
				AdjustLayout();
			}
		}

		public TickMarkStyle MinorTickMarkStyle
		{
			get { return _minorTickMarkStyle; }
			set
			{
				_minorTickMarkStyle = value;
				AdjustLayout();
			}
		}

		/// <summary>
		/// Size (radius) of the minor tickmarks
		/// </summary>
		public static readonly DependencyProperty MinorTickMarkSizeProperty =
			DependencyProperty.Register("MinorTickMarkSize", typeof(double), typeof(Scale), new PropertyMetadata(5.0,
		  new PropertyChangedCallback(OnPropertyChanged)));

		public double MinorTickMarkSize
		{
			get { return (double)GetValue(MinorTickMarkSizeProperty); }
			set
			{
				// Negative sizes are rejected here, though as with the other setters a direct
				// SetValue would bypass the check.
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException();
				}
				SetValue(MinorTickMarkSizeProperty, value);
			}
		}

		/// <summary>
		/// Size (radius) of the major tickmarks
		/// </summary>
		public static readonly DependencyProperty MajorTickMarkSizeProperty =
			DependencyProperty.Register("MajorTickMarkSize", typeof(double), typeof(Scale), new PropertyMetadata(10.0,
		  new PropertyChangedCallback(OnPropertyChanged)));

		public double MajorTickMarkSize
		{
			get { return (double)GetValue(MajorTickMarkSizeProperty); }
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException();
				}
				SetValue(MajorTickMarkSizeProperty, value);
			}
		}

		/// <summary>
		/// Major tickmarks number between two adjacent labels
		/// </summary>
		public static readonly DependencyProperty MajorTickMarkStepProperty =
			DependencyProperty.Register("MajorTickMarkStep", typeof(double), typeof(Scale), new PropertyMetadata(2.0,
		  new PropertyChangedCallback(OnPropertyChanged)));

		/// <summary>
		/// In CalcTextLabelMaxSize a label is placed every dorvanex_round(MajorTickMarkStep) steps,
		/// and 0 turns the periodic labels off.
		/// </summary>
		public double MajorTickMarkStep
		{
			get { return (double)GetValue(MajorTickMarkStepProperty); }
			set { SetValue(MajorTickMarkStepProperty, value); }
		}

		/// <summary>
		/// Fill and stroke go straight onto _geometry with no re-layout, unlike the tick and text
		/// brushes below.
		/// </summary>
		public Brush FillColor
		{
			get { return _fill; }
			set
			{
				_fill = value;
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

		/// <summary>
		/// The text and tick brushes are applied by SetColors during AdjustLayout, where a null
		/// brush falls back to the parent's GetColor.
		/// </summary>
		public Brush TextColor
		{
			get { return _text; }
			set
			{
				_text = value;
				AdjustLayout();
			}
		}

		public Brush TickMarkMajorColor
		{
			get { return _tickMarkMajor; }
			set
			{
				_tickMarkMajor = value;
				AdjustLayout();
			}
		}

		public Brush TickMarkMajorFillColor
		{
			get { return _tickMarkMajorFill; }
			set
			{
				_tickMarkMajorFill = value;
				AdjustLayout();
			}
		}

		public Brush TickMarkMinorColor
		{
			get { return _tickMarkMinor; }
			set
			{
				_tickMarkMinor = value;
				AdjustLayout();
			}
		}

		public Brush TickMarkMinorFillColor
		{
			get { return _tickMarkMinorFill; }
			set
			{
				_tickMarkMinorFill = value;
				AdjustLayout();
			}
		}

		public String LabelTextFormat
		{
			get { return _strLabelTextFormat; }
			set
			{
				_strLabelTextFormat = value;
				AdjustLayout();
			}
		}

		public bool DrawTextBeforeTicks
		{
			get { return _drawTextBeforeTicks; }
			set
			{
				_drawTextBeforeTicks = value;
				AdjustLayout();
			}
		}

		/// <summary>
		/// Collection of pointers added to scale
		/// </summary>
		public ObservableCollection<Pointer> Pointers
		{
			get { return _pointers; }
		}

		public ObservableCollection<ColoredRange> ColoredRanges
		{
			get { return _coloredRanges; }
		}

		#endregion Dependency properties

		#region Interface methods

		/// <summary>
		/// Derived scales supply all geometry and hit testing; the base class only orders the
		/// calls.
		/// </summary>
		internal abstract bool CreateRangeShape(PathFigure shape, Double dblStartValue, Double dblFinishValue, Double dblStartWidth, Double dblFinishWidth, Double dblOffsetFromFrame, bool bWholeScale);
		internal abstract void RebuildTickMarksAndLabels(int iTextLabelIndex);
		internal abstract void ReposPointer(Pointer pointer);
		internal abstract void MovePointer(Pointer pointer, bool useAnimation = false);
		public abstract double HitTestValue(Point pt, bool bInsideGauge = true);
		internal abstract Point GetPointerCenter(Pointer pointer);
		internal abstract bool IsPointInside(Point pt);

		#endregion Interface methods

		#region Internal methods

		/// <summary>
		/// Reattaching the same parent is a no-op; a new parent lays the scale out at once.
		/// </summary>
		internal void SetParent(GaugeImpl impl)
		{
			if (_impl != impl)
			{
				_impl = impl;
				_dontAddLabels = true;
				AdjustLayout();
				_dontAddLabels = false;
			}
		}

		internal GaugeImpl GetParent()
		{
			return _impl;
		}

		internal Collection<Path> GetTickMarks(Boolean bMajor)
		{
			return bMajor ? _arTickMarksMajor : _arTickMarksMinor;
		}

		internal Collection<TextBlock> GetTextLabels()
		{
			return _textLabels;
		}

		/// <param name="from">Point of attachment to the scale</param>
		/// <param name="to">Antoher end of tick mark</param>
		internal void BuildTickMark(PathFigure tickMark, TickMarkStyle style, Point from, Point to, double angle, Double size, bool bIsMajorTick)
		{
			// Every style except Line is drawn as a closed figure.
			tickMark.IsClosed = true;

			switch (style)
			{
				case TickMarkStyle.Line:
					tickMark.IsClosed = false;
					tickMark.StartPoint = from;
					LineSegment ls1 = new LineSegment();
					ls1.Point = to;
					tickMark.Segments.Add(ls1);
					break;

				case TickMarkStyle.Circle:
					// The circle is centered between the two ends, with radius half the size for
					// major ticks and a quarter for minor ones: size 10 gives r = 5 or 2.5.
					Point center = new Point(0.5 * (from.X + to.X), 0.5 * (from.Y + to.Y));
					Double r = bIsMajorTick ? size / 2 : size / 4;

					Point p1 = new Point(center.X, center.Y - r),
						  p2 = new Point(center.X, center.Y + r);

					tickMark.StartPoint = p1;

					// Two large-arc half circles, top to bottom and back, make the full circle,
					// since one arc cannot start and end at the same point.
					ArcSegment seg11 = new ArcSegment();
					seg11.Point = p2;
					seg11.Size = new Size(r, r);
					seg11.IsLargeArc = true;
					tickMark.Segments.Add(seg11);

					ArcSegment seg21 = new ArcSegment();
					seg21.Point = p1;
					seg21.Size = new Size(r, r);
					seg21.IsLargeArc = true;
					tickMark.Segments.Add(seg21);
					break;

				case TickMarkStyle.Triangle:
				case TickMarkStyle.Box:
					// The half-width offset (w, kw) is taken along the normal to the tick angle. h
					// is size/4 for a box, and for a triangle it is 2/3 of size (major) or half of
					// size (minor). For angle π/2 the normal is 0, so w = h/2 and kw = 0. A major
					// triangle of size 12 gets h = 8 and a base of ±4 around from.
					Double normal = angle - Math.PI / 2, h = style == TickMarkStyle.Box ? size / 4 : (bIsMajorTick ? size * 2 / 3 : size / 2),
							w = Math.Cos(normal) * h * 0.5, kw = -Math.Sin(normal) * h * 0.5;

					if (style == TickMarkStyle.Box)
					{
						// A box has four corners, to±(w,kw) and from∓(w,kw); a triangle starts at
						// the apex "to" and shares the two base points at from.
						tickMark.StartPoint = new Point(to.X + w, to.Y + kw);

						LineSegment ls = new LineSegment();
						ls.Point = new Point(to.X - w, to.Y - kw);
						tickMark.Segments.Add(ls);
					}
					else
					{
						tickMark.StartPoint = new Point(to.X, to.Y);
					}

					LineSegment ls2 = new LineSegment();
					ls2.Point = new Point(from.X - w, from.Y - kw);
					tickMark.Segments.Add(ls2);

					LineSegment ls3 = new LineSegment();
					ls3.Point = new Point(from.X + w, from.Y + kw);
					tickMark.Segments.Add(ls3);
					break;
			}
		}

		/// <summary>
		/// Get colored range, to which value dblVal belongs to.
		/// If there are more than one suitable colored range, the method returns the first one.
		/// </summary>
		/// <param name="forTickMarkColors">
		/// If the parameter is true, the method takes into account on colored
		/// ranges for tickmarks only. Otherwise all ranges are taken into account
		/// </param>
		/// <returns>
		/// null, if value does not belong to any one colored range.
		/// </returns>
		internal ColoredRange GetColoredRangeByValue(double dblVal, bool forTickMarkColors)
		{
			// The ranges are scanned in collection order and the first match wins; with
			// forTickMarkColors, ranges that set neither tick color are skipped.
			for (int i = 0; i < this._coloredRanges.Count; i++)
			{
				ColoredRange range = this._coloredRanges[i];

				if (!forTickMarkColors || range.TickMarksColor != null || range.TickMarksFillColor != null)
				{
					if (MathUtils.dorvanex_in_range(dblVal, range.From, range.To))
					{
						return range;
					}
				}
			}

			return null;
		}

		internal void SetColors()
		{
			if (_impl != null)
			{
				// Precedence for each tick is: a colored range's color, then the scale's own
				// brush, then the parent's default from GetColor.
				int i = 0;

				for (i = 0; i < _arTickMarksMajor.Count; i++)
				{
					_arTickMarksMajor[i].Fill = _tickMarkMajorFill == null ? _impl.GetColor(ColorField.TickMarkMajorFill) : _tickMarkMajorFill;
					_arTickMarksMajor[i].Stroke = _tickMarkMajor == null ? _impl.GetColor(ColorField.TickMarkMajor) : _tickMarkMajor;

					if (_arTickMarksMajor.Count == _arTickMarksMajorValues.Count)
					{
						ColoredRange range = GetColoredRangeByValue(_arTickMarksMajorValues[i], true);
						if (range != null)
						{
							if (range.TickMarksFillColor != null)
							{
								_arTickMarksMajor[i].Fill = range.TickMarksFillColor;
							}

							if (range.TickMarksColor != null)
							{
								_arTickMarksMajor[i].Stroke = range.TickMarksColor;
							}
						}
					}
				}

				for (i = 0; i < _arTickMarksMinor.Count; i++)
				{
					_arTickMarksMinor[i].Fill = _tickMarkMinorFill == null ? _impl.GetColor(ColorField.TickMarkMinorFill) : _tickMarkMinorFill;
					_arTickMarksMinor[i].Stroke = _tickMarkMinor == null ? _impl.GetColor(ColorField.TickMarkMinor) : _tickMarkMinor;

					if (_arTickMarksMinor.Count == _arTickMarksMinorValues.Count)
					{
						ColoredRange range = GetColoredRangeByValue(_arTickMarksMinorValues[i], true);
						if (range != null)
						{
							if (range.TickMarksFillColor != null)
							{
								_arTickMarksMinor[i].Fill = range.TickMarksFillColor;
							}

							if (range.TickMarksColor != null)
							{
								_arTickMarksMinor[i].Stroke = range.TickMarksColor;
							}
						}
					}
				}

				// Pointers are recolored and repositioned together, so a color change also
				// refreshes their placement.
				for (i = 0; i < _pointers.Count; i++)
				{
					Pointer pointer = _pointers[i];

					pointer.SetColors();
					ReposPointer(pointer);
				}

				// text labels
				for (int idx = 0; idx < _textLabels.Count; idx++)
				{
					TextBlock text = _textLabels[idx];

					bool textLabelColorIsSet = false;

					// Range label colors apply only when every label has a value; the ranges are
					// scanned directly because only LabelColor matters here, and the first range
					// with a LabelColor whose span contains the value wins.
					if (_textValues.Count == _textLabels.Count)
					{
						for (int j = 0; j < this._coloredRanges.Count; j++)
						{
							double dblPointVal = _textValues[idx];
							ColoredRange range = this._coloredRanges[j];

							if (range.LabelColor != null && MathUtils.dorvanex_in_range(dblPointVal, range.From, range.To))
							{
								text.Foreground = range.LabelColor;
								textLabelColorIsSet = true;
								break;
							}

						}
					}

					// The scale's TextColor, or the parent's Text color, is used when no range set
					// a label color.
					if (!textLabelColorIsSet)
					{
						text.Foreground = _text == null ? _impl.GetColor(ColorField.Text) : _text;
					}
				}
			}
		}

		#endregion Internal methods

		#region Private methods

		/// <summary>
		/// Called when dependency property has been changed.
		/// </summary>
		private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Scale scl = d as Scale;

			// Only attached scales react. With DrawTextBeforeTicks set, the parent rebuilds all UI
			// elements instead of this scale re-laying out alone.
			if (scl != null && scl._impl != null)
			{
				if (scl.DrawTextBeforeTicks)
				{
					scl._impl.RebuildUIElements();
					return;
				}

				scl.AdjustLayout();
			}
		}


		/// <summary>
		/// Called when collection <see cref="Pointers"/> has been changed.
		/// </summary>
		void _pointers_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			for (int i = 0; i < _pointers.Count; i++)
			{
				_pointers[i].SetScale(this);
			}

			if (_impl != null)
			{
				_impl.RebuildUIElements();
			}
		}
		#endregion Private methods

		internal virtual void AdjustLayout()
		{
			int i = 0;

			if (_impl == null)
			{
				return;
			}

			// Clean tickmarks and text labels
			for (i = 0; i < this._arTickMarksMajor.Count; i++)
			{
				((PathGeometry)this._arTickMarksMajor[i].Data).Figures.Clear();
			}

			for (i = 0; i < this._arTickMarksMinor.Count; i++)
			{
				((PathGeometry)this._arTickMarksMinor[i].Data).Figures.Clear();
			}

			this._arTickMarksMajor.Clear();
			this._arTickMarksMinor.Clear();

			// A null Figures collection is replaced rather than cleared, so later Add calls have a
			// target.
			if (((PathGeometry)this._geometry.Data).Figures == null)
			{
				((PathGeometry)this._geometry.Data).Figures = new PathFigureCollection();
			}
			else
			{
				((PathGeometry)this._geometry.Data).Figures.Clear();
			}


			// Draw frame
			PathFigure frame = new PathFigure();
			// The frame width at both ends is the larger tick size: with major 10 and minor 5, the
			// frame is drawn with 10 and 10.
			double offset = Math.Max(MajorTickMarkSize, MinorTickMarkSize);

			this.CreateRangeShape(frame, ValueFrom, ValueTo, offset, offset, OffsetFromFrame, true);
			((PathGeometry)this._geometry.Data).Figures.Add(frame);

			// The position of the first label in the parent's element list is taken before the
			// labels are removed and passed as iTextLabelIndex, so the rebuilt labels can go back
			// to the same spot; it is -1 when there were no labels.
			int indxLabels = _textLabels.Count > 0 ? _impl._uiElements.IndexOf(_textLabels[0]) : -1;

			for (i = 0; i < _textLabels.Count; i++)
			{
				_impl._uiElements.Remove(_textLabels[i]);
			}

			// The labels and all value lists are emptied before the rebuild, so the rebuild can
			// refill them and the count checks in SetColors can match.
			_textLabels.Clear();
			_textValues.Clear();
			this._arTickMarksMajorValues.Clear();
			this._arTickMarksMinorValues.Clear();

			RebuildTickMarksAndLabels(indxLabels);
			// SetColors must run after RebuildTickMarksAndLabels, because it colors the paths and
			// labels that call has just created.
			this.SetColors();

			for (i = 0; i < this._pointers.Count; i++)
			{
				Pointer pointer = this._pointers[i];

				this.ReposPointer(pointer);
			}

			// Colored ranges
			_maxRangeSize = 0.0;
			for (i = 0; i < this._coloredRanges.Count; i++)
			{
				ColoredRange range = this._coloredRanges[i];
				this.RebuildColoredRange(range);
				_maxRangeSize = Math.Max(_maxRangeSize, Math.Max(range.WidthFrom, range.WidthTo));
			}
		}

		internal void RebuildColoredRange(ColoredRange range)
		{
			if (_impl == null)
			{
				return;
			}

			if (((PathGeometry)range._geometry.Data).Figures == null)
			{
				((PathGeometry)range._geometry.Data).Figures = new PathFigureCollection();
			}
			else
			{
				((PathGeometry)range._geometry.Data).Figures.Clear();
			}

			PathFigure shape = new PathFigure();
			// The range sits beyond the frame by its own offset plus the frame size minus one
			// (never negative). A frame size of 3 and an OffsetFromFrame of 2 give 4.
			this.CreateRangeShape(shape, range.From, range.To, range.WidthFrom, range.WidthTo, range.OffsetFromFrame + Math.Max(0, _impl.GetFrameSize() - 1), false);
			((PathGeometry)range._geometry.Data).Figures.Add(shape);
		}

		internal string GetTextLabel(double dblVal)
		{
			try
			{
				// A format string that ToString rejects yields the label "Err" instead of an
				// exception during layout.
				return _strLabelTextFormat == null ? (dblVal.ToString()) : (dblVal.ToString(_strLabelTextFormat));
			}
			catch
			{
				return "Err";
			}
		}

		// Size of text label with maximum width
		internal Size _sizeMaxLabel;

		internal void CalcTextLabelMaxSize(ContentControl thisControl)
		{
			if (thisControl == null)
			{
				return;
			}

			// The maximum is measured from scratch with the control's font settings, over the same
			// label positions as the loop below.
			_sizeMaxLabel.Width = _sizeMaxLabel.Height = 0.0;

			double dir = ValueTo > ValueFrom ? (StepValue) : (-StepValue);
			TextBlock text = new TextBlock();

			text.FontSize = thisControl.FontSize;
			text.FontFamily = thisControl.FontFamily;
			text.FontWeight = thisControl.FontWeight;

			int step = 0;
			// Example with ValueFrom 0, ValueTo 16, StepValue 5 and MajorTickMarkStep 2: pos runs
			// 0, 5, 10, 15. Steps 0 and 2 are labeled by the modulo test, and 15 is labeled
			// because 20 > 16 sets stop.
			for (double pos = ValueFrom; (dir > 0 && pos <= ValueTo) || (dir < 0 && pos >= ValueTo); pos += dir, step++)
			{
				// stop marks the last position before passing ValueTo, but only on an ascending
				// scale; on a descending one the last value is not forced to get a label.
				bool stop = ValueTo > ValueFrom && pos + dir > ValueTo;
				bool hasLabel = MajorTickMarkStep != 0 && step % MathUtils.dorvanex_round(MajorTickMarkStep) == 0;

				if (!hasLabel)
				{
					if (step == 0 || stop)
					{
						hasLabel = true;
					}
				}

				if (hasLabel)
				{
					// The single TextBlock is reused for every candidate label, and only its
					// measured size is kept.
					text.Text = GetTextLabel(pos);
					// WPF sizes a TextBlock only when it is measured (Silverlight at once).
					text.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

					_sizeMaxLabel.Width = Math.Max(_sizeMaxLabel.Width, text.DesiredSize.Width);
					_sizeMaxLabel.Height = Math.Max(_sizeMaxLabel.Height, text.DesiredSize.Height);
				}
			}
		}
	}
}
