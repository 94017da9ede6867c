#region Using directives

using System.Windows;
using System.Windows.Media;
using System.Collections.ObjectModel;

using FenvaVo.Silverlight.Common;

#endregion
namespace FenvaVo.Silverlight.Charting
{
	/// <summary>
	/// Represents part of the area triggered by area series.
	/// Spline area is an area like series, but with a curved lines.
	/// </summary>
	internal class SplineAreaSeries : AreaSeries
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SplineAreaSeries"/> class.
		/// </summary>
		/// <param name="dataSeries">The data series.</param>
		public SplineAreaSeries(DataSeries dataSeries)
			: base(dataSeries)
		{

		}

		/// <summary>
		/// Adds the segments to figure.
		/// </summary>
		/// <param name="pf">The PathFigure.</param>
		/// <param name="startIndex">The start index.</param>
		/// <param name="endIndex">The end index.</param>
		/// <param name="reverse">if set to <c>true</c> [reverse].</param>
		/// <param name="mode">The GetValueMode.</param>
		/// <param name="isPolar">Whether the series is rendering in polar coordinates or not.</param>
		protected override void AddSegments(ref PathFigure pf, int startIndex, int endIndex, bool reverse, GetValueMode mode, bool isPolar)
		{
			var arrPoints = new Collection<Point>();
			var arrSplinePoints = new Collection<Point>();

			//if there are not enough data points, call the base method
			if (endIndex - startIndex + 1 < 3)
			{
				base.AddSegments(ref pf, startIndex, endIndex, reverse, mode, isPolar);
				return;
			}

			int n;
			for (var i = startIndex; i <= endIndex; i++)
			{
				// With reverse set, points are added from the other end so that the area outline
				// can return along this edge.
				n = (!reverse) ? i : endIndex - (i - startIndex);
				arrPoints.Add(
					ChartAxis.PointFromDataPoint(
						this._dataSeries.DataPoints[n],
						n,
						this._dataSeries.XAxis,
						this._dataSeries.YAxis,
						mode));
			}

			// Builds the Bezier control points from the data points; the spline type and polar
			// mode change the result.
			MathUtils.CreateSplinePoints(arrPoints, ref arrSplinePoints, isPolar, this._dataSeries.SplineType);

			PathFigureEx pfex = new PathFigureEx(pf);
			pfex.AddBezierSegments(arrSplinePoints);
		}
	}
}
