using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using FenvaVo.Shared;

namespace FenvaVo.Visualization
{
		/// <summary>
		/// VisualManager2007 class manages the user interface like toolbars and controls
		/// </summary>
		public partial class VisualManager2007 : VisualManager2003
		{
			#region ToolBars

			/// <summary>
			/// Draws the toolbar scroll button.
			/// </summary>
			/// <param name="vd"><see cref="FenvaVo.Visualization.DrawButtonDef"/> instance that holds all of parameters</param>
			public override void OnDrawToolboxScrollButton(DrawButtonDef vd)
			{
				// Every override first checks CanDrawImage(); when it is false the 2003 base look
				// is drawn and none of the skin renderers below are touched.
				if (!CanDrawImage())
				{
					base.OnDrawToolboxScrollButton(vd);
				}
				else
				{
					// Without the page-button image, a three-color gradient keyed to press and
					// hover is drawn instead; the 3D edge below is drawn in both cases.
					if (CtrlOutlookPageBtn.IsValid)
					{
						// Frames: 0 normal, 1 hover, 2 pressed away from the pointer, 3 pressed
						// under the pointer.
						int nState = 0;
						if (vd.Pressed)
						{
							nState = 2;
							if (vd.Highlighted)
								nState = 3;
						}
						else if (vd.Highlighted)
							nState = 1;
						CtrlOutlookPageBtn.Draw( vd.Graphics, vd.RectArea, nState );
					}
					else
					{
						using (DrawManager dm = new DrawManager( vd.Graphics ))
						{
							if (vd.Pressed)
								dm.FillGradient( vd.RectArea, ColorHighlightDnGradientDark, ColorHighlightDnGradientLight, true );
							else if (vd.Highlighted)
								dm.FillGradient( vd.RectArea, ColorHighlightGradientDark, ColorHighlightGradientLight, true );
							else
								dm.FillGradient( vd.RectArea, ColorToolBarGradientDark, ColorToolBarGradientLight, true);
						}
					}

					using (DrawManager dm = new DrawManager( vd.Graphics ))
						dm.Draw3dRect( vd.RectArea, m_visualData.ClrBtnHilite, ColorToolBarBottomLine );

					// Keeps this object alive until every draw call above has finished.
					GC.KeepAlive( this );
				}
			}

			#endregion

			#region Controls

			/// <summary>
			/// Called by framework before the radio/check button is drawn.
			/// </summary>
			/// <param name="vd"><see cref="FenvaVo.Visualization.DrawButtonDef"/> instance that holds all of parameters</param>
			public override void OnDrawCheckBox(DrawButtonDef vd)
			{
				if (!CanDrawImage())
				{
					base.OnDrawCheckBox(vd);
				}
				else
				{
                    // Check frames: 0 to 3 unchecked (normal, hover, pressed, disabled), 4 to 7 checked
                    // (normal, hover, pressed, disabled).
                    int nState = 0;

                    if (!vd.Checked)
                    {
                        if (vd.IsDisabled)
                            nState = 3;
                        else if (vd.Pressed)
                            nState = 2;
                        else if (vd.Highlighted)
                            nState = 1;
                    }
                    else
                    {
                        if (vd.IsDisabled)
                            nState = 7;
                        else if (vd.Pressed)
                            nState = 6;
                        else if (vd.Highlighted)
                            nState = 5;
                        else
                            nState = 4;
                    }

                    Rectangle sizeImage = CtrlRibbonBtnCheck.Params.RectImage;

                    // The check image keeps its natural size and is centered in the area; odd
                    // leftovers round toward the top left: a 13-wide image in a 20-wide area
                    // starts 3 pixels in.
                    Rectangle rectImage = new Rectangle( vd.RectArea.Left + (vd.RectArea.Width - sizeImage.Width) / 2,
                        vd.RectArea.Top + (vd.RectArea.Height - sizeImage.Height) / 2, sizeImage.Width, sizeImage.Height);

                    CtrlRibbonBtnCheck.Draw(vd.Graphics, rectImage, nState);

					GC.KeepAlive( this );
				}
			}

			#endregion

			#region Methods

			/// <summary>
			/// Set the office 2007 blue, black silver or aqua style for the visual manager
			/// </summary>
			/// <param name="style">Office 2007 style, one element in enumeration</param>
			public virtual void Set2007Style(Office2007Style style)
			{
				m_Office2007Style = style;
			}
			#endregion

			#region Ribbon

