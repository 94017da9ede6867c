/*
 * Lays out a pie series. ArrangeUIElements keeps only the non-NaN data points, turns their
 * absolute values into percentages and computes a center, radii and an angle range for each slice.
 * It then builds each slice with CreateDoughnut and places the labels. The PieData on each
 * ChartDataPointPie entry is the state shared with GetDataPointText, ArrangeDataLabels and
 * GetFill, so these give slice-based results only after an arrange. GetHoleSize returns 0 here, so
 * slices are solid wedges unless a subclass supplies a hole fraction.
 */
#region Using directives

using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.ObjectModel;

#endregion
namespace FenvaVo.Silverlight.Charting
{
	/// <summary>
	/// Represents a rendered series.
	/// </summary>
	internal class PieSeries : BaseSeries<ChartDataPointPie>
	{
		#region Protected members

		/// <summary>
		/// Pie center after the fit adjustments, recorded at the end of ArrangeUIElements.
		/// </summary>
		protected Point _pieCenter;
		private double _pieHeight;
		/// <summary>
		/// Rect left after shrinking by explosion and stroke thickness; it is used to measure
		/// labels and as the fill rect when no slice matches.
		/// </summary>
		protected Rect _rectFinal;

		#endregion //Protected members

		/// <summary>
		/// Initializes a new instance of the <see cref="PieSeries"/> class.
		/// </summary>
		/// <param name="dataSeries">The data series.</param>
		public PieSeries(DataSeries dataSeries) : base(dataSeries)
		{
			// Emptied and refilled on every ArrangeUIElements, so indexes into it are valid only
			// until the next arrange.
			this._chartDataPoints = new Collection<ChartDataPointPie>();
		}

		/// <summary>
		/// Returns the text for data point with the specified index.
		/// </summary>
		/// <param name="dpIndex">Index of the data point.</param>
		/// <returns></returns>
		protected override string GetDataPointText(int uiDataPointIndex, int dpIndex)
		{
			// The lookup uses uiDataPointIndex because this list skips NaN points. A value of 12.5
			// percent prints as "12.50%", and any non-null custom text replaces the percentage.
			ChartDataPointPie cdpp = this._chartDataPoints[uiDataPointIndex];
			PieData pieData = cdpp.GetData();

			if (pieData.CustomText == null)
			{
				return pieData.Percentage.ToString("F2") + "%";
			}
			else
			{
				return pieData.CustomText;
			}
		}

		/// <summary>
		/// Arranges the data labels.
		/// </summary>
		/// <param name="rectPlot">The rect plot.</param>
		/// <param name="minIndex">The min index.</param>
		/// <param name="maxIndex">The max index.</param>
		protected override void ArrangeDataLabels(Rect rectPlot, int minIndex, int maxIndex, ChartAxis xAxis, ChartAxis yAxis)
		{
			// maxIndex is exclusive; ArrangeUIElements passes the entry count.
			for (int i = minIndex; i < maxIndex; i++)
			{
				ChartDataPointPie dp = this._chartDataPoints[i];
				DataLabelUIElement label = this._labels[i];
				double radiusX = dp.GetData().RadiusX;
				double radiusY = dp.GetData().RadiusY;
				double startangle = dp.GetData().StartAngle;
				double endangle = dp.GetData().EndAngle;
				Point exploded_angle = dp.GetData().ExplodedCenter;

				// Slice angles from ArrangeUIElements never decrease, so the first branch applies
				// and gives the midpoint; start 0 and end π/2 give π/4.
				double angle = (endangle > startangle) ? startangle + ((endangle - startangle) / 2) : startangle + ((startangle - endangle) / 2);

				// Angles run clockwise from the top, so X uses sin and Y subtracts cos because
				// screen Y grows downward. With radiusY 100 at angle 0, the label anchor sits 50
				// above the exploded center.
				Point marker_point = new Point(
					exploded_angle.X + radiusX / 2 * Math.Sin(angle),
					exploded_angle.Y - radiusY / 2 * Math.Cos(angle));

				// Labels are measured against the shrunk pie rect, so a label may be as large as
				// the pie area.
				label.LayoutRoot.Measure(new Size(this._rectFinal.Width, this._rectFinal.Height));
				Size size = label.LayoutRoot.DesiredSize; 
				// A zero-size rect at the anchor goes to dorvanex_inflate_rect with half the
				// label's measured width and height.
				Rect rect = new Rect(marker_point, new Size(0,0));

				rect = FenvaVo.Silverlight.Common.MathUtils.dorvanex_inflate_rect(rect, size.Width / 2, size.Height / 2);

				label.ArrangeUIElements(rect);

				// A point-level Visible always wins; UseElementSetting defers to the series setting,
				// and anything else hides the label.
				DataLabelVisibility vis = dp.GetRelatedDataPoint().DataLabelVisibility;
				label.Visible = vis == DataLabelVisibility.Visible ||
						(vis == DataLabelVisibility.UseElementSetting && this._dataSeries.ActualDataLabelVisibility == DataLabelVisibility.Visible);
			}
		}

