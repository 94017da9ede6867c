using System;
using System.Drawing;

using FenvaVo.Shared;

namespace FenvaVo.Visualization
{
	/// <summary>
	/// Default drawing of the spin arrows of date/time and spin buttons and of the MDI system
	/// buttons of a menu bar.
	/// </summary>
	public partial class VisualManager
	{
		/// <summary>
		/// Draws the arrow of a spin button's half at ptArrow: up for the upper half
		/// (IDB_BCGBARRES_DATETIMESPIN_C), down for the lower one; gray when disabled.
		/// </summary>
		public virtual void OnDrawDateTimeButton(DrawButtonDef vd, Point ptArrow)
		{
			Size size = InternalImages.GetSize(true);
			bool up = vd.ImageID == IMAGES_IDS.IDB_BCGBARRES_DATETIMESPIN_C;
			int half = Math.Max(2, size.Width / 2);
			int cx = ptArrow.X + size.Width / 2;
			int cy = ptArrow.Y + size.Height / 2;
			int h = Math.Max(1, half / 2);
			Point[] arrow = up
				? new Point[] { new Point(cx - half + 1, cy + h), new Point(cx + half - 1, cy + h), new Point(cx, cy - h) }
				: new Point[] { new Point(cx - half + 1, cy - h), new Point(cx + half - 1, cy - h), new Point(cx, cy + h) };
			Color color = vd.IsDisabled ? SystemColors.GrayText : m_visualData.ClrBtnText;
			using (SolidBrush brush = new SolidBrush(color))
			{
				vd.Graphics.FillPolygon(brush, arrow);
			}
		}

		/// <summary>
		/// Draws a system button (minimize, restore, close of the active MDI child) of a menu bar:
		/// the button face when it is highlighted or pressed, and its glyph.
		/// </summary>
		public virtual void OnDrawMenuSystemButton(DrawButtonDef vd)
		{
			if (vd.Highlighted || vd.Pressed)
			{
				OnFillButtonInterior(vd);
				OnDrawButtonBorder(vd);
			}
			OnDrawInternalImageButton(vd);
		}
	}
}
