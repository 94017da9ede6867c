/*
 * Lays out, sizes and paints a button bar that sits above the ribbon, below it, or in a popup,
 * with a customize button that is kept outside the item collection and placed after the last item.
 * GetQATPosition picks the case from the parent: a RibbonControl parent gives above or below from
 * its IsQATAboveRibbon flag, and any other parent gives Popup. Stretch hides items that don't fit
 * a requested width, sets the toolbar size, then calls AdjustLayout. AdjustLayout assigns each
 * item's Bounds left to right and stores the separator rectangles that OnDraw paints.
 * OnInitComplete fills the original-state collection from the ribbon's initial state list, and
 * RemoveNonDefaultCommands compares IDs against it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using FenvaVo.Controls.BackstageView;
using FenvaVo.ControlBars;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars.Ribbon
{
	public class QuickAccessToolbar : Toolbar
	{
		/// <summary>
		/// Unscaled left offset used above the ribbon when there are no items (AdjustLayout,
		/// Stretch), and as the back panel's left edge in OnDraw when the parent is not in the
		/// IsLook2010 look.
		/// </summary>
		protected static int QATBackPanelOffset = 35;

		/// <summary>
		/// Used instead of QATBackPanelOffset when the parent ribbon reports IsLook2010, both for
		/// the left separator in AdjustLayout and for the back panel in OnDraw.
		/// </summary>
		protected static int QATBackPanelOffset2010 = 20;

		protected static int FirstButtonOffset = 49;

		/// <summary>
		/// Gap before the customize button above the ribbon; AdjustLayout skips it in the
		/// IsLook2010 look, but Stretch always counts it.
		/// </summary>
		protected static int CustomizeButtonSpacingTop = 12;

		protected static int CustomizeButtonSpacingBottom = 4;

		protected static int RoundedSideWidth = 10;

		/// <summary>
		/// Serves as the left margin, right margin and top margin in the Popup case, so Stretch
		/// adds it twice to the popup height.
		/// </summary>
		protected static int OffsetWhenFloating = 3;

		/// <summary>
		/// Not a member of ItemCollection, so item loops never size, hide or remove it;
		/// AdjustLayout, OnDraw, hit testing and Dispose each handle it separately.
		/// </summary>
		private readonly QATCustomizeButton m_customizeButton;

		/// <summary>
		/// Set by AdjustLayout only in the IsLook2010 above-ribbon case and read by OnDraw under
		/// the same condition; Empty when no system icon is drawn.
		/// </summary>
		private Rectangle m_rectSeparatorLeft;

		private Rectangle m_rectSeparatorRight;

		public QuickAccessToolbar()
		{
			ObjectName.RibbonQATName = typeof(QuickAccessToolbar).Name;
			// The customize button is linked back to this toolbar as both its parent command bar
			// and RefQAT; the ParentCommandBarManager setter repeats both links.
			m_customizeButton = new QATCustomizeButton();
			((ToolbarButton)m_customizeButton).ParentCommandBar = this;
			m_customizeButton.RefQAT = this;
			// The base customize button is turned off because m_customizeButton takes its place.
			AlwaysContainerMode = true;
			HasCustomizeButton = false;
			CanTrack = false;
		}

		private void DisposeManaged()
		{
		}

		[Browsable(false)]
		public override CommandBarManager ParentCommandBarManager
		{
			get
			{
				return base.ParentCommandBarManager;
			}
			set
			{
				// The base setter runs first, then the customize button is re-linked, so a manager
				// change leaves it pointing at this toolbar.
				base.ParentCommandBarManager = value;
				((ToolbarButton)m_customizeButton).ParentCommandBar = this;
				m_customizeButton.RefQAT = this;
			}
		}

		[Browsable(true)]
		public ToolbarButtonCollection OriginalState
		{
			get
			{
				// Filled by OnInitComplete through GetOriginalState; RemoveNonDefaultCommands and
				// OriginalStateContainsButton treat it as the default command set.
				return m_originalState;
			}
		}

		[Browsable(true)]
		public QATCustomizeButton CustomizeButton
		{
			get
			{
				return m_customizeButton;
			}
		}

		[Browsable(false)]
		public override bool ObjectDisplaysDefaultImage
		{
			get
			{
				bool result = true;
				return result;
			}
		}

		/// <summary>
		/// Only CollapsedCategoryItemButton entries are compared, by Equals against their
		/// RelatedCategoryItem; other items are skipped, and a null item gives false at once.
		/// </summary>
		public bool ContainsCategoryItem(CategoryItem item)
		{
			if ((object)item == null)
			{
				return false;
			}
			for (int i = 0; i < ((CollectionBase)ItemCollection).Count; i++)
			{
				CommandObject commandObject = ItemCollection[i] as CommandObject;
				CollapsedCategoryItemButton collapsedCategoryItemButton = commandObject as CollapsedCategoryItemButton;
				if ((object)collapsedCategoryItemButton != null && item.Equals(collapsedCategoryItemButton.RelatedCategoryItem))
				{
					return true;
				}
			}
			GC.KeepAlive(this);
			return false;
		}

		/// <summary>
		/// Linear search by ID, so RemoveNonDefaultCommands, which calls it once per item, costs
		/// items times original-state count.
		/// </summary>
		public bool OriginalStateContainsButton(int id)
		{
			for (int i = 0; i < ((CollectionBase)OriginalState).Count; i++)
			{
				if (((CommandObject)OriginalState[i]).ID == id)
				{
					return true;
				}
			}
			GC.KeepAlive(this);
			return false;
		}

		public QATPosition GetQATPosition()
		{
			// AboveRibbon and BelowRibbon occur only with a RibbonControl parent; later casts of
			// Parent to RibbonControl in the AboveRibbon case depend on this.
			Control parent = base.Parent;
			RibbonControl ribbonControl = parent as RibbonControl;
			if ((object)ribbonControl != null)
			{
				QATPosition qATPosition;
				if (ribbonControl.IsQATAboveRibbon)
				{
					qATPosition = QATPosition.AboveRibbon;
				}
				else
				{
					qATPosition = QATPosition.BelowRibbon;
				}
				GC.KeepAlive(this);
				return qATPosition;
			}
			GC.KeepAlive(this);
			return QATPosition.Popup;
		}

		public override bool IsAboveRibbon()
		{
			return GetQATPosition() == QATPosition.AboveRibbon;
		}

		public bool IsLook2010()
		{
			// True only for a RibbonControl parent in the IsLook2010 look; any other parent gives
			// false.
			Control parent = base.Parent;
			RibbonControl ribbonControl = parent as RibbonControl;
			if ((object)ribbonControl != null && ribbonControl.IsLook2010)
			{
				GC.KeepAlive(this);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Uses a running x offset that starts at a position-dependent margin, advances past each
		/// visible item, and ends at the customize button; nothing happens when ItemCollection is
		/// null.
		/// </summary>
		public override void AdjustLayout()
		{
			if ((object)ItemCollection != null)
			{
				bool flag = IsLook2010();
				
				int offset;
				
				int y;
				
				switch (GetQATPosition())
				{
				case QATPosition.AboveRibbon:
					// Example without the IsLook2010 look and with items: offset = ScaleX(49) and
					// every item is nudged down by y = 1.
					if (((CollectionBase)ItemCollection).Count == 0)
					{
						offset = GlobalVisualSettings.ScaleX(QATBackPanelOffset);
					}
					else
					{
						offset = GlobalVisualSettings.ScaleX(FirstButtonOffset);
					}
					y = 1;
					// The IsLook2010 look replaces that offset: with a system icon, a left
					// separator 2 px narrower than the separator width starts at ScaleX(20) and
					// items follow it; without one, items start at 0.
					if (IsLook2010())
					{
						if (VisualManager.GetInstance().IsDrawRibbonSystemIcon())
						{
							Size buttonSize = GlobalVisualSettings.GetButtonSize(new CommandObjectParams(true, false, VisualManager.GetInstance().VisualData.GetTextHeight()));
							int width = VisualManager.GetInstance().GetSeparatorWidth(false) - 2;
							offset = GlobalVisualSettings.ScaleX(QATBackPanelOffset2010);
							buttonSize.Width = width;
							Rectangle bounds = base.Bounds;
							Rectangle bounds2 = base.Bounds;
							// Centers the separator vertically, e.g. height 26 and button height
							// 22 give 2, then Top and 1 more are added.
							int top = (bounds2.Height - buttonSize.Height) / 2;
							Rectangle rectSeparatorLeft = new Rectangle(offset, top + bounds.Top + 1, buttonSize.Width, buttonSize.Height);
							m_rectSeparatorLeft = rectSeparatorLeft;
							offset = width + offset;
						}
						else
						{
							m_rectSeparatorLeft = Rectangle.Empty;
							offset = 0;
						}
					}
					break;
				case QATPosition.BelowRibbon:
					offset = 2;
					y = 0;
					break;
				default:
					offset = OffsetWhenFloating;
					y = 0;
					break;
				}
				Rectangle bounds3 = base.Bounds;
				CommandObjectParams commandObjectParams2 = new CommandObjectParams(true, false, VisualManager.GetInstance().VisualData.GetTextHeight());
				Size buttonSize2 = GlobalVisualSettings.GetButtonSize(commandObjectParams2);
				// Collection events stay off for the whole repositioning and are turned back on
				// only after the customize button is placed.
				ItemCollection.DisableEvents = true;
				int i;
				int num;
				for (i = 0; i < ((CollectionBase)ItemCollection).Count; i = num)
				{
					CommandObject commandObject = ItemCollection[i] as CommandObject;
					if (!commandObject.Hidden && commandObject.Visible)
					{
						MinimizeRibbonButton minimizeRibbonButton = ItemCollection[i] as MinimizeRibbonButton;
						// MinimizeRibbonButton items are laid out only in the IsLook2010 look;
						// otherwise they keep their old bounds and take no width.
						if (flag || minimizeRibbonButton == null)
						{
							Size size = commandObject.OnCalculateSize(buttonSize2);
							// Centers each item: bar height 26 and item height 22 put it 2 px
							// below Top, plus y.
							int num2 = (bounds3.Height - size.Height) / 2;
							Point point = new Point(offset, bounds3.Top + num2 + y);
							Rectangle rectangle = new Rectangle(point, size);
							commandObject.Bounds = rectangle;
							// Items abut with no gap; each one's width moves the offset for the
							// next.
							offset = rectangle.Width + offset;
						}
					}
					num = i + 1;
				}
				Size size2 = m_customizeButton.OnCalculateSize(buttonSize2);
				switch (GetQATPosition())
				{
				case QATPosition.AboveRibbon:
				{
					if (IsLook2010())
					{
						if (VisualManager.GetInstance().IsDrawRibbonSystemIcon())
						{
							CommandObjectParams commandObjectParams3 = new CommandObjectParams(true, false, VisualManager.GetInstance().VisualData.GetTextHeight());
							Size buttonSize3 = GlobalVisualSettings.GetButtonSize(commandObjectParams3);
							// The right separator uses the full separator width, unlike the left
							// one.
							int separatorWidth = VisualManager.GetInstance().GetSeparatorWidth(false);
							buttonSize3.Width = separatorWidth;
							Rectangle bounds4 = base.Bounds;
							Rectangle bounds5 = base.Bounds;
							int top2 = (bounds5.Height - buttonSize3.Height) / 2;
							Rectangle rectSeparatorRight = new Rectangle(offset, bounds4.Top + top2 + y, buttonSize3.Width, buttonSize3.Height);
							m_rectSeparatorRight = rectSeparatorRight;
							offset = buttonSize3.Width + offset;
						}
						else
						{
							m_rectSeparatorRight = Rectangle.Empty;
						}
					}
					int num3;
					// In the IsLook2010 look the customize button sits right after the last item
					// or separator; otherwise an unscaled 12 px gap comes first.
					if (((RibbonControl)base.Parent).IsLook2010)
					{
						num3 = offset;
					}
					else
					{
						num3 = CustomizeButtonSpacingTop + offset;
					}
					int num4 = num3;
					Rectangle bounds6 = base.Bounds;
					// The customize button is top-aligned at Top + 1 rather than centered like the
					// items.
					Rectangle bounds7 = new Rectangle(num4, bounds6.Top + 1, size2.Width, size2.Height);
					((CommandObject)m_customizeButton).Bounds = bounds7;
					break;
				}
				case QATPosition.BelowRibbon:
				{
					Rectangle bounds8 = base.Bounds;
					Rectangle bounds9 = new Rectangle(CustomizeButtonSpacingBottom + offset, bounds8.Top, size2.Width, size2.Height);
					((CommandObject)m_customizeButton).Bounds = bounds9;
					break;
				}
				default:
				{
					Rectangle bounds10 = base.Bounds;
					Rectangle bounds11 = new Rectangle(offset, bounds10.Top + OffsetWhenFloating, size2.Width, size2.Height);
					((CommandObject)m_customizeButton).Bounds = bounds11;
					break;
				}
				}
				ItemCollection.DisableEvents = false;
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// A newSize of -1 means no width limit. Every item is first un-hidden so an earlier,
		/// narrower Stretch doesn't leave items hidden.
		/// </summary>
		public virtual void Stretch(int newSize)
		{
			ItemCollection.DisableEvents = true;
			int num = 0;
			if (0 < ((CollectionBase)ItemCollection).Count)
			{
				do
				{
					((CommandObject)ItemCollection[num]).Hidden = false;
					num++;
				}
				while (num < ((CollectionBase)ItemCollection).Count);
			}
			int num2 = 0;
			int num3;
			switch (GetQATPosition())
			{
			case QATPosition.AboveRibbon:
			{
				// Above the ribbon, a left margin is reserved only when the system icon is drawn;
				// otherwise it is 0.
				if (VisualManager.GetInstance().IsDrawRibbonSystemIcon())
				{
					int num4;
					if (((CollectionBase)ItemCollection).Count == 0)
					{
						num4 = GlobalVisualSettings.ScaleX(QATBackPanelOffset);
					}
					else
					{
						num4 = GlobalVisualSettings.ScaleX(FirstButtonOffset);
					}
					num2 = num4;
				}
				num3 = CustomizeButtonSpacingTop;
				break;
			}
			case QATPosition.BelowRibbon:
				num2 = 1;
				num3 = CustomizeButtonSpacingBottom;
				break;
			default:
				num2 = OffsetWhenFloating;
				num3 = OffsetWhenFloating;
				break;
			}
			// The customize button is measured from a seed 13 wide and the toolbar's current
			// height.
			Size s = new Size(13, base.Height);
			Size size2 = m_customizeButton.OnCalculateSize(s);
			// The running width starts with the customize button and both margins, e.g. popup with
			// a 13 px button gives 13 + 3 + 3 = 19.
			int num5 = size2.Width + num2 + num3;
			int num6 = size2.Height;
			int num7 = 0;
			CommandObjectParams commandObjectParams = new CommandObjectParams(true, false, VisualManager.GetInstance().VisualData.GetTextHeight());
			Size buttonSize = GlobalVisualSettings.GetButtonSize(commandObjectParams);
			if (0 < ((CollectionBase)ItemCollection).Count)
			{
				do
				{
					CommandObject commandObject = ItemCollection[num7] as CommandObject;
					if (commandObject.Visible)
					{
						Size size3 = commandObject.OnCalculateSize(buttonSize);
						num5 = size3.Width + num5;
						// Height is taken before the fit check, so a hidden item's height still
						// counts.
						num6 = Math.Max(num6, size3.Height);
						// An item that overflows is hidden and its width removed, so later
						// narrower items can still fit: limit 100, total 80, item 30 gives 110,
						// hidden, back to 80; a next item of 15 gives 95 and stays.
						if (num5 > newSize && newSize != -1)
						{
							num5 -= size3.Width;
							commandObject.Hidden = true;
						}
					}
					num7++;
				}
				while (num7 < ((CollectionBase)ItemCollection).Count);
			}
			if (newSize == -1)
			{
				newSize = num5;
			}
			switch (GetQATPosition())
			{
			case QATPosition.Popup:
			{
				// Width never exceeds the space the shown items need; popup height adds 3 px top
				// and bottom plus 1.
				Size size4 = new Size(Math.Min(newSize, num5), OffsetWhenFloating * 2 + num6 + 1);
				base.Size = size4;
				break;
			}
			case QATPosition.BelowRibbon:
			{
				Size size5 = new Size(Math.Min(newSize, num5), num6 + 4);
				base.Size = size5;
				break;
			}
			default:
			{
				Size size6 = new Size(Math.Min(newSize, num5), num6 + 3);
				base.Size = size6;
				break;
			}
			}
			// The size is set before AdjustLayout so items are centered in the new height; Update
			// then repaints at once.
			AdjustLayout();
			Invalidate();
			Update();
			ItemCollection.DisableEvents = false;
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Paints the back panel for the position, then the items through the base with
		/// BottomBorder forced to 1 and restored, then separators and the customize button on top.
		/// </summary>
		public override void OnDraw(Graphics grph, Rectangle rect)
		{
			if (!base.Hidden)
			{
				QATPosition position = GetQATPosition();
				if (position == QATPosition.Popup)
				{
					Rectangle borderRect = base.Bounds;
					// The border rectangle is one pixel smaller so its right and bottom edges fall
					// inside the bounds.
					borderRect.Width = borderRect.Width - 1;
					borderRect.Height = borderRect.Height - 1;
					VisualizationDefBase borderDef = new VisualizationDefBase(grph, borderRect, this);
					VisualManager.GetInstance().OnDrawFloatingQATBorder(borderDef);
				}
				else
				{
					switch (position)
					{
					case QATPosition.AboveRibbon:
					{
						// The above-ribbon panel runs from the scaled offset to just before the
						// customize button's width and extends below the bar by an extra height
						// derived from the font height.
						int height = GlobalVisualSettings.GetQATBackPanelExtraHeight(VisualManager.GetInstance().VisualData.FontRegular.Height);
						int num;
						if (IsLook2010())
						{
							num = QATBackPanelOffset2010;
						}
						else
						{
							num = QATBackPanelOffset;
						}
						int num2 = num;
						if (!VisualManager.GetInstance().IsDrawRibbonSystemIcon())
						{
							num2 = 0;
						}
						Rectangle bounds = ((CommandObject)m_customizeButton).Bounds;
						int num3 = base.Width - bounds.Width;
						// Example at 100% scale: width 200, button 13, offset 35 give a panel at X
						// 35 with width 152.
						Rectangle rect2 = new Rectangle(GlobalVisualSettings.ScaleX(num2), base.Top, num3 - GlobalVisualSettings.ScaleX(num2), base.Height + height);
						rect = rect2;
						break;
					}
					case QATPosition.BelowRibbon:
						rect = base.Bounds;
						break;
					}
					DrawRibbonQATBackDef drawRibbonQATBackDef = new DrawRibbonQATBackDef(grph, rect, this);
					drawRibbonQATBackDef.IsQATAboveRibbon = position == QATPosition.AboveRibbon;
					Control parent = base.Parent;
					RibbonControl ribbonControl = parent as RibbonControl;
					if ((object)ribbonControl != null)
					{
						drawRibbonQATBackDef.IsActive = ribbonControl.IsActive();
						drawRibbonQATBackDef.IsRibbonMinimized = ribbonControl.Minimized;
					}
					else
					{
						// With a non-ribbon parent, the active state comes from the grandparent's
						// focus, so the parent must itself have a parent.
						Control parent2 = base.Parent;
						Control parent3 = parent2.Parent;
						drawRibbonQATBackDef.IsActive = parent3.Focused;
					}
					// With items, the background is drawn except in the IsLook2010 above-ribbon
					// case without composition; with no items, only off the ribbon top when system
					// borders are small.
					if (((CollectionBase)ItemCollection).Count > 0)
					{
						if (IsLook2010() && position == QATPosition.AboveRibbon)
						{
							if (GlobalUtils.IsCompositionEnabled())
							{
								VisualManager.GetInstance().OnDrawRibbonQATBackground(drawRibbonQATBackDef);
							}
						}
						else
						{
							VisualManager.GetInstance().OnDrawRibbonQATBackground(drawRibbonQATBackDef);
						}
					}
					else if (position != QATPosition.AboveRibbon && VisualManager.GetInstance().IsSmallSystemBorders())
					{
						VisualManager.GetInstance().OnDrawRibbonQATBackground(drawRibbonQATBackDef);
					}
				}
				int bottomBorder = BottomBorder;
				base.BottomBorder = 1;
				base.OnDraw(grph, rect);
				base.BottomBorder = bottomBorder;
				// Same condition under which AdjustLayout computed both separator rectangles.
				if (IsLook2010() && position == QATPosition.AboveRibbon && VisualManager.GetInstance().IsDrawRibbonSystemIcon())
				{
					ControlVisualDef controlVisualDef = new ControlVisualDef(grph, m_rectSeparatorLeft, this);
					controlVisualDef.IsHorizontal = true;
					controlVisualDef.IsDialogControl = false;
					VisualManager.GetInstance().OnDrawSeparator(controlVisualDef);
					ControlVisualDef controlVisualDef2 = new ControlVisualDef(grph, m_rectSeparatorRight, this);
					controlVisualDef2.IsHorizontal = true;
					controlVisualDef2.IsDialogControl = false;
					VisualManager.GetInstance().OnDrawSeparator(controlVisualDef2);
				}
				Rectangle bounds2 = ((CommandObject)m_customizeButton).Bounds;
				m_customizeButton.OnDraw(grph, bounds2);
				GC.KeepAlive(this);
			}
		}

		public override ICommandObject ObjectFromPoint(Point point)
		{
			// Checked before the base search because the customize button is not in
			// ItemCollection.
			Rectangle bounds = ((CommandObject)m_customizeButton).Bounds;
			if (bounds.Contains(point))
			{
				GC.KeepAlive(this);
				return m_customizeButton;
			}
			return base.ObjectFromPoint(point);
		}

		public override ToolbarButton ButtonFromPoint(Point point)
		{
			Rectangle bounds = ((CommandObject)m_customizeButton).Bounds;
			if (bounds.Contains(point))
			{
				GC.KeepAlive(this);
				return m_customizeButton;
			}
			return base.ButtonFromPoint(point);
		}

		/// <summary>
		/// For each initial state entry, command objects are looked up by ID; a null result falls
		/// back to a search of every category panel's items, an empty list adds nothing, and
		/// otherwise the first object is cloned.
		/// </summary>
		public override void OnInitComplete()
		{
			Control parent = base.Parent;
			RibbonControl ribbonControl = parent as RibbonControl;
			if ((object)ribbonControl != null)
			{
				ParentCommandBarManager = ribbonControl.ParentCommandBarManager;
				for (int i = 0; i < ((CollectionBase)ribbonControl.QATInitialStateCollection).Count; i++)
				{
					ToolbarButtonCollection originalState = base.GetOriginalState();
					ToolbarButtonState toolbarButtonState = ribbonControl.QATInitialStateCollection[i] as ToolbarButtonState;
					ArrayList arrayList = ribbonControl.ParentCommandBarManager.CmdManager.ObjectsFromCommand(toolbarButtonState.ID);
					if (arrayList == null)
					{
						for (int j = 0; j < ((CollectionBase)ribbonControl.CategoryCollection).Count; j++)
						{
							CategoryPanel categoryPanel = ribbonControl.CategoryCollection[j] as CategoryPanel;
							for (int k = 0; k < ((CollectionBase)categoryPanel.CategoryItems).Count; k++)
							{
								CategoryItem categoryItem = categoryPanel.CategoryItems[k] as CategoryItem;
								// The clone made for a matching category item is added to
								// originalState, so category items appear in the initial set.
								if (((CommandBar)categoryItem).ID == toolbarButtonState.ID)
								{
									ToolbarButton toolbarButton = ((ToolbarButton)categoryItem.DefaultButton).Clone() as ToolbarButton;
									((CommandObject)toolbarButton).Visible = toolbarButtonState.Visible;
									toolbarButton.CollapseState = ToolbarButtonCollapseState.Large;
									originalState.Add(toolbarButton);
								}
							}
						}
					}
					else if (arrayList.Count != 0)
					{
						// The clone is pinned to Large collapse state, and a gallery clone is
						// switched to popup mode.
						ToolbarButton toolbarButton2 = (arrayList[0] as ToolbarButton).Clone() as ToolbarButton;
						((CommandObject)toolbarButton2).Visible = toolbarButtonState.Visible;
						toolbarButton2.MinAllowedCollapseState = ToolbarButtonCollapseState.Large;
						toolbarButton2.MaxAllowedCollapseState = ToolbarButtonCollapseState.Large;
						toolbarButton2.CollapseState = ToolbarButtonCollapseState.Large;
						if (typeof(ToolbarGalleryButton).IsInstanceOfType(toolbarButton2))
						{
							((ToolbarGalleryButton)(object)toolbarButton2).PopupMode = true;
						}
						originalState.Add(toolbarButton2);
					}
				}
			}
			// Reset runs even when the parent is not a RibbonControl and nothing was added.
			Reset();
		}

		public override void OnUserPreferenceChanged()
		{
			// Text sizes are recomputed after a system preference change; entries that are not
			// ToolbarButton are skipped.
			for (int i = 0; i < ((CollectionBase)ItemCollection).Count; i++)
			{
				ToolbarButton toolbarButton = ItemCollection[i] as ToolbarButton;
				if ((object)toolbarButton != null)
				{
					toolbarButton.ResetTextSize();
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Items whose ID is not in OriginalState are removed; matching ones stay, and are made
		/// invisible when hideDefaultCommands is true.
		/// </summary>
		public void RemoveNonDefaultCommands(bool hideDefaultCommands)
		{
			ItemCollection.DisableEvents = true;
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < ((CollectionBase)ItemCollection).Count; i++)
			{
				ToolbarButton toolbarButton = (ToolbarButton)(object)ItemCollection[i];
				if (OriginalStateContainsButton(((CommandObject)toolbarButton).ID))
				{
					if (hideDefaultCommands)
					{
						((CommandObject)toolbarButton).Visible = false;
					}
				}
				else
				{
					arrayList.Add(toolbarButton);
				}
			}
			// Removal is done after the scan so removing entries doesn't shift the indices being
			// walked.
			for (int j = 0; j < arrayList.Count; j++)
			{
				object value = arrayList[j];
				ItemCollection.Remove(value);
			}
			ItemCollection.DisableEvents = false;
			GC.KeepAlive(this);
		}

		public override Rectangle GetKeyTipRect(CommandObject @object, Size keyTipPanelSize, bool ignoreLargeMode)
		{
			Rectangle bounds = @object.Bounds;
			Rectangle rectangle = bounds;
			rectangle.Size = keyTipPanelSize;
			int width = (bounds.Width - rectangle.Width) / 2;
			rectangle.X = bounds.X + width;
			// The key tip is centered horizontally and placed two thirds down: height 22 gives 44
			// / 3 - 2 = 12, and width 22 with panel 16 gives X + 3.
			int num = (bounds.Height << 1) / 3 - 2;
			rectangle.Y = bounds.Y + num;
			// Converted with the parent's RectangleToScreen because item bounds are in the
			// parent's coordinates.
			Rectangle result = base.Parent.RectangleToScreen(rectangle);
			GC.KeepAlive(this);
			return result;
		}

		public override bool IsQAT()
		{
			return true;
		}

		public override bool IsPopupQAT()
		{
			Control parent = base.Parent;
			if (!(parent is RibbonPopupBar))
			{
				return false;
			}
			return true;
		}

		protected override void OnCollectionChanged(CollectionChangeEventArgs e)
		{
			// Every added element is taken as a ToolbarButton and set to Large; other actions are
			// ignored and the base is not called.
			if (e.Action == CollectionChangeAction.Add)
			{
				ToolbarButton toolbarButton = e.Element as ToolbarButton;
				toolbarButton.MinAllowedCollapseState = ToolbarButtonCollapseState.Large;
				toolbarButton.CollapseState = ToolbarButtonCollapseState.Large;
			}
			GC.KeepAlive(this);
		}

		protected override void OnButtonPropertyChanged(ToolbarButton button, PropertyChangedEventArgs e)
		{
			string propertyName = e.PropertyName;
			// Only Visible changes make the parent ribbon re-lay out and refresh; a popup parent
			// gets no relayout.
			if (propertyName == "Visible")
			{
				Control parent = base.Parent;
				RibbonControl ribbonControl = parent as RibbonControl;
				if ((object)ribbonControl != null)
				{
					ribbonControl.AdjustLayout();
					((CommandPanel)ribbonControl).Refresh();
				}
			}
			GC.KeepAlive(this);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// With composition enabled at run time the background is not painted here; design mode
			// still paints it.
			if (GlobalUtils.IsCompositionEnabled() && !GlobalSettings.DesignMode)
			{
				GC.KeepAlive(this);
				return;
			}
			base.OnPaintBackground(e);
		}

		protected override bool OnExecuteCommand(CommandBarManager manager, ToolbarButton button)
		{
			Control parent = base.Parent;
			RibbonControl ribbonControl = parent as RibbonControl;
			BackstageTabItem backstageTabItem = button as BackstageTabItem;
			// A backstage tab is resolved by ID in the ribbon's backstage view; if it is not found
			// the command counts as handled with no action.
			if ((object)backstageTabItem != null && (object)ribbonControl != null && (object)ribbonControl.BackStageView != null)
			{
				BackstageTabItem backstageTabItem2 = ribbonControl.BackStageView.FindTabItemByID(((CommandObject)backstageTabItem).ID);
				if ((object)backstageTabItem2 == null)
				{
					GC.KeepAlive(this);
					return true;
				}
				if (!backstageTabItem2.IsCommand)
				{
					// A tab that is not a command first opens the main button with a simulated
					// left click so its page can be shown.
					ribbonControl.MainButton.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
				}
				ribbonControl.BackStageView.ExecuteButtonCommand(backstageTabItem2);
				GC.KeepAlive(this);
				return true;
			}
			BackstageQATButton backstageQATButton = button as BackstageQATButton;
			if ((object)backstageQATButton != null)
			{
				// A BackstageQATButton forwards to the backstage button it came from.
				BackstageItemClickEventArgs e = new BackstageItemClickEventArgs(backstageQATButton.ParentButton);
				backstageQATButton.ParentButton.Fire_ExecuteCommand(e);
				GC.KeepAlive(this);
				return true;
			}
			if (typeof(ToolbarSysMenuButton).IsInstanceOfType(button) && (object)ribbonControl != null)
			{
				ribbonControl.ExecuteButtonCommand(button);
				GC.KeepAlive(this);
				return true;
			}
			return base.OnExecuteCommand(manager, button);
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			// The nested finally blocks make base.Dispose and disposal of the customize button run
			// even if an earlier step throws; the button is disposed only when disposing is true.
			if (disposing)
			{
				try
				{
					DisposeManaged();
				}
				finally
				{
					try
					{
						base.Dispose(true);
					}
					finally
					{
						((IDisposable)m_customizeButton).Dispose();
					}
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