		/// <summary>
		/// Arranges the UI elements.
		/// </summary>
		/// <param name="rectFinal">The rect final.</param>
		public override void ArrangeUIElements(Rect rectFinal)
		{
			// Copy of the incoming rect, taken before rectFinal is reassigned below.
			Rect rectPlot = new Rect(rectFinal.Left, rectFinal.Top, rectFinal.Width, rectFinal.Height);
			
			this._chartDataPoints.Clear();
			int count = this._dataSeries.DataPoints.Count;
			double dblTotalArea = 0;
			double dblMaxExplosion = 0;
			double maxThickness = 0;
			int i;

			for (i = 0; i < count; i++)
			{
				// NaN values produce no entry, and negative values count by magnitude. For Y
				// values 30, -10, NaN and 60 the total is 100, giving three entries of 30, 10 and
				// 60 percent that keep their original indexes 0, 1 and 3.
				double dblValue = this._dataSeries.DataPoints[i].YValue;

				if (!double.IsNaN(dblValue))
				{
					dblTotalArea += Math.Abs(dblValue);

					ChartDataPointPie dp = new ChartDataPointPie();
					dp.SetRelatedDataPoint(this._dataSeries.DataPoints[i], i);
					dp.GetData().Explosion = this._dataSeries.DataPoints[i].Explosion;
					dp.GetData().CustomText = this._dataSeries.DataPoints[i].DataLabelCustomText;

					this._chartDataPoints.Add(dp);
					dblMaxExplosion = Math.Max(dp.GetData().Explosion, dblMaxExplosion);
					// Stroke thickness is looked up by original data point index, not by entry
					// position.
					maxThickness = Math.Max(maxThickness, GetStrokeThickness(i));
				}
			}

			// With nothing to draw, the method returns before markers, labels or geometry are
			// created.
			if (dblTotalArea == 0)
			{
				this._chartDataPoints.Clear();
				return;
			}

			//calculating percentage
			foreach (ChartDataPointPie dp in this._chartDataPoints)
			{
				double dblValue = dp.GetRelatedDataPoint().YValue;

				if (dblValue < 0)
				{
					dblValue = Math.Abs(dblValue);
				}

				dp.GetData().Percentage = dblValue * 100 / dblTotalArea;
			}

			// Called before the geometry loop below, which casts each entry's ElementShape to
			// Path.
			this.CreateMarkesAndLabels(0, this._chartDataPoints.Count - 1, rectFinal);

			// Both the series explosion and the largest per-point explosion are reserved, then the
			// widest stroke. Slices pushed outward and their outlines therefore still fit in the
			// original rect.
			dblMaxExplosion += this._dataSeries.Explosion;
			bool bPseudo3D = false;
			bool bFitToPlotArea = !this._dataSeries.FitToPlotArea;
			double MIN_ANGLE = 30;

			rectFinal = FenvaVo.Silverlight.Common.MathUtils.dorvanex_inflate_rect(rectFinal, -dblMaxExplosion, -dblMaxExplosion);
			rectFinal = FenvaVo.Silverlight.Common.MathUtils.dorvanex_inflate_rect(rectFinal, -maxThickness, -maxThickness);

			Point pntCenter = new Point(rectFinal.Left + rectFinal.Width / 2, rectFinal.Top + rectFinal.Height / 2);

			// bPseudo3D is always false, so dblAngle is π/2: sin is 1 and cos is about 0.
			double dblAngle = (bPseudo3D) ? FenvaVo.Silverlight.Common.MathUtils.dorvanex_deg2rad(MIN_ANGLE) : Math.PI / 2;
			int nPerspective = 100;

			// nPerspective of 100 gives a factor of 0.2.
			double dblPerspectiveK = ((double)nPerspective) / 100 / 5;

			// For a 200×100 rect with bFitToPlotArea true, both radii are min(100, 100/2) = 50.
			// With bFitToPlotArea false the pie is a 100×50 ellipse and dblHeight is 10.
			double dblPieWidth = (bFitToPlotArea) ? 
				Math.Min(rectFinal.Width / 2, rectFinal.Height / (dblPerspectiveK * Math.Cos(dblAngle) + Math.Sin(dblAngle) * 2)) : rectFinal.Width / 2;
			double dblPieHeight = (bFitToPlotArea) ? dblPieWidth * Math.Sin(dblAngle) : 
				(bPseudo3D) ? rectFinal.Height / 2 - rectFinal.Height / 2 * dblPerspectiveK : rectFinal.Height / 2;

			double dblHeight = (bFitToPlotArea) ? dblPieWidth * dblPerspectiveK * Math.Cos(dblAngle) : 
				dblPieHeight * dblPerspectiveK;

			// Raises the center by half the thickness; at dblAngle π/2 the thickness is near zero,
			// so the shift is too.
			if(bFitToPlotArea) 
				pntCenter.Y -= dblHeight / 2;
			
			if((bPseudo3D) && (!bFitToPlotArea))
			{
				if(dblHeight < 5) dblHeight = 5;
			}

			// Keeps the vertical radius positive when the rect has collapsed.
			if (dblPieHeight <= 0)
			{
				dblPieHeight = 0.1d;
			}

			// InitialAngle is converted with dorvanex_deg2rad and becomes the start angle of the
			// first slice.
			double dblCurAngle = FenvaVo.Silverlight.Common.MathUtils.dorvanex_deg2rad(this._dataSeries.InitialAngle);
			double dblExplosion = this._dataSeries.Explosion;

			// The series explosion is taken off here and again for every slice below. With a width
			// of 100 and an explosion of 5, each slice's RadiusX is 90.
			dblPieWidth -= dblExplosion;
			dblPieHeight -= dblExplosion;

			//calculating ellipse parameters of each piece
			foreach (ChartDataPointPie dp in this._chartDataPoints)
			{
				double dblLocalExplosion = dp.GetData().Explosion;
				// A slice's center moves by its own explosion plus the series explosion, along its
				// middle angle. An offset of 10 at middle angle 0 moves it 10 up.
				double dblRadiusX = dblLocalExplosion + dblExplosion;
				double dblRegRadiusX = dblPieWidth-dblExplosion;
				double dblRegRadiusY = dblPieHeight-dblExplosion;
				// Percent becomes a sweep in radians: 25 gives π/2, and all entries together sum
				// to 2π.
				double dblPercentage = 2 * Math.PI * dp.GetData().Percentage / 100;
				double dblNextAngle = dblCurAngle + dblPercentage;
				double dblCenterAngle = (dblNextAngle > dblCurAngle) ?
					dblCurAngle + (dblNextAngle - dblCurAngle) / 2 :
					dblCurAngle + (dblCurAngle - dblNextAngle) / 2;
				Point pntExplosion = new Point()
				{
					X = pntCenter.X + dblRadiusX * Math.Sin(dblCenterAngle),
					Y = pntCenter.Y - dblRadiusX * Math.Cos(dblCenterAngle)
				};

				dp.GetData().StartAngle = dblCurAngle;
				dp.GetData().EndAngle = dblNextAngle;
				dp.GetData().RadiusX = dblRegRadiusX;
				dp.GetData().RadiusY = dblRegRadiusY;
				dp.GetData().ExplodedCenter = pntExplosion;

				dblCurAngle += dblPercentage;
			}

			// Saved for label measurement and for the fill fallback in GetFill.
			this._pieCenter = pntCenter;
			this._pieHeight = dblHeight;
			this._rectFinal = rectFinal;

			for (int k = 0; k < this._chartDataPoints.Count; k++)
			{
				ChartDataPointPie dp = this._chartDataPoints[k];
				PieData dpData = dp.GetData();
				EllipseGeometry ellipse = new EllipseGeometry();

				ellipse.Center = dpData.ExplodedCenter;
				ellipse.RadiusX = dpData.RadiusX;
				ellipse.RadiusY = dpData.RadiusY;

				Path path = dp.ElementShape as Path;
				// Slice angles are radians clockwise from the top, while CreateDoughnut takes
				// degrees counterclockwise from the right, hence 90 minus degrees. Start 0 becomes
				// 90 and π/2 becomes 0, so the finish angle is the smaller one.
				path.Data = CreateDoughnut(ellipse, this.GetHoleSize(), 90.0f - FenvaVo.Silverlight.Common.MathUtils.dorvanex_rad2deg(dpData.StartAngle), 90.0f - FenvaVo.Silverlight.Common.MathUtils.dorvanex_rad2deg(dpData.EndAngle), 0);
			}

			// Runs after the geometry because it reads each slice's radii, angles and exploded
			// center.
			this.ArrangeDataLabels(rectPlot, 0, this._chartDataPoints.Count, null, null);
		}

