/*
 * Draws the 2007-style ribbon and caption chrome: caption buttons, panel scroll buttons, caption
 * text, key tips, progress bars, gallery borders, popup windows and tooltip colors. Most drawing
 * is done by handing an image-strip renderer a rectangle and a frame index. Several draw methods
 * first call CanDrawImage and fall back to the base manager when color depth is 8 bits or less or
 * nothing is loaded. OnDrawFrameCaptionButton relies on ButtonIndexFromState to turn button and
 * window state into an image frame and an optional background frame, then picks the glyph strip by
 * button ID.
 */
using System;
using System.Drawing;
using FenvaVo.Shared;
using FenvaVo.Shared.Win32;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;

namespace FenvaVo.Visualization
{
	public partial class VisualManager2007 : VisualManager2003
	{
		// Methods
		public override void OnDrawPanelScrollButton(DrawButtonDef vd, [MarshalAs(UnmanagedType.U1)] bool isScrollLeft, [MarshalAs(UnmanagedType.U1)] bool isHorz)
		{
			int stateIndex;
			Rectangle rectArea;
			IMAGES_IDS imageId;
			Point point;
			// Frame 0 is normal, 1 highlighted and 2 pressed; pressed is tested last, so it wins
			// when both flags are set.
			stateIndex = 0;
			if (vd.Highlighted)
			{
				stateIndex = 1;
			}
			if (vd.Pressed)
			{
				stateIndex = 2;
			}
			rectArea = vd.RectArea;
			// The arrow is centered by integer division, e.g. a 20x16 area with an 8x8 glyph gives
			// offsets 6 and 4.
			Size size = InternalImages.GetSize(false);
			int y = ((rectArea.Height - size.Height) / 2);
			int x = ((rectArea.Width - size.Width) / 2);
			point = new Point((rectArea.X + x), (rectArea.Y + y));
			if (isScrollLeft)
			{
				// The background frame is drawn before the arrow so the arrow lands on top of it.
				this.CtrlRibbonCategoryBtnScroll_L.Draw(vd.Graphics, rectArea, stateIndex);
				imageId = IMAGES_IDS.IdArrowLeft;
			}
			else
			{
				this.CtrlRibbonCategoryBtnScroll_R.Draw(vd.Graphics, rectArea, stateIndex);
				imageId = IMAGES_IDS.IdArrowRight;
			}
			InternalImages.Draw(vd.Graphics, imageId, point, IMAGE_STATE.ImageBlack, false);
			GC.KeepAlive(this);
		}

		public override Size GetCaptionButtonSize(Form form, HitTest htButton)
		{
			Size size;
			size = new Size();
			// Sizable and fixed tool windows use the small background strip's image size; every
			// other border style, including None, uses the normal one.
			if (((form.FormBorderStyle != FormBorderStyle.SizableToolWindow) && (form.FormBorderStyle != FormBorderStyle.FixedToolWindow)))
			{
				size = this.CtrlSysBtnBack_Normal.Images.ImageSize;
			}
			else
			{
				size = this.CtrlSysBtnBack_Small.Images.ImageSize;
			}
			GC.KeepAlive(this);
			return size;
		}

