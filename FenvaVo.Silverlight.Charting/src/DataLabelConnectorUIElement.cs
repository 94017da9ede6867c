/*
 * Draws a straight line from a data point's marker to the centre of its data label's rectangle,
 * using a Path drawn on the data-label-connector layer.
 */
using System.Windows;
using System.Windows.Shapes;

namespace FenvaVo.Silverlight.Charting
{
	public class DataLabelConnectorUIElement : ShapeUIElement
	{
		protected override void OnCreateShape()
		{
			_shape = new Path();
		}

		public override int GetZIndex()
		{
			return PlotArea.DATA_LABEL_CONNECTOR_LAYER;
		}

		public virtual void ArrangeUIElements(Rect rectDataLabel, Point marker)
		{
			// A marker at (0,0) counts as no marker, and any earlier path data is left in place.
			if (marker.X == 0 && marker.Y == 0)
			{
				return;
			}
			if (this.IsTemplated)
			{
				return;
			}
			System.Windows.Media.PathGeometry pg = new System.Windows.Media.PathGeometry();
			System.Windows.Media.PathFigure pf = new System.Windows.Media.PathFigure();
			pg.Figures.Add(pf);
			pf.StartPoint = marker;
			System.Windows.Media.LineSegment ls = new System.Windows.Media.LineSegment();
			// For example, a label rectangle at (10,20) sized 40x10 puts the line's end point at
			// (30,25).
			ls.Point = new Point(rectDataLabel.Left + rectDataLabel.Width / 2, rectDataLabel.Top + rectDataLabel.Height / 2);
			pf.Segments.Add(ls);
			(_shape as Path).Data = pg;
		}
	}
}
