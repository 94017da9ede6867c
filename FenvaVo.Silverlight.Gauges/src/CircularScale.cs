/*
 * Maps scale values onto angles of a circle and uses that mapping to build a circular gauge's tick
 * marks, text labels, colored range bands and pointers. AngleFrom, AngleTo and Closed are
 * dependency properties, and a change to any of them goes through OnPropertyChanged to
 * AdjustLayout. Most drawing and hit-test methods first get the owning CircularGaugeImpl through
 * GetImpl and return a neutral result (false, 0, double.MinValue or an empty point) when there is
 * none; otherwise they read its centre and radius. Angles are degrees counterclockwise from the
 * positive X axis, with screen Y flipped (y = centre.Y - sin * r). ReposPointer builds each
 * pointer's shape along AngleFrom, and MovePointer then turns it to its value with a
 * RotateTransform about the centre.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using FenvaVo.Silverlight.Common;


namespace FenvaVo.Silverlight.Gauges
{
	/// <summary>
	/// Encapsulates a circular scale parameters
	/// </summary>
	public class CircularScale : Scale
	{
		/// <summary>
		/// AngleFrom defaults to 225 and AngleTo to -45, so a default open scale spans 270 degrees
		/// clockwise over the top; Closed defaults to false.
		/// </summary>
		public static readonly DependencyProperty AngleFromProperty;
		public static readonly DependencyProperty AngleToProperty;
		public static readonly DependencyProperty ClosedProperty;

		/// <summary>
		/// All three registrations share OnPropertyChanged, so changing any of them re-runs
		/// AdjustLayout on the scale.
		/// </summary>
		static CircularScale()
		{
			AngleFromProperty = DependencyProperty.Register("AngleFrom",
				typeof(double), typeof(CircularScale), new PropertyMetadata(225.0, new PropertyChangedCallback(OnPropertyChanged)));

			AngleToProperty = DependencyProperty.Register("AngleTo",
				typeof(double), typeof(CircularScale), new PropertyMetadata(-45.0, new PropertyChangedCallback(OnPropertyChanged)));

			ClosedProperty = DependencyProperty.Register("Closed",
				typeof(bool), typeof(CircularScale), new PropertyMetadata(false, new PropertyChangedCallback(OnPropertyChanged)));
		}


		/// <summary>
		/// Gets or sets a start angle at the scale.
		/// </summary>
		public double AngleFrom
		{
			get
			{
				return (double)GetValue(AngleFromProperty);
			}
			set
			{
				SetValue(AngleFromProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets a finish angle at the scale.
		/// </summary>
		public double AngleTo
		{
			get
			{
				return (double)GetValue(AngleToProperty);
			}
			set
			{
				SetValue(AngleToProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether a scale of gauge is closed. A closed scale spans 
		/// the whole circle (360 degrees).
		/// </summary>
		public bool Closed
		{
			get
			{
				return ((bool)GetValue(ClosedProperty));
			}
			set
			{
				SetValue(ClosedProperty, value);
			}
		}

		/// <summary>
		/// Returns null both when no implementation is attached and when the attached one is not a
		/// CircularGaugeImpl.
		/// </summary>
		internal CircularGaugeImpl GetImpl()
		{
			if (_impl == null)
			{
				return null;
			}

			return _impl as CircularGaugeImpl;
		}

		/// <summary>
		/// For an open scale this is the signed span from AngleFrom to AngleTo (-270 with the
		/// defaults). A closed scale reports +360 whatever its angles are, and each caller flips
		/// that sign itself so that a closed scale also runs clockwise.
		/// </summary>
		internal double GetAngleDelta()
		{
			if (!Closed)
			{
				return AngleTo - AngleFrom;
			}
			else
			{
				return 360.0;
			}
		}

		protected double ValueToAngle(double dblValue)
		{
			double dblMinimum = Math.Min(ValueFrom, ValueTo);
			double dblMaximum = Math.Max(ValueFrom, ValueTo);

			// A value outside the range is not clamped here; it maps to angle 0.0, which points to
			// the right.
			if (dblValue < dblMinimum || dblValue > dblMaximum)
			{
				return 0.0;
			}

			double dblAngleDelta = GetAngleDelta();
			if (Closed)
			{
				// Turns the closed scale's +360 into -360 so that values run clockwise from
				// AngleFrom, as they do on a default open scale.
				dblAngleDelta = -dblAngleDelta;
			}
			// Linear interpolation. With the default angles and a range of 0 to 100, a value of 50
			// gives 225 + (-270 / 100) * 50 = 90, straight up.
			double dblAngle = AngleFrom + (dblAngleDelta / (ValueTo - ValueFrom)) * (dblValue - ValueFrom);

			return dblAngle;
		}

		/// <summary>
		/// Fills the figure with a band between two values: an outer arc, a line inward, an inner
		/// arc back to the start, then the figure is closed. Its width can taper from dblStartWidth
		/// to dblFinishWidth. It returns false when no implementation is attached or when the outer
		/// radius leaves no room.
		/// </summary>
		internal override bool CreateRangeShape(System.Windows.Media.PathFigure shape, double dblStartValueIn, double dblFinishValueIn, double dblStartWidth, double dblFinishWidth, double dblOffsetFromFrame, bool bWholeScale)
		{
			CircularGaugeImpl impl = GetImpl();
			if (impl == null)
			{
				return false;
			}

			double dblStartValue = MathUtils.dorvanex_clamp(dblStartValueIn, Math.Min(ValueFrom, ValueTo), Math.Max(ValueFrom, ValueTo));
			double dblFinishValue = MathUtils.dorvanex_clamp(dblFinishValueIn, Math.Min(ValueFrom, ValueTo), Math.Max(ValueFrom, ValueTo));

			double dblRadius = impl.GetRadius();

			Point center = impl.GetCenter();

			// When labels are drawn outside the ticks, the band moves inward by the widest label
			// plus one pixel, so it stays clear of the text.
			if (DrawTextBeforeTicks)
			{
				CalcTextLabelMaxSize(impl._control);
				dblRadius -= _sizeMaxLabel.Width + 1.0;
			}

			double dblStartAngle = ValueToAngle(dblStartValue);

			// An arc whose end point equals its start point draws nothing, so a whole closed scale
			// stops 0.1 degree short of a full turn.
			double dblFinishAngle = 
				Closed && bWholeScale 
					? dblStartAngle + 359.9 
					: ValueToAngle(dblFinishValue);

			double cos_start = Math.Cos(MathUtils.dorvanex_deg2rad(dblStartAngle));
			double sin_start = Math.Sin(MathUtils.dorvanex_deg2rad(dblStartAngle));

			double cos_finish = Math.Cos(MathUtils.dorvanex_deg2rad(dblFinishAngle));
			double sin_finish = Math.Sin(MathUtils.dorvanex_deg2rad(dblFinishAngle));

			// Two zero widths mean that the band takes the major tick mark size at both ends.
			if (dblStartWidth == 0.0 && dblFinishWidth == 0.0)
			{
				dblStartWidth = MajorTickMarkSize;
				dblFinishWidth = dblStartWidth;
			}

			double rOuter = dblRadius - dblOffsetFromFrame - 1.0;

			if (rOuter <= 0.0)
			{
				return false;
			}

			// Each inner radius is kept at least half the cap size plus 0.5 from the centre, so a
			// wide band never reaches across the centre cap.
			double rInner = Math.Max(.5 + impl.GetCapSize() / 2.0, rOuter - dblStartWidth);
			double r2Inner = Math.Max(.5 + impl.GetCapSize() / 2.0, rOuter - dblFinishWidth);

			// A sweep of 175 degrees or more is drawn with the large-arc flag. Values near 180
			// degrees lean towards the large arc.
			bool bIsLargeAngle = Math.Abs(dblFinishAngle - dblStartAngle) >= 175.0;

			shape.StartPoint = new System.Windows.Point(center.X + cos_start * rOuter, center.Y - sin_start * rOuter);

			ArcSegment arcSegment = new ArcSegment();
			arcSegment.Point = new Point(center.X + cos_finish * rOuter, center.Y - sin_finish * rOuter);
			arcSegment.Size = new Size(rOuter, rOuter);
			arcSegment.IsLargeArc = bIsLargeAngle;
			// Decreasing angles run clockwise on screen because Y is flipped. The inner arc below
			// uses the opposite direction, because it travels back from the finish to the start.
			arcSegment.SweepDirection = dblStartAngle > dblFinishAngle ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
			shape.Segments.Add(arcSegment);

			LineSegment line = new LineSegment();
			line.Point = new System.Windows.Point(center.X + cos_finish * r2Inner, center.Y - sin_finish * r2Inner);
			shape.Segments.Add(line);

			ArcSegment arcSegment2 = new ArcSegment();
			arcSegment2.Point = new System.Windows.Point(center.X + cos_start * rInner, center.Y - sin_start * rInner);
			// The inner arc uses one radius, the average of the two inner radii, so a tapered
			// band's inner edge is drawn as an arc that fits between them.
			arcSegment2.Size = new Size(0.5 * (rInner + r2Inner), 0.5 * (rInner + r2Inner));
			arcSegment2.IsLargeArc = bIsLargeAngle;
			arcSegment2.SweepDirection = dblStartAngle < dblFinishAngle ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
			shape.Segments.Add(arcSegment2);

			shape.IsClosed = true;
			return true;
		}

		/// <summary>
		/// After the base layout, the gauge outline is rebuilt when the implementation's shape
		/// depends on the ticks area, because a change to the scale can move that area.
		/// </summary>
		internal override void AdjustLayout()
		{
			base.AdjustLayout();

			CircularGaugeImpl impl = _impl as CircularGaugeImpl;

			// check if we have to re-create ticks and circle area
			if (impl != null && impl.IsShapeByTicksArea())
			{
				_impl.RebuildShape();
			}
		}

		/// <summary>
		/// Pointer.Length is a percentage of the radius. For example, 30 becomes 0.3, which is
		/// raised to the 0.5 floor and gives half the radius; 150 is capped at the full radius. A
		/// length of 0 instead reaches to the minor ticks, radius - (MinorTickMarkSize +
		/// OffsetFromFrame).
		/// </summary>
		internal double GetPointerLen(Pointer pointer, double radius)
		{
			CircularGaugeImpl impl = GetImpl();
			if (impl == null)
			{
				return 0.0;
			}

			double dblLength = MathUtils.dorvanex_clamp(pointer.Length / 100.0, 0.0, 1.0);

			if (dblLength == 0.0)
			{
				dblLength = radius - (MinorTickMarkSize + OffsetFromFrame);
			}
			else
			{
				dblLength = radius * MathUtils.dorvanex_clamp(dblLength, .5, 1.0);
			}

			return dblLength;
		}

		/// <summary>
		/// Rebuilds a pointer's geometry along AngleFrom, which is the unrotated position. It then
		/// calls MovePointer so that the RotateTransform swings it to the current value.
		/// </summary>
		internal override void ReposPointer(Pointer pointer)
		{
			CircularGaugeImpl impl = GetImpl();
			if (impl == null)
			{
				return;
			}

			Point center = impl.GetCenter();

			// The pointer radius is 5 pixels short of the frame offset. GetPointerCenter uses the
			// same radius, so mouse picking matches the drawn pointer.
			double dblRadius = impl.GetRadius() - OffsetFromFrame - 5.0;

			double dblLen = GetPointerLen(pointer, dblRadius);

			double dblExtraLen = 0.0;

			if (pointer.Extended)
			{
				// An extended pointer gets a tail behind the centre. The tail is 0.75 of the cap
				// size when there is a cap, otherwise a quarter of the length, and it is never
				// more than half the length.
				dblExtraLen = MathUtils.dorvanex_clamp(impl.GetCapSize() > 0.0 ? impl.GetCapSize() / 2.0 * 1.5 : dblLen / 4.0, 0.0, dblLen / 2.0);
			}

			double dblAngle = MathUtils.dorvanex_deg2rad(AngleFrom);

			dblAngle = MathUtils.dorvanex_normalize_rad(dblAngle);

			if (dblExtraLen > 0.0)
			{
				dblLen += dblExtraLen;

				// The shape's origin moves backwards along AngleFrom by the tail length and the
				// length grows by the same amount, so the tip stays where it was.
				center.X -= Math.Cos(dblAngle) * dblExtraLen;
				center.Y += Math.Sin(dblAngle) * dblExtraLen;
			}

			// The width is capped at a tenth of the pointer radius.
			double dblWidth = MathUtils.dorvanex_clamp(pointer.Width, 0.0, dblRadius / 10.0);

			pointer.CreateShape(center, dblWidth, dblLen, dblAngle);

			MovePointer(pointer);
		}

		/// <summary>
		/// Rotates the pointer geometry and its shadow about the gauge centre. The angle is
		/// proportional to the value, and it is counted from the AngleFrom orientation that
		/// ReposPointer built.
		/// </summary>
		internal override void MovePointer(Pointer pointer, bool useAnimation = false)
		{
			CircularGaugeImpl impl = GetImpl();
			if (impl == null)
			{
				return;
			}

			double angle = GetAngleDelta();

			// A positive RotateTransform angle turns clockwise on screen. For an open scale the
			// math delta is negated; for the defaults, -270 becomes 270 degrees clockwise. A
			// closed scale's +360 already means clockwise.
			if (!Closed)
			{
				angle = -angle;
			}

			double rot = angle * (pointer.Value - ValueFrom) / (ValueTo - ValueFrom);

			for (int i = 0; i < 2; i++)
			{
				// The first pass handles the pointer and the second its shadow; a null geometry
				// stops the loop, so with no pointer geometry the shadow is skipped too.
				Polygon pointerPolygon = i == 0 ? pointer._geometry : pointer._geometryShadow;

				if (pointerPolygon == null)
				{
					break;
				}

				RotateTransform rotateTransform = (((UIElement)pointerPolygon).RenderTransform as RotateTransform);

				// A new transform is applied at once when none exists, when animation was not
				// requested or when the pointer's style is NoAnimation. Otherwise the current
				// transform is animated from its present angle to the new one.
				if (rotateTransform == null || !useAnimation || pointer.AnimationStyle == AnimationStyle.NoAnimation)
				{
					rotateTransform = new RotateTransform();
					rotateTransform.Angle = rot;
					rotateTransform.CenterX = impl.GetCenter().X;
					rotateTransform.CenterY = impl.GetCenter().Y;
					((UIElement)pointerPolygon).RenderTransform = rotateTransform;
				}
				else
				{
					pointer.ShowAnimation(rotateTransform.Angle, rot, rotateTransform, RotateTransform.AngleProperty);
				}
			}

			impl.OnPointerValueChanged(pointer);
		}

		/// <summary>
		/// Creates tick-mark paths and label TextBlocks from ValueFrom to ValueTo in StepValue
		/// steps. It records them in the major and minor lists with their values and adds them to
		/// the gauge's UI elements. The angle moves clockwise by a fixed radian step for each
		/// value.
		/// </summary>
		internal override void RebuildTickMarksAndLabels(int iTextLabelIndex)
		{
			CircularGaugeImpl impl = GetImpl();
			if (impl == null)
			{
				return;
			}

			Point center = impl.GetCenter();
			double dblRadius = impl.GetRadius() - OffsetFromFrame  - 1; // "offsetFromFrame" value then frame size must be taken into account - 1
			double dblOffsetFromFrame = dblRadius;

			if (DrawTextBeforeTicks)
			{
				CalcTextLabelMaxSize(impl._control);
				dblOffsetFromFrame -= _sizeMaxLabel.Width + 1.0/* extra space */;
			}

			// The step takes the sign of the range's direction, so the loop also works on a
			// descending scale.
			double step = ValueTo > ValueFrom ? StepValue : -StepValue;

			double angle = MathUtils.dorvanex_deg2rad(AngleFrom);
			// A closed scale ends a full turn clockwise from AngleFrom, at the same place where it
			// starts.
			double last = Closed ? (-360.0 + AngleFrom) : AngleTo;

			// Radians per step. With the default angles, a range of 0 to 100 and a StepValue of
			// 10, this is 270 degrees / 10 = 27 degrees per tick.
			double dblAngleStep = MathUtils.dorvanex_deg2rad(AngleFrom - last) / ((ValueTo - ValueFrom) / step);

			double cosa = 0.0;
			double sina = 0.0;

			int cnt = 0;

			for (double dblValue = ValueFrom; 
				(step > 0.0 && dblValue <= ValueTo) || (step < 0.0 && dblValue >= ValueTo); 
				 dblValue += step, ++cnt)
			{
				MathUtils.AdjustDouble(ref dblValue, 4);

				// This is true only on an ascending scale, for the final value of the loop; a
				// descending scale gets no forced last major tick.
				bool bIsLast = ValueTo > ValueFrom && dblValue + step > ValueTo;

				// Every round(MajorTickMarkStep)-th tick is major; for example, a step of 5 makes
				// ticks 0, 5, 10 … major. The first tick and an ascending scale's last tick are
				// always made major.
				bool bMajor =
					MajorTickMarkStep != 0
					? (cnt % MathUtils.dorvanex_round(MajorTickMarkStep) == 0)
					: false;

				if (!bMajor && (cnt == 0 || bIsLast))
				{
					bMajor = true;
				}

				double dblTickMarkSize =
					bMajor
					? MajorTickMarkSize
					: MinorTickMarkSize;

				bool bSkipTick = dblTickMarkSize == 0.0;
				bool bSkipText = false;

				// On a closed scale the first tick and label would sit on top of the last ones, so
				// they are dropped.
				if (Closed && cnt == 0)
				{
					bSkipTick = true;
					bSkipText = true;
				}

				cosa = Math.Cos(angle);
				sina = Math.Sin(angle);

				if (!bSkipTick)
				{
					double dblTxtOffset = dblOffsetFromFrame;

					// With labels outside the ticks, minor ticks move inward by their own length
					// and so line up with the inner ends of the major ticks.
					if (!bMajor && DrawTextBeforeTicks)
					{
						dblTxtOffset -= dblTickMarkSize;
					}

					PathFigure shape = new PathFigure();
					Point ptStart = new Point(center.X + dblTxtOffset * cosa, center.Y - dblTxtOffset * sina);
					// The tick runs from its outer point inward towards the centre by the tick
					// size.
					Point ptFinish = new Point(ptStart.X - cosa * dblTickMarkSize, ptStart.Y + sina * dblTickMarkSize);

					BuildTickMark(shape,
						bMajor ? _majorTickMarkStyle : _minorTickMarkStyle,
						ptStart, ptFinish,
						angle, dblTickMarkSize, bMajor);

					Path pathTickMark = new Path();
					pathTickMark.Data = new PathGeometry();
					((PathGeometry)pathTickMark.Data).Figures = new PathFigureCollection();
					((PathGeometry)pathTickMark.Data).Figures.Add(shape);

					if (bMajor)
					{
						_arTickMarksMajor.Add(pathTickMark);
						_arTickMarksMajorValues.Add(dblValue);
					}
					else
					{
						_arTickMarksMinor.Add(pathTickMark);
						_arTickMarksMinorValues.Add(dblValue);
					}

					impl._uiElements.Add(pathTickMark);
				}

				if (!bSkipText)
				{
					if (bMajor && DrawTextLabels)
					{
						TextBlock text = new TextBlock();

						text.Text = GetTextLabel(dblValue);
						text.HorizontalAlignment = HorizontalAlignment.Center;
						text.VerticalAlignment = VerticalAlignment.Center;

						// A label is placed by its centre, so its distance from the centre is
						// reduced by half its width times |cos|. This keeps wide labels near the
						// left and right from crossing the ticks.
						double dblMargin = DrawTextBeforeTicks ? 6 : 2 * Math.Max(3, dblTickMarkSize);

						text.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
						double dblOffset = dblRadius - dblMargin - Math.Abs(cosa) * text.DesiredSize.Width / 2.0 - 2.0;
						Point ptOffset = new Point(cosa * dblOffset, -sina * dblOffset);

						// The label is centred in its container, so a top-left margin of twice the
						// offset moves its centre by exactly that offset.
						text.Margin = new Thickness(2 * ptOffset.X, 2 * ptOffset.Y, 0, 0);

						text.Foreground = _text == null ? impl.GetColor(ColorField.Text) : _text;

						// When labels are not to be added, they are still measured and recorded in
						// the label lists, but they are not put into the UI elements. Otherwise
						// they are inserted after the already recorded labels, starting at
						// iTextLabelIndex, so the layer order is kept.
						if (!_dontAddLabels)
						{
							if (iTextLabelIndex >= 0)
							{
								impl._uiElements.Insert(iTextLabelIndex + _textLabels.Count, text);
							}
							else
							{
								impl._uiElements.Add(text);
							}
						}

						_textLabels.Add(text);
						_textValues.Add(dblValue);
					}
				}

				angle -= dblAngleStep;
			}
		}

		/// <summary>
		/// Performs hit test in the scale.
		/// </summary>
		/// <param name="pt">A point to be tested.</param>
		/// <param name="bInsideGauge">If true, the point must be in the inside gauge area.</param>
		/// <returns>Returns the scale value at the point if successful or else <typeparamref name="Double.MinValue"/> is returned.</returns>
		public override double HitTestValue(Point pt, bool bInsideGauge = true)
		{
			// Turns a point into a scale value by its angle around the centre. It returns
			// double.MinValue when there is no implementation, when the point is outside the
			// radius while bInsideGauge is set, or when the span is zero.
			CircularGaugeImpl impl = GetImpl();
			if (impl == null)
			{
				return double.MinValue;
			}

			Point center = impl.GetCenter();

			double radius = impl.GetRadius() - OffsetFromFrame  - 1; // "offsetFromFrame" value then frame size must be taken into account - 1

			// check if it is in the gauge area
			double dist = MathUtils.dorvanex_distance(pt, center);

			if (bInsideGauge && dist > radius)
			{
				return double.MinValue;
			}

			// verify angles
			double delta = Math.Abs(GetAngleDelta());

			if (delta == 0.0)
			{
				return double.MinValue;
			}

			// Both end angles are normalized and compared. For the default ends, the stretch
			// tested below is the uncovered bottom gap between 225 and -45.
			bool bInverted = !Closed && AngleTo < AngleFrom;
			double to = Closed ? AngleFrom + 360.0 : AngleTo;

			double angle = MathUtils.dorvanex_normalize_deg(MathUtils.dorvanex_rad2deg(MathUtils.dorvanex_angle(center, pt, true)));
			double angleFrom = MathUtils.dorvanex_normalize_deg(AngleFrom);
			double angleTo = MathUtils.dorvanex_normalize_deg(to);

			bool bInRange = false;

			if (bInverted)
			{
				bInRange = angle < angleTo && angle > angleFrom;
			}
			else
			{
				bInRange = angle < angleFrom && angle > angleTo;

			}

			// A point in that gap snaps to whichever normalized end angle is nearer.
			if (bInRange)
			{
				angle = Math.Abs(angleTo - angle) > Math.Abs(angleFrom - angle) ? angleFrom : angleTo;
			}

			// The angle is measured counterclockwise from AngleTo on an inverted scale and from
			// AngleFrom otherwise. With default angles and a range of 0 to 100, a point straight
			// up is 135 degrees from -45, so 135 * 100 / 270 = 50, and ValueTo - 50 = 50.
			angle = MathUtils.dorvanex_normalize_deg(angle - (bInverted ? to : AngleFrom));

			double val = angle * (ValueTo - ValueFrom) / delta;
			if (bInverted)
			{
				val = ValueTo - val;
			}
			else
			{
				val = ValueFrom + val;
			}

			// Clamped so that snapping and rounding can never return a value outside the range.
			val = MathUtils.dorvanex_clamp(val, Math.Min(ValueFrom, ValueTo), Math.Max(ValueFrom, ValueTo));

			return val;
		}

		/// <summary>
		/// Determines whether a point is inside the scale.
		/// </summary>
		/// <param name="pt">A point to check.</param>
		/// <returns><typeparamref name="True"/> if point is inside; <typeparamref name="False"/> otherwise.</returns>
		internal override bool IsPointInside(Point pt)
		{
			CircularGaugeImpl impl = GetImpl();
			if (impl == null)
			{
				return false;
			}

			// A closed scale covers every angle, so any point is inside it.
			if (Closed)
			{
				return true;
			}

			double angle =
				MathUtils.dorvanex_normalize_deg(
					MathUtils.dorvanex_rad2deg(MathUtils.dorvanex_angle(impl.GetCenter(), pt, true)));

			double angleFrom = MathUtils.dorvanex_normalize_deg(AngleFrom);
			double angleTo = MathUtils.dorvanex_normalize_deg(AngleTo);

			return MathUtils.dorvanex_in_range(angle, angleFrom, angleTo);
		}

		/// <summary>
		/// Returns the midpoint of the pointer along its current angle, for the pointer's value.
		/// OnMouseDown uses it to find the pointer nearest a click.
		/// </summary>
		internal override Point GetPointerCenter(Pointer pointer)
		{
			Point pointerCenter = new Point();

			CircularGaugeImpl impl = GetImpl();
			if (impl == null)
			{
				return pointerCenter;
			}

			Point center = impl.GetCenter();
			double dblRadius = impl.GetRadius() - OffsetFromFrame - 5.0;
			double dblLen = GetPointerLen(pointer, dblRadius) / 2.0;

			// The closed scale gets the same -1 sign as in ValueToAngle, so this angle matches
			// where MovePointer turned the pointer.
			double rot = MathUtils.dorvanex_deg2rad(AngleFrom + (Closed ? -1.0 : 1.0) * GetAngleDelta() * (pointer.Value - ValueFrom) / (ValueTo - ValueFrom));

			pointerCenter.X = (center.X + Math.Cos(rot) * dblLen);
			pointerCenter.Y = (center.Y - Math.Sin(rot) * dblLen);

			return pointerCenter;
		}

		private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			CircularScale scale = d as CircularScale;
			if (scale != null)
			{
				scale.AdjustLayout();
			}
		}
	}
}
