/*
 * A gallery control that lays out, paints and drives by keyboard a grid of color swatches for a
 * ColorGalleryButton, which it reaches through its Tag. AdjustLayout walks ItemCollection once. It
 * treats items whose DataIndex is -1 as group captions and the rest as swatches, and places them
 * row by row using the three spacing fields. It then sizes the scroll bar and ScrollMaxOffset from
 * the summed height. OnDraw paints the base gallery and, unless the button is in simple mode, adds
 * swatch outlines, the selection mark and the highlighted item. OnKeyDown moves the highlight and
 * sends Enter through OnExecuteCommand, which also handles vertical-mode scroll buttons and checks
 * the clicked item.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel.Design;
using System.Drawing.Text;
using FenvaVo.Controls.Shared;
using FenvaVo.Visualization;
using FenvaVo.Shared;

namespace FenvaVo.ControlBars
{
	[System.ComponentModel.ToolboxItem(false)]
	public class ColorGalleryControl : GalleryControl
	{
		/// <summary>
		/// Horizontal gap added after each swatch in a row; it is also used for small vertical
		/// shifts in simple mode.
		/// </summary>
		int nitemsSpacing;
		/// <summary>
		/// Margin added before each horizontal-mode swatch, and added to y around some caption
		/// groups.
		/// </summary>
		int m_internalMargin;
		/// <summary>
		/// Extra vertical space added when a caption-less civGroup2 item is reached.
		/// </summary>
		int m_inheritColorsOffset;

		/// <summary>
		/// Constructor
		/// </summary>
		public ColorGalleryControl(): base()
		{
			nitemsSpacing = 1;
			m_internalMargin = 3;
			m_inheritColorsOffset = 5;
		
            // Timed scrolling starts off; OnExecuteCommand handles scroll buttons only while this
            // timer is disabled.
            this.ScrollTimer.Enabled = false;

			if (GlobalSettings.DesignMode)
			{
				// At design time the scroll bar cannot be operated.
				ScrollBarControl.Enabled = false;
			}		
		}

		/// <summary>
		/// Distance from one swatch to the next in a row, as the layout steps them.
		/// </summary>
		internal override int ItemStep
		{
			// With a 13-pixel swatch this is 13 + 1 + 3 = 17, the same distance AdjustLayout moves
			// x in horizontal mode: the margin before the swatch, then the width plus the spacing
			// after it.
			get { return m_galleryItemSize.Width + nitemsSpacing + m_internalMargin; }
		}

		/// <summary>
		/// Get mode of the parent button are simple or not
		/// </summary>
		public bool IsSimpleMode
		{
			get
			{
				// Returns false whenever Tag is not a ColorGalleryButton, including when it is
				// null.
				if(this.Tag is FenvaVo.ControlBars.ColorGalleryButton)
				{
					bool lret;
					ColorGalleryButton colorBtn = (ColorGalleryButton)(this.Tag as ColorGalleryButton);
					lret = colorBtn.IsSimpleMode;

					return lret;
				}

				return false;
			}
		}

		protected override void OnKeyDown(
			System.Windows.Forms.KeyEventArgs e)
		{
			e.Handled = false;

			// Keys are handled only inside a PopupMenuBar outside design mode; otherwise Handled
			// stays false and the key passes on.
			if (this.Parent is FenvaVo.ControlBars.PopupMenuBar
				&& GlobalSettings.DesignMode == false)
			{
				// parentCP is null when the parent is not a CommandPanel, which makes bLeftRight
				// true below.
				CommandPanel parentCP = this.Parent as CommandPanel;
                // Records whether something was highlighted before the move, so a move that clears
                // the highlight can be told apart from one that started with none.
                bool b_hlgtObjNotNull = (HighlightedObject != null);

				bool bDownUp = 
					(e.KeyCode == System.Windows.Forms.Keys.Down
					|| e.KeyCode == System.Windows.Forms.Keys.Up);
				
				// bLeftRight is false only for Up or Down in a parent panel that has items, where
				// the key may leave the gallery for that panel. In every other case it is true and
				// the arrow is always marked handled.
				bool bLeftRight = !(parentCP != null 
					&& parentCP.ItemCollection.Count > 0
					&& bDownUp);
				
				this.InitiatedByKeyboard = true;
				
				switch(e.KeyCode)
				{
				case System.Windows.Forms.Keys.Right:
				case System.Windows.Forms.Keys.Down:
					// In menu mode Right is left unhandled and the method returns at once.
					if (e.KeyCode == System.Windows.Forms.Keys.Right
						&& IsMenuMode)
					{
						e.Handled = false;
						return;
					}

					if (
                        this.HighlightNextCommandObject(true, bLeftRight, bDownUp) 
                        || bLeftRight)
					{
						e.Handled = true;
					}

					// When nothing was or is highlighted here and the parent panel has no
					// highlight either, the first item is highlighted so the first arrow press
					// enters the gallery.
					if (e.Handled == false 
						&& HighlightedObject == null 
						&& b_hlgtObjNotNull == false 
						&& ItemCollection.Count > 0
						&& parentCP != null 
						&& parentCP.HighlightedObject == null)
					{
						e.Handled = true;
						HighlightFirstLastCommandObject(true);						
					}

					// Up or Down that moves past the end clears the highlight. Leaving Handled
					// false lets the parent panel move on to its next object.
					if (bLeftRight == false && HighlightedObject == null && b_hlgtObjNotNull)
					{
						//Handled event to change command panel
						e.Handled = false;
	
						break;
					}

					EnsureVisible(HighlightedObject);
					break;
				
				case System.Windows.Forms.Keys.Left:
				case System.Windows.Forms.Keys.Up:
					if (e.KeyCode == System.Windows.Forms.Keys.Left
						&& IsMenuMode)
					{
						e.Handled = false;
						return;
					}

					if (
                        this.HighlightNextCommandObject(false, bLeftRight, bDownUp) 
                        || bLeftRight)
					{
						e.Handled = true;
					}

					// Mirror of the Down case: with nothing highlighted anywhere, the last item is
					// highlighted and scrolled into view.
					if (e.Handled == false 
						&& HighlightedObject == null && 
						b_hlgtObjNotNull == false 
						&& ItemCollection.Count>0
						&& parentCP != null 
						&& parentCP.HighlightedObject == null )
					{
						e.Handled = true;
						HighlightFirstLastCommandObject(false);
						EnsureVisible(HighlightedObject);
					}

					if (bLeftRight == false 
						&& HighlightedObject == null 
						&& b_hlgtObjNotNull)
					{
						//Handled event to change command panel
						e.Handled = false;

						break;
					}

					EnsureVisible(HighlightedObject);
					break;
				
				// Enter checks the highlighted item and executes it with its own ID; with nothing
				// highlighted the key passes on.
				case System.Windows.Forms.Keys.Enter:
					if( HighlightedObject != null )
					{
						e.Handled = true;

						SetCheckedObject(HighlightedObject);	

						OnExecuteCommand(
							new ExecuteCommandEventArgs(
							this, 
							HighlightedObject, 
							HighlightedObject.ID));
					}
					else
					{
						e.Handled = false;
					}

					break;

				default:
					break;
				}

				this.InitiatedByKeyboard = false;
			}
		}

		/// <summary>
		/// Re-adjust item layout
		/// </summary>
        public override void AdjustLayout()
		{
			// A hidden gallery keeps its previous layout and scroll settings.
			if (Hidden)
			{
				return;
			}
			 
			// For Auto Layout...
			int y = 0;					// y position for horizontal gallery item layout
			int x = 0;					// x position for horizontal gallery item layout
			int ilength = 0;		// visible item length in each row...
			bool bNewTerm = false;	// indicate a new group item
			int imageHeight = 0;	// image item height in menu mode

			m_totalHeight = 0;

			int itemsWidth = 0;

			// show/hide scroll bar
			if (Mode == GalleryMode.Horizontal && ShowScrollBar)
			{
				m_scrollBar.Visible = true;
			}
			else
			{
				m_scrollBar.Visible = false;
			}

			// Step1: Calculate 'scroll buttons' layout
			if (Mode == GalleryMode.Vertical)
			{
				Rectangle rectClient;

				if (IsComponentMode)
				{
					rectClient = this.Bounds;
				}
				else
				{
					rectClient = base.ClientRectangle;
				}

				int top = rectClient.Top;

				// Total scroll size
				m_totalScrollButtonSize = new Size(0, 0);

				for(int i = 0; i < m_scrollButtons.Count; ++ i)
				{
					CommandButton btn = m_scrollButtons[i] as CommandButton;
					btn.Visible = Mode == GalleryMode.Vertical;

					Size sz = GetScrollButtonSize(btn.InternalImageID);

                    btn.Bounds = new Rectangle(
                        rectClient.Right - sz.Width,
                        top,
                        sz.Width,
                        sz.Height);

                    top += sz.Height;

                    m_totalScrollButtonSize.Width = sz.Width;

                    m_totalScrollButtonSize.Height
						+= sz.Height;
				}
			}

			// Step2: Calculate 'gallery items' layout
			Rectangle rectWhole;
			Rectangle rect;

			if (IsComponentMode)
			{
				rectWhole = this.Bounds;
			}
			else
			{
				rectWhole = base.ClientRectangle;
			}

			// First get all other gallery items visible...
			rect = base.InternalClientRect;
			
			if (Mode == GalleryMode.Vertical)
            {
                // Swatches are kept clear of the scroll-button column.
                rect.Width = rect.Width - m_totalScrollButtonSize.Width;
            }

			// Vertical mode starts at m_topMargin, other modes at the inner rectangle's offset
			// inside the whole one. Subtracting ScrollOffset moves all items up, so rows scrolled
			// out of view get negative y.
			int nTop = 
				(Mode == GalleryMode.Vertical) ? 
				m_topMargin : (rect.Y - rectWhole.Y);

			x = rect.X;
			y =  (nTop - ScrollOffset) + rectWhole.Y;
            
            int currentRow = 0;		// items placed in the current row
    
			itemsWidth = 0;
			m_totalHeight = 0;
			ilength = 0;
				
			if (Mode == GalleryMode.Vertical)
            {
                x = x + 2;
                y = y + 3;
            }

			// Menu mode lays the items out as a single full-width column. The first pass finds the
			// widest item (never narrower than rect.Width), the tallest image item and the caption
			// height. The second pass stacks the items using those shared sizes.
			if (IsMenuMode)
			{
				int nCaptionHeight = 0;

				if (ItemCollection.Count > 0)
				{
					for(int i=0; i < ItemCollection.Count; ++ i)
					{
						GalleryCommandObject gallery = ItemCollection[i] as GalleryCommandObject;
                        Size sz = gallery.OnCalculateSize(m_galleryItemSize);
						
						itemsWidth = System.Math.Max(itemsWidth, sz.Width);
						itemsWidth = System.Math.Max(itemsWidth, rect.Width);

						if (gallery.DataIndex != -1)
						{
							imageHeight = System.Math.Max(imageHeight, sz.Height);
							continue;
						}

                        if (sz.Height != 0)
						{
							nCaptionHeight = System.Math.Max(nCaptionHeight, sz.Height);
                            continue;
						}

						// A caption item with zero height resets the caption height gathered so
						// far.
						nCaptionHeight = 0;
					}

					if (nCaptionHeight > 0)
					{
						// The caption height is padded by CaptionHeightAdditionalMargin above and
						// below.
						nCaptionHeight = (GalleryControl.CaptionHeightAdditionalMargin * 2) + nCaptionHeight;
					}
				}

				for(int i=0; i < ItemCollection.Count; ++ i)
				{
					GalleryCommandObject gallery = ItemCollection[i] as GalleryCommandObject;

					Size szGallery;
					if (gallery.DataIndex == -1)
					{
						szGallery = new Size(
							itemsWidth, 
							nCaptionHeight);
					}
					else
					{
						szGallery = new Size(
							itemsWidth,
							imageHeight);
					}

					gallery.Bounds = new Rectangle(
						x,
						y,
						szGallery.Width,
						szGallery.Height);

					m_totalHeight += szGallery.Height;
					
					y += szGallery.Height;

					//set image size...
					if (gallery.DisplayImage != null)
					{
						Size imageSize = gallery.DisplayImage.Size;
						// ImageSize ends as the size of the last item that has a DisplayImage.
						ImageSize = imageSize;
					}
				}
			}
            else
			{
				// Grid layout: captions start new blocks and swatches flow left to right, wrapping
				// when a row is full.
				for(int i=0; i < ItemCollection.Count; ++ i)
				{
					GalleryCommandObject gallery = ItemCollection[i] as GalleryCommandObject;

					if (gallery.DataIndex == -1)
					{
						if (Mode != GalleryMode.Vertical)
						{
							// Captions with text become full-width bands whose height follows the
							// measured group name. Caption items without text stay hidden and only
							// shift y or start a row for the group that follows.
							if (!(gallery.DisplayText == null ||
								gallery.DisplayText.Length == 0))
							{
								if (gallery.RelatedGroup.GroupIndex == (int)ColorGalleryButton.ColorItemGroups.civGroup3
									|| gallery.RelatedGroup.GroupIndex == (int)ColorGalleryButton.ColorItemGroups.civGroup4
									|| gallery.RelatedGroup.GroupIndex == (int)ColorGalleryButton.ColorItemGroups.civGroup6)
								{
									y = m_internalMargin + y;
								}

								gallery.Visible = true;

								//reset ymargin
								if (i > 0)
								{
									y = m_galleryItemSize.Height + y;
									bNewTerm = true;
								}
								Size captionSize = TextRenderer.MeasureText(gallery.RelatedGroup.GroupName, VisualManager.GetInstance().VisualData.FontRegular);
								
								gallery.Bounds = new Rectangle(rect.X, y, rect.Width, GalleryCommandObject.GroupNameTextMargin + captionSize.Height + 1);

								// one more item...
								m_totalHeight += gallery.Bounds.Height;
							
								y += gallery.Bounds.Height;

								if (gallery.RelatedGroup.GroupIndex == (int)ColorGalleryButton.ColorItemGroups.civGroup1
									|| gallery.RelatedGroup.GroupIndex == (int)ColorGalleryButton.ColorItemGroups.civGroup3
									|| gallery.RelatedGroup.GroupIndex == (int)ColorGalleryButton.ColorItemGroups.civGroup4
									|| gallery.RelatedGroup.GroupIndex == (int)ColorGalleryButton.ColorItemGroups.civGroup5)
								{
									y = m_internalMargin + y;
								}

								currentRow = 0;
								ilength = 0;
								x = rect.X;
							}
							else
							{
								gallery.Visible = false;

                                //Colors not adjacent to the one colors row 
								if(gallery.RelatedGroup.GroupIndex == (int)ColorGalleryButton.ColorItemGroups.civGroup2)
									y = m_inheritColorsOffset + y;

							    // civGroup5 starts a fresh row when the Tag button has a no-fill
							    // button and at least one recent color.
							    if(gallery.RelatedGroup.GroupIndex == (int)ColorGalleryButton.ColorItemGroups.civGroup5)
								{
									ColorGalleryButton cgbLocal = (this.Tag as ColorGalleryButton);
									if (cgbLocal != null
										&& cgbLocal.HasNoFillButton
										&& cgbLocal.m_recentColors.Count > 0)
									{
										y = m_galleryItemSize.Height + y;
										x = rect.X;
										ilength = 0;
										currentRow = 0;
									}
								}

								if(gallery.RelatedGroup.GroupIndex == (int)ColorGalleryButton.ColorItemGroups.civGroup6
									&& this.IsSimpleMode)
								{
									y = nitemsSpacing * 2 + y;
								}
							}
						}
					}
					else
					{
						if (bNewTerm)
						{
							bNewTerm = false;
							// reset ymargin
							m_totalHeight = m_galleryItemSize.Height + m_totalHeight;
						}

						// A row wraps when the next swatch plus its margin would exceed the inner
						// width (not checked when the width is 0), or when MaxWidth swatches are
						// in the row and AutoSize is off. Example: at 17 pixels per swatch in a
						// 120-pixel row, the seventh swatch fits (16 + 102 = 118) and the eighth
						// wraps (16 + 119 = 135).
						if ((m_galleryItemSize.Width + m_internalMargin + ilength > rect.Width && rect.Width >0)
							|| (currentRow >= MaxWidth && AutoSize == false)) 
						{
							//recalculate the Y-margin for next line
							x = rect.X;
							if (Mode == GalleryMode.Vertical)
							{
								x = rect.X + 2;
							}

							y = m_galleryItemSize.Height + y;

							//reset x length to the end
							ilength = 0;
							currentRow = 0;

							// reset ymargin
							m_totalHeight = m_galleryItemSize.Height + m_totalHeight;		

							if (IsSimpleMode)
							{
								y = m_itemMargin + m_internalMargin + y;
							}		
						}

						if (Mode == GalleryMode.Vertical)
						{
							// In vertical mode, civGroup0 and civGroup5 swatches get no new bounds
							// and do not advance. The others are packed with no margin or spacing.
							if (gallery.RelatedGroup.GroupIndex != (int)ColorGalleryButton.ColorItemGroups.civGroup0
								&& gallery.RelatedGroup.GroupIndex != (int)ColorGalleryButton.ColorItemGroups.civGroup5)
							{
								gallery.Bounds= new Rectangle(x, y, m_galleryItemSize.Width, m_galleryItemSize.Height);										
								x = m_galleryItemSize.Width + x;
								ilength = m_galleryItemSize.Width + ilength;
							
								currentRow++;
							}
						}
						else
						{
							x = m_internalMargin + x;
							gallery.Bounds = new Rectangle(x, y, m_galleryItemSize.Width, m_galleryItemSize.Height);

							// A civGroup0 group with one entry becomes a band 25 pixels tall
							// spanning the client width at y 0. y and m_totalHeight grow by 25
							// minus the swatch height, and x and ilength advance by the client
							// width.
							if (gallery.RelatedGroup.GroupTextCollection.Count == 1
								&& gallery.RelatedGroup.GroupIndex == (int)ColorGalleryButton.ColorItemGroups.civGroup0) 
							{
								x = x - m_internalMargin;
								y = 25 - m_galleryItemSize.Height + y;

								if (IsSimpleMode)
								{
									y = nitemsSpacing * -4 + y;
								}

								gallery.Bounds = new Rectangle(x, 0, base.ClientRectangle.Width, 25);
								x = base.ClientRectangle.Width + x;
								ilength = base.ClientRectangle.Width + ilength;
								m_totalHeight = 25 - m_galleryItemSize.Height + m_totalHeight;
							}
							else if (gallery.RelatedGroup.GroupTextCollection.Count == 1
								&& gallery.RelatedGroup.GroupIndex == (int)ColorGalleryButton.ColorItemGroups.civGroup5)
							{
								// A single civGroup5 entry gets empty bounds only when the Tag
								// button exists and has no no-fill button. Otherwise it becomes a
								// full-width band 25 pixels tall at the current y.
								ColorGalleryButton colorButton = this.Tag as ColorGalleryButton;
								if (colorButton != null && colorButton.HasNoFillButton == false)
								{
									gallery.Bounds = new Rectangle(x, y, 0, 0);
								}
								else
								{
									x = x - m_internalMargin;

									if (IsSimpleMode == false)
									{
										y = m_internalMargin + y;
									}
									else
									{
										y = y - nitemsSpacing;
									}

									gallery.Bounds = new Rectangle(x, y, base.ClientRectangle.Width, 25);
									x = base.ClientRectangle.Width + x;
									ilength = base.ClientRectangle.Width + ilength;
									m_totalHeight = 24 - m_galleryItemSize.Height + m_totalHeight;
								}
							}
							else
							{
								// Ordinary swatch: x steps by width plus spacing after the margin
								// already added, and ilength grows by the full step.
								x = m_galleryItemSize.Width + nitemsSpacing + x;
								ilength = nitemsSpacing + (m_internalMargin + m_galleryItemSize.Width) + ilength;	
							}

							currentRow++;
						}
					}
				}
			}

			// Rows are counted only when they wrap, so horizontal grid mode adds the height of the
			// last row here.
			if (IsMenuMode == false && Mode != GalleryMode.Vertical)
			{
				m_totalHeight = m_galleryItemSize.Height + m_totalHeight;
			}

			// configure Scroll Bar for the consideration of scrolling...
			m_scrollBar.Minimum = 0;
			
			// Scrolling is enabled only when the content is taller than the inner rectangle. One
			// page is the inner height, and one small step is half a swatch height, or the tallest
			// image height in menu mode.
			if (m_totalHeight > rect.Height)
			{
				m_scrollBar.Enabled = true;
				m_scrollBar.Maximum = m_totalHeight;
				m_scrollBar.LargeChange = System.Math.Max(1, rect.Height);

				if (IsMenuMode)
				{
					m_scrollBar.SmallChange = System.Math.Max(1, imageHeight);
				}
				else
				{
					m_scrollBar.SmallChange = System.Math.Min(m_scrollBar.Maximum + 1, m_galleryItemSize.Height / 2);
				}

				if (Mode == GalleryMode.Vertical)
				{
					if (IsComponentMode)
					{
						rectWhole = this.Bounds;
					}
					else
					{
						rectWhole = base.ClientRectangle;
					}

					// Example: a 60-pixel area with 20-pixel swatches holds 3 rows, so nHeight is
					// 40 and 200 pixels of content give ScrollMaxOffset 160. When no full row
					// fits, ScrollMaxOffset keeps its previous value.
					m_totalItemsOnPage = 
						rectWhole.Height / m_galleryItemSize.Height;

					if (m_totalItemsOnPage > 0)
					{
						// Gallery Items Height that is only displayed on the screen
						int nHeight = m_galleryItemSize.Height * (m_totalItemsOnPage - 1);

						// Total size of Gallery Items that is NOT displayed on the screen
						// In case of this, it means size that should be hidden on the screen
						ScrollMaxOffset = m_totalHeight - nHeight;
					}
				}
				else
				{
					ScrollMaxOffset = m_totalHeight - rect.Height;
                }
			}
			else
			{
				m_scrollBar.Maximum = 0;
				m_scrollBar.Enabled = false;
				ScrollMaxOffset = 0;
			}

			// set scroll button action flags
			bool canScrollUp = ScrollOffset > 0;
			(m_scrollButtons[0] as CommandObject).Enabled = canScrollUp;

			bool canScrollDown = ScrollOffset != ScrollMaxOffset;
			(m_scrollButtons[1] as CommandObject).Enabled = canScrollDown;
		}

		/// <summary>
		/// Draw
		/// </summary>
		public override void OnDraw(
			Graphics grph, 
			Rectangle rect)
		{
			base.OnDraw(grph, rect);

			// The extra outlines are drawn only in horizontal mode and are skipped in simple mode.
			if (Mode != GalleryMode.Vertical)
            {
				ColorGalleryButton cgBtn = this.Tag as ColorGalleryButton;
				if (cgBtn != null
					&& cgBtn.IsSimpleMode)
				{
					return;
				}

				int icountMinMax = 0;

                for(int i = 0; i < ItemCollection.Count; i ++)
				{
					GalleryCommandObject gallery = ItemCollection[i] as GalleryCommandObject;

					if (Mode == GalleryMode.Vertical && gallery.DataIndex == -1)
					{
						continue;
					}

					// Only swatches of groups with more than 10 entries are outlined. The first
					// ten such swatches in the collection each get a gray frame five swatch
					// heights tall, starting at that swatch. Later ones only get the selection
					// mark.
					if (gallery.RelatedGroup.GroupTextCollection.Count > 10
						&& gallery.DataIndex != -1)
					{
						bool bSelectedItem;
						ColorGalleryButton cgb = this.Tag as ColorGalleryButton;

						if(gallery == cgb.SelectedObject)
						  bSelectedItem = true;
						else
						  bSelectedItem = false;

						if (icountMinMax > 9)
						{
							if (bSelectedItem)
							{
								Rectangle rectSelectObj = gallery.Bounds;
								DrawSelectedObject(grph, rectSelectObj);
							}
							continue;
						}

						Rectangle rectOutline = gallery.Bounds;
						rectOutline.Height =
							gallery.Bounds.Height * 5;
						rectOutline.Height = rectOutline.Height - 1;
						rectOutline.Width = rectOutline.Width - 1;
						Color backUpCol = Color.FromArgb(197,197,197);

						grph.DrawRectangle(new Pen(backUpCol), rectOutline);

						icountMinMax++;

						if (bSelectedItem)
						{
							Rectangle rectSelextObj1 = gallery.Bounds;
							DrawSelectedObject(grph, rectSelextObj1);
						}
					}
				}

				// draw the object highlighted...
				if (HighlightedObject != null)
				{
					GalleryCommandObject gallery = 
						(GalleryCommandObject) HighlightedObject;

					Rectangle rectHighlighted = 
                        gallery.Bounds;

					gallery.OnDraw(grph, rectHighlighted);

					return;
				}
            }
		}

		/// <summary>
		/// when the gallery item is clicked
		/// </summary>
		/// <param name="e"></param>
		protected override void OnExecuteCommand(
			ExecuteCommandEventArgs e)
		{
			// In vertical mode with no timed scroll running, a scroll button scrolls by whole
			// rows: a 65-pixel area with 20-pixel swatches gives 3 rows, so 60 pixels, with 30 as
			// the second argument. Scrolling up needs ScrollOffset above 0, and the black down
			// arrow opens the menu and clears the button's pressed and highlighted state.
			if (Mode == GalleryMode.Vertical)
			{
				// handle the event of click of scroll buttons
				if ((ScrollTimer.Enabled == false) 
					&& (m_galleryItemSize.Height > 0))
				{
					int nTotalRow;

					Rectangle rect = InternalClientRect;
					nTotalRow = rect.Height / m_galleryItemSize.Height;

					int nCount = nTotalRow * m_galleryItemSize.Height;

                    // scroll the whole gallery items...
                    CommandButton clickedBtn = e.CommandObject as CommandButton;

					if ((clickedBtn.InternalImageID) == IMAGES_IDS.idScrollUp
						&& ScrollOffset > 0)
					{
						ScrollCommandPanel(-nCount, nCount/2);

						return;
					}
					else		
					if ((clickedBtn.InternalImageID) == IMAGES_IDS.idScrollDown)
					{
						ScrollCommandPanel(nCount, nCount/2);

						return;
					}
					else if ((clickedBtn.InternalImageID) == IMAGES_IDS.idDownArrowBlack)
					{
						OnClickMenuButton(new System.EventArgs());
						clickedBtn.Pressed = false;
						clickedBtn.Highlighted = false;

						return;
					}
                }
			}

			CommandButton gallery = e.CommandObject as CommandButton;

			// Items with ID -1 are not tracked. For any other item, the previous button is
			// unchecked and the clicked one is checked when CheckSelectedItem is true. Every path
			// that reaches the end calls the base handler.
			if (gallery.ID != -1)
			{
				if ((m_lastSelectedButton != null) 
					&& (gallery != null) && (CheckSelectedItem == true))
				{
					m_lastSelectedButton.Checked = false;
				
				}

				m_lastSelectedButton = gallery;
			
				if (CheckSelectedItem == true)
				{
					CommandButton cBtn = m_lastSelectedButton;
					
					if (cBtn != null)
					{
					   cBtn.Checked = true;
					}
				}
			}

			base.OnExecuteCommand(e);
		}

		/// <summary>
		/// Draws a two-line frame inside rect: shrinking width and height by 1 keeps the outer line
		/// within the bounds, and the inner line is inset one pixel.
		/// </summary>
		public virtual void DrawHighlightedObject(Graphics grph, Rectangle rect)
		{					
			Rectangle rectObj = rect;			
			rectObj.Width = rectObj.Width - 1;
			rectObj.Height = rectObj.Height - 1;

			Color insideBorder;
			Color outsideBorder = Color.FromArgb(242,148,54);
			
			grph.DrawRectangle(new Pen(outsideBorder), rectObj);

			insideBorder = Color.FromArgb(255,226,148);

			rectObj.Inflate(-1,-1);
			grph.DrawRectangle(new Pen(insideBorder), rectObj);
		}

		/// <summary>
		/// Same two-line frame as DrawHighlightedObject but with another outer color; OnDraw uses
		/// it to mark the selected swatch.
		/// </summary>
		public virtual void DrawSelectedObject(Graphics grph, Rectangle rect)
		{					
			Rectangle rectObj = rect;			
			rectObj.Width = rectObj.Width - 1;
			rectObj.Height = rectObj.Height - 1;

			Color insideBorder;
			Color outsideBorder = Color.FromArgb(239,72,16);

			grph.DrawRectangle(new Pen(outsideBorder), rectObj);

			insideBorder = Color.FromArgb(255,226,148);

			rectObj.Inflate(-1,-1);
			grph.DrawRectangle(new Pen(insideBorder), rectObj);
		}
	}
}