			/// <summary>
			/// Gives the visual manager the opportunity to fill the split button
			/// </summary>
			/// <param name="vd"><see cref="FenvaVo.Visualization.DrawButtonDef"/> instance that holds all of parameters</param>
			public override void OnFillSplitButton(DrawButtonDef vd)
			{
				if (!CanDrawImage())
				{
					base.OnFillSplitButton(vd);
					return;
				}

				// A split button with no hover, press, drop-down or check gets no background, so
				// the bar shows through.
				if (!vd.Pressed && !vd.Highlighted && !vd.IsDroppedDown && !vd.Checked)
				{
					return;
				}

				// Draw under the split items
				Rectangle rectMain = vd.RectArea;
				Rectangle rect = vd.ArrowBounds;
				Rectangle rectMiddle = rectMain;

				// In large mode the arrow sits under the main part and takes height from it;
				// otherwise it sits at the right and takes width.
				if (vd.LargeMode)
				{
					rectMiddle.Height -= rect.Height;
				}
				else
				{
					rectMiddle.Width -= rect.Width;
				}

				int nStateV = -1;
				int nStateH = -1;

				// Each half has its own frame index; -1 leaves that half undrawn. The checked
				// block below overrides these values for checked buttons.
				if (vd.IsDroppedDown)
				{
					nStateH = 2;
					nStateV = 5;	// Dn
				}
				else if (vd.Pressed)
				{
					if (vd.ArrowPressed)
					{	// LBtn down on arrow
						if (vd.MouseOverArrow)
						{
							nStateH = 1;
						}
						else
						{
							nStateH = 4;
						}

						nStateV = 5;
					}
					else
					{	// LBtn down on button
						nStateH = 4;

						if (vd.MouseOverArrow)
						{
							nStateV = 5;
						}
						else
						{
							nStateV = 1;
						}
					}
				}
				else if (vd.Highlighted)
				{
					if (vd.MouseOverArrow)
					{	// Over Arrow
						nStateH = 0;
						nStateV = 5;
					}
					else
					{	// Over Button
						nStateH = 4;
						nStateV = 0;
					}
				}

				// A checked button replaces the frames chosen above, so checked and unchecked
				// buttons can look different in the same hover and press state.
				if (vd.Checked)
				{
					if (!vd.Highlighted && !vd.Pressed && !vd.IsDroppedDown)
					{	// Check
						nStateV = 2;
						nStateH = 2;
					}
					else if (vd.IsDroppedDown)
					{
						nStateV = 5;	// Dn
						nStateH = 2;
					}
					else if (vd.Pressed)
					{
						if (vd.ArrowPressed)
						{	// LBtn down on arrow
							if (vd.MouseOverArrow)
							{
								nStateH = 1;
							}
							else
							{
								nStateH = 2;
							}

							nStateV = 2;
						}
						else if (vd.MouseOverArrow)
						{	// LBtn down on button
							nStateH = 2;
							nStateV = 2;
						}
						else
						{
							nStateH = 4;
							nStateV = 1;
						}
					}
					else if (vd.Highlighted)
					{
						if (vd.MouseOverArrow)
						{	// Over Arrow
							nStateH = 0;
							nStateV = 2;
						}
						else
						{	// Over Button
							nStateH = 4;
							nStateV = 3;
						}
					}
				}

				ControlRenderer RendererV;
				ControlRenderer RendererH;

				if (vd.LargeMode)
				{
					RendererV = CtrlRibbonBtnMenuV_C;
					RendererH = CtrlRibbonBtnMenuV_M;
				}
				else
				{
					RendererV = CtrlRibbonBtnMenuH_C;
					RendererH = CtrlRibbonBtnMenuH_M;
				}

				// Only halves whose index changed from -1 are drawn. An unchecked press only on
				// the main part, for example, sets both halves.
				if (nStateV != -1)
					RendererV.Draw(vd.Graphics, rectMiddle, nStateV);

				if (nStateH != -1)
					RendererH.Draw(vd.Graphics, rect, nStateH);

				GC.KeepAlive( this );
			}

