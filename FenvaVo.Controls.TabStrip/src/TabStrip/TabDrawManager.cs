/*
 * Paints a tab strip and its tab items, and builds the shaped regions that Excel, OneNote,
 * OneNote2007 and VS2005 tabs are filled through. A caller opens a draw context with
 * InitDrawContext, which stores the Graphics, the strip, the item padding and the strip style's
 * color set. It then calls the fill-area, item-interior, item-frame and item-content methods, and
 * finally ReleaseDrawContext. Most public entry points switch on the strip's TabStripStyle and
 * then on its DockAlignment, so each style has one fill, one frame and sometimes one region
 * routine per dock side. A shared instance comes from GetInstance, and its concrete type can be
 * replaced through SetDefaultDrawManagerType.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.ComponentModel;

using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Shared.Localization;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.TabStrip
{
	/// <summary>
	/// Tab strip draw manager.
	/// </summary>
	public class TabDrawManager : IDisposable
	{
		#region Members

		/// <summary>
		/// Target of all drawing during a draw context. Null means no context is open:
		/// InitDrawContext refuses to run while it is set, and the color lookups throw while it is
		/// null.
		/// </summary>
		private Graphics m_graphics;
		/// <summary>
		/// Strip that supplies style, dock side, layout flags, offsets and the item collection. It
		/// is set by SetTabStrip or InitDrawContext and cleared by ReleaseDrawContext.
		/// </summary>
		private TabStrip m_tabStrip;
		/// <summary>
		/// Shared instance handed out by GetInstance. It is created lazily there, or eagerly when
		/// SetDefaultDrawManagerType swaps the type.
		/// </summary>
		private static TabDrawManager m_defaultDrawManager = null;
		/// <summary>
		/// Color set for the current strip style, taken from the visual manager in InitDrawContext.
		/// ReleaseDrawContext does not clear it, so it keeps the last context's colors until the
		/// next InitDrawContext.
		/// </summary>
		private TabStripColorDef m_colorDef;
		/// <summary>
		/// Item padding captured in InitDrawContext. ExcludeTabItemPadding subtracts it from tab
		/// rectangles before content is laid out and before the VS2005 Rounded separators are
		/// sized.
		/// </summary>
		private Padding m_tabItemPadding;

		/// <summary>
		/// Minimum room in pixels left for a label: width for horizontal text, height for vertical
		/// text. Below it the label, and everything after it in the tab, is not drawn.
		/// </summary>
		private const int DRAW_TEXT_SIZE_MIN = 4;
		/// <summary>
		/// Size of the 45-degree corner cut used by the VS2005, OneNote and OneNote2007 region
		/// builders when a side-docked strip draws horizontal text. For example, with 3 the
		/// left-dock outline runs from (Left, Top+3) to (Left+3, Top).
		/// </summary>
		private const int DEFAULT_VS2005_TAB_CORNER_ANGLE_OFFSET = 3;

		/// <summary>
		/// Horizontal run of the slanted leading edge in VS2005 and OneNote frames and regions. It
		/// is a public static field, so changing it affects every instance. With 5 on a Top strip
		/// the slope goes from (Left, Bottom-offsetLeft-1) up to (Left+5, Top).
		/// </summary>
		public static int TabItemVS2005ConnectOffset = 5;
		/// <summary>
		/// Corner cut for the outline of a selected VS2005 Rounded tab. It is also the inset
		/// applied to the inactive separator when the item padding is smaller than this cut.
		/// </summary>
		public static int TabStripVS2005RoundedCornerOffset = 2;
		/// <summary>
		/// Inset from both ends of the separator drawn on the trailing side of an unselected VS2003
		/// tab. For example, with 3 on a Top strip with rect.Top 0 and rect.Bottom 20, the line
		/// runs from y=2 to y=17.
		/// </summary>
		public static int TabStripVS2003InactiveFrameOffset = 3;
		public static int TabStripOneNote2007InactiveFrameTopOffset = 5;

		#endregion

		#region Constructors

		/// <summary>
		/// Type that GetInstance and SetDefaultDrawManagerType create through Activator, so it
		/// needs a public parameterless constructor. Because the result is cast with "as", a type
		/// that does not derive from TabDrawManager yields null rather than an exception.
		/// </summary>
		static private Type m_drawManagerType = typeof (TabDrawManager);

		/// <summary>
		/// Constructor
		/// </summary>
		public TabDrawManager ()
		{
			// A new instance starts without a draw context, so InitDrawContext can be called on it
			// straight away.
			m_graphics = null;
		}

		#endregion

		#region Class methods

		/// <summary>
		/// Returns the cached shared instance, creating it on the first call from the current
		/// m_drawManagerType.
		/// </summary>
		static public TabDrawManager GetInstance ()
		{
			if (m_defaultDrawManager != null)
			{
				return (m_defaultDrawManager);
			}
			// Reflection is used so that a subclass registered through SetDefaultDrawManagerType
			// is created here instead of the base class.
			m_defaultDrawManager = Activator.CreateInstance (m_drawManagerType) as TabDrawManager;
			return (m_defaultDrawManager);
		}

		/// <summary>
		/// Set default draw maanager type
		/// </summary>
		/// <param name="type">Type of default draw maanager</param>
		static public void SetDefaultDrawManagerType(Type type)
		{
			// The type is stored first, so both the instance created below and any later lazy
			// creation use it.
			m_drawManagerType = type;
			//--------------------------------------
			// Delete old default drawing manager...
			//--------------------------------------
			if (m_defaultDrawManager != null)
			{
				// The previous shared instance is disposed before being replaced. The base
				// Dispose(bool) is empty, so only subclasses that override it release anything
				// here.
				m_defaultDrawManager.Dispose();
			}
			// The replacement is created immediately instead of waiting for the next GetInstance
			// call.
			m_defaultDrawManager = Activator.CreateInstance(m_drawManagerType) as TabDrawManager;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Set tab strip.
		/// </summary>
		/// <param name="tabStrip">Tab strip.</param>
		public virtual void SetTabStrip (TabStrip tabStrip)
		{
			// Only the strip is set here. The Graphics, color set and padding still come from
			// InitDrawContext, so the drawing methods cannot run after this call alone.
			m_tabStrip = tabStrip;
		}

		/// <summary>
		/// Initialize tab item draw context.
		/// </summary>
		/// <param name="grph">Graphics.</param>
		/// <param name="visualManager">Visual manager.</param>
		/// <param name="tabStrip">Tab strip.</param>
		public virtual void InitDrawContext (Graphics grph, 
			VisualManager visualManager, TabStrip tabStrip)
		{
			// A context already in use cannot be reopened. A second InitDrawContext without
			// ReleaseDrawContext throws InvalidOperationException, with its message looked up by
			// resource key in the current thread culture.
			if (m_graphics != null)
			{
				CultureInfo ci = Thread.CurrentThread.CurrentCulture;
				throw new InvalidOperationException (
					LocalizeManager.GetResourceString ("ID_TABSTRIP_TADBDRAW_EXCEPTION", ci));
			}
			// The Graphics is stored before the strip is read. A null tabStrip therefore fails on
			// the next lines with m_graphics already set, and ReleaseDrawContext is needed before
			// InitDrawContext can succeed again.
			m_graphics = grph;
			m_tabStrip = tabStrip;
			// Padding is captured once per context, so a change to the strip's padding during
			// drawing takes effect only at the next InitDrawContext.
			m_tabItemPadding = tabStrip.TabItemPaddingTransformed;
			// The color set depends only on the strip style. Every fill and frame color in this
			// context, including the selected, highlighted and inactive item colors, is read from
			// it.
			m_colorDef = visualManager.GetTabStripColors (m_tabStrip.Style);
		}

		/// <summary>
		/// Release tab item draw context.
		/// </summary>
		/// <param name="deleteGraphics">Release graphics from internal list.</param>
		public virtual void ReleaseDrawContext (bool deleteGraphics)
		{
			// The Graphics is disposed only when the caller asks, that is, when the caller passed
			// in a Graphics that this context should end. With false, disposing it remains the
			// caller's job.
			if (deleteGraphics)
			{
				if (m_graphics != null)
				{
					m_graphics.Dispose ();
				}
			}
			// Clearing both fields lets the guard in InitDrawContext pass next time. Color set and
			// padding keep their values.
			m_graphics = null;
			m_tabStrip = null;
		}

		/// <summary>
		/// Get tab item region.
		/// </summary>
		/// <param name="style">Tab strip style</param>
		/// <param name="rect">Rectangle</param>
		/// <param name="dock">Dock style</param>
		/// <param name="selected">Is tab selected</param>
		/// <param name="leftOffset">Left offset</param>
		/// <param name="rightOffset">Right offset</param>
		/// <returns>Region</returns>
		public virtual Region BuildTabItemRegion (TabStripStyle style, Rectangle rect, 
			DockStyle dock, bool selected, int leftOffset, int rightOffset)
		{
			// Only four styles get a shaped outline. Every other style, including Flat, Buttons,
			// VS2003, VS2005Rounded and WinXP, falls through to a rectangle grown by one pixel.
			switch (style)
			{
				case TabStripStyle.Excel:
					return (BuildTabItemRegionExcel (rect, dock, selected, leftOffset, rightOffset));
				case TabStripStyle.OneNote:
					return (BuildTabItemRegionOneNote (rect, dock, selected, leftOffset, rightOffset));
				case TabStripStyle.VS2005:
					return (BuildTabItemRegionVS2005 (rect, dock, selected, leftOffset, rightOffset));
				case TabStripStyle.OneNote2007:
					return (BuildTabItemRegionOneNote2007 (rect, dock, selected, leftOffset, rightOffset));
			}
			//--------------------------
			// Create border rectangle:
			//--------------------------
			rect.Inflate (1, 1);

			return (new Region (rect));
		}

		/// <summary>
		/// Calculate the tab frame size in pixels.
		/// </summary>
		/// <param name="tabStripStyle">Current tab dtrip style.</param>
		/// <param name="visualStyle">Current visual style.</param>
		/// <returns>Tab frame size, in pixels.</returns>
		public virtual int GetTabFrameSize (TabStripStyle tabStripStyle, VisualStyle visualStyle)
		{
			// Frame thickness depends only on tabStripStyle; visualStyle is not consulted. Buttons
			// returns 2, the listed styles return 1, and any other style, such as Flat, VS2003 or
			// Simple3D, returns 0.
			switch (tabStripStyle)
			{
				case TabStripStyle.Buttons:
					return (2);
				case TabStripStyle.Excel:
					return (1);
				case TabStripStyle.OneNote:
					return (1);
				case TabStripStyle.VS2005:
					return (1);
				case TabStripStyle.VS2005Rounded:
					return (1);
				case TabStripStyle.OneNote2007:
					return (1);
				case TabStripStyle.WinXP:
					return (1);
			}

			return (0);
		}

		#endregion

		#region IDisposable Members
		/// <summary>
		/// Empty in the base class. Subclasses override it to release their own resources, and it
		/// is what SetDefaultDrawManagerType triggers on the outgoing shared instance.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
		}
		public void Dispose()
		{
			// Runs the virtual cleanup and then suppresses finalization, following the standard
			// dispose pattern.
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		#endregion

		/// <summary>
		/// Fill tab strip background.
		/// </summary>
		/// <param name="customPanel">Custom panel.</param>
		public virtual void OnFillTabStripArea (Control customPanel)
		{
			// Filling requires an open draw context. Without one it throws
			// InvalidOperationException with a localized message.
			if (m_graphics == null)
			{
				CultureInfo ci = Thread.CurrentThread.CurrentCulture;
				throw new InvalidOperationException (
					LocalizeManager.GetResourceString ("ID_TABSTRIP_TADBDRAW_EXCEPTION1", ci));
			}
			// A null panel means the strip paints its own area: WinXP uses the themed pane, and
			// every other style uses FillTabAreaExcludeGap. A panel gets only a background fill,
			// with no gap and no bottom line.
			if (customPanel == null)
			{
				if (m_tabStrip.Style == TabStripStyle.WinXP)
				{
					OnFillTabStripAreaWinXPButtons ();
				}
				else
				{
					FillTabAreaExcludeGap ();
				}
			}
			else
			{
				DockStyle dock = m_tabStrip.DockAlignment;

				// The DrawManager wraps the context's Graphics and is disposed at the end of this
				// block.
				using (DrawManager dm = new DrawManager (m_graphics))
				{
					//-----------------------
					// Fill background color
					//-----------------------
					if (m_colorDef.UseParentGradient)
					{
						//--------------------
						// If this tab strip 
						// use parent gradient
						//--------------------
						Control parent = m_tabStrip.TopLevelControl;
						// If the strip has no top-level control, the parent gradient falls back to
						// the strip's own client rectangle.
						Rectangle parentRect = m_tabStrip.ClientRectangle;

						if (parent != null)
						{
							// Maps the window's client area into the panel's coordinates: first to
							// screen, then back to client. If the window client starts at screen
							// (100, 200) and the panel at (150, 260), parentRect starts at (-50,
							// -60), so the panel paints its slice of one window-wide gradient.
							parentRect = parent.ClientRectangle;
							parentRect = parent.RectangleToScreen(parentRect);
							parentRect = customPanel.RectangleToClient (parentRect);
						}

						dm.FillGradient (parentRect, m_colorDef.BackColors.BackColorStart,
							m_colorDef.BackColors.BackColorFinish, m_colorDef.BackColors.IsHorz);
					}
					else
					{
						// Without a parent gradient, the strip's client rectangle and the
						// dock-dependent colors and direction are used, even though the target is
						// the panel's Graphics.
						Rectangle rect = m_tabStrip.ClientRectangle;
						
						dm.FillGradient (rect, m_colorDef.BackColors.GetStartColor (dock),
							m_colorDef.BackColors.GetFinishColor (dock), m_colorDef.BackColors.IsHorzGradient (dock));
					}
				}
			}
		}

		/// <summary>
		/// Draw a tab item frame.
		/// </summary>
		/// <param name="tabItemIndex">Tab item index.</param>
		public virtual void OnDrawTabItemFrame (int tabItemIndex)
		{
			// Hidden items draw nothing. tabItemIndex must be a valid index into TabCollection,
			// because it is used before any check.
			if (!m_tabStrip.TabCollection[tabItemIndex].Visible)
			{
				return;
			}

			// Styles not listed here get no frame. The Buttons, Simple3D and OneNote2007 handlers
			// are empty, so those styles draw no frame either.
			switch (m_tabStrip.Style)
			{
				case TabStripStyle.Flat:
					OnDrawFrameFlat (m_tabStrip.TabCollection[tabItemIndex]);
					break;
				case TabStripStyle.Buttons:
					OnDrawFrameButtons (m_tabStrip.TabCollection[tabItemIndex]);
					break;
				case TabStripStyle.VS2003:
					OnDrawFrameVS2003 (m_tabStrip.TabCollection[tabItemIndex]);
					break;
				case TabStripStyle.Excel:
					OnDrawFrameExcel (m_tabStrip.TabCollection[tabItemIndex]);
					break;
				case TabStripStyle.OneNote:
					OnDrawFrameOneNote (m_tabStrip.TabCollection[tabItemIndex]);
					break;
				case TabStripStyle.Simple3D:
					OnDrawFrameSimple3D (m_tabStrip.TabCollection[tabItemIndex]);
					break;
				case TabStripStyle.VS2005:
					OnDrawFrameVS2005 (m_tabStrip.TabCollection[tabItemIndex]);
					break;
				case TabStripStyle.VS2005Rounded:
					// VS2005 Rounded needs to know whether this is the last visible item, because
					// that item gets no trailing separator.
					OnDrawFrameVS2005Rounded (m_tabStrip.TabCollection[tabItemIndex],
						m_tabStrip.TabCollection.LastVisibleTabIndex == tabItemIndex);
					break;
				case TabStripStyle.WinXP:
					OnDrawFrameWinXPButtons (m_tabStrip.TabCollection[tabItemIndex]);
					break;
				case TabStripStyle.OneNote2007:
					OnDrawFrameOneNote2007 (m_tabStrip.TabCollection[tabItemIndex]);
					break;
			}
		}

		/// <summary>
		/// Fill tab item inetior.
		/// </summary>
		/// <param name="tabItemIndex">Tab item index.</param>
		public virtual void OnFillTabItemInterior (int tabItemIndex)
		{
			if (!m_tabStrip.TabCollection[tabItemIndex].Visible)
			{
				return;
			}

			// The same per-style dispatch as the frame. Any style missing from the switch leaves
			// the interior unpainted.
			switch (m_tabStrip.Style)
			{
				case TabStripStyle.Flat:
					OnFillTabItemFlat (m_tabStrip.TabCollection[tabItemIndex]);
					break;
				case TabStripStyle.Buttons:
					OnFillTabItemButtons (m_tabStrip.TabCollection[tabItemIndex]);
					break;
				case TabStripStyle.VS2003:
					OnFillTabItemVS2003 (m_tabStrip.TabCollection[tabItemIndex]);
					break;
				case TabStripStyle.Excel:
					OnFillTabItemExcel (m_tabStrip.TabCollection[tabItemIndex]);
					break;
				case TabStripStyle.OneNote:
					OnFillTabItemOneNote (m_tabStrip.TabCollection[tabItemIndex]);
					break;
				case TabStripStyle.Simple3D:
					OnFillTabItemSimple3D (m_tabStrip.TabCollection[tabItemIndex]);
					break;
				case TabStripStyle.VS2005:
					OnFillTabItemVS2005 (m_tabStrip.TabCollection[tabItemIndex]);
					break;
				case TabStripStyle.VS2005Rounded:
					OnFillTabItemVS2005Rounded (m_tabStrip.TabCollection[tabItemIndex]);
					break;
				case TabStripStyle.WinXP:
					OnFillTabItemWinXPButtons (m_tabStrip.TabCollection[tabItemIndex]);
					break;
				case TabStripStyle.OneNote2007:
					OnFillTabItemOneNote2007 (m_tabStrip.TabCollection[tabItemIndex]);
					break;
			}
		}

		/// <summary>
		/// Draw tab item content (image and/or label).
		/// </summary>
		/// <param name="tabItemIndex">Tab item index.</param>
		public virtual void OnDrawItemContent (int tabItemIndex)
		{
			// Content is laid out in order along the tab: left image, label, right image. Each
			// step advances textRect past what it drew, and any step that does not fit returns at
			// once, which also skips the close button at the end.
			TabItem tabItem = m_tabStrip.TabCollection[tabItemIndex];
			if (!tabItem.Visible)
			{
				return;
			}
			//-------------
			// Check data:
			//-------------
			if (tabItem.IsNewTab)
			{
				// A new-tab placeholder shows its content only when highlighted, when
				// AlwaysShowNewTabContent is set, or in design mode. In customize mode it shows
				// nothing.
				if ((!tabItem.Highlighted &&
					!m_tabStrip.AlwaysShowNewTabContent &&
					!GlobalSettings.DesignMode) ||
					GlobalSettings.IsCustomizeMode)
				{
					return;
				}
			}

			//-----------------------
			// Set text font and draw it...
			//-----------------------
			using (SolidBrush brText = new SolidBrush (GetTabItemColorDef (tabItem).ForeColor))
			{
				Font textFont;
				// The bold font is used only for the selected tab, and only when ActiveTabBold is
				// set.
				if (m_tabStrip.ActiveTabBold && tabItem.Selected)
				{
					textFont = m_tabStrip.FontBold;
				}
				else
				{
					textFont = m_tabStrip.Font;
				}

				//---------------------------
				// Get content inner Bounds:
				//---------------------------
				Image imageLeft = tabItem.ImageLeft;
				Image imageRight = tabItem.ImageRight;
				Rectangle textRect = tabItem.TabItemRect;
				// Content bounds start as the tab rectangle minus the item padding captured in
				// InitDrawContext.
				textRect = ExcludeTabItemPadding (textRect);

				bool centered = m_tabStrip.CenterItemContentIfExtraSize;

				// shrink the content by the extra margin when the items are centered
				if (tabItem.ExtraMargin != 0 && centered)
				{
					// Inflate by (1 - ExtraMargin / 2), using integer division. With ExtraMargin
					// 10 that is -4, so 4 pixels come off each side along the strip; with
					// ExtraMargin 1 it is +1, so the rect grows by 1.
					if (m_tabStrip.IsHorizontal)
					{
						textRect.Inflate ((1 - tabItem.ExtraMargin / 2), 0);
					}
					else
					{
						textRect.Inflate (0, (1 - tabItem.ExtraMargin / 2));
					}
				}

				//---------------------
				// Prepare text image:
				//---------------------
				bool hasText = (tabItem.Label != null && tabItem.Label.Length > 0);

				//------------------
				// Horizontal Tabs
				//------------------
				if (m_tabStrip.IsHorizontal || m_tabStrip.HorizontalTextAlways)
				{
					// A false result means something did not fit. The whole method then returns,
					// and the close button is not drawn.
					if (!DrawItemContentHorizontal (imageLeft, imageRight, tabItem, textFont, brText, textRect, hasText, centered))
					{
						return;
					}
				}
				else
				{
					//------------------
					// Vertical Tabs
					//------------------

					//-------------------------
					// Draw left (top) image:
					//-------------------------
					if (imageLeft != null && m_tabStrip.ShowLeftImages)
					{
						// In the vertical layout the left image is centered across the tab width.
						// For example, width 24 and image width 16 give an offset of 4.
						int xleftOffset = textRect.Width / 2 - imageLeft.Width / 2;
						Rectangle imageLeftRect = new Rectangle 
						(
							textRect.X + xleftOffset, 
							textRect.Top, 
							imageLeft.Width, 
							imageLeft.Height
						);

						// A new-tab placeholder in Fixed layout moves its image down by half the
						// image height plus half the content height. For example, height 100 and
						// image 16 put it at Y + 8 + 50.
						if (tabItem.IsNewTab &&
							m_tabStrip.Layout == TabStripLayout.Fixed)
						{
							int yrightOffset = textRect.Height / 2;
							int xrightOffset = textRect.Width / 2 - imageLeft.Width / 2;
							Rectangle rc = new Rectangle 
							(
								textRect.X + xrightOffset,
								textRect.Y + imageLeft.Height / 2 + yrightOffset, 
								imageLeft.Width,
								imageLeft.Height
							);
							imageLeftRect = rc;
						}

						// An image that runs past the bottom stops all remaining content, close
						// button included.
						if (imageLeftRect.Bottom > textRect.Bottom)
						{
							return;
						}

						m_graphics.DrawImage (imageLeft, imageLeftRect);

						// textRect advances past the image so that the label starts below it.
						textRect.Y = imageLeft.Height + textRect.Y;
						textRect.Height = textRect.Height - imageLeft.Height;
					}

					//------------------------------
					// Check is there enough space:
					//------------------------------
					if (m_tabStrip.Layout == TabStripLayout.Compressed &&
						!tabItem.Selected)
					{
						return;
					}
					//------------------------------
					// Draw left (top) text:
					//------------------------------
					if (hasText)
					{
						if (imageLeft != null && m_tabStrip.ShowLeftImages)
						{
							// TextMargin separates the label from a left image. Without a left
							// image the label starts right at the top.
							textRect.Y = m_tabStrip.TextMargin + textRect.Y;
							textRect.Height = textRect.Height - m_tabStrip.TextMargin;
						}
						//-----------------------------------------
						// Text is draw only if enough full strip space:
						//-----------------------------------------
						if (textRect.Height < DRAW_TEXT_SIZE_MIN)
						{
							return;
						}

						using (StringFormat sf = new StringFormat (StringFormatFlags.DirectionVertical | StringFormatFlags.NoWrap))
						{
							if (m_tabStrip.HorizontalTextAlways)
							{
								sf.FormatFlags = StringFormatFlags.NoWrap;
							}
							// The label is centered across the tab, starts at its near end, and is
							// cut with an ellipsis when too long.
							sf.LineAlignment = StringAlignment.Center;
							sf.Alignment = StringAlignment.Near;
							sf.Trimming = StringTrimming.EllipsisCharacter;

							RectangleF rectf = textRect;
							m_graphics.DrawString (tabItem.Label, textFont,
								brText, rectf, sf);

							// The label is measured with a 1024-pixel limit and the same format.
							// Its measured height advances textRect before the right image is
							// placed.
							Size size = m_graphics.MeasureString (tabItem.Label, textFont, 1024, sf).ToSize ();
							textRect.Y = size.Height + textRect.Y;
							textRect.Height = textRect.Height - size.Height;
						}
					}
					//-------------------------
					// Draw right (bottom) image:
					//-------------------------
					if (imageRight != null && m_tabStrip.ShowRightImages)
					{
						//-------------------------------
						// Calculate new position 
						// for right image:
						//-------------------------------
						if ((hasText) || 
							(imageLeft != null && m_tabStrip.ShowLeftImages))
						{
							// Spacing before the right image: ExtraMargin is added only when
							// TextMargin plus the centering adjustment is 0. For example,
							// TextMargin 0 with no centering adds ExtraMargin, while TextMargin 2
							// adds nothing.
							int textMargin = m_tabStrip.TextMargin + (centered ? 1 : 0);
							int offset = textMargin == 0 ? tabItem.ExtraMargin : 0;
							textRect.Y = textRect.Y + offset;
							textRect.Height = textRect.Height - offset;
						}

						// The right image is centered across the tab width; Right minus Left is
						// the width.
						int yOffset = (textRect.Right - textRect.Left) / 2 - imageRight.Width / 2;
						Rectangle imageRightRect = new Rectangle
						(
							textRect.X + yOffset,
							textRect.Top, 
							imageRight.Width, 
							imageRight.Height
						);

						// A right image that overflows the bottom is not drawn, and the close
						// button is skipped as well.
						if (imageRightRect.Bottom > textRect.Bottom)
						{
							return;
						}

						// In Fixed layout with a close button, the right image sits just above the
						// button. For example, a button top of 80, image width 16 and TextMargin 2
						// give Y = 62.
						if (m_tabStrip.Layout == TabStripLayout.Fixed &&
							m_tabStrip.EnableTabCloseButton &&
							!tabItem.IsNewTab)
						{
							Rectangle cmdRect = tabItem.CloseButton.Bounds;
							imageRightRect.Y = cmdRect.Top;
							imageRightRect.Y = imageRightRect.Y - imageRight.Width;
							imageRightRect.Y = imageRightRect.Y - m_tabStrip.TextMargin;
						}
						m_graphics.DrawImage (imageRight, imageRightRect);
					}
				}
			}

			// Close buttons are drawn only when enabled and never on the new-tab placeholder.
			// DrawCloseButton can still skip unselected items.
			if (!m_tabStrip.EnableTabCloseButton)
			{
				return;
			}
			if (tabItem.IsNewTab)
			{
				return;
			}

			//------------------------
			// Draw the close button:
			//------------------------
			Rectangle tabItemButtonRect = tabItem.CloseButton.Bounds;
			// The button's bounds come from the item's CloseButton, not from the content layout
			// above.
			DrawCloseButton (m_graphics, tabItemButtonRect, tabItem);
		}

		/// <summary>
		/// Draw the content of a tab item with horizontal text.
		/// </summary>
		/// <returns>False if the content didn't fit and drawing stops.</returns>
		private bool DrawItemContentHorizontal (Image imageLeft, Image imageRight, TabItem tabItem,
			Font textFont, SolidBrush brText, Rectangle textRect, bool hasText, bool centered)
		{
			//-------------------------
			// Draw left image:
			//-------------------------
			if (imageLeft != null && m_tabStrip.ShowLeftImages)
			{
				// The left image is centered vertically, one pixel lower. For example, height 20
				// and image 16 give an offset of 2, so Y becomes textRect.Y + 3.
				int yleftOffset = textRect.Height / 2 - imageLeft.Height / 2;
				Rectangle imageLeftRect = new Rectangle 
				(
					textRect.Left, 
					yleftOffset + textRect.Y + 1, 
					imageLeft.Width, 
					imageLeft.Height
				);

				// A left image wider than the content area stops drawing before anything is
				// painted.
				if (imageLeftRect.Right > textRect.Right)
				{
					return (false);
				}
				if (imageLeftRect.Width > textRect.Width)
				{
					return (false);
				}

				// A new-tab placeholder in Fixed layout centers its image horizontally at the top
				// instead, e.g. width 60 and image 16 give an X offset of 22.
				if (tabItem.IsNewTab &&
					m_tabStrip.Layout == TabStripLayout.Fixed)
				{
					int xleftOffset = textRect.Width / 2 - imageLeft.Width / 2;
					imageLeftRect = new Rectangle 
					(
						textRect.X + xleftOffset, 
						textRect.Top, 
						imageLeft.Width, 
						imageLeft.Height
					);
				}

				m_graphics.DrawImage (imageLeft, imageLeftRect);

				// textRect advances past the left image so that the label starts after it.
				textRect.X = imageLeft.Width + textRect.X;
				textRect.Width = textRect.Width - imageLeft.Width;
			}

			//------------------------------
			// Check is there enough space:
			//------------------------------
			if (m_tabStrip.Layout == TabStripLayout.Compressed &&
				!tabItem.Selected)
			{
				// In Compressed layout an unselected tab stops after its left image, so label,
				// right image and close button are not drawn.
				return (false);
			}

			//------------------------------
			// Draw text:
			//------------------------------
			if (hasText)
			{
				if (imageLeft != null && m_tabStrip.ShowLeftImages)
				{
					// TextMargin separates the label from a drawn left image.
					textRect.X = m_tabStrip.TextMargin + textRect.X;
					textRect.Width = textRect.Width - m_tabStrip.TextMargin;
				}

				// Fewer than DRAW_TEXT_SIZE_MIN pixels of width means the label and everything
				// after it are skipped.
				if (textRect.Width < DRAW_TEXT_SIZE_MIN)
				{
					return (false);
				}

				TextFormatFlags flags = m_tabStrip.LabelFormatFlags;
				Rectangle labelRect = textRect;

				if (imageRight != null && m_tabStrip.ShowRightImages)
				{
					// The label box is narrowed to leave room for the right image and its margin.
					// For example, width 100, image 16 and margin 3 leave 81.
					labelRect.Width = labelRect.Width - imageRight.Width - m_tabStrip.TextMargin;
				}

				if (m_tabStrip.EnableTabCloseButton && !tabItem.IsNewTab)
				{
					// Room for the close button is reserved unless ActiveTabCloseButton hides it
					// on this unselected tab.
					int closeOffset = (m_tabStrip.ActiveTabCloseButton && !tabItem.Selected) ? 
						0 : m_tabStrip.GetTabCloseButtonOffset ();
					labelRect.Width = labelRect.Width - closeOffset;
				}

				// The label is drawn with TextRenderer, the strip's format flags plus horizontal
				// centering, and no background color.
				TextRenderer.DrawText (m_graphics, tabItem.Label, textFont, labelRect,
					brText.Color, Color.Empty, flags | TextFormatFlags.HorizontalCenter);

				// The measurement uses the full textRect size rather than the narrowed label box.
				// textRect advances by the measured width.
				Size size = TextRenderer.MeasureText (m_graphics, tabItem.Label, textFont, textRect.Size, flags);
				textRect.X = size.Width + textRect.X;
				textRect.Width = textRect.Width - size.Width;
			}

			//-------------------------
			// Draw right image:
			//-------------------------
			if (imageRight == null)
			{
				// Without a right image the layout is complete and the caller may go on to the
				// close button.
				return (true);
			}
			if (!m_tabStrip.ShowRightImages)
			{
				return (true);
			}

			if ((hasText) || 
				(imageLeft != null && m_tabStrip.ShowLeftImages))
			{
				// Gap before the right image: TextMargin, plus ExtraMargin when content is not
				// centered.
				int offset = centered ? 0 : tabItem.ExtraMargin;
				textRect.X = textRect.X + (offset + m_tabStrip.TextMargin);
				textRect.Width = textRect.Width - offset - m_tabStrip.TextMargin;
			}

			// The right image is centered vertically in the remaining area and starts one pixel
			// in.
			int yrightOffset = textRect.Height / 2 - imageRight.Height / 2;
			Rectangle imageRightRect = new Rectangle
			(
				textRect.Left + 1,
				textRect.Y + yrightOffset, 
				imageRight.Width, 
				imageRight.Height
			);

			// In Fixed layout with a close button, the right image sits just left of the button.
			// For example, a button left of 120, image 16 and TextMargin 2 give X = 102.
			if (m_tabStrip.Layout == TabStripLayout.Fixed &&
				m_tabStrip.EnableTabCloseButton &&
				!tabItem.IsNewTab)
			{
				Rectangle cmdRect = tabItem.CloseButton.Bounds;
				imageRightRect.X = cmdRect.Left;
				imageRightRect.X = imageRightRect.X - imageRight.Width;
				imageRightRect.X = imageRightRect.X - m_tabStrip.TextMargin;
			}

			// An overflowing right image returns false after the left image and label are already
			// drawn, so only the image and close button are missing.
			if (imageRightRect.Right > textRect.Right)
			{
				return (false);
			}

			m_graphics.DrawImage (imageRight, imageRightRect);
			return (true);
		}

		#region Buttons

		/// <summary>
		/// Fill tab item rectangle (Buttons).
		/// </summary>
		/// <param name="item">Tab item.</param>
		public virtual void OnFillTabItemButtons (TabItem item)
		{
			// The ShadesOfBlue visual style gets no item fill in Buttons style.
			if (m_tabStrip.VisualStyle == VisualStyle.ShadesOfBlue)
			{
				return;
			}

			Rectangle rect = item.TabItemRect;
			// The fill is inset one pixel on every side, e.g. (10, 0, 60, 20) becomes (11, 1, 58,
			// 18).
			rect.Inflate (-1, -1);
			TabItemColorDef colorDef = GetTabItemColorDef (item);	

			using (DrawManager dm = new DrawManager (m_graphics))
			{
				dm.FillGradient (rect, colorDef.BackColors.BackColorStart, 
					colorDef.BackColors.BackColorFinish, colorDef.BackColors.IsHorz); 
			}
		}

		/// <summary>
		/// Draw tab item frame (Buttons).
		/// </summary>
		/// <param name="item">Tab item.</param>
		public virtual void OnDrawFrameButtons (TabItem item)
		{
		}

		#endregion

		#region Excel


		/// <summary>
		/// Fill tab item rectangle (MS Excel).
		/// </summary>
		/// <param name="item">Tab item.</param>
		public virtual void OnFillTabItemExcel (TabItem item)
		{
			// The color set is fetched even when auto color is used and the set then goes unused.
			// This still enforces the open-context check.
			TabItemColorDef colorDef = GetTabItemColorDef (item);	

			using (DrawManager dm = new DrawManager (m_graphics))
			{
				//--------------------
				// Fill item interior
				//--------------------
				// auto color for the tab item?
				if (m_tabStrip.IsAutoColor)
				{
					// Auto color paints a translucent gradient of the item's color through its
					// shaped region.
					DrawColoredTabItem (item, true);
				}
				else
				{
					DockStyle dock = m_tabStrip.DockAlignment;
					// Without auto color the item's region gets the state colors and a gradient
					// direction that depend on the dock side.
					dm.FillGradient (item.TabItemRegion, colorDef.BackColors.GetStartColor (dock),
						colorDef.BackColors.GetFinishColor (dock), colorDef.BackColors.IsHorzGradient (dock));
				}
			}
		}

		/// <summary>
		/// Draw tab item frame (MS Excel).
		/// </summary>
		/// <param name="item">Tab item.</param>
		public virtual void OnDrawFrameExcel (TabItem item)
		{
			//------------------
			// Create the pens:
			//------------------
			Rectangle rect = item.TabItemRect;

			// Overlapping offsets push the slanted sides beyond the rectangle, so neighbouring
			// tabs overlap. For example, 6 means each slant reaches 6 pixels outside.
			int offsetLeft = m_tabStrip.LeftOverlappingOffset;
			int offsetRight = m_tabStrip.RightOverlappingOffset;

			// pen1 to pen4 are the outer edge colors and pen5 to pen8 the inner ones. penBlack
			// passes a null item, which GetTabItemColorDef maps to the selected tab's colors.
			using (Pen pen1 = new Pen (GetTabItemFrameColor (item, true, DockStyle.Left)))
			using (Pen pen2 = new Pen (GetTabItemFrameColor (item, true, DockStyle.Top)))
			using (Pen pen3 = new Pen (GetTabItemFrameColor (item, true, DockStyle.Right)))
			using (Pen pen4 = new Pen (GetTabItemFrameColor (item, true, DockStyle.Bottom)))
			using (Pen pen5 = new Pen (GetTabItemFrameColor (item, false, DockStyle.Left)))
			using (Pen pen6 = new Pen (GetTabItemFrameColor (item, false, DockStyle.Top)))
			using (Pen pen7 = new Pen (GetTabItemFrameColor (item, false, DockStyle.Right)))
			using (Pen pen8 = new Pen (GetTabItemFrameColor (item, false, DockStyle.Bottom)))
			using (Pen penBlack = new Pen (GetTabItemFrameColor (null, true, DockStyle.Bottom)))
			{
				//-----------------
				// Draw the frame:
				//-----------------
				if (m_tabStrip.DockAlignment == DockStyle.Bottom)
				{
					// An unselected tab gets inner slants one pixel inside, plus a line along its
					// content-facing edge. A selected tab leaves that edge open, so it joins the
					// content area.
					if (!item.Selected)
					{
						m_graphics.DrawLine (pen5, rect.Left + 1, rect.Bottom - 1, rect.Left + (1 - offsetLeft), rect.Top + 1);
						m_graphics.DrawLine (pen7, rect.Right - 1, rect.Bottom - 1, offsetRight + rect.Right - 1, rect.Top + 1);
						m_graphics.DrawLine (penBlack, rect.Left - offsetLeft, rect.Top, rect.Right + offsetRight, rect.Top);
					}
					// Outer slants for Bottom dock. With rect (10, 0, 50, 20) and offsetLeft 6,
					// the left side runs from (10, 19) to (4, 1).
					m_graphics.DrawLine (pen1, rect.Left, rect.Bottom - 1, rect.Left - offsetLeft, rect.Top + 1);
					m_graphics.DrawLine (pen3, rect.Right, rect.Bottom - 1, rect.Right + offsetRight, rect.Top + 1);
					m_graphics.DrawLine (penBlack, rect.Left + 1, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1);
				}
				else if (m_tabStrip.DockAlignment == DockStyle.Top)
				{
					// Top dock mirrors Bottom: the slants widen toward the bottom edge, and the
					// closing line sits on rect.Bottom - 1.
					if (!item.Selected)
					{
						m_graphics.DrawLine (pen5, rect.Left + (1 - offsetLeft), rect.Bottom - 2, rect.Left + 1, rect.Top);
						m_graphics.DrawLine (pen7, rect.Right - 1, rect.Top, offsetRight + rect.Right - 1, rect.Bottom - 2);
						m_graphics.DrawLine (penBlack, rect.Left - offsetLeft, rect.Bottom - 1, rect.Right + offsetRight, rect.Bottom - 1);
					}
					m_graphics.DrawLine (pen1, rect.Left - offsetLeft, rect.Bottom - 2, rect.Left, rect.Top);
					m_graphics.DrawLine (pen3, rect.Right, rect.Top, rect.Right + offsetRight, rect.Bottom - 2);
					m_graphics.DrawLine (pen2, rect.Left + 1, rect.Top, rect.Right - 1, rect.Top);
				}
				else if (m_tabStrip.DockAlignment == DockStyle.Left)
				{
					// Left and Right docks apply the same scheme turned sideways, so the offsets
					// extend the tab along its top and bottom.
					if (!item.Selected)
					{
						m_graphics.DrawLine (pen5, rect.Right - 1, rect.Top + (1 - offsetLeft), rect.Left, rect.Top + 1);
						m_graphics.DrawLine (pen7, rect.Left, rect.Bottom - 1, rect.Right - 1, offsetRight + rect.Bottom - 1);
						m_graphics.DrawLine (penBlack, rect.Right - 1, rect.Top - offsetLeft - 1, rect.Right - 1, rect.Bottom + offsetRight);
					}
					m_graphics.DrawLine (pen1, rect.Right - 1, rect.Top - offsetLeft, rect.Left, rect.Top);
					m_graphics.DrawLine (pen3, rect.Left, rect.Bottom, rect.Right - 1, rect.Bottom + offsetRight);
					m_graphics.DrawLine (pen2, rect.Left, rect.Top + 1, rect.Left, rect.Bottom - 1);
				}
				else if (m_tabStrip.DockAlignment == DockStyle.Right)
				{
					if (!item.Selected)
					{
						m_graphics.DrawLine (pen5, rect.Left, rect.Top + (1 - offsetLeft), rect.Right - 1, rect.Top + 1);
						m_graphics.DrawLine (pen7, rect.Right - 1, rect.Bottom - 1, rect.Left, offsetRight + rect.Bottom - 1);
						m_graphics.DrawLine (penBlack, rect.Left, rect.Top - offsetLeft - 1, rect.Left, rect.Bottom + offsetRight);
					}
					m_graphics.DrawLine (pen1, rect.Left, rect.Top - offsetLeft, rect.Right - 1, rect.Top);
					m_graphics.DrawLine (pen3, rect.Right - 1, rect.Bottom, rect.Left, rect.Bottom + offsetRight);
					m_graphics.DrawLine (pen2, rect.Right - 1, rect.Top + 1, rect.Right - 1, rect.Bottom - 1);
				}
			}
		}

		/// <summary>
		/// Build tab item region (MS Excel).
		/// </summary>
		/// <param name="rect">Rectangle.</param>
		/// <param name="dock">Dock style.</param>
		/// <param name="selected">Is tab selected?</param>
		/// <param name="leftOffset">Left offset.</param>
		/// <param name="rightOffset">Right offset.</param>
		/// <returns>Region.</returns>
		public virtual Region BuildTabItemRegionExcel (Rectangle rect, DockStyle dock,
			bool selected, int leftOffset, int rightOffset)
		{
			// Only the four side docks have a shape. None and Fill throw
			// InvalidEnumArgumentException.
			switch (dock)
			{
				case DockStyle.None:
				case DockStyle.Fill:
					throw new InvalidEnumArgumentException ("Invalid dock style passed.");
			}

			// On Bottom and Right docks a selected tab's open edge moves one pixel outward; Top
			// and Left ignore this value.
			int selectedOffset = selected ? 1 : 0;

			using (GraphicsPath path = new GraphicsPath ())
			{
				if (dock == DockStyle.Bottom)
				{
					// Bottom dock gives a trapezoid. Example: rect (10, 0, 50, 20), offsets 6 and
					// 6, selected, give points (4, -1), (10, 20), (60, 20) and (66, -1).
					path.AddLine (rect.Left - leftOffset, rect.Top - selectedOffset, rect.Left, rect.Bottom);
					path.AddLine (rect.Left, rect.Bottom, rect.Right, rect.Bottom);
					path.AddLine (rect.Right, rect.Bottom, rect.Right + rightOffset, rect.Top - selectedOffset);
				}
				else if (dock == DockStyle.Top)
				{
					path.AddLine (rect.Left - leftOffset, rect.Bottom, rect.Left, rect.Top);
					path.AddLine (rect.Left, rect.Top, rect.Right, rect.Top);
					path.AddLine (rect.Right, rect.Top, rect.Right + rightOffset, rect.Bottom);
				}
				else if (dock == DockStyle.Left)
				{
					path.AddLine (rect.Right, rect.Top - leftOffset, rect.Left, rect.Top);
					path.AddLine (rect.Left, rect.Top, rect.Left, rect.Bottom);
					path.AddLine (rect.Left, rect.Bottom, rect.Right, rect.Bottom + rightOffset);
				}
				else if (dock == DockStyle.Right)
				{
					path.AddLine (rect.Left - selectedOffset, rect.Top - leftOffset, rect.Right, rect.Top);
					path.AddLine (rect.Right, rect.Top, rect.Right, rect.Bottom);
					path.AddLine (rect.Right, rect.Bottom, rect.Left - selectedOffset, rect.Bottom + rightOffset);
				}

				// CloseFigure joins the last point to the first. The Region is built before the
				// using block disposes the path.
				path.CloseFigure ();
				return (new Region (path));
			}
		}

		#endregion

		#region VS 2005

		/// <summary>
		/// Fill tab item rectangle (VS 2005).
		/// </summary>
		/// <param name="item">Tab item.</param>
		public virtual void OnFillTabItemVS2005 (TabItem item)
		{
			// Get color definition.
			TabItemColorDef colorDef;

			// Auto color fills through the shaped region. Otherwise the state gradient for this
			// dock side is used.
			if (m_tabStrip.IsAutoColor)
			{
				DrawColoredTabItem (item, true);
			}
			else
			{
				colorDef = GetTabItemColorDef (item);	

				DockStyle dock = m_tabStrip.DockAlignment;

				using (DrawManager dm = new DrawManager (m_graphics))
				{
					//-----------------------
					// Fill item background.
					//-----------------------
					dm.FillGradient (item.TabItemRegion, colorDef.BackColors.GetStartColor (dock),
						colorDef.BackColors.GetFinishColor (dock), colorDef.BackColors.IsHorzGradient (dock));
				}
			}
		}

		/// <summary>
		/// Draw tab item frame (VS 2005).
		/// </summary>
		/// <param name="item">Tab item.</param>
		public virtual void OnDrawFrameVS2005 (TabItem item)
		{
			//------------------
			// Create the pens.
			//------------------
			Rectangle rect = item.TabItemRect;

			// Left and right overlap offsets size the corner diagonals, and connectOffset sizes
			// the long slope on the leading side.
			int offsetLeft = m_tabStrip.LeftOverlappingOffset;
			int offsetRight = m_tabStrip.RightOverlappingOffset;
			int connectOffset = TabItemVS2005ConnectOffset;

			// penBlack is the item's outer bottom color. penWhite and the two grays pass a null
			// item, so they come from the selected tab's colors.
			using (Pen penBlack = new Pen (GetTabItemFrameColor (item, true, DockStyle.Bottom)))
			using (Pen penWhite = new Pen (GetTabItemFrameColor (null, true, m_tabStrip.DockAlignment)))
			using (Pen penBorderGray1 = new Pen (GetTabItemFrameColor (null, false, DockStyle.Left)))
			using (Pen penBorderGray2 = new Pen (GetTabItemFrameColor (null, false, DockStyle.Right)))
			{
				//-----------------
				// Draw the frame.
				//-----------------
				if (m_tabStrip.DockAlignment == DockStyle.Bottom)
				{
					// Bottom dock outline in five segments: corner diagonal, slope, bottom edge,
					// right corner, right side. An unselected tab is then closed along the top.
					m_graphics.DrawLine (penBlack, rect.Left - offsetLeft, rect.Top, rect.Left, rect.Top + offsetLeft);
					m_graphics.DrawLine (penBlack, rect.Left, rect.Top + offsetLeft,
						rect.Left + connectOffset, rect.Bottom - 1);
					m_graphics.DrawLine (penBlack, rect.Left + connectOffset, rect.Bottom - 1, 
						rect.Right, rect.Bottom - 1);
					m_graphics.DrawLine (penBlack, rect.Right, rect.Bottom - 1, rect.Right + offsetRight, 
						rect.Bottom - offsetRight - 1);
					m_graphics.DrawLine (penBlack, rect.Right + offsetRight, rect.Bottom - offsetRight - 1, 
						rect.Right + offsetRight, rect.Top);

					if (!item.Selected)
					{
						m_graphics.DrawLine (penWhite, rect.Left - offsetLeft, rect.Top, rect.Right + offsetRight, rect.Top);
					}
				}
				else if (m_tabStrip.DockAlignment == DockStyle.Top)
				{
					// An unselected Top tab first gets a gray inner line one pixel inside its
					// sides. The black outline and the closing line follow.
					if (!item.Selected)
					{
						m_graphics.DrawLine (penBorderGray1, rect.Left + 1 - offsetLeft, rect.Bottom - 1, 
							rect.Left + 1, rect.Bottom - offsetLeft - 1);
						m_graphics.DrawLine (penBorderGray1, rect.Left + 1, rect.Bottom - offsetLeft - 1, 
							connectOffset + rect.Left + 1, rect.Top);
						m_graphics.DrawLine (penBorderGray2, rect.Right, rect.Top + 1, rect.Right + offsetRight - 1, 
							rect.Top + offsetRight);
						m_graphics.DrawLine (penBorderGray2, rect.Right + offsetRight - 1, rect.Top + offsetRight, 
							rect.Right + offsetRight - 1, rect.Bottom - 1);
					}
					//-------------------
					// Draw active tab:
					//-------------------
					m_graphics.DrawLine (penBlack, rect.Left - offsetLeft, rect.Bottom - 1, 
						rect.Left, rect.Bottom - offsetLeft - 1);
					m_graphics.DrawLine (penBlack, rect.Left, rect.Bottom - offsetLeft - 1, 
						rect.Left + connectOffset, rect.Top);
					m_graphics.DrawLine (penBlack, rect.Left + connectOffset, rect.Top, 
						rect.Right, rect.Top);
					m_graphics.DrawLine (penBlack, rect.Right, rect.Top, rect.Right + offsetRight, 
						rect.Top + offsetRight);
					m_graphics.DrawLine (penBlack, rect.Right + offsetRight, rect.Top + offsetRight, 
						rect.Right + offsetRight, rect.Bottom - 1);

					if (!item.Selected)
					{
						//----------------------
						// Draw inactive frame:
						//----------------------
						m_graphics.DrawLine (penWhite, rect.Left - offsetLeft, rect.Bottom - 1, rect.Right + offsetRight, rect.Bottom - 1);
					}
				}
				else if (m_tabStrip.DockAlignment == DockStyle.Left)
				{
					// Side docks with vertical text get the slanted outline. With horizontal text
					// they get a plain box with 3-pixel cut corners instead.
					if (false == m_tabStrip.HorizontalTextAlways)
					{
						m_graphics.DrawLine (penBlack, rect.Right - 1, rect.Top - offsetLeft, 
							rect.Right - offsetLeft - 1, rect.Top);
						m_graphics.DrawLine (penBlack, rect.Right - offsetLeft - 1, rect.Top, 
							rect.Left, rect.Top + connectOffset);
						m_graphics.DrawLine (penBlack, rect.Left, rect.Top + connectOffset, 
							rect.Left, rect.Bottom);
						m_graphics.DrawLine (penBlack, rect.Left, rect.Bottom, 
							rect.Left + offsetRight, rect.Bottom + offsetRight);
						m_graphics.DrawLine (penBlack, rect.Left + offsetRight, rect.Bottom + offsetRight, 
							rect.Right - 1, rect.Bottom + offsetRight);
					}
					else
					{
						m_graphics.DrawLine (penBlack, rect.Left, rect.Top + 3, 
							rect.Left + 3, rect.Top);
						m_graphics.DrawLine (penBlack, rect.Left + 3, rect.Top, 
							rect.Right - 1, rect.Top);
						m_graphics.DrawLine (penBlack, rect.Right - 1, rect.Bottom, 
							rect.Left, rect.Bottom);
						m_graphics.DrawLine (penBlack, rect.Left, rect.Bottom - 3, 
							rect.Left, rect.Bottom);
						m_graphics.DrawLine (penBlack, rect.Left, rect.Bottom, 
							rect.Left, rect.Top + 3);
					}

					if (!item.Selected)
					{
						m_graphics.DrawLine (penWhite, rect.Right - 1, rect.Top - offsetLeft, rect.Right - 1, rect.Bottom + offsetRight);
					}
				}
				else if (m_tabStrip.DockAlignment == DockStyle.Right)
				{
					if (false == m_tabStrip.HorizontalTextAlways)
					{
						m_graphics.DrawLine (penBlack, rect.Left, rect.Top - offsetLeft, 
							rect.Left + offsetLeft, rect.Top);
						m_graphics.DrawLine (penBlack, rect.Left + offsetLeft, rect.Top, 
							rect.Right - 1, rect.Top + connectOffset);
						m_graphics.DrawLine (penBlack, rect.Right - 1, rect.Top + connectOffset, 
							rect.Right - 1, rect.Bottom);
						m_graphics.DrawLine (penBlack, rect.Right - 1, rect.Bottom, 
							rect.Right - offsetRight - 1, rect.Bottom + offsetRight);
						m_graphics.DrawLine (penBlack, rect.Right - offsetRight - 1, rect.Bottom + offsetRight, 
							rect.Left, rect.Bottom + offsetRight);
					}
					else
					{
						m_graphics.DrawLine (penBlack, rect.Left, rect.Top, 
							rect.Right - 3, rect.Top);
						m_graphics.DrawLine (penBlack, rect.Right - 3, rect.Top, 
							rect.Right, rect.Top + 3);
						m_graphics.DrawLine (penBlack, rect.Right, rect.Top + 3, 
							rect.Right, rect.Bottom);
						m_graphics.DrawLine (penBlack, rect.Right, rect.Bottom, 
							rect.Left, rect.Bottom);
						// On a Right dock with horizontal text, only unselected tabs close their
						// left side. A selected tab stays open toward the content.
						if (!item.Selected)
						{
							m_graphics.DrawLine (penBlack, rect.Left, rect.Bottom, 
								rect.Left, rect.Top);
						}
					}
					// Unselected side-docked tabs get a line along the content-facing edge, which
					// separates them from the content area.
					if (!item.Selected)
					{
						m_graphics.DrawLine (penWhite, rect.Left, rect.Top - offsetLeft, rect.Left, rect.Bottom + offsetRight);
					}
				}
			}
		}

		/// <summary>
		/// Build tab item region (VS 2005).
		/// </summary>
		/// <param name="rect">Rectangle.</param>
		/// <param name="dock">Dock style.</param>
		/// <param name="selected">Is tab selected?</param>
		/// <param name="leftOffset">Left offset.</param>
		/// <param name="rightOffset">Right offset.</param>
		/// <returns>Region.</returns>
		public virtual Region BuildTabItemRegionVS2005 (Rectangle rect, DockStyle dock,
			bool selected, int leftOffset, int rightOffset)
		{
			// None and Fill throw InvalidEnumArgumentException with a localized message.
			switch (dock)
			{
				case DockStyle.None:
				case DockStyle.Fill:
					CultureInfo ci = Thread.CurrentThread.CurrentCulture;
					throw new InvalidEnumArgumentException (
						LocalizeManager.GetResourceString ("ID_TABSTRIP_TADBDRAW_EXCEPTION2", ci));
			}

			int connectOffset = TabItemVS2005ConnectOffset;
			int selectedOffset = selected ? 1 : 0;

			using (GraphicsPath path = new GraphicsPath ())
			{
				if (dock == DockStyle.Bottom)
				{
					// Bottom dock example: rect (10, 0, 60, 20), offsets 4 and 4, connectOffset 5,
					// unselected. The path is (6, 0), (10, 4), (15, 20), (70, 20), (74, 16), (74,
					// 0).
					path.AddLine (rect.Left - leftOffset, rect.Top - selectedOffset, rect.Left, rect.Top + leftOffset);
					path.AddLine (rect.Left, rect.Top + leftOffset, rect.Left + connectOffset, rect.Bottom);
					path.AddLine (rect.Left + connectOffset, rect.Bottom, rect.Right, rect.Bottom);
					path.AddLine (rect.Right, rect.Bottom, rect.Right + rightOffset, rect.Bottom - rightOffset);
					path.AddLine (rect.Right + rightOffset, rect.Bottom - rightOffset, rect.Right + rightOffset, rect.Top - selectedOffset);
				}
				else if (dock == DockStyle.Top)
				{
					path.AddLine (rect.Left - leftOffset, rect.Bottom, rect.Left, rect.Bottom - leftOffset);
					path.AddLine (rect.Left, rect.Bottom - leftOffset, rect.Left + connectOffset, rect.Top);
					path.AddLine (rect.Left + connectOffset, rect.Top, rect.Right, rect.Top);
					path.AddLine (rect.Right, rect.Top, rect.Right + rightOffset, rect.Top + rightOffset);
					path.AddLine (rect.Right + rightOffset, rect.Top + rightOffset, rect.Right + rightOffset, rect.Bottom);
				}
				else if (dock == DockStyle.Left)
				{
					// With horizontal text on a Left dock, the shape is the rectangle with its
					// top-left corner cut by the fixed 3-pixel offset.
					if (m_tabStrip.HorizontalTextAlways)
					{
						path.AddLine (rect.Left, rect.Top + DEFAULT_VS2005_TAB_CORNER_ANGLE_OFFSET, 
							rect.Left + DEFAULT_VS2005_TAB_CORNER_ANGLE_OFFSET, rect.Top);
						path.AddLine (rect.Left + DEFAULT_VS2005_TAB_CORNER_ANGLE_OFFSET, rect.Top, rect.Right, rect.Top);
						path.AddLine (rect.Right, rect.Top, rect.Right, rect.Bottom);
						path.AddLine (rect.Right, rect.Bottom, rect.Left, rect.Bottom);
						path.AddLine (rect.Left, rect.Bottom - DEFAULT_VS2005_TAB_CORNER_ANGLE_OFFSET, rect.Left, rect.Bottom);
					}
					else
					{
						path.AddLine (rect.Right, rect.Top - leftOffset, rect.Right - leftOffset, rect.Top);
						path.AddLine (rect.Right - leftOffset, rect.Top, rect.Left, rect.Top + connectOffset);
						path.AddLine (rect.Left, rect.Top + connectOffset, rect.Left, rect.Bottom);
						path.AddLine (rect.Left, rect.Bottom, rect.Left + rightOffset, rect.Bottom + rightOffset);
						path.AddLine (rect.Left + rightOffset, rect.Bottom + rightOffset, rect.Right, rect.Bottom + rightOffset);
					}
				}
				else if (dock == DockStyle.Right)
				{
					// The Right dock box with horizontal text starts one pixel left of rect.Left,
					// and its top-right corner is cut.
					if (m_tabStrip.HorizontalTextAlways)
					{
						path.AddLine (rect.Left - 1, rect.Top, rect.Right - DEFAULT_VS2005_TAB_CORNER_ANGLE_OFFSET, rect.Top);
						path.AddLine (rect.Right - DEFAULT_VS2005_TAB_CORNER_ANGLE_OFFSET, rect.Top, 
							rect.Right, rect.Top + DEFAULT_VS2005_TAB_CORNER_ANGLE_OFFSET);
						path.AddLine (rect.Right, rect.Top + DEFAULT_VS2005_TAB_CORNER_ANGLE_OFFSET, 
							rect.Right, rect.Bottom);
						path.AddLine (rect.Right, rect.Bottom, rect.Left - 1, rect.Bottom);
					}
					else
					{
						// For vertical text, selectedOffset moves the selected tab's open left
						// edge one pixel outward.
						path.AddLine (rect.Left - selectedOffset, rect.Top - leftOffset, rect.Left + leftOffset, rect.Top);
						path.AddLine (rect.Left + leftOffset, rect.Top, rect.Right, rect.Top + connectOffset);
						path.AddLine (rect.Right, rect.Top + connectOffset, rect.Right, rect.Bottom);
						path.AddLine (rect.Right, rect.Bottom, rect.Right - rightOffset, rect.Bottom + rightOffset);
						path.AddLine (rect.Right - rightOffset, rect.Bottom + rightOffset, rect.Left - selectedOffset, rect.Bottom + rightOffset);
					}
				}

				path.CloseFigure ();
				return (new Region (path));
			}
		}

		/// <summary>
		/// Fill tab strip background.
		/// </summary>
		public virtual void OnFillTabStripAreaVS2005Rounded ()
		{
			// Uses the same gap-aware fill that OnFillTabStripArea applies to every non-WinXP
			// style.
			FillTabAreaExcludeGap();
		}

		/// <summary>
		/// Fill tab item interior (VS 2005 Rounded).
		/// </summary>
		/// <param name="item">Tab item.</param>
		public virtual void OnFillTabItemVS2005Rounded (TabItem item)
		{
			// Only the selected tab is filled in VS2005 Rounded; unselected tabs show the strip
			// background.
			if (!item.Selected)
			{
				return;
			}

			Rectangle rect = item.TabItemRect;

			// The fill is moved one pixel off the frame lines. Bottom moves up and right without
			// shrinking; Top moves down and loses one pixel of height.
			switch (m_tabStrip.DockAlignment)
			{
				case DockStyle.Bottom:
					--rect.Y;
					++rect.X;
					break;
				case DockStyle.Top:
					++rect.Y;
					--rect.Height;
					++rect.X;
					break;
				case DockStyle.Left:
					++rect.X;
					++rect.Y;
					break;
				case DockStyle.Right:
					--rect.X;
					++rect.Y;
					break;
			}

			if (m_tabStrip.IsAutoColor)
			{
				// Auto color here is a solid fill with the item's own color, or with the strip's
				// color for its index when the item's color is Empty.
				Color backColor = item.ColorBack;

				if (backColor == Color.Empty)
				{
					int index = m_tabStrip.TabCollection.IndexOf(item);
					backColor = m_tabStrip.GetTabBackColor(index);
				}

				using (SolidBrush br = new SolidBrush (backColor))
				{
					m_graphics.FillRectangle (br, rect);
				}
			}
			else
			{
				// Get color definition.
				TabItemColorDef colorDef = GetTabItemColorDef (item);	
				DockStyle dock = m_tabStrip.DockAlignment;

				using (DrawManager dm = new DrawManager (m_graphics))
				{
					//-----------------------
					// Fill item background.
					//-----------------------
					dm.FillGradient (rect, colorDef.BackColors.GetStartColor (dock),
						colorDef.BackColors.GetFinishColor (dock), colorDef.BackColors.IsHorzGradient (dock));
				}
			}

		}

		/// <summary>
		/// Draw tab item frame (VS 2005 Rounded).
		/// </summary>
		/// <param name="item">Tab item.</param>
		/// <param name="lastItem">Last item.</param>
		public virtual void OnDrawFrameVS2005Rounded (TabItem item, bool lastItem)
		{
			//------------------
			// Create the pens.
			//------------------
			Rectangle rect = item.TabItemRect;
			// Separator extents come from the padded rectangle, so the separators stay inside the
			// content area.
			Rectangle rectReduced = ExcludeTabItemPadding (rect);

			if (!item.Selected)
			{
				using (Pen penBlack = new Pen (GetTabItemFrameColor (item, true, DockStyle.Bottom)))
				using (Pen penWhite = new Pen (GetTabItemFrameColor (null, true, m_tabStrip.DockAlignment)))
				{
					switch (m_tabStrip.DockAlignment)
					{
						case DockStyle.Top:
							int topOffset = TabStripVS2005RoundedCornerOffset + rect.Top;
							// If the padding is within the corner size, the separator is shortened
							// at both ends by the corner offset. Example: Top 0, padding 1, offset
							// 2: 1 ≤ 2, so the separator loses 2 pixels at each end.
							if (rectReduced.Top <= topOffset)
							{
								rectReduced.Inflate (0, -TabStripVS2005RoundedCornerOffset);
							}
							// The last visible tab gets no trailing separator.
							if (false == lastItem)
							{
								m_graphics.DrawLine (penBlack, rect.Right, rectReduced.Top, rect.Right, rectReduced.Bottom - 1);
							}
							// Each unselected tab draws the content-edge line across its width.
							m_graphics.DrawLine (penWhite, rect.Left, rect.Bottom - 1, rect.Right, rect.Bottom - 1);
							break;
						case DockStyle.Bottom:
							int bottomOffset = rect.Bottom - TabStripVS2005RoundedCornerOffset;
							if (rectReduced.Bottom >= bottomOffset)
							{
								rectReduced.Inflate (0, -TabStripVS2005RoundedCornerOffset);
							}
							if (false == lastItem)
							{
								m_graphics.DrawLine (penBlack, rect.Right, rectReduced.Top, rect.Right, rectReduced.Bottom - 1);
							}
							m_graphics.DrawLine (penWhite, rect.Left, rect.Top, rect.Right, rect.Top);
							break;
						case DockStyle.Left:
							int leftOffset = TabStripVS2005RoundedCornerOffset + rect.Left;
							if (rectReduced.Left <= leftOffset)
							{
								rectReduced.Inflate (-TabStripVS2005RoundedCornerOffset, 0);
							}
							if (false == lastItem)
							{
								m_graphics.DrawLine (penBlack, rectReduced.Left, rect.Bottom, 
									rectReduced.Right - 1, rect.Bottom);
							}
							m_graphics.DrawLine (penWhite, rect.Right - 1, rect.Top, 
								rect.Right - 1, rect.Bottom);
							break;
						case DockStyle.Right:
							int rightOffset = rect.Right - TabStripVS2005RoundedCornerOffset;
							if (rectReduced.Right >= rightOffset)
							{
								rectReduced.Inflate (-TabStripVS2005RoundedCornerOffset, 0);
							}
							if (false == lastItem)
							{
								m_graphics.DrawLine (penBlack, rectReduced.Left, rect.Bottom, 
									rectReduced.Right - 1, rect.Bottom);
							}
							m_graphics.DrawLine (penWhite, rect.Left, rect.Top, 
								rect.Left, rect.Bottom);
							break;
					}
				}
			}
			else
			{
				// The selected tab gets an outline with cut corners, open toward the content. Top
				// example: rect (10, 0, 50, 20), cut 2: (10, 19), (10, 2), (12, 0), (59, 0), (61,
				// 2), (61, 19).
				using (Pen pen = new Pen (GetTabItemFrameColor (item, true, DockStyle.Bottom)))
				{
					switch (m_tabStrip.DockAlignment)
					{
						case DockStyle.Top:
							m_graphics.DrawLine (pen, rect.Left, rect.Bottom - 1, rect.Left, rect.Top + TabStripVS2005RoundedCornerOffset);
							m_graphics.DrawLine (pen, rect.Left, rect.Top + TabStripVS2005RoundedCornerOffset, rect.Left + 
								TabStripVS2005RoundedCornerOffset, rect.Top);
							m_graphics.DrawLine (pen, rect.Left + TabStripVS2005RoundedCornerOffset, rect.Top, rect.Right + (1 - TabStripVS2005RoundedCornerOffset), rect.Top);
							m_graphics.DrawLine (pen, rect.Right + (1 - TabStripVS2005RoundedCornerOffset), rect.Top, rect.Right + 1, rect.Top + TabStripVS2005RoundedCornerOffset);
							m_graphics.DrawLine (pen, rect.Right + 1, rect.Top + TabStripVS2005RoundedCornerOffset, rect.Right + 1, rect.Bottom - 1);
							break;
						case DockStyle.Bottom:
							m_graphics.DrawLine (pen, rect.Left, rect.Top, rect.Left, rect.Bottom - 
								TabStripVS2005RoundedCornerOffset - 1);
							m_graphics.DrawLine (pen, rect.Left, rect.Bottom - TabStripVS2005RoundedCornerOffset - 1, rect.Left + TabStripVS2005RoundedCornerOffset, 
								rect.Bottom - 1);
							m_graphics.DrawLine (pen, rect.Left + TabStripVS2005RoundedCornerOffset, rect.Bottom - 1, rect.Right + (1 - TabStripVS2005RoundedCornerOffset), 
								rect.Bottom - 1);
							m_graphics.DrawLine (pen, rect.Right + (1 - TabStripVS2005RoundedCornerOffset), rect.Bottom - 1, rect.Right + 1, 
								rect.Bottom - TabStripVS2005RoundedCornerOffset - 1);
							m_graphics.DrawLine (pen, rect.Right + 1, rect.Bottom - TabStripVS2005RoundedCornerOffset - 1, rect.Right + 1, rect.Top);
							break;
						case DockStyle.Left:
							m_graphics.DrawLine (pen, rect.Right - 1, rect.Bottom + 1, rect.Left + TabStripVS2005RoundedCornerOffset, rect.Bottom + 1);
							m_graphics.DrawLine (pen, rect.Left + TabStripVS2005RoundedCornerOffset, rect.Bottom + 1, 
								rect.Left, rect.Bottom + (1 - TabStripVS2005RoundedCornerOffset));
							m_graphics.DrawLine (pen, rect.Left, rect.Bottom + (1 - TabStripVS2005RoundedCornerOffset), rect.Left, rect.Top 
								+ TabStripVS2005RoundedCornerOffset);
							m_graphics.DrawLine (pen, rect.Left, rect.Top + TabStripVS2005RoundedCornerOffset, rect.Left + TabStripVS2005RoundedCornerOffset, 
								rect.Top);
							m_graphics.DrawLine (pen, rect.Left + TabStripVS2005RoundedCornerOffset, rect.Top, rect.Right - 1, rect.Top);
							break;
						case DockStyle.Right:
							m_graphics.DrawLine (pen, rect.Left, rect.Top, rect.Right - TabStripVS2005RoundedCornerOffset - 1, rect.Top);
							m_graphics.DrawLine (pen, rect.Right - TabStripVS2005RoundedCornerOffset - 1, rect.Top, rect.Right - 
								1, rect.Top + TabStripVS2005RoundedCornerOffset);
							m_graphics.DrawLine (pen, rect.Right - 1, rect.Top + TabStripVS2005RoundedCornerOffset, rect.Right - 1, rect.Bottom + 
								(1 - TabStripVS2005RoundedCornerOffset));
							m_graphics.DrawLine (pen, rect.Right - 1, rect.Bottom + (1 - TabStripVS2005RoundedCornerOffset), rect.Right - 
								TabStripVS2005RoundedCornerOffset - 1, rect.Bottom + 1);
							m_graphics.DrawLine (pen, rect.Right - TabStripVS2005RoundedCornerOffset - 1, rect.Bottom + 1, rect.Left, rect.Bottom + 1);
							break;
					}
				}
			}
		}

		#endregion

		#region VS 2003

		/// <summary>
		/// Fill tab strip background.
		/// </summary>
		public virtual void OnFillTabStripAreaVS2003 ()
		{
			//-----------------
			// Draw tab area:
			//-----------------
			FillTabAreaExcludeGap();
		}

		/// <summary>
		/// Fill tab item interior (VS 2003).
		/// </summary>
		/// <param name="item">Tab item.</param>
		public virtual void OnFillTabItemVS2003 (TabItem item)
		{
			// Only selected items should paint here
			if (!item.Selected)
			{
				// VS2003 fills only the selected tab; unselected tabs show the strip background.
				return;
			}

			// Adjust rectangle
			Rectangle rect = item.TabItemRect;
			// The rectangle is inset one pixel on the sides that carry frame lines. The Right dock
			// moves X left one and widens by one, so its right edge stays put.
			switch (m_tabStrip.DockAlignment)
			{
				case DockStyle.Top:
					++rect.Y;
					--rect.Height;
					++rect.X;
					--rect.Width;
					break;
				case DockStyle.Bottom:
					--rect.Y;
					--rect.Height;
					++rect.X;
					--rect.Width;
					break;
				case DockStyle.Left:
					++rect.X;
					--rect.Width;
					++rect.Y;
					--rect.Height;
					break;
				case DockStyle.Right:
					--rect.X;
					++rect.Width;
					++rect.Y;
					--rect.Height;
					break;
			}

			if (m_tabStrip.IsAutoColor)
			{
				// Auto color fills the whole unadjusted item rectangle; the adjusted rect is used
				// only by the gradient branch.
				DrawColoredTabItem(item, false);
			}
			else
			{
				// Get color definition.
				TabItemColorDef colorDef = GetTabItemColorDef (item);	

				DockStyle dock = m_tabStrip.DockAlignment;

				using (DrawManager dm = new DrawManager (m_graphics))
				{
					//---------------------
					// Fill item interior.
					//---------------------
					dm.FillGradient (rect, colorDef.BackColors.GetStartColor (dock),
						colorDef.BackColors.GetFinishColor (dock), colorDef.BackColors.IsHorzGradient (dock));
				}
			}
		}

		/// <summary>
		/// Draw tab item frame (VS 2003).
		/// </summary>
		/// <param name="item">Tab item.</param>
		public virtual void OnDrawFrameVS2003 (TabItem item)
		{
			//------------------
			// Create the pens.
			//------------------
			Rectangle rect = item.TabItemRect;

			// The separator uses the item's outer bottom color; the content-edge line uses the
			// selected tab's colors.
			using (Pen penBlack = new Pen (GetTabItemFrameColor (item, true, DockStyle.Bottom)))
			{
				// An unselected tab gets only an inset separator on its trailing side plus a line
				// along the content edge, then returns.
				if (false == item.Selected)
				{
					using (Pen penWhite = new Pen (GetTabItemFrameColor (null, true, m_tabStrip.DockAlignment)))
					{
						//-----------------
						// Draw the frame.
						//-----------------
						switch (m_tabStrip.DockAlignment)
						{
							case DockStyle.Top:
								int topOffset = rect.Top - 1;
								m_graphics.DrawLine (penBlack, rect.Right, TabStripVS2003InactiveFrameOffset + topOffset, 
									rect.Right, rect.Bottom - TabStripVS2003InactiveFrameOffset);
								m_graphics.DrawLine (penWhite, rect.Left, rect.Bottom - 1, rect.Right, rect.Bottom - 1);
								break;
							case DockStyle.Bottom:
								m_graphics.DrawLine (penBlack, rect.Right, rect.Top + TabStripVS2003InactiveFrameOffset, rect.Right, 
									rect.Bottom - TabStripVS2003InactiveFrameOffset);
								m_graphics.DrawLine (penWhite, rect.Left, rect.Top, rect.Right, rect.Top);
								break;
							case DockStyle.Left:
								int leftOffset = rect.Left - 1;
								m_graphics.DrawLine (penBlack, TabStripVS2003InactiveFrameOffset + leftOffset, rect.Bottom, 
									rect.Right - TabStripVS2003InactiveFrameOffset, rect.Bottom);
								m_graphics.DrawLine (penWhite, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom);
								break;
							case DockStyle.Right:
								m_graphics.DrawLine (penBlack, rect.Left + TabStripVS2003InactiveFrameOffset, rect.Bottom, 
									rect.Right + (1 - TabStripVS2003InactiveFrameOffset), rect.Bottom);
								m_graphics.DrawLine (penWhite, rect.Left, rect.Top, rect.Left, rect.Bottom);
								break;
						}
					}
					return;
				}
				// A selected tab gets three outer sides in its per-edge colors, leaving the
				// content side open.
				using (Pen penGray1 = new Pen (GetTabItemFrameColor (item, true, DockStyle.Left)))
				using (Pen penGray2 = new Pen (GetTabItemFrameColor (item, true, DockStyle.Top)))
				using (Pen penGray3 = new Pen (GetTabItemFrameColor (item, true, DockStyle.Right)))
				using (Pen penGray4 = new Pen (GetTabItemFrameColor (item, true, DockStyle.Bottom)))
				{
					//-----------------
					// Draw the frame.
					//-----------------
					switch (m_tabStrip.DockAlignment)
					{
						case DockStyle.Top:
							m_graphics.DrawLine (penGray1, rect.Left, rect.Bottom - 1, rect.Left, rect.Top);
							m_graphics.DrawLine (penGray2, rect.Left, rect.Top, rect.Right, rect.Top);
							m_graphics.DrawLine (penGray3, rect.Right, rect.Top + 1, rect.Right, rect.Bottom - 1);
							break;
						case DockStyle.Bottom:
							m_graphics.DrawLine (penGray1, rect.Left, rect.Top, rect.Left, rect.Bottom - 1);
							m_graphics.DrawLine (penGray4, rect.Left + 1, rect.Bottom - 1, rect.Right, rect.Bottom - 1);
							m_graphics.DrawLine (penGray3, rect.Right, rect.Bottom - 1, rect.Right, rect.Top);
							break;
						case DockStyle.Left:
							m_graphics.DrawLine (penGray2, rect.Right - 1, rect.Top, rect.Left, rect.Top);
							m_graphics.DrawLine (penGray1, rect.Left, rect.Top, rect.Left, rect.Bottom - 1);
							m_graphics.DrawLine (penGray4, rect.Left + 1, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1);
							break;
						case DockStyle.Right:
							m_graphics.DrawLine (penGray2, rect.Left, rect.Top, rect.Right - 1, rect.Top);
							m_graphics.DrawLine (penGray3, rect.Right - 1, rect.Top + 1, rect.Right - 1, rect.Bottom - 1);
							m_graphics.DrawLine (penGray4, rect.Right - 1, rect.Bottom - 1, rect.Left, rect.Bottom - 1);
							break;
					}
				}
			}
		}

		#endregion

		#region Simple3D

		/// <summary>
		/// Fill tab item rectangle (Simple 3D).
		/// </summary>
		/// <param name="item">Tab item.</param>
		public virtual void OnFillTabItemSimple3D (TabItem item)
		{
		}

		/// <summary>
		/// Draw tab item frame (Simple 3D).
		/// </summary>
		/// <param name="item">Tab item.</param>
		public virtual void OnDrawFrameSimple3D (TabItem item)
		{
		}

		#endregion

		#region Flat

		/// <summary>
		/// Fill tab item rectangle (Flat).
		/// </summary>
		/// <param name="item">Tab item.</param>
		public virtual void OnFillTabItemFlat (TabItem item)
		{
			//-------------------------
			// Adjust tab item frame:
			//-------------------------
			Rectangle rect = item.TabItemRect;
			// The fill is inset one pixel inside the frame lines. An unselected Top tab also loses
			// two pixels of height.
			switch (m_tabStrip.DockAlignment)
			{
				case DockStyle.Bottom:
					--rect.Y;
					--rect.Height;
					++rect.X;
					--rect.Width;
					break;
				case DockStyle.Top:
					++rect.Y;
					if (!item.Selected)
					{
						rect.Height = rect.Height - 2;
					}
					++rect.X;
					--rect.Width;
					break;
				case DockStyle.Left:
					++rect.X;
					--rect.Width;
					++rect.Y;
					--rect.Height;
					break;
				case DockStyle.Right:
					--rect.X;
					++rect.Width;
					++rect.Y;
					--rect.Height;
					break;
			}

			if (m_tabStrip.IsAutoColor)
			{
				// Auto color fills the unadjusted item rectangle; the inset rect applies only to
				// the solid fill below.
				DrawColoredTabItem(item, false);
			}
			else
			{
				// Get color definition.
				TabItemColorDef colorDef = GetTabItemColorDef (item);	

				DockStyle dock = m_tabStrip.DockAlignment;

				// Flat fills with the dock-dependent start color only, as a solid color rather
				// than a gradient.
				using (SolidBrush brFace = new SolidBrush (colorDef.BackColors.GetStartColor (dock)))
				{
					//-------------------
					// Fill the rectangle
					//-------------------
					m_graphics.FillRectangle (brFace, rect);
				}
			}
		}

		/// <summary>
		/// Draw tab item frame (Flat).
		/// </summary>
		/// <param name="item">Tab item.</param>
		public virtual void OnDrawFrameFlat (TabItem item)
		{
			Rectangle rect = item.TabItemRect;

			using (Pen penBlack = new Pen (GetTabItemFrameColor (item, true, DockStyle.Bottom)))
			{
				if (!item.Selected)
				{
					// The inactive border normally comes from the selected tab's colors. Under the
					// three Office2007 styles it uses this item's own colors instead.
					Color borderInactive = GetTabItemFrameColor (null, true, m_tabStrip.DockAlignment);

					if (VisualManager.CurrentVisualStyle == VisualStyle.Office2007_1 ||
						VisualManager.CurrentVisualStyle == VisualStyle.Office2007_2 ||
						VisualManager.CurrentVisualStyle == VisualStyle.Office2007_3)
					{
						borderInactive = GetTabItemFrameColor (item, true, m_tabStrip.DockAlignment);
					}

					using (Pen penGray = new Pen (borderInactive))
					{
						//-----------------
						// Draw the frame.
						//-----------------
						switch (m_tabStrip.DockAlignment)
						{
							case DockStyle.Top:
								// An unselected Top tab gets a separator on its right side plus
								// gray lines along its top and left.
								m_graphics.DrawLine (penBlack, rect.Right, rect.Top + 1, rect.Right, rect.Bottom - 1);
								m_graphics.DrawLine (penGray, rect.Left, rect.Top + 1, rect.Right, rect.Top + 1);
								m_graphics.DrawLine (penGray, rect.Left, rect.Top + 1, rect.Left, rect.Bottom - 1);
								break;
							case DockStyle.Bottom:
								m_graphics.DrawLine (penBlack, rect.Right, rect.Top, rect.Right, rect.Bottom - 1);
								m_graphics.DrawLine (penBlack, rect.Left, rect.Top, rect.Left, rect.Bottom - 1);
								m_graphics.DrawLine (penGray, rect.Left, rect.Top, rect.Right, rect.Top);
								m_graphics.DrawLine (penGray, rect.Left, rect.Bottom - 1, rect.Right, rect.Bottom - 1);
								break;
							case DockStyle.Left:
								m_graphics.DrawLine (penBlack, rect.Left, rect.Bottom, rect.Right - 1, rect.Bottom);
								m_graphics.DrawLine (penGray, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom);
								m_graphics.DrawLine (penGray, rect.Left, rect.Top, rect.Left, rect.Bottom);
								break;
							case DockStyle.Right:
								m_graphics.DrawLine (penBlack, rect.Left, rect.Bottom, rect.Right - 1, rect.Bottom);
								m_graphics.DrawLine (penGray, rect.Left, rect.Top, rect.Left, rect.Bottom);
								m_graphics.DrawLine (penGray, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom);
								break;
						}
					}
					// An unselected tab returns here, so the selected-tab outline below is
					// skipped.
					return;
				}

				// A selected tab gets three sides drawn in its own per-edge outer colors, open
				// toward the content.
				using (Pen penGray1 = new Pen (GetTabItemFrameColor (item, true, DockStyle.Left)))
				using (Pen penGray2 = new Pen (GetTabItemFrameColor (item, true, DockStyle.Top)))
				using (Pen penGray3 = new Pen (GetTabItemFrameColor (item, true, DockStyle.Right)))
				using (Pen penGray4 = new Pen (GetTabItemFrameColor (item, true, DockStyle.Bottom)))
				{
					//-----------------
					// Draw the frame.
					//-----------------
					switch (m_tabStrip.DockAlignment)
					{
						case DockStyle.Top:
							m_graphics.DrawLine (penGray1, rect.Left, rect.Bottom - 1, rect.Left, rect.Top + 1);
							m_graphics.DrawLine (penGray2, rect.Left, rect.Top + 1, rect.Right, rect.Top + 1);
							m_graphics.DrawLine (penGray3, rect.Right, rect.Top + 1, rect.Right, rect.Bottom - 1);
							break;
						case DockStyle.Bottom:
							m_graphics.DrawLine (penGray1, rect.Left, rect.Top, rect.Left, rect.Bottom - 1);
							m_graphics.DrawLine (penGray4, rect.Left + 1, rect.Bottom - 1, rect.Right, rect.Bottom - 1);
							m_graphics.DrawLine (penGray3, rect.Right, rect.Bottom - 1, rect.Right, rect.Top);
							break;
						case DockStyle.Left:
							m_graphics.DrawLine (penGray2, rect.Right - 1, rect.Top, rect.Left, rect.Top);
							m_graphics.DrawLine (penGray1, rect.Left, rect.Top, rect.Left, rect.Bottom - 1);
							m_graphics.DrawLine (penGray4, rect.Left + 1, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1);
							break;
						case DockStyle.Right:
							m_graphics.DrawLine (penGray2, rect.Left, rect.Top, rect.Right - 1, rect.Top);
							m_graphics.DrawLine (penGray3, rect.Right - 1, rect.Top + 1, rect.Right - 1, rect.Bottom - 1);
							m_graphics.DrawLine (penGray4, rect.Right - 1, rect.Bottom - 1, rect.Left, rect.Bottom - 1);
							break;
					}
				}
			}
		}

		#endregion

		#region WinXP buttons

		/// <summary>
		/// Fill tab item rectangle (WinXP buttons).
		/// </summary>
		/// <param name="item">Tab item.</param>
		public virtual void OnFillTabItemWinXPButtons (TabItem item)
		{
			// Without visual styles nothing is painted for WinXP items.
			if (!VisualStyleRenderer.IsSupported)
			{
				return;
			}

			if (m_tabStrip.DockAlignment == DockStyle.Bottom)
			{
				Rectangle rect = item.TabItemRect;

				//--------------
				// Draw button:
				//--------------
				VisualStyleRenderer vsr;
				// Hot state takes precedence over selection. A highlighted selected tab is
				// therefore drawn hot and without the enlargement.
				if (item.Highlighted)
				{
					vsr = new VisualStyleRenderer (VisualStyleElement.Tab.TabItem.Hot);
				}
				else if (item.Selected)
				{
					// A pressed tab is grown one pixel up and down and one pixel wider. For
					// example, (10, 5, 60, 20) becomes (10, 4, 61, 22).
					vsr = new VisualStyleRenderer (VisualStyleElement.Tab.TabItem.Pressed);
					rect.Inflate (0, 1);
					++rect.Width;
				}
				else
				{
					vsr = new VisualStyleRenderer (VisualStyleElement.Tab.TabItem.Normal);
				}

				if (!rect.IsEmpty)
				{
					// The theme element is drawn into an offscreen bitmap of the same size, so it
					// can be rotated before being copied onto the strip.
					Bitmap bitmap = new Bitmap (rect.Width, rect.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
					Graphics gr = Graphics.FromImage (bitmap);
					Rectangle rcDest = new Rectangle (0, 0, rect.Width, rect.Height);
					vsr.DrawBackground (gr, rcDest);

					// Mirror button around horizontal axis:
					bitmap.RotateFlip (RotateFlipType.Rotate180FlipNone);
					m_graphics.DrawImage (bitmap, rect);
					// The offscreen Graphics and bitmap are disposed after every draw.
					gr.Dispose ();
					bitmap.Dispose ();
				}
			}
			else if (m_tabStrip.DockAlignment == DockStyle.Left ||
				m_tabStrip.DockAlignment == DockStyle.Right)
			{
				Rectangle rect = item.TabItemRect;

				//--------------
				// Draw button:
				//--------------
				VisualStyleRenderer vsr;
				if (item.Highlighted)
				{
					vsr = new VisualStyleRenderer (VisualStyleElement.Tab.TabItem.Hot);
				}
				else if (item.Selected)
				{
					vsr = new VisualStyleRenderer (VisualStyleElement.Tab.TabItem.Pressed);
					// A pressed side tab grows one pixel left and right and one pixel taller.
					rect.Inflate (1, 0);
					++rect.Height;
				}
				else
				{
					vsr = new VisualStyleRenderer (VisualStyleElement.Tab.TabItem.Normal);
				}

				if (!rect.IsEmpty)
				{
					// The bitmap is created with width and height swapped. After a quarter turn it
					// matches rect: for example, a 24x80 tab uses an 80x24 bitmap that becomes
					// 24x80.
					Bitmap bitmap = new Bitmap (rect.Height, rect.Width, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
					Graphics gr = Graphics.FromImage (bitmap);
					Rectangle rcDest = new Rectangle (0, 0, rect.Height, rect.Width);
					vsr.DrawBackground (gr, rcDest);

					// A Right dock turns 90 degrees and a Left dock 270 degrees, so the opening
					// faces the content on each side.
					if (m_tabStrip.DockAlignment == DockStyle.Right)
					{
						bitmap.RotateFlip (RotateFlipType.Rotate90FlipNone);
					}
					else
					{
						bitmap.RotateFlip (RotateFlipType.Rotate270FlipNone);
					}
					m_graphics.DrawImage (bitmap, rect);
					gr.Dispose ();
					bitmap.Dispose ();
				}
			}
			else
			{
				// Top and other dock values draw the theme element directly, without rotation.
				VisualStyleRenderer vsr;
				if (item.Highlighted)
				{
					vsr = new VisualStyleRenderer (VisualStyleElement.Tab.TabItem.Hot);
					Rectangle rect = item.TabItemRect;
					vsr.DrawBackground (m_graphics, rect);
				}
				else if (item.Selected)
				{
					vsr = new VisualStyleRenderer (VisualStyleElement.Tab.TabItem.Pressed);
					Rectangle rect = item.TabItemRect;
					rect.Inflate (0, 1);
					++rect.Width;
					vsr.DrawBackground (m_graphics, rect);
				}
				else
				{
					vsr = new VisualStyleRenderer (VisualStyleElement.Tab.TabItem.Normal);
					Rectangle rect = item.TabItemRect;
					vsr.DrawBackground (m_graphics, rect);
				}
			}
		}

		/// <summary>
		/// Fill tab strip background.
		/// </summary>
		public virtual void OnFillTabStripAreaWinXPButtons ()
		{
			// Without visual styles the WinXP strip area stays unpainted.
			if (!VisualStyleRenderer.IsSupported)
			{
				return;
			}

			//------------------
			// Draw background:
			//------------------
			Rectangle rectAll = m_tabStrip.ClientRectangle;

			VisualStyleRenderer vsr = new VisualStyleRenderer (VisualStyleElement.Tab.Pane.Normal);

			using (DrawManager dm = new DrawManager (m_graphics))
			{
				// EdgeFillColor is passed as both gradient ends, which gives a single-color fill.
				Color clr = vsr.GetColor (System.Windows.Forms.VisualStyles.ColorProperty.EdgeFillColor);
				dm.FillGradient (rectAll, clr, clr, 
					m_colorDef.BackColors.IsHorz);
			}

			//-------------------
			// Draw frame:
			//-------------------
			Rectangle rect = m_tabStrip.ClientRectangle;
			Rectangle itemsRect = rect;

			Padding tabAreaPadding = m_tabStrip.TabAreaPaddingTransformed;
			Point start = new Point ();
			Point finish = new Point ();
			// Finds the boundary between the items area and the padding on the content side.
			// Example Top: height 30 and bottom padding 3 give itemsRect height 27 and a line at y
			// = 26.
			switch (m_tabStrip.DockAlignment)
			{
				case DockStyle.Top:
					rect.Y = rect.Bottom - tabAreaPadding.Bottom;
					rect.Height = tabAreaPadding.Bottom;
					itemsRect.Height = itemsRect.Height - tabAreaPadding.Bottom;
					start = new Point (rectAll.Left, itemsRect.Bottom - 1);
					finish = new Point (rectAll.Right, itemsRect.Bottom - 1);
					break;
				case DockStyle.Bottom:
					rect.Height = tabAreaPadding.Top;
					itemsRect.Y = tabAreaPadding.Top + itemsRect.Y;
					itemsRect.Height = itemsRect.Height - tabAreaPadding.Top;
					start = new Point (rectAll.Left, itemsRect.Top);
					finish = new Point (rectAll.Right, itemsRect.Top);
					break;
				case DockStyle.Left:
					rect.X = rect.Right - tabAreaPadding.Right;
					rect.Width = tabAreaPadding.Right;
					itemsRect.Width = itemsRect.Width - tabAreaPadding.Right;
					start = new Point (itemsRect.Right - 1, rectAll.Top);
					finish = new Point (itemsRect.Right - 1, rectAll.Bottom);
					break;
				case DockStyle.Right:
					rect.Width = tabAreaPadding.Left;
					itemsRect.X = tabAreaPadding.Left + itemsRect.X;
					itemsRect.Width = itemsRect.Width - tabAreaPadding.Left;
					start = new Point (itemsRect.Left, rectAll.Top);
					finish = new Point (itemsRect.Left, rectAll.Bottom);
					break;
			}

			// The boundary line uses the theme pane's BorderColorHint.
			using (Pen border = new Pen (vsr.GetColor (ColorProperty.BorderColorHint)))
			{
				m_graphics.DrawLine (border, start, finish);
			}
		}

		/// <summary>
		/// Draw tab item frame (WinXP buttons).
		/// </summary>
		/// <param name="item">Tab item.</param>
		public virtual void OnDrawFrameWinXPButtons (TabItem item)
		{
			// Without visual styles no frame is drawn.
			if (!VisualStyleRenderer.IsSupported)
			{
				return;
			}
			//-------------------
			// Draw inner frame:
			//-------------------
			Color border = new VisualStyleRenderer (VisualStyleElement.Tab.Pane.Normal).GetColor (ColorProperty.BorderColorHint);
			Rectangle rect = item.TabItemRect;
			// Only unselected tabs get a line along the content edge; a selected tab stays open to
			// the pane.
			if (false == item.Selected)
			{
				using (Pen penWhite = new Pen (border))
				{
					switch (m_tabStrip.DockAlignment)
					{
						case DockStyle.Top:
							m_graphics.DrawLine (penWhite, rect.Left, rect.Bottom - 1, rect.Right, rect.Bottom - 1);
							break;
						case DockStyle.Bottom:
							m_graphics.DrawLine (penWhite, rect.Left, rect.Top, rect.Right, rect.Top);
							break;
						case DockStyle.Left:
							m_graphics.DrawLine (penWhite, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom);
							break;
						case DockStyle.Right:
							m_graphics.DrawLine (penWhite, rect.Left, rect.Top, rect.Left, rect.Bottom);
							break;
					}
				}
			}
		}

		#endregion

		#region OneNote 2007

		/// <summary>
		/// Fill tab item rectangle (OneNote 2007).
		/// </summary>
		/// <param name="item">Tab item.</param>
		public virtual void OnFillTabItemOneNote2007 (TabItem item)
		{
			// The same fill scheme as Excel and OneNote: a translucent auto color or a state
			// gradient, both through the item's region.
			if (m_tabStrip.IsAutoColor)
			{
				DrawColoredTabItem(item, true);
			}
			else
			{
				// Get color definition.
				TabItemColorDef colorDef = GetTabItemColorDef (item);	

				DockStyle dock = m_tabStrip.DockAlignment;

				using (DrawManager dm = new DrawManager (m_graphics))
				{
					//------------------
					// Fill item color.
					//------------------
					dm.FillGradient (item.TabItemRegion, colorDef.BackColors.GetStartColor (dock),
						colorDef.BackColors.GetFinishColor (dock), colorDef.BackColors.IsHorzGradient (dock));
				}
			}
		}

		/// <summary>
		/// Draw tab item frame (OneNote 2007).
		/// </summary>
		/// <param name="item">Tab item.</param>
		public virtual void OnDrawFrameOneNote2007 (TabItem item)
		{
		}

		/// <summary>
		/// Build tab item region (OneNote 2007).
		/// </summary>
		/// <param name="rect">Rectangle.</param>
		/// <param name="dock">Dock style.</param>
		/// <param name="selected">Is tab selected?</param>
		/// <param name="leftOffset">Left offset.</param>
		/// <param name="rightOffset">Right offset.</param>
		/// <returns>Region.</returns>
		public virtual Region BuildTabItemRegionOneNote2007 (Rectangle rect, DockStyle dock,
			bool selected, int leftOffset, int rightOffset)
		{
			// None and Fill throw InvalidEnumArgumentException with a localized message.
			switch (dock)
			{
				case DockStyle.None:
				case DockStyle.Fill:
					CultureInfo ci = Thread.CurrentThread.CurrentCulture;
					throw new InvalidEnumArgumentException (
						LocalizeManager.GetResourceString ("ID_TABSTRIP_TADBDRAW_EXCEPTION2", ci));
			}

			int connectOffset = TabItemVS2005ConnectOffset;
			int selectedOffset = selected ? 1 : 0;

			using (GraphicsPath path = new GraphicsPath ())
			{
				if (dock == DockStyle.Bottom)
				{
					// Bottom dock: a straight left side with a corner cut of leftOffset. Example:
					// rect (10, 0, 60, 20), offsets 4 and 4: (10, 0), (10, 16), (14, 20), (70,
					// 20), (74, 16), (74, 0).
					path.AddLine (rect.Left, rect.Top, rect.Left, rect.Bottom - leftOffset);
					path.AddLine (rect.Left, rect.Bottom - leftOffset, rect.Left + leftOffset, rect.Bottom);
					path.AddLine (rect.Left + leftOffset, rect.Bottom, rect.Right, rect.Bottom);
					path.AddLine (rect.Right, rect.Bottom, rect.Right + rightOffset, rect.Bottom - rightOffset);
					path.AddLine (rect.Right + rightOffset, rect.Bottom - rightOffset, rect.Right + rightOffset, rect.Top - selectedOffset);
				}
				else if (dock == DockStyle.Top)
				{
					// The Top dock shape closes with a direct slant from (Right, Top) to (Right +
					// rightOffset, Bottom).
					path.AddLine (rect.Left, rect.Bottom, rect.Left, rect.Top + leftOffset);
					path.AddLine (rect.Left, rect.Top + leftOffset, rect.Left + leftOffset, rect.Top);
					path.AddLine (rect.Left + leftOffset, rect.Top, rect.Right, rect.Top);
					path.AddLine (rect.Right, rect.Top, rect.Right + rightOffset, rect.Bottom);
				}
				else if (dock == DockStyle.Left)
				{
					if (m_tabStrip.HorizontalTextAlways)
					{
						path.AddLine (rect.Left, rect.Top + DEFAULT_VS2005_TAB_CORNER_ANGLE_OFFSET, 
							rect.Left + DEFAULT_VS2005_TAB_CORNER_ANGLE_OFFSET, rect.Top);
						path.AddLine (rect.Left + DEFAULT_VS2005_TAB_CORNER_ANGLE_OFFSET, rect.Top, rect.Right, rect.Top);
						path.AddLine (rect.Right, rect.Top, rect.Right, rect.Bottom);
						path.AddLine (rect.Right, rect.Bottom, rect.Left, rect.Bottom);
						path.AddLine (rect.Left, rect.Bottom - DEFAULT_VS2005_TAB_CORNER_ANGLE_OFFSET, rect.Left, rect.Bottom);
					}
					else
					{
						// For vertical text on a Left dock, the shape matches the VS2005 one,
						// using connectOffset for the long slope.
						path.AddLine (rect.Right, rect.Top - leftOffset, rect.Right - leftOffset, rect.Top);
						path.AddLine (rect.Right - leftOffset, rect.Top, rect.Left, rect.Top + connectOffset);
						path.AddLine (rect.Left, rect.Top + connectOffset, rect.Left, rect.Bottom);
						path.AddLine (rect.Left, rect.Bottom, rect.Left + rightOffset, rect.Bottom + rightOffset);
						path.AddLine (rect.Left + rightOffset, rect.Bottom + rightOffset, rect.Right, rect.Bottom + rightOffset);
					}
				}
				else if (dock == DockStyle.Right)
				{
					if (m_tabStrip.HorizontalTextAlways)
					{
						path.AddLine (rect.Left - 1, rect.Top, rect.Right - DEFAULT_VS2005_TAB_CORNER_ANGLE_OFFSET, rect.Top);
						path.AddLine (rect.Right - DEFAULT_VS2005_TAB_CORNER_ANGLE_OFFSET, rect.Top, 
							rect.Right, rect.Top + DEFAULT_VS2005_TAB_CORNER_ANGLE_OFFSET);
						path.AddLine (rect.Right, rect.Top + DEFAULT_VS2005_TAB_CORNER_ANGLE_OFFSET, 
							rect.Right, rect.Bottom);
						path.AddLine (rect.Right, rect.Bottom, rect.Left - 1, rect.Bottom);
					}
					else
					{
						// The Right dock cuts its top-right corner by leftOffset, unlike the
						// slanted left edge of the VS2005 shape.
						path.AddLine (rect.Left, rect.Top, rect.Right - leftOffset, rect.Top);
						path.AddLine (rect.Right - leftOffset, rect.Top, rect.Right, rect.Top + leftOffset);
						path.AddLine (rect.Right, rect.Top + leftOffset, rect.Right, rect.Bottom);
						path.AddLine (rect.Right, rect.Bottom, rect.Right, rect.Bottom);
						path.AddLine (rect.Right, rect.Bottom, rect.Right - rightOffset, rect.Bottom + rightOffset);
						path.AddLine (rect.Right - rightOffset, rect.Bottom + rightOffset, rect.Left - selectedOffset, rect.Bottom + rightOffset);
					}
				}

				path.CloseFigure ();
				return (new Region (path));
			}
		}


		#endregion

		#region OneNote

		/// <summary>
		/// Fill tab item rectangle (OneNote).
		/// </summary>
		/// <param name="item">Tab item.</param>
		public virtual void OnFillTabItemOneNote (TabItem item)
		{
			//----------------------------------------------
			// OneNote draw inactive highlighted tab unlike
			// as regular inactive tab items...
			//----------------------------------------------
			if (item.Highlighted && !item.Selected)
			{
				// An unselected highlighted tab is not filled, so the strip background shows
				// through it.
				return;
			}

			if (m_tabStrip.IsAutoColor)
			{
				DrawColoredTabItem(item, true);
			}
			else
			{
				// Get color definition.
				TabItemColorDef colorDef = GetTabItemColorDef (item);	

				DockStyle dock = m_tabStrip.DockAlignment;

				using (DrawManager dm = new DrawManager (m_graphics))
				{
					//---------------------
					// Fill tab item color.
					//---------------------
					dm.FillGradient (item.TabItemRegion, colorDef.BackColors.GetStartColor (dock),
						colorDef.BackColors.GetFinishColor (dock), colorDef.BackColors.IsHorzGradient (dock));
				}
			}
		}

		/// <summary>
		/// Draw tab item frame (OneNote).
		/// </summary>
		/// <param name="item">Tab item.</param>
		public virtual void OnDrawFrameOneNote (TabItem item)
		{
			//------------------
			// Create the pens.
			//------------------
			Rectangle rect = item.TabItemRect;

			// Geometry and pens match OnDrawFrameVS2005: overlap offsets size the corner diagonals
			// and connectOffset sizes the slope.
			int offsetLeft = m_tabStrip.LeftOverlappingOffset;
			int offsetRight = m_tabStrip.RightOverlappingOffset;
			int connectOffset = TabItemVS2005ConnectOffset;

			using (Pen penBlack = new Pen (GetTabItemFrameColor (item, true, DockStyle.Bottom)))
			using (Pen penWhite = new Pen (GetTabItemFrameColor (null, true, m_tabStrip.DockAlignment)))
			using (Pen penBorderGray1 = new Pen (GetTabItemFrameColor (null, false, DockStyle.Left)))
			using (Pen penBorderGray2 = new Pen (GetTabItemFrameColor (null, false, DockStyle.Right)))
			{
				//-----------------
				// Draw the frame.
				//-----------------
				if (m_tabStrip.DockAlignment == DockStyle.Bottom)
				{
					// Bottom dock outline: corner, slope, bottom edge, corner, right side.
					// Unselected tabs are closed along the top afterwards.
					m_graphics.DrawLine (penBlack, rect.Left - offsetLeft, rect.Top, 
						rect.Left, rect.Top + offsetLeft);
					m_graphics.DrawLine (penBlack, rect.Left, rect.Top + offsetLeft,
						rect.Left + connectOffset, rect.Bottom - 1);
					m_graphics.DrawLine (penBlack, rect.Left + connectOffset, rect.Bottom - 1, 
						rect.Right, rect.Bottom - 1);
					m_graphics.DrawLine (penBlack, rect.Right, rect.Bottom - 1, rect.Right + offsetRight, 
						rect.Bottom - offsetRight - 1);
					m_graphics.DrawLine (penBlack, rect.Right + offsetRight, rect.Bottom - offsetRight - 1, 
						rect.Right + offsetRight, rect.Top);

					if (!item.Selected)
					{
						m_graphics.DrawLine (penWhite, rect.Left - offsetLeft, rect.Top, rect.Right + offsetRight, rect.Top);
					}
				}
				else if (m_tabStrip.DockAlignment == DockStyle.Top)
				{
					// Unselected Top tabs get an inner gray line first; the black outline is drawn
					// for every tab.
					if (!item.Selected)
					{
						m_graphics.DrawLine (penBorderGray1, rect.Left + 1 - offsetLeft, rect.Bottom - 1, 
							rect.Left + 1, rect.Bottom - offsetLeft - 1);
						m_graphics.DrawLine (penBorderGray1, rect.Left + 1, 
							rect.Bottom - offsetLeft - 1, connectOffset + rect.Left + 1, rect.Top);
						m_graphics.DrawLine (penBorderGray2, rect.Right, rect.Top + 1, 
							rect.Right + offsetRight - 1, rect.Top + offsetRight);
						m_graphics.DrawLine (penBorderGray2, rect.Right + offsetRight - 1, rect.Top + offsetRight, 
							rect.Right + offsetRight - 1, rect.Bottom - 1);
					}
					//-------------------
					// Draw active tab:
					//-------------------
					m_graphics.DrawLine (penBlack, rect.Left - offsetLeft, rect.Bottom - 1, 
						rect.Left, rect.Bottom - offsetLeft - 1);
					m_graphics.DrawLine (penBlack, rect.Left, rect.Bottom - offsetLeft - 1, 
						rect.Left + connectOffset, rect.Top);
					m_graphics.DrawLine (penBlack, rect.Left + connectOffset, rect.Top, 
						rect.Right, rect.Top);
					m_graphics.DrawLine (penBlack, rect.Right, rect.Top, rect.Right + offsetRight, 
						rect.Top + offsetRight);
					m_graphics.DrawLine (penBlack, rect.Right + offsetRight, rect.Top + offsetRight, 
						rect.Right + offsetRight, rect.Bottom - 1);

					if (!item.Selected)
					{
						//----------------------
						// Draw inactive frame:
						//----------------------
						m_graphics.DrawLine (penWhite, rect.Left - offsetLeft, rect.Bottom - 1, rect.Right + offsetRight, rect.Bottom - 1);
					}
				}
				else if (m_tabStrip.DockAlignment == DockStyle.Left)
				{
					// Vertical text uses the slanted outline; horizontal text uses a box with
					// 3-pixel cut corners.
					if (false == m_tabStrip.HorizontalTextAlways)
					{
						m_graphics.DrawLine (penBlack, rect.Right - 1, rect.Top - offsetLeft, 
							rect.Right - offsetLeft - 1, rect.Top);
						m_graphics.DrawLine (penBlack, rect.Right - offsetLeft - 1, rect.Top, 
							rect.Left, rect.Top + connectOffset);
						m_graphics.DrawLine (penBlack, rect.Left, rect.Top + connectOffset, 
							rect.Left, rect.Bottom);
						m_graphics.DrawLine (penBlack, rect.Left, rect.Bottom, 
							rect.Left + offsetRight, rect.Bottom + offsetRight);
						m_graphics.DrawLine (penBlack, rect.Left + offsetRight, rect.Bottom + offsetRight, 
							rect.Right - 1, rect.Bottom + offsetRight);
					}
					else
					{
						m_graphics.DrawLine (penBlack, rect.Left, rect.Top + 3, 
							rect.Left + 3, rect.Top);
						m_graphics.DrawLine (penBlack, rect.Left + 3, rect.Top, 
							rect.Right - 1, rect.Top);
						m_graphics.DrawLine (penBlack, rect.Right - 1, rect.Bottom, 
							rect.Left, rect.Bottom);
						m_graphics.DrawLine (penBlack, rect.Left, rect.Bottom - 3, 
							rect.Left, rect.Bottom);
						m_graphics.DrawLine (penBlack, rect.Left, rect.Bottom, 
							rect.Left, rect.Top + 3);
					}

					if (!item.Selected)
					{
						m_graphics.DrawLine (penWhite, rect.Right - 1, rect.Top - offsetLeft, rect.Right - 1, rect.Bottom + offsetRight);
					}
				}
				else if (m_tabStrip.DockAlignment == DockStyle.Right)
				{
					if (false == m_tabStrip.HorizontalTextAlways)
					{
						m_graphics.DrawLine (penBlack, rect.Left, rect.Top - offsetLeft, 
							rect.Left + offsetLeft, rect.Top);
						m_graphics.DrawLine (penBlack, rect.Left + offsetLeft, rect.Top, 
							rect.Right - 1, rect.Top + connectOffset);
						m_graphics.DrawLine (penBlack, rect.Right - 1, rect.Top + connectOffset, 
							rect.Right - 1, rect.Bottom);
						m_graphics.DrawLine (penBlack, rect.Right - 1, rect.Bottom, 
							rect.Right - offsetRight - 1, rect.Bottom + offsetRight);
						m_graphics.DrawLine (penBlack, rect.Right - offsetRight - 1, rect.Bottom + offsetRight, 
							rect.Left, rect.Bottom + offsetRight);
					}
					else
					{
						m_graphics.DrawLine (penBlack, rect.Left, rect.Top, 
							rect.Right - 3, rect.Top);
						m_graphics.DrawLine (penBlack, rect.Right - 3, rect.Top, 
							rect.Right, rect.Top + 3);
						m_graphics.DrawLine (penBlack, rect.Right, rect.Top + 3, 
							rect.Right, rect.Bottom);
						m_graphics.DrawLine (penBlack, rect.Right, rect.Bottom, 
							rect.Left, rect.Bottom);
						// Only unselected tabs close their left side when the text is horizontal
						// on a Right dock.
						if (!item.Selected)
						{
							m_graphics.DrawLine (penBlack, rect.Left, rect.Bottom, 
								rect.Left, rect.Top);
						}
					}
					if (!item.Selected)
					{
						m_graphics.DrawLine (penWhite, rect.Left, rect.Top - offsetLeft, rect.Left, rect.Bottom + offsetRight);
					}
				}
			}
		}

		/// <summary>
		/// Build tab item region (OneNote).
		/// </summary>
		/// <param name="rect">Rectangle.</param>
		/// <param name="dock">Dock style.</param>
		/// <param name="selected">Is tab selected?</param>
		/// <param name="leftOffset">Left offset.</param>
		/// <param name="rightOffset">Right offset.</param>
		/// <returns>Region.</returns>
		public virtual Region BuildTabItemRegionOneNote (Rectangle rect, DockStyle dock,
			bool selected, int leftOffset, int rightOffset)
		{
			// None and Fill throw InvalidEnumArgumentException with a localized message.
			switch (dock)
			{
				case DockStyle.None:
				case DockStyle.Fill:
					CultureInfo ci = Thread.CurrentThread.CurrentCulture;
					throw new InvalidEnumArgumentException (
						LocalizeManager.GetResourceString ("ID_TABSTRIP_TADBDRAW_EXCEPTION2", ci));
			}

			int connectOffset = TabItemVS2005ConnectOffset;
			int selectedOffset = selected ? 1 : 0;

			using (GraphicsPath path = new GraphicsPath ())
			{
				if (dock == DockStyle.Bottom)
				{
					// Traces the same points as BuildTabItemRegionVS2005 for every dock side and
					// text direction.
					path.AddLine (rect.Left - leftOffset, rect.Top - selectedOffset, rect.Left, rect.Top + leftOffset);
					path.AddLine (rect.Left, rect.Top + leftOffset, rect.Left + connectOffset, rect.Bottom);
					path.AddLine (rect.Left + connectOffset, rect.Bottom, rect.Right, rect.Bottom);
					path.AddLine (rect.Right, rect.Bottom, rect.Right + rightOffset, rect.Bottom - rightOffset);
					path.AddLine (rect.Right + rightOffset, rect.Bottom - rightOffset, rect.Right + rightOffset, rect.Top - selectedOffset);
				}
				else if (dock == DockStyle.Top)
				{
					path.AddLine (rect.Left - leftOffset, rect.Bottom, rect.Left, rect.Bottom - leftOffset);
					path.AddLine (rect.Left, rect.Bottom - leftOffset, rect.Left + connectOffset, rect.Top);
					path.AddLine (rect.Left + connectOffset, rect.Top, rect.Right, rect.Top);
					path.AddLine (rect.Right, rect.Top, rect.Right + rightOffset, rect.Top + rightOffset);
					path.AddLine (rect.Right + rightOffset, rect.Top + rightOffset, rect.Right + rightOffset, rect.Bottom);
				}
				else if (dock == DockStyle.Left)
				{
					if (m_tabStrip.HorizontalTextAlways)
					{
						path.AddLine (rect.Left, rect.Top + DEFAULT_VS2005_TAB_CORNER_ANGLE_OFFSET, 
							rect.Left + DEFAULT_VS2005_TAB_CORNER_ANGLE_OFFSET, rect.Top);
						path.AddLine (rect.Left + DEFAULT_VS2005_TAB_CORNER_ANGLE_OFFSET, rect.Top, rect.Right, rect.Top);
						path.AddLine (rect.Right, rect.Top, rect.Right, rect.Bottom);
						path.AddLine (rect.Right, rect.Bottom, rect.Left, rect.Bottom);
						path.AddLine (rect.Left, rect.Bottom - DEFAULT_VS2005_TAB_CORNER_ANGLE_OFFSET, rect.Left, rect.Bottom);
					}
					else
					{
						path.AddLine (rect.Right, rect.Top - leftOffset, rect.Right - leftOffset, rect.Top);
						path.AddLine (rect.Right - leftOffset, rect.Top, rect.Left, rect.Top + connectOffset);
						path.AddLine (rect.Left, rect.Top + connectOffset, rect.Left, rect.Bottom);
						path.AddLine (rect.Left, rect.Bottom, rect.Left + rightOffset, rect.Bottom + rightOffset);
						path.AddLine (rect.Left + rightOffset, rect.Bottom + rightOffset, rect.Right, rect.Bottom + rightOffset);
					}
				}
				else if (dock == DockStyle.Right)
				{
					if (m_tabStrip.HorizontalTextAlways)
					{
						path.AddLine (rect.Left - 1, rect.Top, rect.Right - DEFAULT_VS2005_TAB_CORNER_ANGLE_OFFSET, rect.Top);
						path.AddLine (rect.Right - DEFAULT_VS2005_TAB_CORNER_ANGLE_OFFSET, rect.Top, 
							rect.Right, rect.Top + DEFAULT_VS2005_TAB_CORNER_ANGLE_OFFSET);
						path.AddLine (rect.Right, rect.Top + DEFAULT_VS2005_TAB_CORNER_ANGLE_OFFSET, 
							rect.Right, rect.Bottom);
						path.AddLine (rect.Right, rect.Bottom, rect.Left - 1, rect.Bottom);
					}
					else
					{
						path.AddLine (rect.Left - selectedOffset, rect.Top - leftOffset, rect.Left + leftOffset, rect.Top);
						path.AddLine (rect.Left + leftOffset, rect.Top, rect.Right, rect.Top + connectOffset);
						path.AddLine (rect.Right, rect.Top + connectOffset, rect.Right, rect.Bottom);
						path.AddLine (rect.Right, rect.Bottom, rect.Right - rightOffset, rect.Bottom + rightOffset);
						path.AddLine (rect.Right - rightOffset, rect.Bottom + rightOffset, rect.Left - selectedOffset, rect.Bottom + rightOffset);
					}
				}

				path.CloseFigure ();
				return (new Region (path));
			}
		}

		#endregion

		#region Utilities

		/// <summary>
		/// Draw colored tab item with transparency.
		/// </summary>
		/// <param name="item">Tab item.</param>
		/// <param name="region">Region.</param>
		public virtual void DrawColoredTabItem(TabItem item, bool region)
		{
			// The item's own color wins. An Empty color falls back to the strip's color for the
			// item's index in the collection.
			Color color = item.ColorBack;
			int index;
			Color backStart;
			Color backFinish;

			if (color == Color.Empty)
			{
				index = m_tabStrip.TabCollection.IndexOf(item);
				color = m_tabStrip.GetTabBackColor(index);
			}

			// Create alpha value to use for the gradient:
			int alphaBegin = 105;
			int alphaEnd = 200;
			backStart = DrawManager.PixelAlpha (color, alphaBegin);
			backFinish = DrawManager.PixelAlpha (color, alphaEnd);

			Rectangle rect;

			using (DrawManager dm = new DrawManager (m_graphics))
			{
				// region true fills the item's shaped region; false fills its plain rectangle. The
				// gradient direction follows IsHorizontal.
				if (region)
				{
					dm.FillGradient (item.TabItemRegion, backStart,  backFinish, m_tabStrip.IsHorizontal);
					// Returning inside the using block still disposes the DrawManager.
					return;
				}

				rect = item.TabItemRect;
				dm.FillGradient (rect, backStart, backFinish, m_tabStrip.IsHorizontal);
			}
		}

		/// <summary>
		/// Retrieves the tab item's color set.
		/// </summary>
		/// <param name="item">Tab item.</param>
		/// <returns>The color set.</returns>
		public TabItemColorDef GetTabItemColorDef (TabItem item)
		{
			// Color lookups require an open context and throw otherwise, so frame and fill
			// routines fail the same way outside a context.
			if (m_graphics == null)
			{
				CultureInfo ci = Thread.CurrentThread.CurrentCulture;
				throw new InvalidOperationException (
					LocalizeManager.GetResourceString ("ID_TABSTRIP_TADBDRAW_EXCEPTION1", ci));
			}

			// A null item or a selected one gets the selected colors, which is why frame code
			// passes null to get those colors. Unselected items get the highlighted or inactive
			// set.
			if (item != null && !item.Selected)
			{
				if (item.Highlighted)
				{
					return (m_colorDef.HighlightedTabColors);
				}
				return (m_colorDef.InactiveTabColors);
			}
			return (m_colorDef.SelectedTabColors);
		}

		/// <summary>
		/// Retrieves the tab item's frame color.
		/// </summary>
		/// <param name="item">Tab item.</param>
		/// <param name="outer">Returning the outer border of the frame.</param>
		/// <param name="edge">Which edge border color to return.</param>
		/// <returns>Border color.</returns>
		public Color GetTabItemFrameColor (TabItem item, bool outer, DockStyle edge)
		{
			// Repeats the open-context check before delegating to GetTabItemColorDef.
			if (m_graphics == null)
			{
				CultureInfo ci = Thread.CurrentThread.CurrentCulture;
				throw new InvalidOperationException (
					LocalizeManager.GetResourceString ("ID_TABSTRIP_TADBDRAW_EXCEPTION1", ci));
			}

			TabItemFrameColorDef colorItemFrameColorDef;
			TabItemColorDef colorDef = GetTabItemColorDef (item);

			// outer picks the outer frame colors and false picks the inner ones. The edge then
			// selects one side.
			if (outer)
			{
				colorItemFrameColorDef = colorDef.OuterFrameColors;
			}
			else
			{
				colorItemFrameColorDef = colorDef.InnerFrameColors;
			}

			switch (edge)
			{
				case DockStyle.Top:
					return (colorItemFrameColorDef.TopBorderColor);
				case DockStyle.Bottom:
					return (colorItemFrameColorDef.BottomBorderColor);
				case DockStyle.Left:
					return (colorItemFrameColorDef.LeftBorderColor);
				case DockStyle.Right:
					return (colorItemFrameColorDef.RightBorderColor);
			}

			// Edge values other than the four sides, such as None or Fill, return Color.Empty.
			return (Color.Empty);
		}
		
		/// <summary>
		/// Draws an item's close button through the visual manager, using the Graphics passed in
		/// rather than the context's own.
		/// </summary>
		public void DrawCloseButton (Graphics graphics, Rectangle rect, TabItem item)
		{
			// With ActiveTabCloseButton set, only the selected tab shows its button.
			if (m_tabStrip.ActiveTabCloseButton && !item.Selected)
			{
				return;
			}

			DrawButtonDef def = new DrawButtonDef (graphics, rect, this);
			def.Highlighted = item.CloseButton.Highlighted;
			def.Pressed = item.CloseButton.Pressed;
			def.IgnoreLargeIconsMode = true;

			VisualManager visualManager = VisualManager.GetInstance ();
			// WinXP and Flat strips draw their button with a temporary Office2003 visual manager,
			// except when the current style is Office2010.
			if (m_tabStrip.Style == TabStripStyle.WinXP || 
				m_tabStrip.Style == TabStripStyle.Flat)
			{
				if (VisualManager.CurrentVisualStyle != VisualStyle.Office2010)
				{
					visualManager = VisualManager.CreateTemporary(VisualStyle.Office2003);
				}
			}

			def.Highlighted = item.CloseButton.Highlighted;
			def.Pressed = item.CloseButton.Pressed;
			// ParentActive tells the visual manager whether the button's tab is selected.
			def.ParentActive = item.Selected;
			def.IgnoreLargeIconsMode = true;
			//-----------------
			// Really draw it:
			//-----------------
			visualManager.OnDrawTabCloseButton (def);
		}

		private Rectangle ExcludeTabItemPadding(Rectangle rect)
		{
			Rectangle rectTabItem = rect;

			// Subtracts the padding on all four sides. Example: rect (10, 0, 60, 20) with padding
			// left 4, top 2, right 6, bottom 3 becomes (14, 2, 50, 15). Nothing clamps the result,
			// so padding larger than the rect gives a negative size.
			rectTabItem.X = m_tabItemPadding.Left + rectTabItem.X;
			int x = rectTabItem.Width - m_tabItemPadding.Left;
			rectTabItem.Width = x - m_tabItemPadding.Right;
			rectTabItem.Y = m_tabItemPadding.Top + rectTabItem.Y;
			int y = rectTabItem.Height - m_tabItemPadding.Top;
			rectTabItem.Height = y - m_tabItemPadding.Bottom;

			return (rectTabItem);
		}

		/// <summary>
		/// Fill tab area background excluding the item frame gap (when matching the item's
		/// background).
		/// </summary>
		private void FillTabAreaExcludeGap ()
		{
			// rect becomes the padding band on the content side, itemsRect the rest, and start and
			// finish the boundary between them. Example Top: client (0, 0, 300, 30) with bottom
			// padding 4 gives band (0, 26, 300, 4) and a line at y = 25.
			Rectangle rectAll = m_tabStrip.ClientRectangle;
			Rectangle rect = rectAll;
			Rectangle itemsRect = rect;
			DockStyle dock = m_tabStrip.DockAlignment;
			Padding tabAreaPadding = m_tabStrip.TabAreaPaddingTransformed;
			Point start = new Point ();
			Point finish = new Point ();
			// For dock values other than the four sides, the band stays the whole client area and
			// both line ends stay at (0, 0).
			switch (dock)
			{
				case DockStyle.Top:
					rect.Y = rect.Bottom - tabAreaPadding.Bottom;
					rect.Height = tabAreaPadding.Bottom;
					itemsRect.Height = itemsRect.Height - tabAreaPadding.Bottom;
					start = new Point (rect.Left, itemsRect.Bottom - 1);
					finish = new Point (rect.Right, itemsRect.Bottom - 1);
					break;
				case DockStyle.Bottom:
					rect.Height = tabAreaPadding.Top;
					itemsRect.Y = tabAreaPadding.Top + itemsRect.Y;
					itemsRect.Height = itemsRect.Height - tabAreaPadding.Top;
					start = new Point (rect.Left, itemsRect.Top);
					finish = new Point (rect.Right, itemsRect.Top);
					break;
				case DockStyle.Left:
					rect.X = rect.Right - tabAreaPadding.Right;
					rect.Width = tabAreaPadding.Right;
					itemsRect.Width = itemsRect.Width - tabAreaPadding.Right;
					start = new Point (itemsRect.Right - 1, rect.Top);
					finish = new Point (itemsRect.Right - 1, rect.Bottom);
					break;
				case DockStyle.Right:
					rect.Width = tabAreaPadding.Left;
					itemsRect.X = tabAreaPadding.Left + itemsRect.X;
					itemsRect.Width = itemsRect.Width - tabAreaPadding.Left;
					start = new Point (itemsRect.Left, rect.Top);
					finish = new Point (itemsRect.Left, rect.Bottom);
					break;
			}

			using (DrawManager dm = new DrawManager (m_graphics))
			{
				//----------------------
				// Paint parent control
				// on the tab area
				//----------------------
				if (m_colorDef.UseParentGradient)
				{
					// The parent gradient is mapped from the window's client area into strip
					// coordinates, so adjacent controls share one continuous gradient.
					Control parent = m_tabStrip.TopLevelControl;
					Rectangle parentRect = m_tabStrip.ClientRectangle;

					if (parent != null)
					{
						parentRect = parent.ClientRectangle;
						parentRect = parent.RectangleToScreen (parentRect);
						parentRect = m_tabStrip.RectangleToClient (parentRect);
					}

					dm.FillGradient (parentRect, m_colorDef.BackColors.BackColorStart,
						m_colorDef.BackColors.BackColorFinish, m_colorDef.BackColors.IsHorz);
				}
				//------------------
				// Fill the normal
				// tab area color
				//------------------
				else
				{
					// Without a parent gradient the whole client area gets the strip's
					// dock-dependent background.
					dm.FillGradient (rectAll, m_colorDef.BackColors.GetStartColor (dock),
						m_colorDef.BackColors.GetFinishColor (dock), m_colorDef.BackColors.IsHorzGradient (dock));
				}

				// FillGap repaints the padding band in the selected tab's colors, so the active
				// tab appears to run into the content.
				if (m_colorDef.FillGap)
				{
					//------------------
					// Fill the gap area
					// as a selected item
					//------------------
					Region clip = m_graphics.Clip;
					using (Region reg = new Region (rect))
					{
						m_graphics.Clip = reg;

						//------------------
						// The active tab is painted
						// with the same color...
						//------------------
						if (m_tabStrip.IsAutoColor)
						{
							// the back color of the tab is based on the currently selected item
							int index = m_tabStrip.SelectedIndex;
							// With auto color the band uses the selected index's tab color as a
							// solid fill.
							using (SolidBrush br = new SolidBrush (m_tabStrip.GetTabBackColor(index)))
							{
								m_graphics.FillRegion(br, reg);
							}
						}
						else
						{
							TabItemColorDef colorDef = m_colorDef.SelectedTabColors;

							// The selected gradient spans the whole client area, but the clip
							// limits it to the band, so its colors line up with the selected tab's
							// fill.
							dm.FillGradient (rectAll, colorDef.BackColors.GetStartColor (dock),
								colorDef.BackColors.GetFinishColor (dock), colorDef.BackColors.IsHorzGradient (dock));
						}
						m_graphics.Clip = clip;
					}
				}

				// DrawBottomLine draws the boundary in the selected tab's outer color for the
				// dock-side edge.
				if (m_colorDef.DrawBottomLine)
				{
					using (Pen pen = new Pen (GetTabItemFrameColor (null, true, m_tabStrip.DockAlignment)))
					{
						m_graphics.DrawLine (pen, start, finish);
					}
				}
			}
		}

		#endregion
	}
}