		public override void OnDrawFrameCaptionButton(FrameCaptionButtonDef vd)
		{
			ImageListEx buttonImages;
			ControlRenderer renderer;
			Form ownerForm;
			Form parentForm;
			bool isMaximized;
			bool isMinimized;
			int buttonIndex, rendererIndex;
			Rectangle rectArea = vd.RectArea;
			parentForm = vd.ParentForm;
			// Both flags stay false when there is no parent form, so the maximize and minimize
			// buttons then show their own glyphs rather than restore.
			if ((parentForm != null) && (parentForm.WindowState == FormWindowState.Maximized))
			{
				isMaximized = true;
			}
			else
			{
				isMaximized = false;
			}
			ownerForm = vd.ParentForm;
			if ((ownerForm != null) && (ownerForm.WindowState == FormWindowState.Minimized))
			{
				isMinimized = true;
			}
			else
			{
				isMinimized = false;
			}
			if (vd.IsSmallCaption)
			{
				renderer = this.CtrlSysBtnBack_Small;
			}
			else
			{
				renderer = this.CtrlSysBtnBack_Normal;
			}
			buttonImages = null;
			buttonIndex = 0;
			rendererIndex = -1;
			// Every branch of ButtonIndexFromState assigns both indexes, so the defaults above are
			// overwritten.
			this.ButtonIndexFromState(vd, vd.IsActiveCaption, ref buttonIndex, ref rendererIndex);
			// Only IDs 9, 8 and 20 are drawn; any other ID returns before the background or glyph
			// is painted.
			switch (vd.ID)
			{
				case 9:
					{
						// ID 9 uses the maximize strip, switching to restore while the form is
						// maximized.
						if (isMaximized)
						{
							if (vd.IsSmallCaption)
							{
								buttonImages = this.SysBtnRestore_Small;
							}
							else
							{
								buttonImages = this.SysBtnRestore_Normal;
							}
							break;
						}
						if (vd.IsSmallCaption)
						{
							buttonImages = this.SysBtnMaximize_Small;
						}
						else
						{
							buttonImages = this.SysBtnMaximize_Normal;
						}
						break;
					}
				case 8:
					{
						// ID 8 uses the minimize strip, switching to restore while the form is
						// minimized; ID 20 always uses the close strip.
						if (isMinimized)
						{
							if (vd.IsSmallCaption)
							{
								buttonImages = this.SysBtnRestore_Small;
							}
							else
							{
								buttonImages = this.SysBtnRestore_Normal;
							}
						}
						else if (vd.IsSmallCaption)
						{
							buttonImages = this.SysBtnMinimize_Small;
						}
						else
						{
							buttonImages = this.SysBtnMinimize_Normal;
						}
						break;
					}
				case 20:
					{
						if (vd.IsSmallCaption)
						{
							buttonImages = this.SysBtnClose_Small;
						}
						else
						{
							buttonImages = this.SysBtnClose_Normal;
						}
						break;
					}
				default:
					return;
			}
			// An index of -1 (disabled, or normal state) skips the background so only the glyph is
			// painted.
			if (rendererIndex != -1)
			{
				renderer.Draw(vd.Graphics, rectArea, rendererIndex);
			}
			if (buttonImages != null)
			{
				// The glyph is centered in the button area at full alpha.
				buttonImages.Draw(vd.Graphics, rectArea, buttonIndex, ImageAlignHorz.Center, ImageAlignVert.Center, Rectangle.Empty, 0xff);
			}
			GC.KeepAlive(this);
		}

		public override void OnDrawRibbonDefaultIcon(VisualizationDefBase vd)
		{
			if (this.CanDrawImage() == false)
			{
				base.OnDrawRibbonDefaultIcon(vd);
				return;
			}
			// When images can be drawn but the default icon renderer is not valid, nothing is
			// painted.
			if (this.CtrlRibbonBtnDefaultIcon.IsValid)
			{
				Rectangle rectArea = vd.RectArea;
				this.CtrlRibbonBtnDefaultIcon.Draw(vd.Graphics, rectArea, 0, 0xff);
			}
		}

		public override void OnDrawRibbonCaptionText(NcPaintDef vd)
		{
			Color color;
			var flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping;
			Rectangle rectArea;
			bool glow;
			Font font;
			// The glass path runs only when composition is on, outside design mode, and with the
			// quick access toolbar above the ribbon.
			if ((GlobalUtils.IsCompositionEnabled() && (!GlobalSettings.DesignMode) && vd.QATAboveRibbon))
			{
				Color glassColor = Color.Black;
				Control control = (vd.UIObject as Control);
				glow = true;
				// A maximized form on Windows 7 keeps black glowing text; a maximized form
				// elsewhere gets white text without glow; a form that is not maximized keeps black
				// with glow.
				if (((control.Parent as Form).WindowState == FormWindowState.Maximized))
				{
					if (GlobalSettings.IsWindows7)
					{
						glassColor = Color.Black;
					}
					else
					{
						glassColor = Color.White;
						glow = false;
					}
				}
				Font captionFont;
				int offset;
				Rectangle captionRect = vd.RectArea;
				Size frameBorderSize = SystemInformation.FrameBorderSize;
				// The text is shifted down by half the frame border height minus one, e.g. a
				// border height of 4 gives a 1 pixel shift.
				offset = ((frameBorderSize.Height / 2) - 1);
				captionRect.Y = (captionRect.Y + offset);
				captionFont = SystemFonts.CaptionFont;
				// DT_CENTER | DT_VCENTER | DT_SINGLELINE | DT_END_ELLIPSIS
				GlobalUtils.DrawGlassText(vd.Graphics, vd.CaptionText, captionFont, captionRect, glassColor, 0x8025, glow);
			}
			else
			{
				// Without CenterText the flags lack HorizontalCenter, so the text is left-aligned
				// and cut with an ellipsis.
				if (this.CenterText)
				{
					flags = TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping;
				}
				font = SystemFonts.CaptionFont;
				if (vd.Active)
				{
					color = this.ColorActiveTitleText;
				}
				else
				{
					color = this.ColorInactiveTitleText;
				}
				rectArea = vd.RectArea;
				TextRenderer.DrawText(vd.Graphics, vd.CaptionText, font, rectArea, color, flags);
			}
			GC.KeepAlive(this);
		}