			/// <summary>
			///  Gives the visual manager the opportunity to fill the ribbon group toolbar button
			/// </summary>
			/// <param name="vd"><see cref="FenvaVo.Visualization.DrawButtonDef"/> instance that holds all of parameters</param>
			public override void OnFillGroupButton(DrawButtonDef vd)
			{
				if (!CanDrawImage())
				{
					base.OnFillGroupButton(vd);
					return;
				}

				// An empty ArrowBounds means a plain group button; a non-empty one means it has a
				// drop-down part drawn with its own renderer.
				bool bIsMenuMode = !(vd.ArrowBounds.IsEmpty);
				
				int nState = -1;
				int nStateArrow = -1;

				bool bFirstInGroup = vd.FirstInGroup;
				bool bLastInGroup = vd.LastInGroup;

				ControlRenderer Renderer = null;
				ControlRenderer RendererM = null;

				bool bNotSingle = !bFirstInGroup && !bLastInGroup;
				bool bMiddle = bNotSingle;
				// Group position: single when first and last, middle when neither. bNotSingle has
				// the same value as bMiddle.
				bool bSingle = (bFirstInGroup && bLastInGroup) ? true : false;

				// Draw under the split items
				Rectangle rectMain = vd.RectArea;
				Rectangle rect = vd.ArrowBounds;
				Rectangle rectMiddle = rectMain;
				// The main part loses the arrow width. With no arrow, ArrowBounds is empty and the
				// full width is kept.
				rectMiddle.Width -= rect.Width;

				if (bIsMenuMode)
				{
					if (!vd.Pressed && !vd.Checked && !vd.Highlighted && !vd.IsDroppedDown)
					{
						nState = 0;
						nStateArrow = 0;
					}
					else if (!vd.Checked)
					{
						if (vd.IsDroppedDown)
						{	// Popup is up
							nStateArrow = 3;		// Dn
							nState = 6;
						}
						else if (vd.Pressed)
						{
							if (vd.ArrowPressed)
							{	// LBtn down on arrow
								if (vd.MouseOverArrow)
								{
									nStateArrow = 2;
								}
								else
								{
									nStateArrow = 5;
								}

								nState = 6;
							}
							else
							{	// LBtn down on button
								nStateArrow = 5;
								if (vd.MouseOverArrow)
								{
									nState = 6;
								}
								else
								{
									nState = 2;
								}
							}
						}
						else if (vd.Highlighted)
						{
							if (vd.MouseOverArrow)
							{	// Over Arrow
								nStateArrow = 1;
								nState = 6;
							}
							else
							{	// Over Button
								nStateArrow = 5;
								nState = 1;
							}
						}
					}
					else
					{	// Check
						bool bHighlighted = vd.Highlighted;

						if (!bHighlighted && !vd.Pressed && !vd.IsDroppedDown)
						{	// Check
							nState = 3;
							nStateArrow = 0;
						}
						else if (vd.IsDroppedDown)
						{	// Popup is up
							nState = 6;	// Dn
							nStateArrow = 3;
						}
						else if (vd.Pressed)
						{
							if (vd.ArrowPressed)
							{	// LBtn down on arrow
								if (vd.MouseOverArrow)
								{
									nStateArrow = 2;
								}
								else
								{
									nStateArrow = 0;
								}
								nState = 3;
							}
							else if (vd.MouseOverArrow)
							{	// LBtn down on button
								nStateArrow = 0;
								nState = 3;
							}
							else
							{
								nStateArrow = 5;
								nState = 2;
							}
						}
						else if (bHighlighted)
						{
							if (vd.MouseOverArrow)
							{	// Over Arrow
								nStateArrow = 1;
								nState = 3;
							}
							else
							{	// Over Button
								nStateArrow = 5;
								nState = 4;
							}
						}
					}

					// A single menu-mode button uses the first-in-group body with the
					// last-in-group arrow, so both outer corners come out rounded.
					if (bSingle && bIsMenuMode)
					{
						Renderer = CtrlRibbonBtnGroupMenu_F_C;
						RendererM = CtrlRibbonBtnGroupMenu_L_M;
					}
					else if (bFirstInGroup && bIsMenuMode)
					{
						Renderer = CtrlRibbonBtnGroupMenu_F_C;
						RendererM = CtrlRibbonBtnGroupMenu_F_M;
					}
					else if (bMiddle && bIsMenuMode)
					{
						Renderer = CtrlRibbonBtnGroupMenu_M_C;
						RendererM = CtrlRibbonBtnGroupMenu_M_M;
					}
					else if (bLastInGroup && bIsMenuMode)
					{
						Renderer = CtrlRibbonBtnGroupMenu_L_C;
						RendererM = CtrlRibbonBtnGroupMenu_L_M;
					}
				}
				else
				{
					if (!vd.Pressed && !vd.Checked && !vd.Highlighted && !vd.IsDroppedDown)
					{
						nState = 0;
					}
					else if (vd.IsDroppedDown)
					{
						nState = 3;
					}
					else if (vd.Checked && !vd.Pressed)
					{
						nState = 3;
						if (vd.Highlighted)
							nState = 4;
					}
					else
					{
						if (vd.Pressed)
							nState = 2;
						else if (vd.Highlighted)
							nState = 1;
					}

					if (bSingle)
					{
						Renderer = CtrlRibbonBtnGroup_S;
					}
					else if (bFirstInGroup)
					{
						Renderer = CtrlRibbonBtnGroup_F;
					}
					else if (bMiddle)
					{
						Renderer = CtrlRibbonBtnGroup_M;
					}
					else if (bLastInGroup)
					{
						Renderer = CtrlRibbonBtnGroup_L;
					}
				}

				// With no renderer picked or no state set, nothing is drawn and the button stays
				// transparent.
				if (nState != -1 && Renderer != null)
					Renderer.Draw(vd.Graphics, rectMiddle, nState);

				if (nStateArrow != -1 && RendererM != null)
					RendererM.Draw(vd.Graphics, rect, nStateArrow);

				GC.KeepAlive( this );
			}

			#endregion

			#region Slider control

			/// <summary>
			/// Gets the channel colors Office 2007 
			/// </summary>
			/// <param name="vd"><see cref="FenvaVo.Visualization.TrackBarVisualDef"/> instance that holds all of parameters</param>
			public override void OnDrawTrackBarChannel(TrackBarVisualDef vd)
			{
				if (!CanDrawImage())
				{
					base.OnDrawTrackBarChannel(vd);
				}
				else
				{
					Rectangle	rectChannel = vd.RectArea;

					DrawSeparator( vd.Graphics, rectChannel, PenSeparatorDark, PenSeparator2, true );

					int	c;

					// The second pass draws a 2-pixel strip near the middle, 4 pixels taller than
					// the channel and one pixel higher: a 40-wide channel at Y 10 gives X + 19, Y
					// 7, height + 4.
					c = rectChannel.Width / 2 - 1;
					rectChannel.X += c;
					rectChannel.Width = 2;
					rectChannel.Inflate( 0, 2 );

					c = rectChannel.Y;
					rectChannel.Y = c - 1;

					DrawSeparator( vd.Graphics, rectChannel, PenSeparatorDark, PenSeparator2, false );
				}
			}

