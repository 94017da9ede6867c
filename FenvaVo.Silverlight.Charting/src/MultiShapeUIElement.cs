/*
 * Base for UI elements drawn as several shapes held in one collection. The shapes are added to or
 * removed from a panel's children together, share one transform, and are tinted with a fill that
 * darkens step by step from one shape to the next. Subclasses must fill _shapes before UpdateUI or
 * SetTransform is called, because both enumerate it directly.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows;
using FenvaVo.Silverlight.Common;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace FenvaVo.Silverlight.Charting
{
	public abstract class MultiShapeUIElement : TemplatedUIElement, IUIProvider
	{
		protected Collection<Shape> _shapes;

		#region IUIProvider Members

		public override void UpdateUI(UIElementCollection uiElements, UIUpdateMode mode)
		{
			if (mode == UIUpdateMode.Add)
			{
				foreach (Shape shape in _shapes)
				{
					// A hidden element adds nothing, and shapes already present are skipped, so
					// repeated Add calls create no duplicates.
					if (!uiElements.Contains(shape) && this.Visible)
					{
						uiElements.Add(shape);
						Canvas.SetZIndex(shape, this.GetZIndex());
					}
				}
			}
			else if (mode == UIUpdateMode.Remove)
			{
				foreach (Shape shape in _shapes)
				{
					if (uiElements.Contains(shape))
					{
						uiElements.Remove(shape);
					}
				}
			}
		}

		public override void ApplyThemeColors(Brush fill, Brush stroke)
		{
			if (_shapes == null || _shapes.Count == 0)
			{
				return;
			}

			int counter = 0;
			Brush newFill;
			foreach (Shape shape in _shapes)
			{
				newFill = ColorTheme.CloneBrush(fill);
				// Each shape gets its own clone of the brush, darkened by its index divided by 10:
				// 0 for the first shape, 0.1 for the second, 0.2 for the third.
				ColorEx.MakeDarker(ref newFill, (double)(counter++) / 10.0);
				shape.Fill = newFill;
				shape.Stroke = stroke;
			}

		}

		public override void SetTransform(Transform transform)
		{
			foreach (Shape shape in _shapes)
			{
				shape.RenderTransform = transform;
			}
		}

		#endregion

		public Collection<Shape> Shapes
		{
			get { return _shapes; }
		}
	}
}
