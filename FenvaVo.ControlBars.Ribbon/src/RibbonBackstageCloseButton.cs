/*
 * Provides the close button shown in backstage mode: pressing it asks the parent RibbonControl to
 * leave backstage. Drawing first lets the visual manager paint the button face. It then stretches
 * the assigned image into RectCommand, drawing it at half opacity while the button is highlighted.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using FenvaVo.ControlBars.Ribbon;
using FenvaVo.Visualization;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace FenvaVo.ControlBars.Ribbon
{
	public class RibbonBackstageCloseButton : ToolbarButton
	{
		private Bitmap m_image;
		public static int LeftMargin = 25;
		/// <summary>
		/// Starts empty, so the image is drawn with no area until a caller assigns RectCommand.
		/// </summary>
		private System.Drawing.Rectangle m_rectCommand = new System.Drawing.Rectangle();

		public override void OnDraw(System.Drawing.Graphics grph, System.Drawing.Rectangle rect)
		{
			DrawButtonDef ctx = new DrawButtonDef(grph, rect, this);
			ctx.Highlighted = this.Highlighted;
			VisualManager.GetInstance().OnFillRibbonBackstageCloseButton(ctx);
			if (this.Image != null) {
				if (this.Highlighted) {
					// The temporary bitmap matches the image size, and the faded copy is scaled
					// into RectCommand only when drawn onto the button.
					Bitmap bmp = new Bitmap(Image.Width, Image.Height);
					Graphics gr = Graphics.FromImage(bmp);
					System.Drawing.Imaging.ColorMatrix clrMatrix = new System.Drawing.Imaging.ColorMatrix();
					// Matrix33 scales the alpha channel, so every pixel keeps its colour at half
					// its opacity.
					clrMatrix.Matrix33 = 0.5f;
					System.Drawing.Imaging.ImageAttributes imgAttributes = new System.Drawing.Imaging.ImageAttributes();
					imgAttributes.SetColorMatrix(clrMatrix, System.Drawing.Imaging.ColorMatrixFlag.Default, System.Drawing.Imaging.ColorAdjustType.Bitmap);
					Rectangle r = new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height);
					gr.DrawImage(Image, r, 0, 0, Image.Width, Image.Height, GraphicsUnit.Pixel, imgAttributes);
					System.Drawing.Rectangle tmpRct = this.RectCommand;
					grph.DrawImage(bmp, tmpRct);
					if (gr != null) {
						((System.IDisposable)gr).Dispose();
					}
					// The bitmap, graphics and attributes are created on each highlighted paint
					// and freed at once.
					imgAttributes.Dispose();
					bmp.Dispose();
				}
				else {
					System.Drawing.Rectangle tmpRct = this.RectCommand;
					grph.DrawImage(Image, tmpRct);
				}
			}
			GC.KeepAlive(this);
		}

		public System.Drawing.Rectangle RectCommand
		{
			get { return m_rectCommand; }
			set { this.m_rectCommand = value; }
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool OnMouseDown(MouseEventArgs e)
		{
			RibbonControl control = this.ParentCommandBar as RibbonControl;
			if (control != null) {
				control.ExitBackstageMode();
			}
			GC.KeepAlive(this);
			// Reports the press as handled even when the parent is not a RibbonControl and nothing
			// happens.
			return true;
		}

		public Bitmap Image
		{
			get { return m_image; }
			set
			{
				// Only stores the new bitmap; it neither disposes the old one nor triggers a
				// redraw.
				if (m_image != value) {
					m_image = value;
				}
			}
		}
	}
}