			/// <summary>
			/// Draws the thumb of a track bar (slider)
			/// </summary>
			/// <param name="vd"><see cref="FenvaVo.Visualization.TrackBarButtonVisualDef"/> instance that holds all of parameters</param>
			public override void OnDrawTrackBarThumb(TrackBarButtonVisualDef vd)
			{
				if (!CanDrawImage())
				{
					base.OnDrawTrackBarThumb(vd);
				}
				else
				{
					int nState = 0;

					if (vd.Pressed)
						nState = 2;
					else if (vd.Highlighted)
						nState = 1;

					// Draw button
					CtrlTrackBarThumb.FillInterior(vd.Graphics, vd.RectArea, ImageAlignHorz.Center, ImageAlignVert.Center, nState, 255);

					GC.KeepAlive( this );
				}
			}

			/// <summary>
			/// Gives the opportunity to draw the button on track bar (slider)
			/// </summary>
			/// <param name="vd"><see cref="FenvaVo.Visualization.TrackBarButtonVisualDef"/> instance that holds all of parameters</param>
			public override void OnDrawTrackBarButton(TrackBarButtonVisualDef vd)
			{
				if (!CanDrawImage())
				{
					base.OnDrawTrackBarButton(vd);
				}
				else
				{
					ControlRenderer Ctrl = vd.LeftButton ? CtrlTrackBarMinus : CtrlTrackBarPlus;
					int nState = 0;

					// A press with the pointer moved off the button falls back to the normal
					// frame, so only a press under the pointer looks pressed.
					if (vd.Pressed)
					{
						if (vd.Highlighted)
							nState = 2;
					}
					else if (vd.Highlighted)
						nState = 1;

					Rectangle rectBtn = vd.RectArea;

					// Draw button
					Ctrl.FillInterior(vd.Graphics, rectBtn, ImageAlignHorz.Center, ImageAlignVert.Center, nState, 255);

					GC.KeepAlive( this );
				}
			}

			/// <summary>
			/// Gets the track bar colors
			/// </summary>
			/// <param name="vd"><see cref="FenvaVo.Visualization.TrackBarButtonVisualDef"/> instance that holds all of parameters</param>
			public override void GetTrackBarColors(TrackBarButtonVisualDef vd)
			{
				base.GetTrackBarColors(vd);
			}

			#endregion

			#region Caption

			/// <summary>
			/// Called by framework before the caption is drawn
			/// </summary>
			/// <param name="vd"><see cref="FenvaVo.Visualization.NcPaintDef"/> instance that holds all of parameters</param>
			public override void OnDrawRibbonCaption(NcPaintDef vd)
			{
				if (!CanDrawImage())
				{
					base.OnDrawRibbonCaption(vd);
				}
				else
				{
					Rectangle	rectCaption = vd.RectArea;

					// The caption image spans the full window width and reaches up over the top
					// border: with Borders = (4, 8), a 100x30 area at (10, 20) becomes 108x38 at
					// (6, 12).
					rectCaption.Inflate( vd.Borders.Width, 0 );
					rectCaption.Y -= vd.Borders.Height;
					rectCaption.Height += vd.Borders.Height;

					int state = vd.Active ? 0 : 1;

					CtrlMainBorderCaption.Draw( vd.Graphics, rectCaption, state );

					GC.KeepAlive( this );
				}
			}

			#endregion

			#region Main Button

			/// <summary>
			/// Called by framework before the main button is drawn
			/// </summary>
			/// <param name="vd"><see cref="FenvaVo.Visualization.DrawButtonDef"/> instance that holds all of parameters</param>
			public override Color OnFillRibbonMainButton(DrawButtonDef vd)
			{
				if (!CanDrawImage())
				{
					return base.OnFillRibbonMainButton(vd);
				}

				Color color;
				
				if (vd.Highlighted)
				{
					color = ColorMenuTextHighlighted;
				}
				else
				{
					color = vd.IsDisabled ? ColorMenuTextDisabled : ColorMenuText;
				}

				int nState = 0;

				// Any press or open drop-down uses frame 2; otherwise hover picks frame 1.
				if (!vd.Pressed && !vd.IsDroppedDown)
				{
					nState = vd.Highlighted ? 1 : 0;
				}
				else
				{
					nState = 2;
				}

				// Turned off before each draw so the main button is always drawn through this
				// path.
				CtrlRibbonBtnMain.Images.UseSDKDraw = false;
				CtrlRibbonBtnMain.Draw( vd.Graphics, vd.RectArea, nState );

				GC.KeepAlive( this );

				return color;
			}

			/// <summary>
			/// Gives the visual manager an opportunity for render the border of the main button
			/// </summary>
			/// <param name="vd"><see cref="FenvaVo.Visualization.DrawButtonDef"/> instance that holds all of parameters</param>
			public override void OnDrawRibbonMainButtonBorder(DrawButtonDef vd)
			{
				// With skins on, nothing is drawn here, since the main button image includes its
				// border.
				if (!CanDrawImage())
				{
					base.OnDrawRibbonMainButtonBorder(vd);
				}
			}

			#endregion

			#region Panels

			/// <summary>
			/// Gives the visual manager an opportunity for render the main ribbon category panel
			/// </summary>
			/// <param name="vd"><see cref="FenvaVo.Visualization.DrawRibbonCategoryDef"/> instance that holds all of parameters</param>
			public override void OnDrawRibbonCategory(DrawRibbonCategoryDef vd)
			{
				if (!CanDrawImage())
				{
					base.OnDrawRibbonCategory(vd);
					return;
				}

                Rectangle rect;
                if (vd.CategoryColor == RibbonContextCategoryColor.None)
                {
				    rect = vd.RectArea;

				    CtrlRibbonCategoryBack.Draw( vd.Graphics, rect, 0 );
                }
                else
                {
                    // Each context color has its own set of renderers, looked up by that color.
                    ContexCategoryRenderers renderers = ContextCategoryRendererCollection[vd.CategoryColor];

                    rect = vd.RectArea;

                    renderers.CtrlPanelBack.Draw(vd.Graphics, rect, 0);
                }

				GC.KeepAlive( this );
			}