		public override Color OnFillKeyTip(KeyTipDrawDef vd)
		{
			// With images available the key tip background is painted here and the text color is
			// chosen by enabled state; otherwise the base manager paints and supplies the color.
			if (((this.CanDrawImage() && this.CtrlRibbonKeyTip.IsValid)))
			{
				Rectangle rectArea = vd.RectArea;
				this.CtrlRibbonKeyTip.Draw(vd.Graphics, rectArea, 0);
				GC.KeepAlive(this);
				Color color;
				if (vd.Enabled)
				{
					color = this.ColorRibbonKeyTipTextNormal;
				}
				else
				{
					color = this.ColorRibbonKeyTipTextDisabled;
				}
				return color;
			}
			GC.KeepAlive(this);
			return base.OnFillKeyTip(vd);
		}

		public override void OnDrawProgressBar(ProgressBarDef vd)
		{
			if ((this.CanDrawImage() == false))
			{
				base.OnDrawProgressBar(vd);
				return;
			}
			Rectangle rectArea = vd.RectArea;
			this.CtrlProgressBack.Draw(vd.Graphics, rectArea, 0);
			Rectangle rectInner = vd.RectArea;
			// The inner rectangle is the area shrunk by the renderer's corner padding, e.g. X 0
			// and width 100 with corners Left 2 and Right 3 gives X 2 and width 95.
			Padding corners = this.CtrlProgressBack.Params.Corners;
			rectInner.X = (corners.Left + rectInner.X);
			int width = (rectInner.Width - corners.Left);
			rectInner.Width = (width - corners.Right);
			rectInner.Y = (corners.Top + rectInner.Y);
			int height = (rectInner.Height - corners.Top);
			rectInner.Height = (height - corners.Bottom);
			if ((!vd.IsInfiniteMode))
			{
				Rectangle chunk = vd.Chunk;
				// The chunk is clipped to the inner rectangle; drawing still happens when the
				// chunk is empty but the position has moved off the minimum.
				chunk.Intersect(rectInner);
				if (((!chunk.IsEmpty || (vd.Position != vd.Minimum))))
				{
					var region = new Region(rectInner);
					Region clip = vd.Graphics.Clip;
					// Clipping to the inner rectangle keeps the full-width strip image, which
					// mostly starts left of the area, from painting over the corners.
					vd.Graphics.Clip = region;
					if ((!chunk.IsEmpty))
					{
						// The chunk is widened to the full inner width while keeping its right
						// edge, e.g. X 2, width 40 and inner width 95 give X -53, width 95 and
						// right edge 42.
						int offset = (chunk.X - rectInner.Width);
						chunk.X = (chunk.Width + offset);
						chunk.Width = rectInner.Width;
						this.CtrlProgressNormal.Draw(vd.Graphics, chunk, 0);
					}
					else
					{
						// An empty chunk becomes a zero-width rectangle at the inner left edge, so
						// the extension image is drawn from the start.
						chunk = rectInner;
						chunk.Width = 0;
					}
					// When the filled part stops short of the inner right edge, the extension
					// image is drawn just past it at its own image width.
					if ((chunk.Right != rectInner.Right))
					{
						chunk.X = chunk.Right;
						chunk.Width = 0;
						Rectangle rectImage = this.CtrlProgressNormalExt.Params.RectImage;
						chunk.Width = rectImage.Width;
						this.CtrlProgressNormalExt.Draw(vd.Graphics, chunk, 0);
					}
					vd.Graphics.Clip = clip;
					vd.Graphics.ResetClip();
					// The region is disposed only after the Graphics clip has been set back to the
					// saved one.
					if ((!(region == null)))
					{
						region.Dispose();
					}
				}
			}
			else if ((vd.Position != vd.Minimum))
			{
				// Infinite mode cycles through the animation frames, e.g. position 13, minimum 0
				// and 4 frames give frame 1; the strip needs at least one frame or the modulo
				// throws.
				int frameIndex = ((vd.Position - vd.Minimum) % this.CtrlProgressInfinity.Images.Count);
				this.CtrlProgressInfinity.Draw(vd.Graphics, rectInner, frameIndex);
			}
			GC.KeepAlive(this);
		}

