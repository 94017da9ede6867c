using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// How the popup of a gallery button may be resized by the user.
	/// </summary>
	public enum QuickCustomizeButtonResizeType
	{
		/// <summary>
		/// ResizeNone also means the popup gallery gets no scroll bar.
		/// </summary>
		ResizeNone,
		ResizeVertical,
		ResizeBoth
	}

	/// <summary>
	/// A button with a gallery of its GalleryGroupItems. In popup mode the button drops a popup
	/// with the full gallery (PopupGallery) above its PopupMenuButtons; otherwise a compact
	/// gallery (Gallery) is shown in the bar itself. Choosing an item runs the button's command
	/// (the item is the command object of the ExecuteCommand event).
	/// </summary>
	[Serializable]
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	[DesignerSerializer(typeof(FenvaVo.ControlBars.Design.ToolbarGalleryButtonSerializer), typeof(CodeDomSerializer))]
	public class ToolbarGalleryButton : ToolbarBaseControlButton
	{
		protected GalleryControl m_popupGallery;
		private readonly CollectionWithEvents m_galleryGroups = new CollectionWithEvents();
		private bool m_popupMode = true;
		private bool m_initInPopupMode = true;
		private int m_columns = 5;
		private int m_minPopupGalleryColumns = 3;
		private int m_popupGalleryColumns = 5;
		private int m_maxCompactGalleryColumns = 5;
		private int m_initialHeight = 60;
		private int m_itemMargin = 1;
		private int m_rightMargin = 1;
		private QuickCustomizeButtonResizeType m_resizeType = QuickCustomizeButtonResizeType.ResizeNone;
		private bool m_drawCheckBox;
		private bool m_drawMenuMargin;
		private bool m_showPressedState;
		private bool m_showCheckedState;
		private int m_borderImageSpacing = 5;
		private int m_imageTextSpacing = 12;
		private int m_imageAreaTextSpacing = 8;
		private bool m_handlersSet;
		private GalleryCommandObject m_lastExecuted;

		/// <summary>
		/// Occurs when the highlighted item of one of the button's galleries changes.
		/// </summary>
		public event GalleryHighlightChangedEventHandler GalleryHighlightChanged;

		public ToolbarGalleryButton()
		{
			m_galleryGroups.CollectionChanged += new CollectionChangedHandler(OnGalleryGroupsChanged);
			// The same GalleryGroup objects also sit in both galleries' collections, so clearing
			// must not dispose them.
			m_galleryGroups.DisposeElementsOnClear = false;
			ClosePopupMenuOnClick = true;
		}

		protected ToolbarGalleryButton(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			m_galleryGroups.CollectionChanged += new CollectionChangedHandler(OnGalleryGroupsChanged);
			m_galleryGroups.DisposeElementsOnClear = false;
		}

		#region Properties

		/// <summary>
		/// Gets the groups of the gallery.
		/// </summary>
		[Category("Items")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor(typeof(GalleryGroupCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public CollectionWithEvents GalleryGroupItems
		{
			get { return m_galleryGroups; }
		}

		/// <summary>
		/// Gets the compact gallery shown in the bar.
		/// </summary>
		[Browsable(false)]
		public GalleryControl Gallery
		{
			get { return EmbeddedControl as GalleryControl; }
		}

		/// <summary>
		/// Gets the gallery of the popup, or null before it was first shown.
		/// </summary>
		[Browsable(false)]
		public GalleryControl PopupGallery
		{
			get { return m_popupGallery; }
		}

		/// <summary>
		/// Gets the item chosen last, or null.
		/// </summary>
		[Browsable(false)]
		public GalleryCommandObject SelectedGalleryObject
		{
			get { return m_lastExecuted; }
		}

		/// <summary>
		/// Gets or sets whether the button drops its gallery in a popup (otherwise it shows a
		/// compact gallery in the bar).
		/// </summary>
		[Category("FenvaVo")]
		[DefaultValue(true)]
		public bool PopupMode
		{
			get { return m_popupMode; }
			set
			{
				if (m_popupMode != value)
				{
					m_popupMode = value;
					// Only values set before GlobalSettings.InitComplete count as the initial
					// mode.
					if (!GlobalSettings.InitComplete)
					{
						m_initInPopupMode = value;
					}
					GalleryControl gallery = m_embeddedControl as GalleryControl;
					if (gallery != null)
					{
						// The compact gallery is hidden whenever the popup is used.
						gallery.Hidden = value;
					}
					OnPropertyChanged(new PropertyChangedEventArgs("PopupMode"));
					Toolbar bar = ParentCommandBar as Toolbar;
					if (bar != null)
					{
						bar.UpdateToolbarSize();
					}
				}
			}
		}

		/// <summary>
		/// Gets whether the button was set up in popup mode.
		/// </summary>
		public bool IsInitInPopupMode()
		{
			return m_initInPopupMode;
		}

		[Category("FenvaVo")]
		[DefaultValue(5)]
		public int Columns
		{
			get { return m_columns; }
			// Values below 1 become 1, for example 0 becomes 1. The same holds for the other
			// column counts.
			set { m_columns = Math.Max(1, value); }
		}

		[Category("FenvaVo")]
		[DefaultValue(3)]
		public int MinPopupGalleryColumns
		{
			get { return m_minPopupGalleryColumns; }
			set { m_minPopupGalleryColumns = Math.Max(1, value); }
		}

		[Category("FenvaVo")]
		[DefaultValue(5)]
		public int PopupGalleryColumns
		{
			get { return m_popupGalleryColumns; }
			set { m_popupGalleryColumns = Math.Max(1, value); }
		}

		[Category("FenvaVo")]
		[DefaultValue(5)]
		public int MaxCompactGalleryColumns
		{
			get { return m_maxCompactGalleryColumns; }
			set { m_maxCompactGalleryColumns = Math.Max(1, value); }
		}

		/// <summary>
		/// Gets or sets the height of the compact gallery.
		/// </summary>
		[Category("FenvaVo")]
		[DefaultValue(60)]
		public int InitialHeight
		{
			get { return m_initialHeight; }
			set { m_initialHeight = value; }
		}

		[Category("FenvaVo")]
		[DefaultValue(1)]
		public int ItemMargin
		{
			get { return m_itemMargin; }
			set { m_itemMargin = value; }
		}

		[Category("FenvaVo")]
		[DefaultValue(1)]
		public int RightMargin
		{
			get { return m_rightMargin; }
			set { m_rightMargin = value; }
		}

		[Category("FenvaVo")]
		[DefaultValue(QuickCustomizeButtonResizeType.ResizeNone)]
		public QuickCustomizeButtonResizeType ResizeType
		{
			get { return m_resizeType; }
			set { m_resizeType = value; }
		}

		[DefaultValue(false)]
		public bool DrawCheckBox
		{
			get { return m_drawCheckBox; }
			set { m_drawCheckBox = value; }
		}

		[DefaultValue(false)]
		public bool DrawMenuMargin
		{
			get { return m_drawMenuMargin; }
			set { m_drawMenuMargin = value; }
		}

		[DefaultValue(false)]
		public bool ShowPressedState
		{
			get { return m_showPressedState; }
			set { m_showPressedState = value; }
		}

		[DefaultValue(false)]
		public bool ShowCheckedState
		{
			get { return m_showCheckedState; }
			set { m_showCheckedState = value; }
		}

		[DefaultValue(5)]
		public int BorderImageSpacing
		{
			get { return m_borderImageSpacing; }
			set { m_borderImageSpacing = value; }
		}

		[DefaultValue(12)]
		public int ImageTextSpacing
		{
			get { return m_imageTextSpacing; }
			set { m_imageTextSpacing = value; }
		}

		[DefaultValue(8)]
		public int ImageAreaTextSpacing
		{
			get { return m_imageAreaTextSpacing; }
			set { m_imageAreaTextSpacing = value; }
		}

		public override bool Popup
		{
			get { return m_popupMode; }
		}

		public override bool CanShowPopupMenu
		{
			// No popup opens in customize mode.
			get { return !IsCustomizeMode(); }
		}

		#endregion

		#region Galleries

		protected override Control CreateEmbeddedControl()
		{
			GalleryControl gallery = new GalleryControl();
			// The compact gallery is never shown as a window; OnDraw paints it into the bar.
			gallery.AlwaysContainerMode = true;
			gallery.Visible = false;
			gallery.Mode = GalleryMode.Compact;
			gallery.Hidden = m_popupMode;
			SetUpGalleryProperties(gallery);
			gallery.Columns = m_columns;
			return gallery;
		}

		/// <summary>
		/// Gives a gallery the button's look settings.
		/// </summary>
		protected virtual void SetUpGalleryProperties(GalleryControl gallery)
		{
			gallery.DrawCheckBox = m_drawCheckBox;
			gallery.DrawMenuMargin = m_drawMenuMargin;
			gallery.ShowPressedState = m_showPressedState;
			gallery.ShowCheckedState = m_showCheckedState;
			gallery.BorderImageSpacing = m_borderImageSpacing;
			gallery.ImageTextSpacing = m_imageTextSpacing;
			gallery.ImageAreaTextSpacing = m_imageAreaTextSpacing;
			gallery.ItemMargin = m_itemMargin;
			gallery.RightMargin = m_rightMargin;
		}

		/// <summary>
		/// Hooks (or unhooks) the events of both galleries.
		/// </summary>
		protected virtual void SetUpGalleryHandlers(bool set)
		{
			GalleryControl[] galleries = new GalleryControl[] { m_embeddedControl as GalleryControl, m_popupGallery };
			for (int i = 0; i < galleries.Length; i++)
			{
				GalleryControl gallery = galleries[i];
				if (gallery == null)
				{
					continue;
				}
				// Handlers are removed before they are added, so repeated calls never subscribe
				// twice. Removing a handler that was not attached does nothing.
				gallery.ExecuteCommand -= new ExecuteCommandEventHandler(OnGalleryExecuteCommand);
				gallery.DrawCommandObject -= new DrawCommandObjectEventHandler(OnGalleryDrawCommandObject);
				gallery.CalcCommandObjectSize -= new CalcCommandObjectSizeEventHandler(OnGalleryCalcObjectSize);
				gallery.GalleryHighlightChanged -= new GalleryHighlightChangedEventHandler(OnGalleryHighlightChanged);
				if (set)
				{
					gallery.ExecuteCommand += new ExecuteCommandEventHandler(OnGalleryExecuteCommand);
					gallery.DrawCommandObject += new DrawCommandObjectEventHandler(OnGalleryDrawCommandObject);
					gallery.CalcCommandObjectSize += new CalcCommandObjectSizeEventHandler(OnGalleryCalcObjectSize);
					gallery.GalleryHighlightChanged += new GalleryHighlightChangedEventHandler(OnGalleryHighlightChanged);
				}
			}
			m_handlersSet = set;
		}

		/// <summary>
		/// Builds the popup gallery again from the button's groups.
		/// </summary>
		public virtual void RecreatePopupGallery()
		{
			// Handlers come off the old popup gallery before disposal and are hooked again once
			// the new one is assigned.
			SetUpGalleryHandlers(false);
			if (m_popupGallery != null)
			{
				m_popupGallery.Dispose();
			}
			m_popupGallery = new GalleryControl();
			m_popupGallery.Mode = GalleryMode.Standard;
			m_popupGallery.PopupMenuMode = true;
			m_popupGallery.AlwaysSelectOnMouseUp = true;
			m_popupGallery.ShowScrollBar = m_resizeType != QuickCustomizeButtonResizeType.ResizeNone;
			m_popupGallery.Tag = this;
			SetUpGalleryProperties(m_popupGallery);
			m_popupGallery.Columns = m_popupGalleryColumns;
			SetUpGalleryHandlers(true);
			// Events stay off while the groups are added, and one rebuild follows.
			m_popupGallery.GalleryGroupItems.DisableEvents = true;
			for (int i = 0; i < m_galleryGroups.Count; i++)
			{
				m_popupGallery.GalleryGroupItems.Add(m_galleryGroups[i]);
			}
			m_popupGallery.GalleryGroupItems.DisableEvents = false;
			m_popupGallery.RebuildGalleryGroups();
		}

		private void OnGalleryGroupsChanged(object sender, CollectionChangeEventArgs e)
		{
			GalleryControl gallery = m_embeddedControl as GalleryControl;
			if (gallery != null)
			{
				gallery.GalleryGroupItems.DisableEvents = true;
				gallery.GalleryGroupItems.Clear();
				for (int i = 0; i < m_galleryGroups.Count; i++)
				{
					gallery.GalleryGroupItems.Add(m_galleryGroups[i]);
				}
				gallery.GalleryGroupItems.DisableEvents = false;
				gallery.RebuildGalleryGroups();
				// Handlers are hooked on the first change made after the compact gallery exists.
				if (!m_handlersSet)
				{
					SetUpGalleryHandlers(true);
				}
			}
			// A popup gallery that was never built is left alone; CreatePopupMenu builds it on
			// first use.
			if (m_popupGallery != null)
			{
				RecreatePopupGallery();
			}
		}

		/// <summary>
		/// Called when an item of a gallery is chosen: closes the popup and runs the button's
		/// command with the item.
		/// </summary>
		protected virtual void OnExecuteGalleryCommand(ExecuteCommandEventArgs e)
		{
			// This is set before the command fires, so handlers read the chosen item through
			// SelectedGalleryObject.
			m_lastExecuted = e.CommandObject as GalleryCommandObject;
			PopupMenuBar popup = m_popupMenuBar;
			if (popup != null && !popup.IsDisposed && popup.Visible)
			{
				popup.CloseChain(null, false);
			}
			// The event carries this button and its ID. The manager's event fires before the
			// button's own.
			ExecuteCommandEventArgs args = new ExecuteCommandEventArgs(ParentCommandBar, this, ID);
			CommandBarManager manager = CmdBarManager;
			if (manager != null)
			{
				manager.Fire_ExecuteCommand(args);
			}
			Fire_ExecuteCommand(args);
			Redraw();
		}

		/// <summary>
		/// Lets the button give the size of a gallery item.
		/// </summary>
		protected virtual void OnCalcGalleryObjectSize(CalcCommandObjectSizeEventArgs e)
		{
		}

		private void OnGalleryExecuteCommand(object sender, ExecuteCommandEventArgs e)
		{
			// Only gallery items run the command.
			if (e.CommandObject is GalleryCommandObject)
			{
				OnExecuteGalleryCommand(e);
			}
		}

		private void OnGalleryDrawCommandObject(object sender, DrawCommandObjectEventArgs e)
		{
			raise_DrawCommandObject(this, e);
		}

		private void OnGalleryCalcObjectSize(object sender, CalcCommandObjectSizeEventArgs e)
		{
			OnCalcGalleryObjectSize(e);
		}

		private void OnGalleryHighlightChanged(object sender, GalleryHighlightChangedEventArgs e)
		{
			// The handler is copied first, so a handler removed meanwhile is not called as null.
			GalleryHighlightChangedEventHandler handler = GalleryHighlightChanged;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		#endregion

		#region Popup

		/// <summary>
		/// Puts the popup gallery above the menu items of the popup.
		/// </summary>
		public override PopupMenuBar CreatePopupMenu()
		{
			PopupMenuBar popup = base.CreatePopupMenu();
			if (m_popupGallery == null || m_popupGallery.IsDisposed)
			{
				RecreatePopupGallery();
			}
			if (m_popupGallery != null)
			{
				// For example, an ItemStep of 24 with 5 columns and a padding of 4 gives 24*5+4+4
				// = 128 pixels, and never less than 50.
				int columns = Math.Max(m_minPopupGalleryColumns, m_popupGalleryColumns);
				int width = Math.Max(m_popupGallery.ItemStep * columns + m_popupGallery.ObjectAreaPadding.Horizontal + 4, 50);
				m_popupGallery.Width = width;
				m_popupGallery.Visible = true;
				// The layout must run before GalleryHeight, which reads the item bounds it sets.
				m_popupGallery.AdjustLayout();
				m_popupGallery.Height = Math.Max(GalleryHeight(m_popupGallery, width), 20);
				popup.AddInternalControl(m_popupGallery);
			}
			return popup;
		}

		/// <summary>
		/// Gets the height the gallery's items need at the width.
		/// </summary>
		private static int GalleryHeight(GalleryControl gallery, int width)
		{
			// The height is the lowest visible item bottom plus vertical padding plus 4. With no
			// visible item it is only padding plus 4.
			int bottom = 0;
			for (int i = 0; i < gallery.ItemCollection.Count; i++)
			{
				ICommandObject obj = gallery.ItemCollection[i] as ICommandObject;
				if (obj != null && obj.Visible)
				{
					bottom = Math.Max(bottom, obj.Bounds.Bottom);
				}
			}
			return bottom + gallery.ObjectAreaPadding.Vertical + 4;
		}

		public override PopupMenuBar ShowPopupMenu()
		{
			// Not base.ShowPopupMenu(): a control button shows no menu, the gallery's opens beside it.
			PopupMenuBar popup = base.ShowPopupMenu(s_besideButton);
			if (popup != null)
			{
				popup.Closed += new EventHandler(OnGalleryPopupClosed);
			}
			return popup;
		}

		private void OnGalleryPopupClosed(object sender, EventArgs e)
		{
			PopupMenuBar popup = (PopupMenuBar)sender;
			popup.Closed -= new EventHandler(OnGalleryPopupClosed);
			// The gallery is detached only if this popup still holds it.
			if (m_popupGallery != null && m_popupGallery.Parent == popup)
			{
				// The gallery is kept for the next time the popup opens.
				popup.AddInternalControl(null);
			}
		}

		#endregion

		#region Layout, drawing and mouse

		public override Size OnCalculateSize(Size sizeDefault)
		{
			// The width is the image, the text when shown or when there is no image, and the
			// arrow. A button narrower than it is high is widened to a square.
			if (m_popupMode || ButtonMode == ToolBarButtonMode.Menu)
			{
				Size size = GetTextSize(true);
				Image image = DisplayImage;
				int width = (image != null && ShowImage ? GlobalVisualSettings.Scale(image.Size).Width + 2 * m_smallImageMargin : 0) +
					(size.Width > 0 && (ShowText || image == null) ? size.Width + 2 * m_textMargin : 0) + GetExtraWidth();
				return new Size(Math.Max(width, sizeDefault.Height), sizeDefault.Height);
			}
			GalleryControl gallery = Gallery;
			// For example, 5 columns with 20-pixel items give 5*20+20 = 120. 20 is used while the
			// item size is unknown. The height is never below InitialHeight.
			int columns = Math.Min(m_columns, m_maxCompactGalleryColumns);
			int itemWidth = gallery == null || gallery.ItemSize.IsEmpty ? 20 : gallery.ItemSize.Width;
			return new Size(columns * itemWidth + 20, Math.Max(sizeDefault.Height, m_initialHeight));
		}

		public override int GetExtraWidth()
		{
			if (m_popupMode)
			{
				return InternalImages.GetSize(true).Width + 2 * m_textMargin;
			}
			return 0;
		}

		protected override Rectangle CalcEmbeddedControlRect()
		{
			Rectangle rect = Bounds;
			// The compact gallery sits one pixel inside the button on each side.
			rect.Inflate(-1, -1);
			return rect;
		}

		public override void OnDraw(Graphics graphics, Rectangle rect)
		{
			if (!Visible || Hidden)
			{
				return;
			}
			if (m_popupMode || ButtonMode == ToolBarButtonMode.Menu)
			{
				if (ButtonMode == ToolBarButtonMode.Menu)
				{
					DrawMenuItem(graphics, rect, DisplayImage);
					return;
				}
				OnDrawInterior(graphics, rect, Color.Empty);
				Size arrow = InternalImages.GetSize(true);
				Point pt = new Point(rect.Right - arrow.Width - m_textMargin, rect.Top + (rect.Height - arrow.Height) / 2);
				InternalImages.Draw(graphics, IMAGES_IDS.IdArrowDown, pt, GetDropDownArrowState(graphics, rect), true);
				return;
			}
			GalleryControl gallery = Gallery;
			if (gallery != null)
			{
				CommandBar bar = ParentCommandBar;
				// The bar is set as the gallery's container before AdjustRect places it.
				if (bar != null && gallery.ParentContainer != bar)
				{
					gallery.ParentContainer = bar;
				}
				AdjustRect();
				gallery.Hidden = false;
				gallery.OnDraw(graphics, gallery.Bounds);
			}
		}

		public override bool OnMouseDown(MouseEventArgs e)
		{
			// Disabled buttons, customize mode and design mode keep the base behaviour.
			if (!Enabled || IsCustomizeMode() || GlobalSettings.DesignMode)
			{
				return base.OnMouseDown(e);
			}
			if (m_popupMode)
			{
				Toolbar bar = ParentCommandBar as Toolbar;
				if (bar != null)
				{
					// A second click on an open button closes its popup.
					if (IsDroppedDown())
					{
						bar.Close(false);
					}
					else
					{
						bar.ShowPopupMenu(this, false, false);
					}
				}
				return true;
			}
			GalleryControl gallery = Gallery;
			if (gallery != null)
			{
				// The codes 0, 1 and 2 are the ones the down, move and up handlers here pass.
				gallery.RouteMouse(e, 0);
			}
			return true;
		}

		public override bool OnMouseMove(MouseEventArgs e)
		{
			GalleryControl gallery = m_embeddedControl as GalleryControl;
			if (!m_popupMode && gallery != null)
			{
				gallery.RouteMouse(e, 1);
			}
			return base.OnMouseMove(e);
		}

		public override bool OnMouseUp(MouseEventArgs e)
		{
			GalleryControl gallery = m_embeddedControl as GalleryControl;
			if (!m_popupMode && gallery != null && Enabled && !IsCustomizeMode())
			{
				gallery.RouteMouse(e, 2);
				return true;
			}
			return base.OnMouseUp(e);
		}

		public override void InitComplete()
		{
			base.InitComplete();
			GalleryControl gallery = Gallery;
			// The groups are synced again when the compact gallery's count differs from the
			// button's.
			if (gallery != null && gallery.GalleryGroupItems.Count != m_galleryGroups.Count)
			{
				OnGalleryGroupsChanged(this, new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
			}
		}

		public override void CopyFrom(ToolbarButton button)
		{
			base.CopyFrom(button);
			ToolbarGalleryButton source = button as ToolbarGalleryButton;
			if (source != null && source != this)
			{
				// Fields are set directly, so unlike PopupMode, this neither hides the gallery nor
				// resizes the bar. Look settings such as DrawCheckBox are not copied.
				m_popupMode = source.m_popupMode;
				m_columns = source.m_columns;
				m_popupGalleryColumns = source.m_popupGalleryColumns;
				m_minPopupGalleryColumns = source.m_minPopupGalleryColumns;
				m_maxCompactGalleryColumns = source.m_maxCompactGalleryColumns;
				m_initialHeight = source.m_initialHeight;
				m_itemMargin = source.m_itemMargin;
				m_rightMargin = source.m_rightMargin;
				m_resizeType = source.m_resizeType;
				// Groups are shared with the source, not cloned, and only when this button has
				// none.
				if (m_galleryGroups.Count == 0)
				{
					for (int i = 0; i < source.m_galleryGroups.Count; i++)
					{
						m_galleryGroups.Add(source.m_galleryGroups[i]);
					}
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Handlers come off before the popup gallery is disposed.
				SetUpGalleryHandlers(false);
				m_galleryGroups.CollectionChanged -= new CollectionChangedHandler(OnGalleryGroupsChanged);
				if (m_popupGallery != null)
				{
					m_popupGallery.Dispose();
					m_popupGallery = null;
				}
			}
			base.Dispose(disposing);
		}

		#endregion
	}

	/// <summary>
	/// The combo box of smart (ribbon-like) bars: a gallery in menu mode that lists Items as
	/// one-column text entries; the chosen entry becomes the button's ControlText.
	/// </summary>
	[Serializable]
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class SmartComboBoxButton : ToolbarGalleryButton
	{
		private readonly GalleryGroup m_itemsGroup = new GalleryGroup();
		private string m_controlText = "";

		public SmartComboBoxButton()
		{
			// One unnamed group holds all entries, shown in one popup column.
			m_itemsGroup.GroupName = "";
			GalleryGroupItems.Add(m_itemsGroup);
			PopupGalleryColumns = 1;
			MinPopupGalleryColumns = 1;
		}

		protected SmartComboBoxButton(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			GalleryGroupItems.Add(m_itemsGroup);
		}

		/// <summary>
		/// Gets the entries of the combo box.
		/// </summary>
		[Category("FenvaVo")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design", typeof(System.Drawing.Design.UITypeEditor))]
		public System.Collections.Specialized.StringCollection Items
		{
			get { return m_itemsGroup.GroupTextCollection; }
		}

		/// <summary>
		/// Gets or sets the text shown in the combo box.
		/// </summary>
		[Category("FenvaVo")]
		[DefaultValue("")]
		public string ControlText
		{
			get { return m_controlText; }
			set
			{
				m_controlText = value == null ? "" : value;
				Redraw();
			}
		}

		/// <summary>
		/// Gets or sets the index of the chosen entry, -1 for none.
		/// </summary>
		[Browsable(false)]
		public int SelectedIndex
		{
			get { return Items.IndexOf(m_controlText); }
			// An index out of range clears the text. The getter gives the first entry equal to the
			// text, or -1.
			set { ControlText = value >= 0 && value < Items.Count ? Items[value] : ""; }
		}

		public override void RecreatePopupGallery()
		{
			base.RecreatePopupGallery();
			if (m_popupGallery != null)
			{
				// Menu mode is set after the base build, so the groups are rebuilt again.
				m_popupGallery.IsMenuMode = true;
				m_popupGallery.RebuildGalleryGroups();
			}
		}

		protected override void OnExecuteGalleryCommand(ExecuteCommandEventArgs e)
		{
			GalleryCommandObject item = e.CommandObject as GalleryCommandObject;
			// Only data entries change the text.
			if (item != null && item.DataIndex >= 0)
			{
				ControlText = item.DisplayText;
			}
			base.OnExecuteGalleryCommand(e);
		}

		protected override void OnCalcGalleryObjectSize(CalcCommandObjectSizeEventArgs e)
		{
			GalleryCommandObject item = e.CommandObject as GalleryCommandObject;
			if (item != null)
			{
				// "W" is measured for empty entries so they keep a row height. The width is never
				// below the edit box width.
				Size text = TextRenderer.MeasureText(item.DisplayText.Length > 0 ? item.DisplayText : "W", VisualManager.GetInstance().VisualData.FontRegular);
				e.ObjectSize = new Size(Math.Max(text.Width + 2 * m_textMargin, m_EditWidth), text.Height + 2 * m_textMargin);
				e.Handled = true;
			}
		}

		private int m_EditWidth
		{
			// For example, a preferred width of 200 gives 100, and 80 gives the minimum of 60.
			get { return Math.Max(60, m_preferredWidth / 2); }
		}

		public override Size OnCalculateSize(Size sizeDefault)
		{
			Size size = base.OnCalculateSize(sizeDefault);
			size.Width += m_EditWidth;
			return size;
		}

		public override void OnDraw(Graphics graphics, Rectangle rect)
		{
			if (!Visible || Hidden)
			{
				return;
			}
			base.OnDraw(graphics, rect);
			if (ButtonMode == ToolBarButtonMode.Menu)
			{
				return;
			}
			Size arrow = InternalImages.GetSize(true);
			// The edit box sits left of the drop-down arrow, inset 2 pixels at the top and bottom.
			Rectangle box = new Rectangle(rect.Right - GetExtraWidth() - m_EditWidth, rect.Top + 2, m_EditWidth, rect.Height - 4);
			DrawEditDef def = new DrawEditDef(graphics, box, this);
			def.Highlighted = Highlighted;
			def.Disabled = !Enabled;
			def.Flat = Flat;
			def.ButtonMode = ButtonMode;
			VisualManager.GetInstance().OnDrawEditBorder(def);
			Rectangle inner = box;
			inner.Inflate(-1, -1);
			def.ModifyRectArea(inner);
			VisualManager.GetInstance().OnFillEditBoxInterior(def);
			DrawButtonDef textDef = new DrawButtonDef(graphics, inner, this);
			textDef.IsDisabled = !Enabled;
			textDef.QueryColorForEditPart = true;
			TextRenderer.DrawText(graphics, m_controlText, VisualManager.GetInstance().VisualData.FontRegular, inner,
				VisualManager.GetInstance().GetToolbarButtonTextColor(textDef),
				TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
		}
	}

	/// <summary>
	/// The "More Colors..." item of a colour gallery's popup; its command opens the colour
	/// dialog (see ColorGalleryButton).
	/// </summary>
	[Serializable]
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class MoreColorsMenuButton : ToolbarMenuButton
	{
		public MoreColorsMenuButton()
		{
			HashedCommand = false;
			CanAddToCustomizeList = false;
		}

		protected MoreColorsMenuButton(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