			/// <summary>
			/// Gives the visual manager an opportunity for render the ribbon group caption area on the context ribbon pages
			/// </summary>
			/// <param name="vd"><see cref="FenvaVo.Visualization.DrawRibbonCategoryDef"/> instance that holds all of parameters (also <see cref="DrawRibbonCategoryDef.CategoryColor"/>)</param>
			public override Color OnDrawRibbonContextCategoryGroup(DrawRibbonCategoryDef vd)
			{
				if (!CanDrawImage())
				{
					return base.OnDrawRibbonContextCategoryGroup(vd);
				}

                // An uncolored category draws no caption and uses the plain bar text color.
                if (vd.CategoryColor == RibbonContextCategoryColor.None)
                {
					return m_visualData.ClrBarText;
				}

                ContexCategoryRenderers renderers = ContextCategoryRendererCollection[vd.CategoryColor];

				Rectangle rect = vd.RectArea;

                renderers.CtrlCaption.Draw(vd.Graphics, rect, 0);

				GC.KeepAlive( this );

                return renderers.ColorCaptionText;
			}

			/// <summary>
			/// Gives the visual manager an opportunity to fill the visual item (line separating)
			/// </summary>
			/// <param name="vd"><see cref="FenvaVo.Visualization.VisualizationDefBase"/> instance that holds all of parameters</param>
			public override void OnDrawRibbonContextSeparator(VisualizationDefBase vd)
			{
				if (!CanDrawImage())
				{
					base.OnDrawRibbonContextSeparator(vd);
				}
				else
				{
					Rectangle rect = vd.RectArea;

					CtrlContextSeparator.Draw( vd.Graphics, rect, 0 );
				}
			}

			/// <summary>
			/// Called by framework before the category tab button is drawn
			/// </summary>
			/// <param name="vd"><see cref="FenvaVo.Visualization.DrawRibbonCategoryTabDef"/> instance that holds all of parameters</param>
			/// <returns>Color of caption text</returns>
			public override Color OnDrawRibbonCategoryTab(DrawRibbonCategoryTabDef vd)
			{
				if (!CanDrawImage())
				{
					return base.OnDrawRibbonCategoryTab(vd);
				}

				int nState;
				// A tab shows as selected only while it is the active one and the ribbon body is
				// visible, or while the hidden ribbon has been dropped down from it.
				bool bChecked = vd.Active && (!vd.RibbonHideElements || vd.IsDroppedDown);
				bool bPressed = vd.Pressed;
				// Hover counts as highlight only while the ribbon is not dropped down, so an open
				// popup does not also light its tab.
				bool bDefaultPressed = vd.Highlighted && !vd.IsDroppedDown;
				Rectangle rect = vd.RectArea;
				// The tab is drawn one pixel taller, so it reaches over the line at the bottom of
				// the tab row.
				rect.Height ++;

				int nTruncateRighRatio = 0;

				// Narrowing for the separator happens only if the separator image loaded; without
				// it the ratio stays 0 and neither the shift nor the separator below takes place.
				if (CtrlRibbonCategoryTabSep.IsValid)
				{
					nTruncateRighRatio = vd.TruncateRatio;
					if (nTruncateRighRatio > 0)
					{
						rect.X ++;
						rect.Width --;
					}
				}

				// Tab frames: 0 normal, 1 hover, 2 pressed, 3 selected, 4 selected with hover. The
				// increment below moves 0 to 1 and 3 to 4, or a pressed 1 or 2 up one more.
				nState = bChecked ? 3 : 0;

				if (bPressed)
				{
					if (bDefaultPressed)
						nState = bChecked ? 2 : 1;
				}

				if (bDefaultPressed)
					nState ++;

				ControlRenderer Ctrl = CtrlRibbonCategoryTab;
				Color ColorText = ColorRibbonCategoryText;
				Color ColorTextH = ColorRibbonCategoryTextHighlighted;

                if (vd.CategoryColor != RibbonContextCategoryColor.None)
                {
                    ContexCategoryRenderers renderers = ContextCategoryRendererCollection[vd.CategoryColor];

				    Ctrl = renderers.CtrlTab;
				    ColorText = renderers.ColorTabTextNormal;
				    ColorTextH = renderers.ColorTabTextHighlighted;

				    // A selected, hovered, unpressed context tab always uses frame 4 of the Orange
				    // renderer, whatever its own category color.
				    if (bDefaultPressed && bChecked && !bPressed)
				    {
					    Ctrl = ContextCategoryRendererCollection[RibbonContextCategoryColor.Orange].CtrlTab;
					    nState = 4;
				    }
			    }

				Ctrl.Draw(vd.Graphics, rect, nState);

				if (nTruncateRighRatio > 0)
				{
					Rectangle rectSep = rect;
					// The separator is one pixel wide, starts just past the tab's right edge and
					// is one pixel shorter than the tab.
					rectSep.X = rectSep.Right;
					rectSep.Width = 1;
					rectSep.Height --;
					// The truncate ratio is a percentage turned into alpha and capped at 255: 40
					// gives 40 * 255 / 100 = 102; 150 gives 382 and is held to 255.
					CtrlRibbonCategoryTabSep.Draw(vd.Graphics, rectSep, 0, (byte)(Math.Min(nTruncateRighRatio * 255 / 100, 255)));
				}

				GC.KeepAlive( this );

				return bChecked ?  ColorTextH :  ColorText;
			}

