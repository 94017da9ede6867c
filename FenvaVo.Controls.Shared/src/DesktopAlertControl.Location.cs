using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaVo.Controls.Shared
{
	public partial class DesktopAlertControl
	{
		/// <summary>
		/// Gets whether the mouse is over the alert window.
		/// </summary>
		protected bool IsInRect
		{
			get { return this.Bounds.Contains(Control.MousePosition); }
		}

		/// <summary>
		/// Moves the window by the offset from <paramref name="origin"/> to <paramref name="point"/>
		/// (no move when they are equal) and keeps it inside the working area of its screen.
		/// </summary>
		protected void AdjustLocation(Point point, Point origin)
		{
			Point location = this.Location;
			location.Offset(point.X - origin.X, point.Y - origin.Y);
			Rectangle area = Screen.FromPoint(location).WorkingArea;
			location.X = Math.Max(area.Left, Math.Min(location.X, area.Right - this.Width));
			location.Y = Math.Max(area.Top, Math.Min(location.Y, area.Bottom - this.Height));
			this.Location = location;
		}
	}
}
