/*
 * Holds the visual state that every kind of gauge shares: the frame path, size, centre, frame
 * thickness, color themes, indicator collections and the UIElementCollection that receives every
 * visual. Derived classes provide the shape and their scales through the abstract members.
 * RebuildUIElements fills the collection in a fixed back-to-front order, and changes to the
 * indicator collections or to scales call it again. OnMouseDown, OnMouseMove and OnMouseUp form a
 * drag sequence that selects a pointer, follows the mouse with it and then lets it go.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using FenvaVo.Silverlight.Common;

namespace FenvaVo.Silverlight.Gauges
{
	internal abstract class GaugeImpl
	{
		public ColorThemeData _colorThemeData;
		/// <summary>
		/// When set, its non-null colors override the matching fields of the theme, one field at a
		/// time.
		/// </summary>
		public ColorThemeData _customColors;

		/// <summary>
		/// This stays null until it is assigned from outside, and until then RebuildUIElements does
		/// nothing.
		/// </summary>
		public UIElementCollection _uiElements;

		public ObservableCollection<StateIndicatorImpl> _indicators;
		public ObservableCollection<LedIndicatorImpl> _ledIndicators;

		protected Point _center;
		public Path _shape;

		protected Size _size;
		/// <summary>
		/// The frame's stroke thickness in pixels.
		/// </summary>
		protected double _frameSize = 6.0;

		public abstract void RebuildShape();
		protected abstract int GetScaleCount();
		protected abstract Scale GetScale(int i);
		protected abstract bool IsCircular();

		public
		GaugeImpl()
		{

			_uiElements = null;

			// Starts with the Blue theme, so GetColor has a fallback for every field before any
			// custom colors are set.
			_colorThemeData = new ColorThemeData(this);
			_colorThemeData.ApplyTheme(ColorThemes.Blue);

			_size = new Size(0.0, 0.0);

			_shape = new System.Windows.Shapes.Path();
			_shape.Data = new PathGeometry();
			_center = new Point();

			_indicators = new ObservableCollection<StateIndicatorImpl>();
			_indicators.CollectionChanged += new NotifyCollectionChangedEventHandler(_indicators_CollectionChanged);

			_ledIndicators = new ObservableCollection<LedIndicatorImpl>();
			_ledIndicators.CollectionChanged += new NotifyCollectionChangedEventHandler(_ledIndicators_CollectionChanged);

			RebuildColors();
		}

		public Size GetSize()
		{
			return _size;
		}

		public Brush GetColor(ColorField field)
		{
			if (_colorThemeData == null)
			{
				return null;
			}

			if (_customColors != null)
			{
				if (_customColors.GetColor(field) != null)
				{
					return _customColors.GetColor(field);
				}
			}

			return _colorThemeData.GetColor(field);
		}

		/// <summary>
		/// Applies the fill and frame colors and the stroke thickness to the outline, then asks
		/// each scale to reapply its colors.
		/// </summary>
		public virtual void RebuildColors()
		{
			if (_colorThemeData == null || _shape == null)
			{
				return;
			}

			_shape.Fill = GetColor(ColorField.Fill);
			_shape.Stroke = GetColor(ColorField.Frame);
			_shape.StrokeThickness = _frameSize;

			for (int i = 0; i < GetScaleCount(); i++)
			{
				Scale scale = GetScale(i);
				scale.SetColors();
			}
		}

		/// <summary>
		/// Clears the collection and refills it back to front: outline, then each scale's geometry,
		/// colored ranges, tick marks and labels, then state and LED indicators, and finally every
		/// pointer's shadow and the pointer itself, so pointers draw on top.
		/// </summary>
		public virtual void RebuildUIElements()
		{
			if (_uiElements == null)
			{
				return;
			}
			_uiElements.Clear();
			_uiElements.Add(_shape);

			for (int i = 0; i < GetScaleCount(); i++)
			{
				Scale scale = GetScale(i);
				scale.SetParent(this);

				_uiElements.Add(scale._geometry);

				for (int j = 0; j < scale.ColoredRanges.Count; j++)
				{
					_uiElements.Add(scale.ColoredRanges[j]._geometry);
				}

				for (int nMajor = 0; nMajor < 2; nMajor++)
				{
					Collection<Path> col = scale.GetTickMarks(nMajor == 1);
					for (int j = 0; j < col.Count; j++)
					{
						Path ptr = col[j];
						// Tick marks and labels are checked before adding, because a scale's
						// layout may already have inserted them.
						if (_uiElements.IndexOf(ptr) < 0)
						{
							_uiElements.Add(ptr);
						}
					}
				}

				for (int j = 0; j < scale.GetTextLabels().Count; j++)
				{
					TextBlock text = scale.GetTextLabels()[j];
					if (_uiElements.IndexOf(text) < 0)
					{
						_uiElements.Add(text);
					}
				}

				scale.AdjustLayout();
			}

			RebuildColors();

			for (int i = 0; i < _indicators.Count; i++)
			{
				StateIndicatorImpl indicator = _indicators[i];
				indicator.SetParent(this);

				// Each indicator builds its elements inside the rectangle given by its own Offset
				// and Size.
				Collection<UIElement> cnv = indicator.Rebuild(new Rect(indicator.Offset, indicator.Size));
				if (cnv != null)
				{
					foreach (UIElement elem in cnv)
					{
						_uiElements.Add(elem);
					}
				}
			}

			for (int i = 0; i < _ledIndicators.Count; i++)
			{
				LedIndicatorImpl indicator = _ledIndicators[i];
				indicator.SetParent(this);

				Collection<UIElement> cnv = indicator.Rebuild(new Rect(indicator.Offset, indicator.Size));
				if (cnv != null)
				{
					foreach (UIElement elem in cnv)
					{
						_uiElements.Add(elem);
					}
				}
			}

			for (int i = 0; i < GetScaleCount(); i++)
			{
				Scale scale = GetScale(i);

				for (int j = 0; j < scale.Pointers.Count; j++)
				{
					Pointer pointer = scale.Pointers[j];

					if (pointer._geometryShadow != null)
					{
						_uiElements.Add(pointer._geometryShadow);
					}

					_uiElements.Add(pointer._geometry);
				}
			}
		}

		protected void _scales_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			RebuildUIElements();
		}

		/// <summary>
		/// Puts the centre at the middle of the new size, then rebuilds the outline and the layout
		/// of every scale for the new dimensions.
		/// </summary>
		public void
		OnChangeSize(double width, double height)
		{
			_center.X = width / 2.0;
			_center.Y = height / 2.0;
			_size.Width = width;
			_size.Height = height;

			RebuildShape();

			for (int i = 0; i < GetScaleCount(); i++)
			{
				GetScale(i).AdjustLayout();
			}
		}

		public
		double
		GetFrameSize()
		{
			return _frameSize;
		}

		public void
		SetFrameSize(double size)
		{
			_frameSize = size;

			// The value is stored in every case. When the frame is at least half of the smaller
			// dimension, no rebuild is done; for a 200 x 100 gauge that limit is 50. Before a size
			// is known, both dimensions are 0, so every size takes this early return.
			if (_frameSize >= Math.Min(_size.Width / 2.0, _size.Height / 2.0))
			{
				return;
			}

			RebuildShape();
			_shape.StrokeThickness = _frameSize;

			for (int i = 0; i < GetScaleCount(); i++)
			{
				GetScale(i).AdjustLayout();
			}
		}

		/// <summary>
		/// Among interactive pointers on scales that contain the point, or on the only scale, it
		/// picks the one whose centre is nearest. That pointer's value is set to the hit-test
		/// value.
		/// </summary>
		public void
		OnMouseDown(Point pt)
		{
			double dblMinDist = double.MaxValue;
			Pointer pointerToTrack = null;

			for (int i = 0; i < GetScaleCount(); i++)
			{
				Scale scale = GetScale(i);

				if (scale.IsPointInside(pt) || GetScaleCount() == 1)
				{
					for (int j = 0; j < scale._pointers.Count; j++)
					{
						Pointer pointer = scale._pointers[j];

						// Every pointer on a scanned scale loses its tracking state; only the
						// chosen pointer can get it back below.
						pointer._isTracking = false;
						if (!pointer._isInteractive)
						{
							continue;
						}

						Point center = scale.GetPointerCenter(pointer);

						double dist = MathUtils.dorvanex_distance(pt, center);

						if (dist < dblMinDist)
						{
							pointerToTrack = pointer;
							dblMinDist = dist;
						}
					}
				}
			}

			if (pointerToTrack != null)
			{
				Scale scale = pointerToTrack.GetScale();
				double value = scale.HitTestValue(pt);

				if (value != double.MinValue)
				{
					// Dragging starts only when the click is within a twentieth of the range from
					// the current value. For a range of 0 to 100, a click at 47 with the pointer
					// at 50 starts a drag; a click with the pointer at 60 only moves the pointer
					// to 47.
					pointerToTrack._isTracking = Math.Abs(value - pointerToTrack.Value) < Math.Abs(scale.ValueFrom - scale.ValueTo) / 20.0;
					pointerToTrack.Value = value;
				}
			}
		}

		/// <summary>
		/// Moves the first tracking pointer it finds to the value under the mouse. The hit test is
		/// not limited to the gauge radius, so the drag continues outside the gauge.
		/// </summary>
		public void
		OnMouseMove(Point pt)
		{
			for (int i = 0; i < GetScaleCount(); i++)
			{
				Scale scale = GetScale(i);

				for (int j = 0; j < scale._pointers.Count; j++)
				{
					Pointer pointer = scale._pointers[j];

					if (!pointer._isTracking)
					{
						continue;
					}

					double value = scale.HitTestValue(pt, false);

					if (value != double.MinValue)
					{
						AnimationStyle nAnimationStyle = pointer.AnimationStyle;
						// Animation is switched off for this one assignment, so the pointer
						// follows the mouse directly; the pointer's own style is then restored.
						pointer.AnimationStyle = AnimationStyle.NoAnimation;
						pointer.Value = value;
						pointer.AnimationStyle = nAnimationStyle;
					}

					// Only one pointer is handled per move, even when the point was off the scale
					// and no value was set.
					return;
				}
			}
		}

		/// <summary>
		/// Ends any drag by clearing the tracking state on every pointer.
		/// </summary>
		public void
		OnMouseUp(Point pt)
		{
			for (int i = 0; i < GetScaleCount(); i++)
			{
				Scale scale = GetScale(i);

				for (int j = 0; j < scale._pointers.Count; j++)
				{
					Pointer pointer = scale._pointers[j];

					if (pointer._isTracking)
					{
						pointer._isTracking = false;
					}
				}
			}
		}

		protected void _indicators_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			RebuildUIElements();
		}

		protected void _ledIndicators_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			RebuildUIElements();
		}
	}
}