			/// <summary>
			///  Called by framework before the ribbon main panel frame is drawn
			/// </summary>
			/// <param name="vd"><see cref="FenvaVo.Visualization.VisualizationDefBase"/> instance that holds all of parameters</param>
			public override void OnDrawRibbonMainPanelFrame(VisualizationDefBase vd)
			{
				if (!CanDrawImage())
				{
					base.OnDrawRibbonMainPanelFrame(vd);
					return;
				}

                Rectangle rect = vd.RectArea;

                // If the main panel image is missing, the popup border stands in for it.
                if (CtrlRibbonMainPanel.IsValid)
                {
                    CtrlRibbonMainPanel.Draw(vd.Graphics, rect, 0, 255);
                }
                else
                {
				    CtrlPopupBorder.Draw(vd.Graphics, rect, 0, 255);
                }
			}

			/// <summary>
			///  Called by framework before the ribbon main panel border is drawn
			/// </summary>
			/// <param name="vd"><see cref="FenvaVo.Visualization.VisualizationDefBase"/> instance that holds all of parameters</param>
			public override void OnDrawRibbonMainPanelBorder(VisualizationDefBase vd)
			{
				if (!CanDrawImage())
				{
					base.OnDrawRibbonMainPanelBorder(vd);
				}
                else if (CtrlRibbonMainPanelBorder.IsValid)
                {
                    Rectangle rect = vd.RectArea;

                    CtrlRibbonMainPanelBorder.Draw(vd.Graphics, rect, 0, 255);
                }
			}

			/// <summary>
			/// Called by framework to get category text color
			/// </summary>
			/// <param name="vd"><see cref="FenvaVo.Visualization.DrawButtonDef"/> instance that holds all of parameters</param>
			/// <returns>Caption text color</returns>
			public override Color OnDrawRibbonOptionButton(DrawButtonDef vd)
			{
				if (!CanDrawImage())
				{
					return base.OnDrawRibbonOptionButton(vd);
				}

				Color color;
				bool bHighlighted = vd.Highlighted;

				if (bHighlighted)
				{
					color = ColorMenuTextHighlighted;
				}
				else
				{
					color = vd.IsDisabled ? ColorMenuTextDisabled : ColorMenuText;
				}

				int nState;

				nState = 0;
				if (bHighlighted || vd.Pressed)
				{
					nState = 1;
				}

				Rectangle rect = vd.RectArea;

				CtrlRibbonBtnMainPanel.Draw( vd.Graphics, rect, nState, 255 );

				GC.KeepAlive( this );

				return color;
			}

			/// <summary>
			/// Called by framework to get category item color
			/// </summary>
			/// <param name="vd"><see cref="FenvaVo.Visualization.DrawRibbonCategoryItemDef"/> instance that holds all of parameters</param>
			/// <returns>Item text color</returns>
			public override Color OnDrawRibbonCategoryItem(DrawRibbonCategoryItemDef vd)
			{
				if (!CanDrawImage())
				{
					return base.OnDrawRibbonCategoryItem(vd);
				}

				Rectangle rect = vd.RectArea;
                // The panel body stops above the caption strip, so the two images meet without
                // overlap.
                rect.Height -= vd.RectCaption.Height;

                if (vd.IsContext)
                {
                    CtrlContextRibbonPanelBack_T.Draw(vd.Graphics, rect, vd.Highlighted ? 1 : 0, 255);
                    CtrlContextRibbonPanelBack_B.Draw(vd.Graphics, vd.RectCaption, vd.Highlighted ? 1 : 0, 255);
                }
                else
                {
				    CtrlRibbonPanelBack_T.Draw(vd.Graphics, rect, vd.Highlighted ? 1 : 0, 255);
				    CtrlRibbonPanelBack_B.Draw(vd.Graphics, vd.RectCaption, vd.Highlighted ? 1 : 0, 255);
                }

				GC.KeepAlive( this );

				return vd.Highlighted ? ColorRibbonPanelCaptionTextHighlighted : ColorRibbonPanelCaptionText;
			}

			/// <summary>
			/// Gives the visual manager an opportunity to fill the custom popup menu
			/// </summary>
			/// <param name="vd"><see cref="FenvaVo.Visualization.VisualizationDefBase"/> instance that holds all of parameters</param>
			public override void OnDrawRibbonRecentFilesFrame(VisualizationDefBase vd)
			{
				if (!CanDrawImage())
				{
					base.OnDrawRibbonRecentFilesFrame(vd);
				}
				else
				{
                    Rectangle rectMain = vd.RectArea;

					vd.Graphics.FillRectangle(BrushBarBkgnd, rectMain);

					Rectangle rect = vd.RectArea;
					// A 2-pixel separator is drawn along the left edge, one pixel shorter than the
					// frame.
					rect.Width = 2;

					int c = rect.Height - 1;
					rect.Height = c;

					DrawSeparator(vd.Graphics, rect, PenSeparator, PenSeparator2, false);
				}
			}

