using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using FenvaVo.Controls.Shared;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using FenvaVo.Controls.TabStrip;
using FenvaVo.Shared;
using FenvaVo.Shared.Localization;
using FenvaVo.Visualization;
using FenvaVo.ControlBars.TabbedControlBars;
using HitTest = FenvaVo.Shared.Win32.HitTest;
using Win32HitTest = FenvaVo.Shared.Win32.HitTest;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// A window a DockManager docks to an edge of its form, splits with other panes, puts into a
	/// tab group, floats in a MiniFrame, hides behind an auto hide button or shows as a tabbed
	/// MDI document. It has a caption with the pane's text, a close button and a pin button
	/// (auto hide), and shows one embedded control below the caption. Dragging the caption moves
	/// the pane; double-clicking it floats or docks it.
	/// </summary>
	[Serializable]
	[ToolboxItem(false)]
	[DesignerSerializer(typeof(FenvaVo.ControlBars.Design.DORVANEXDockingPaneSerializer), typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer))]
	public class DockingPane : Panel, ISerializable, IRecentRectProvider
	{
		/// <summary>
		/// IDs of the items of the window position menu.
		/// </summary>
		public const int IdFloating = 1;
		public const int IdDockable = 2;
		public const int IdTabbedDocument = 3;
		public const int IdAutoHide = 4;
		public const int IdHide = 5;

		/// <summary>
		/// Hit test code of the pin (auto hide) button of the caption.
		/// </summary>
		public const HitTest PinButton = Win32HitTest.MaximizeHoverButton;
		/// <summary>
		/// Hit test code of the close button of the caption.
		/// </summary>
		public const HitTest CloseButton = Win32HitTest.CloseHoverButton;

		private DockManager m_dockManager;
		private Control m_embeddedControl;
		private string m_embeddedControlName = string.Empty;
		private Bitmap m_paneImage;
		private DockEdge m_dockEdge = DockEdge.Left;
		private DockingPaneState m_state = DockingPaneState.Closed;
		private bool m_canClose = true;
		private bool m_allowFloat = true;
		private bool m_allowAutoHide = true;
		private AutoHideButton m_relatedAutoHideButton;
		private Rectangle m_recentFloatRect = Rectangle.Empty;
		private bool m_isTabbedContainer;

		private HitTest m_hotButton = Win32HitTest.Nowhere;
		private HitTest m_pressedButton = Win32HitTest.Nowhere;
		private bool m_mouseDown;
		private Point m_mouseDownPoint;
		private bool m_tracking;
		private bool m_active;

		// Values read back by the deserialization constructor; Recreate copies them to a live pane.
		private DockingPaneState m_savedState = DockingPaneState.Closed;
		private Size m_savedSize = Size.Empty;
		private ArrayList m_savedTabs;
		private int m_savedSelectedTab = -1;

		static DockingPane()
		{
			ObjectName.DockingPaneName = typeof(DockingPane).Name;
		}

		public DockingPane()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.DoubleBuffer | ControlStyles.ResizeRedraw, true);
			Size = new Size(200, 200);
			UpdatePadding();
		}

		/// <summary>
		/// Creates a pane showing control under the caption text.
		/// </summary>
		public DockingPane(Control control, string text) : this()
		{
			Text = text;
			if (control != null)
			{
				AddControl(control);
				if (control.Name != null && control.Name.Length > 0)
				{
					Name = control.Name + "Pane";
				}
			}
		}

		/// <summary>
		/// Reads a saved pane; only its layout state is used, by Recreate on the live pane.
		/// </summary>
		protected DockingPane(SerializationInfo info, StreamingContext context) : this()
		{
			Name = info.GetString("Name");
			Text = info.GetString("Text");
			m_embeddedControlName = info.GetString("EmbeddedControlName");
			EnumConverter stateConverter = new EnumConverter(typeof(DockingPaneState));
			m_savedState = (DockingPaneState)stateConverter.ConvertFromString(null, GlobalSettings.SerializationCulture, info.GetString("State"));
			EnumConverter edgeConverter = new EnumConverter(typeof(DockEdge));
			m_dockEdge = (DockEdge)edgeConverter.ConvertFromString(null, GlobalSettings.SerializationCulture, info.GetString("DockEdge"));
			SizeConverter sc = new SizeConverter();
			m_savedSize = (Size)sc.ConvertFromString(null, GlobalSettings.SerializationCulture, info.GetString("Size"));
			RectangleConverter rc = new RectangleConverter();
			m_recentFloatRect = (Rectangle)rc.ConvertFromString(null, GlobalSettings.SerializationCulture, info.GetString("RecentFloatRect"));
			m_canClose = info.GetBoolean("CanClose");
			m_isTabbedContainer = info.GetBoolean("IsTabbedContainer");
			if (m_isTabbedContainer)
			{
				int count = info.GetInt32("TabCount");
				m_savedTabs = new ArrayList();
				for (int i = 0; i < count; i++)
				{
					m_savedTabs.Add(info.GetValue("Tab" + i.ToString(CultureInfo.InvariantCulture), typeof(DockingPane)));
				}
				m_savedSelectedTab = info.GetInt32("SelectedTab");
			}
		}

		#region Properties

		/// <summary>
		/// Gets or sets the manager that docks the pane.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DockManager DockManager
		{
			get { return m_dockManager; }
			set { m_dockManager = value; }
		}

		/// <summary>
		/// Gets or sets the control shown in the pane below the caption; it fills the pane.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Control EmbeddedControl
		{
			get { return m_embeddedControl; }
			set
			{
				if (m_embeddedControl == value)
				{
					return;
				}
				if (m_embeddedControl != null && m_embeddedControl.Parent == this)
				{
					Controls.Remove(m_embeddedControl);
				}
				m_embeddedControl = value;
				if (value != null)
				{
					m_embeddedControlName = value.Name;
					value.Dock = DockStyle.Fill;
					if (value.Parent != this)
					{
						Controls.Add(value);
					}
				}
				UpdatePadding();
				Invalidate();
			}
		}

		/// <summary>
		/// Gets the name of the embedded control (kept by a saved pane, which has no control).
		/// </summary>
		[Browsable(false)]
		public string EmbeddedControlName
		{
			get
			{
				if (m_embeddedControl != null && m_embeddedControl.Name != null && m_embeddedControl.Name.Length > 0)
				{
					return m_embeddedControl.Name;
				}
				return m_embeddedControlName == null ? string.Empty : m_embeddedControlName;
			}
		}

		/// <summary>
		/// Gets or sets the image shown on the pane's auto hide button and tab.
		/// </summary>
		[Category("FenvaVo")]
		[DefaultValue(null)]
		public Bitmap PaneImage
		{
			get { return m_paneImage; }
			set
			{
				m_paneImage = value;
				OnAppearanceChanged();
			}
		}

		/// <summary>
		/// Gets or sets the edge the pane docks to when it is shown or docked without a target.
		/// </summary>
		[Category("FenvaVo")]
		[DefaultValue(DockEdge.Left)]
		[Editor(typeof(FenvaVo.ControlBars.Design.DORVANEXDockEdgeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public DockEdge DockEdge
		{
			get { return m_dockEdge; }
			set
			{
				if (value == DockEdge.None)
				{
					return;
				}
				m_dockEdge = value;
				if (GlobalSettings.DesignMode)
				{
					Dock = GlobalUtils.DockStyleFromDockEdge(value);
				}
			}
		}

		/// <summary>
		/// Gets where the pane is now.
		/// </summary>
		[Browsable(false)]
		public DockingPaneState State
		{
			get { return m_state; }
		}

		[Category("FenvaVo")]
		[DefaultValue(true)]
		public bool CanClose
		{
			get { return m_canClose; }
			set
			{
				m_canClose = value;
				Invalidate();
			}
		}

		[Category("FenvaVo")]
		[DefaultValue(true)]
		public bool AllowFloat
		{
			get { return m_allowFloat; }
			set { m_allowFloat = value; }
		}

		[Category("FenvaVo")]
		[DefaultValue(true)]
		public bool AllowAutoHide
		{
			get { return m_allowAutoHide; }
			set
			{
				m_allowAutoHide = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets whether the pane is hidden behind an auto hide button.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AutoHide
		{
			get { return m_state == DockingPaneState.AutoHide; }
			set
			{
				if (m_dockManager != null && value != AutoHide)
				{
					m_dockManager.SetAutoHide(this, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the auto hide button the pane is hidden behind.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AutoHideButton RelatedAutoHideButton
		{
			get { return m_relatedAutoHideButton; }
			set { m_relatedAutoHideButton = value; }
		}

		/// <summary>
		/// Gets whether the pane holds a tab group of other panes.
		/// </summary>
		[Browsable(false)]
		public bool ContainsTabControl
		{
			get { return m_embeddedControl is TabbedGroup; }
		}

		/// <summary>
		/// Gets the tab group of a pane that holds other panes as tabs.
		/// </summary>
		[Browsable(false)]
		public TabbedGroup TabbedGroup
		{
			get { return m_embeddedControl as TabbedGroup; }
		}

		/// <summary>
		/// Gets whether the pane was made by the manager to hold a tab group.
		/// </summary>
		[Browsable(false)]
		public bool IsTabbedContainer
		{
			get { return m_isTabbedContainer; }
		}

		/// <summary>
		/// Gets the tab group the pane is a tab of, or null.
		/// </summary>
		[Browsable(false)]
		public TabbedGroup ParentGroup
		{
			get { return Parent as TabbedGroup; }
		}

		/// <summary>
		/// Gets the pane that holds this pane's tab group, or the pane itself.
		/// </summary>
		[Browsable(false)]
		public DockingPane LayoutPane
		{
			get
			{
				TabbedGroup group = ParentGroup;
				if (group != null && group.Parent is DockingPane)
				{
					return (DockingPane)group.Parent;
				}
				return this;
			}
		}

		/// <summary>
		/// Gets the height of the caption (0 when no caption is shown).
		/// </summary>
		[Browsable(false)]
		public int CaptionHeight
		{
			get
			{
				Font font = VisualManager.GetInstance().VisualData.FontRegular ?? Font;
				return Math.Max(font.Height + 7, 18) + VisualManager.GetInstance().GetDockingBarCaptionExtraHeight();
			}
		}

		/// <summary>
		/// Gets whether the caption is shown: not for a tab of a group nor a tabbed document.
		/// </summary>
		[Browsable(false)]
		public bool CaptionVisible
		{
			get
			{
				if (Parent is TabbedGroup || m_state == DockingPaneState.Document)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Gets the text of the caption: a tab group's selected pane text.
		/// </summary>
		[Browsable(false)]
		public string CaptionText
		{
			get
			{
				DockingPane selected = SelectedTabPane;
				return selected != null ? selected.Text : Text;
			}
		}

		/// <summary>
		/// Gets the selected pane of the tab group this pane holds, or null.
		/// </summary>
		[Browsable(false)]
		public DockingPane SelectedTabPane
		{
			get
			{
				TabbedGroup group = TabbedGroup;
				return group == null ? null : group.SelectedPane;
			}
		}

		public override string Text
		{
			get { return base.Text; }
			set
			{
				base.Text = value;
				OnAppearanceChanged();
			}
		}

		#endregion

		#region Caption geometry and hit testing

		private Padding Borders
		{
			get
			{
				return m_state == DockingPaneState.Document ? Padding.Empty : VisualManager.GetInstance().DockingPaneBorders;
			}
		}

		/// <summary>
		/// Gets the caption in client coordinates (empty when no caption is shown).
		/// </summary>
		public Rectangle CaptionRectangle
		{
			get
			{
				if (!CaptionVisible)
				{
					return Rectangle.Empty;
				}
				Padding borders = Borders;
				return new Rectangle(borders.Left, borders.Top, Math.Max(0, ClientSize.Width - borders.Horizontal), CaptionHeight);
			}
		}

		private Size CaptionButtonSize
		{
			get
			{
				int size = CaptionHeight - 4;
				return new Size(size, size);
			}
		}

		private bool HasPinButton
		{
			get
			{
				return m_allowAutoHide && (m_state == DockingPaneState.Docked || m_state == DockingPaneState.AutoHide);
			}
		}

		private bool HasCloseButton
		{
			get
			{
				DockingPane selected = SelectedTabPane;
				return selected != null ? selected.CanClose : m_canClose;
			}
		}

		private Rectangle CloseButtonRect
		{
			get
			{
				Rectangle caption = CaptionRectangle;
				if (caption.IsEmpty || !HasCloseButton)
				{
					return Rectangle.Empty;
				}
				return CaptionButtonRect(caption, caption.Right - 2);
			}
		}

		private Rectangle PinButtonRect
		{
			get
			{
				Rectangle caption = CaptionRectangle;
				if (caption.IsEmpty || !HasPinButton)
				{
					return Rectangle.Empty;
				}
				int right = caption.Right - 2;
				if (HasCloseButton)
				{
					right -= CaptionButtonSize.Width + 1;
				}
				return CaptionButtonRect(caption, right);
			}
		}

		/// <summary>
		/// Gets a caption button ending at right, centred in the caption's height.
		/// </summary>
		private Rectangle CaptionButtonRect(Rectangle caption, int right)
		{
			Size size = CaptionButtonSize;
			return new Rectangle(right - size.Width, caption.Top + (caption.Height - size.Height) / 2, size.Width, size.Height);
		}

		/// <summary>
		/// Tells what is under a screen point: a caption button, the caption, the tabs of the
		/// pane's tab group (or the tab strip of the group the pane belongs to), the client area.
		/// </summary>
		public HitTest HitTest(Point screenPoint)
		{
			Point pt = PointToClient(screenPoint);
			if (!ClientRectangle.Contains(pt))
			{
				TabbedGroup parentGroup = ParentGroup;
				if (parentGroup != null && parentGroup.TabStripScreenRectangle.Contains(screenPoint))
				{
					return Win32HitTest.CoverTabs;
				}
				return Win32HitTest.Nowhere;
			}
			if (CloseButtonRect.Contains(pt))
			{
				return CloseButton;
			}
			if (PinButtonRect.Contains(pt))
			{
				return PinButton;
			}
			if (CaptionRectangle.Contains(pt))
			{
				return Win32HitTest.Caption;
			}
			TabbedGroup group = TabbedGroup;
			if (group != null && group.TabStripScreenRectangle.Contains(screenPoint))
			{
				return Win32HitTest.CoverTabs;
			}
			return Win32HitTest.Client;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Puts a control in the pane; the first one becomes the embedded control.
		/// </summary>
		public void AddControl(Control control)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			if (m_embeddedControl == null)
			{
				EmbeddedControl = control;
			}
			else if (control.Parent != this)
			{
				Controls.Add(control);
			}
		}

		/// <summary>
		/// Gets whether the pane (or a control in it) has the focus.
		/// </summary>
		public bool IsActive()
		{
			return ContainsFocus;
		}

		/// <summary>
		/// Closes the pane: the manager raises CloseDockingPane (which may cancel it), hides the
		/// pane and raises DockingPaneClosed.
		/// </summary>
		public void Close()
		{
			if (m_dockManager != null)
			{
				m_dockManager.ClosePane(this);
			}
			else
			{
				Visible = false;
				m_state = DockingPaneState.Closed;
			}
		}

		/// <summary>
		/// Shows a closed pane again where it was docked last.
		/// </summary>
		public new void Show()
		{
			if (m_dockManager != null)
			{
				m_dockManager.ShowPane(this);
			}
			else
			{
				base.Show();
			}
		}

		/// <summary>
		/// Slides the pane of an auto hide button out or back.
		/// </summary>
		public void Slide(bool slideOut, bool noDelay)
		{
			if (m_relatedAutoHideButton != null)
			{
				m_relatedAutoHideButton.SlideBar(slideOut, noDelay);
			}
		}

		/// <summary>
		/// Sets the pane into or out of auto hide mode. When removeFromLayout is set the manager
		/// takes the pane out of its docked place first.
		/// </summary>
		public void SetAutoHideModeInternal(bool autoHide, bool removeFromLayout, bool withAnimation)
		{
			if (autoHide && removeFromLayout && m_dockManager != null)
			{
				m_dockManager.RemoveFromLayout(this);
			}
			SetState(autoHide ? DockingPaneState.AutoHide : DockingPaneState.Docked);
			if (!autoHide)
			{
				m_relatedAutoHideButton = null;
			}
			if (withAnimation)
			{
				Invalidate();
			}
		}

		/// <summary>
		/// Copies the layout state of a saved pane (read by LoadState) to this pane.
		/// </summary>
		public void Recreate(DockingPane saved)
		{
			if (saved == null)
			{
				return;
			}
			m_savedState = saved.m_savedState;
			m_savedSize = saved.m_savedSize;
			m_dockEdge = saved.m_dockEdge;
			if (!saved.m_recentFloatRect.IsEmpty)
			{
				m_recentFloatRect = saved.m_recentFloatRect;
			}
			m_canClose = saved.m_canClose;
			m_savedTabs = saved.m_savedTabs;
			m_savedSelectedTab = saved.m_savedSelectedTab;
		}

		/// <summary>
		/// Applies the size read by Recreate.
		/// </summary>
		public void ApplyRestoredInfo()
		{
			if (!m_savedSize.IsEmpty)
			{
				Size = m_savedSize;
			}
		}

		/// <summary>
		/// Stores the current state so it can be saved.
		/// </summary>
		public void UpdateCommonState()
		{
			m_savedState = m_state;
			m_savedSize = Size;
			MiniFrame frame = FindForm() as MiniFrame;
			if (frame != null)
			{
				m_recentFloatRect = frame.Bounds;
			}
		}

		/// <summary>
		/// Selects the pane in the designer.
		/// </summary>
		public void UpdateDesignSelection()
		{
			ISelectionService selection = GetService(typeof(ISelectionService)) as ISelectionService;
			if (selection != null)
			{
				selection.SetSelectedComponents(new object[] { this }, SelectionTypes.Replace);
			}
		}

		/// <summary>
		/// Gets the bounds of the pane's last floating window (empty if it never floated).
		/// </summary>
		public Rectangle GetRecentRectangle()
		{
			return m_recentFloatRect;
		}

		/// <summary>
		/// Remembers the bounds of the pane's floating window.
		/// </summary>
		public void SetRecentRectangle(Rectangle rect)
		{
			m_recentFloatRect = rect;
		}

		/// <summary>
		/// Adds the window position items (Floating, Dockable, Tabbed Document, Auto Hide, Hide)
		/// to a menu; the current state is checked.
		/// </summary>
		public virtual void OnFillWindowPositionMenu(PopupMenuBar menu)
		{
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			AddPositionItem(menu, IdFloating, GetString("ID_CTRLBARS_DOCK_FLOATING", "&Floating", culture),
				m_state == DockingPaneState.Floating, m_allowFloat);
			AddPositionItem(menu, IdDockable, GetString("ID_CTRLBARS_DOCK_DOCKABLE", "Doc&kable", culture),
				m_state == DockingPaneState.Docked || m_state == DockingPaneState.Tabbed, true);
			AddPositionItem(menu, IdTabbedDocument, GetString("ID_CTRLBARS_DOCK_TABBED_DOCUMENT", "Tabbed &Document", culture),
				m_state == DockingPaneState.Document, m_dockManager != null && m_dockManager.MdiTabsEnabled);
			AddPositionItem(menu, IdAutoHide, GetString("ID_CTRLBARS_DOCK_AUTOHIDE", "&Auto Hide", culture),
				m_state == DockingPaneState.AutoHide, m_allowAutoHide && (m_state == DockingPaneState.Docked || m_state == DockingPaneState.AutoHide || m_state == DockingPaneState.Tabbed));
			AddPositionItem(menu, IdHide, GetString("ID_CTRLBARS_DOCK_HIDE", "&Hide", culture), false, m_canClose);
		}

		private static string GetString(string id, string fallback, CultureInfo culture)
		{
			string text = null;
			try
			{
				text = LocalizeManager.GetResourceString(id, culture);
			}
			catch (Exception)
			{
			}
			return string.IsNullOrEmpty(text) || text == id ? fallback : text;
		}

		private void AddPositionItem(PopupMenuBar menu, int id, string text, bool check, bool enabled)
		{
			ToolbarMenuButton button = new ToolbarMenuButton();
			button.ID = id;
			button.Text = text;
			button.Checked = check;
			button.Enabled = enabled;
			button.ExplicitDispose = true;
			button.ExecuteCommand += new ExecuteCommandEventHandler(OnWindowPositionCommand);
			menu.InsertButton(-1, button);
		}

		private void OnWindowPositionCommand(object sender, ExecuteCommandEventArgs e)
		{
			ExecutePositionCommand(e.CommandID);
		}

		/// <summary>
		/// Carries out one of the window position commands (IdFloating ... IdHide).
		/// </summary>
		public void ExecutePositionCommand(int id)
		{
			DockManager manager = m_dockManager;
			if (manager == null)
			{
				return;
			}
			switch (id)
			{
				case IdFloating:
					manager.FloatPane(this);
					break;
				case IdDockable:
					manager.DockPane(this, m_dockEdge);
					break;
				case IdTabbedDocument:
					manager.DockAsDocument(this);
					break;
				case IdAutoHide:
					manager.SetAutoHide(this, m_state != DockingPaneState.AutoHide);
					break;
				case IdHide:
					Close();
					break;
			}
		}

		#endregion

		#region Internal state

		internal void SetState(DockingPaneState state)
		{
			if (m_state == state)
			{
				return;
			}
			m_state = state;
			if (state == DockingPaneState.Floating && FindForm() is MiniFrame)
			{
				m_recentFloatRect = FindForm().Bounds;
			}
			UpdatePadding();
			Invalidate();
		}

		internal void SetTabbedContainer(bool value)
		{
			m_isTabbedContainer = value;
		}

		internal DockingPaneState SavedState
		{
			get { return m_savedState; }
		}

		internal ArrayList SavedTabs
		{
			get { return m_savedTabs; }
		}

		internal int SavedSelectedTab
		{
			get { return m_savedSelectedTab; }
		}

		internal void SetTracking(bool tracking)
		{
			m_tracking = tracking;
			m_mouseDown = tracking && m_mouseDown;
			if (tracking && !Capture)
			{
				Capture = true;
			}
		}

		/// <summary>
		/// Keeps the caption out of the area the docked child controls fill.
		/// </summary>
		internal void UpdatePadding()
		{
			Padding borders = Borders;
			int caption = CaptionVisible ? CaptionHeight : 0;
			Padding inner = (m_state == DockingPaneState.Document || ContainsTabControl)
				? Padding.Empty : VisualManager.GetInstance().DockingPaneEmbeddedControlBorders;
			Padding padding = new Padding(borders.Left + inner.Left, borders.Top + caption + inner.Top,
				borders.Right + inner.Right, borders.Bottom + inner.Bottom);
			if (Padding != padding)
			{
				Padding = padding;
			}
		}

		internal void OnAppearanceChanged()
		{
			Invalidate();
			TabbedGroup group = ParentGroup;
			if (group != null)
			{
				group.UpdateTab(this);
			}
			if (m_relatedAutoHideButton != null && !m_relatedAutoHideButton.IsDisposed)
			{
				m_relatedAutoHideButton.Invalidate();
			}
			Form form = FindForm();
			if (form is FenvaVo.Forms.MdiChildForm && form.Text != Text)
			{
				form.Text = Text;
			}
		}

		#endregion

		#region Painting

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			UpdatePadding();
			Invalidate();
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			SetActive(true);
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			SetActive(false);
		}

		/// <summary>
		/// Marks the pane active or not and redraws its caption (and its tab group holder's).
		/// </summary>
		private void SetActive(bool active)
		{
			m_active = active;
			Invalidate(CaptionRectangle);
			DockingPane layoutPane = LayoutPane;
			if (layoutPane != this)
			{
				layoutPane.Invalidate(layoutPane.CaptionRectangle);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			VisualManager manager = VisualManager.GetInstance();
			Graphics g = e.Graphics;
			using (SolidBrush back = new SolidBrush(BackColor))
			{
				g.FillRectangle(back, ClientRectangle);
			}
			Padding borders = Borders;
			if (borders.Horizontal > 0 || borders.Vertical > 0)
			{
				DrawObjectBorderDef border = new DrawObjectBorderDef(g, ClientRectangle, this);
				border.BorderSize = borders;
				manager.OnDrawObjectBorder(border);
			}

			Rectangle caption = CaptionRectangle;
			if (caption.IsEmpty)
			{
				return;
			}
			bool active = m_active || ContainsFocus;
			DrawControlBarCaptionDef def = new DrawControlBarCaptionDef(g, caption, this);
			def.Active = active;
			def.CaptionText = CaptionText;
			def.CaptionFont = manager.VisualData.FontRegular ?? Font;
			def.TextColor = manager.OnDrawControlBarCaption(def);

			Rectangle textRect = caption;
			textRect.X += 4;
			int right = caption.Right;
			Rectangle pin = PinButtonRect;
			Rectangle close = CloseButtonRect;
			if (!pin.IsEmpty)
			{
				right = Math.Min(right, pin.Left);
			}
			if (!close.IsEmpty)
			{
				right = Math.Min(right, close.Left);
			}
			textRect.Width = Math.Max(0, right - textRect.X - 2);
			def.ModifyRectArea(textRect);
			manager.OnDrawControlBarCaptionText(def);

			if (!close.IsEmpty)
			{
				DrawCaptionButton(manager, g, close, CloseButton, active);
				DrawCross(g, close, def.TextColor);
			}
			if (!pin.IsEmpty)
			{
				DrawCaptionButton(manager, g, pin, PinButton, active);
				DrawPin(g, pin, def.TextColor, m_state == DockingPaneState.AutoHide);
			}
		}

		/// <summary>
		/// Draws the face and border of a caption button, hot and pressed as the mouse is.
		/// </summary>
		private void DrawCaptionButton(VisualManager manager, Graphics g, Rectangle rect, HitTest button, bool active)
		{
			DrawButtonDef def = new DrawButtonDef(g, rect, this);
			def.ImageID = IMAGES_IDS.NoImage;
			def.Highlighted = m_hotButton == button;
			def.Pressed = m_pressedButton == button && m_hotButton == button;
			def.ParentActive = active;
			manager.OnFillButtonInterior(def);
			manager.OnDrawButtonBorder(def);
		}

		/// <summary>
		/// Draws the close glyph (an x) in the middle of rect.
		/// </summary>
		private static void DrawCross(Graphics g, Rectangle rect, Color color)
		{
			int cx = rect.Left + rect.Width / 2;
			int cy = rect.Top + rect.Height / 2;
			using (Pen pen = new Pen(color))
			{
				for (int i = 0; i < 2; i++)
				{
					g.DrawLine(pen, cx - 4 + i, cy - 4, cx + 3 + i, cy + 3);
					g.DrawLine(pen, cx - 4 + i, cy + 3, cx + 3 + i, cy - 4);
				}
			}
		}

		/// <summary>
		/// Draws the pin glyph: upright when the pane is docked, lying down when it auto hides.
		/// </summary>
		private static void DrawPin(Graphics g, Rectangle rect, Color color, bool lying)
		{
			int cx = rect.Left + rect.Width / 2;
			int cy = rect.Top + rect.Height / 2;
			using (Pen pen = new Pen(color))
			{
				if (!lying)
				{
					// head
					g.DrawRectangle(pen, cx - 2, cy - 5, 4, 6);
					g.DrawLine(pen, cx + 1, cy - 5, cx + 1, cy + 1);
					// plate
					g.DrawLine(pen, cx - 4, cy + 1, cx + 4, cy + 1);
					// needle
					g.DrawLine(pen, cx, cy + 2, cx, cy + 5);
				}
				else
				{
					g.DrawRectangle(pen, cx - 1, cy - 2, 6, 4);
					g.DrawLine(pen, cx - 1, cy + 1, cx + 5, cy + 1);
					g.DrawLine(pen, cx - 1, cy - 4, cx - 1, cy + 4);
					g.DrawLine(pen, cx - 5, cy, cx - 2, cy);
				}
			}
		}

		#endregion

		#region Mouse

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (!ContainsFocus && m_embeddedControl != null && m_embeddedControl.CanFocus && !GlobalSettings.DesignMode)
			{
				m_embeddedControl.Focus();
			}
			if (e.Button == MouseButtons.Right && CaptionRectangle.Contains(e.Location))
			{
				ShowWindowPositionMenu(PointToScreen(e.Location));
				return;
			}
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			HitTest hit = HitTest(PointToScreen(e.Location));
			if (hit == CloseButton || hit == PinButton)
			{
				m_pressedButton = hit;
				m_hotButton = hit;
				Capture = true;
				Invalidate(CaptionRectangle);
				return;
			}
			if (hit == Win32HitTest.Caption)
			{
				m_mouseDown = true;
				m_mouseDownPoint = e.Location;
				Capture = true;
				if (GlobalSettings.DesignMode)
				{
					UpdateDesignSelection();
				}
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (m_tracking)
			{
				if (m_dockManager != null)
				{
					m_dockManager.TrackTo(Control.MousePosition);
				}
				return;
			}
			if (m_mouseDown && (e.Button & MouseButtons.Left) != 0)
			{
				Size drag = SystemInformation.DragSize;
				if (Math.Abs(e.X - m_mouseDownPoint.X) > drag.Width || Math.Abs(e.Y - m_mouseDownPoint.Y) > drag.Height)
				{
					m_mouseDown = false;
					if (m_dockManager != null && !GlobalSettings.DesignMode && m_state != DockingPaneState.AutoHide)
					{
						m_dockManager.StartTracking(LayoutPane, PointToScreen(m_mouseDownPoint), this);
					}
				}
				return;
			}
			HitTest hot = Win32HitTest.Nowhere;
			if (ClientRectangle.Contains(e.Location))
			{
				HitTest hit = HitTest(PointToScreen(e.Location));
				if (hit == CloseButton || hit == PinButton)
				{
					hot = hit;
				}
			}
			if (hot != m_hotButton)
			{
				m_hotButton = hot;
				Invalidate(CaptionRectangle);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (m_tracking)
			{
				m_tracking = false;
				Capture = false;
				if (m_dockManager != null)
				{
					m_dockManager.EndTracking(false);
				}
				return;
			}
			m_mouseDown = false;
			HitTest pressed = m_pressedButton;
			m_pressedButton = Win32HitTest.Nowhere;
			if (Capture)
			{
				Capture = false;
			}
			if (pressed != Win32HitTest.Nowhere)
			{
				Invalidate(CaptionRectangle);
				if (e.Button == MouseButtons.Left && HitTest(PointToScreen(e.Location)) == pressed)
				{
					OnCaptionButtonClick(pressed);
				}
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (m_hotButton != Win32HitTest.Nowhere)
			{
				m_hotButton = Win32HitTest.Nowhere;
				Invalidate(CaptionRectangle);
			}
		}

		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			base.OnMouseCaptureChanged(e);
			if (!Capture && m_tracking)
			{
				if ((Control.MouseButtons & MouseButtons.Left) != 0)
				{
					// Under X a pane moved into its floating frame loses the mouse (told only later), the
					// button still down: the drag goes on.
					Capture = true;
					return;
				}
				// Another window took the mouse away: the drag is cancelled.
				m_tracking = false;
				if (m_dockManager != null)
				{
					m_dockManager.EndTracking(true);
				}
			}
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			if (e.Button != MouseButtons.Left || m_dockManager == null || GlobalSettings.DesignMode)
			{
				return;
			}
			if (HitTest(PointToScreen(e.Location)) == Win32HitTest.Caption)
			{
				DockingPane pane = LayoutPane;
				if (pane.State == DockingPaneState.Floating)
				{
					m_dockManager.DockPane(pane, pane.DockEdge);
				}
				else if (pane.State == DockingPaneState.Docked && pane.AllowFloat)
				{
					m_dockManager.FloatPane(pane);
				}
			}
		}

		/// <summary>
		/// Handles a click of the close or pin button of the caption.
		/// </summary>
		protected virtual void OnCaptionButtonClick(HitTest button)
		{
			if (button == CloseButton)
			{
				DockingPane selected = SelectedTabPane;
				if (selected != null)
				{
					selected.Close();
				}
				else
				{
					Close();
				}
			}
			else if (button == PinButton && m_dockManager != null)
			{
				m_dockManager.SetAutoHide(this, m_state != DockingPaneState.AutoHide);
			}
		}

		/// <summary>
		/// Shows the window position menu of the pane (of the selected tab of a tab group).
		/// </summary>
		public void ShowWindowPositionMenu(Point screenPoint)
		{
			DockingPane target = SelectedTabPane ?? this;
			PopupMenuBar menu = new PopupMenuBar();
			target.OnFillWindowPositionMenu(menu);
			menu.Context = target;
			Form form = m_dockManager != null ? m_dockManager.ParentForm : FindForm();
			CommandBarManager manager = form == null ? null : LayoutController.GetInstance().GetCommandBarMananger(form) as CommandBarManager;
			if (!menu.TrackPopupMenu(screenPoint, this, manager) && !menu.IsDisposed && !menu.Disposing)
			{
				menu.Dispose();
			}
		}

		#endregion

		#region Serialization

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			UpdateCommonState();
			info.AddValue("Name", Name == null ? string.Empty : Name);
			info.AddValue("Text", Text == null ? string.Empty : Text);
			info.AddValue("EmbeddedControlName", m_isTabbedContainer ? string.Empty : EmbeddedControlName);
			EnumConverter stateConverter = new EnumConverter(typeof(DockingPaneState));
			info.AddValue("State", stateConverter.ConvertToString(null, GlobalSettings.SerializationCulture, m_state));
			EnumConverter edgeConverter = new EnumConverter(typeof(DockEdge));
			info.AddValue("DockEdge", edgeConverter.ConvertToString(null, GlobalSettings.SerializationCulture, m_dockEdge));
			SizeConverter sc = new SizeConverter();
			info.AddValue("Size", sc.ConvertToString(null, GlobalSettings.SerializationCulture, Size));
			RectangleConverter rc = new RectangleConverter();
			info.AddValue("RecentFloatRect", rc.ConvertToString(null, GlobalSettings.SerializationCulture, m_recentFloatRect));
			info.AddValue("CanClose", m_canClose);
			info.AddValue("IsTabbedContainer", m_isTabbedContainer);
			if (m_isTabbedContainer)
			{
				TabbedGroup group = TabbedGroup;
				ArrayList panes = group == null ? new ArrayList() : group.Panes;
				info.AddValue("TabCount", panes.Count);
				for (int i = 0; i < panes.Count; i++)
				{
					info.AddValue("Tab" + i.ToString(CultureInfo.InvariantCulture), panes[i], typeof(DockingPane));
				}
				info.AddValue("SelectedTab", group == null ? -1 : group.SelectedIndex);
			}
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_dockManager != null)
				{
					m_dockManager.OnPaneDisposed(this);
				}
				m_relatedAutoHideButton = null;
			}
			base.Dispose(disposing);
		}
	}
}
