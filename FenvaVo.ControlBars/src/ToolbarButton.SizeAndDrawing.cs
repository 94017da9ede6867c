using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars
{
	public partial class ToolbarButton
	{
		/// <summary>
		/// Gets whether the button ignores the large icons mode (its bar's setting).
		/// </summary>
		protected bool m_ignoreLargeIconsMode
		{
			get { return IgnoreLargeIconsMode; }
		}

		/// <summary>
		/// Gets whether the button stands in a quick customize list, where the look doubles the
		/// menu's image column: the check stands in the first column and the image in the second.
		/// </summary>
		protected bool InQuickCustomizeList
		{
			get { return ParentCommandBar != null && ParentCommandBar.QuickCustomizeMode && !ParentCommandBar.IsRegularToolbarMode; }
		}

		/// <summary>
		/// Gets the size of the button text in the regular font, cached until ResetTextSize. With
		/// horizontal set (or on a horizontal bar) Width runs along the text; on a vertical bar
		/// the size is turned, so Height runs along it.
		/// </summary>
		public virtual Size GetTextSize(bool horizontal)
		{
			bool horz = horizontal || IsHorizontal;
			if (horz && m_cachedTextSizeHorz.Width >= 0)
			{
				return m_cachedTextSizeHorz;
			}
			if (!horz && m_cachedTextSizeVert.Width >= 0)
			{
				return m_cachedTextSizeVert;
			}
			string text = GetDisplayText();
			Size size = Size.Empty;
			if (text != null && text.Length > 0)
			{
				size = TextRenderer.MeasureText(text, VisualManager.GetInstance().VisualData.FontRegular, new Size(int.MaxValue, int.MaxValue),
					TextFormatFlags.SingleLine | TextFormatFlags.NoPadding | TextFormatFlags.HidePrefix);
			}
			if (horz)
			{
				m_cachedTextSizeHorz = size;
				return size;
			}
			m_cachedTextSizeVert = new Size(size.Height, size.Width);
			return m_cachedTextSizeVert;
		}

		/// <summary>
		/// Gets the size of the button: the image plus margins, the text beside it when shown,
		/// the extra width of arrows and embedded parts; never smaller than the default size
		/// across the bar. Separators are thin lines; menu items are as wide as their text, image
		/// area and shortcut need.
		/// </summary>
		/// <summary>
		/// Gets the size the button would have in a collapse state (of a smart bar), without
		/// changing its state.
		/// </summary>
		public virtual Size OnSmartCalcSize(ToolbarButtonCollapseState state)
		{
			ToolbarButtonCollapseState saved = m_tempState;
			m_tempState = state;
			try
			{
				Size sizeDefault = ParentCommandBar != null
					? ParentCommandBar.PreferredObjectSize
					: GlobalVisualSettings.GetButtonSize(IgnoreLargeIconsMode, true);
				return OnCalculateSize(sizeDefault);
			}
			finally
			{
				m_tempState = saved;
			}
		}

		public override Size OnCalculateSize(Size sizeDefault)
		{
			ToolBarButtonMode mode = ButtonMode;
			bool menu = mode == ToolBarButtonMode.Menu || mode == ToolBarButtonMode.SmartMode;
			if (IsSeparator)
			{
				if (menu)
				{
					return new Size(sizeDefault.Width, PopupMenuBar.SeparatorHeight);
				}
				int thickness = VisualManager.GetInstance().GetSeparatorWidth(false);
				if (thickness <= 0)
				{
					thickness = 6;
				}
				if (Wrap && IsHorizontal)
				{
					return new Size(0, 0);
				}
				return IsHorizontal ? new Size(thickness, sizeDefault.Height) : new Size(sizeDefault.Width, thickness);
			}

			Image image = DisplayImage;
			Size imageSize = (image != null && ShowImage) ? GlobalVisualSettings.Scale(image.Size) : Size.Empty;
			Size textSize = GetTextSize(true);

			if (menu)
			{
				int imageArea = Math.Max(imageSize.Width, GlobalVisualSettings.GetImageSize(Size.Empty, true, false).Width) + 2 * m_smallImageMargin;
				if (IgnoreImageArea)
				{
					imageArea = m_textMargin;
				}
				else if (InQuickCustomizeList)
				{
					imageArea *= 2;
				}
				int width = imageArea + m_textMargin + textSize.Width + 3 * m_textMargin;
				string shortcut = GetShortcutText();
				if (shortcut.Length > 0)
				{
					width += TextRenderer.MeasureText(shortcut, VisualManager.GetInstance().VisualData.FontRegular).Width + 4 * m_textMargin;
				}
				width += InternalImages.GetSize(true).Width + m_textMargin;
				int height = Math.Max(sizeDefault.Height, Math.Max(imageSize.Height + 2 * m_smallImageMargin, textSize.Height + 2 * m_textMargin));
				return new Size(width, height);
			}

			bool horz = IsHorizontal;
			if (LargeImageMode && horz && ParentCommandBar != null && ParentCommandBar.SmartMode)
			{
				// A large button of a smart bar (a ribbon group) is as high as the group: the large
				// image over its text, which OnDrawLargeModeText breaks into two lines at a space.
				Size large = GlobalVisualSettings.GetButtonSize(new CommandObjectParams(true, true, VisualManager.GetInstance().VisualData.GetTextHeight()));
				string text = GetDisplayText() ?? "";
				int split = text.IndexOf(' ');
				Font font = VisualManager.GetInstance().VisualData.FontRegular;
				int lineWidth = split > 0
					? Math.Max(TextRenderer.MeasureText(text.Substring(0, split), font).Width,
						TextRenderer.MeasureText(text.Substring(split + 1), font).Width + (IsDrawArrow() ? InternalImages.GetSize(true).Width + 2 : 0))
					: TextRenderer.MeasureText(text, font).Width;
				return new Size(Math.Max(large.Width, lineWidth + 2 * m_textMargin + GetExtraWidth()), large.Height);
			}
			int along = 0;
			int across = 0;
			if (ShowImage)
			{
				Size minimum = GlobalVisualSettings.GetImageSize(Size.Empty, IgnoreLargeIconsMode, false);
				Size shown = imageSize.IsEmpty ? minimum : imageSize;
				along = (horz ? shown.Width : shown.Height) + 2 * (LargeImageMode ? m_largeImageMargin : m_smallImageMargin) + 1;
				across = horz ? shown.Height : shown.Width;
			}
			if (ShowText && textSize.Width > 0)
			{
				if (TextImagePosition == TextImageRelation.ImageAboveText && horz)
				{
					along = Math.Max(along, textSize.Width + 2 * m_textMargin);
					across += textSize.Height + m_textMargin;
				}
				else
				{
					along += textSize.Width + 2 * m_textMargin;
					across = Math.Max(across, textSize.Height);
				}
			}
			along += GetExtraWidth();
			Size size = horz ? new Size(along, across) : new Size(across, along);
			size.Width = Math.Max(size.Width, horz ? 0 : sizeDefault.Width);
			size.Height = Math.Max(size.Height, horz ? sizeDefault.Height : 0);
			if (horz)
			{
				size.Width = Math.Max(size.Width, Math.Min(sizeDefault.Width, size.Height));
			}
			else
			{
				size.Height = Math.Max(size.Height, Math.Min(sizeDefault.Height, size.Width));
			}
			return size;
		}

		/// <summary>
		/// Gets the text of the first shortcut of the button's command, or "".
		/// </summary>
		protected string GetShortcutText()
		{
			object shortcut = GetFirstShortcut();
			if (shortcut == null)
			{
				return "";
			}
			if (shortcut is Shortcut)
			{
				return GlobalUtils.ShortcutToString((Shortcut)shortcut);
			}
			if (shortcut is Keys)
			{
				return GlobalUtils.ShortcutToString((Shortcut)(int)(Keys)shortcut);
			}
			return shortcut.ToString();
		}

		/// <summary>
		/// Draws the button's face, image and label. A caller that has already filled the face
		/// (through its visual manager, which gave it the text colour) passes that colour, and the
		/// face is not filled again. Buttons with an embedded control draw the control part
		/// themselves after this.
		/// </summary>
		protected virtual void OnDrawInterior(Graphics graphics, Rectangle rect, Color textColor)
		{
			DrawInternal(graphics, rect, textColor.IsEmpty);
		}

		/// <summary>
		/// Draws the button image at a point: greyed when disabled, faded or with a shadow as the
		/// visual manager wants when highlighted or inactive.
		/// </summary>
		protected virtual void DrawButtonImage(Graphics graphics, int x, int y, Image image, bool fadeImage, bool shadowImage, bool disabled, bool largeImage)
		{
			if (image == null)
			{
				return;
			}
			Size size = GlobalVisualSettings.Scale(image.Size);
			Rectangle rect = new Rectangle(x, y, size.Width, size.Height);
			if (disabled)
			{
				Image disabledImage = image;
				if (m_customDisabledImage != null && image == m_customImage)
				{
					disabledImage = m_customDisabledImage;
					graphics.DrawImage(disabledImage, rect);
				}
				else
				{
					using (ImageAttributes attributes = new ImageAttributes())
					{
						ColorMatrix matrix = new ColorMatrix(new float[][]
						{
							new float[] { 0.3f, 0.3f, 0.3f, 0, 0 },
							new float[] { 0.59f, 0.59f, 0.59f, 0, 0 },
							new float[] { 0.11f, 0.11f, 0.11f, 0, 0 },
							new float[] { 0, 0, 0, 0.5f, 0 },
							new float[] { 0.2f, 0.2f, 0.2f, 0, 1 }
						});
						attributes.SetColorMatrix(matrix);
						graphics.DrawImage(image, rect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
					}
				}
				return;
			}
			if (shadowImage)
			{
				Image shadow = ShadowImage;
				if (shadow != null)
				{
					graphics.DrawImage(shadow, new Rectangle(x + 1, y + 1, size.Width, size.Height));
					rect.Offset(-1, -1);
				}
			}
			else if (fadeImage)
			{
				Image faded = FadedImage;
				if (faded != null)
				{
					image = faded;
				}
			}
			graphics.DrawImage(image, rect);
		}

		/// <summary>
		/// Draws the text of a large button of a smart bar: centred under the image, broken into
		/// two lines when it has a space, with the drop-down arrow after the last line.
		/// </summary>
		protected virtual void OnDrawLargeModeText(Graphics graphics, Rectangle rect, Point offset, Color textColor, bool drawArrow, bool disabled)
		{
			string text = GetDisplayText();
			if (text == null)
			{
				text = "";
			}
			Font font = VisualManager.GetInstance().VisualData.FontRegular;
			int split = text.IndexOf(' ');
			string first = split > 0 ? text.Substring(0, split) : text;
			string second = split > 0 ? text.Substring(split + 1) : "";
			int lineHeight = font.Height;
			Rectangle line = new Rectangle(rect.Left, offset.Y, rect.Width, lineHeight);
			TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.SingleLine | TextFormatFlags.HidePrefix | TextFormatFlags.EndEllipsis;
			TextRenderer.DrawText(graphics, first, font, line, textColor, flags);
			line.Y += lineHeight;
			Size arrow = drawArrow ? InternalImages.GetSize(true) : Size.Empty;
			if (second.Length > 0 || drawArrow)
			{
				Size secondSize = TextRenderer.MeasureText(second, font);
				int width = secondSize.Width + (drawArrow ? arrow.Width + 2 : 0);
				Rectangle lineRect = new Rectangle(rect.Left + (rect.Width - width) / 2, line.Y, width, lineHeight);
				if (second.Length > 0)
				{
					TextRenderer.DrawText(graphics, second, font, lineRect, textColor, TextFormatFlags.Left | TextFormatFlags.SingleLine | TextFormatFlags.HidePrefix);
				}
				if (drawArrow)
				{
					Rectangle arrowRect = new Rectangle(lineRect.Right - arrow.Width, line.Y + (lineHeight - arrow.Height) / 2, arrow.Width, arrow.Height);
					m_arrowRect = arrowRect;
					InternalImages.Draw(graphics, IMAGES_IDS.IdArrowDown, arrowRect.Location,
						(IMAGE_STATE)VisualManager.GetInstance().GetCascadeMenuArrowState(textColor, Highlighted, Pressed, disabled), true);
				}
			}
		}
	}
}
