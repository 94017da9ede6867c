using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.Shared
{
	/// <summary>
	/// Holds command objects (<see cref="ICommandObject"/>), lays them out in rows, tracks the
	/// object under the mouse and the pressed one, paints them through the visual manager and
	/// raises <see cref="ExecuteCommand"/> when an object is clicked.
	/// In component mode (<see cref="AlwaysContainerMode"/> or a <see cref="ParentContainer"/>)
	/// the panel shows no window of its own: its Bounds are in the container's client
	/// coordinates, the container paints it through <see cref="OnDraw"/> and feeds it the mouse.
	/// </summary>
	[ToolboxItem(false)]
	public class CommandPanel : Control
	{
		#region Fields

		/// <summary>
		/// Set while a context popup menu is shown exclusively; popup menus read it to decide
		/// whether to close.
		/// </summary>
		public static bool ExclusiveContextMenuMode;

		private CollectionWithEvents m_items;
		private CollectionWithEvents m_hookedItems;
		private CommandPanelHighlightMode m_highlightMode;
		private Size m_preferredObjectSize;
		private Padding m_objectAreaPadding;
		private int m_columns;
		private BorderStyle m_borderStyle;
		private VisualStyle? m_visualStyle;
		private bool m_isDialogControl;
		private bool m_alwaysSelectOnMouseUp;
		private bool m_sizeToObjectArea;
		private bool m_popupMenuMode;
		private bool m_initiatedByKeyboard;

		// component mode
		private Control m_parentContainer;
		private bool m_alwaysContainerMode;
		private bool m_hidden;
		private bool m_isTransparent;
		private bool m_disableMouseProcessing;
		private readonly ArrayList m_components;
		private CommandPanel m_hoverComponent;
		private CommandPanel m_pressedComponent;
		private bool m_containerHover;

		// mouse state
		private ICommandObject m_highlightedObject;
		private ICommandObject m_pressedObject;
		private bool m_mouseDown;

		// scrolling
		private bool m_enableScrolling;
		private int m_scrollOffset;
		private int m_scrollMaxOffset;
		private int m_scrollTarget;
		private int m_scrollStep;
		private readonly Timer m_scrollTimer;
		private readonly CommandButton m_leftScroll;
		private readonly CommandButton m_rightScroll;

		/// <summary>
		/// Width of the scroll buttons the default layout puts at both ends of the object area.
		/// </summary>
		public static int ScrollButtonSize = 12;

		private static readonly object EventExecuteCommand = new object();
		private static readonly object EventCalcCommandObjectSize = new object();

		#endregion

		#region Construction

		public CommandPanel()
		{
			bool bSuccess = false;
			try
			{
				m_items = new CollectionWithEvents();
				m_components = new ArrayList();
				m_highlightMode = CommandPanelHighlightMode.ToolBarBehavior;
				m_preferredObjectSize = new Size(23, 22);
				m_objectAreaPadding = Padding.Empty;

				m_leftScroll = new CommandButton();
				m_leftScroll.InternalImageID = IMAGES_IDS.IdArrowLeft;
				m_leftScroll.Visible = false;
				m_rightScroll = new CommandButton();
				m_rightScroll.InternalImageID = IMAGES_IDS.IdArrowRight;
				m_rightScroll.Visible = false;

				m_scrollTimer = new Timer();
				m_scrollTimer.Interval = 20;
				m_scrollTimer.Enabled = false;
				m_scrollTimer.Tick += new EventHandler(OnScrollTimerTick);

				SetStyle(ControlStyles.UserPaint, true);
				SetStyle(ControlStyles.AllPaintingInWmPaint, true);
				SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
				SetStyle(ControlStyles.ResizeRedraw, true);
				bSuccess = true;
			}
			finally
			{
				if (!bSuccess)
				{
					base.Dispose(true);
				}
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// Occurs when a command object of the panel is executed (clicked or chosen by keyboard).
		/// </summary>
		public event ExecuteCommandEventHandler ExecuteCommand
		{
			add { Events.AddHandler(EventExecuteCommand, value); }
			remove { Events.RemoveHandler(EventExecuteCommand, value); }
		}

		public void raise_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
		{
			ExecuteCommandEventHandler h = (ExecuteCommandEventHandler)Events[EventExecuteCommand];
			if (h != null)
			{
				h(sender, e);
			}
		}

		/// <summary>
		/// Lets a handler supply the size of a command object during layout.
		/// </summary>
		public event CalcCommandObjectSizeEventHandler CalcCommandObjectSize
		{
			add { Events.AddHandler(EventCalcCommandObjectSize, value); }
			remove { Events.RemoveHandler(EventCalcCommandObjectSize, value); }
		}

		protected virtual void OnExecuteCommand(ExecuteCommandEventArgs e)
		{
			raise_ExecuteCommand(this, e);
		}

		protected virtual void OnCalcCommandObjectSize(CalcCommandObjectSizeEventArgs e)
		{
			CalcCommandObjectSizeEventHandler h = (CalcCommandObjectSizeEventHandler)Events[EventCalcCommandObjectSize];
			if (h != null)
			{
				h(this, e);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the command objects of the panel. Derived panels return their own collection.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual CollectionWithEvents ItemCollection
		{
			get { return m_items; }
			set { m_items = value; }
		}

		[Category("Behavior")]
		[DefaultValue(CommandPanelHighlightMode.ToolBarBehavior)]
		public CommandPanelHighlightMode HighlightMode
		{
			get { return m_highlightMode; }
			set { m_highlightMode = value; }
		}

		/// <summary>
		/// Gets or sets the size offered to each command object when the panel lays it out; it is
		/// also the row height and column width of the panel.
		/// </summary>
		[Category("Layout")]
		public Size PreferredObjectSize
		{
			get { return m_preferredObjectSize; }
			set { m_preferredObjectSize = value; }
		}

		/// <summary>
		/// Gets or sets the space between the panel's edges and its command objects.
		/// </summary>
		[Category("Layout")]
		public Padding ObjectAreaPadding
		{
			get { return m_objectAreaPadding; }
			set { m_objectAreaPadding = value; }
		}

		/// <summary>
		/// Gets or sets how many objects the layout puts in a row; 0 puts as many as fit.
		/// </summary>
		[Category("Layout")]
		[DefaultValue(0)]
		public int Columns
		{
			get { return m_columns; }
			set { m_columns = Math.Max(0, value); }
		}

		/// <summary>
		/// Gets or sets the border drawn round the panel.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(BorderStyle.None)]
		public BorderStyle BorderStyle
		{
			get { return m_borderStyle; }
			set
			{
				m_borderStyle = value;
				RedrawPanel();
			}
		}

		/// <summary>
		/// Gets or sets whether the panel sits in a dialog; the visual manager then fills it with
		/// the dialog colour.
		/// </summary>
		[DefaultValue(false)]
		public bool IsDialogControl
		{
			get { return m_isDialogControl; }
			set { m_isDialogControl = value; }
		}

		/// <summary>
		/// Gets or sets the visual style the panel and its command objects draw with; until it is
		/// set the panel follows the current visual style.
		/// </summary>
		[Category("Appearance")]
		public virtual VisualStyle VisualStyle
		{
			get { return m_visualStyle ?? VisualManager.CurrentVisualStyle; }
			set
			{
				m_visualStyle = value;
				RedrawPanel();
			}
		}

		/// <summary>
		/// Gets the area the command objects are laid out in: the panel area inside the border,
		/// less ObjectAreaPadding.
		/// </summary>
		[Browsable(false)]
		public virtual Rectangle InternalClientRect
		{
			get
			{
				Rectangle rect = VisibleRect;
				int border = BorderWidth;
				rect.Inflate(-border, -border);
				rect.X += m_objectAreaPadding.Left;
				rect.Y += m_objectAreaPadding.Top;
				rect.Width -= m_objectAreaPadding.Horizontal;
				rect.Height -= m_objectAreaPadding.Vertical;
				return rect;
			}
		}

		private int BorderWidth
		{
			get
			{
				switch (m_borderStyle)
				{
					case BorderStyle.FixedSingle:
						return 1;
					case BorderStyle.Fixed3D:
						return 2;
				}
				return 0;
			}
		}

		/// <summary>
		/// Gets the area of the panel: its Bounds in component mode, otherwise its client area.
		/// </summary>
		[Browsable(false)]
		public Rectangle VisibleRect
		{
			get { return IsComponentMode ? Bounds : ClientRectangle; }
		}

		/// <summary>
		/// Gets or sets whether an object is executed on mouse up even when the mouse was not
		/// pressed on it.
		/// </summary>
		[DefaultValue(false)]
		public virtual bool AlwaysSelectOnMouseUp
		{
			get { return m_alwaysSelectOnMouseUp; }
			set { m_alwaysSelectOnMouseUp = value; }
		}

		/// <summary>
		/// Gets or sets whether the panel resizes itself to its command objects after layout.
		/// </summary>
		[DefaultValue(false)]
		public virtual bool SizeToObjectArea
		{
			get { return m_sizeToObjectArea; }
			set { m_sizeToObjectArea = value; }
		}

		[Browsable(false)]
		[DefaultValue(false)]
		public bool PopupMenuMode
		{
			get { return m_popupMenuMode; }
			set { m_popupMenuMode = value; }
		}

		/// <summary>
		/// Gets or sets whether the current highlight change comes from the keyboard.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool InitiatedByKeyboard
		{
			get { return m_initiatedByKeyboard; }
			set { m_initiatedByKeyboard = value; }
		}

		/// <summary>
		/// Gets or sets the control the panel draws into in component mode.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual Control ParentContainer
		{
			get { return m_parentContainer; }
			set
			{
				if (m_parentContainer == value)
				{
					return;
				}
				HookContainer(false);
				m_parentContainer = value;
				HookContainer(true);
			}
		}

		/// <summary>
		/// Gets or sets whether the panel is always used inside a container and never shown as a
		/// window of its own.
		/// </summary>
		[DefaultValue(false)]
		public bool AlwaysContainerMode
		{
			get { return m_alwaysContainerMode; }
			set { m_alwaysContainerMode = value; }
		}

		/// <summary>
		/// Gets whether the panel is drawn into a container rather than into its own window.
		/// </summary>
		[Browsable(false)]
		public bool IsComponentMode
		{
			get { return m_alwaysContainerMode || m_parentContainer != null; }
		}

		/// <summary>
		/// Gets the window the panel is seen in: itself, or in component mode the nearest container
		/// that has a window of its own.
		/// </summary>
		[Browsable(false)]
		public Control VisibleContainer
		{
			get
			{
				if (!IsComponentMode)
				{
					return this;
				}
				Control container = (m_parentContainer != null) ? m_parentContainer : Parent;
				CommandPanel panel = container as CommandPanel;
				if (panel != null && panel.IsComponentMode)
				{
					return panel.VisibleContainer;
				}
				return container;
			}
		}

		/// <summary>
		/// Gets or sets whether the panel is hidden: a hidden panel draws nothing and ignores the
		/// mouse.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(false)]
		public bool Hidden
		{
			get { return m_hidden; }
			set
			{
				if (m_hidden != value)
				{
					m_hidden = value;
					RedrawPanel();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the panel leaves its background unpainted.
		/// </summary>
		[DefaultValue(false)]
		public bool IsTransparent
		{
			get { return m_isTransparent; }
			set { m_isTransparent = value; }
		}

		[Browsable(false)]
		[DefaultValue(false)]
		public bool DisableMouseProcessing
		{
			get { return m_disableMouseProcessing; }
			set { m_disableMouseProcessing = value; }
		}

		/// <summary>
		/// Gets or sets the highlighted command object.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ICommandObject HighlightedObject
		{
			get { return m_highlightedObject; }
			set
			{
				if (m_highlightedObject == value)
				{
					return;
				}
				if (m_highlightedObject != null)
				{
					m_highlightedObject.Highlighted = false;
					RedrawObject(m_highlightedObject);
				}
				m_highlightedObject = value;
				if (value != null)
				{
					value.Highlighted = true;
					RedrawObject(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the panel scrolls its objects when they do not fit.
		/// </summary>
		[DefaultValue(false)]
		public virtual bool EnableScrolling
		{
			get { return m_enableScrolling; }
			set
			{
				m_enableScrolling = value;
				UpdateScrollButtons();
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ScrollOffset
		{
			get { return m_scrollOffset; }
			set
			{
				m_scrollOffset = value;
				UpdateScrollButtons();
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ScrollMaxOffset
		{
			get { return m_scrollMaxOffset; }
			set
			{
				m_scrollMaxOffset = value;
				// A smaller range brings the offset back within 0..max.
				m_scrollOffset = Math.Max(0, Math.Min(m_scrollOffset, m_scrollMaxOffset));
				UpdateScrollButtons();
			}
		}

		/// <summary>
		/// Gets the timer that animates <see cref="ScrollCommandPanel"/>; it runs while a scroll is
		/// in progress.
		/// </summary>
		[Browsable(false)]
		public Timer ScrollTimer
		{
			get { return m_scrollTimer; }
		}

		[Browsable(false)]
		public CommandButton LeftScroll
		{
			get { return m_leftScroll; }
		}

		[Browsable(false)]
		public CommandButton RightScroll
		{
			get { return m_rightScroll; }
		}

		#endregion

		#region Layout

		/// <summary>
		/// Offers each visible object PreferredObjectSize (or what a CalcCommandObjectSize handler
		/// gives) and places the objects in rows inside InternalClientRect, left to right; a row
		/// ends after an object whose Wrap is set, after Columns objects, or, without scrolling,
		/// when the next object would pass the right edge. With scrolling the row is shifted left
		/// by ScrollOffset.
		/// </summary>
		public virtual void AdjustLayout()
		{
			HookItems();

			Rectangle area = InternalClientRect;
			int left = area.Left - (m_enableScrolling ? m_scrollOffset : 0);
			int x = left;
			int y = area.Top;
			int rowHeight = 0;
			int column = 0;
			int right = area.Left;
			int bottom = area.Top;

			CollectionWithEvents items = ItemCollection;
			for (int i = 0; items != null && i < items.Count; i++)
			{
				ICommandObject obj = items[i] as ICommandObject;
				if (obj == null || !obj.Visible || obj.Hidden || obj.CustomLayout)
				{
					continue;
				}

				Size size = CalcObjectSize(obj);
				Padding margin = obj.Margin;
				if (!m_enableScrolling && x > left && x + margin.Horizontal + size.Width > area.Right)
				{
					x = left;
					y += rowHeight;
					rowHeight = 0;
					column = 0;
				}

				obj.Bounds = new Rectangle(x + margin.Left, y + margin.Top, size.Width, size.Height);
				x += margin.Horizontal + size.Width;
				rowHeight = Math.Max(rowHeight, margin.Vertical + size.Height);
				right = Math.Max(right, x + (m_enableScrolling ? m_scrollOffset : 0));
				bottom = Math.Max(bottom, y + rowHeight);

				if (obj.Wrap || (m_columns > 0 && ++column == m_columns))
				{
					x = left;
					y += rowHeight;
					rowHeight = 0;
					column = 0;
				}
			}

			if (m_enableScrolling)
			{
				ScrollMaxOffset = Math.Max(0, right - area.Right);
				Rectangle rectScroll = new Rectangle(area.Left, area.Top, ScrollButtonSize, area.Height);
				m_leftScroll.Bounds = rectScroll;
				rectScroll.X = area.Right - ScrollButtonSize;
				m_rightScroll.Bounds = rectScroll;
			}

			if (m_sizeToObjectArea && !IsComponentMode)
			{
				Size = new Size(right - area.Left + m_objectAreaPadding.Horizontal,
					bottom - area.Top + m_objectAreaPadding.Vertical);
			}

			RedrawPanel();
		}

		/// <summary>
		/// Gets the width of a column of the panel, with the horizontal ObjectAreaPadding when
		/// asked.
		/// </summary>
		public int GetColumnWidth(bool includePadding = false)
		{
			return m_preferredObjectSize.Width + (includePadding ? m_objectAreaPadding.Horizontal : 0);
		}

		/// <summary>
		/// Gets the height of a row of the panel, with the vertical ObjectAreaPadding when asked.
		/// </summary>
		public int GetRowHeight(bool includePadding = false)
		{
			return m_preferredObjectSize.Height + (includePadding ? m_objectAreaPadding.Vertical : 0);
		}

		private Size CalcObjectSize(ICommandObject obj)
		{
			Size size = obj.OnCalculateSize(m_preferredObjectSize);
			using (CalcCommandObjectSizeEventArgs e = new CalcCommandObjectSizeEventArgs(obj, size))
			{
				OnCalcCommandObjectSize(e);
				if (e.Handled)
				{
					size = e.ObjectSize;
				}
			}
			return size;
		}

		/// <summary>
		/// Adds every command object of the panel and their sub items to the list.
		/// </summary>
		public virtual void GetItems(ArrayList list)
		{
			CollectionWithEvents items = ItemCollection;
			for (int i = 0; items != null && i < items.Count; i++)
			{
				ICommandObject obj = items[i] as ICommandObject;
				if (obj != null)
				{
					list.Add(obj);
					obj.GetSubItems(list);
				}
			}
		}

		#endregion

		#region Hit testing and selection

		/// <summary>
		/// Returns the visible command object whose Bounds hold the point, or null.
		/// </summary>
		public virtual ICommandObject ObjectFromPoint(Point point)
		{
			CollectionWithEvents items = ItemCollection;
			for (int i = 0; items != null && i < items.Count; i++)
			{
				ICommandObject obj = items[i] as ICommandObject;
				if (obj != null && obj.Visible && !obj.Hidden && obj.Bounds.Contains(point))
				{
					return obj;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first command object with the ID, or null.
		/// </summary>
		public ICommandObject ObjectFromID(int id)
		{
			CollectionWithEvents items = ItemCollection;
			for (int i = 0; items != null && i < items.Count; i++)
			{
				ICommandObject obj = items[i] as ICommandObject;
				if (obj != null && obj.ID == id)
				{
					return obj;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets whether the object can be highlighted, pressed and executed: visible, enabled and
		/// not a separator.
		/// </summary>
		public virtual bool CanSelectObject(ICommandObject obj)
		{
			return obj != null && obj.Visible && !obj.Hidden && obj.Enabled && !obj.IsSeparator;
		}

		/// <summary>
		/// Scrolls the panel so that the object is inside the object area.
		/// </summary>
		public virtual void EnsureVisible(ICommandObject @object)
		{
			if (@object == null || !m_enableScrolling)
			{
				return;
			}
			Rectangle area = InternalClientRect;
			Rectangle bounds = @object.Bounds;
			int offset = m_scrollOffset;
			if (bounds.Left < area.Left)
			{
				offset -= area.Left - bounds.Left;
			}
			else if (bounds.Right > area.Right)
			{
				offset += bounds.Right - area.Right;
			}
			offset = Math.Max(0, Math.Min(m_scrollMaxOffset, offset));
			if (offset != m_scrollOffset)
			{
				ScrollOffset = offset;
				AdjustLayout();
			}
		}

		/// <summary>
		/// Checks the object and unchecks every other checkable object of the panel.
		/// </summary>
		public void SetCheckedObject(ICommandObject @object)
		{
			CollectionWithEvents items = ItemCollection;
			for (int i = 0; items != null && i < items.Count; i++)
			{
				ICommandObject obj = items[i] as ICommandObject;
				if (obj != null && obj.Checkable)
				{
					bool check = (obj == @object);
					if (obj.Checked != check)
					{
						obj.Checked = check;
						RedrawObject(obj);
					}
				}
			}
		}

		/// <summary>
		/// Highlights the first (or last) object that can be selected.
		/// </summary>
		public void HighlightFirstLastCommandObject(bool first)
		{
			ArrayList list = GetSelectableObjects();
			HighlightedObject = (list.Count == 0) ? null : (ICommandObject)list[first ? 0 : list.Count - 1];
		}

		/// <summary>
		/// Moves the highlight to the next (or previous) selectable object: in collection order,
		/// or when <paramref name="vertical"/> is set to the nearest object in the next row below
		/// (or above). Past the last object the highlight wraps round when
		/// <paramref name="cycle"/> is set and is cleared otherwise.
		/// </summary>
		/// <returns>True if an object is highlighted afterwards.</returns>
		public bool HighlightNextCommandObject(bool forward, bool cycle, bool vertical)
		{
			ArrayList list = GetSelectableObjects();
			if (list.Count == 0)
			{
				HighlightedObject = null;
				return false;
			}

			ICommandObject current = m_highlightedObject;
			int index = (current != null) ? list.IndexOf(current) : -1;
			ICommandObject next = null;

			if (index < 0)
			{
				next = (ICommandObject)list[forward ? 0 : list.Count - 1];
			}
			else if (vertical)
			{
				next = NearestInNextRow(list, current, forward);
				if (next == null && cycle)
				{
					next = (ICommandObject)list[forward ? 0 : list.Count - 1];
				}
			}
			else
			{
				int nextIndex = index + (forward ? 1 : -1);
				if (nextIndex >= 0 && nextIndex < list.Count)
				{
					next = (ICommandObject)list[nextIndex];
				}
				else if (cycle)
				{
					next = (ICommandObject)list[forward ? 0 : list.Count - 1];
				}
			}

			HighlightedObject = next;
			return next != null;
		}

		private static ICommandObject NearestInNextRow(ArrayList list, ICommandObject current, bool down)
		{
			Rectangle cur = current.Bounds;
			int center = cur.Left + cur.Width / 2;
			ICommandObject best = null;
			int bestRow = 0;
			int bestDistance = 0;
			foreach (ICommandObject obj in list)
			{
				Rectangle r = obj.Bounds;
				int row = down ? r.Top - cur.Top : cur.Top - r.Top;
				if (row <= 0)
				{
					continue;
				}
				int distance = Math.Abs(r.Left + r.Width / 2 - center);
				if (best == null || row < bestRow || (row == bestRow && distance < bestDistance))
				{
					best = obj;
					bestRow = row;
					bestDistance = distance;
				}
			}
			return best;
		}

		private ArrayList GetSelectableObjects()
		{
			ArrayList list = new ArrayList();
			CollectionWithEvents items = ItemCollection;
			for (int i = 0; items != null && i < items.Count; i++)
			{
				ICommandObject obj = items[i] as ICommandObject;
				if (CanSelectObject(obj))
				{
					list.Add(obj);
				}
			}
			return list;
		}

		private ICommandObject SelectableObjectFromPoint(Point point)
		{
			ICommandObject obj = ObjectFromPoint(point);
			return CanSelectObject(obj) ? obj : null;
		}

		/// <summary>
		/// Stops a scroll in progress and releases the pressed and highlighted objects.
		/// </summary>
		public virtual void OnCancelMode()
		{
			m_scrollTimer.Stop();
			m_mouseDown = false;
			if (m_pressedObject != null)
			{
				m_pressedObject.Pressed = false;
				RedrawObject(m_pressedObject);
				m_pressedObject = null;
			}
			HighlightedObject = null;
		}

		#endregion

		#region Scrolling

		/// <summary>
		/// Scrolls the objects by <paramref name="delta"/> pixels (kept within 0..ScrollMaxOffset),
		/// <paramref name="step"/> pixels per tick of ScrollTimer.
		/// </summary>
		public void ScrollCommandPanel(int delta, int step)
		{
			m_scrollTarget = Math.Max(0, Math.Min(m_scrollMaxOffset, m_scrollOffset + delta));
			m_scrollStep = Math.Max(1, Math.Abs(step));
			if (m_scrollTarget != m_scrollOffset)
			{
				m_scrollTimer.Start();
			}
		}

		private void OnScrollTimerTick(object sender, EventArgs e)
		{
			int diff = m_scrollTarget - m_scrollOffset;
			int move = Math.Sign(diff) * Math.Min(Math.Abs(diff), m_scrollStep);
			ScrollOffset = m_scrollOffset + move;
			if (m_scrollOffset == m_scrollTarget)
			{
				m_scrollTimer.Stop();
			}
			AdjustLayout();
		}

		/// <summary>
		/// Called when a scroll button is pressed: scrolls by one column (one row when the scroll
		/// buttons run vertically).
		/// </summary>
		protected virtual void OnClickScrollButton(bool isLeftButton)
		{
			int page = (m_leftScroll.Bounds.Height > m_leftScroll.Bounds.Width) ? GetColumnWidth() : GetRowHeight();
			ScrollCommandPanel(isLeftButton ? -page : page, Math.Max(1, page / 2));
		}

		private void UpdateScrollButtons()
		{
			bool leftVisible = m_enableScrolling && m_scrollOffset > 0;
			bool rightVisible = m_enableScrolling && m_scrollOffset < m_scrollMaxOffset;
			if (m_leftScroll.Visible != leftVisible || m_rightScroll.Visible != rightVisible)
			{
				m_leftScroll.Visible = leftVisible;
				m_rightScroll.Visible = rightVisible;
				RedrawPanel();
			}
		}

		#endregion

		#region Painting

		/// <summary>
		/// Draws the panel into the rectangle: its background (unless transparent or in component
		/// mode, where the container paints it), the objects that meet the rectangle, and the
		/// visible scroll buttons.
		/// </summary>
		public virtual void OnDraw(Graphics grph, Rectangle rect)
		{
			if (m_hidden)
			{
				return;
			}
			HookItems();

			if (!m_isTransparent && !IsComponentMode)
			{
				ControlVisualDef def = new ControlVisualDef(grph, ClientRectangle, this);
				def.IsDialogControl = m_isDialogControl;
				def.PopupMenuMode = m_popupMenuMode;
				def.IsHorizontal = true;
				def.InternalClientRect = InternalClientRect;
				GetPanelVisualManager().OnFillBarBackground(def);
			}

			// The objects draw in the panel's style.
			VisualStyle style = VisualStyle;
			CollectionWithEvents items = ItemCollection;
			for (int i = 0; items != null && i < items.Count; i++)
			{
				ICommandObject obj = items[i] as ICommandObject;
				if (obj != null && obj.Visible && !obj.Hidden && obj.Bounds.IntersectsWith(rect))
				{
					CommandObject commandObject = obj as CommandObject;
					if (commandObject != null)
					{
						commandObject.VisualStyle = style;
					}
					obj.OnDraw(grph, obj.Bounds);
				}
			}

			if (m_borderStyle == BorderStyle.FixedSingle)
			{
				ControlPaint.DrawBorder(grph, VisibleRect, SystemColors.WindowFrame, ButtonBorderStyle.Solid);
			}
			else if (m_borderStyle == BorderStyle.Fixed3D)
			{
				ControlPaint.DrawBorder3D(grph, VisibleRect, Border3DStyle.Sunken);
			}

			if (m_enableScrolling)
			{
				if (m_leftScroll.Visible)
				{
					OnDrawCommandPanelScroll(grph, m_leftScroll, true, true);
				}
				if (m_rightScroll.Visible)
				{
					OnDrawCommandPanelScroll(grph, m_rightScroll, false, true);
				}
			}
		}

		/// <summary>
		/// Draws a scroll button of the panel through the visual manager.
		/// </summary>
		public virtual void OnDrawCommandPanelScroll(Graphics grph, CommandButton button, bool isLeft, bool isHorz)
		{
			DrawButtonDef def = new DrawButtonDef(grph, button.Bounds, button);
			def.Highlighted = button.Highlighted;
			def.Pressed = button.Pressed;
			def.IsDisabled = !button.Enabled;
			def.IsHorizontal = isHorz;
			GetPanelVisualManager().OnDrawPanelScrollButton(def, isLeft, isHorz);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (!IsComponentMode)
			{
				OnDraw(e.Graphics, e.ClipRectangle);
			}
			base.OnPaint(e);
		}

		private VisualManager GetPanelVisualManager()
		{
			VisualStyle style = VisualStyle;
			if (style == VisualManager.CurrentVisualStyle)
			{
				return VisualManager.GetInstance();
			}
			return VisualManager.CreateTemporary(style);
		}

		/// <summary>
		/// Repaints the object's area, in the container's window in component mode.
		/// </summary>
		private void RedrawObject(ICommandObject obj)
		{
			Rectangle rect = obj.Bounds;
			rect.Inflate(1, 1);
			InvalidateArea(rect);
		}

		private void RedrawPanel()
		{
			InvalidateArea(IsComponentMode ? Bounds : ClientRectangle);
		}

		private void InvalidateArea(Rectangle rect)
		{
			if (IsDisposed || m_hidden)
			{
				return;
			}
			Control target = VisibleContainer;
			if (target != null && !target.IsDisposed)
			{
				target.Invalidate(rect);
			}
		}

		/// <summary>
		/// Keeps the panel subscribed to the collection that ItemCollection currently returns, so a
		/// changed, added or removed object is repainted.
		/// </summary>
		private void HookItems()
		{
			CollectionWithEvents items = ItemCollection;
			if (items == m_hookedItems)
			{
				return;
			}
			if (m_hookedItems != null)
			{
				m_hookedItems.ItemPropertyChanged -= new PropertyChangedHandler(OnItemPropertyChanged);
				m_hookedItems.CollectionChanged -= new CollectionChangedHandler(OnItemCollectionChanged);
			}
			m_hookedItems = items;
			if (items != null)
			{
				items.ItemPropertyChanged += new PropertyChangedHandler(OnItemPropertyChanged);
				items.CollectionChanged += new CollectionChangedHandler(OnItemCollectionChanged);
			}
		}

		private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			ICommandObject obj = sender as ICommandObject;
			if (obj != null)
			{
				RedrawObject(obj);
			}
		}

		private void OnItemCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			if (e.Action == CollectionChangeAction.Remove || e.Action == CollectionChangeAction.Refresh)
			{
				if (m_highlightedObject != null && !ItemCollection.Contains(m_highlightedObject))
				{
					m_highlightedObject = null;
				}
				if (m_pressedObject != null && !ItemCollection.Contains(m_pressedObject))
				{
					m_pressedObject = null;
				}
			}
			RedrawPanel();
		}

		#endregion

		#region Mouse

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (!m_disableMouseProcessing && !m_hidden)
			{
				ProcessMouseDown(e);
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (!m_disableMouseProcessing && !m_hidden)
			{
				ProcessMouseMove(e);
			}
			// The panels drawn into this one get the mouse even when this panel (a toolbar)
			// handles its own objects.
			if (!m_hidden)
			{
				RouteMouseMove(e);
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (!m_disableMouseProcessing && !m_hidden)
			{
				ProcessMouseUp(e);
			}
			base.OnMouseUp(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			if (!m_mouseDown)
			{
				HighlightedObject = null;
			}
			if (m_hoverComponent != null)
			{
				CommandPanel component = m_hoverComponent;
				m_hoverComponent = null;
				component.OnMouseLeave(e);
			}
			base.OnMouseLeave(e);
		}

		private void ProcessMouseDown(MouseEventArgs e)
		{
			HookItems();
			Point point = e.Location;

			if (m_enableScrolling)
			{
				if (m_leftScroll.Visible && m_leftScroll.Bounds.Contains(point))
				{
					OnClickScrollButton(true);
					return;
				}
				if (m_rightScroll.Visible && m_rightScroll.Bounds.Contains(point))
				{
					OnClickScrollButton(false);
					return;
				}
			}

			if (e.Button != MouseButtons.Left)
			{
				return;
			}

			m_mouseDown = true;
			ICommandObject obj = SelectableObjectFromPoint(point);
			if (obj != null && !obj.OnMouseDown(e))
			{
				m_pressedObject = obj;
				obj.Pressed = true;
				RedrawObject(obj);
			}
			UpdateHighlight(obj);
		}

		private void ProcessMouseMove(MouseEventArgs e)
		{
			ICommandObject obj = SelectableObjectFromPoint(e.Location);
			if (m_pressedObject != null)
			{
				bool pressed = (obj == m_pressedObject);
				if (m_pressedObject.Pressed != pressed)
				{
					m_pressedObject.Pressed = pressed;
					RedrawObject(m_pressedObject);
				}
			}
			UpdateHighlight(obj);
		}

		private void ProcessMouseUp(MouseEventArgs e)
		{
			bool wasDown = m_mouseDown;
			ICommandObject pressed = m_pressedObject;
			m_mouseDown = false;
			m_pressedObject = null;
			if (pressed != null)
			{
				pressed.Pressed = false;
				RedrawObject(pressed);
			}

			ICommandObject obj = SelectableObjectFromPoint(e.Location);
			UpdateHighlight(obj);

			if (e.Button == MouseButtons.Left && obj != null &&
				((wasDown && obj == pressed) || m_alwaysSelectOnMouseUp))
			{
				if (!obj.OnMouseUp(e))
				{
					if (obj.Checkable)
					{
						SetCheckedObject(obj);
					}
					OnExecuteCommand(new ExecuteCommandEventArgs(this, obj, obj.ID));
				}
			}
		}

		/// <summary>
		/// Highlights the object under the mouse as HighlightMode says: while the mouse button is
		/// up only if hover highlighting is on; while it is down only the pressed object
		/// (HighlightOnlyPressedObject), any object but the pressed one (NoHighlightWhenCaptured),
		/// or the object under the mouse.
		/// </summary>
		private void UpdateHighlight(ICommandObject obj)
		{
			CommandPanelHighlightMode mode = m_highlightMode;
			ICommandObject target;
			if (!m_mouseDown)
			{
				bool hover = (mode & CommandPanelHighlightMode.HighlightAlways) != 0 ||
					(mode & (CommandPanelHighlightMode.NoHighlightOnMouseMove | CommandPanelHighlightMode.HighlightOnlyWhenCaptured)) == 0;
				target = hover ? obj : null;
			}
			else if ((mode & CommandPanelHighlightMode.HighlightOnlyPressedObject) != 0)
			{
				target = (obj == m_pressedObject) ? obj : null;
			}
			else if ((mode & CommandPanelHighlightMode.NoHighlightWhenCaptured) != 0)
			{
				target = (obj == m_pressedObject) ? null : obj;
			}
			else
			{
				target = obj;
			}
			HighlightedObject = target;
		}

		#endregion

		#region Component mode

		/// <summary>
		/// Passes a mouse press to the component panel (drawn into this one) under the mouse.
		/// </summary>
		public void RouteMouseDown(MouseEventArgs e)
		{
			CommandPanel component = ComponentFromPoint(e.Location);
			m_pressedComponent = component;
			if (component != null)
			{
				component.OnMouseDown(e);
			}
		}

		/// <summary>
		/// Passes a mouse release to the component panel that got the press, or else to the one
		/// under the mouse.
		/// </summary>
		public void RouteMouseUp(MouseEventArgs e)
		{
			CommandPanel component = (m_pressedComponent != null) ? m_pressedComponent : ComponentFromPoint(e.Location);
			m_pressedComponent = null;
			if (component != null)
			{
				component.OnMouseUp(e);
			}
		}

		private void RouteMouseMove(MouseEventArgs e)
		{
			CommandPanel component = (m_pressedComponent != null) ? m_pressedComponent : ComponentFromPoint(e.Location);
			if (m_hoverComponent != null && m_hoverComponent != component)
			{
				m_hoverComponent.OnMouseLeave(EventArgs.Empty);
			}
			m_hoverComponent = component;
			if (component != null)
			{
				component.OnMouseMove(e);
			}
		}

		/// <summary>
		/// Finds the component under the point among the panels given this one as ParentContainer
		/// and the child panels in component mode.
		/// </summary>
		private CommandPanel ComponentFromPoint(Point point)
		{
			for (int i = m_components.Count - 1; i >= 0; i--)
			{
				CommandPanel component = (CommandPanel)m_components[i];
				if (!component.IsDisposed && !component.Hidden && component.Bounds.Contains(point))
				{
					return component;
				}
			}
			foreach (Control child in Controls)
			{
				CommandPanel component = child as CommandPanel;
				if (component != null && component.IsComponentMode && component.ParentContainer == null &&
					!component.Hidden && component.Bounds.Contains(point))
				{
					return component;
				}
			}
			return null;
		}

		/// <summary>
		/// A container panel routes the mouse to its components itself; any other container's
		/// mouse events are followed here.
		/// </summary>
		private void HookContainer(bool hook)
		{
			Control container = m_parentContainer;
			if (container == null)
			{
				return;
			}
			CommandPanel panel = container as CommandPanel;
			if (panel != null)
			{
				if (hook)
				{
					panel.m_components.Add(this);
				}
				else
				{
					panel.m_components.Remove(this);
					if (panel.m_hoverComponent == this)
					{
						panel.m_hoverComponent = null;
					}
					if (panel.m_pressedComponent == this)
					{
						panel.m_pressedComponent = null;
					}
				}
				return;
			}
			if (hook)
			{
				container.MouseDown += new MouseEventHandler(OnContainerMouseDown);
				container.MouseMove += new MouseEventHandler(OnContainerMouseMove);
				container.MouseUp += new MouseEventHandler(OnContainerMouseUp);
				container.MouseLeave += new EventHandler(OnContainerMouseLeave);
			}
			else
			{
				container.MouseDown -= new MouseEventHandler(OnContainerMouseDown);
				container.MouseMove -= new MouseEventHandler(OnContainerMouseMove);
				container.MouseUp -= new MouseEventHandler(OnContainerMouseUp);
				container.MouseLeave -= new EventHandler(OnContainerMouseLeave);
			}
		}

		private void OnContainerMouseDown(object sender, MouseEventArgs e)
		{
			if (!m_hidden && Bounds.Contains(e.Location))
			{
				OnMouseDown(e);
			}
		}

		private void OnContainerMouseMove(object sender, MouseEventArgs e)
		{
			if (m_hidden)
			{
				return;
			}
			bool inside = Bounds.Contains(e.Location);
			if (inside || m_mouseDown)
			{
				m_containerHover = true;
				OnMouseMove(e);
			}
			else if (m_containerHover)
			{
				m_containerHover = false;
				OnMouseLeave(EventArgs.Empty);
			}
		}

		private void OnContainerMouseUp(object sender, MouseEventArgs e)
		{
			if (!m_hidden && (m_mouseDown || Bounds.Contains(e.Location)))
			{
				OnMouseUp(e);
			}
		}

		private void OnContainerMouseLeave(object sender, EventArgs e)
		{
			if (m_containerHover)
			{
				m_containerHover = false;
				OnMouseLeave(e);
			}
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					ParentContainer = null;
					m_scrollTimer.Stop();
					m_scrollTimer.Dispose();
					if (m_hookedItems != null)
					{
						m_hookedItems.ItemPropertyChanged -= new PropertyChangedHandler(OnItemPropertyChanged);
						m_hookedItems.CollectionChanged -= new CollectionChangedHandler(OnItemCollectionChanged);
						m_hookedItems = null;
					}
					m_leftScroll.Dispose();
					m_rightScroll.Dispose();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