		public override void OnDrawGalleryBorder(VisualizationDefBase vd, [MarshalAs(UnmanagedType.U1)] bool compactMode)
		{
			var drawManager = new DrawManager(vd.Graphics);
			// The flag makes the finally block dispose only when an exception escapes; on success
			// the call after the block disposes, so the manager is disposed once either way.
			bool completed = false;
			try
			{
				DrawManager igrph = drawManager;
				Rectangle rectArea = vd.RectArea;
				if ((compactMode == true))
				{
					// Compact mode trims 5 pixels from the right of the border.
					rectArea.Width = (rectArea.Width - 5);
				}
				GlobalVisualData visualData = base.m_visualData;
				// Passing the same color for both edges gives a flat, single-color frame.
				igrph.Draw3dRect(rectArea, visualData.ClrBarShadow, visualData.ClrBarShadow);
				completed = true;
			}
			finally
			{
				if (completed == false)
				{
					drawManager.Dispose();
				}
			}
			drawManager.Dispose();
			GC.KeepAlive(this);
		}

		public override Color OnDrawPopupWindowCaption(ControlVisualDef vd)
		{
			// The text color starts as the bar highlight color and is replaced by the Outlook
			// caption color only on 8-bit-or-less displays or when low-color images are forced.
			Color textColor = base.m_visualData.ClrBarHilite;
			var drawManager = new DrawManager(vd.Graphics);
			bool completed = false;
			try
			{
				DrawManager igrph = drawManager;
				Rectangle rectArea = vd.RectArea;
				GlobalVisualData visualData = base.m_visualData;
				igrph.FillGradient(rectArea, visualData.ClrBarDkShadow, visualData.ClrBarShadow, true);
				if (!((GlobalSettings.BitsPerPixel > 8) && (GlobalSettings.UseLowColorImages == false)))
				{
					textColor = this.ColorOutlookCaptionTextNormal;
				}
				completed = true;
			}
			finally
			{
				if (completed == false)
				{
					drawManager.Dispose();
				}
			}
			drawManager.Dispose();
			return textColor;
		}

		public override void OnFillPopupWindowBackground(VisualizationDefBase vd)
		{
			DrawManager igrph;
			// The gradient background is used only on high-color displays with low-color images
			// off; otherwise the base manager fills.
			if (((GlobalSettings.BitsPerPixel > 8) && (GlobalSettings.UseLowColorImages == false)))
			{
				var drawManager = new DrawManager(vd.Graphics);
				bool completed = false;
				try
				{
					igrph = drawManager;
					Rectangle rectArea = vd.RectArea;
					igrph.FillGradient(rectArea, this.DesktopAlertGradientFillDark, this.DesktopAlertGradientFillLight, true);
					completed = true;
				}
				finally
				{
					if (completed == false)
					{
						drawManager.Dispose();
					}
				}
				drawManager.Dispose();
				GC.KeepAlive(this);
				return;
			}
			base.OnFillPopupWindowBackground(vd);
		}

