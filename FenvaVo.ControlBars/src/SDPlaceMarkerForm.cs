/*
 * Shows a translucent popup, 40 percent opaque by default, whose entire client area is painted
 * with the place-marker colour supplied by the visual manager.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// This dialog box displays the "place holder" of the docking.
	/// </summary>
    public class SDPlaceMarkerForm : FenvaVo.Controls.Shared.SimplePopup
	{
		#region CONST
		public static double PlaceMarkerOpacity = 0.4;
		#endregion CONST
		
		#region CONSTRUCTOR
		public SDPlaceMarkerForm()
		{
			try
			{
				// PlaceMarkerOpacity is read only here, so changing it affects only forms
				// constructed afterwards.
				this.Opacity = PlaceMarkerOpacity;
			}
			catch
			{
				// Disposes the partly built form before rethrowing, so a failed constructor does
				// not leave its window resources undisposed.
				this.Dispose(true);
				throw;
			}
		}
		#endregion CONSTRUCTOR

		#region METHOD
		protected override void OnPaint(PaintEventArgs e)
		{
			FenvaVo.Shared.DrawManager dm = new FenvaVo.Shared.DrawManager(e.Graphics);
			Color color = FenvaVo.Visualization.VisualManager.GetInstance().GetPlaceMarkerFormColor();
			color = FenvaVo.Shared.DrawManager.PixelAlpha(color, 90);			
			Brush br = new SolidBrush(color);
			e.Graphics.FillRectangle(br, this.ClientRectangle);
			br.Dispose();
			dm.Dispose();
		}
		#endregion METHOD

		#region IDisposable Members

		protected override void Dispose(bool A_0)
		{
			if ( A_0 )
			{
				try
				{
					;
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
		#endregion
	}
}
