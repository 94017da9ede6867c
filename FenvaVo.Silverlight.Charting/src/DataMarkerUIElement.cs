/*
 * Builds the path geometry for a data-point marker and hides templated markers that lie fully
 * outside the plot clip. OnCreateShape puts a Path in _shape, and CreateMarkerShape relies on that
 * because it casts _shape to Path before setting its Data. CreateMarkerGeometry fits a rectangle,
 * circle, triangle or diamond into the given rect. GetZIndex places the element in the plot area's
 * data-marker layer.
 */
#region Using directives
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Controls.Primitives;
#endregion

namespace FenvaVo.Silverlight.Charting
{
	/// <summary>
	/// Represents a UI element that draws a data point marker.
	/// </summary>
	public class DataMarkerUIElement : ShapeUIElement
	{
		protected override void OnCreateShape ()
		{
			// A Path is used so that CreateMarkerShape can swap in any of the marker geometries by
			// setting Data.
			this._shape = new Path();
		}

		/// <summary>
		/// Gets the z-index of the UIElement.
		/// </summary>
		/// <returns>A Canvas.ZIndex value.</returns>
		public override int GetZIndex()
		{
			return PlotArea.DATA_MARKER_LAYER;
		}

		/// <summary>
		/// Creates the marker shape.
		/// </summary>
		/// <param name="rectFinal">The rect final.</param>
		/// <param name="mt">The mt.</param>
		public virtual void CreateMarkerShape(Rect rectFinal, MarkerType mt)
		{
			((Path)_shape).Data = this.CreateMarkerGeometry(rectFinal, mt);
			// Keeps the rect the geometry was built from, so it stays paired with the shape just
			// assigned.
			this._arrangedRect = rectFinal;
		}

		internal Geometry CreateMarkerGeometry(Rect rectFinal, MarkerType mt)
		{
			// Default and Rectangle share the rectangle case; any MarkerType not listed falls
			// through to the null return, which leaves the Path with no Data.
			switch (mt)
			{
				case MarkerType.Default:
				case MarkerType.Rectangle:
					RectangleGeometry rgSquare = new RectangleGeometry();
					rgSquare.Rect = rectFinal;
					return rgSquare;
				case MarkerType.Circle:
					EllipseGeometry eg = new EllipseGeometry();
					eg.Center = new Point(rectFinal.Left + rectFinal.Width / 2, rectFinal.Top + rectFinal.Height / 2);
					// Both radii come from the width only. A 10×6 rect gives a radius of 5, so the
					// circle extends 2 past its top and bottom.
					eg.RadiusX = eg.RadiusY = rectFinal.Width / 2;        
					return eg;
				case MarkerType.Triangle:
					return CreateTriangle(rectFinal);
				case MarkerType.Diamond:
					return CreateDiamond(rectFinal);
			}

			return null;
		}

		private PathGeometry CreateTriangle(Rect rectFinal)
		{
			PathGeometry pgTriangle = new PathGeometry();
			PathFigure pf = new PathFigure();
			pgTriangle.Figures.Add(pf);
			// For rect (0,0,10,10) the vertices are (5,0), (10,10) and (0,10). IsClosed then adds
			// the edge back to the apex.
			pf.StartPoint = new Point(rectFinal.Left + rectFinal.Width / 2, rectFinal.Top);

			LineSegment ls1 = new LineSegment();
			ls1.Point = new Point(rectFinal.Right, rectFinal.Bottom);
			pf.Segments.Add(ls1);

			ls1 = new LineSegment();
			ls1.Point = new Point(rectFinal.Left, rectFinal.Bottom);
			pf.Segments.Add(ls1);
			pf.IsClosed = true;
			pf.IsFilled = true;

			return pgTriangle;
		}

		private PathGeometry CreateDiamond(Rect rectFinal)
		{
			PathGeometry pgDiamond = new PathGeometry();

			PathFigure pf = new PathFigure();
			pgDiamond.Figures.Add(pf);
			// The diamond joins the side midpoints in clockwise order: for rect (0,0,10,10) these
			// are (5,0), (10,5), (5,10) and (0,5).
			pf.StartPoint = new Point(rectFinal.Left + rectFinal.Width / 2, rectFinal.Top);

			LineSegment ls1 = new LineSegment();
			ls1.Point = new Point(rectFinal.Right, rectFinal.Top + rectFinal.Height / 2);
			pf.Segments.Add(ls1);

			ls1 = new LineSegment();
			ls1.Point = new Point(rectFinal.Left + rectFinal.Width / 2, rectFinal.Bottom);
			pf.Segments.Add(ls1);

			ls1 = new LineSegment();
			ls1.Point = new Point(rectFinal.Left, rectFinal.Top + rectFinal.Height / 2);
			pf.Segments.Add(ls1);

			pf.IsClosed = true;
			pf.IsFilled = true;

			return pgDiamond;
		}

		/// <summary>
		/// Clips the UI elements placed on the plot area.
		/// </summary>
		/// <param name="rectClip">The rectangle.</param>
		public override void ClipUIElements(Rect rectClip)
		{
			// A templated marker only becomes hidden here when it lies wholly outside rectClip.
			// Partial overlap keeps it visible, and nothing on this path makes it visible again.
			if (this.IsTemplated)
			{
				var fe = this.LayoutRoot as FrameworkElement;
				var left = Canvas.GetLeft(fe);
				var top = Canvas.GetTop(fe);

				var rectElement = new Rect(left, top, fe.Width, fe.Height);

				// Strict comparisons mean a marker that only touches a clip edge counts as inside.
				if(rectElement.Right < rectClip.Left ||
					rectElement.Left > rectClip.Right ||
					rectElement.Bottom < rectClip.Top ||
					rectElement.Top > rectClip.Bottom)
				{
					this.Visible = false;
					fe.Visibility = Visibility.Collapsed;
				}
			}
			else
			{
				base.ClipUIElements(rectClip);
			}
		}

		public DataMarkerUIElement(): base() {}
	}
}
