/*
 * Paints bars, panes, menus, window frames, the Outlook bar, the task pane and the toolbox with
 * the theme colors and image strips of this visual manager. Most overrides first call
 * CanDrawImage() and hand the call to the VisualManager2003 base class when it returns false.
 * Otherwise they fill solid colors, draw DrawManager gradients, or draw a frame of a Ctrl… image
 * strip chosen by an image index. OnNcPaint, OnSetWindowRegion and IsOwnerDrawNcArea all step back
 * when desktop composition is enabled outside design mode, so frame painting and window shaping
 * switch together.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using FenvaVo.Visualization.Native;
using FenvaVo.Shared;
using FenvaVo.Shared.Win32;

namespace FenvaVo.Visualization
{
	public partial class VisualManager2007 : VisualManager2003
	{
		// Operations
		// public:
		public override void OnFillEditBoxInterior(DrawEditDef vd)
		{
			// The fill depends on SmartMode first, then on Highlighted in smart mode or Disabled
			// outside it.
			if (!CanDrawImage())
			{
				base.OnFillEditBoxInterior(vd);
			}
			else
			{
				Rectangle rectField = vd.RectArea;

				if (vd.SmartMode)
				{
					// In smart mode a highlight wins over the disabled state: a highlighted
					// disabled box still gets ColorRibbonEditHighlighted.
					if (!vd.Highlighted)
					{
						using (SolidBrush br = new SolidBrush(vd.Disabled ? ColorRibbonEditDisabled : ColorRibbonEdit))
						{
							vd.Graphics.FillRectangle(br, rectField);
						}

					}   // !vd.Highlighted
					else
					{
						using (SolidBrush br = new SolidBrush(ColorRibbonEditHighlighted))
						{
							vd.Graphics.FillRectangle(br, rectField);
						}
					}
				}   // vd.SmartMode
				else
				{
					if (!vd.Disabled)
					{
						using (SolidBrush br = new SolidBrush(m_visualData.ClrWindow))
						{
							vd.Graphics.FillRectangle(br, rectField);
						}
					}   // !vd.Disabled
					else
					{
						// Outside smart mode, a disabled box gets a gradient between the two
						// disabled combo-button colors instead of the window color.
						using (DrawManager dm = new DrawManager(vd.Graphics))
						{
							dm.FillGradient(vd.RectArea, ColorComboBtnDisabledStart, ColorComboBtnDisabledFinish, true);
						}
					}
				}   // !vd.SmartMode

				// Keeps this instance reachable until painting has finished.
				GC.KeepAlive(this);

			}
		}

		public override Color OnFillFloatingBarCaption(DrawControlBarCaptionDef vd)
		{
			if (!CanDrawImage())
			{
				return base.OnFillFloatingBarCaption(vd);
			}

			Rectangle rectCaption = vd.RectArea;

			// Toolbar captions are filled one pixel shorter, e.g. a caption 18 high gets 17 rows
			// of fill.
			if (vd.IsInstanceOfType(ObjectName.ToolBarName, false))
			{
				--rectCaption.Height;
			}

			vd.Graphics.FillRectangle(m_visualData.BrushInactiveCaption, rectCaption);

			GC.KeepAlive(this);

			// Returns the inactive caption text color so the caller draws the text to match the
			// fill.
			return m_visualData.ClrInactiveCaptionText;
		}

		public override void OnDrawFloatingBarBorder(DrawControlBarBorderDef vd)
		{
			base.OnDrawFloatingBarBorder(vd);
		}

		public override void GetCalendarColors(CalendarColorDef colors)
		{
			// The base class fills every color first; only the caption and selection colors are
			// replaced, and only when CanDrawImage() is true.
			base.GetCalendarColors(colors);

			if (CanDrawImage())
			{
				colors.ColorCaption = ColorCaptionBarGradientDark;
				colors.ColorCaptionText = ColorCaptionBarText;
				colors.ColorSelected = ColorHighlightGradientDark;
				colors.ColorSelectedText = ColorOutlookPageTextHighlighted;

				GC.KeepAlive(this);
			}
		}

		public override Color GetToolbarButtonTextColor(DrawButtonDef vd)
		{
			if (!CanDrawImage())
			{
				return base.GetToolbarButtonTextColor(vd);
			}

			// A design-mode disabled button is always disabled; otherwise customize mode decides
			// by Editable, e.g. CustomizeMode true, Editable false, IsDisabled false gives
			// disabled.
			bool bDisabled = (GlobalSettings.DesignMode && vd.IsDisabled) || (vd.CustomizeMode ? !vd.Editable : vd.IsDisabled);

			// Parent checks run in order and the first match returns; the menu bar set also treats
			// a dropped-down button as highlighted.
			if (GlobalUtils.IsInstanceOfType(vd.ButtonParent, ObjectName.MenuBarName, false))
			{
				GC.KeepAlive(this);
				return bDisabled ? ColorMenuBarBtnTextDisabled :
					(vd.Highlighted || vd.Pressed || vd.IsDroppedDown) ? ColorMenuBarBtnTextHighlighted : ColorMenuBarBtnText;
			}
			else if (GlobalUtils.IsInstanceOfType(vd.ButtonParent, ObjectName.RibbonQATName, false) && 
				vd.UIObject.GetType().FullName.IndexOf("ToolbarCheckBoxButton") != -1)
			{
				// Check-box buttons on the quick access toolbar are matched by a substring of
				// their runtime type name and get the category text color in every state.
				GC.KeepAlive(this);
				return ColorRibbonCategoryText;
			}
			else if (GlobalUtils.IsInstanceOfType(vd.ButtonParent, ObjectName.RibbonControlName, false))
			{
				// Disabled ribbon and category-item buttons do not return here; they fall through
				// to the toolbar colors at the end.
				if (!bDisabled)
				{
					GC.KeepAlive(this);
					return vd.Highlighted ? ColorRibbonCategoryTextHighlighted : ColorRibbonCategoryText;
				}
			}
			else if (GlobalUtils.IsInstanceOfType(vd.ButtonParent, ObjectName.RibbonCategoryItemName, false))
			{
				if (!bDisabled)
				{
					GC.KeepAlive(this);
					return vd.Highlighted ? ColorRibbonPanelTextHighlighted : ColorRibbonPanelText;
				}
			}

			// The fallback toolbar colors ignore IsDroppedDown.
			return bDisabled ? ColorToolBarBtnTextDisabled :
				(vd.Highlighted || vd.Pressed) ? ColorToolBarBtnTextHighlighted : ColorToolBarBtnText;
		}

		public override Color GetMenuItemTextColor(DrawButtonDef vd)
		{
			// Unlike the other overrides, menu item text colors do not depend on CanDrawImage().
			return vd.IsDisabled ? ColorMenuTextDisabled : (vd.Highlighted ? ColorMenuTextHighlighted : ColorMenuText);
		}

		public override int GetShowAllMenuItemsHeight(Graphics grph, ref Size sizeDefault)
		{
			if (CanDrawImage() && CtrlMenuItemShowAll.IsValid)
			{
				Size size = CtrlMenuItemShowAll.Params.RectImage.Size;

				int textMargin = GetTextMargin() * 2;

				// Height is the image height plus the text margin on both sides, e.g. an image 8
				// high with margin 2 gives 12.
				return size.Height + textMargin;
			}

			return base.GetShowAllMenuItemsHeight(grph, ref sizeDefault);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool HighlightWholeMenuItem()
		{
			if (CanDrawImage())
			{
			   return true;
			}

			return true;
		}

		public override void OnHighlightSplitMenuItem(DrawButtonDef vd, ref Color clrText)
		{
			if (vd.SmartMode && CanDrawImage())
			{
				if (vd.Highlighted)
				{
					// Frame 0 highlights the whole item and frame 5 the arrow part; an item that
					// is not highlighted draws nothing and leaves clrText unchanged.
					int nImageIndex = 0;
					if( vd.MouseOverArrow )
					{
						nImageIndex = 5;
					}

					Rectangle rectButton = vd.RectArea;

					CtrlRibbonBtnMenuH_C.Draw (vd.Graphics, rectButton, nImageIndex);
					clrText = vd.IsDisabled ? m_visualData.ClrGrayedText : m_visualData.ClrBarText;
				}
			}
			else
			{
				base.OnHighlightSplitMenuItem(vd, ref clrText);
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool OnNcPaint(NcPaintDef vd)
		{
			// Returning false means nothing was drawn here.
			if (GlobalUtils.IsCompositionEnabled() && !GlobalSettings.DesignMode)
			{
				GC.KeepAlive(this)	;
				return false;
			}

			Form wndFrame = vd.UIObject as Form;

			if (wndFrame == null)
			{
				GC.KeepAlive(this);
				return false;
			}

			if (!CanDrawImage())
			{
				return false;
			}
			
			Rectangle rectWindow = vd.RectArea;
			// Moves the rectangle to the origin, e.g. (100, 50, 800, 600) becomes (0, 0, 800,
			// 600), so all later rectangles are window-relative.
			rectWindow.Offset(-rectWindow.Left, -rectWindow.Top);
			Rectangle rectCaption = rectWindow;

			Size szBorder = vd.Borders;

			// The caption band starts as just the top border; each branch below adds its own
			// caption height.
			rectCaption.Height = szBorder.Height;

			bool bActive = vd.Active;
			Rectangle rectCaptionText = Rectangle.Empty;

			if (!vd.RibbonPresent)
			{
				/////////////////////////////////////////
				// Draw standard titlebar caption:
				rectCaption.Height += vd.CaptionHeight;
				rectCaptionText = rectCaption;

				// Frame 0 of the caption strip is for an active window, frame 1 for an inactive
				// one.
				CtrlMainBorderCaption.Draw(vd.Graphics, rectCaption, bActive ? 0 : 1);

				Rectangle rectIcon = rectCaption;
				rectIcon.Inflate(-szBorder.Width, 0);
				rectIcon.Y += szBorder.Height;
				rectIcon.Height -= szBorder.Height;

				// The icon is drawn only with a system menu, an icon on the form and ShowIcon set.
				if (vd.HasSysMenu && wndFrame.Icon != null && wndFrame.ShowIcon)
				{
					rectIcon.Size = vd.IconSize;
					using (Icon icon = new Icon(wndFrame.Icon, vd.IconSize))
					{
						// Draw frame icon:
						int nOffset = (rectCaption.Height - rectIcon.Height) / 2;
						// Centers the icon vertically, e.g. a caption 30 high and an icon 16 high
						// give an offset of 7.
						rectIcon.Y = rectCaption.Y + nOffset;

						vd.Graphics.DrawIcon(icon, rectIcon);

						// Adjust caption text area:
						rectCaptionText.X = rectIcon.Right;
						// The text starts right after the icon; since the caption starts at x 0,
						// subtracting Right keeps the text's right edge where it was.
						rectCaptionText.Width -= rectIcon.Right;
					}
				}

				// Draw sytem captio buttons:
				FrameCaptionButtonDef[] captionButtons = vd.SysButtons;

				int i;
				if (captionButtons != null)
				{
					for (i = 0; i < captionButtons.Length; i++)
					{
						FrameCaptionButtonDef fbd = captionButtons[i];

						OnDrawFrameCaptionButton(fbd);

						// Adjust caption text area:
						Rectangle rectButton = fbd.RectArea;
						// Each button's width is taken off the text width while its left edge
						// stays put, so the text ends before the space the buttons take.
						rectCaptionText.Width -= rectButton.Width;

						captionButtons = vd.SysButtons;
					}
				}

				// Draw caption text:
				if (!rectCaptionText.IsEmpty && vd.CaptionText != null && vd.CaptionText.Length > 0)
				{
					// Text is left-aligned unless CenterText is set; long titles are cut with an
					// ellipsis.
					TextFormatFlags dtFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping;

					if (CenterText)
					{
						dtFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | 
							TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping;
					}

					Font fontCaption = vd.IsSmallCaption ? SystemFonts.SmallCaptionFont : SystemFonts.CaptionFont;
					Color clrText = vd.Active ? ColorActiveTitleText : ColorInactiveTitleText;

					TextRenderer.DrawText(vd.Graphics, vd.CaptionText, fontCaption, rectCaptionText, clrText, dtFlags);
				}
			}
			else
			{
				/////////////////////////////////////////////////////////
				// Big captions has already drawn by framework
				// Just draw borders:
				int nCaptionHeight = GlobalUtils.GetCaptionHeight(wndFrame) + vd.CaptionHeightDelta;
				// With a ribbon the caption height comes from GlobalUtils.GetCaptionHeight plus
				// CaptionHeightDelta, and the window rectangle is moved below it so the frame
				// starts under the caption.
				rectCaption.Height += nCaptionHeight;

				CtrlMainBorderCaption.Draw(vd.Graphics, rectCaption, bActive ? 0 : 1);

				rectWindow.Y += nCaptionHeight;
				rectWindow.Height -= nCaptionHeight;
			}

			////////////////////////////
			// Frame borderss
			////////////////////////////
			// Exclude inner area from frame border:
			Region oldClip = vd.Graphics.Clip;

			Rectangle rectInner = rectWindow;
			// Excludes the top band of border plus caption height, so the frame drawn below cannot
			// paint over the caption.
			rectInner.Height = szBorder.Height + vd.CaptionHeight;
			oldClip.Exclude(rectInner);

			rectInner = rectWindow;

			rectInner.Y += vd.RibbonPresent ? rectCaption.Height : vd.CaptionHeight;
			rectInner.Height -= vd.RibbonPresent ? rectCaption.Height : vd.CaptionHeight;

			// Excludes the client area inset by the border, e.g. a window 800 by 600 with 4 pixel
			// borders and caption 26 without ribbon gives (4, 30, 792, 566), leaving only the
			// border ring paintable.
			rectInner.Inflate(-szBorder.Width, -szBorder.Height);
			oldClip.Exclude(rectInner);

			vd.Graphics.Clip = oldClip;

			if (wndFrame.IsMdiChild)
			{
				// MDI children use the MDI border strip; 255 is passed unchanged to DrawFrame.
				CtrlMdiBorder.DrawFrame(vd.Graphics, rectWindow, bActive ? 0 : 1, 255);
			}
			else
			{
				CtrlMainBorder.DrawFrame(vd.Graphics, rectWindow, bActive ? 0 : 1, 255);
			}

			// The clip region was changed in place, so it is reset rather than restored.
			vd.Graphics.ResetClip();

			GC.KeepAlive(this);

			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool OnSetWindowRegion(Form form, Size regionSize)
		{
			if (form != null && CanDrawImage())
			{
				// Top-level windows keep their system shape under composition; MDI children are
				// still shaped.
				if (GlobalUtils.IsCompositionEnabled() && !GlobalSettings.DesignMode && !form.IsMdiChild)
				{
					GC.KeepAlive(this);
					return false;
				}

				if (form.WindowState != FormWindowState.Maximized)
				{
					// Set window region:
					Size cornerSize = new Size(9, 9);
					// A rounded rectangle with 9 by 9 corners, one pixel larger than regionSize in
					// each direction.
					IntPtr hrgn = Win32API.CreateRoundRectRgn(0, 0, regionSize.Width + 1, regionSize.Height + 1, cornerSize.Width, cornerSize.Height);

					if (form.IsMdiChild)
					{
						// For MDI children a rectangle from y 9 down is joined into hrgn, so only
						// the top corners stay rounded.
						IntPtr hrgn2 = Win32API.CreateRectRgn(0, cornerSize.Height, regionSize.Width, regionSize.Height);

						Win32API.CombineRgn(hrgn, hrgn2, hrgn, (int)RegionCombineMode.RGN_OR);
						Win32API.DeleteObject(hrgn2);
					}

					Region rgnWnd;

					rgnWnd = Region.FromHrgn(hrgn);

					form.Region = rgnWnd;

					rgnWnd.ReleaseHrgn(hrgn);

					GC.KeepAlive(this);
					return true;
				}
				else
				{
					// Maximized windows get no region and the method returns false.
					form.Region = null;

					GC.KeepAlive(this);
					return false;
				}
			}

			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsOwnerDrawNcArea()
		{
			GC.KeepAlive(this);
			// Non-client areas are owner-drawn only while composition is off;
			// IsStatusBarCoversFrame follows the same answer.
			return (GlobalUtils.IsCompositionEnabled() == false);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsStatusBarCoversFrame()
		{
			return IsOwnerDrawNcArea();
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsPopupRounded()
		{
			return true;
		}

		public override void OnDrawOutlookBarSplitter(VisualizationDefBase vd)
		{
			if (!CanDrawImage())
			{
				base.OnDrawOutlookBarSplitter(vd);
			}
			else
			{
				Rectangle rectArea = vd.RectArea;
				Graphics pDC = vd.Graphics;

				using (DrawManager dm = new DrawManager(pDC))
				{
					dm.FillGradient(vd.RectArea, ColorCaptionBarGradientDark, ColorCaptionBarGradientLight, true);

					const int nGripperSquares = 10;
					// Ten gripper squares, each spaced height minus 3 apart and half that size,
					// e.g. height 9 gives steps of 6, squares of 3, and a start 30 left of Right /
					// 2.
					int nGripperElementSize = rectArea.Height - 3;
				
					int xcenter = rectArea.Right / 2;
					int ycenter = rectArea.Height / 2;
					Point gripperCenter = new Point(xcenter, ycenter);
				
					int left = gripperCenter.X - nGripperElementSize * nGripperSquares / 2;
					int top = rectArea.Y + 2;
				
					int deltaY = top + 1;
					int deltaRectangle = nGripperElementSize / 2;
				
					for (uint i = nGripperSquares; i > 0 ; i--)
					{
						using (SolidBrush brushHilite = new SolidBrush(m_visualData.ClrBtnHilite))
						using (SolidBrush brushGripper = new SolidBrush(ColorGripper))
						{
							// The highlight square sits one pixel right and down from the gripper
							// square, and the gripper square is drawn over it.
							pDC.FillRectangle(brushHilite, left + 1, deltaY, deltaRectangle, deltaRectangle);
							pDC.FillRectangle(brushGripper, left, top, deltaRectangle, deltaRectangle);
						}

						left += nGripperElementSize;

					}	// for 
				}
				
				GC.KeepAlive(this);
			}
		}

		public override void OnFillOutlookPageButton(DrawButtonDef vd)
		{
			if (!CanDrawImage())
			{
				base.OnFillOutlookPageButton(vd);
			}
			else
			{
				// Text color goes by pressed, then highlighted, then normal.
				vd.ForeColor = ColorOutlookPageTextNormal;

				if (vd.Pressed)
				{
					vd.ForeColor = ColorOutlookPageTextPressed;
				}
				else if (vd.Highlighted)
				{
					vd.ForeColor = ColorOutlookPageTextHighlighted;
				}

				if (CtrlOutlookPageBtn.IsValid)
				{
					// Frames: 0 normal, 1 highlighted, 2 pressed, 3 pressed and highlighted;
					// Checked then forces frame 1 over all of them.
					int nImageIndex = 0;

					if (vd.Pressed)
					{
						nImageIndex = 2;

						if (vd.Highlighted)
						{
							nImageIndex = 3;
						}
					}
					else if (vd.Highlighted)
					{
						nImageIndex = 1;
					}

					if (vd.Checked)
					{
						nImageIndex = 1;
					}

					Rectangle border = vd.RectArea;
					CtrlOutlookPageBtn.Draw(vd.Graphics, border, nImageIndex);
				}
				else
				{
					using (DrawManager dm = new DrawManager(vd.Graphics))
					{
						if (vd.Checked)
						{
							// A checked, highlighted button gets the pressed gradient dark to
							// light; a checked one without highlight gets it reversed.
							if (vd.Highlighted)
							{
								dm.FillGradient(vd.RectArea, ColorHighlightDnGradientDark, ColorHighlightDnGradientLight, true);
							}
							else
							{
								dm.FillGradient(vd.RectArea, ColorHighlightDnGradientLight, ColorHighlightDnGradientDark, true);
							}
						}
						else if (vd.Pressed)
						{
							dm.FillGradient(vd.RectArea, ColorHighlightDnGradientDark, ColorHighlightDnGradientLight, true);
						}
						else if (vd.Highlighted)
						{
							dm.FillGradient(vd.RectArea, ColorHighlightGradientDark, ColorHighlightGradientLight, true);
						}
						else
						{
							dm.FillGradient(vd.RectArea, ColorToolBarGradientDark, ColorToolBarGradientLight, true);
						}
					}
				}

				GC.KeepAlive(this);
			}
		}

		public override void OnDrawOutlookPageButtonBorder(DrawButtonDef vd)
		{
			if (!CanDrawImage())
			{
				base.OnDrawOutlookPageButtonBorder(vd);
			}
			else
			{
				using (DrawManager dm = new DrawManager(vd.Graphics))
				{
					dm.Draw3dRect(vd.RectArea, m_visualData.ClrBtnHilite, ColorToolBarBottomLine);
				}

				GC.KeepAlive(this);
			}
		}

		public override void OnDrawOutlookBarCaption(DrawOutlookCaptionDef vd)
		{
			// Draws without checking CanDrawImage(): button face, then a toolbar gradient over the
			// same area, then bold text on one line inset 5 pixels on each side.
			Graphics pDC = vd.Graphics;

			Rectangle rectCaption = vd.RectArea;
			pDC.FillRectangle(m_visualData.BrushBtnFace, rectCaption);

			using (DrawManager dm = new DrawManager(vd.Graphics))
			{
				dm.FillGradient(vd.RectArea, ColorToolBarGradientDark, ColorToolBarGradientLight, true);

				rectCaption.Inflate(-5, -5);


				using (SolidBrush brText = new SolidBrush(ColorOutlookCaptionTextNormal))
				using (StringFormat sf = new StringFormat())
				{
					sf.Alignment = StringAlignment.Near;
					sf.FormatFlags = StringFormatFlags.NoWrap;

					pDC.DrawString(vd.Text, m_visualData.FontBold, brText, rectCaption, sf);
				}
			}

			GC.KeepAlive(this);
		}

		public override Color GetOutlookBarItemtextColor()
		{
			// Only the Office2007_Obsidian style uses white item text; every other style keeps the
			// base color.
			if (VisualManager.CurrentVisualStyle == FenvaVo.Visualization.VisualStyle.Office2007_Obsidian)
			{
				Color colorObsidianButtonText = Color.White;

				GC.KeepAlive(this);

				return colorObsidianButtonText;
			}
            else
            {
                GC.KeepAlive(this);

                return base.GetOutlookBarItemtextColor();
            }
        }

		public override void OnDrawTasksGroupCaption(DrawTasksGroupDef vd)
		{
			if (!CanDrawImage())
			{
				base.OnDrawTasksGroupCaption(vd);
			}
			else
			{
				Rectangle rc = vd.RectArea;

				using (DrawManager dm = new DrawManager(vd.Graphics))
				{
					// Special groups use their own caption colors; both kinds pass the colors as
					// dark, light, light, dark with the same trailing arguments.
					if (vd.IsSpecial)
					{
						bool bHighlighted = vd.IsHighlighted;
						dm.Fill4ColorsGradient(rc, bHighlighted ? ColorTaskPaneGroupCaptionHighSpecDark : ColorTaskPaneGroupCaptionSpecDark,
							bHighlighted ? ColorTaskPaneGroupCaptionHighSpecLight : ColorTaskPaneGroupCaptionSpecLight,
							bHighlighted ? ColorTaskPaneGroupCaptionHighSpecLight : ColorTaskPaneGroupCaptionSpecLight,
							bHighlighted ? ColorTaskPaneGroupCaptionHighSpecDark : ColorTaskPaneGroupCaptionSpecDark,
							false, 50);
					}
					else
					{
						bool bHighlighted = vd.IsHighlighted;
						dm.Fill4ColorsGradient(rc, bHighlighted ? ColorTaskPaneGroupCaptionHighDark : ColorTaskPaneGroupCaptionDark,
							bHighlighted ? ColorTaskPaneGroupCaptionHighLight : ColorTaskPaneGroupCaptionLight,
							bHighlighted ? ColorTaskPaneGroupCaptionHighLight : ColorTaskPaneGroupCaptionLight,
							bHighlighted ? ColorTaskPaneGroupCaptionHighDark : ColorTaskPaneGroupCaptionDark,
							false, 50);
					}
				}
			}
		}

		public override Color GetTasksGroupCaptionTextColor(DrawTasksGroupDef vd)
		{
			// The highlighted text color is used only for groups that can collapse.
			if (vd.bCanCollapse && vd.IsHighlighted)
			{
				return vd.IsSpecial ? ColorTaskPaneGroupCaptionTextHighSpec : ColorTaskPaneGroupCaptionTextHigh;
			}

			return vd.IsSpecial ? ColorTaskPaneGroupCaptionTextSpec : ColorTaskPaneGroupCaptionText;
		}

		public override void OnFillToolboxBackground(ControlVisualDef vd)
		{
			// At 8 bits per pixel or fewer the base fill is used; CanDrawImage() is not checked
			// here.
			if (GlobalSettings.BitsPerPixel <= 8)
			{
				base.OnFillToolboxBackground(vd);
			}
			else
			{
				using (DrawManager dm = new DrawManager(vd.Graphics))
				{
					dm.FillGradient(vd.RectArea, ColorToolBarGradientLight, ColorToolBarGradientDark, false);
				}

				GC.KeepAlive(this);
			}
		}

		public override void OnDrawToolboxGroupCaption(DrawToolboxGroupDef vd)
		{
			// Only groups with the 2003 look are custom drawn; all others use the base caption.
			if (!vd.IsDotNet2003Look)
			{
				base.OnDrawToolboxGroupCaption(vd);
			}
			else if (!CanDrawImage())
			{
				base.OnDrawToolboxGroupCaption(vd);
			}
			else
			{
				if (CtrlOutlookPageBtn.IsValid)
				{
					// Same frames as the Outlook page button, chosen by bIsSelected, with no
					// checked override.
					int nImageIndex = 0;

					if (vd.bIsSelected)
					{
						nImageIndex = 2;

						if (vd.IsHighlighted)
						{
							nImageIndex = 3;
						}
					}
					else if (vd.IsHighlighted)
					{
						nImageIndex = 1;
					}

					Rectangle border = vd.RectArea;
					CtrlOutlookPageBtn.Draw(vd.Graphics, border, nImageIndex);
				}
				else
				{
					using (DrawManager dm = new DrawManager(vd.Graphics))
					{
						if (vd.bIsSelected)
						{
							dm.FillGradient(vd.RectArea, ColorHighlightDnGradientDark, ColorHighlightDnGradientLight, true);
						}
						else if (vd.IsHighlighted)
						{
							dm.FillGradient(vd.RectArea, ColorHighlightGradientDark, ColorHighlightGradientLight, true);
						}
						else
						{
							dm.FillGradient(vd.RectArea, ColorToolBarGradientDark, ColorToolBarGradientLight, true);
						}
					}
				}

				// The 3D border is drawn after either kind of fill.
				using (DrawManager dm = new DrawManager(vd.Graphics))
				{
					dm.Draw3dRect(vd.RectArea, m_visualData.ClrBtnHilite, ColorToolBarBottomLine);
				}

				GC.KeepAlive(this);
			}
		}
	}
}
