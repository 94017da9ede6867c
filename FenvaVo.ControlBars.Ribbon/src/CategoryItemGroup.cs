/*
 * Lays out one ribbon group's toolbar buttons, either stacked in columns of up to three or in
 * wrapped rows, and keeps each button's position in the parent CategoryItem's flat ItemCollection
 * matched to its order in the group. Changing Bounds, the collapse state or a design-time property
 * runs AdjustLayout, which places the buttons and then recomputes the group's own size. Handlers
 * on the item collection copy adds and removes into the parent. Wrap points are recorded by
 * InitWrapPoints, after InitComplete or CopyTo, so that RestoreWrapPoints can put them back later.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using FenvaVo.ControlBars;
using FenvaVo.ControlBars.Design;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars.Ribbon
{
	/// <summary>
	/// Defines the group of commands inside the category
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	[Designer(typeof(CategoryItemGroupDesigner))]
	public class CategoryItemGroup : System.ComponentModel.Component
	{
		/// <summary>
		/// Chooses the layout branch in AdjustLayout; ByRow also enables wrap-point recording and
		/// restoring.
		/// </summary>
		private ItemAlignment m_itemAlignment;
		/// <summary>
		/// Buttons as added by the user or designer; its add and remove events are copied into the
		/// parent's ItemCollection.
		/// </summary>
		private CollectionWithEvents m_items;
		/// <summary>
		/// Holds elements only, without disposing them on Clear; whenever it is non-empty, Items
		/// returns it instead of m_items.
		/// </summary>
		private CollectionWithEvents m_arrangedItems;
		private CategoryItem m_parentCategoryItem;
		private Rectangle m_bounds;
		/// <summary>
		/// Re-entrancy guard, since setting button bounds inside AdjustLayout can fire events that
		/// lead back into it.
		/// </summary>
		private bool m_insideAdjustLayout = false;
		/// <summary>
		/// Number of entries of m_arrayWrapElements that RestoreWrapPoints re-applies.
		/// </summary>
		private int m_originalWrapCount = 0;
		/// <summary>
		/// Buttons that had Wrap set when InitWrapPoints last found at least one, in item order.
		/// </summary>
		private ToolbarButton[] m_arrayWrapElements = null;
		private readonly Stack m_collapsedArrays = new Stack();
		/// <summary>
		/// Drawn by OnDraw in design mode in the left 15x15 hot spot that GetGroupArea reports as
		/// LeftHotSpot.
		/// </summary>
		private Bitmap m_designHotSpot;
		private Bitmap m_designHotSpotMenu;

		/// <summary>
		/// Constructor
		/// </summary>
		public CategoryItemGroup(CategoryItem parentItem) : base()
		{
			// If any setup step throws, the partly built component is disposed before the
			// exception is rethrown.
			try
			{
				m_parentCategoryItem = parentItem;
				m_items = new CollectionWithEvents();
				m_items.CollectionChanged += new CollectionChangedHandler(this.OnItemCollectionChanged);
				m_items.ItemPropertyChanged += new PropertyChangedHandler(this.OnItemPropertyChanged);

				// Events stay forced on until InitComplete clears this flag.
				m_items.ForceEvents = true;

				// Both constructors start in column layout; a caller or CopyTo can switch to ByRow
				// afterwards.
				Alignment = ItemAlignment.ByColumn;

				m_arrangedItems = new CollectionWithEvents();
				m_arrangedItems.DisposeElementsOnClear = false;				
				m_arrangedItems.ItemPropertyChanged += new PropertyChangedHandler(this.OnItemPropertyChanged);
			}
			catch
			{
				Dispose(true);
				throw;
			}
		}
		/// <summary>
		/// Constructor
		/// </summary>
		public CategoryItemGroup() : base()
		{
			try
			{
				m_items = new CollectionWithEvents();
				m_items.CollectionChanged += new CollectionChangedHandler(this.OnItemCollectionChanged);
				m_items.ItemPropertyChanged += new PropertyChangedHandler(this.OnItemPropertyChanged);
				m_items.ForceEvents = true;

				m_arrangedItems = new CollectionWithEvents();
				m_arrangedItems.DisposeElementsOnClear = false;
				m_arrangedItems.ItemPropertyChanged += new PropertyChangedHandler(this.OnItemPropertyChanged);

				Alignment = ItemAlignment.ByColumn;
			}
			catch
			{
				Dispose(true);
				throw;
			}
		}

		/// <summary>
		/// The collection of ToolbarButtons in the group
		/// </summary>
		[Editor(typeof(DORVANEXToolbarButtonCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CollectionWithEvents Items
		{
			get
			{
				// The arranged list takes priority while it has elements; SetCollapsedState clears
				// it to fall back to the original order.
				if (0 == m_arrangedItems.Count)
				{
					return m_items;
				}
				else
				{
					return m_arrangedItems;
				}
			}
		}

		/// <summary>
		/// Alignment of the elements
		/// </summary>
		public ItemAlignment Alignment						
		{
			get { return m_itemAlignment; }
			set { m_itemAlignment = value; }
		}

		/// <summary>
		/// Parent CategoryItem of this group
		/// </summary>
		[Browsable(false)]
		public CategoryItem CategoryItemParent
		{
			get { return m_parentCategoryItem; }
			set { m_parentCategoryItem = value; }
		}

		/// <summary>
		/// The Bounds of the group
		/// </summary>
		public Rectangle Bounds
		{
			get { return m_bounds; }
			set
			{
				// Equal bounds return early so repeated assignments do not re-run the layout.
				if (value == m_bounds)
				{
					return;
				}

				m_bounds = value;
				AdjustLayout();
			}
		}

		/// <summary>
		/// Gets the number of wrap elements (lines-1)
		/// </summary>
		public int WrapCount
		{
			get
			{
				int result = 0;

				// Every item is treated as a ToolbarButton; the result is the number of line
				// breaks, so the row count is this plus one.
				int count = Items.Count;
				for (int a = 0; a < count; a++)
				{
					if ((Items[a] as ToolbarButton).Wrap)
					{
						result++;
					}
				}

				return result;
			}
		}

		/// <summary>
		/// Design-time hotspot for moving the group
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Bitmap DesignHotSpot 
		{ 
			get { return m_designHotSpot; }
			set { m_designHotSpot = value; }
		}
		/// <summary>
		/// Design-time hotspot for getting the desing-time menu
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Bitmap DesignHotSpotMenu 
		{ 
			get { return m_designHotSpotMenu; }
			set { m_designHotSpotMenu = value; }
		}
		#region Public Methods
		/// <summary>
		/// Adjusts the layout of the elements
		/// </summary>
		public virtual void AdjustLayout()
		{
			// No layout without a parent, whose ItemCollection is needed, or while a layout is
			// already running.
			if (m_parentCategoryItem == null || m_insideAdjustLayout)
			{
				return;
			}

			m_insideAdjustLayout = true;
			Items.DisableEvents = true;
			m_parentCategoryItem.ItemCollection.DisableEvents = true;

			int width = m_bounds.Left;
			int row;
			// Full caption-button height; a button at least this tall fills a whole column in
			// ByColumn mode.
			int height = CalcHeight();
			
			//---------------------
			// Recalc client areas:
			//---------------------
			if (Alignment == ItemAlignment.ByColumn)
			{
				bool prevGalleryWasOn = false;

				row = 0;
				int count = Items.Count;
				if (0 < count)
				{
					do
					{
						ToolbarButton b = Items[row] as ToolbarButton;

						Rectangle buttonRect;

						Size newSize = b.OnSmartCalcSize(b.CollapseState);

						ToolbarGalleryButton bGallery = b as ToolbarGalleryButton;
						// A gallery counts as inline when its Gallery mode is None and it is not
						// in popup mode; padding goes before the first of a run of inline
						// galleries.
						bool galleryOn = (bGallery != null && bGallery.Gallery.Mode == FenvaVo.Controls.Shared.GalleryMode.None
						                  && !bGallery.PopupMode);
						if (galleryOn && !prevGalleryWasOn)
						{
							width += ToolbarButtonGroup.GroupPadding;
							prevGalleryWasOn = true;
						}
						else
						{
							prevGalleryWasOn = false;
						}

						// Set default size and position
						buttonRect = new Rectangle(width, m_bounds.Top, newSize.Width, newSize.Height);
						b.Bounds = buttonRect;
						const int BUTTONS_IN_COLUMN = 3;
						// A full-height button, or an inline gallery collapsed to TextOnly, takes
						// its own column, and an inline gallery also gets padding after it.
						if (newSize.Height >= height || (galleryOn && bGallery.CollapseState == 
										ToolbarButtonCollapseState.TextOnly) )
						{
							width += newSize.Width;

							if (galleryOn)
							{
								width += ToolbarButtonGroup.GroupPadding;
							}
						}
						else
						{
							// Look forward for a button
							int tmpMaxWidth = b.Bounds.Width;
							// Next free y in the column; shorter buttons stack downward from the
							// group top.
							int tmpHeight = m_bounds.Top + newSize.Height;

							// At most three buttons share a column, counting the current one, and
							// never past the end of the list.
							int maxButtonNumToWalkFor = Math.Min(row + BUTTONS_IN_COLUMN, Items.Count);
							int button2 = row + 1;
							if (button2 < maxButtonNumToWalkFor)
							{
								do
								{
									ToolbarButton b1 = 
										(Items[button2] as ToolbarButton);

									Size newSize1 = b1.OnSmartCalcSize(b1.CollapseState);
									// A full-height button stops the stack and is left for the
									// next pass of the outer loop to place in its own column.
									if (newSize1.Height == height)
									{
										break;
									}

									Rectangle newRect1 = new Rectangle(width, tmpHeight, newSize1.Width, newSize1.Height);
									b1.Bounds = newRect1;

									tmpMaxWidth = Math.Max(newSize1.Width, tmpMaxWidth);
									tmpHeight = newSize1.Height + tmpHeight;
									button2++;
								} while (button2 < maxButtonNumToWalkFor);
							}

							// Moves row to the last stacked button so the outer increment
							// continues after it. Example: height 66 and three 22-high buttons
							// give y offsets 0, 22 and 44, and the column is as wide as the
							// widest.
							row = button2 - 1;
							width = tmpMaxWidth + width;
						}

						row++;
					} while (row < Items.Count);
				}
			}
			else if (Alignment == ItemAlignment.ByRow)
			{
				int numOfWraps = this.WrapCount;
				numOfWraps++;
				
				// Each row gets a third of the group height, and the spare height is split evenly
				// into gaps above, between and below the rows. Example: height 66 and one wrap
				// give two rows of 22 and gaps of (66-44)/3=7, so the rows sit at Top+7 and
				// Top+36.
				int heightOfLine = height / 3;
				int intervalBetweenLines = (height - heightOfLine * numOfWraps) / (1 + numOfWraps);

				bool prevWasGroup = false;
				int top = 0;
				int count2 = Items.Count;
				if (0 < count2)
				{
					int dY = intervalBetweenLines;
					int dH = 0;
					do
					{
						ToolbarButton b = Items[top] as ToolbarButton;

						// Row layout has no TextOnly form, so such buttons are forced, with their
						// maximum allowed state, down to NoTextNoImage.
						if (b.CollapseState == ToolbarButtonCollapseState.TextOnly)
						{
							b.MaxAllowedCollapseState = ToolbarButtonCollapseState.NoTextNoImage;
							b.CollapseState = ToolbarButtonCollapseState.NoTextNoImage;
						}

						Size newSize = b.OnSmartCalcSize(b.CollapseState);
						int y = m_bounds.Top + dY + dH;

						// keep a gap between indipendent buttons
						int dXGap = 0;
						// GroupPadding separates a ToolbarButtonGroup from its neighbours on both
						// sides, but never at the start of a row.
						if( b is ToolbarButtonGroup )
						{
							if( width != m_bounds.Left )
							{
								dXGap = ToolbarButtonGroup.GroupPadding;
							}
							prevWasGroup = true;
						}
						else if( prevWasGroup && width != m_bounds.Left )
						{
							dXGap = ToolbarButtonGroup.GroupPadding;
							prevWasGroup = false;
						}
						else
						{
							prevWasGroup = false;
						}

						Rectangle theButtonRel = new Rectangle(dXGap + width, y, newSize.Width, newSize.Height);
						b.Bounds = theButtonRel;

						width = newSize.Width + dXGap + width;
						// A wrapping button ends its row: the next button moves down one gap and
						// one row height and starts again at the left edge.
						if (b.Wrap)
						{
							dY = intervalBetweenLines + dY;
							dH = heightOfLine + dH;
							width = m_bounds.Left;
						}
						top++;
					} while (top < Items.Count);
				}
			}
			
			//-------------------------
			// Recalculate groups size:
			//-------------------------
			var maxWidth = -32767;
			var count3 = Items.Count;
			for(int i = 0; i < count3; i++ )
			{
				ToolbarButton tmpButton = Items[i] as ToolbarButton;
				Rectangle bounds = tmpButton.Bounds;
				if (bounds.Right < maxWidth)
				{
					continue;
				}

				Rectangle bounds1 = tmpButton.Bounds;
				maxWidth = bounds1.Right;
				if (!(tmpButton is ToolbarButtonGroup))
				{
					continue;
				}

				maxWidth = ToolbarButtonGroup.GroupPadding + maxWidth;
			}

			m_parentCategoryItem.ItemCollection.DisableEvents = false;

			// Width spans from the left edge to that rightmost edge; height is always the
			// caption-button height.
			m_bounds.Width = maxWidth - m_bounds.Left;
			m_bounds.Height = height;

			// happens when the group has no items, set the size to the caption button 
			if (Items.Count == 0)
			{
				CommandObjectParams par = new CommandObjectParams(true, true, 
					VisualManager.GetInstance().VisualData.GetTextHeight());

				Size size = GlobalVisualSettings.GetButtonSize(par);
				m_bounds.Size = size;
			}

			Items.DisableEvents = false;
			m_insideAdjustLayout = false;
		}

		/// <summary>
		/// Sets the collapse state of the child elements
		/// </summary>
		public void SetCollapsedState(ToolbarButtonCollapseState state)
		{
			// In column mode every button gets the state directly; in row mode only a TextOnly
			// request outside design mode changes anything.
			if (Alignment == ItemAlignment.ByColumn)
			{
				Items.DisableEvents = true;

				int count = Items.Count;
				for (int i = 0; i < count; i++)
				{
					(Items[i] as ToolbarButton).CollapseState = state;
				}

				Items.DisableEvents = false;
			}
			else
			{
				if (state == ToolbarButtonCollapseState.TextOnly && !GlobalSettings.DesignMode)
				{
					// Clearing the arranged list makes Items return m_items again, whose recorded
					// wrap points are then restored.
					m_arrangedItems.Clear();
					RestoreWrapPoints();
				}
			}

			AdjustLayout();
		}

		/// <summary>
		/// Gets the group area for the point
		/// </summary>
		public GroupClickArea GetGroupArea(Point point)
		{
			// Two 15x15 hot spots sit just below the group, at Left and at Left+16, matching where
			// OnDraw paints the design bitmaps.
			Rectangle hotSpotLeftRect = new Rectangle(m_bounds.Left, m_bounds.Bottom, 15, 15);
			if (hotSpotLeftRect.Contains(point))
			{
				return GroupClickArea.LeftHotSpot;
			}

			var dX = m_bounds.Left + 16;
			Rectangle hotSpotRect = new Rectangle(dX, m_bounds.Bottom, 15, 15);
			if (hotSpotRect.Contains(point))
			{
				return GroupClickArea.RightHotSpot;
			}

			// The group body itself is hit-tested only when it is empty, so clicks on a non-empty
			// group fall through to its buttons.
			if (Items.Count == 0)
			{
				if (m_bounds.Contains(point))
				{
					return GroupClickArea.Group;
				}
			}

			return GroupClickArea.None;
		}

		/// <summary>
		/// Draws the group and its visuals
		/// </summary>
		public virtual void OnDraw(Graphics grph)
		{
			if (DesignMode)
			{
				VisualizationDefBase visData = new VisualizationDefBase(grph, m_bounds, this);
				VisualManager.GetInstance().OnDrawDesignGroupSelection(visData);

				Rectangle hotGroupSpotRect = new Rectangle(m_bounds.Left, m_bounds.Bottom, 15, 15);
				grph.DrawImage(m_designHotSpot, hotGroupSpotRect);

				var dX = m_bounds.Left + 16;

				Rectangle hotMenu = new Rectangle(dX, m_bounds.Bottom, 15, 15);
				grph.DrawImage(m_designHotSpotMenu, hotMenu);
			}
		}
		/// <summary>
		/// Copies the group to the target group
		/// </summary>
		public virtual void CopyTo(CategoryItemGroup targetGroup)
		{
			// Clones come from m_items, the original order, not from an arranged list.
			ToolbarButton tst;
			int i = 0;
			if (0 < m_items.Count)
			{
				do
				{
					ToolbarButton b = m_items[i] as ToolbarButton;

					tst = b.Clone() as ToolbarButton;

					// When wrap points were recorded, a clone wraps only if its source was one of
					// them, not by its current Wrap flag.
					if (m_arrayWrapElements != null)
					{
						tst.Wrap = Array.IndexOf(m_arrayWrapElements, b) != -1;
					}

					tst.ParentCommandBar = targetGroup.CategoryItemParent;
					tst.Visible = true;
					// Adding to the target fires its collection handler, which inserts the clone
					// into the target parent's ItemCollection.
					targetGroup.Items.Add(tst);

					// A gallery clone leaves popup mode when its source was not initialized in
					// popup mode.
					if (tst is ToolbarGalleryButton && 
						((ToolbarGalleryButton)b).IsInitInPopupMode() == false)
					{
						(tst as ToolbarGalleryButton).PopupMode = false;
					}

					i++;

				} while (i < m_items.Count);
			}

			// Alignment must be copied before InitWrapPoints, which records wrap points only in
			// ByRow mode.
			targetGroup.Alignment = this.Alignment;
			targetGroup.InitWrapPoints();
		}
		/// <summary>
		/// Calculates the height of the caption button
		/// </summary>
		public virtual int CalcHeight()
		{
			// Uses the same parameters as the empty-group size in AdjustLayout, so both agree on
			// the caption-button height.
			CommandObjectParams par = new CommandObjectParams(true, true, 
				VisualManager.GetInstance().VisualData.GetTextHeight());

			Size size = GlobalVisualSettings.GetButtonSize(par);

			int height = size.Height;

			return height;
		}
		/// <summary>
		/// Called when initialization of the control is done
		/// </summary>
		public void InitComplete()
		{
			// From here on the item collection no longer forces its events.
			Items.ForceEvents = false;
			InitWrapPoints();
		}
		/// <summary>
		/// Initializes the wrap point
		/// </summary>
		public void InitWrapPoints()
		{
			if (this.Alignment == ItemAlignment.ByRow)
			{
				// Records the current wrap points as the originals. When there are none, the count
				// becomes zero and the previous array is left as it was.
				int count = this.WrapCount;
				m_originalWrapCount = count;

				if (count > 0)
				{
					m_arrayWrapElements = new ToolbarButton[count];
					
					int i = 0;					
					int j = 0;
					int total = Items.Count;
					if (0 < total)
					{
						do
						{
							ToolbarButton b = Items[i] as ToolbarButton;
							if (( b != null ) && b.Wrap)
							{
								m_arrayWrapElements[j] = b;
								j++;
							}

							i++;
						}
						while (i < total);
					}
				}
			}
		}
		/// <summary>
		/// Restores the initial wrap points
		/// </summary>
		public void RestoreWrapPoints()
		{
			// Clears every Wrap flag in m_items, then sets it again on the first
			// m_originalWrapCount recorded buttons, with events off so the changes do not reach
			// the handlers.
			m_items.DisableEvents = true;

			var total1 = m_items.Count;
			for (int i = 0; i < total1; i++)
			{
				(m_items[i] as ToolbarButton).Wrap = false;
			}

			int i1 = 0;
			if (0 < m_originalWrapCount)
			{
				do
				{
					m_arrayWrapElements[i1].Wrap = true;
					i1++;
				}
				while (i1 < m_originalWrapCount);
			}

			m_items.DisableEvents = false;
		}
		/// <summary>
		/// Resets the text size
		/// </summary>
		public virtual void ResetTextSize()
		{
			// Forwards ResetTextSize to each button in the original collection.
			int total = m_items.Count;
			if (0 < total)
			{
				int i = 0;
				do
				{
					(m_items[i] as ToolbarButton).ResetTextSize();

					i++;
				}
				while (i < total);
			}
		}
		/// <summary>
		/// Aligns the edit sections inside the commands
		/// </summary>
		public void AlignElements(object alignBy)
		{
			// Aligns the column holding alignBy, meaning focusable buttons with the same Left; row
			// layout and other senders are ignored.
			if (Alignment != ItemAlignment.ByRow)
			{
				ToolbarFocusableButton focusedButton = alignBy as ToolbarFocusableButton;
				if (focusedButton == null)
				{
					return;
				}

				Items.DisableEvents = true;

				int count = Items.Count;
				for (int i = 0; i < count; i++)
				{
					// First pass: each other button in the column gets its text-to-control spacing
					// from the focused button's width. Only the spacing changes here, not the
					// bounds.
					ToolbarFocusableButton tmpButtonFoc1 = Items[i] as ToolbarFocusableButton;
					if ((tmpButtonFoc1 != focusedButton) && (tmpButtonFoc1 != null) && tmpButtonFoc1.Bounds.Left == focusedButton.Bounds.Left)
					{
						Rectangle newBounds = tmpButtonFoc1.Bounds;
						newBounds.Width = focusedButton.Bounds.Width;
						int extraSpacing = newBounds.Width - tmpButtonFoc1.GetLeftPartWidth();
						tmpButtonFoc1.ExtraTextToControlSpacing = extraSpacing - tmpButtonFoc1.GetExtraWidth();
					}
				}

				int maxWidth = 0;
				ToolbarFocusableButton maxBtn = null;
				int count2 = Items.Count;
				for (int i2 = 0; i2 < count2; i2++)
				{
					ToolbarFocusableButton tmpButtonFoc2 = Items[i2] as ToolbarFocusableButton;
					if ((tmpButtonFoc2 != null) && (tmpButtonFoc2.Bounds.Left == focusedButton.Bounds.Left))
					{
						Rectangle bounds = tmpButtonFoc2.Bounds;
						// The strict comparison keeps the first button on ties as the widest in
						// the column.
						if (bounds.Width > maxWidth)
						{
							Rectangle bounds2 = tmpButtonFoc2.Bounds;
							maxWidth = bounds2.Width;
							maxBtn = tmpButtonFoc2;
						}
					}
				}

				if (maxBtn != null)
				{
					int count3 = Items.Count;
					for (int i3 = 0; i3 < count3; i3++)
					{
						ToolbarFocusableButton tmpButtonFoc3 = Items[i3] as ToolbarFocusableButton;
						if ((tmpButtonFoc3 != maxBtn) && (tmpButtonFoc3 != null) && tmpButtonFoc3.Bounds.Left == maxBtn.Bounds.Left)
						{
							Rectangle newBounds = tmpButtonFoc3.Bounds;
							// Final pass widens the other buttons in the column to the widest one.
							// Example: width 120, left part 50 and extra width 10 give a spacing
							// of 60.
							newBounds.Width = maxWidth;
							tmpButtonFoc3.Bounds = newBounds;
							int extraSpacing = newBounds.Width - tmpButtonFoc3.GetLeftPartWidth();
							tmpButtonFoc3.ExtraTextToControlSpacing = extraSpacing - tmpButtonFoc3.GetExtraWidth();
						}
					}
				}

				Items.DisableEvents = false;

				// Spacing and widths changed, so the group is laid out again.
				AdjustLayout();
			}
		}

		#endregion

		#region Event Handlers
		private void OnItemCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			if (e.Action == CollectionChangeAction.Add)
			{
				// In design mode an element already in the parent came from a cut and paste; the
				// parent is only re-stretched and not inserted twice.
				if (GlobalSettings.DesignMode && m_parentCategoryItem.ItemCollection.Contains(e.Element))
				{
					// can happen if the element is cut from one place and pasted to another.
					m_parentCategoryItem.Stretch(-1, true, true);
					return;
				}

				int pos = Items.IndexOf(e.Element);
				// A group's first item goes right after the last item of the nearest earlier
				// non-empty group, or is appended when there is none.
				if (Items.Count == 1)
				{
					if (m_parentCategoryItem.ItemGroups.Count > 1)
					{
						int prevGroupIndex = m_parentCategoryItem.ItemGroups.IndexOf(this);
						CategoryItemGroup prevGroup = null;
						while (prevGroupIndex >= 1 && prevGroup == null)
						{
							CategoryItemGroup tmpItemGroup = m_parentCategoryItem.ItemGroups[prevGroupIndex - 1] as CategoryItemGroup;
							if (tmpItemGroup.Items.Count != 0)
							{
								prevGroup = tmpItemGroup;
							}
							else
							{
								prevGroupIndex--;
							}
						}

						if (prevGroup != null)
						{
							object tmpItem = prevGroup.Items[prevGroup.Items.Count - 1];
							var tmpInd = m_parentCategoryItem.ItemCollection.IndexOf(tmpItem);
							m_parentCategoryItem.ItemCollection.Insert(tmpInd + 1, e.Element);
						}
						else
						{
							m_parentCategoryItem.ItemCollection.Add(e.Element);
						}
					}
					else if (m_parentCategoryItem.ItemGroups.Count <= 1)
					{
						m_parentCategoryItem.ItemCollection.Add(e.Element);
					}
				}
				else if (pos > 0)
				{
					// Any later item is inserted just after its predecessor in this group, keeping
					// the parent's order in step with the group's.
					object tmpItem = Items[pos - 1];
					var tmpInd = m_parentCategoryItem.ItemCollection.IndexOf(tmpItem);
					m_parentCategoryItem.ItemCollection.Insert(tmpInd + 1, e.Element);
				}
				else if (pos == 0)
				{
					// A new first item goes just before the item it displaced, now at index 1.
					var tmpItem = Items[1];
					var tmpInd = m_parentCategoryItem.ItemCollection.IndexOf(tmpItem);
					m_parentCategoryItem.ItemCollection.Insert(tmpInd, e.Element);
				}
			}
			else if (e.Action == CollectionChangeAction.Remove)
			{
				// Removal is skipped once the parent is disposed.
				if (!m_parentCategoryItem.IsDisposed)
				{
					m_parentCategoryItem.ItemCollection.Remove(e.Element);
				}
			}
			else if (e.Action == CollectionChangeAction.Refresh)
			{
				// A refresh is handled by the parent re-syncing all group items.
				m_parentCategoryItem.SyncGroupItems();
			}

			if (DesignMode)
			{
				m_parentCategoryItem.Stretch(-1, true, true);
			}
		}

		private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Property changes are handled only at design time.
			if (!GlobalSettings.DesignMode)
			{
				return;
			}

			switch (e.PropertyName)
			{
				// Changes that alter a button's size re-run the layout and realign the sender's
				// column.
				case "ComboEditWidth":
				case "Text":
				case "HiColorImage":
					AdjustLayout();
					AlignElements(sender);
					break;
				// Highlight and press changes are ignored.
				case "Highlighted":
				case "Pressed":
					break;
				default:
					// Any other property re-stretches the parent and then lays out and repaints
					// its CategoryPanel, with item events off meanwhile.
					CategoryItem parentItem = m_parentCategoryItem;
					if (parentItem != null && !parentItem.IsDisposed)
					{
						Items.DisableEvents = true;
						m_parentCategoryItem.Stretch(-1, true, true);
						CategoryPanel parentCP = m_parentCategoryItem.Parent as CategoryPanel;
						if (parentCP != null)
						{
							parentCP.AdjustLayout();
							parentCP.Refresh();
						}
						Items.DisableEvents = false;
					}
					break;
			}

		}
		#endregion

		/// <summary>
		/// Layouts the elements so that they will fit inside the given width
		/// </summary>
		/// <returns>true if we've managed to fit elements, false if some words are greater than specified width</returns>
		private bool ArrangeItemsByLine(int width, ArrayList arrangedItems, ArrayList wrapButtons, ArrayList lineLenght)
		{
			// Only the first two lists are cleared; line lengths are appended to whatever
			// lineLenght already holds.
			arrangedItems.Clear();
			wrapButtons.Clear();

			int sum = 0;

			ToolbarButton b;
			// After clearing, this holds only for an empty group, which counts as fitting.
			if (arrangedItems.Count == m_items.Count)
			{
				return true;
			}

			while (true)
			{
				int count = m_items.Count;
				ToolbarButton lastButton = null;
				bool adding = false;
				// Greedy fill: each pass walks the unplaced buttons in order and takes any that
				// still fit, so a later short button can fill the gap left by a long one. Example:
				// width 100 and widths 60, 50, 30 give rows [60, 30] of length 90 and [50] of
				// length 50.
				for (int i = 0; i < count; i++)
				{
					b = m_items[i] as ToolbarButton;
					if (!arrangedItems.Contains(b))
					{
						Rectangle bounds = b.Bounds;
						if (bounds.Width + sum <= width)
						{
							arrangedItems.Add(b);

							var bounds1 = b.Bounds;
							sum = bounds1.Width + sum;
							lastButton = b;
							adding = true;
						}
					}
				}

				// Each row's last button becomes its wrap point and its total width is recorded.
				wrapButtons.Add(lastButton);
				lineLenght.Add(sum);
				sum = 0;

				if (adding)
				{
					if (arrangedItems.Count == m_items.Count)
						break;
					else
						continue;
				}

				// A pass that places nothing means some button is wider than the width, so the
				// layout fails.
				return false;
			}

			// The final row does not wrap, so its wrap point is dropped.
			if (wrapButtons.Count > 0)
				wrapButtons.RemoveAt(wrapButtons.Count - 1);

			return true;
		}
	}
}