		/// <summary>
		/// Creates the doughnut geometry.
		/// </summary>
		/// <param name="ellipse">The ellipse geometry.</param>
		/// <param name="dblHolePerc">The HolePerc value in percents.</param>
		/// <param name="dblStartAngle">The starting angle in degrees. 0 is the top of ellipse.</param>
		/// <param name="dblFinishAngle">The finish height in degrees.</param>
		/// <param name="dblOffsetFromCenter">Offset from center for center animation.</param>
		/// <returns></returns>
		protected PathGeometry CreateDoughnut(EllipseGeometry ellipse, double dblHolePerc, double dblStartAngle, double dblFinishAngle, double dblOffsetFromCenter = 0)
		{
			// A radius below 1 yields null geometry, so a slice that small draws nothing.
			if (ellipse.RadiusX < 1 || ellipse.RadiusY < 1)
			{
				return null;
			}

			var pnthFigure = new PathFigure();
			// With a hole fraction of 0 the size is 0×0, which is not Size.IsEmpty. The inner
			// segments are therefore still added and collapse to the center, which turns the shape
			// into a wedge.
			var szHoleSize = new Size(ellipse.RadiusX * dblHolePerc, ellipse.RadiusY * dblHolePerc);
			// A single slice holding all the data gets start 90 and finish -270, a span of 360,
			// and is drawn as a full ellipse.
			bool bFullEllipse = (360 - Math.Abs(dblFinishAngle - dblStartAngle)) < 1e-6;

			//A full ellipse is drawn as a large arc whose end point
			//is slightly offset from its start point.
			if (bFullEllipse)
			{
				// The outer arc starts at the top and ends 0.001 to the left, because an arc whose
				// end point equals its start point is not drawn.
				pnthFigure.StartPoint = new Point(ellipse.Center.X, ellipse.Center.Y - ellipse.RadiusY);

				double offset = 0.001;
				var arc1 = new ArcSegment()
				{
					Point = new Point(ellipse.Center.X - offset, ellipse.Center.Y - ellipse.RadiusY),
					Size = new Size(ellipse.RadiusX, ellipse.RadiusY),
					IsLargeArc = true,
					SweepDirection = SweepDirection.Clockwise
				};

				pnthFigure.Segments.Add(arc1);

				if (!szHoleSize.IsEmpty)
				{
					var line2 = new LineSegment() { Point = new Point(ellipse.Center.X - offset, ellipse.Center.Y - szHoleSize.Height) };
					pnthFigure.Segments.Add(line2);

					var arc3 = new ArcSegment()
					{
						Point = new Point(ellipse.Center.X, ellipse.Center.Y - szHoleSize.Height),
						Size = new Size(szHoleSize.Width, szHoleSize.Height),
						IsLargeArc = true,
						SweepDirection = SweepDirection.Counterclockwise
					};

					pnthFigure.Segments.Add(arc3);
				}

			}
			else
			{
				// Points are center + (cos·radius, −sin·radius), so 90 degrees is the top and
				// angles grow counterclockwise on screen.
				double dblCos1 = Math.Cos(FenvaVo.Silverlight.Common.MathUtils.dorvanex_deg2rad(dblStartAngle));
				double dblSin1 = Math.Sin(FenvaVo.Silverlight.Common.MathUtils.dorvanex_deg2rad(dblStartAngle));
				double dblCos2 = Math.Cos(FenvaVo.Silverlight.Common.MathUtils.dorvanex_deg2rad(dblFinishAngle));
				double dblSin2 = Math.Sin(FenvaVo.Silverlight.Common.MathUtils.dorvanex_deg2rad(dblFinishAngle));
				// Spans of 180 degrees or more need the large arc. For slices from
				// ArrangeUIElements the start exceeds the finish, so the outer arc sweeps
				// clockwise.
				bool bLargeArcSegment = Math.Abs(dblFinishAngle - dblStartAngle) >= 180;
				bool bSweepDirection = dblStartAngle > dblFinishAngle;
				double currentAngleRadian;

				// A nonzero offset moves the ellipse center outward along the middle angle and
				// changes the passed ellipse. ArrangeUIElements passes 0, so this step is skipped
				// there.
				if (dblOffsetFromCenter != 0)
				{
					currentAngleRadian = 0.5 * (FenvaVo.Silverlight.Common.MathUtils.dorvanex_deg2rad(dblStartAngle) + FenvaVo.Silverlight.Common.MathUtils.dorvanex_deg2rad(dblFinishAngle));
					ellipse.Center = new Point(
						ellipse.Center.X + dblOffsetFromCenter * Math.Cos(currentAngleRadian),
						ellipse.Center.Y - dblOffsetFromCenter * Math.Sin(currentAngleRadian));
				}

				// Outline order: inner start point, out to the outer edge, outer arc, in to the
				// inner end point, then the inner arc back to the start.
				Point pnt1 = new Point(ellipse.Center.X + dblCos1 * szHoleSize.Width, ellipse.Center.Y - dblSin1 * szHoleSize.Height);
				pnthFigure.StartPoint = pnt1;

				var line1 = new LineSegment()
				{
					Point = new Point(
					ellipse.Center.X + dblCos1 * ellipse.RadiusX,
					ellipse.Center.Y - dblSin1 * ellipse.RadiusY)
				};

				pnthFigure.Segments.Add(line1);

				var arc2 = new ArcSegment()
				{
					Point = new Point(
					ellipse.Center.X + dblCos2 * ellipse.RadiusX,
					ellipse.Center.Y - dblSin2 * ellipse.RadiusY),
					Size = new Size(ellipse.RadiusX, ellipse.RadiusY),
					IsLargeArc = bLargeArcSegment,
					SweepDirection = (bSweepDirection) ? SweepDirection.Clockwise : SweepDirection.Counterclockwise
				};

				pnthFigure.Segments.Add(arc2);

				if (!szHoleSize.IsEmpty)
				{
					LineSegment line2 = new LineSegment()
					{
						Point = new Point(
					ellipse.Center.X + dblCos2 * szHoleSize.Width,
					ellipse.Center.Y - dblSin2 * szHoleSize.Height)
					};

					pnthFigure.Segments.Add(line2);

					ArcSegment arc3 = new ArcSegment()
					{
						Point = pnt1,
						Size = szHoleSize,
						IsLargeArc = bLargeArcSegment,
						SweepDirection = (!bSweepDirection) ? SweepDirection.Clockwise : SweepDirection.Counterclockwise
					};
					pnthFigure.Segments.Add(arc3);
				}
			}

			pnthFigure.IsClosed = true;

			var pntgr = new PathGeometry();
			pntgr.Figures = new PathFigureCollection();
			pntgr.Figures.Add(pnthFigure);

			return pntgr;
		}

