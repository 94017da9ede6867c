using System;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Shared;

namespace FenvaVo.ControlBars
{
	public partial class ColorGalleryButton
	{
		/// <summary>
		/// The GroupIndex values of the colour groups: automatic, theme colours, their shades,
		/// standard colours, recent colours, no fill and the simple palette.
		/// </summary>
		public enum ColorItemGroups
		{
			civGroup0 = 0,
			civGroup1 = 1,
			civGroup2 = 2,
			civGroup3 = 3,
			civGroup4 = 4,
			civGroup5 = 5,
			civGroup6 = 6
		}

		/// <summary>
		/// Draws the "Automatic" entry: a swatch of the colour and the entry's text beside it,
		/// framed when highlighted or selected.
		/// </summary>
		protected void DrawAutomaticButton(Graphics graphics, Rectangle rect, bool highlighted, bool selected, Color color)
		{
			DrawTextEntry(graphics, rect, highlighted, selected, color, FenvaVo.Shared.Localization.LocalizeManager.GetResourceString("ID_CTRLBARS_COLORBTN_AUTOMATIC",
				System.Threading.Thread.CurrentThread.CurrentCulture), false);
		}

		/// <summary>
		/// Draws the "No Fill" entry: an empty swatch crossed out, and the entry's text.
		/// </summary>
		protected void DrawNoFillButton(Graphics graphics, Rectangle rect, bool highlighted, bool selected, Color color)
		{
			DrawTextEntry(graphics, rect, highlighted, selected, color, FenvaVo.Shared.Localization.LocalizeManager.GetResourceString("ID_CTRLBARS_COLORBTN_NOFILL",
				System.Threading.Thread.CurrentThread.CurrentCulture), true);
		}

		private void DrawTextEntry(Graphics graphics, Rectangle rect, bool highlighted, bool selected, Color color, string text, bool crossed)
		{
			FillAutomaticBackground(graphics, rect);
			if (highlighted || selected)
			{
				Rectangle frame = rect;
				frame.Width--;
				frame.Height--;
				using (SolidBrush brush = new SolidBrush(highlighted ? Color.FromArgb(255, 226, 148) : Color.FromArgb(255, 196, 120)))
				{
					graphics.FillRectangle(brush, frame);
				}
				using (Pen pen = new Pen(highlighted ? Color.FromArgb(242, 148, 54) : Color.FromArgb(239, 72, 16)))
				{
					graphics.DrawRectangle(pen, frame);
				}
			}
			int size = Math.Max(8, rect.Height - 6);
			Rectangle swatch = new Rectangle(rect.Left + 3, rect.Top + (rect.Height - size) / 2, size, size);
			if (crossed)
			{
				graphics.FillRectangle(Brushes.White, swatch);
				using (Pen red = new Pen(Color.Red))
				{
					graphics.DrawLine(red, swatch.Left, swatch.Bottom, swatch.Right, swatch.Top);
				}
			}
			else
			{
				using (SolidBrush brush = new SolidBrush(color))
				{
					graphics.FillRectangle(brush, swatch);
				}
			}
			graphics.DrawRectangle(Pens.Gray, swatch);
			if (text == null || text.Length == 0)
			{
				text = crossed ? "No Fill" : "Automatic";
			}
			Rectangle textRect = new Rectangle(swatch.Right + 6, rect.Top, rect.Right - swatch.Right - 6, rect.Height);
			// The highlight and selection fills above are light in every look; otherwise the text
			// lies on the face the look filled.
			TextRenderer.DrawText(graphics, text, FenvaVo.Visualization.VisualManager.GetInstance().VisualData.FontRegular, textRect,
				highlighted || selected ? SystemColors.ControlText : FenvaVo.Visualization.VisualManager.GetInstance().GetGalleryCaptionTextColor(),
				TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
		}

		/// <summary>
		/// Draws the button and, under its image, a bar of the current colour.
		/// </summary>
		public override void OnDraw(Graphics graphics, Rectangle rect)
		{
			base.OnDraw(graphics, rect);
			if (!Visible || Hidden || ButtonMode == ToolBarButtonMode.Menu)
			{
				return;
			}
			Rectangle image = DisplayedImageRect;
			Rectangle bar;
			if (!image.IsEmpty)
			{
				bar = new Rectangle(image.Left, image.Bottom - ColorBarHeight, image.Width, ColorBarHeight);
			}
			else
			{
				bar = new Rectangle(rect.Left + 3, rect.Bottom - ColorBarHeight - 3, Math.Max(4, rect.Width - GetExtraWidth() - 6), ColorBarHeight);
			}
			if (m_color.IsEmpty)
			{
				graphics.DrawRectangle(Pens.Gray, bar.Left, bar.Top, bar.Width - 1, bar.Height - 1);
				return;
			}
			using (SolidBrush brush = new SolidBrush(Enabled ? m_color : SystemColors.GrayText))
			{
				graphics.FillRectangle(brush, bar);
			}
		}
	}
}