			#endregion

			#region QAT

			/// <summary>
			/// Draws Quick Access Toolbar background
			/// </summary>
			/// <param name="vd"><see cref="FenvaVo.Visualization.DrawRibbonQATBackDef"/> instance that holds all of parameters</param>
			public override void OnDrawRibbonQATBackground(DrawRibbonQATBackDef vd)
			{
				if (!CanDrawImage())
				{
					base.OnDrawRibbonQATBackground(vd);
					return;
				}

                // With desktop composition on, the caption QAT uses a glass image; the panel QAT
                // looks the same either way.
                if (GlobalUtils.IsCompositionEnabled())
                {
				    if (vd.IsQATAboveRibbon)
				    {
                        int nState = vd.IsActive ? 0 : 1;
					    Rectangle rect = vd.RectArea;

                        CtrlRibbonCaptionQATGlass.Draw(vd.Graphics, rect, nState, 255);
				    }
				    else
				    {
					    Rectangle rect = vd.RectArea;

					    CtrlRibbonPanelQAT.Draw(vd.Graphics, rect, 0, 255);
				    }

				    GC.KeepAlive( this );
                }
                else
                {
				    if (vd.IsQATAboveRibbon)
				    {
					    int nState = vd.IsActive ? 0 : 1;

					    Rectangle  rect = vd.RectArea;

					    CtrlRibbonCaptionQAT.Draw(vd.Graphics, rect, nState, 255);
				    }
				    else
				    {
					    Rectangle rect = vd.RectArea;

					    CtrlRibbonPanelQAT.Draw(vd.Graphics, rect, 0, 255);
				    }
                }
			}

			/// <summary>
			/// Gives the visual manager an opportunity for render the border of floating Quick Access Toolbar
			/// </summary>
			/// <param name="vd"><see cref="FenvaVo.Visualization.VisualizationDefBase"/> instance that holds all of parameters</param>
			public override void OnDrawFloatingQATBorder(VisualizationDefBase vd)
			{
				if (!CanDrawImage())
				{
					base.OnDrawFloatingQATBorder(vd);
				}
				else
				{
					Rectangle rectImage = vd.RectArea;

					CtrlRibbonBorder_QAT.Draw(vd.Graphics, rectImage, 0, 255);

					GC.KeepAlive( this );
				}
			}

			#endregion

			#region Default gallery button

			/// <summary>
			/// Draws the button which shows the drop-down menu when the ribbon gallery buttons can not fit on the ribbon (ribbon gallery becomes collapsed).
			/// </summary>
			/// <param name="vd"><see cref="FenvaVo.Visualization.DrawButtonDef"/> instance that holds all of parameters</param>
			public override void OnDrawDefaultCategoryButton(DrawButtonDef vd)
			{
				if (!CanDrawImage())
				{
					base.OnDrawDefaultCategoryButton(vd);
				}
				else
				{
					int nState = 0;

					if (vd.Highlighted)
					{
						nState = 1;
					}

					// Dropped down wins over hover, since it is checked later.
					if (vd.IsDroppedDown)
					{
						nState = 2;
					}

                   Rectangle rectImage;

                    if (vd.CategoryColor == RibbonContextCategoryColor.None)
                    {
                        rectImage = vd.RectArea;

                        CtrlRibbonBtnDefault.Draw(vd.Graphics, rectImage, nState, 255);
                    }
                    else
                    {
                        ContexCategoryRenderers renderers = ContextCategoryRendererCollection[vd.CategoryColor];

                        rectImage = vd.RectArea;

                        renderers.CtrlDefaultButton.Draw(vd.Graphics, rectImage, nState, 255);
                    }
				}
			}

			#endregion

			#region Ribbon panel launch button

			/// <summary>
			/// Gives the visual manager the opportunity to fill the ribbon panel launch button
			/// </summary>
			/// <param name="vd"><see cref="FenvaVo.Visualization.DrawButtonDef"/> instance that holds all of parameters</param>
			public override void OnDrawRibbonLaunchButton(DrawButtonDef vd)
			{
				if (!CanDrawImage())
				{
					base.OnDrawRibbonLaunchButton(vd);
				}
				else
				{
                    int nState = 0;

                    if (vd.IsDisabled)
                        nState = 3;
                    else if (vd.Pressed)
                        nState = 2;
                    else if (vd.Highlighted)
                        nState = 1;

					// The launch background is drawn only if its image loaded; the icon is always
					// drawn.
					if (CtrlRibbonBtnLaunch.IsValid)
					{
						Rectangle r = vd.RectArea;	// Not need to inflate because the size of the switch button does not depend on groupPadding

						CtrlRibbonBtnLaunch.Draw(vd.Graphics, r, nState);
					}

					Size sizeImage = RibbonBtnLaunchIcon.ImageSize;

                    Rectangle rect = vd.RectArea;
					
					// The icon is centered at its natural size, with odd leftovers rounding toward
					// the top left.
					int y = (rect.Height - sizeImage.Height) / 2;
					int x = (rect.Width - sizeImage.Width) / 2;

					Rectangle rectImage = new Rectangle(rect.Left + x, rect.Top + y, sizeImage.Width, sizeImage.Height);

					RibbonBtnLaunchIcon.Draw(vd.Graphics, nState, rectImage);

					GC.KeepAlive( this );
				}
			}

