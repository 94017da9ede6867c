using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Collections;
using System.Windows.Forms;
using FenvaVo.Controls.Design;
using FenvaVo.Design;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.PropertyList
{
	/// <summary>
	/// Shows property items (<see cref="PropertyListItem"/>) in two columns, name and value: in a tree
	/// under their group items, or sorted by name (<see cref="AlphabeticMode"/>). A click on a value
	/// edits it in place; the selected item's description shows in the area under the list.
	/// </summary>
	[Designer(typeof(PropertyListControlDesigner))]
	public class PropertyListControl : Control
	{
		private enum TrackMode { None, Column, Description }

		// The description splitter lies in the middle of this gap between list and description.
		private const int SplitterGap = 8;

		private readonly PropertyListItemCollection m_lstProps;
		private readonly PropertyListItemCollection m_lstTerminalProps;
		private readonly VScrollBar m_scrollBar = new VScrollBar();
		private readonly ToolTip m_toolTip = new ToolTip();
		private Font m_boldFont;
		private Rectangle m_listRect;
		private int m_columnWidth = -1;
		private int m_descriptionHeight = -1;
		private bool m_alphabeticMode;
		private bool m_descriptionAreaEnabled = true;
		private bool m_blockNextRedraw;
		private bool m_inLayout;
		private TrackMode m_track = TrackMode.None;

		private PropertyListItem m_selection;
		private object m_validValue;		// last accepted value of the selection
		private bool m_validating;

		private PropertyListItem m_tipItem;
		private ItemClickArea m_tipArea;

		public event ValidatePropertyHandler ValidateProperty;
		public event SelectionChangedHandler SelectionChanged;
		public event NeedTipTextHandler NeedTipText;

		public PropertyListControl()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
				ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);

			m_lstProps = new PropertyListItemCollection(this);
			// Items added in code lay the list out again, before the library's init is complete too.
			m_lstProps.ForceEvents = true;
			m_lstProps.CollectionChanged += new FenvaVo.Shared.CollectionChangedHandler(OnPropertiesChanged);
			m_lstTerminalProps = new PropertyListItemCollection(this);

			m_boldFont = new Font(Font, FontStyle.Bold);

			m_scrollBar.Visible = false;
			m_scrollBar.ValueChanged += new EventHandler(OnScroll);
			Controls.Add(m_scrollBar);
		}

		#region Properties

		/// <summary>
		/// The top-level items (groups and items) in tree order.
		/// </summary>
		[Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor(typeof(PropertyListItemCollectionEditor), typeof(UITypeEditor))]
		public PropertyListItemCollection PropertiesCollection
		{
			get { return m_lstProps; }
		}

		/// <summary>
		/// The terminal items sorted by name, which the list shows in alphabetic mode.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PropertyListItemCollection TerminalPropertiesCollection
		{
			get { return m_lstTerminalProps; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PropertyListItem Selection
		{
			get { return m_selection; }
			set
			{
				if (m_selection == value)
					return;

				EndEditItem(true);

				PropertyListItem oldSel = m_selection;
				if (oldSel != null)
					oldSel.OnKillSelection(value);

				m_selection = value;
				m_validValue = value != null ? value.Value : null;

				if (value != null)
					value.OnSetSelection(oldSel);

				using (SelectionChangeEventArgs e = new SelectionChangeEventArgs(value))
				{
					OnSelectionChanged(e);
				}
				Invalidate();
			}
		}

		/// <summary>
		/// Shows the terminal items sorted by name instead of the tree of groups.
		/// </summary>
		[Category("FenvaVo")]
		[DefaultValue(false)]
		public bool AlphabeticMode
		{
			get { return m_alphabeticMode; }
			set
			{
				if (m_alphabeticMode != value)
				{
					EndEditItem(true);
					m_alphabeticMode = value;
					AdjustLayout();
					Invalidate();
				}
			}
		}

		[Category("FenvaVo")]
		[DefaultValue(true)]
		public bool DescriptionAreaEnabled
		{
			get { return m_descriptionAreaEnabled; }
			set
			{
				if (m_descriptionAreaEnabled != value)
				{
					m_descriptionAreaEnabled = value;
					AdjustLayout();
					Invalidate();
				}
			}
		}

		[Browsable(false)]
		public bool VSDotNetLook
		{
			get { return true; }
		}

		[Browsable(false)]
		public bool UseControlBarColors
		{
			get { return false; }
		}

		[Browsable(false)]
		public bool DescriptionWrap
		{
			get { return true; }
		}

		[Browsable(false)]
		public bool MarkModifiedPropertyItems
		{
			get { return true; }
		}

		[Browsable(false)]
		public string ValueListDelimiter
		{
			get { return ","; }
		}

		/// <summary>
		/// The option texts of a boolean item; they are the texts its value converts from.
		/// </summary>
		[Browsable(false)]
		public string BoolLabelTrue
		{
			get { return bool.TrueString; }
		}

		[Browsable(false)]
		public string BoolLabelFalse
		{
			get { return bool.FalseString; }
		}

		/// <summary>
		/// Pixels added to the font height to give a row's height.
		/// </summary>
		[Browsable(false)]
		public int LineSpacing
		{
			get { return 4; }
		}

		[Browsable(false)]
		public int RowHeight
		{
			get { return Font.Height + LineSpacing; }
		}

		/// <summary>
		/// The area of the rows: the client area less the scroll bar and the description area.
		/// </summary>
		[Browsable(false)]
		public Rectangle ListRect
		{
			get { return m_listRect; }
		}

		/// <summary>
		/// Width of the name column, from ListRect's left edge; half the list until the user drags it.
		/// </summary>
		[Browsable(false)]
		public int PropertyColumnWidth
		{
			get { return m_columnWidth < 0 ? m_listRect.Width / 2 : m_columnWidth; }
		}

		[Browsable(false)]
		public Font BoldFont
		{
			get { return m_boldFont; }
		}

		private Rectangle DescriptionRect
		{
			get
			{
				if (!m_descriptionAreaEnabled)
					return Rectangle.Empty;
				Rectangle client = ClientRectangle;
				return new Rectangle(client.Left, m_listRect.Bottom + SplitterGap, client.Width, client.Bottom - m_listRect.Bottom - SplitterGap);
			}
		}

		#endregion

		#region Layout

		/// <summary>
		/// Places the rows: the list area, the scroll bar when the rows overflow it, and each visible
		/// item's rectangle (hidden items get empty ones).
		/// </summary>
		public void AdjustLayout()
		{
			if (m_inLayout)
				return;
			m_inLayout = true;
			try
			{
				Rectangle client = ClientRectangle;
				if (m_descriptionHeight < 0)
					m_descriptionHeight = RowHeight * 3;

				m_listRect = client;
				if (m_descriptionAreaEnabled)
					m_listRect.Height = Math.Max(0, client.Height - m_descriptionHeight - SplitterGap);

				m_lstTerminalProps.Clear();
				if (m_alphabeticMode)
				{
					for (int i = 0; i < m_lstProps.Count; i++)
						m_lstProps[i].AddTerminalProp(m_lstTerminalProps);
				}

				int rows = ReposItems(m_listRect.Top) / RowHeight;
				int visibleRows = Math.Max(1, m_listRect.Height / RowHeight);
				bool scroll = rows > visibleRows;
				if (scroll)
				{
					int width = SystemInformation.VerticalScrollBarWidth;
					m_listRect.Width -= width;
					m_scrollBar.Bounds = new Rectangle(m_listRect.Right, m_listRect.Top, width, m_listRect.Height);
					m_scrollBar.Maximum = rows - 1;
					m_scrollBar.LargeChange = visibleRows;
					m_scrollBar.Value = Math.Min(m_scrollBar.Value, rows - visibleRows);
				}
				else
				{
					m_scrollBar.Value = 0;
				}
				m_scrollBar.Visible = scroll;

				ReposItems(m_listRect.Top - m_scrollBar.Value * RowHeight);
			}
			finally
			{
				m_inLayout = false;
			}
		}

		// Places the rows from y down; returns the height they take.
		private int ReposItems(int y)
		{
			int top = y;
			PropertyListItemCollection list = m_alphabeticMode ? m_lstTerminalProps : m_lstProps;
			for (int i = 0; i < list.Count; i++)
				list[i].Repos(ref y);
			return y - top;
		}

		/// <summary>
		/// Scrolls the list so that the item's row is inside ListRect.
		/// </summary>
		public void EnsureVisible(PropertyListItem item)
		{
			if (item == null || item.PropertyRect.IsEmpty || !m_scrollBar.Visible)
				return;

			Rectangle rect = item.PropertyRect;
			int row = m_scrollBar.Value + (rect.Top - m_listRect.Top) / RowHeight;
			if (rect.Top < m_listRect.Top)
				m_scrollBar.Value = row;
			else if (rect.Bottom > m_listRect.Bottom)
				m_scrollBar.Value = Math.Min(row - m_scrollBar.LargeChange + 1, m_scrollBar.Maximum - m_scrollBar.LargeChange + 1);
		}

		/// <summary>
		/// The item at the point, and which part of its row it is in (see PropertyListItem.HitTest).
		/// </summary>
		public PropertyListItem HitTest(Point point, ref ItemClickArea area)
		{
			if (!m_listRect.Contains(point))
				return null;

			PropertyListItemCollection list = m_alphabeticMode ? m_lstTerminalProps : m_lstProps;
			for (int i = 0; i < list.Count; i++)
			{
				PropertyListItem item = list[i].HitTest(point, ref area);
				if (item != null)
					return item;
			}
			return null;
		}

		/// <summary>
		/// True while the user drags the column or the description splitter.
		/// </summary>
		public bool IsTrackMode()
		{
			return m_track != TrackMode.None;
		}

		private void OnPropertiesChanged(object sender, CollectionChangeEventArgs e)
		{
			AdjustLayout();
			Invalidate();
		}

		private void OnScroll(object sender, EventArgs e)
		{
			if (m_inLayout)
				return;
			EndEditItem(true);
			AdjustLayout();
			Invalidate();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			EndEditItem(true);
			AdjustLayout();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			m_boldFont.Dispose();
			m_boldFont = new Font(Font, FontStyle.Bold);
			AdjustLayout();
			Invalidate();
		}

		#endregion

		#region Editing

		/// <summary>
		/// Opens the in-place editor of the item (an item's value, not a group's).
		/// </summary>
		public bool EditItem(PropertyListItem item, Point point)
		{
			if (item == null || (item.IsGroup && !item.IsValueList) || item.IsInPlaceEditing())
				return false;

			if (item != m_selection)
				Selection = item;

			if (!item.OnEdit(point))
				return false;

			// A double click on the editor goes to the item, e.g. to step through its options.
			item.m_controlInPlace.DoubleClick += delegate { item.OnDblClick(point); };
			Invalidate(item.PropertyRect);
			return true;
		}

		/// <summary>
		/// Closes the selection's editor, first taking its text as the new value when updateValue is set.
		/// </summary>
		private void EndEditItem(bool updateValue)
		{
			PropertyListItem item = m_selection;
			if (item == null || !item.IsInPlaceEditing())
				return;

			if (updateValue)
				item.OnUpdateValue();
			item.OnEndEdit();

			// Once an editor is destroyed, only its row needs painting again.
			if (m_blockNextRedraw)
				Invalidate(item.PropertyRect);
			else
				Invalidate();
			m_blockNextRedraw = false;
		}

		/// <summary>
		/// Lets the next repaint after an edit cover the edited row only.
		/// </summary>
		public void BlockNextRedraw(bool block)
		{
			m_blockNextRedraw = block;
		}

		/// <summary>
		/// Called by the items when one of their properties changed. A new value of the selection is
		/// validated: a rejected one gives way to the last accepted value.
		/// </summary>
		public virtual void OnItemPropertyChanged(PropertyListItem item, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Value" && item == m_selection && !m_validating)
			{
				using (ValidatePropertyEventArgs args = new ValidatePropertyEventArgs(item, item.Value))
				{
					OnValidateProperty(args);
					if (!args.Valid)
					{
						m_validating = true;
						try
						{
							item.Value = m_validValue;
						}
						finally
						{
							m_validating = false;
						}
					}
				}
				m_validValue = item.Value;
			}
			Invalidate();
		}

		protected virtual void OnValidateProperty(ValidatePropertyEventArgs e)
		{
			if (ValidateProperty != null)
				ValidateProperty(this, e);
		}

		protected virtual void OnSelectionChanged(SelectionChangeEventArgs e)
		{
			if (SelectionChanged != null)
				SelectionChanged(this, e);
		}

		protected virtual void OnNeedTipText(NeedTipTextEventArgs e)
		{
			if (NeedTipText != null)
				NeedTipText(this, e);
		}

		#endregion

		#region Painting

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			VisualManager vm = VisualManager.GetInstance();

			g.FillRectangle(vm.VisualData.BrushWindow, ClientRectangle);
			vm.OnFillPropListBackground(new ControlVisualDef(g, ClientRectangle, this));

			Region oldClip = g.Clip;
			g.SetClip(m_listRect);
			PropertyListItemCollection list = m_alphabeticMode ? m_lstTerminalProps : m_lstProps;
			for (int i = 0; i < list.Count; i++)
				DrawItem(g, list[i]);
			g.Clip = oldClip;

			Rectangle rectDescr = DescriptionRect;
			if (!rectDescr.IsEmpty)
			{
				using (SolidBrush br = new SolidBrush(vm.GetPropListGroupColor(UseControlBarColors)))
					g.FillRectangle(br, rectDescr);
				using (Pen pen = new Pen(vm.GetPropListGridColor(VSDotNetLook)))
					g.DrawRectangle(pen, rectDescr.Left, rectDescr.Top, rectDescr.Width - 1, rectDescr.Height - 1);

				if (m_selection != null)
				{
					rectDescr.Inflate(-4, -4);
					m_selection.OnDrawDescription(g, rectDescr, vm.GetPropListDescriptionColor());
				}
			}
			base.OnPaint(e);
		}

		// Draws the item's row and then its sub-items' rows.
		private void DrawItem(Graphics g, PropertyListItem item)
		{
			Rectangle rect = item.PropertyRect;
			if (!rect.IsEmpty && rect.IntersectsWith(m_listRect))
			{
				VisualManager vm = VisualManager.GetInstance();
				Color clrGroup = vm.GetPropListGroupColor(UseControlBarColors);
				Color clrText = item.Enabled ? vm.GetPropListItemTextColor() : vm.VisualData.ClrGrayedText;
				bool plainGroup = item.IsGroup && !item.IsValueList;
				int nColumn = m_listRect.Left + PropertyColumnWidth;

				using (SolidBrush brGroup = new SolidBrush(clrGroup))
				using (Pen penGrid = new Pen(vm.GetPropListGridColor(VSDotNetLook)))
				{
					// The indent left of the row, and a whole group row, take the group colour.
					g.FillRectangle(brGroup, m_listRect.Left, rect.Top, rect.Left - m_listRect.Left, rect.Height);
					if (plainGroup)
						g.FillRectangle(brGroup, rect);

					Rectangle rectName = Rectangle.FromLTRB(rect.Left, rect.Top, plainGroup ? rect.Right : nColumn, rect.Bottom);
					if (item.IsGroup)
					{
						DrawExpandBox(g, new Rectangle(rect.Left, rect.Top, rect.Height, rect.Height), item.Expanded, clrText);
						rectName.X += rect.Height;
						rectName.Width -= rect.Height;
					}
					item.OnDrawName(g, rectName, plainGroup ? m_boldFont : Font, clrText);

					if (!plainGroup)
					{
						item.OnDrawValue(g, Rectangle.FromLTRB(nColumn + 5, rect.Top, rect.Right, rect.Bottom), Font, clrText);
						g.DrawLine(penGrid, nColumn, rect.Top, nColumn, rect.Bottom - 1);
					}
					g.DrawLine(penGrid, rect.Left, rect.Bottom - 1, rect.Right, rect.Bottom - 1);
				}

				if (item.IsInPlaceEditing() && item.HasButton && !item.ButtonRect.IsEmpty)
					DrawButton(g, item);
			}

			for (int i = 0; i < item.SubItemsCollection.Count; i++)
				DrawItem(g, item.SubItemsCollection[i]);
		}

		private void DrawExpandBox(Graphics g, Rectangle rect, bool expanded, Color color)
		{
			Rectangle box = new Rectangle(rect.Left + (rect.Width - 9) / 2, rect.Top + (rect.Height - 9) / 2, 8, 8);
			using (Pen pen = new Pen(color))
			{
				g.FillRectangle(SystemBrushes.Window, box);
				VisualManager.GetInstance().OnFillPropListBackground(new ControlVisualDef(g, box, this));
				g.DrawRectangle(pen, box);
				int y = box.Top + 4;
				g.DrawLine(pen, box.Left + 2, y, box.Right - 2, y);
				if (!expanded)
					g.DrawLine(pen, box.Left + 4, box.Top + 2, box.Left + 4, box.Bottom - 2);
			}
		}

		// The button of the edited item: a drop-down arrow for a list or popup, else three dots.
		private void DrawButton(Graphics g, PropertyListItem item)
		{
			Rectangle rect = item.ButtonRect;
			ButtonState state = item.ButtonHighlighted ? ButtonState.Normal : ButtonState.Flat;
			if (item.HasList || item.HasCustomPopup)
			{
				ControlPaint.DrawComboButton(g, rect, state);
				return;
			}
			ControlPaint.DrawButton(g, rect, state);
			TextRenderer.DrawText(g, "...", Font, rect, SystemColors.ControlText,
				TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
		}

		#endregion

		#region Mouse and keyboard

		private bool OnColumnSplitter(Point pt)
		{
			return m_listRect.Contains(pt) && Math.Abs(pt.X - m_listRect.Left - PropertyColumnWidth) <= 2;
		}

		private bool OnDescriptionSplitter(Point pt)
		{
			return m_descriptionAreaEnabled && Math.Abs(pt.Y - m_listRect.Bottom - SplitterGap / 2) <= 2;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			PropertyListItem sel = m_selection;
			if (e.Button == MouseButtons.Left && sel != null && sel.IsInPlaceEditing() && sel.HasButton && sel.ButtonRect.Contains(e.Location))
			{
				sel.OnClickButton(e.Location);
				return;
			}

			// The text typed so far becomes the value before the list takes the focus.
			EndEditItem(true);
			Focus();

			if (e.Button == MouseButtons.Left && (OnColumnSplitter(e.Location) || OnDescriptionSplitter(e.Location)))
			{
				m_track = OnColumnSplitter(e.Location) ? TrackMode.Column : TrackMode.Description;
				Capture = true;
				return;
			}

			ItemClickArea area = ItemClickArea.ClickName;
			PropertyListItem item = HitTest(e.Location, ref area);
			if (item == null)
				return;

			bool selChanged = item != m_selection;
			Selection = item;

			if (e.Button == MouseButtons.Right)
			{
				if (area == ItemClickArea.ClickValue)
					item.OnRClickValue(e.Location, selChanged);
				else
					item.OnRClickName(e.Location);
			}
			else if (e.Button == MouseButtons.Left)
			{
				if (area == ItemClickArea.ClickExpandBox)
					item.Expanded = !item.Expanded;
				else if (area == ItemClickArea.ClickName)
					item.OnClickName(e.Location);
				else if (!selChanged || item.ProcessFirstClick)
					EditItem(item, e.Location);
			}
		}

		protected override void WndProc(ref Message m)
		{
			// A press takes the typed text before the list can take the focus from the editor, whose
			// losing it closes the editor without the text; a press on the editor's button clicks the
			// button here, before that focus change closes the editor.
			if (m.Msg == 0x0201 && m_selection != null)	//WM_LBUTTONDOWN
			{
				Point pt = new Point((short)m.LParam.ToInt32(), (short)(m.LParam.ToInt32() >> 16));
				if (!(m_selection.HasButton && m_selection.ButtonRect.Contains(pt)))
					EndEditItem(true);
				else if (m_selection.IsInPlaceEditing())
				{
					m_selection.OnClickButton(pt);
					return;
				}
			}
			base.WndProc(ref m);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);

			ItemClickArea area = ItemClickArea.ClickName;
			PropertyListItem item = HitTest(e.Location, ref area);
			if (item == null)
				return;

			if (area == ItemClickArea.ClickName && item.IsGroup)
				item.Expanded = !item.Expanded;
			else if (area == ItemClickArea.ClickValue)
				item.OnDblClick(e.Location);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			if (m_track == TrackMode.Column)
			{
				m_columnWidth = Math.Max(RowHeight, Math.Min(e.X - m_listRect.Left, m_listRect.Width - RowHeight));
				AdjustLayout();
				Invalidate();
				return;
			}
			if (m_track == TrackMode.Description)
			{
				m_descriptionHeight = Math.Max(RowHeight, Math.Min(ClientRectangle.Bottom - e.Y - SplitterGap / 2, ClientRectangle.Height - 2 * RowHeight));
				AdjustLayout();
				Invalidate();
				return;
			}

			ItemClickArea area = ItemClickArea.ClickName;
			PropertyListItem item = HitTest(e.Location, ref area);

			if (OnColumnSplitter(e.Location))
				Cursor = Cursors.VSplit;
			else if (OnDescriptionSplitter(e.Location))
				Cursor = Cursors.HSplit;
			else if (item == null || area != ItemClickArea.ClickValue || !item.OnSetCursor())
				Cursor = Cursors.Default;

			PropertyListItem sel = m_selection;
			if (sel != null && sel.IsInPlaceEditing() && sel.HasButton)
				sel.ButtonHighlighted = sel.ButtonRect.Contains(e.Location);

			UpdateTip(item, area, e.Location);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (m_track != TrackMode.None)
			{
				m_track = TrackMode.None;
				Capture = false;
			}
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			if (m_scrollBar.Visible)
			{
				int max = m_scrollBar.Maximum - m_scrollBar.LargeChange + 1;
				m_scrollBar.Value = Math.Max(0, Math.Min(max, m_scrollBar.Value - e.Delta / 120 * 3));
			}
		}

		// The tip over an item comes from NeedTipText, or else is the item's truncated name or value.
		private void UpdateTip(PropertyListItem item, ItemClickArea area, Point pt)
		{
			if (item == m_tipItem && area == m_tipArea)
				return;
			m_tipItem = item;
			m_tipArea = area;

			string tip = "";
			if (item != null)
			{
				using (NeedTipTextEventArgs e = new NeedTipTextEventArgs(item, area, pt.X, pt.Y))
				{
					OnNeedTipText(e);
					if (e.Handled)
						tip = e.TipText;
					else
						tip = area == ItemClickArea.ClickValue ? item.GetValueTooltip() : item.GetNameTooltip();
				}
			}
			m_toolTip.SetToolTip(this, tip);
		}

		/// <summary>
		/// Enter ends an edit (or opens one, or toggles a group), Escape undoes it, Up and Down move
		/// the selection; these reach the list from its editors as well.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			PropertyListItem sel = m_selection;
			switch (keyData)
			{
				case Keys.Enter:
					if (sel == null)
						break;
					if (sel.IsInPlaceEditing())
						EndEditItem(true);
					else if (sel.IsGroup && !sel.IsValueList)
						sel.Expanded = !sel.Expanded;
					else
						EditItem(sel, Point.Empty);
					return true;

				case Keys.Escape:
					if (sel == null || !sel.IsInPlaceEditing())
						break;
					sel.UndoEdit();
					EndEditItem(false);
					return true;

				case Keys.Up:
				case Keys.Down:
					if (sel != null && sel.IsPopupDisplayed())
						break;
					SelectNext(keyData == Keys.Down ? 1 : -1);
					return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		// Moves the selection to the next or previous shown row.
		private void SelectNext(int step)
		{
			ArrayList rows = new ArrayList();
			PropertyListItemCollection list = m_alphabeticMode ? m_lstTerminalProps : m_lstProps;
			for (int i = 0; i < list.Count; i++)
				AddShownRows(list[i], rows);
			if (rows.Count == 0)
				return;

			int index = rows.IndexOf(m_selection) + step;
			if (m_selection == null)
				index = 0;
			if (index >= 0 && index < rows.Count)
			{
				Selection = (PropertyListItem)rows[index];
				EnsureVisible(m_selection);
			}
		}

		private static void AddShownRows(PropertyListItem item, ArrayList rows)
		{
			if (!item.PropertyRect.IsEmpty)
				rows.Add(item);
			for (int i = 0; i < item.SubItemsCollection.Count; i++)
				AddShownRows(item.SubItemsCollection[i], rows);
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_toolTip.Dispose();
				m_boldFont.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