		/// <summary>
		/// Creates the legend item.
		/// </summary>
		/// <param name="seriesIndex">Index of the series.</param>
		/// <param name="dpIndex">Index of the data point.</param>
		/// <returns></returns>
		public override FrameworkElement CreateLegendItem(int seriesIndex, int dpIndex)
		{
			var panel = CreateLegendItemGrid();
			// Pie legend items use an ellipse shape.
			panel.Children.Add(CreateLegendItemShape(seriesIndex, dpIndex, BaseSeries<ChartDataPointPie>.ShapeType.Ellipse));

			return panel;
		}

		/// <summary>
		/// Creates an instance of <see cref="ChartDataPointPie"/> class.
		/// </summary>
		/// <returns>An instance of <see cref="ChartDataPointPie"/> class.</returns>
		protected override ChartDataPointPie CreateDPInstance()
		{
			return new ChartDataPointPie();
		}

		/// <summary>
		/// Gets the chart data point.
		/// </summary>
		/// <param name="index">The index of the data point.</param>
		/// <returns>A TemplatedUIElement object.</returns>
		public override TemplatedUIElement GetChartDataPoint(int index)
		{
			return this._chartDataPoints[index];
		}

		/// <summary>
		/// Gets the fill of the data point.
		/// </summary>
		/// <param name="dp">The data point.</param>
		/// <param name="si">SeriesColors objects.</param>
		/// <param name="dpIndex">Index of the data point.</param>
		/// <returns>A BackgroundUIElement object.</returns>
		protected override Brush GetFill(DataPoint dp, SeriesColors si, int dpIndex)
		{
			for (int i = 0; i < this._chartDataPoints.Count; i++)
			{
				ChartDataPointPie cdp = this._chartDataPoints[i];

				// Matching uses Equals on the related data point. A point with no entry, such as a
				// NaN point or any point before the first arrange, falls back to _rectFinal.
				if (cdp.GetRelatedDataPoint().Equals(dp))
				{
					PieData pd = cdp.GetData();

					Point pie_center = pd.ExplodedCenter;
					// The bounding box of the slice's own ellipse, so a gradient is sized to that
					// slice.
					Rect rectFinal = new Rect(pie_center.X - pd.RadiusX, pie_center.Y - pd.RadiusY, pd.RadiusX * 2, pd.RadiusY * 2);

					return GetPieBrush(dp, si, dpIndex, rectFinal);
				}
			}

			return GetPieBrush(dp, si, dpIndex, this._rectFinal);
		}

