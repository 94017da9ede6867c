using System;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace FenvaVo.Controls.Gauges
{
	/// <summary>
	/// A dial scale: ValueFrom..ValueTo runs clockwise from 225° to -45° (angles counterclockwise
	/// from the positive X axis) around the centre of the parent gauge's client area.
	/// </summary>
	public class Scale
	{
		private const float AngleFrom = 225f, AngleTo = -45f;
		public Scale(Gauge parent)
		{
			_parent = parent;
		}
		public float ValueFrom { get; set; } = 0f;
		public float ValueTo { get; set; } = 100f;
		public Gauge GetParent()
		{
			return _parent;
		}
		/// <summary>
		/// Lays the scale out in the parent's client area (nothing without a parent) and places the
		/// pointer again, so its width, length, style and extension take effect.
		/// </summary>
		public void ReposPointer(Pointer pointer)
		{
			if(_parent == null)
				return;
			Rectangle rc = _parent.ClientRectangle;
			_radius = Math.Min(rc.Width, rc.Height) / 2f;
			_center = new PointF(rc.X + rc.Width / 2f, rc.Y + rc.Height / 2f);
			_geometry = new GraphicsPath();
			// GraphicsPath angles run clockwise, so the arc starts at -AngleFrom.
			if(_radius > 0)
				_geometry.AddArc(_center.X - _radius, _center.Y - _radius, 2 * _radius, 2 * _radius, -AngleFrom, AngleFrom - AngleTo);
			MovePointer(pointer);
		}
		/// <summary>
		/// Builds the pointer's shape at the angle of its value. Length is a percentage of the
		/// radius; an extended pointer gets a tail of a quarter of its length behind the centre.
		/// </summary>
		public void MovePointer(Pointer pointer)
		{
			if(_geometry == null)
				return;
			double angle = (AngleFrom + (AngleTo - AngleFrom) * (pointer.Value - ValueFrom) / (ValueTo - ValueFrom)) * Math.PI / 180;
			angle -= 2 * Math.PI * Math.Floor(angle / (2 * Math.PI));
			float len = _radius * pointer.Length / 100f;
			PointF from = _center;
			if(pointer.Extended)
			{
				float extra = len / 4;
				len += extra;
				from = new PointF(from.X - (float)Math.Cos(angle) * extra, from.Y + (float)Math.Sin(angle) * extra);
			}
			pointer.CreateShape(from, pointer.Width, len, (float)angle);
		}
		#region Data
		public GraphicsPath _geometry;
		private readonly Gauge _parent;
		private PointF _center;
		private float _radius;
		#endregion Data
	}
}
