/*
 * Lays out, draws and scrolls a panel of gallery items built from a collection of GalleryGroup
 * objects. It can show them as a wrapping grid of fixed cells, as a one-column menu, or in
 * GalleryMode.None as a compact strip with up, down and menu scroll buttons. RebuildGalleryGroups
 * turns each group into a caption object plus one object per entry, CalcGalleryItemSize derives
 * the cell size, and AdjustLayout assigns every object's bounds and the scroll range; EndInit runs
 * them in that order. ScrollOffset, the docked VScrollBar, the scroll buttons and the mouse-wheel
 * filter all read or write the same scroll position. Selection is kept in m_lastSelectedButton and
 * restored by command ID after a rebuild.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using FenvaVo.Shared;
using FenvaVo.Visualization;
using FenvaVo.Controls.Shared;

namespace FenvaVo.ControlBars
{
    [ToolboxItem(false)]
    public partial class GalleryControl : CommandPanel, ISupportInitialize, IMessageFilter
    {
        /// <summary>
        /// Display mode. Setting it through Mode only stores the value. None switches layout,
        /// drawing, hit-testing and command handling to the scroll-button strip.
        /// </summary>
        protected GalleryMode m_mode = GalleryMode.Full;
        /// <summary>
        /// Scroll buttons, indexed directly in a fixed order: entry 0 is the up arrow, 1 the down
        /// arrow and 2 the menu (IdArrowBR) button. AdjustLayout reads entries 0 and 1 on every
        /// pass that is not Hidden, so both must be present before layout runs.
        /// </summary>
        protected readonly ArrayList m_scrollButtons = new ArrayList();
        /// <summary>
        /// Owned by this control and disposed in Dispose. OnCreateControl docks it on the right,
        /// and AdjustLayout sets its range from m_totalHeight.
        /// </summary>
        protected readonly VScrollBar m_scrollBar = new VScrollBar();
        protected bool m_showScrollBar = false;
        /// <summary>
        /// MinWidth and MaxWidth are column counts, not pixels. Each setter clamps against the
        /// other, so the minimum never exceeds the maximum.
        /// </summary>
        protected int m_minWidth = 3;
        protected int m_maxWidth = 20;
        /// <summary>
        /// Source groups for the items. GalleryGroupCollectionChanged, the handler detached from
        /// its CollectionChanged event on dispose, rebuilds ItemCollection from them.
        /// </summary>
        protected CollectionWithEvents m_galleryGroups = new CollectionWithEvents();
        /// <summary>
        /// Size of one grid cell, produced by CalcGalleryItemSize. It stays empty when there are no
        /// groups.
        /// </summary>
        protected Size m_galleryItemSize = Size.Empty;
        /// <summary>
        /// In None mode, holds the width of the button column and the summed height of the stacked
        /// buttons. OnSizeChanged pins the control height to this height.
        /// </summary>
        protected Size m_totalScrollButtonSize = Size.Empty;
        /// <summary>
        /// Full scrollable content height from the last AdjustLayout. It becomes the scroll bar
        /// Maximum and the base for ScrollMaxOffset.
        /// </summary>
        protected int m_totalHeight = 0;
        protected CommandButton m_lastSelectedButton = null;
        /// <summary>
        /// Previous MinWidth, MaxWidth and Mode, saved when IsMenuMode is switched on and restored
        /// when it is switched off.
        /// </summary>
        protected int m_prevMinWidth = 3;
        protected int m_prevMaxWidth = 20;
        protected GalleryMode m_prevMode = GalleryMode.Full;
        /// <summary>
        /// In None mode, the vertical space left after whole rows, halved so the rows sit centered.
        /// A height of 100 with 22-pixel cells leaves 12 and gives 6.
        /// </summary>
        protected int m_topMargin = 0;
        /// <summary>
        /// Number of whole rows that fit in None mode. AdjustLayout uses it for ScrollMaxOffset in
        /// that mode.
        /// </summary>
        protected int m_totalItemsOnPage = 0;
        protected int m_itemMargin = 1;
        /// <summary>
        /// Fallback cell size, scaled, used when the first group has no image list. No item margin
        /// is added in that case.
        /// </summary>
        public static Size SmallImageSize = new Size(20, 20);
        /// <summary>
        /// Added above and below the tallest caption in menu mode, so a 15-pixel caption becomes 21
        /// pixels high.
        /// </summary>
        public static int CaptionHeightAdditionalMargin = 3;
        protected static int ScrollButtonCount = 3;

        /// <summary>
        /// Detaches what this instance hooked: its MessageFilter singleton registration, the
        /// group-collection handler and each scroll button's redraw handler. Removing with a new
        /// delegate works because delegates compare equal by target and method.
        /// </summary>
        private void Dispose_EventHandlerMethod()
        {
            FenvaVo.Shared.MessageFilter.GetInstance().UnRegisterObject(this);
            m_galleryGroups.CollectionChanged -= new FenvaVo.Shared.CollectionChangedHandler(GalleryGroupCollectionChanged);
            for (int x = 0; x < m_scrollButtons.Count; ++x)
            {
                (m_scrollButtons[x] as CommandButton).RedrawCommandObject -= new EventHandler(OnDrawScrollButton);
            }
            // GC.KeepAlive keeps this instance reachable up to this point; the same call recurs
            // throughout the class.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Managed teardown runs in a fixed order: detach handlers, dispose the base panel, then
        /// dispose the scroll bar. Each step sits in a finally, so later steps still run if an
        /// earlier one throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    Dispose_EventHandlerMethod();
                }
                finally
                {
                    try
                    {
                        base.Dispose(true);
                    }
                    finally
                    {
                        m_scrollBar.Dispose();
                    }
                }
            }
            else
            {
                // On the finalizer path only the base class is asked to release; handlers and the
                // scroll bar are left alone.
                base.Dispose(false);
            }
        }

        public event System.EventHandler ClickMenuButton;

        protected void RaiseClickMenuButton(object sender, System.EventArgs e) => ClickMenuButton?.Invoke(sender, e);

        public event DrawCommandObjectEventHandler DrawCommandObject;

        protected void RaiseDrawCommandObject(object sender, DrawCommandObjectEventArgs e) => DrawCommandObject?.Invoke(sender, e);

        #region Implement IMessageFilter
        /// <summary>
        /// Application-wide message filter. Key messages become normal key events for this control,
        /// and the mouse wheel scrolls the gallery while it is shown in the open popup menu.
        /// Returning true swallows the message; every other case returns false and lets it pass.
        /// </summary>
        public virtual bool PreFilterMessage(ref Message m)
        {
            switch (m.Msg)
            {
                case (int)Msgs.WM_KEYDOWN:
                case (int)Msgs.WM_SYSKEYDOWN:
                    // ProcessKeyEventArgs raises this control's key events for the message, which
                    // reach OnKeyDown below, and reports whether it processed the message.
                    return ProcessKeyEventArgs(ref m);

                case (int)Msgs.WM_MOUSEWHEEL:
                    {
                        PopupMenuBar popup = Parent as PopupMenuBar;

                        // Wheel scrolling applies only when the scroll bar is shown and this
                        // gallery's parent is the popup Toolbar currently has open. Otherwise the
                        // message falls through to return false.
                        if (ShowScrollBar && popup != null && Toolbar.m_currentOpenedPopupMenu == popup)
                        {
                            Point ptMouse = MousePosition;
                            Point pt = PointToClient(ptMouse);
                            // The cursor must be over this control; a wheel turn elsewhere is not
                            // consumed.
                            if (!ClientRectangle.Contains(pt)) {
                                return false;
                            }
                            // The signed wheel delta is the high word of WParam, and casting to
                            // short keeps its sign. One notch is 120, so a single notch gives
                            // lines equal to MouseWheelScrollLines, for example 3.
                            int zDelta = (short)((long)m.WParam >> 16);
                            int lines = SystemInformation.MouseWheelScrollLines * zDelta / 120;

                            // A positive delta, wheel turned away from the user, must move content
                            // up, so the sign flips. Three lines with 24-pixel cells give -72
                            // pixels.
                            int toScroll = -m_galleryItemSize.Height * lines;

                            // Clamps the new offset to the scroll bar range and keeps ScrollOffset
                            // and the bar's Value equal. An offset of 40 minus 72 gives -32, which
                            // is clamped to 0.
                            int newValue = ScrollOffset + toScroll;
                            if (newValue < m_scrollBar.Minimum)
                            {
                                ScrollOffset = m_scrollBar.Minimum;
                                m_scrollBar.Value = m_scrollBar.Minimum;
                            }
                            else if (newValue > m_scrollBar.Maximum)
                            {
                                ScrollOffset = m_scrollBar.Maximum;
                                m_scrollBar.Value = m_scrollBar.Maximum;
                            }
                            else
                            {
                                ScrollOffset += toScroll;
                                m_scrollBar.Value = ScrollOffset;
                            }

                            // Consumes the wheel message so no other window scrolls as well.
                            return true;
                        }
                    }
                    break;
            }

            GC.KeepAlive(this);

            return false;
        }
        #endregion

        #region Implement ISupportInitialize Members
        /// <summary>
        /// Nothing is prepared here; all the work happens in EndInit.
        /// </summary>
        public virtual void BeginInit()
        {
        }

        /// <summary>
        /// Rebuilds the items from the groups, computes the cell size, then lays out. AdjustLayout
        /// depends on the cell size, so it comes last; RebuildGalleryGroups also recomputes the
        /// size itself.
        /// </summary>
        public virtual void EndInit()
        {
            RebuildGalleryGroups();
            CalcGalleryItemSize();
            AdjustLayout();
        }
        #endregion

        /// <summary>
        /// Groups the gallery is built from; the designer edits and serializes their content.
        /// ItemCollection is derived from them and rebuilt when they change.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Items")]
        [Editor(typeof(GalleryGroupCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public virtual CollectionWithEvents GalleryGroupItems
        {
            get
            {
                return m_galleryGroups;
            }
        }

        [Category("Items")]
        public Size ItemSize
        {
            get
            {
                return m_galleryItemSize;
            }
        }

        /// <summary>
        /// Distance from one item to the next in a row, as the layout steps them.
        /// </summary>
        internal virtual int ItemStep
        {
            get
            {
                return m_galleryItemSize.Width;
            }
        }

        /// <summary>
        /// Storing a new mode does not rebuild, resize or re-lay out the items; that happens on the
        /// next RebuildGalleryGroups or AdjustLayout.
        /// </summary>
        [Category("Behavior")]
        public GalleryMode Mode
        {
            get
            {
                return m_mode;
            }
            set
            {
                m_mode = value;
            }
        }

        [Category("Behavior in menu mode")]
        [Description("Draws check box in menu mode near the item if true; otherwise draws the whole item as checked.")]
        [DefaultValue(false)]
        public bool DrawCheckBox { get; set; } = false;

        [Category("Behavior in menu mode")]
        [Description("Draws menu margin in menu mode. Images and check boxes are usually drawn on the menu margin.")]
        [DefaultValue(false)]
        public bool DrawMenuMargin { get; set; } = false;

        [Category("Behavior in menu mode")]
        [Description("Specifies how a gallery item is drawn when pressed. It can be displayed either as pressed button like a regular toolbar button, or as menu item without pressed state.")]
        [DefaultValue(false)]
        public bool ShowPressedState { get; set; } = false;

        [Category("Behavior in menu mode")]
        [Description("Specifies how a gallery item is drawn in menu when checked. It can be displayed either as checked button with check box, or as a menu item without checked state.")]
        [DefaultValue(false)]
        public bool ShowCheckedState { get; set; } = false;

        [Category("Behavior in menu mode")]
        [Description("Specifies spacing between image and left border when MenuMargin is not drawn")]
        [DefaultValue(5)]
        public int BorderImageSpacing { get; set; } = 5;

        [Category("Behavior in menu mode")]
        [Description("Specifies spacing between image and text when MenuMargin is not drawn")]
        [DefaultValue(12)]
        public int ImageTextSpacing { get; set; } = 12;

        [Category("Behavior in menu mode")]
        [Description("Specifies spacing between image area and text when MenuMargin is drawn")]
        [DefaultValue(8)]
        public int ImageAreaTextSpacing { get; set; } = 8;

        /// <summary>
        /// A new value recomputes the cell size and re-runs layout. Two margins are added to each
        /// image dimension, so 16x16 images with margin 2 give 20x20 cells at a scale of 1. An
        /// equal value does nothing.
        /// </summary>
        [Category("Behavior in menu mode")]
        [Description("Specifies additional item margin.")]
        [DefaultValue(1)]
        public int ItemMargin
        {
            get
            {
                return m_itemMargin;
            }
            set
            {
                if (value != m_itemMargin)
                {
                    m_itemMargin = value;
                    CalcGalleryItemSize();
                    AdjustLayout();
                }
            }
        }

        /// <summary>
        /// True only for a single fixed column in Full mode. Setting true saves the current widths
        /// and mode, then forces 1, 1 and Full; setting false restores the saved values. Assigning
        /// the current value does nothing, so the saved values are taken only on entry. Each
        /// assignment goes through the clamping setters, which re-run layout and Refresh when the
        /// value changes.
        /// </summary>
        [Category("Behavior")]
        [Description("MenuMode is assumed if the gallery control has only one column (MaxWidth == 1) and works in Full mode")]
        public bool IsMenuMode
        {
            get
            {
                return (MaxWidth == MinWidth && MaxWidth == 1 && Mode == GalleryMode.Full);
            }
            set
            {
                if (value != IsMenuMode)
                {
                    if (value)
                    {
                        m_prevMinWidth = MinWidth;
                        m_prevMaxWidth = MaxWidth;
                        m_prevMode = Mode;

                        // MinWidth is set first. With MaxWidth still at, say, 20, a minimum of 1
                        // is accepted, and the following maximum of 1 is then not raised by the
                        // clamp.
                        MinWidth = 1;
                        MaxWidth = 1;
                        Mode = GalleryMode.Full;
                    }
                    else
                    {
                        MinWidth = m_prevMinWidth;
                        MaxWidth = m_prevMaxWidth;
                        Mode = m_prevMode;
                    }
                }
            }
        }

        /// <summary>
        /// In the grid layout, caps the items per row while AutoSize is off. Values below MinWidth
        /// are raised to it: with MinWidth 3, a request of 2 stores 3. Only a real change re-runs
        /// layout and repaints.
        /// </summary>
        [Category("Behavior")]
        [Description("Maximal number of columns to be displayed when expanded.")]
        [DefaultValue(20)]
        public int MaxWidth
        {
            get
            {
                return m_maxWidth;
            }
            set
            {
                int minValue = m_minWidth;
                if (value < minValue)
                {
                    value = minValue;
                }

                if (value != m_maxWidth)
                {
                    m_maxWidth = value;

                    AdjustLayout();
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Values above MaxWidth are lowered to it. Only a real change re-runs layout and repaints.
        /// </summary>
        [Category("Behavior")]
        [Description("Minimal number of columns to be displayed when stretched.")]
        [DefaultValue(3)]
        public int MinWidth
        {
            get
            {
                return m_minWidth;
            }
            set
            {
                int maxValue = m_maxWidth;
                if (value > maxValue)
                {
                    value = maxValue;
                }

                if (value != m_minWidth)
                {
                    m_minWidth = value;

                    AdjustLayout();
                    Refresh();
                }
            }
        }

        [Browsable(false)]
        public CommandButton LastSelectedButton
        {
            get
            {
                return m_lastSelectedButton;
            }
        }

        /// <summary>
        /// Command ID of the selected item, or -1 when nothing is selected. Setting -1 clears the
        /// selection and unchecks it when CheckSelectedItem is on; setting another ID searches
        /// ItemCollection. An ID that matches nothing leaves the current selection in place, and
        /// setting the ID already selected does nothing.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(-1)]
        public int SelectedCommandID
        {
            get
            {
                if (LastSelectedButton != null)
                {
                    int retval = LastSelectedButton.ID;
                    GC.KeepAlive(this);
                    return retval;
                }

                GC.KeepAlive(this);

                return -1;
            }
            set
            {
                CommandButton lastSelectedButton = LastSelectedButton;
                CommandButton newButton = null;

                int lastID = -1;
                if (lastSelectedButton != null)
                {
                    lastID = lastSelectedButton.ID;
                    // Clearing returns early, so the search below never runs for -1.
                    if (value == -1)
                    {
                        if (CheckSelectedItem)
                        {
                            lastSelectedButton.Checked = false;
                        }

                        m_lastSelectedButton = null;
                        return;
                    }
                }

                if (value != lastID)
                {
                    // The loop does not stop at a match. If several items share the ID, each match
                    // takes over in turn and the last one stays selected and checked. Every entry
                    // is cast to CommandButton and dereferenced, so the collection must hold only
                    // command buttons.
                    for (int i = 0; i < ItemCollection.Count; ++i)
                    {
                        newButton = (ItemCollection[i] as CommandButton);
                        if (newButton.ID == value)
                        {
                            if (m_lastSelectedButton != null && CheckSelectedItem)
                            {
                                m_lastSelectedButton.Checked = false;
                            }
                            m_lastSelectedButton = newButton;
                            if (CheckSelectedItem)
                            {
                                m_lastSelectedButton.Checked = true;
                            }
                        }
                    }
                }

                GC.KeepAlive(this);
            }
        }

        [Category("Behavior")]
        [DefaultValue(true)]
        public bool CheckSelectedItem { get; set; } = true;

        /// <summary>
        /// Rectangle the items are laid out in; in component mode Bounds is used, so it is in the
        /// container's coordinates. Side padding is always removed, while top and bottom padding
        /// and the scroll bar width (or RightMargin when the bar is hidden) are removed only
        /// outside None mode. A 200x100 client with padding 2 and a 17-pixel bar gives (2, 2, 179,
        /// 96).
        /// </summary>
        [Browsable(false)]
        public override Rectangle InternalClientRect
        {
            get
            {
                Rectangle retRect;

                if (IsComponentMode)
                {
                    retRect = Bounds;
                }
                else
                {
                    retRect = ClientRectangle;
                }

                retRect.X += ObjectAreaPadding.Left;
                retRect.Width -= (ObjectAreaPadding.Left + ObjectAreaPadding.Right);

                if (Mode != GalleryMode.None)
                {
                    retRect.Y += ObjectAreaPadding.Top;
                    retRect.Height -= (ObjectAreaPadding.Top + ObjectAreaPadding.Bottom);

                    if (m_scrollBar.Visible)
                    {
                        retRect.Width -= m_scrollBar.Width;
                    }
                    else
                    {
                        retRect.Width -= RightMargin;
                    }
                }

                GC.KeepAlive(this);

                return retRect;
            }
        }

        [Browsable(false)]
        public VScrollBar ScrollBarControl
        {
            get
            {
                return m_scrollBar;
            }
        }

        /// <summary>
        /// Keeps the flag, the scroll bar's visibility and EnableScrolling in step. AdjustLayout
        /// later hides the bar again unless Mode is Full.
        /// </summary>
        [Browsable(false)]
        public bool ShowScrollBar
        {
            get
            {
                return m_showScrollBar;
            }
            set
            {
                m_showScrollBar = value;
                m_scrollBar.Visible = value;
                EnableScrolling = value;
            }
        }

        /// <summary>
        /// Written by the menu-mode layout with the scaled size of the last item that has an image.
        /// </summary>
        [Browsable(false)]
        public Size ImageSize { get; set; } = Size.Empty;

        /// <summary>
        /// Right gap kept in place of the scroll bar width while the bar is hidden (see
        /// InternalClientRect).
        /// </summary>
        [DefaultValue(1)]
        [Browsable(false)]
        public int RightMargin { get; set; } = 1;

        /// <summary>
        /// Assigns bounds to every item and scroll button and sets the scroll range; nothing
        /// happens while Hidden. Menu mode stacks full-width rows. Otherwise items flow left to
        /// right in fixed cells, wrapping on width or MaxWidth, with captions on their own lines.
        /// In None mode captions are hidden and the scroll buttons are stacked on the right.
        /// </summary>
        public override void AdjustLayout()
        {
            if (!Hidden)
            {
                // The bar may be visible only in Full mode with ShowScrollBar set, whatever
                // ShowScrollBar's setter did earlier.
                m_scrollBar.Visible = ((Mode == GalleryMode.Full && ShowScrollBar) ? true : false);
                // Item collection events stay off for the whole pass and are switched back on
                // before the scroll buttons are updated.
                ItemCollection.DisableEvents = true;

                // None mode stacks the buttons down the right edge from the top and records their
                // combined size. At unscaled small-icon sizes the up, down and menu buttons are
                // 21, 19 and 20 high, 60 in all, and 15 wide.
                if (Mode == GalleryMode.None)
                {
                    Rectangle rectParent;

                    if (IsComponentMode)
                    {
                        rectParent = Bounds;
                    }
                    else
                    {
                        rectParent = ClientRectangle;
                    }

                    int top = rectParent.Top;

                    m_totalScrollButtonSize = new Size(0, 0);

                    for (int i = 0; i < m_scrollButtons.Count; ++i)
                    {
                        CommandButton btn = (CommandButton)m_scrollButtons[i];

                        btn.Visible = (Mode == GalleryMode.None) ? true : false;
                        Size szBtn = GetScrollButtonSize(btn.InternalImageID);

                        Rectangle rectScrollBtn =
                            new Rectangle(
                                rectParent.Right - szBtn.Width,
                                top,
                                szBtn.Width,
                                szBtn.Height);

                        btn.Bounds = rectScrollBtn;

                        top += szBtn.Height;

                        // Width is taken from the button, not summed, because the buttons share
                        // one column.
                        m_totalScrollButtonSize.Width = szBtn.Width;
                        m_totalScrollButtonSize.Height += szBtn.Height;
                    }
                }

                Rectangle rect;

                if (IsComponentMode)
                {
                    rect = Bounds;
                }
                else
                {
                    rect = ClientRectangle;
                }

                Rectangle rectCmd = InternalClientRect;

                // Takes the button column off the item area so items never run under it.
                if (Mode == GalleryMode.None)
                {
                    rectCmd.Width -= m_totalScrollButtonSize.Width;
                }

                // The first row starts below the top margin (None mode) or the top padding, then
                // moves up by ScrollOffset. With padding 2 and offset 48 it starts 46 pixels above
                // rect.Y, so scrolled-off rows get coordinates outside the control and are clipped
                // when drawn.
                int cx = ((Mode == GalleryMode.None) ? m_topMargin : rectCmd.Y - rect.Y);
                int column = rectCmd.X;
                int row = rect.Y + (cx - ScrollOffset);
                int height = 0;
                int width = 0;
                bool inGroupName = false;
                m_totalHeight = 0;
                int maxItemHeigt = 0;

                // Menu mode measures in two passes. The first finds a common width (at least the
                // item area width), the tallest data item and the caption height; the second
                // stacks every object at those sizes.
                if (IsMenuMode)
                {
                    int groupNameHeight = 0;

                    for (int i = 0; i < ItemCollection.Count; ++i)
                    {
                        GalleryCommandObject objWithGroupName = ItemCollection[i] as GalleryCommandObject;

                        Size sz = objWithGroupName.OnCalculateSize(m_galleryItemSize);

                        width = Math.Max(width, sz.Width);
                        width = Math.Max(width, rectCmd.Width);

                        // DataIndex -1 marks a caption object; any other value is a data item.
                        if (objWithGroupName.DataIndex != -1)
                        {
                            maxItemHeigt = Math.Max(maxItemHeigt, sz.Height);
                        }
                        else
                        {
                            // A caption measuring zero height resets the caption height to 0, so
                            // only captions after the last zero-height one count.
                            if (sz.Height != 0)
                            {
                                groupNameHeight = Math.Max(groupNameHeight, sz.Height);
                            }
                            else
                            {
                                groupNameHeight = 0;
                            }
                        }
                    }

                    // Padding is added only when captions have any height.
                    if (groupNameHeight > 0)
                    {
                        groupNameHeight += CaptionHeightAdditionalMargin * 2;
                    }

                    for (int i = 0; i < ItemCollection.Count; ++i)
                    {
                        GalleryCommandObject galleryObject = ItemCollection[i] as GalleryCommandObject;

                        Size szObj = new Size();

                        // All caption rows share one height and all data rows another, so rows
                        // line up whatever each item measured.
                        if (galleryObject.DataIndex == -1)
                        {
                            szObj = new Size(width, groupNameHeight);
                        }
                        else
                        {
                            szObj = new Size(width, maxItemHeigt);
                        }

                        Point pt = new Point(column, row);
                        Rectangle rectObj = new Rectangle(pt, szObj);

                        galleryObject.Bounds = rectObj;

                        // In this mode the running sum of row heights is the full content height.
                        m_totalHeight += szObj.Height;
                        row += szObj.Height;

                        //found image size
                        if (galleryObject.DisplayImage != null)
                        {
                            // Each item with an image overwrites ImageSize, so the last such item
                            // decides it.
                            Size szImage = GlobalVisualSettings.Scale(galleryObject.DisplayImage.Size);
                            ImageSize = szImage;
                        }
                    }
                }
                else
                {
                    // Grid layout. column and row are the pen position, width is the pixels used
                    // in the current row, and height counts the items in that row, not pixels.
                    for (int i = 0; i < ItemCollection.Count; ++i)
                    {
                        GalleryCommandObject galleryObject = ItemCollection[i] as GalleryCommandObject;

                        if (galleryObject.DataIndex == -1)
                        {
                            // A caption is shown only outside None mode and only when it has text;
                            // otherwise it is hidden and takes no space. In None mode all groups
                            // therefore flow into one continuous grid.
                            if (Mode != GalleryMode.None &&
                                galleryObject.DisplayText != null &&
                                galleryObject.DisplayText.Length > 0)
                            {
                                galleryObject.Visible = true;

                                // A caption after the first object closes the previous row by
                                // moving row down one cell. inGroupName makes the next data item
                                // add that cell to m_totalHeight.
                                if (i > 0)
                                {
                                    row += m_galleryItemSize.Height;
                                    inGroupName = true;
                                }

                                // The caption spans the item area. Its height is the group name
                                // measured in the regular font, plus GroupNameTextMargin and one
                                // pixel.
                                Size szGroupName = TextRenderer.MeasureText(
                                    galleryObject.RelatedGroup.GroupName, VisualManager.GetInstance().VisualData.FontRegular);

                                Rectangle rectObj = new Rectangle(
                                    rectCmd.X,
                                    row,
                                    rectCmd.Width,
                                    GalleryCommandObject.GroupNameTextMargin + szGroupName.Height + 1);

                                galleryObject.Bounds = rectObj;

                                m_totalHeight += galleryObject.Bounds.Height;
                                row += galleryObject.Bounds.Height;

                                // Resets the pen so the group's first item starts a new row at the
                                // left edge.
                                column = rectCmd.X;
                                height = 0;
                                width = 0;
                            }
                            else
                            {
                                galleryObject.Visible = false;
                            }
                        }
                        else
                        {
                            // Counts the row that the caption closed, once, on the first item
                            // after it.
                            if (inGroupName)
                            {
                                inGroupName = false;
                                m_totalHeight += m_galleryItemSize.Height;
                            }

                            // Wraps when the next cell would overflow the area width (ignored
                            // while that width is 0 or less) or, with AutoSize off, when the row
                            // already holds MaxWidth items. With width 100 and 22-pixel cells four
                            // fit (88) and the fifth wraps; with MaxWidth 3 the fourth wraps.
                            if (width + m_galleryItemSize.Width > rectCmd.Width && rectCmd.Width > 0
                                || (height >= MaxWidth && !AutoSize))
                            {
                                column = rectCmd.X;
                                height = 0;
                                width = 0;
                                row += m_galleryItemSize.Height;
                                m_totalHeight += m_galleryItemSize.Height;
                            }

                            Rectangle rectObj = new Rectangle(
                                column,
                                row,
                                m_galleryItemSize.Width,
                                m_galleryItemSize.Height);

                            galleryObject.Bounds = rectObj;

                            column += m_galleryItemSize.Width;
                            width += m_galleryItemSize.Width;
                            height++;
                        }
                    }
                }

                // No wrap closes the last grid row, so its height is added here. With no wraps and
                // no captions the total is one cell.
                if (!IsMenuMode)
                {
                    m_totalHeight += m_galleryItemSize.Height;
                }

                // The bar is enabled only when content is taller than the item area.
                // ScrollMaxOffset is how far content can move: the total minus the visible height,
                // or in None mode minus whole-row height per page. 200 pixels of content in an
                // 80-pixel area allow 120.
                m_scrollBar.Minimum = 0;
                if (m_totalHeight > rectCmd.Height)
                {
                    m_scrollBar.Enabled = true;

                    m_scrollBar.Maximum = m_totalHeight;
                    m_scrollBar.LargeChange = Math.Max(1, rectCmd.Height);
                    if (IsMenuMode)
                    {
                        m_scrollBar.SmallChange = Math.Max(1, maxItemHeigt);
                    }
                    else
                    {
                        // A line step is half a cell in the grid, bounded by Maximum + 1; in menu
                        // mode it is one item row.
                        m_scrollBar.SmallChange = Math.Min(m_scrollBar.Maximum + 1, m_galleryItemSize.Height / 2);
                    }

                    if (Mode == GalleryMode.None)
                    {
                        // None mode pages by whole rows: 110 pixels of content with 4 rows of 22
                        // per page (88) allows 22.
                        int heightOnPage = m_galleryItemSize.Height * m_totalItemsOnPage;
                        ScrollMaxOffset = m_totalHeight - heightOnPage;
                    }
                    else
                    {
                        ScrollMaxOffset = m_totalHeight - rectCmd.Height;
                    }
                }
                else
                {
                    // When the content fits, there is no range and no scrolling.
                    m_scrollBar.Maximum = 0;
                    m_scrollBar.Enabled = false;
                    ScrollMaxOffset = 0;
                }

                // After events come back on, the up button is enabled only when scrolled down, and
                // the down button only until ScrollMaxOffset is reached.
                ItemCollection.DisableEvents = false;

                (m_scrollButtons[0] as CommandButton).Enabled = (ScrollOffset > 0) ? true : false;
                (m_scrollButtons[1] as CommandButton).Enabled = (ScrollOffset != ScrollMaxOffset) ? true : false;

                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Paints the background, the items and the scroll buttons. Items are clipped to the border
        /// interior intersected with the incoming clip. The clip is restored before the scroll
        /// buttons are drawn, so the item area does not cut them off.
        /// </summary>
        public override void OnDraw(Graphics grph, Rectangle rect)
        {
            if (ItemCollection != null)
            {
                Region clipRegion = null;

                // A standalone control paints the bar background. In popup menu mode the area
                // grows by one pixel on each side and is filled as a regular control bar.
                if (!IsComponentMode)
                {
                    Rectangle rectClient = ClientRectangle;
                    if (PopupMenuMode)
                    {
                        rectClient.Inflate(1, 1);
                    }
                    ControlVisualDef visParent = new ControlVisualDef(grph, rectClient, this);
                    visParent.PopupMenuMode = visParent.FillAsRegularControlBar = PopupMenuMode ? true : false;
                    VisualManager.GetInstance().OnFillBarBackground(visParent);
                }

                Region savedClip = grph.Clip;
                Rectangle rectClip = Rectangle.Round(grph.ClipBounds);

                Rectangle rectParent;

                if (IsComponentMode)
                {
                    rectParent = Bounds;
                }
                else
                {
                    rectParent = ClientRectangle;
                }

                Rectangle rectBorder = rectParent;

                VisualizationDefBase visBorder = new VisualizationDefBase(grph, rectParent, this);
                visBorder.Tag = PopupMenuMode;

                // The gallery's own background and border are skipped inside popup menus. The bool
                // tells the border routine whether Mode is None.
                if (!PopupMenuMode)
                {
                    VisualManager.GetInstance().OnFillGalleryBackground(visBorder);
                    VisualManager.GetInstance().OnDrawGalleryBorder(visBorder, (Mode == GalleryMode.None) ? true : false);
                }

                // Shrinks the area so items do not paint over the one-pixel border.
                if (BorderStyle != BorderStyle.None)
                {
                    rectBorder = Rectangle.Inflate(rectBorder, -1, -1);
                }

                Rectangle rectIntersect = Rectangle.Intersect(rectBorder, rectClip);
                Region visRegion = new Region(rectIntersect);

                try
                {
                    clipRegion = visRegion;
                    grph.Clip = clipRegion;

                    for (int i = 0; i < ItemCollection.Count; ++i)
                    {
                        GalleryCommandObject galleryObject = ItemCollection[i] as GalleryCommandObject;
                        // Captions are not drawn in None mode.
                        if (Mode != GalleryMode.None || galleryObject.DataIndex != -1)
                        {
                            if (Mode == GalleryMode.None)
                            {
                                // In None mode, a row only partly inside the control is skipped
                                // unless ScrollTimer is running, so at rest only whole rows show.
                                if (Rectangle.Intersect(galleryObject.Bounds, rectParent).Height < galleryObject.Bounds.Height && ScrollTimer.Enabled == false)
                                {
                                    continue;
                                }
                            }

                            // Each object draws itself only when it touches the visible area. It
                            // receives its full bounds, and the clip cuts off the rest.
                            Rectangle rectInt = Rectangle.Intersect(galleryObject.Bounds, rectIntersect);
                            if (!rectInt.IsEmpty)
                            {
                                galleryObject.OnDraw(grph, galleryObject.Bounds);
                            }
                        }
                    }

                    grph.Clip = savedClip;

                    if (Mode == GalleryMode.None)
                    {
                        for (int i = 0; i < m_scrollButtons.Count; ++i)
                        {
                            CommandButton btn = (CommandButton)m_scrollButtons[i];
                            Rectangle rectBtn = btn.Bounds;
                            btn.OnDraw(grph, rectBtn);
                        }
                    }
                }
                finally
                {
                    // Disposes the clipping region whether drawing succeeded or not.
                    if (clipRegion != null)
                    {
                        clipRegion.Dispose();
                    }
                }

                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// In None mode the scroll buttons sit over the item strip, so they are hit-tested first;
        /// every other point goes to the base lookup.
        /// </summary>
        public override ICommandObject ObjectFromPoint(Point point)
        {
            if (Mode == GalleryMode.None)
            {
                Rectangle rect = VisibleRect;
                if (rect.Contains(point))
                {
                    for (int i = 0; i < m_scrollButtons.Count; ++i)
                    {
                        CommandButton btn = (CommandButton)m_scrollButtons[i];
                        Rectangle rectBtn = btn.Bounds;
                        if (rectBtn.Contains(point))
                        {
                            GC.KeepAlive(this);
                            return btn;
                        }
                    }
                }
            }

            return base.ObjectFromPoint(point);
        }

        /// <summary>
        /// Appends each GalleryGroup from the given collection, skipping other entries, with
        /// collection events off, then rebuilds once. Existing groups are kept and duplicates are
        /// not checked.
        /// </summary>
        public void UpdateGalleryGroupCollection(CollectionWithEvents collection)
        {
            m_galleryGroups.DisableEvents = true;
            for (int i = 0; i < collection.Count; ++i)
            {
                GalleryGroup galleryGroup = collection[i] as GalleryGroup;

                if (galleryGroup != null)
                {
                    m_galleryGroups.Add(galleryGroup);
                }
            }

            m_galleryGroups.DisableEvents = false;
            RebuildGalleryGroups();
        }

        /// <summary>
        /// Replaces ItemCollection with new objects built from m_galleryGroups: per group a caption
        /// object, then one object per entry. The selected command ID is remembered first and
        /// re-applied at the end, so selection survives while that ID still exists. The cell size
        /// is recomputed, but layout is not run here.
        /// </summary>
        public void RebuildGalleryGroups()
        {
            int id = -1;

            CommandButton selectedButton = m_lastSelectedButton;
            if (selectedButton != null)
            {
                id = selectedButton.ID;
            }

            m_lastSelectedButton = null;

            ItemCollection.DisableEvents = true;
            // Old items are disposed as they are cleared. m_lastSelectedButton was cleared above,
            // so it does not point at a disposed item.
            ItemCollection.DisposeElementsOnClear = true;
            ItemCollection.Clear();
            int commandID = 0;

            for (int i = 0; i < m_galleryGroups.Count; ++i)
            {
                GalleryGroup galleryGroup = m_galleryGroups[i] as GalleryGroup;

                // The object type comes from the group. It needs a constructor taking (this
                // control, group) for captions and one taking (this control, group, index) for
                // items.
                object[] args = new object[2];
                args[0] = this;
                args[1] = galleryGroup;

                GalleryCommandObject galleryObjectWithGroupName = (GalleryCommandObject)
                    Activator.CreateInstance(galleryGroup.GalleryObjectType, args);

                ItemCollection.Add(galleryObjectWithGroupName);
                // The caption uses up a number without being given it as its ID, so each group
                // skips one ID. Two groups of three items get IDs 1-3 and 5-7.
                ++commandID;

                if (galleryGroup.GroupImages != null || galleryGroup.GroupTextCollection != null ||
                    galleryGroup.GroupUserDataCollection != null)
                {
                    int imageCount = 0;
                    if (galleryGroup.GroupImages != null)
                    {
                        imageCount = galleryGroup.GroupImages.Images.Count;
                    }

                    ColorGalleryControl colorControl = this as ColorGalleryControl;
                    // Texts count only in Full mode or for a ColorGalleryControl. In menu mode the
                    // text count replaces the image count; otherwise the larger count wins, and
                    // user data can raise it further. Ten images and six texts give 6 items in
                    // menu mode and 10 otherwise.
                    if (Mode == GalleryMode.Full || colorControl != null)
                    {
                        if (galleryGroup.GroupTextCollection != null)
                        {
                            if (IsMenuMode)
                            {
                                imageCount = galleryGroup.GroupTextCollection.Count;
                            }
                            else
                            {
                                imageCount = Math.Max(imageCount, galleryGroup.GroupTextCollection.Count);
                            }
                        }
                    }

                    if (galleryGroup.GroupUserDataCollection != null)
                    {
                        imageCount = Math.Max(imageCount, galleryGroup.GroupUserDataCollection.Count);
                    }

                    for (int j = 0; j < imageCount; ++j)
                    {
                        args = new object[3];
                        args[0] = this;
                        args[1] = galleryGroup;
                        args[2] = j;

                        GalleryCommandObject galleryObject = (GalleryCommandObject)
                            Activator.CreateInstance(galleryGroup.GalleryObjectType, args);
                        galleryObject.ID = commandID;
                        commandID++;
                        ItemCollection.Add(galleryObject);
                    }

                    galleryGroup.UpdateCachedImages();
                }
            }

            ItemCollection.DisableEvents = false;

            CalcGalleryItemSize();

            // Re-selects through the SelectedCommandID setter. m_lastSelectedButton is null here,
            // so -1 leaves nothing selected.
            SelectedCommandID = id;
        }

        /// <summary>
        /// Scrolls so the object is fully visible, when scrolling is enabled and there is a range.
        /// The offset is rebuilt from the heights of content above the object, not from its current
        /// scrolled bounds. An object above the area moves to the top; one below it moves to the
        /// bottom.
        /// </summary>
        public override void EnsureVisible(ICommandObject @object)
        {
            if (@object != null && EnableScrolling && ScrollMaxOffset != 0)
            {
                Rectangle rect = InternalClientRect;
                Rectangle rectObject = @object.Bounds;

                if (IsMenuMode)
                {
                    // In menu mode, distance is the sum of the heights of all objects before this
                    // one.
                    int distance = 0;

                    if (rectObject.Top < rect.Top || rectObject.Bottom > rect.Bottom)
                    {
                        for (int i = 0; i < ItemCollection.Count; ++i)
                        {
                            GalleryCommandObject galleryObject = ItemCollection[i] as GalleryCommandObject;
                            if (@object == galleryObject)
                            {
                                break;
                            }

                            Rectangle r1 = galleryObject.Bounds;
                            distance += r1.Height;
                        }

                        if (rectObject.Top < rect.Top)
                        {
                            ScrollOffset = distance;
                        }
                        else if (rectObject.Bottom > rect.Bottom)
                        {
                            Rectangle r = @object.Bounds;
                            // Puts the bottom edge at the area bottom. Distance 120, height 20 and
                            // an 80-pixel area give offset 60.
                            int maxVisible = distance - rect.Height;
                            ScrollOffset = r.Height + maxVisible;
                        }

                        m_scrollBar.Value = distance;
                    }
                }
                else
                {
                    if (rectObject.Top < rect.Top || rectObject.Bottom > rect.Bottom)
                    {
                        // In the grid, y adds one height per distinct row above the object: a
                        // caption's own height or one cell height. It stops at the first object on
                        // the object's row. Objects sharing a Top count once and empty bounds are
                        // skipped, so a caption of 18 and two rows of 22 give 62.
                        int y = 0;
                        int prevY = -1;

                        for (int i = 0; i < ItemCollection.Count; ++i)
                        {
                            GalleryCommandObject galleryObject = ItemCollection[i] as GalleryCommandObject;
                            if (@object.Bounds.Top == galleryObject.Bounds.Top)
                            {
                                break;
                            }

                            if (prevY != galleryObject.Bounds.Top)
                            {
                                if (!galleryObject.Bounds.IsEmpty)
                                {
                                    prevY = galleryObject.Bounds.Top;
                                    if (galleryObject.DataIndex == -1)
                                    {
                                        y += galleryObject.Bounds.Height;
                                    }
                                    else
                                    {
                                        y += m_galleryItemSize.Height;
                                    }
                                }
                            }
                        }

                        if (rectObject.Top < rect.Top)
                        {
                            ScrollOffset = y;
                        }
                        else if (rectObject.Bottom > rect.Bottom)
                        {
                            Rectangle r = @object.Bounds;
                            int maxVisible = y - rect.Height;
                            ScrollOffset = r.Height + maxVisible;
                        }

                        m_scrollBar.Value = y;
                    }
                }

                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Objects of other types are refused here as well, without asking the base class.
        /// </summary>
        public override bool CanSelectObject(ICommandObject obj)
        {
            GalleryCommandObject item = obj as GalleryCommandObject;

            // Captions (DataIndex -1) can never be selected or highlighted; the scroll buttons
            // can be pressed.
            if (item != null && item.DataIndex != -1 || obj is GalleryScrollButton)
            {
                return base.CanSelectObject(obj);
            }

            GC.KeepAlive(this);

            return false;
        }

        /// <summary>
        /// Sets Context to this gallery before raising DrawCommandObject for subscribers.
        /// </summary>
        public virtual void OnDrawCommandObject(DrawCommandObjectEventArgs e)
        {
            e.Context = this;
            RaiseDrawCommandObject(this, e);
        }

        /// <summary>
        /// Looks up a scroll button by arrow id using the fixed list order (up 0, down 1, menu 2).
        /// Any other id yields Rectangle.Empty.
        /// </summary>
        public Rectangle GetScrollButtonBounds(IMAGES_IDS id)
        {
            CommandButton btn = null;

            switch (id)
            {
                case IMAGES_IDS.IdArrowDown:
                    btn = m_scrollButtons[1] as CommandButton;
                    break;

                case IMAGES_IDS.IdArrowUp:
                    btn = m_scrollButtons[0] as CommandButton;
                    break;

                case IMAGES_IDS.IdArrowBR:
                    btn = m_scrollButtons[2] as CommandButton;
                    break;
            }

            if (btn != null)
            {
                Rectangle retValue = btn.Bounds;
                GC.KeepAlive(this);
                return retValue;
            }

            GC.KeepAlive(this);

            return Rectangle.Empty;
        }

        /// <summary>
        /// Makes the scroll bar a child once the control exists, docked right. Its width is then
        /// taken off InternalClientRect while it is visible.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            m_scrollBar.Parent = this;
            m_scrollBar.Dock = DockStyle.Right;
            m_scrollBar.Visible = ShowScrollBar;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Any resize scrolls back to the top. In None mode, once buttons are laid out, the height
        /// is forced to the stacked button height; the resulting second SizeChanged finds the
        /// height already equal and stops.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            ScrollOffset = 0;
            m_scrollBar.Value = 0;
            if (m_totalScrollButtonSize.Height > 0)
            {
                if (Mode == GalleryMode.None)
                {
                    if (Height != m_totalScrollButtonSize.Height)
                    {
                        Height = m_totalScrollButtonSize.Height;
                    }
                }
            }

            base.OnSizeChanged(e);
        }

        protected override void OnExecuteCommand(ExecuteCommandEventArgs e)
        {
            // In None mode the arrow buttons page by whole rows, and only while ScrollTimer is not
            // running; the cell-height check avoids dividing by zero. A 70-pixel area with
            // 22-pixel cells gives 3 rows, a 66-pixel page and 33 as the second argument.
            if (Mode == GalleryMode.None && ScrollTimer.Enabled == false && m_galleryItemSize.Height > 0)
            {
                Rectangle rect = InternalClientRect;
                int rows = rect.Height / m_galleryItemSize.Height;
                int height = m_galleryItemSize.Height * rows;

                CommandButton btn = e.CommandObject as CommandButton;
                // Up pages only when not already at the top.
                if (btn.InternalImageID == IMAGES_IDS.IdArrowUp &&
                    ScrollOffset > 0)
                {
                    ScrollCommandPanel(-height, height / 2);
                    return;
                }

                if (btn.InternalImageID == IMAGES_IDS.IdArrowDown)
                {
                    ScrollCommandPanel(height, height / 2);
                    return;
                }

                if (btn.InternalImageID == IMAGES_IDS.IdArrowBR)
                {
                    // The menu button raises ClickMenuButton and then drops its pressed and
                    // highlighted look.
                    OnClickMenuButton(new System.EventArgs());

                    btn.Pressed = false;
                    btn.Highlighted = false;

                    GC.KeepAlive(this);
                    return;
                }
            }

            // Items with ID -1 are not selected. Otherwise the previous selection is unchecked and
            // the clicked item checked when CheckSelectedItem is on. The base handler runs in
            // every case that reaches this point.
            CommandButton clickedButton = e.CommandObject as CommandButton;
            if (clickedButton.ID != -1)
            {
                if (m_lastSelectedButton != null && clickedButton != null && CheckSelectedItem)
                {
                    m_lastSelectedButton.Checked = false;
                }
                m_lastSelectedButton = clickedButton;
                if (CheckSelectedItem)
                {
                    CommandButton lastButton = m_lastSelectedButton;
                    if (lastButton != null)
                    {
                        lastButton.Checked = true;
                    }
                }
            }

            base.OnExecuteCommand(e);
        }

        /// <summary>
        /// Keyboard navigation applies only inside a PopupMenuBar at run time. bRTLReading is false
        /// only for Up or Down when the parent menu has items. In that case, a move that leaves
        /// nothing highlighted where something was highlighted before leaves the key unhandled for
        /// the parent.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            e.Handled = false;
            if (Parent is PopupMenuBar && !GlobalSettings.DesignMode)
            {
                PopupMenuBar parent = Parent as PopupMenuBar;
                bool isHighlightedObject = HighlightedObject != null;

                bool bisVertical = (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up);
                bool bRTLReading = !(parent != null && parent.ItemCollection.Count != 0 && bisVertical);

                InitiatedByKeyboard = true;

                switch (e.KeyCode)
                {
                    case Keys.Right:
                    case Keys.Down:
                        // In menu mode the horizontal keys are passed on unhandled, since there is
                        // only one column.
                        if (e.KeyCode == Keys.Right && IsMenuMode)
                        {
                            e.Handled = false;
                            return;
                        }

                        if (HighlightNextCommandObject(true, bRTLReading, bisVertical) || bRTLReading)
                        {
                            e.Handled = true;
                        }

                        // When nothing was or is highlighted here and the parent menu has no
                        // highlight either, HighlightFirstLastCommandObject starts the highlight
                        // at one end.
                        if (!e.Handled && HighlightedObject == null && !isHighlightedObject && ItemCollection.Count > 0)
                        {
                            if (parent != null && parent.HighlightedObject == null)
                            {
                                e.Handled = true;
                                HighlightFirstLastCommandObject(true);
                            }
                        }

                        if (!bRTLReading && HighlightedObject == null && isHighlightedObject)
                        {
                            e.Handled = false;
                            break;
                        }

                        // Scrolls whatever is now highlighted into view.
                        EnsureVisible(HighlightedObject);
                        break;

                    case Keys.Left:
                    case Keys.Up:
                        if (e.KeyCode == Keys.Left && IsMenuMode)
                        {
                            e.Handled = false;
                            return;
                        }

                        if (HighlightNextCommandObject(false, bRTLReading, bisVertical) || bRTLReading)
                        {
                            e.Handled = true;
                        }

                        if (!e.Handled && HighlightedObject == null && !isHighlightedObject && ItemCollection.Count > 0)
                        {
                            if (parent != null && parent.HighlightedObject == null)
                            {
                                e.Handled = true;
                                HighlightFirstLastCommandObject(false);
                                EnsureVisible(HighlightedObject);
                            }
                        }

                        if (!bRTLReading && HighlightedObject == null && isHighlightedObject)
                        {
                            e.Handled = false;
                            break;
                        }

                        EnsureVisible(HighlightedObject);
                        break;

                    // Enter checks and executes the highlighted item through the same path as a
                    // click and marks the key handled.
                    case Keys.Enter:
                        if (HighlightedObject != null)
                        {
                            e.Handled = true;

                            SetCheckedObject(HighlightedObject);
                            OnExecuteCommand(new ExecuteCommandEventArgs(this, HighlightedObject, HighlightedObject.ID));
                        }
                        else
                        {
                            e.Handled = false;
                        }
                        break;
                }

                InitiatedByKeyboard = false;
            }
            else
            {
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// An OnCalcCommandObjectSize result with Handled set decides the cell size outright.
        /// Otherwise it is the first group's image size plus two item margins, or the scaled
        /// SmallImageSize when that group has no image list; only the first group is consulted.
        /// With no groups the size stays empty. In None mode it also derives rows per page and the
        /// top margin.
        /// </summary>
        protected virtual void CalcGalleryItemSize()
        {
            m_galleryItemSize = Size.Empty;

            if (m_galleryGroups.Count == 0)
            {
                GC.KeepAlive(this);
                return;
            }

            // A handled hook result returns early, so the None-mode page values below are not
            // updated. An exception from the hook is only written to debug output, and the default
            // calculation follows.
            try
            {
                CalcCommandObjectSizeEventArgs e = new CalcCommandObjectSizeEventArgs(null, m_galleryItemSize);
                OnCalcCommandObjectSize(e);
                if (e.Handled)
                {
                    m_galleryItemSize = e.ObjectSize;
                    return;
                }
            }
            catch (Exception exc)
            {
                System.Diagnostics.Debug.WriteLine(exc.Message);
            }

            ImageList groupImages = (m_galleryGroups[0] as GalleryGroup).GroupImages;
            if (groupImages == null)
            {
                Size sz = GlobalVisualSettings.Scale(SmallImageSize);
                m_galleryItemSize = sz;

                GC.KeepAlive(this);
                return;
            }

            Size szItem = GlobalVisualSettings.Scale(groupImages.ImageSize);
            m_galleryItemSize = szItem;
            m_galleryItemSize.Width = ItemMargin * 2 + m_galleryItemSize.Width;
            m_galleryItemSize.Height = ItemMargin * 2 + m_galleryItemSize.Height;

            if (Mode == GalleryMode.None)
            {
                Rectangle rectParent;

                if (IsComponentMode)
                {
                    rectParent = Bounds;
                }
                else
                {
                    rectParent = ClientRectangle;
                }

                int parentHeight = rectParent.Height;

                // A parent height of 100 with 22-pixel cells gives 4 rows, 88 pixels, and a top
                // margin of 6.
                m_totalItemsOnPage = parentHeight / m_galleryItemSize.Height;
                int heightOnPage = m_galleryItemSize.Height * m_totalItemsOnPage;

                m_topMargin = (parentHeight - heightOnPage) / 2;
            }

            GC.KeepAlive(this);
        }

        protected virtual void OnClickMenuButton(System.EventArgs e) => RaiseClickMenuButton(this, e);

        /// <summary>
        /// Button sizes per arrow id, with a larger set when large icons are on, passed through
        /// GlobalVisualSettings.Scale. Any other id gives Size.Empty.
        /// </summary>
        protected Size GetScrollButtonSize(IMAGES_IDS id)
        {
            bool large = GlobalVisualSettings.UseLargeIcons;

            switch (id)
            {
                case IMAGES_IDS.IdArrowDown:
                    {
                        Size sz = (large) ?
                            new Size(22, 28) : new Size(15, 19);
                        Size retValue = GlobalVisualSettings.Scale(sz);
                        GC.KeepAlive(this);
                        return retValue;
                    }

                case IMAGES_IDS.IdArrowUp:
                    {
                        Size sz = (large) ?
                            new Size(22, 31) : new Size(15, 21);
                        Size retValue = GlobalVisualSettings.Scale(sz);
                        GC.KeepAlive(this);
                        return retValue;
                    }

                case IMAGES_IDS.IdArrowBR:
                    {
                        Size sz = (large) ?
                            new Size(22, 30) : new Size(15, 20);
                        Size retValue = GlobalVisualSettings.Scale(sz);
                        GC.KeepAlive(this);
                        return retValue;
                    }
            }

            GC.KeepAlive(this);

            return Size.Empty;
        }

        /// <summary>
        /// Repaints one scroll button. In component mode its bounds are in container coordinates,
        /// so the container is invalidated over them and updated at once; otherwise only this
        /// control is invalidated.
        /// </summary>
        private void OnDrawScrollButton(Object sender, System.EventArgs e)
        {
            CommandButton btn = sender as CommandButton;

            if (btn != null)
            {
                Control parent = VisibleContainer;
                if (IsComponentMode)
                {
                    if (parent != null)
                    {
                        Rectangle rect = btn.Bounds;
                        parent.Invalidate(rect);
                        parent.Update();
                    }
                }
                else
                {
                    Rectangle rect = btn.Bounds;
                    Invalidate(rect);
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Any change to the groups rebuilds all items.
        /// </summary>
        private void GalleryGroupCollectionChanged(Object sender, System.ComponentModel.CollectionChangeEventArgs e)
        {
            RebuildGalleryGroups();
        }

        /// <summary>
        /// ScrollOffset follows the scroll bar's new value on each scroll event.
        /// </summary>
        private void OnScroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            ScrollOffset = e.NewValue;
            GC.KeepAlive(this);
        }
    }
}
