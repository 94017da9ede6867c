using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.ControlBars;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars.Ribbon
{
	/// <summary>
	/// A group of commands on a ribbon category (CategoryPanel): its buttons stand in column or row
	/// groups (ItemGroups) above a caption. When the panel runs short of width the item shrinks in
	/// steps (large buttons, image and text, image only) and at last collapses into its
	/// DefaultButton, which opens a copy of the item in a popup.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	[Designer(typeof(CategoryItemDesigner))]
	public class CategoryItem : Toolbar
	{
		/// <summary>Space between the groups and at the item edges.</summary>
		public static int GroupSpacing = 3;

		// The button looks of the collapse steps before the whole item collapses.
		private static readonly ToolbarButtonCollapseState[] s_stepStates =
		{
			ToolbarButtonCollapseState.Large, ToolbarButtonCollapseState.Intermediate, ToolbarButtonCollapseState.Small
		};
		private const int CollapsedStep = 3;

		private readonly CollectionWithEvents m_itemGroups;
		private readonly CollapsedCategoryItemButton m_defaultButton;
		private CategoryPanel m_relatedPanel;
		private ToolbarLaunchButton m_launchButton;
		private Bitmap m_defaultImage;
		private string m_keyTip = "";
		private int m_collapseStep;
		private int m_appliedStep = -1;
		private bool m_inLayout;
		private Rectangle m_rectCaption;

		public CategoryItem()
		{
			ObjectName.RibbonCategoryItemName = typeof(CategoryItem).Name;
			m_itemGroups = new CollectionWithEvents();
			m_itemGroups.DisposeElementsOnClear = false;
			m_itemGroups.CollectionChanged += new CollectionChangedHandler(OnItemGroupsChanged);
			m_defaultButton = new CollapsedCategoryItemButton();
			m_defaultButton.RelatedCategoryItem = this;
			m_defaultButton.Popup = true;
			m_defaultButton.CollapseState = ToolbarButtonCollapseState.Large;
			m_defaultButton.ParentCommandBar = this;
			AlwaysContainerMode = true;
			HasCustomizeButton = false;
			CanTrack = false;
			SmartMode = true;
			LeftBorder = 0;
			TopBorder = 0;
			RightBorder = 0;
			BottomBorder = 0;
		}

		#region Properties

		/// <summary>The groups the buttons of the item stand in, left to right.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("FenvaVo")]
		public CollectionWithEvents ItemGroups
		{
			get { return m_itemGroups; }
		}

		/// <summary>The category panel that holds the item.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CategoryPanel RelatedPanel
		{
			get { return m_relatedPanel; }
			set { m_relatedPanel = value; }
		}

		/// <summary>The small button at the right of the caption (opens a dialog), or null.</summary>
		[Category("FenvaVo")]
		public ToolbarLaunchButton LaunchButton
		{
			get { return m_launchButton; }
			set
			{
				if (m_launchButton != value)
				{
					m_launchButton = value;
					if (value != null)
					{
						value.ParentCommandBar = this;
					}
					Relayout();
				}
			}
		}

		/// <summary>The button the item collapses into.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CollapsedCategoryItemButton DefaultButton
		{
			get { return m_defaultButton; }
		}

		/// <summary>The image of the collapsed item and of its copy on the quick access toolbar.</summary>
		[Category("FenvaVo")]
		public Bitmap DefaultImage
		{
			get { return m_defaultImage; }
			set { m_defaultImage = value; }
		}

		/// <summary>The key tip of the collapsed item (at most two characters, kept upper case).</summary>
		[Category("FenvaVo")]
		public string KeyTip
		{
			get { return m_keyTip; }
			set
			{
				if (value == null || value.Length > 2)
				{
					throw new ArgumentOutOfRangeException("KeyTip", "The length of KeyTip can't exceed two characters");
				}
				m_keyTip = value.ToUpper();
			}
		}

		/// <summary>Gets whether the item is collapsed into its DefaultButton.</summary>
		[Browsable(false)]
		public bool Collapsed
		{
			get { return m_collapseStep == CollapsedStep; }
		}

		/// <summary>Gets whether the item can shrink one more step.</summary>
		[Browsable(false)]
		public bool CanCollapse
		{
			get { return m_collapseStep < CollapsedStep && ItemCollection.Count > 0 && !(ParentContainer is PopupMenuBar); }
		}

		/// <summary>Gets whether the next step collapses the whole item into its DefaultButton.</summary>
		[Browsable(false)]
		public bool IsNextStepCollapse
		{
			get { return m_collapseStep == CollapsedStep - 1; }
		}

		[Browsable(false)]
		public override Control ParentContainer
		{
			get { return base.ParentContainer; }
			set
			{
				base.ParentContainer = value;
				if (value != null)
				{
					// The item is drawn into its container and never shown as a window.
					if (Parent != value)
					{
						Parent = value;
					}
					base.Visible = false;
				}
				m_relatedPanel = value as CategoryPanel;
			}
		}

		#endregion

		#region Collapsing

		/// <summary>Shrinks the item one step; returns false when it can shrink no more.</summary>
		public bool Collapse()
		{
			if (!CanCollapse)
			{
				return false;
			}
			m_collapseStep++;
			ApplyStep();
			return true;
		}

		/// <summary>Takes the item one step back towards its full size.</summary>
		public void Expand()
		{
			if (m_collapseStep > 0)
			{
				m_collapseStep--;
				ApplyStep();
			}
		}

		/// <summary>Gets how much wider (expand) or narrower, as a negative value, one step makes the item.</summary>
		public int GetDeltaWidth(bool expand)
		{
			int step = m_collapseStep + (expand ? -1 : 1);
			if (step < 0 || step > CollapsedStep)
			{
				return 0;
			}
			int current = OnCalculateSize().Width;
			int saved = m_collapseStep;
			m_collapseStep = step;
			int width = OnCalculateSize().Width;
			m_collapseStep = saved;
			ApplyButtonStates();
			return width - current;
		}

		private void ApplyStep()
		{
			ApplyButtonStates();
			Size = OnCalculateSize();
			AdjustLayout();
		}

		private void ApplyButtonStates()
		{
			if (m_appliedStep == m_collapseStep)
			{
				return;
			}
			EnsureGroup();
			m_appliedStep = m_collapseStep;
			if (m_collapseStep < CollapsedStep)
			{
				for (int i = 0; i < m_itemGroups.Count; i++)
				{
					((CategoryItemGroup)m_itemGroups[i]).SetCollapsedState(s_stepStates[m_collapseStep]);
				}
			}
		}

		/// <summary>Buttons put straight into ItemCollection (a toolbar turned into an item) stand in one column group.</summary>
		private void EnsureGroup()
		{
			if (m_itemGroups.Count > 0 || ItemCollection.Count == 0 || GlobalSettings.DesignMode)
			{
				return;
			}
			CategoryItemGroup group = new CategoryItemGroup(this);
			group.InitComplete();
			group.Items.DisableEvents = true;
			for (int i = 0; i < ItemCollection.Count; i++)
			{
				group.Items.Add(ItemCollection[i]);
			}
			group.Items.DisableEvents = false;
			m_itemGroups.DisableEvents = true;
			m_itemGroups.Add(group);
			m_itemGroups.DisableEvents = false;
		}

		#endregion

		#region Layout

		private int CaptionHeight
		{
			get { return VisualManager.GetInstance().VisualData.GetTextHeight() + 4; }
		}

		/// <summary>Gets the size of the item in its current step.</summary>
		public Size OnCalculateSize()
		{
			ApplyButtonStates();
			int height = CategoryPanelHeight();
			if (m_collapseStep == CollapsedStep)
			{
				Size size = m_defaultButton.OnCalculateSize(new Size(0, height));
				return new Size(size.Width, height);
			}
			int top = Bounds.Top + GroupSpacing;
			int x = Bounds.Left + GroupSpacing;
			int groupsHeight = 0;
			bool inLayout = m_inLayout;
			m_inLayout = true;
			try
			{
				for (int i = 0; i < m_itemGroups.Count; i++)
				{
					CategoryItemGroup group = (CategoryItemGroup)m_itemGroups[i];
					group.Bounds = new Rectangle(x, top, 0, 0);
					group.AdjustLayout();
					x = group.Bounds.Right + GroupSpacing;
					groupsHeight = Math.Max(groupsHeight, group.Bounds.Height);
				}
			}
			finally
			{
				m_inLayout = inLayout;
			}
			int width = x - Bounds.Left;
			int captionWidth = GetTextSize().Width + 2 * GroupSpacing + 6;
			if (m_launchButton != null && m_launchButton.Visible)
			{
				captionWidth += CaptionHeight;
			}
			width = Math.Max(width, captionWidth);
			return new Size(width, Math.Max(height, groupsHeight + CaptionHeight + 2 * GroupSpacing));
		}

		private int CategoryPanelHeight()
		{
			if (m_relatedPanel != null && m_relatedPanel.Height > 0 && !(ParentContainer is PopupMenuBar))
			{
				return m_relatedPanel.Height - CategoryPanel.ItemPadding.Top - CategoryPanel.ItemPadding.Bottom;
			}
			return Height > 0 ? Height : GlobalVisualSettings.GetRibbonPanelMinDefaultHeight(VisualManager.GetInstance().VisualData.FontRegular.Height) - 8;
		}

		/// <summary>Gets the size of the caption text.</summary>
		public Size GetTextSize()
		{
			if (string.IsNullOrEmpty(Text))
			{
				return Size.Empty;
			}
			return TextRenderer.MeasureText(Text, VisualManager.GetInstance().VisualData.FontRegular);
		}

		public override void Stretch(int newSize, bool horz, bool strict)
		{
			if (m_inLayout)
			{
				return;
			}
			Size = OnCalculateSize();
			AdjustLayout();
		}

		public override void AdjustLayout()
		{
			if (m_inLayout)
			{
				return;
			}
			m_inLayout = true;
			ItemCollection.DisableEvents = true;
			try
			{
				ApplyButtonStates();
				Rectangle bounds = Bounds;
				bool collapsed = m_collapseStep == CollapsedStep;
				for (int i = 0; i < ItemCollection.Count; i++)
				{
					((ToolbarButton)ItemCollection[i]).Hidden = collapsed;
				}
				m_defaultButton.Hidden = !collapsed;
				m_rectCaption = new Rectangle(bounds.Left, bounds.Bottom - CaptionHeight - 1, bounds.Width, CaptionHeight);
				if (collapsed)
				{
					m_defaultButton.Bounds = new Rectangle(bounds.Left, bounds.Top, bounds.Width, bounds.Height);
				}
				else
				{
					int x = bounds.Left + GroupSpacing;
					int top = bounds.Top + GroupSpacing;
					for (int i = 0; i < m_itemGroups.Count; i++)
					{
						CategoryItemGroup group = (CategoryItemGroup)m_itemGroups[i];
						group.Bounds = new Rectangle(x, top, 0, 0);
						group.AdjustLayout();
						x = group.Bounds.Right + GroupSpacing;
					}
				}
				if (m_launchButton != null)
				{
					int size = CaptionHeight - 2;
					m_launchButton.Hidden = collapsed;
					m_launchButton.Bounds = new Rectangle(m_rectCaption.Right - size - 2, m_rectCaption.Top + 1, size, size);
				}
			}
			finally
			{
				ItemCollection.DisableEvents = false;
				m_inLayout = false;
			}
		}

		/// <summary>Sets the item's buttons in the order of its groups.</summary>
		public void SyncGroupItems()
		{
			ItemCollection.DisableEvents = true;
			bool dispose = ItemCollection.DisposeElementsOnClear;
			ItemCollection.DisposeElementsOnClear = false;
			ItemCollection.Clear();
			ItemCollection.DisposeElementsOnClear = dispose;
			for (int i = 0; i < m_itemGroups.Count; i++)
			{
				CollectionWithEvents items = ((CategoryItemGroup)m_itemGroups[i]).Items;
				for (int j = 0; j < items.Count; j++)
				{
					ItemCollection.Add(items[j]);
				}
			}
			ItemCollection.DisableEvents = false;
			m_appliedStep = -1;
		}

		/// <summary>Forgets the measured texts (the system font changed).</summary>
		public void ResetTextSize()
		{
			for (int i = 0; i < m_itemGroups.Count; i++)
			{
				((CategoryItemGroup)m_itemGroups[i]).ResetTextSize();
			}
			m_defaultButton.ResetTextSize();
		}

		private void Relayout()
		{
			if (m_relatedPanel != null)
			{
				m_relatedPanel.AdjustLayout();
				if (VisibleContainer != null)
				{
					VisibleContainer.Invalidate();
				}
			}
			else
			{
				Stretch(-1, true, false);
			}
		}

		#endregion

		#region Drawing and hit testing

		public override void OnDraw(Graphics grph, Rectangle clipRect)
		{
			if (Hidden)
			{
				return;
			}
			if (m_collapseStep == CollapsedStep)
			{
				m_defaultButton.OnDraw(grph, m_defaultButton.Bounds);
				return;
			}
			DrawRibbonCategoryItemDef def = new DrawRibbonCategoryItemDef(grph, Bounds, this);
			def.RectCaption = m_rectCaption;
			def.IsPopup = ParentContainer is PopupMenuBar;
			def.IsContext = m_relatedPanel != null && m_relatedPanel.IsContextCategory;
			Color textColor = VisualManager.GetInstance().OnDrawRibbonCategoryItem(def);
			Rectangle rectText = m_rectCaption;
			if (m_launchButton != null && m_launchButton.Visible)
			{
				rectText.Width -= m_launchButton.Bounds.Width + 2;
			}
			TextRenderer.DrawText(grph, Text, VisualManager.GetInstance().VisualData.FontRegular, rectText, textColor,
				TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine |
				TextFormatFlags.EndEllipsis | TextFormatFlags.PreserveGraphicsClipping);
			for (int i = 0; i < ItemCollection.Count; i++)
			{
				ToolbarButton button = (ToolbarButton)ItemCollection[i];
				if (button.Visible && !button.Hidden)
				{
					button.OnDraw(grph, button.Bounds);
				}
			}
			if (GlobalSettings.DesignMode)
			{
				for (int i = 0; i < m_itemGroups.Count; i++)
				{
					((CategoryItemGroup)m_itemGroups[i]).OnDraw(grph);
				}
			}
			if (m_launchButton != null && m_launchButton.Visible && !m_launchButton.Hidden)
			{
				m_launchButton.OnDraw(grph, m_launchButton.Bounds);
			}
		}

		public override FenvaVo.Controls.Shared.ICommandObject ObjectFromPoint(Point point)
		{
			if (m_collapseStep == CollapsedStep)
			{
				return m_defaultButton.Bounds.Contains(point) ? m_defaultButton : null;
			}
			if (m_launchButton != null && m_launchButton.Visible && !m_launchButton.Hidden && m_launchButton.Bounds.Contains(point))
			{
				return m_launchButton;
			}
			return base.ObjectFromPoint(point);
		}

		public override Rectangle GetKeyTipRect(FenvaVo.Controls.Shared.CommandObject @object, Size keyTipPanelSize, bool ignoreLargeMode)
		{
			// Key tips of a ribbon group sit on the bottom edge of large buttons and on the
			// right of small ones.
			ToolbarButton button = @object as ToolbarButton;
			if (button == null || !button.LargeImageMode || VisibleContainer == null)
			{
				return base.GetKeyTipRect(@object, keyTipPanelSize, ignoreLargeMode);
			}
			Rectangle bounds = @object.Bounds;
			Rectangle rect = new Rectangle(bounds.Left + (bounds.Width - keyTipPanelSize.Width) / 2,
				bounds.Bottom - keyTipPanelSize.Height / 2, keyTipPanelSize.Width, keyTipPanelSize.Height);
			return VisibleContainer.RectangleToScreen(rect);
		}

		#endregion

		#region Events and copies

		private void OnItemGroupsChanged(object sender, CollectionChangeEventArgs e)
		{
			CategoryItemGroup group = e.Element as CategoryItemGroup;
			if (e.Action == CollectionChangeAction.Add && group != null)
			{
				group.CategoryItemParent = this;
				if (group.Items.Count > 0)
				{
					SyncGroupItems();
				}
			}
			else if (e.Action == CollectionChangeAction.Remove && group != null)
			{
				ItemCollection.DisableEvents = true;
				for (int i = 0; i < group.Items.Count; i++)
				{
					ItemCollection.Remove(group.Items[i]);
				}
				ItemCollection.DisableEvents = false;
			}
			m_appliedStep = -1;
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			// The collapsed item shows the caption on its button.
			m_defaultButton.Text = Text;
		}

		protected override void OnCollectionChanged(CollectionChangeEventArgs e)
		{
			m_appliedStep = -1;
			base.OnCollectionChanged(e);
		}

		protected override void OnButtonPropertyChanged(ToolbarButton button, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Bounds":
				case "CollapseState":
				case "Hidden":
					return;
				case "Highlighted":
				case "Pressed":
				case "Checked":
				case "Enabled":
					base.OnButtonPropertyChanged(button, e);
					return;
			}
			if (!m_inLayout)
			{
				m_appliedStep = -1;
				Relayout();
			}
		}

		public override void OnInitComplete()
		{
			for (int i = 0; i < m_itemGroups.Count; i++)
			{
				((CategoryItemGroup)m_itemGroups[i]).InitComplete();
			}
			m_appliedStep = -1;
			ApplyButtonStates();
		}

		public override void GetItems(ArrayList list)
		{
			for (int i = 0; i < ItemCollection.Count; i++)
			{
				list.Add(ItemCollection[i]);
			}
			if (m_launchButton != null)
			{
				list.Add(m_launchButton);
			}
		}

		/// <summary>Makes the item a copy of another one: caption, images and copies of its buttons in the same groups.</summary>
		public virtual void CopyFrom(CategoryItem srcItem)
		{
			Text = srcItem.Text;
			ID = srcItem.ID;
			m_defaultImage = srcItem.DefaultImage;
			m_keyTip = srcItem.KeyTip;
			SmartMode = srcItem.SmartMode;
			if (srcItem.ParentCommandBarManager != null)
			{
				ParentCommandBarManager = srcItem.ParentCommandBarManager;
			}
			m_defaultButton.CopyFrom(srcItem.DefaultButton);
			m_defaultButton.RelatedCategoryItem = this;
			if (srcItem.LaunchButton != null)
			{
				LaunchButton = srcItem.LaunchButton.Clone() as ToolbarLaunchButton;
			}
			srcItem.EnsureGroup();
			for (int i = 0; i < srcItem.ItemGroups.Count; i++)
			{
				CategoryItemGroup group = new CategoryItemGroup(this);
				m_itemGroups.Add(group);
				((CategoryItemGroup)srcItem.ItemGroups[i]).CopyTo(group);
				group.InitComplete();
			}
			m_appliedStep = -1;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_itemGroups.CollectionChanged -= new CollectionChangedHandler(OnItemGroupsChanged);
				m_defaultButton.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
