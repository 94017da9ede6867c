/*
 * A gauge pointer holds a value, length, width, style, colors and its owning scale, and rebuilds
 * two closed outlines from a start point, width, size and angle: the main one in _geometry and a
 * slightly rotated shadow in _geometryShadow. Setters that change geometry ask the scale to
 * reposition the pointer, and raise PropertyChanged only while a scale is attached. Color setters
 * instead make the scale's parent recompute colors and redraw. Until SetScale attaches a scale,
 * setters only store values.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace FenvaVo.Controls.Gauges
{
	[ToolboxItem(false), DesignTimeVisible(false)]
	public class Pointer : Component, INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;
		#region Construction
		public Pointer()
		{
			// Both paths are created here because CreateShape returns early if either one is null.
			_geometry = new GraphicsPath();
			_geometryShadow = new GraphicsPath();
			_len = 100;
			_width = 0;
			_scale = null;
			_brFill = Color.Empty;
			_brStroke = Color.Empty;
			_style = PointerStyle.NeedleTriangle;
			_isTracking = false;
		}
		#endregion Construction
		#region INotifyPropertyChanged
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if(PropertyChanged != null)
				PropertyChanged(this, e);
		}
		#endregion INotifyPropertyChanged
		#region Attributes
		/// <summary>
		/// The casts to object force a reference comparison, so setting the same scale again does
		/// not recompute colors.
		/// </summary>
		public void SetScale(Scale scale)
		{
			if((object)_scale != (object)scale)
			{
				_scale = scale;
				SetColors();
			}
		}
		public Scale GetScale()
		{
			return _scale;
		}
		/// <summary>
		/// Does nothing until a scale with a parent exists, so colors set earlier only take effect
		/// once SetScale runs.
		/// </summary>
		public void SetColors()
		{
			if(_scale != null)
			{
				if(_scale.GetParent() != null)
				{
					_scale.GetParent().CustomColors.OnChangeColors();
					_scale.GetParent().Refresh();
				}
			}
		}
		public float Value
		{
			get
			{
				return _value;
			}
			// Out-of-range values are dropped, not clamped: with ValueFrom 0 and ValueTo 100,
			// assigning 120 keeps the old value. Without a scale, any value is stored. Unlike the
			// other setters, this one raises no PropertyChanged.
			set
			{
				if (_scale != null)
				{
					if (value < _scale.ValueFrom || value > _scale.ValueTo)
						return;
				}
				_value = value;
				if(_scale != null)
				{
					if(_scale._geometry == null)
						_scale.ReposPointer(this);
					_scale.MovePointer(this);
					if(_scale.GetParent() != null)
						_scale.GetParent().Refresh();
				}
			}
		}
		[DefaultValue(0f)]
		public float Width
		{
			get
			{
				return _width;
			}
			set
			{
				// Don't display too thick pointers in Design mode
				if (DesignMode && value > 30f)
					return;
				// Zero makes CreateShape use a default width for the style: 9 for NeedleTriangle,
				// 5 for the other styles.
				_width = value;
				if (_scale != null)
				{
					_scale.ReposPointer(this);
					OnPropertyChanged(new PropertyChangedEventArgs("Width"));
				}
			}
		}
		[DefaultValue(100f)]
		public float Length
		{
			get
			{
				return _len;
			}
			set
			{
				// An equal value returns before validation. Otherwise only values above 0 and up
				// to 100 are accepted, and others are ignored without notice.
				if (_len != value)
				{
					if (value <= 0 || value > 100)
						return;
					_len = value;
					if (_scale != null)
					{
						_scale.ReposPointer(this);
						OnPropertyChanged(new PropertyChangedEventArgs("Length"));
					}
				}
			}
		}
		[DefaultValue(typeof(Color), "")]
		public Color FillColor
		{
			get
			{
				return _brFill;
			}
			set
			{
				// There is no equality check, so every assignment makes the parent recompute
				// colors and raises the event.
				_brFill = value;
				SetColors();
				OnPropertyChanged(new PropertyChangedEventArgs("FillColor"));
			}
		}
		[DefaultValue(typeof(Color), "")]
		public Color StrokeColor
		{
			get
			{
				return _brStroke;
			}
			set
			{
				_brStroke = value;
				SetColors();
				OnPropertyChanged(new PropertyChangedEventArgs("StrokeColor"));
			}
		}
		[DefaultValue(PointerStyle.NeedleTriangle)]
		public PointerStyle Style
		{
			get
			{
				return _style;
			}
			set
			{
				_style = value;
				if (_scale != null)
				{
					_scale.ReposPointer(this);
					OnPropertyChanged(new PropertyChangedEventArgs("Style"));
				}
			}
		}
		[DefaultValue(false)]
		public bool Extended
		{
			get
			{
				return _extended;
			}
			set
			{
				_extended = value;
				if (_scale != null)
				{
					_scale.ReposPointer(this);
					OnPropertyChanged(new PropertyChangedEventArgs("Extended"));
				}
			}
		}
		#endregion Attributes
		#region Operations
		/// <summary>
		/// The angle is in radians, and Y is subtracted because screen Y grows downward, so angle 0
		/// points right and π/2 points up. dblSize is the distance from 'from' to the far end. Pass
		/// i 0 fills _geometry and pass i 1 fills _geometryShadow.
		/// </summary>
		public void CreateShape(PointF from, float dblWidth, float dblSize, float dblAngleIn)
		{
			for (int i = 0; i < 2; i++)
			{
				GraphicsPath geometry = (i == 0) ? _geometry : _geometryShadow;
				if (geometry == null)
					return;
				float dblAngle = dblAngleIn;
				// The shadow is rotated 0.05 rad: for angles below π/2 or above 3π/2 it turns
				// clockwise, otherwise counterclockwise. At exactly π/2 or 3π/2 it gets no offset.
				if (i == 1 && dblAngle != System.Math.PI / 2 && dblAngle != System.Math.PI * 1.5)
				{
					float delta = .05f;
					if (dblAngle < System.Math.PI / 2 || System.Math.PI * 1.5 < dblAngle)
						dblAngle -= delta;
					else
						dblAngle += delta;
				}
				// The perpendicular angle spreads the width across the centerline. For dblAngle 0,
				// dblAnglePer is -π/2, so delta is 0 and shift is the half width, and the base
				// points lie directly above and below 'from'.
				float dblAnglePer = (float)(dblAngle - System.Math.PI / 2);
				float cosAngle = (float)System.Math.Cos(dblAngle), sinAngle = (float)System.Math.Sin(dblAngle);
				geometry.Reset();
				System.Collections.ObjectModel.Collection<PointF> Points = new System.Collections.ObjectModel.Collection<PointF>();
				switch (_style)
				{
					case PointerStyle.NeedleTriangle:
						{
							if (dblWidth == 0)
								dblWidth = 9;
							// Halved because delta and shift are applied to each side, so the
							// whole base spans the requested width.
							dblWidth *= .5f;
							float delta = (float)System.Math.Cos(dblAnglePer) * dblWidth, shift = (float)(-System.Math.Sin(dblAnglePer)) * dblWidth;
							Points.Add(new PointF(from.X + delta, from.Y + shift));
							Points.Add(new PointF(from.X - delta, from.Y - shift));
							Points.Add(new PointF(from.X + cosAngle * dblSize, from.Y - sinAngle * dblSize));
							break;
						}
					case PointerStyle.NeedleRectangle:
						{
							if (dblWidth == 0)
								dblWidth = 5;
							dblWidth *= .5f;
							// A half width below 1 gives a two-point path, a single line from
							// 'from' to the end.
							if (dblWidth < 1)
							{
								Points.Add(from);
								Points.Add(new PointF(from.X + cosAngle * dblSize, from.Y - sinAngle * dblSize));
							}
							else
							{
								float delta = (float)System.Math.Cos(dblAnglePer) * dblWidth, shift = (float)(-System.Math.Sin(dblAnglePer)) * dblWidth;
								Points.Add(new PointF(from.X + delta, from.Y + shift));
								Points.Add(new PointF(from.X - delta, from.Y - shift));
								Points.Add(new PointF(from.X + cosAngle * dblSize - delta, from.Y - sinAngle * dblSize - shift));
								Points.Add(new PointF(from.X + cosAngle * dblSize + delta, from.Y - sinAngle * dblSize + shift));
							}
							break;
						}
					case PointerStyle.NeedleArrow:
					case PointerStyle.NeedleArrowBase:
						{
							if (dblWidth == 0)
								dblWidth = 5;
							dblWidth *= .5f;
							bool external = _style == PointerStyle.NeedleArrowBase;
							if (dblWidth < 1)
							{
								Points.Add(from);
								Points.Add(new PointF(from.X + cosAngle * dblSize, from.Y - sinAngle * dblSize));
							}
							else
							{
								// The head length is at least 10, or the full width if larger. The
								// shaft is shortened by that length so the tip still lands at the
								// original size. For example, width 5 and size 80 give head length
								// 10, a shaft ending at 70 and the tip at 80.
								float width = (float)System.Math.Max(2 * dblWidth, 10);
								dblSize -= width;
								float delta = (float)System.Math.Cos(dblAnglePer) * dblWidth, shift = (float)(-System.Math.Sin(dblAnglePer)) * dblWidth;
								Points.Add(new PointF(from.X + delta, from.Y + shift));
								Points.Add(new PointF(from.X - delta, from.Y - shift));
								PointF lp1 = new PointF(from.X + cosAngle * dblSize - delta, from.Y - sinAngle * dblSize - shift);
								PointF lp2 = new PointF(from.X + cosAngle * dblSize + delta, from.Y - sinAngle * dblSize + shift);
								Points.Add(lp1);
								// NeedleArrowBase adds barbs at twice the half width on each side,
								// so its head is wider than the shaft. NeedleArrow's head is as
								// wide as the shaft.
								if (external)
									Points.Add(new PointF(from.X + cosAngle * dblSize - delta * 2, from.Y - sinAngle * dblSize - shift * 2));
								Points.Add(new PointF(from.X + cosAngle * (dblSize + width), from.Y - sinAngle * (dblSize + width)));
								if (external)
									Points.Add(new PointF(from.X + cosAngle * dblSize + delta * 2, from.Y - sinAngle * dblSize + shift * 2));
								Points.Add(lp2);
							}
							break;
						}
					case PointerStyle.MarkerTriangle:
					case PointerStyle.MarkerRectangle:
						// Markers build no shadow, so the shadow path stays empty after Reset.
						if (i != 1)	// not shadow
						{
							if (dblWidth == 0)
								dblWidth = 5;
							// Markers do not halve the width, so each side is offset by the full
							// width.
							float delta = (float)(System.Math.Cos(dblAnglePer) * dblWidth), shift = (float)(-System.Math.Sin(dblAnglePer) * dblWidth);
							// The marker spans from size minus width to size plus width along the
							// ray. With width 5 and size 80, a triangle's apex sits at 75 and its
							// base at 85.
							dblSize -= dblWidth;
							if (_style == PointerStyle.MarkerTriangle)
								Points.Add(new PointF(from.X + cosAngle * dblSize, from.Y - sinAngle * dblSize));
							else
							{
								Points.Add(new PointF(from.X + cosAngle * dblSize - delta, from.Y - sinAngle * dblSize - shift));
								Points.Add(new PointF(from.X + cosAngle * dblSize + delta, from.Y - sinAngle * dblSize + shift));
							}
							dblSize += 2 * dblWidth;
							Points.Add(new PointF(from.X + cosAngle * dblSize + delta, from.Y - sinAngle * dblSize + shift));
							Points.Add(new PointF(from.X + cosAngle * dblSize - delta, from.Y - sinAngle * dblSize - shift));
						}
						break;
					case PointerStyle.MarkerDiamond:
						if (i != 1)	// not shadow
						{
							if (dblWidth == 0)
								dblWidth = 5;
							float delta = (float)System.Math.Cos(dblAnglePer) * dblWidth, shift = (float)(-System.Math.Sin(dblAnglePer)) * dblWidth;
							// The diamond's points lie at size minus width, size on one side, size
							// plus width, and size on the other side.
							dblSize -= dblWidth;
							Points.Add(new PointF(from.X + cosAngle * dblSize, from.Y - sinAngle * dblSize));
							dblSize += dblWidth;
							Points.Add(new PointF(from.X + cosAngle * dblSize - delta, from.Y - sinAngle * dblSize - shift));
							dblSize += dblWidth;
							Points.Add(new PointF(from.X + cosAngle * dblSize, from.Y - sinAngle * dblSize));
							dblSize -= dblWidth;
							Points.Add(new PointF(from.X + cosAngle * dblSize + delta, from.Y - sinAngle * dblSize + shift));
						}
						break;
				}
				// Consecutive points are joined, and CloseFigure adds the edge back to the first
				// point.
				for (int j = 0; j < Points.Count - 1; j++)
					geometry.AddLine(Points[j], Points[j + 1]);
				geometry.CloseFigure();
			}
		}
		#endregion Operations
		/// <summary>
		/// Shared by every pointer because it is static.
		/// </summary>
		protected static Color _brShadow = Color.Gray;
		#region Data
		public GraphicsPath _geometry;
		public GraphicsPath _geometryShadow;
		public bool _isInteractive;
		protected bool _drawShadow = true;
		protected PointerStyle _style;
		protected float _len = 100;
		protected bool _extended = false;
		protected float _width;
		public Scale _scale;
		protected Color _brFill;
		protected Color _brStroke;
		public bool _isTracking;
		protected float _value;
		#endregion Data
	}
}