		public override int GetMaxShadowBrightness()
		{
			return 0x4b;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsSplitButtonSpecialProcessing()
		{
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsGroupButtonSpecialProcessing()
		{
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool CanUse2007ContextPanel()
		{
			return true;
		}

		public override Color GetRibbonEditHighlightedColor()
		{
			return this.ColorRibbonEditHighlighted;
		}

		public override void GetToolTipColors(ToolTipColorsDef colors)
		{
			// Tooltips get fixed styling: bold label, description up to 200 pixels wide, square
			// corners and a vertical white-to-bar-face gradient.
			colors.BoldLabel = true;
			colors.DrawDescription = true;
			colors.MaxDescriptionWidth = 200;
			colors.RoundedCorners = false;
			colors.GradientAngle = 90f;
			colors.DrawSeparator = false;
			colors.DrawImage = true;
			Color dimGray = Color.DimGray;
			colors.ForeColor = dimGray;
			Color descriptionColor = Color.DimGray;
			colors.DescriptionForeColor = descriptionColor;
			Color borderColor = Color.FromArgb(0x76, 0x76, 0x76);
			colors.BorderColor = borderColor;
			// The ObsidianBlack style overrides only the two text colors; the border and
			// background stay the same.
			if ((base.m_Office2007Style == Office2007Style.ObsidianBlack))
			{
				Color obsidianForeColor = Color.FromArgb(0x53, 0x53, 0x53);
				colors.ForeColor = obsidianForeColor;
				Color obsidianDescriptionColor = Color.FromArgb(0x53, 0x53, 0x53);
				colors.DescriptionForeColor = obsidianDescriptionColor;
			}
			Color white = Color.White;
			colors.BackColor = white;
			colors.GradientColor = base.m_visualData.ClrBarFace;
			GC.KeepAlive(this);
		}

		protected void LoadStyleAssembly()
		{
			// Assembly.Load throws if the name from GetFullStyleAssemblyName cannot be resolved,
			// leaving the field unchanged.
			this.m_currentStyleAssembly = Assembly.Load(this.GetFullStyleAssemblyName());
			GC.KeepAlive(this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		protected bool CanDrawImage()
		{
			bool result;
			// Images are drawn only when the display has more than 8 bits per pixel and the style
			// resources are loaded.
			if (((GlobalSettings.BitsPerPixel > 8) && this.m_loaded))
			{
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		protected void DrawSeparator(Graphics grph, Rectangle rect, Pen pen1, Pen pen2, [MarshalAs(UnmanagedType.U1)] bool horz)
		{
			Rectangle line1 = rect;
			Rectangle line2 = new Rectangle();
			if ((horz == true))
			{
				// A horizontal separator is two one-pixel lines around mid-height, e.g. Y 10 and
				// height 8 give lines at y 13 and 14.
				int offsetY = ((rect.Height / 2) - 1);
				line1.Y = (line1.Y + offsetY);
				line1.Height = 0;
				line2 = line1;
				line2.Offset(0, 1);
			}
			else
			{
				// A vertical separator works the same way on the X axis, with the second line one
				// pixel to the right.
				int offsetX = ((rect.Width / 2) - 1);
				line1.X = (line1.X + offsetX);
				line1.Width = 0;
				line2 = line1;
				line2.Offset(1, 0);
			}
			grph.DrawLine(pen1, line1.X, line1.Y, line1.Right, line1.Bottom);
			grph.DrawLine(pen2, line2.X, line2.Y, line2.Right, line2.Bottom);
			GC.KeepAlive(this);
		}

		protected void DrawSeparator(Graphics grph, Rectangle rect, [MarshalAs(UnmanagedType.U1)] bool horz)
		{
			// The single-rectangle overload uses the manager's two separator pens.
			this.DrawSeparator(grph, rect, this.PenSeparator, this.PenSeparator2, horz);
		}

		protected Size GetSystemBorders(Form form, [MarshalAs(UnmanagedType.U1)] bool ribbonPresent)
		{
			int height;
			int width;
			Size borderSize = GlobalUtils.GetBorderSize(form, ribbonPresent);
			// With a ribbon present, both border dimensions are reduced by one pixel from what
			// GlobalUtils.GetBorderSize returns.
			if ((ribbonPresent == true))
			{
				width = (borderSize.Width - 1);
				borderSize.Width = width;
				height = (borderSize.Height - 1);
				borderSize.Height = height;
			}
			GC.KeepAlive(this);
			return borderSize;
		}

		protected void ButtonIndexFromState(FrameCaptionButtonDef bd, [MarshalAs(UnmanagedType.U1)] bool active, ref int buttonIndex, ref int rendererIndex)
		{
			// Disabled buttons use glyph frame 4 with no background; inactive captions use glyph
			// frame 3 whether pressed, highlighted or normal.
			if ((bd.Disabled == true))
			{
				rendererIndex = -1;
				buttonIndex = 4;
			}
			else
			{
				int pressedIndex;
				int highlightedIndex;
				// Pressed uses glyph frame 2 on an active caption and background frame 1;
				// highlighted uses glyph frame 1 and background frame 0; normal uses glyph frame 0
				// with no background.
				if ((bd.Pressed == true))
				{
					if ((active == true))
					{
						pressedIndex = 2;
					}
					else
					{
						pressedIndex = 3;
					}
					buttonIndex = pressedIndex;
					rendererIndex = 1;
				}
				else if ((bd.Highlighted == true))
				{
					if ((active == true))
					{
						highlightedIndex = 1;
					}
					else
					{
						highlightedIndex = 3;
					}
					buttonIndex = highlightedIndex;
					rendererIndex = 0;
				}
				else
				{
					if ((active == true))
					{
						buttonIndex = 0;
					}
					else
					{
						buttonIndex = 3;
					}
					rendererIndex = -1;
				}
			}
		}
	}
}