		protected override Brush GetLegendItemFill(DataPoint dp, SeriesColors si, int dpIndex, Rect rect)
		{
			return GetPieBrush(dp, si, dpIndex, rect);
		}

		/// <summary>
		/// Gets the pie brush.
		/// </summary>
		/// <param name="dp">The data point.</param>
		/// <param name="si">SeriesColors objects.</param>
		/// <param name="dpIndex">Index of the data point.</param>
		/// <param name="rect">The rect to fill.</param>
		/// <returns>A Brush object.</returns>
		protected Brush GetPieBrush(DataPoint dp, SeriesColors si, int dpIndex, Rect rect)
		{
			Brush fill = base.GetFill(dp, si, dpIndex);
			// The base fill is replaced only when it is a radial gradient and neither the point
			// nor the series supplies an explicit fill. The replacement also needs an OriginalFill
			// that is not transparent black; otherwise the base fill is returned unchanged.
			if (fill is RadialGradientBrush &&
				(dpIndex == -1 || this._dataSeries.DataPoints[dpIndex].ElementFormat.Fill == null) &&
				(this._dataSeries.ElementFormat.Fill == null || si.OriginalFill == null))
			{
				if (si.OriginalFill != Color.FromArgb(0, 0, 0, 0))
				{
					Brush brush = FenvaVo.Silverlight.Common.ColorEx.CreateBrush(si.OriginalFill, si.OriginalGradientColor, this._dataSeries.ActualSeriesGradient, Color.FromArgb(0, 0, 0, 0), 255, rect);
					brush.Opacity = this._dataSeries.GetParentChart().SeriesThemeOpacity;
					return brush;
				}
			}

			return fill;
		}

		/// <summary>
		/// Justifies the hole size for doughnut series.
		/// </summary>
		/// <returns></returns>
		protected virtual double GetHoleSize()
		{
			// 0 means no hole, so CreateDoughnut draws solid wedges.
			return 0;
		}

		public override SeriesAnimationType GetActualAnimationType()
		{
			return SeriesAnimationType.Opacity;
		}
	}
}