			#endregion

			#region Ribbon QAT customization

			/// <summary>
			/// Gives the visual manager an opportunity to draw on the QAT the button which shows the ribbon category
			/// </summary>
			/// <param name="vd"><see cref="FenvaVo.Visualization.DrawButtonDef"/> instance that holds all of parameters</param>
			/// <remarks><para>This method will called if user move defaultCategoryButton on Quick Access Toolbar</para>
			/// <para>
			/// Shows the button which displays currently active ribbon category. Clicking on it results 
			/// the framework to show drop-down menu containing all ribbon categories.
			/// drop- down menu is displayed when the ribbon can not fit all categories (collapsed mode)
			/// </para>
			/// </remarks>
			public override void OnDrawDefaultCategoryButtonOnQAT(DrawButtonDef vd)
			{
				if (!CanDrawImage())
				{
					base.OnDrawDefaultCategoryButtonOnQAT(vd);
				}
				else
				{
					int nState = 0;

					// An open drop-down always shows pressed; a press with the pointer off the
					// button shows normal.
					if (vd.IsDroppedDown)
					{
						nState = 2;
					}
					else if (vd.Pressed)
					{
						if (vd.Highlighted)
						{
							nState = 2;
						}
					}
					else if (vd.Highlighted)
					{
						nState = 1;
					}

					Rectangle rectImage = vd.RectArea;

					CtrlRibbonBtnDefaultQAT.Draw(vd.Graphics, rectImage, nState);

					GC.KeepAlive( this );
				}
			}

			#endregion

			#region Status Bar

			/// <summary>
			/// Gives the visual manager an opportunity for render the status bar background
			/// </summary>
			/// <param name="vd"><see cref="FenvaVo.Visualization.DrawRibbonStatusBarDef"/> instance that holds all of parameters</param>
			public override void OnFillRibbonStatusBarBackground(DrawRibbonStatusBarDef vd)
			{
				if (!CanDrawImage())
				{
					base.OnFillRibbonStatusBarBackground(vd);
				}
				else
				{
					Rectangle rect = vd.RectArea;

					// When the border is excluded, the background is widened by the border width
					// on each side and extended down by its height, so it covers the frame edge.
					if (vd.ExcludeBorder)
					{
						rect.Height  += vd.BorderSize.Height;
						rect.Inflate(vd.BorderSize.Width, 0);
					}

					if (vd.IsExtArea)
					{
						int nState = vd.IsActive ? 0 : 1;

						CtrlStatusBarBack_Ext.Draw(vd.Graphics, rect, nState);
					}
					else
					{
						int nState = vd.IsActive ? 0 : 1;

						CtrlStatusBarBack.Draw(vd.Graphics, rect, nState);
					}

					GC.KeepAlive( this );
				}
			}

			/// <summary>
			/// Gives the visual manager an opportunity for render the status bar background which displays inside ribbon frame
			/// </summary>
			/// <param name="vd"><see cref="FenvaVo.Visualization.DrawButtonDef"/> instance that holds all of parameters</param>
			/// <param name="isExtended"></param>
			/// <returns>Caption text color</returns>
			public override Color OnFillRibbonStatusBarPane(DrawButtonDef vd, bool isExtended)
			{
				if (!CanDrawImage())
				{
					return base.OnFillRibbonStatusBarPane(vd, isExtended);
				}

				// Fill the background
				if (vd.Highlighted || vd.Checked || vd.Pressed)
				{
					Rectangle rect = vd.RectArea;

					int nState = 0;

					// Check and press override hover, since they set frame 1 after it.
					if (vd.Highlighted)
					{
						nState = 0;	// normal
					}

					if (vd.Checked || vd.Pressed)
					{
						nState = 1;	// pressed
					}

					CtrlRibbonBtnStatusPane.Draw(vd.Graphics, rect, nState);
				}

				// Only the disabled branch pins this object before returning; the text color for
				// enabled panes is chosen on the next return.
				if (vd.IsDisabled)
				{
					GC.KeepAlive( this );

					return isExtended ? ColorExtendedStatusBarTextDisabled : ColorStatusBarTextDisabled;
				}

				// Disabled panes return above, so this choice only covers enabled panes;
				// highlighted text wins over checked or pressed.
				return vd.Highlighted ? ColorToolBarBtnTextHighlighted : ColorStatusBarText;
			}

			#endregion

			/// <summary>
			///  Called by framework before the ribbon category tab separator is drawn
			/// </summary>
			/// <param name="vd"><see cref="FenvaVo.Visualization.VisualizationDefBase"/> instance that holds all of parameters</param>
			public override void OnDrawRibbonSeparator(VisualizationDefBase vd)
			{
                // This separator ignores CanDrawImage and always uses the image. It is centered
                // horizontally at the image's width and keeps the full height of the area.
                Rectangle rect = vd.RectArea;

                Size sizeImage = RibbonPanelSeparator.ImageSize;
                rect.Width = sizeImage.Width;

                Rectangle rectBounds = vd.RectArea;

                int x = (rectBounds.Width - rect.Width) / 2;
                rect.X += x;

                RibbonPanelSeparator.Draw(vd.Graphics, 0, rect);

				GC.KeepAlive( this );
			}
		}
}
