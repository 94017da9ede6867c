/*
 * Implements a Windows Forms control that shows a vertical list of groups, each with a caption and
 * its own items. The user can collapse groups, scroll, click items to run their commands, and
 * reorder items by drag and drop. Init builds the child scroll buttons, a vertical scroll bar, two
 * timers and a tooltip. AdjustLayout computes every group's caption and items rectangles from the
 * row height and a scroll offset counted in rows, and AdjustScroll turns the height of a
 * height-only layout pass into a scroll range. The hit tests read those rectangles, so mouse and
 * drag handlers only give useful results after a layout pass. There are two layouts: a stacked one
 * with a single active group and scroll buttons, and one where every group is placed in turn and
 * scrolled with the scroll bar.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using FenvaVo.Shared;
using FenvaVo.Visualization;
using FenvaVo.Controls.Shared;

namespace FenvaVo.Controls.Toolbox
{
    /// <summary>
    /// Derives from CommandPanel and implements ISupportInitialize. Between BeginInit and EndInit,
    /// the layout property setters store any value. After EndInit they reject values that do not
    /// fit the current client width.
    /// </summary>
    [ToolboxBitmap(typeof(ToolboxControl)), LicenseProvider(typeof(DORVANEXLicenseProvider)), Designer(typeof(ToolboxControlDesigner)), Description("Provides FenvaVo Toolbox Control and other user interface elements"), DesignTimeVisible(true), System.ComponentModel.ToolboxItem(true)]
    public class ToolboxControl : CommandPanel, System.ComponentModel.ISupportInitialize
    {
        #region Constructor and Initializing

        /// <summary>
        /// If Init or the collection constructor throws, initialized stays false. The finally block
        /// then disposes the base control before the exception leaves the constructor, so the child
        /// controls and timers created so far are released.
        /// </summary>
        public ToolboxControl()
        {
            bool initialized = false;
            try
            {
                this.Init();
                this.m_Items = new ToolboxGroupsItemsCollection(this);
                initialized = true;
            }
            finally
            {
                if (!initialized)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Detaches the VisibleChanged handler attached at the end of Init. Dispose calls this
        /// before disposing the base control.
        /// </summary>
        private void UnsubscribeEvents()
        {
            this.VisibleChanged -= new EventHandler(OnToolboxVisibleChanged);
        }

        /// <summary>
        /// LicenseManager.Validate throws when no valid license can be granted, and the
        /// constructor's finally block handles that case. The remaining lines set defaults that
        /// AdjustLayout and AdjustScroll read. They also create the child controls, which are added
        /// to Controls so that they are drawn and disposed with this control.
        /// </summary>
        public void Init()
        {
            this.m_license = LicenseManager.Validate(typeof(ToolboxControl), this);
            this.Text = "Toolbox";
            this.m_Items = new ToolboxGroupsItemsCollection(this);
            this.m_Items.CollectionChanged += new CollectionChangedHandler(OnItemCollectionChanged);
            this.m_useGlobalVisualManager = true;
            this.m_visualStyle = VisualStyle.Office2007_Luna;
            this.m_sizeImages = new Size(16, 16);
            this.m_sizeToolboxGroupBorders = new Size(1, 1);
            this.m_bCanCollapse = true;
            this.m_bUseAnimation = false;
            this.m_nActiveGroupIndex = 0;
            this.m_toolboxMode = ToolboxMode.VS2005Mode;
            this.m_nRowHeight = 0;
            this.m_nHorzMargin = 0;
            this.m_nVertMargin = 1;
            this.m_nGroupCaptionHeight = 18;
            this.m_nItemsVertOffset = 4;
            this.m_nItemsHorzOffset = 8;
            this.m_nItemsTextHorzOffset = 6;
            this.m_hotGroup = null;
            this.m_hotItem = null;
            this.m_nVertScrollOffset = 0;
            this.m_nVertScrollTotal = 0;
            this.m_nVertScrollPage = 0;
            this.m_nVScrolWidth = 0;
            // The up and down scroll buttons are only positioned by AdjustLayout in
            // VSDotNet2003Mode. The Mode setter hides them in the other mode.
            this.m_scrollButtonUp = new ToolboxScrollButton(this, true);
            this.Controls.Add(this.m_scrollButtonUp);
            this.m_scrollButtonUp.Visible = true;
            this.m_scrollButtonDown = new ToolboxScrollButton(this, false);
            this.Controls.Add(this.m_scrollButtonDown);
            this.m_scrollButtonDown.Visible = true;
            this.m_bBottomScroll = false;
            // The scroll bar stays docked to the right and is hidden by giving it zero width
            // rather than by Visible. Its natural width is saved first in m_nVScrolWidth, and
            // AdjustScroll restores that width only when the content is taller than the client
            // area.
            this.m_vScrollBar = new VScrollBar();
            this.Controls.Add(this.m_vScrollBar);
            this.m_vScrollBar.Dock = DockStyle.Right;
            this.m_vScrollBar.Visible = true;
            this.m_vScrollBar.Scroll += new ScrollEventHandler(this.OnVScroll);
            this.m_nVScrolWidth = this.m_vScrollBar.Width;
            this.m_vScrollBar.Width = 0;
            this.m_nScrollMode = 0;
            // The scroll timer's Tick handler only disables it again.
            this.m_nScrollTimerDuration = 80;
            this.m_tmScroll = new System.Windows.Forms.Timer();
            this.m_tmScroll.Interval = 80;
            this.m_tmScroll.Enabled = false;
            this.m_tmScroll.Tick += new EventHandler(OnTimerButtonScrolling);
            // The animation timer fires every 60 ms. OnMouseUp enables it when a group's collapsed
            // state is toggled with UseAnimation on, and OnTimerAnimate disables it once no group
            // is animating.
            this.m_nAnimTimerDuration = 60;
            this.m_tmAnim = new System.Windows.Forms.Timer();
            this.m_tmAnim.Interval = this.m_nAnimTimerDuration;
            this.m_tmAnim.Enabled = false;
            this.m_tmAnim.Tick += new EventHandler(OnTimerAnimate);
            m_dragDropInitiated = false;
            // AllowDrop must be true for OnDragOver and OnDragDrop to be raised. OnDragOver also
            // checks this flag and refuses every drop when it is false.
            this.AllowDrop = true;
            this.m_rectDragMarker = Rectangle.Empty;
            this.m_dragSource = false;
            this.m_toolTip = new ToolTip();
            this.m_showToolTips = true;
            // Stays false until EndInit. While false, the caption and offset setters accept any
            // value without checking it against the client width.
            this.m_nInitComplete = false;
            this.VisibleChanged += new EventHandler(OnToolboxVisibleChanged);
        }

        #endregion

        #region Public API

        /// <summary>
        /// Draws a drag marker at the specified position.
        /// </summary>
        /// <param name="rectMarker">The rectangle of drag marker.</param>
        /// <param name="horz">Identifies a direction of the drag marker.</param>
        public void DrawDragMarker(Rectangle rectMarker, bool horz)
        {
            // An empty rectangle means there is no marker to show, so nothing is drawn.
            if (rectMarker.IsEmpty)
            {
                GC.KeepAlive(this);
                return;
            }
            // Draws straight onto the window through CreateGraphics, outside the paint cycle. The
            // marker therefore lasts only until that area is next repainted, and ClearDragMarker
            // removes it by invalidating it.
            Graphics graphics = base.CreateGraphics();
            Pen pen = new Pen(Color.Black, 1f);
            try
            {
                // The horizontal marker is a line between two solid triangles. The rectangle is
                // moved up by half its height so the line sits on rectMarker.Y, and it starts at X
                // = 0. Example: height 10 at Y = 50 gives a band from 45 to 55, the left triangle
                // (0,45),(0,55) meeting its tip at (5,50), and the right tip at Right-1-5.
                if (horz)
                {
                    Rectangle rectangle = rectMarker;
                    rectangle.Y -= rectMarker.Height / 2;
                    rectangle.X = 0;
                    Point leftTip = new Point(rectangle.Left + (rectangle.Height / 2), rectangle.Top + (rectangle.Height / 2));
                    Point leftTop = new Point(rectangle.Left, rectangle.Top);
                    Point leftBottom = new Point(rectangle.Left, rectangle.Bottom);
                    Point rightTip = new Point(rectangle.Right - 1 - (rectangle.Height / 2), rectangle.Top + (rectangle.Height / 2));
                    Point rightTop = new Point(rectangle.Right - 1, rectangle.Top);
                    Point rightBottom = new Point(rectangle.Right - 1, rectangle.Bottom);
                    graphics.DrawLine(pen, leftTip, rightTip);
                    graphics.FillPolygon(Brushes.Black, new Point[] { leftTip, leftTop, leftBottom, leftTip });
                    graphics.FillPolygon(Brushes.Black, new Point[] { rightTip, rightTop, rightBottom, rightTip });
                }
                else
                {
                    // The vertical marker is drawn twice, offset by 0 and 1 pixels, giving a
                    // two-pixel-thick I-beam: a centre stem plus top and bottom bars inset by the
                    // offset. Example: width 10 puts the stem at Left+4 and Left+5.
                    for (int offset = 0; offset < 2; offset++)
                    {
                        int centerX = offset + (rectMarker.Width / 2) - 1;
                        Point centerTop = new Point(rectMarker.Left + centerX, rectMarker.Top);
                        Point centerBottom = new Point(rectMarker.Left + centerX, rectMarker.Bottom - 1);
                        Point topLeft = new Point(rectMarker.Left + offset, rectMarker.Top + offset);
                        Point topRight = new Point((rectMarker.Right - offset) - 1, rectMarker.Top + offset);
                        Point bottomLeft = new Point(rectMarker.Left + offset, (rectMarker.Bottom - offset) - 1);
                        Point bottomRight = new Point((rectMarker.Right - offset) - 1, (rectMarker.Bottom - offset) - 1);
                        graphics.DrawLine(pen, centerTop, centerBottom);
                        graphics.DrawLine(pen, topLeft, topRight);
                        graphics.DrawLine(pen, bottomLeft, bottomRight);
                    }
                }
                graphics.Dispose();
            }
            finally
            {
                pen.Dispose();
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Clears a drag marker from temporary storage.
        /// </summary>
        public void ClearDragMarker()
        {
            // It is not recorded whether a horizontal or a vertical marker was drawn, so both
            // candidate areas are invalidated. These are the rectangle shifted up by half its
            // height at X = 0 (horizontal drawing) and the raw rectangle (vertical drawing).
            // Update repaints them immediately, so the old marker is gone before OnDragOver draws
            // the next one.
            if (!this.m_rectDragMarker.IsEmpty)
            {
                Rectangle rectangle = this.m_rectDragMarker;
                int halfHeight = rectangle.Height / 2;
                rectangle.Y -= halfHeight;
                rectangle.X = 0;
                base.Invalidate(rectangle);
                base.Invalidate(this.m_rectDragMarker);
                base.Update();
                this.m_rectDragMarker = Rectangle.Empty;
            }
        }

        /// <summary>
        /// Runs for every mouse movement during a drag over this control. It decides the drop
        /// effect, scrolls when the cursor is over a scroll button, and moves the drop marker. The
        /// marker is only redrawn when its rectangle changes.
        /// </summary>
        protected override void OnDragOver(DragEventArgs e)
        {
            DropState dropState = default(DropState);
            ItemPosition dropPosition = default(ItemPosition);
            base.OnDragOver(e);
            // Drops are refused when AllowDrop is off or when the data lacks the "ToolboxItem"
            // format, which is the format OnMouseMove puts into its DataObject.
            if (!this.AllowDrop)
            {
                e.Effect = DragDropEffects.None;
                GC.KeepAlive(this);
            }
            else if (!e.Data.GetDataPresent("ToolboxItem"))
            {
                e.Effect = DragDropEffects.None;
                GC.KeepAlive(this);
            }
            else
            {
                Point screenPoint = new Point(e.X, e.Y);
                Point clientPoint = base.PointToClient(screenPoint);
                // Captions are not drop targets. Setting m_rectDragMarker to Empty plus a full
                // Invalidate erases any marker drawn earlier.
                if (this.ToolboxGroupFromPoint(clientPoint) != null)
                {
                    e.Effect = DragDropEffects.None;
                    this.m_rectDragMarker = Rectangle.Empty;
                    base.Invalidate();
                }
                else
                {
                    // Only a point over an existing item can take a drop, so empty space inside a
                    // group's items area is refused here too.
                    ToolboxItem toolboxItem = this.ToolboxItemFromPoint(clientPoint);
                    if (toolboxItem == null)
                    {
                        e.Effect = DragDropEffects.None;
                        this.m_rectDragMarker = Rectangle.Empty;
                        base.Invalidate();
                    }
                    else
                    {
                        // Palette groups show a vertical marker beside the item; standard groups
                        // show a horizontal marker across the width.
                        bool isPalette = toolboxItem.BaseGroup.GroupMode == ToolboxGroupMode.PaletteMode;
                        ToolboxItem hoverObject = null;
                        // The drop position decides which item the marker is placed against. A
                        // GroupIndex of -2, meaning the cursor is over the item being dragged,
                        // fails the check below and leaves hoverObject null.
                        this.GetDropPosition(ref dropPosition, e, ref dropState);
                        int groupIndex = dropPosition.GroupIndex;
                        if (groupIndex >= 0)
                        {
                            ToolboxGroup group = (ToolboxGroup)this.ItemCollection[groupIndex];
                            if (((dropPosition.ItemIndex >= 0) && (group != null)) && (group.ItemCollection.Count > 0))
                            {
                                int itemIndex = dropPosition.ItemIndex;
                                ToolboxItem groupItem = (itemIndex < group.ItemCollection.Count) ? group.ItemCollection[itemIndex] : group.ItemCollection[(this.ItemCollection.Count - 1)];
                                hoverObject = groupItem;
                            }
                        }
                        // Hovering over the dragged item itself turns the state into None, so the
                        // marker drawing below is skipped for it.
                        if (hoverObject == m_dragItem)
                        {
                            dropState = DropState.None;
                        }
                        // Resting the cursor on a scroll button during a drag scrolls by one row
                        // on each DragOver event, which allows reaching items outside the visible
                        // area. No drop is accepted on the button.
                        Rectangle downBounds = this.m_scrollButtonDown.Bounds;
                        if (downBounds.Contains(clientPoint))
                        {
                            this.ScrollDown();
                            e.Effect = DragDropEffects.None;
                            GC.KeepAlive(this);
                        }
                        else
                        {
                            Rectangle upBounds = this.m_scrollButtonUp.Bounds;
                            if (upBounds.Contains(clientPoint))
                            {
                                this.ScrollUp();
                                e.Effect = DragDropEffects.None;
                                GC.KeepAlive(this);
                            }
                            else
                            {
                                // Bit 8 of KeyState is the Ctrl key, so Ctrl-dragging copies and a
                                // plain drag moves.
                                if ((e.KeyState & 8) != 0)
                                {
                                    e.Effect = DragDropEffects.Copy;
                                }
                                else
                                {
                                    e.Effect = DragDropEffects.Move;
                                }
                                Rectangle markerRect = new Rectangle();
                                bool horzMarker = true;
                                // The marker rectangle is m_dragMarkerWidth (10) pixels thick
                                // across the client width. It is placed at the hovered item's top
                                // for the upper half and at its bottom for the lower half, which
                                // matches where OnDragDrop inserts.
                                if ((dropState != DropState.OutsideTheGroup) && ((hoverObject != null) || (dropState == DropState.None)))
                                {
                                    switch (dropState)
                                    {
                                        case DropState.InsideUpperHALFOfItem:
                                        case DropState.InsideBottomHalfOFItem:
                                            markerRect.Height = m_dragMarkerWidth;
                                            markerRect.Width = base.ClientRectangle.Width;
                                            if (dropState == DropState.InsideUpperHALFOfItem)
                                            {
                                                markerRect.Location = hoverObject.Bounds.Location;
                                            }
                                            if (dropState == DropState.InsideBottomHalfOFItem)
                                            {
                                                markerRect.X = 0;
                                                markerRect.Y = hoverObject.Bounds.Bottom;
                                            }
                                            // Palette items sit side by side, so the marker is
                                            // instead 10 pixels wide and as tall as the item under
                                            // the cursor.
                                            if (isPalette)
                                            {
                                                horzMarker = false;
                                                markerRect.Height = toolboxItem.Bounds.Height;
                                                markerRect.Width = m_dragMarkerWidth;
                                                if (dropState == DropState.InsideUpperHALFOfItem)
                                                {
                                                    markerRect.Location = hoverObject.Bounds.Location;
                                                }
                                                if (dropState == DropState.InsideBottomHalfOFItem)
                                                {
                                                    markerRect.X = 0;
                                                    markerRect.Y = hoverObject.Bounds.Bottom;
                                                }
                                            }
                                            break;
                                        default:
                                            markerRect = Rectangle.Empty;
                                            break;
                                    }
                                }
                                else
                                {
                                    markerRect = base.ClientRectangle;
                                    Rectangle clientRectangle = base.ClientRectangle;
                                    markerRect.Width = clientRectangle.Width;
                                    markerRect.Height = m_dragMarkerWidth;
                                }
                                // Redrawing only when the rectangle changes avoids flicker from
                                // the frequent DragOver events. The old marker is cleared first,
                                // then the new one is drawn and stored for the next comparison.
                                if (this.m_rectDragMarker != markerRect)
                                {
                                    this.ClearDragMarker();
                                    if (m_dragItem != hoverObject)
                                    {
                                        this.DrawDragMarker(markerRect, horzMarker);
                                    }
                                    this.m_rectDragMarker = markerRect;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Completes a drop on this control. The drop position is worked out from the cursor
        /// exactly as in OnDragOver, and then a copy of the dragged item is inserted there.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            e.Effect = DragDropEffects.Move;
            ItemPosition position = default(ItemPosition);
            DropState dropState = default(DropState);
            ItemPosition newItemPosition;
            if (e.Data.GetDataPresent("ToolboxItem"))
            {
                ToolboxItem toolboxItem = e.Data.GetData("ToolboxItem") as ToolboxItem;
                if (toolboxItem != null)
                {
                    this.GetDropPosition(ref position, e, ref dropState);
                    // State None means the item was released onto itself, so nothing is inserted
                    // and the effect is None. The source side then does not remove the item.
                    if (dropState == DropState.None)
                    {
                        e.Effect = DragDropEffects.None;
                        ItemPosition oldPosition = default(ItemPosition);
                        this.GetItemPosition(ref oldPosition, m_dragItem);
                    }
                    else
                    {
                        // A lower-half drop inserts after the hovered item. Example: releasing on
                        // the lower half of item 3 inserts at index 4, and the upper half inserts
                        // at index 3, in front of it.
                        if (dropState == DropState.InsideBottomHalfOFItem)
                        {
                            position.ItemIndex++;
                        }
                        newItemPosition = new ItemPosition(position);
                        // Inserts a clone rather than the dragged instance. When the drag ends
                        // with Move, OnMouseMove removes m_clickedItem from its source group.
                        // AdjustLayout gives the new item its bounds.
                        this.OnDrop(newItemPosition, toolboxItem.Clone() as ToolboxItem);
                        this.AdjustLayout();
                        if ((e.KeyState & 8) != 0)
                        {
                            e.Effect = DragDropEffects.Copy;
                        }
                        else
                        {
                            e.Effect = DragDropEffects.Move;
                        }
                    }
                }
            }
            // m_dragItem is static, so it is cleared here once the drop is processed, whichever
            // toolbox started the drag.
            m_dragItem = null;
            GC.KeepAlive(this);
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
        }

        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
            // Erases the marker when the cursor leaves the control mid-drag.
            this.ClearDragMarker();
        }

        /// <summary>
        /// Returns -2 with state None when this control's own drag hovers over the dragged item,
        /// and 0 otherwise. dropState reports OutsideTheGroup when no matching entry contains the
        /// point. Otherwise it reports the half of the entry under the cursor. Example: bounds top
        /// 40 and height 20 give a middle of 50, so Y = 51 is the bottom half and Y = 50 the upper
        /// half.
        /// </summary>
        public int GetDropIndex(DragEventArgs e, ref DropState dropState)
        {
            Point screenPoint = new Point(e.X, e.Y);
            Point clientPoint = base.PointToClient(screenPoint);
            ToolboxItem targetItem = null;
            for (int index = 0; index < this.ItemCollection.Count; index++)
            {
                ToolboxItem candidate = this.ItemCollection[index] as ToolboxItem;
                if (candidate != null && candidate.Bounds.Contains(clientPoint))
                {
                    targetItem = candidate;
                    break;
                }
            }
            dropState = DropState.InsideUpperHALFOfItem;
            if (targetItem == null)
            {
                dropState = DropState.OutsideTheGroup;
            }
            else
            {
                if (this.m_dragSource)
                {
                    if (e.Effect == DragDropEffects.Move || e.Effect == DragDropEffects.Copy)
                    {
                        if (targetItem == m_dragItem)
                        {
                            dropState = DropState.None;
                            GC.KeepAlive(this);
                            return -2;
                        }
                    }
                }
                this.GetItemIndex(m_dragItem);
                Rectangle bounds = targetItem.Bounds;
                int middle = (bounds.Height / 2) + bounds.Top;
                if (clientPoint.Y > middle)
                {
                    dropState = DropState.InsideBottomHalfOFItem;
                }
            }
            GC.KeepAlive(this);
            return 0;
        }

        /// <summary>
        /// Keeps the system drag cursors for each effect. The base handler is not called.
        /// </summary>
        protected override void OnGiveFeedback(GiveFeedbackEventArgs e)
        {
            e.UseDefaultCursors = true;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Escape cancels the drag and clears m_dragDropInitiated. The next mouse move with the
        /// button held then does not start a new DoDragDrop.
        /// </summary>
        protected override void OnQueryContinueDrag(QueryContinueDragEventArgs e)
        {
            base.OnQueryContinueDrag(e);
            if (e.EscapePressed)
            {
                e.Action = DragAction.Cancel;
                m_dragDropInitiated = false;
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Virtual hook that places a dropped item. It inserts button into the group at
        /// posTarget.GroupIndex at position ItemIndex and then erases the marker. A null button
        /// only clears the marker.
        /// </summary>
        public virtual void OnDrop(ItemPosition posTarget, ToolboxItem button)
        {
            if (button != null)
            {
                ((ToolboxGroup)this.ItemCollection[posTarget.GroupIndex]).ItemCollection.Insert(posTarget.ItemIndex, button);
            }
            this.ClearDragMarker();
        }

        /// <summary>
        /// Resolves the cursor to a group and item index plus a DropState; OnDragOver and
        /// OnDragDrop both use it. It starts from group 0, item 0 in the upper half. When the
        /// cursor is not over any group, GroupIndex therefore stays 0 with state OutsideTheGroup.
        /// </summary>
        public void GetDropPosition(ref ItemPosition position, DragEventArgs e, ref DropState dropState)
        {
            Point screenPoint = new Point(e.X, e.Y);
            Point clientPoint = base.PointToClient(screenPoint);
            ItemPosition dropPosition = new ItemPosition();
            dropPosition.GroupIndex = 0;
            dropPosition.ItemIndex = 0;
            ToolboxItem targetItem = this.ToolboxItemFromPoint(clientPoint);
            dropState = DropState.InsideUpperHALFOfItem;
            if (targetItem == null)
            {
                // Below or between items, the group is found from its caption or items area, and
                // index 0 is reported with state OutsideTheGroup.
                ToolboxGroup toolboxGroup = this.ToolboxGroupFromPointEx(clientPoint);
                if (toolboxGroup != null)
                {
                    dropPosition.GroupIndex = this.ItemCollection.IndexOf(toolboxGroup);
                }
                dropPosition.ItemIndex = 0;
                dropState = DropState.OutsideTheGroup;
            }
            else
            {
                // During this control's own drag, hovering the dragged item yields -2/-2 with
                // state None. OnDragOver and OnDragDrop treat this as "no drop here".
                if (this.m_dragSource)
                {
                    if (e.Effect == DragDropEffects.Move || e.Effect == DragDropEffects.Copy)
                    {
                        if (targetItem == m_dragItem)
                        {
                            dropState = DropState.None;
                            dropPosition.GroupIndex = -2;
                            dropPosition.ItemIndex = -2;
                            GC.KeepAlive(this);
                            position = new ItemPosition(dropPosition);
                            return;
                        }
                    }
                }
                ItemPosition itemPosition = default(ItemPosition);
                this.GetItemPosition(ref itemPosition, targetItem);
                // Copies the group and item index found for the hovered item into the result.
                dropPosition.op_Assign(itemPosition);
                Rectangle bounds = targetItem.Bounds;
                // Same half test as GetDropIndex. Only a Y strictly below the item's vertical
                // middle counts as the bottom half.
                int middle = (bounds.Height / 2) + bounds.Top;
                if (clientPoint.Y > middle)
                {
                    dropState = DropState.InsideBottomHalfOFItem;
                }
            }
            GC.KeepAlive(this);
            position = new ItemPosition(dropPosition);
        }

        /// <summary>
        /// Linear search over the groups. The first group whose collection contains the item
        /// supplies GroupIndex and ItemIndex. When no group holds the item, the result is a freshly
        /// constructed ItemPosition, and its values come from that type's constructor.
        /// </summary>
        public void GetItemPosition(ref ItemPosition position, ToolboxItem toolboxItem)
        {
            ItemPosition itemPosition = new ItemPosition();
            for (int index = 0; index < this.ItemCollection.Count; index++)
            {
                ToolboxGroup toolboxGroup = this.ItemCollection[index] as ToolboxGroup;
                if ((toolboxGroup != null) && toolboxGroup.ItemCollection.Contains(toolboxItem))
                {
                    itemPosition.ItemIndex = toolboxGroup.ItemCollection.IndexOf(toolboxItem);
                    itemPosition.GroupIndex = index;
                    position = new ItemPosition(itemPosition);
                    return;
                }
            }
            GC.KeepAlive(this);
            position = new ItemPosition(itemPosition);
        }

        /// <summary>
        /// User painting with AllPaintingInWmPaint and double buffering lets OnPaintBackground and
        /// OnPaint draw everything without flicker. The control does not take focus. Standard
        /// click, double-click and user-mouse handling are switched off, because clicks are handled
        /// in OnMouseDown and OnMouseUp.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            base.SetStyle(ControlStyles.UserPaint, true);
            base.SetStyle(ControlStyles.DoubleBuffer, true);
            base.SetStyle(ControlStyles.Selectable, false);
            base.SetStyle(ControlStyles.StandardClick, false);
            base.SetStyle(ControlStyles.UserMouse, false);
            base.SetStyle(ControlStyles.StandardDoubleClick, false);
            base.OnCreateControl();
        }

        /// <summary>
        /// Returns the group whose collapse animation is running, or null when none is.
        /// </summary>
        public ToolboxGroup GetAnimatedGroup()
        {
            return this.m_toolboxGroupAnim;
        }
        
        #endregion
       
        #region Data Members
        
        /// <summary>
        /// License returned by LicenseManager.Validate in Init.
        /// </summary>
        private License m_license;
        /// <summary>
        /// The groups, each a ToolboxGroup with its own items. ItemCollection exposes it.
        /// </summary>
        private ToolboxGroupsItemsCollection m_Items;
        private VisualStyle m_visualStyle;
        private bool m_useGlobalVisualManager;
        private bool m_bCanCollapse;
        private bool m_bUseAnimation;
        /// <summary>
        /// Extra pixels added to the animated height when OnTimerAnimate computes its step size.
        /// AdjustLayout resets it to 0 in the non-stacked mode.
        /// </summary>
        private int m_nAnimGroupExtraHeight;
        /// <summary>
        /// Scroll position counted in rows, not pixels; layout multiplies it by m_nRowHeight.
        /// Example: offset 3 with a row height of 20 moves the content up by 60 pixels.
        /// </summary>
        private int m_nVertScrollOffset;
        /// <summary>
        /// Last scroll position in rows, derived by AdjustScroll from the height-only layout. 0
        /// means no scrolling.
        /// </summary>
        private int m_nVertScrollTotal;
        /// <summary>
        /// Rows that fit in the client area minus one, as computed by AdjustScroll. It is also the
        /// large step for page scrolling.
        /// </summary>
        private int m_nVertScrollPage;
        /// <summary>
        /// Natural width of the scroll bar, restored by AdjustScroll whenever scrolling is needed.
        /// </summary>
        private int m_nVScrolWidth;
        /// <summary>
        /// Height of one row, recomputed by every AdjustLayout as max(text height, image height) +
        /// 4. It stays 0 until the first layout with a window handle.
        /// </summary>
        private int m_nRowHeight;
        private int m_nHorzMargin;
        private int m_nVertMargin;
        private int m_nGroupCaptionHeight;
        private int m_nItemsVertOffset;
        private int m_nItemsHorzOffset;
        private int m_nItemsTextHorzOffset;
        /// <summary>
        /// Set to 0 by EndScroll.
        /// </summary>
        private int m_nScrollMode;
        private int m_nScrollTimerDuration;
        private ToolboxMode m_toolboxMode;
        private int m_nActiveGroupIndex;
        private System.Windows.Forms.ToolTip m_toolTip;
        private bool m_showToolTips;
        private Size m_sizeImages;
        private System.Windows.Forms.Timer m_tmScroll;
        private System.Windows.Forms.Timer m_tmAnim;
        private int m_nAnimTimerDuration;
        /// <summary>
        /// Tick count with the sign bit cleared, recorded when an animation starts and on each
        /// animation tick.
        /// </summary>
        private int m_nLastAnimTime;
        /// <summary>
        /// Current height of the animated items area. It starts from the group's items area size
        /// when the animation starts and changes by whole rows on each tick.
        /// </summary>
        private Size m_sizeAnimation;
        private ToolboxGroup m_toolboxGroupAnim;
        /// <summary>
        /// Group whose caption is under the cursor, tracked by OnMouseMove and cleared by
        /// OnMouseLeave and caption clicks.
        /// </summary>
        private ToolboxGroup m_hotGroup;
        private ToolboxItem m_hotItem;
        /// <summary>
        /// Group caption and item found under the cursor at the last mouse-down. OnMouseUp compares
        /// them with the hot group to detect a completed click.
        /// </summary>
        private ToolboxGroup m_clickedGroup;
        private ToolboxItem m_clickedItem;
        private Size m_sizeToolboxGroupBorders;
        private VScrollBar m_vScrollBar;
        private ToolboxScrollButton m_scrollButtonUp;
        private ToolboxScrollButton m_scrollButtonDown;
        /// <summary>
        /// True when the active group is the last one in VSDotNet2003Mode. OnPaint then fills the
        /// bottom strip behind the down scroll button.
        /// </summary>
        private bool m_bBottomScroll;
        private bool m_nInitComplete;
        /// <summary>
        /// Last marker rectangle drawn, or Empty when no marker is showing. OnDragOver compares
        /// against it to avoid redrawing.
        /// </summary>
        private Rectangle m_rectDragMarker;
        /// <summary>
        /// True only while this control's own DoDragDrop call is running. It lets the drop-position
        /// code recognise the dragged item under the cursor.
        /// </summary>
        private bool m_dragSource;
        /// <summary>
        /// These statics are shared by every ToolboxControl in the process. m_dragItem lets any
        /// toolbox recognise the item being dragged, and m_dragDropInitiated is set on mouse-down
        /// over an item.
        /// </summary>
        private static int m_dragMarkerWidth = 10;
        private static bool m_dragDropInitiated = false;
        private static bool m_altCustomization = false;
        private static ToolboxItem m_dragItem;
        
        #endregion

        #region Public Properties

        /// <summary>
        /// AdjustLayout overwrites this value each time it runs.
        /// </summary>
        [Browsable(false), DefaultValue(0), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int RowHeight
        {
            get { return this.m_nRowHeight; }
            set { this.m_nRowHeight = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Size AnimationSize
        {
            get { return this.m_sizeAnimation; }
            set { this.m_sizeAnimation = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int AnimGroupExtraHeight
        {
            get { return this.m_nAnimGroupExtraHeight; }
            set { this.m_nAnimGroupExtraHeight = value; }
        }
        
        /// <summary>
        /// Backed by the item pressed at the last mouse-down. It is null when that press was not on
        /// an item.
        /// </summary>
        [Browsable(false)]
        public ToolboxItem SelectedItem
        {
            get { return m_clickedItem; }
            set { m_clickedItem = value; }
        }

        [Browsable(false), DefaultValue(0), Category("Layout")]
        public int HorzMargin
        {
            get { return 0; }
            // Accepts 0 to half the client width, then lays out and repaints; other values are
            // ignored. Example: a client width of 200 allows 0 to 100.
            set
            {
                if (value >= 0)
                {
                    Rectangle rectangle = base.ClientRectangle;
                    if (value <= (rectangle.Width / 2))
                    {
                        this.m_nHorzMargin = value;
                        this.AdjustLayout();
                        this.Refresh();
                        return;
                    }
                }
                GC.KeepAlive(this);
            }
        }

        [DefaultValue(1), Category("Layout"), Browsable(false)]
        public int VertMargin
        {
            get { return 1; }
            // Uses the same range check as HorzMargin. The limit is half the client width, even
            // though the margin is vertical.
            set
            {
                if (value >= 0)
                {
                    Rectangle rectangle = base.ClientRectangle;
                    if (value <= (rectangle.Width / 2))
                    {
                        this.m_nVertMargin = value;
                        this.AdjustLayout();
                        this.Refresh();
                        return;
                    }
                }
                GC.KeepAlive(this);
            }
        }

        [Category("Layout"), DefaultValue(0x12)]
        public int GroupCaptionHeight
        {
            get { return this.m_nGroupCaptionHeight; }
            // Until EndInit, any value is stored; afterwards only 0 to half the client width is
            // accepted. In the non-stacked layout this value is a minimum: a caption is max(text
            // height + 7, GroupCaptionHeight) tall. Example: text 15 and value 18 give 22.
            set
            {
                if (!this.m_nInitComplete || !((value < 0) || (value > ((base.ClientRectangle.Width) / 2))))
                {
                    this.m_nGroupCaptionHeight = value;
                    this.AdjustLayout();
                    this.Refresh();
                }
                else
                {
                    GC.KeepAlive(this);
                }
            }
        }

        [Category("Layout"), DefaultValue(8)]
        public int ItemsHorzOffset
        {
            get { return this.m_nItemsHorzOffset; }
            set
            {
                // Same rule as GroupCaptionHeight: any value before EndInit, then only 0 to half
                // the client width.
                if (!this.m_nInitComplete || !((value < 0) || (value > ((base.ClientRectangle.Width) / 2))))
                {
                    this.m_nItemsHorzOffset = value;
                    this.AdjustLayout();
                    this.Refresh();
                }
                else
                {
                    GC.KeepAlive(this);
                }
            }
        }

        [DefaultValue(6), Category("Layout")]
        public int ItemsTextHorzOffset
        {
            get { return this.m_nItemsTextHorzOffset; }
            set
            {
                // Same rule as GroupCaptionHeight: any value before EndInit, then only 0 to half
                // the client width.
                if (!this.m_nInitComplete || !((value < 0) || (value > ((base.ClientRectangle.Width) / 2))))
                {
                    this.m_nItemsTextHorzOffset = value;
                    this.AdjustLayout();
                    this.Refresh();
                }
                else
                {
                    GC.KeepAlive(this);
                }
            }
        }

        [DefaultValue(4), Category("Layout")]
        public int ItemsVertOffset
        {
            get { return this.m_nItemsVertOffset; }
            set
            {
                // Same rule as GroupCaptionHeight: any value before EndInit, then only 0 to half
                // the client width.
                if (!this.m_nInitComplete || !((value < 0) || (value > ((base.ClientRectangle.Width) / 2))))
                {
                    this.m_nItemsVertOffset = value;
                    this.AdjustLayout();
                    this.Refresh();
                }
                else
                {
                    GC.KeepAlive(this);
                }
            }
        }

        [DefaultValue(true), Category("Behavior"), Browsable(false)]
        public bool CanCollapse
        {
            get { return this.m_bCanCollapse; }
            // Setting false expands every group through UpdateCollapseState. Setting true leaves
            // each group's collapsed state as it is; either way the layout is redone.
            set
            {
                this.m_bCanCollapse = value;
                this.UpdateCollapseState();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Size ToolboxGroupBorders
        {
            get { return this.m_sizeToolboxGroupBorders; }
            set { this.m_sizeToolboxGroupBorders = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Size ImageSize
        {
            get { return this.m_sizeImages; }
            set { this.m_sizeImages = value; }
        }
        
        [DefaultValue(false), Browsable(false)]
        public bool UseAnimation
        {
            get { return this.m_bUseAnimation; }
            set { this.m_bUseAnimation = value; }
        }

        [Browsable(false)]
        public ToolTip ToolTipControl
        {
            get { return this.m_toolTip; }
        }

        [Browsable(true), DefaultValue(true), Category("FenvaVo")]
        public bool ShowToolTips
        {
            get { return this.m_showToolTips; }
            // ToolTip.Active turns the whole tooltip on or off. OnMouseMove also checks the flag
            // before setting any text.
            set
            {
                this.m_showToolTips = value;
                this.m_toolTip.Active = value;
                GC.KeepAlive(this);
            }
        }

        [DefaultValue(ToolboxMode.VS2005Mode)]
        public ToolboxMode Mode
        {
            get { return this.m_toolboxMode; }
            set
            {
                // Only a real change does any work. VSDotNet2003Mode shows the caption scroll
                // buttons and hides the scroll bar by zero width; the other mode hides the buttons
                // and leaves the bar to AdjustScroll. AdjustScroll runs before AdjustLayout
                // because the non-stacked layout subtracts the bar's current width.
                if (this.m_toolboxMode != value)
                {
                    this.m_toolboxMode = value;
                    if (value == ToolboxMode.VSDotNet2003Mode)
                    {
                        if (this.m_scrollButtonUp != null)
                        {
                            this.m_scrollButtonUp.Visible = true;
                        }
                        if (this.m_scrollButtonDown != null)
                        {
                            this.m_scrollButtonDown.Visible = true;
                        }
                        if (this.m_vScrollBar != null)
                        {
                            this.m_vScrollBar.Width = 0;
                        }
                    }
                    else
                    {
                        if (this.m_scrollButtonUp != null)
                        {
                            this.m_scrollButtonUp.Visible = false;
                        }
                        if (this.m_scrollButtonDown != null)
                        {
                            this.m_scrollButtonDown.Visible = false;
                        }
                    }
                    this.AdjustScroll();
                    this.AdjustLayout();
                    this.Refresh();
                }
            }
        }

        [DefaultValue(0)]
        public int ActiveGroupIndex
        {
            get { return this.m_nActiveGroupIndex; }
            // No range check. The stacked layout and CanScrollDown index the groups with this
            // value. AdjustScroll runs first, and in stacked mode it returns the offset to 0, so
            // the newly active group's items start at the top.
            set
            {
                this.m_nActiveGroupIndex = value;
                this.AdjustScroll();
                this.AdjustLayout();
                base.Invalidate();
            }
        }

        public override CollectionWithEvents ItemCollection
        {
            get { return this.m_Items; }
            // The 'as' cast stores null when the value is not a ToolboxGroupsItemsCollection.
            set { this.m_Items = value as ToolboxGroupsItemsCollection; }
        }

        [Browsable(true)]
        public override VisualStyle VisualStyle
        {
            // While the global visual manager is in use, the style always follows
            // VisualManager.CurrentVisualStyle and the stored value is ignored.
            get
            {
                if (this.UseGlobalVisualManager)
                {
                    VisualStyle visualStyle = VisualManager.CurrentVisualStyle;
                    GC.KeepAlive(this);
                    return visualStyle;
                }
                GC.KeepAlive(this);
                return this.m_visualStyle;
            }
            set
            {
                // Ignored while the global manager is in use, and also when unchanged. Otherwise
                // the value is stored and the layout redone, because fonts and sizes come from the
                // style's visual manager.
                if (!this.UseGlobalVisualManager && (value != this.m_visualStyle))
                {
                    this.m_visualStyle = value;
                    this.AdjustLayout();
                    base.Invalidate();
                }
            }
        }

        [DefaultValue(true)]
        public bool UseGlobalVisualManager
        {
            get { return this.m_useGlobalVisualManager; }
            set
            {
                if (this.m_useGlobalVisualManager != value)
                {
                    this.m_useGlobalVisualManager = value;
                    this.AdjustLayout();
                    base.Invalidate();
                }
            }
        }

        [Browsable(false)]
        public bool CanScrollUp
        {
            get
            {
                // True once the content has been scrolled down by at least one row.
                return this.m_nVertScrollOffset > 0;
            }
        }

        [Browsable(false)]
        public bool CanScrollDown
        {
            get
            {
                // The stacked layout gives the active group the client height minus all captions.
                // Scrolling down is possible while the unscrolled rest of its items is taller than
                // that space. Example: client 400, 5 groups and a button height of 24 leave 280
                // px; items of 340 px with rows of 20 at offset 2 leave 300 > 280, so true, and
                // offset 3 leaves 280, so false. This branch needs at least one group and a valid
                // ActiveGroupIndex.
                if (this.Mode == ToolboxMode.VSDotNet2003Mode)
                {
                    int clientHeight = base.ClientRectangle.Height;
                    ToolboxGroup activeGroup = this.m_Items[this.ActiveGroupIndex];
                    int buttonHeight = this.CalcGroupButtonHeight();
                    int itemsHeight = activeGroup.ItemsArea.Height;
                    int captionsHeight = this.m_Items.Count * buttonHeight;
                    int availableHeight = clientHeight - captionsHeight;
                    return (itemsHeight - (this.m_nRowHeight * this.m_nVertScrollOffset)) > availableHeight;
                }
                // In the scroll-bar layout, scrolling down is possible while the offset is at most
                // total minus page and a scroll range exists.
                int scrollTotal = this.m_nVertScrollTotal;
                return (this.m_nVertScrollOffset <= (scrollTotal - this.m_nVertScrollPage)) && (scrollTotal > 0);
            }
        }

        #endregion

        #region Public Methods
                
        public virtual int AdjustLayout(bool bHeightOnly)
        {
            // Measuring text needs CreateGraphics, and so a window handle; before one exists
            // nothing is laid out and -1 is returned. The result is otherwise the content height
            // in pixels, which AdjustScroll compares with the client height.
            if (!base.IsHandleCreated)
            {
                return -1;
            }
            // Stacked layout: captions up to and including the active group are stacked from the
            // top. Captions after it are anchored to the bottom. Only the active group gets an
            // items area, in the space between.
            if (this.Mode == ToolboxMode.VSDotNet2003Mode)
            {
                Font font = this.GetVisualManager().VisualData.FontRegular;
                Size size;
                using (Graphics graphics = base.CreateGraphics())
                {
                    Size proposedSize = new Size(0, 0);
                    size = TextRenderer.MeasureText(graphics, this.Text, font, proposedSize, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }
                // Example: text 15 px tall and 16 px images give a row height of max(15,16) + 4 =
                // 20.
                this.m_nRowHeight = Math.Max(size.Height, this.m_sizeImages.Height) + 4;
                Rectangle clientRectangle = base.ClientRectangle;
                int horzMargin = this.HorzMargin;
                clientRectangle.Inflate(-horzMargin, 0);
                int top = clientRectangle.Top;
                int buttonHeight = this.CalcGroupButtonHeight();
                int index = 0;
                if (0 < this.m_Items.Count)
                {
                    do
                    {
                        ToolboxGroup group = this.m_Items[index];
                        // Every group's items area is emptied first, so the hit tests can only
                        // find items of the active group.
                        group.ItemsArea = Rectangle.Empty;
                        if (index <= this.ActiveGroupIndex)
                        {
                            if (index == this.ActiveGroupIndex)
                            {
                                // The active caption is narrowed by one button height so the up
                                // scroll button fits square at its right end.
                                group.CaptionArea = new Rectangle(clientRectangle.Left, top, clientRectangle.Width - buttonHeight, buttonHeight);
                                Rectangle captionArea = group.CaptionArea;
                                this.m_scrollButtonUp.Bounds = new Rectangle(captionArea.Width + clientRectangle.Left, top, buttonHeight, buttonHeight);
                                top += buttonHeight;
                            }
                            else
                            {
                                group.CaptionArea = new Rectangle(clientRectangle.Left, top, clientRectangle.Width, buttonHeight);
                                top += buttonHeight;
                            }
                        }
                        if (index > this.ActiveGroupIndex)
                        {
                            // Example: 5 groups, active index 1, button height 24 and client
                            // bottom 400 give 4 × 24 = 96 and a base of 304. Group 2's caption
                            // then starts at 304 + 1 × 24 = 328, and group 4's caption fills 376
                            // to 400.
                            int bottomCaptionsHeight = (this.m_Items.Count - this.ActiveGroupIndex) * buttonHeight;
                            int bottomCaptionsTop = clientRectangle.Bottom - bottomCaptionsHeight;
                            int captionTop = ((index - this.ActiveGroupIndex) * buttonHeight) + bottomCaptionsTop;
                            group.CaptionArea = new Rectangle(clientRectangle.Left, captionTop, clientRectangle.Width, buttonHeight);
                        }
                        if (index == this.ActiveGroupIndex)
                        {
                            // The items start offset rows above the caption's bottom.
                            // group.AdjustLayout returns the bottom y it reached, and subtracting
                            // the start gives the full unclipped items height.
                            int itemsTop = top - (this.m_nVertScrollOffset * this.m_nRowHeight);
                            int height = group.AdjustLayout(itemsTop, clientRectangle.Width, clientRectangle, bHeightOnly) - itemsTop;
                            group.ItemsArea = new Rectangle(clientRectangle.Left, itemsTop, clientRectangle.Width, height);
                            top += height;
                        }
                        index++;
                    }
                    while (index < this.m_Items.Count);
                }
                // The down scroll button goes to the bottom-right corner when the active group is
                // the last one. Otherwise it sits at the right end of the next group's caption,
                // which is narrowed to make room. Enabled states come from CanScrollDown and
                // CanScrollUp, both computed after the new layout.
                if (this.m_Items.Count > 0)
                {
                    int lastIndex = this.m_Items.Count - 1;
                    if (this.ActiveGroupIndex == lastIndex)
                    {
                        this.m_scrollButtonDown.Bounds = new Rectangle((clientRectangle.Right - buttonHeight), clientRectangle.Bottom - buttonHeight, buttonHeight, buttonHeight);
                        this.m_bBottomScroll = true;
                    }
                    else
                    {
                        ToolboxGroup nextGroup = this.m_Items[this.ActiveGroupIndex + 1];
                        Rectangle nextCaption = nextGroup.CaptionArea;
                        nextGroup.CaptionArea = new Rectangle(clientRectangle.Left, nextCaption.Top, clientRectangle.Width - buttonHeight, buttonHeight);
                        Rectangle newCaption = nextGroup.CaptionArea;
                        this.m_scrollButtonDown.Bounds = new Rectangle(newCaption.Width + clientRectangle.Left, nextCaption.Top, buttonHeight, buttonHeight);
                        this.m_bBottomScroll = false;
                    }
                    this.m_scrollButtonDown.Enabled = this.CanScrollDown;
                    this.m_scrollButtonUp.Enabled = this.CanScrollUp;
                }
                GC.KeepAlive(this);
                return 0;
            }
            // Scroll-bar layout: every group gets a caption followed by its items, one after
            // another, all moved up by the scroll offset in rows.
            Font regularFont = this.GetVisualManager().VisualData.FontRegular;
            Size textSize;
            using (Graphics textGraphics = base.CreateGraphics())
            {
                Size textProposedSize = new Size(0, 0);
                textSize = TextRenderer.MeasureText(textGraphics, this.Text, regularFont, textProposedSize, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            this.m_nRowHeight = Math.Max(textSize.Height, this.m_sizeImages.Height) + 4;
            this.m_nAnimGroupExtraHeight = 0;
            Rectangle layoutArea = base.ClientRectangle;
            VScrollBar scrollBar = this.m_vScrollBar;
            // The scroll bar's current width, 0 while it is hidden, is taken off so items do not
            // extend under the bar.
            if (scrollBar != null)
            {
                layoutArea.Width -= scrollBar.Width;
            }
            int horzInflate = this.HorzMargin;
            int vertInflate = this.VertMargin;
            layoutArea.Inflate(-horzInflate, -vertInflate);
            int groupTop = layoutArea.Top - (this.m_nVertScrollOffset * this.m_nRowHeight);
            int groupIndex = 0;
            if (0 < this.m_Items.Count)
            {
                do
                {
                    ToolboxGroup toolboxGroup = this.m_Items[groupIndex];
                    int groupCaptionHeight = this.GroupCaptionHeight;
                    // The caption is tall enough for the text plus 7 pixels and never shorter than
                    // GroupCaptionHeight.
                    int captionHeight = Math.Max(textSize.Height + 7, groupCaptionHeight);
                    // A height-only pass (bHeightOnly) only advances groupTop to measure the
                    // content. It leaves the existing caption and items rectangles unchanged.
                    if (!bHeightOnly)
                    {
                        toolboxGroup.CaptionArea = new Rectangle(layoutArea.Left, groupTop, layoutArea.Width, captionHeight);
                    }
                    groupTop += captionHeight;
                    int itemsTop = groupTop;
                    // A group counts as collapsed only while CanCollapse is on. It is treated as
                    // animating while its animation height is still positive.
                    bool collapsed = this.CanCollapse && toolboxGroup.IsCollapsed;
                    bool animating = collapsed && this.UseAnimation && toolboxGroup.IsAnimated && this.m_sizeAnimation.Height > 0;
                    // A collapsed, non-animating group adds only its caption height. Its items
                    // have their bounds emptied, and its items area ends with zero height, so
                    // ToolboxItemFromPoint finds none of its items.
                    if (collapsed && !animating)
                    {
                        if (!bHeightOnly)
                        {
                            toolboxGroup.ItemsArea = new Rectangle(layoutArea.Left, groupTop - 1, layoutArea.Width, this.m_sizeAnimation.Height);
                            toolboxGroup.EmptyItemsBounds();
                            toolboxGroup.ItemsArea = new Rectangle(layoutArea.Left, itemsTop, layoutArea.Width, groupTop - itemsTop);
                        }
                    }
                    else if (!collapsed || !bHeightOnly)
                    {
                        // In the height-only pass, an animating collapsed group is skipped and
                        // adds only its caption. In a full pass it is laid out normally and the
                        // animation height limits its drawing elsewhere.
                        groupTop = toolboxGroup.AdjustLayout(groupTop, layoutArea.Width, layoutArea, bHeightOnly);
                        if (!bHeightOnly)
                        {
                            toolboxGroup.ItemsArea = new Rectangle(layoutArea.Left, itemsTop, layoutArea.Width, groupTop - itemsTop);
                        }
                    }
                    groupIndex++;
                }
                while (groupIndex < this.m_Items.Count);
            }
            GC.KeepAlive(this);
            // Adds the scrolled-away rows back so the result is the full content height regardless
            // of the scroll position. Example: offset 2 with 20-px rows and a final groupTop of
            // 500 returns 40 + 500 + VertMargin.
            return (this.m_nVertScrollOffset * this.m_nRowHeight) + (groupTop + this.VertMargin);
        }

        public override void AdjustLayout()
        {
            this.AdjustLayout(false);
        }
        
        // Return the index of the toolboxItem within its group
        public int GetItemIndex(ToolboxItem toolboxItem)
        {
            int index = 0;
            if (0 < ItemCollection.Count)
            {
                while (true)
                {
                    ToolboxGroup toolboxGroup = ItemCollection[index] as ToolboxGroup;
                    if (toolboxGroup != null)
                    {
                        if (toolboxGroup.ItemCollection.Contains(toolboxItem))
                        {
                            return toolboxGroup.ItemCollection.IndexOf(toolboxItem);
                        }
                    }
                    ++index;
                    if (index >= ItemCollection.Count)
                    {
                        break;
                    }
                }
            }
            GC.KeepAlive(this);
            return -1;
        }

        // Return the group in the toolbox given the point
        public ToolboxGroup ToolboxGroupFromPoint(Point point)
        {
            int index = 0;
            if (0 < ItemCollection.Count)
            {
                while (true)
                {
                    ToolboxGroup toolboxGroup = ItemCollection[index] as ToolboxGroup;
                    if (toolboxGroup != null)
                    {
                        Rectangle clientRectangle = toolboxGroup.CaptionArea;
                        if (clientRectangle.Contains(point))
                        {
                            return toolboxGroup;
                        }
                    }
                    ++index;
                    if (index >= ItemCollection.Count)
                    {
                        break;
                    }
                }
            }
            GC.KeepAlive(this);
            return null;
        }

        // Return toolbox item given the point
        public ToolboxItem ToolboxItemFromPoint(Point point)
        {
            int index = 0;
            if (0 < ItemCollection.Count)
            {
                while (true)
                {
                    ToolboxGroup toolboxGroup = ItemCollection[index] as ToolboxGroup;
                    if (toolboxGroup != null)
                    {
                        Rectangle clientRectangle = toolboxGroup.ItemsArea;
                        if (clientRectangle.Contains(point))
                        {
                            int itemIndex = 0;
                            if (0 < toolboxGroup.ItemCollection.Count)
                            {
                                do
                                {
                                    ToolboxItem toolboxItem = toolboxGroup.ItemCollection[itemIndex];
                                    Rectangle bounds = toolboxItem.Bounds;
                                    if (bounds.Contains(point))
                                    {
                                        return toolboxItem;
                                    }
                                    ++itemIndex;
                                }
                                while (itemIndex < toolboxGroup.ItemCollection.Count);
                            }
                        }
                    }
                    ++index;
                    if (index >= ItemCollection.Count)
                    {
                        break;
                    }
                }
            }
            GC.KeepAlive(this);
            return null;
        }

        // Expands all groups when collapsing is not allowed
        public void UpdateCollapseState()
        {
            // When collapsing is allowed, groups keep their own state. Either way the layout is
            // redone, because the caption hit areas and item areas depend on it.
            if (!CanCollapse)
            {
                for (int index = 0; index < this.m_Items.Count; ++index)
                {
                    ToolboxGroup toolboxGroup = this.m_Items[index];
                    if (toolboxGroup != null)
                        toolboxGroup.IsCollapsed = false;
                }
            }
            AdjustLayout();
        }

        // Return the object where the point is drawing
        public override ICommandObject ObjectFromPoint(Point point)
        {
            // A caption takes priority over an item. If neither is under the point, null is
            // returned.
            ToolboxGroup toolboxGroup = ToolboxGroupFromPoint(point);
            ToolboxItem toolboxItem = ToolboxItemFromPoint(point);
            if (toolboxGroup != null)
                return toolboxGroup;
            return toolboxItem != null ? toolboxItem : null;
        }

        // Changes the state of scroll button and scroll logic
        public virtual void AdjustScroll()
        {
            // In the stacked mode the scroll bar stays hidden and every call returns the offset to
            // 0 once the client area is non-empty. CanScrollDown and the scroll buttons then work
            // from the top again.
            if (Mode == ToolboxMode.VSDotNet2003Mode)
            {
                m_vScrollBar.Width = 0;
                if (ClientRectangle == Rectangle.Empty)
                {
                    GC.KeepAlive(this);
                }
                else
                {
                    UpdateScroling();
                }
            }
            else
            {
                Rectangle clientRectangle = ClientRectangle;
                if (clientRectangle == Rectangle.Empty)
                {
                    GC.KeepAlive(this);
                }
                else if (GlobalSettings.DesignMode)
                {
                    m_vScrollBar.Width = 0;
                    GC.KeepAlive(this);
                }
                else
                {
                    // The bar is zeroed first so the height-only layout measures content at full
                    // width before deciding whether a bar is needed.
                    m_vScrollBar.Width = 0;
                    // With no row height yet (no layout with a handle), the scroll state is reset
                    // to the top.
                    if (m_nRowHeight == 0)
                    {
                        m_nVertScrollPage = 0;
                        m_nVertScrollTotal = 0;
                        m_nVertScrollOffset = 0;
                    }
                    else
                    {
                        int height = clientRectangle.Height;
                        // Example: client height 300 and 20-px rows give a page of 300 / 20 − 1 =
                        // 14 rows. A content height of 500 then gives a total of 500 / 20 − 1 =
                        // 24, and the bar is shown at its saved width.
                        m_nVertScrollPage = (height / m_nRowHeight) - 1;
                        int layoutHeight = AdjustLayout(true);
                        if ((layoutHeight != 0) && (layoutHeight > height))
                        {
                            m_nVertScrollTotal = (layoutHeight / m_nRowHeight) - 1;
                            m_vScrollBar.Width = m_nVScrolWidth;
                        }
                        else
                        {
                            m_nVertScrollPage = 0;
                            m_nVertScrollTotal = 0;
                            m_nVertScrollOffset = 0;
                            m_vScrollBar.Width = 0;
                        }
                        // The offset is clamped to 0 up to (1 − page) + total. With page 14 and
                        // total 24 that is 0 to 11.
                        m_nVertScrollOffset = Math.Min(Math.Max(0, m_nVertScrollOffset), (1 - m_nVertScrollPage) + m_nVertScrollTotal);
                    }
                    m_vScrollBar.Maximum = m_nVertScrollTotal;
                    m_vScrollBar.Minimum = 0;
                    m_vScrollBar.SmallChange = 1;
                    int page = m_nVertScrollPage;
                    // The page is 0 or negative when the client area is shorter than two rows, so
                    // LargeChange is only set when it is positive.
                    if (page > 0)
                    {
                        m_vScrollBar.LargeChange = page;
                    }
                    m_vScrollBar.Value = m_nVertScrollOffset;
                    Refresh();
                }
            }
        }

        // Return the group whose caption or items area contains the point
        public ToolboxGroup ToolboxGroupFromPointEx(Point point)
        {
            for (int index = 0; index < ItemCollection.Count; index++)
            {
                ToolboxGroup toolboxGroup = ItemCollection[index] as ToolboxGroup;
                if (toolboxGroup != null)
                {
                    Rectangle captionArea = toolboxGroup.CaptionArea;
                    if (captionArea.Contains(point))
                    {
                        return toolboxGroup;
                    }
                    Rectangle itemsArea = toolboxGroup.ItemsArea;
                    if (itemsArea.Contains(point))
                    {
                        return toolboxGroup;
                    }
                }
            }
            GC.KeepAlive(this);
            return null;
        }
        #region overloading Virtual Members on the base class

        // Custom drawing of background
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The visual manager fills the whole client background. The base background painting
            // is not called.
            VisualManager visualManager = GetVisualManager();
            FenvaVo.Visualization.ControlVisualDef controlVisualDef = new FenvaVo.Visualization.ControlVisualDef(e.Graphics, ClientRectangle, this);
            visualManager.OnFillToolboxBackground(controlVisualDef);
            GC.KeepAlive(this);
        }

        // Custom drawing of objects
        protected override void OnPaint(PaintEventArgs e)
        {
            // Each group draws itself, using its own caption and items rectangles from the last
            // layout, with the full client rectangle passed as context. The scroll buttons and
            // scroll bar are child controls and paint separately.
            VisualManager visualManager = GetVisualManager();
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            int index = 0;
            if (0 < m_Items.Count)
            {
                do
                {
                    ToolboxGroup toolboxGroup = m_Items[index];
                    Rectangle clientRectangle = ClientRectangle;
                    if (toolboxGroup != null)
                        toolboxGroup.OnDraw(e.Graphics, clientRectangle, visualManager);
                    ++index;
                }
                while (index < m_Items.Count);
            }
            // When the active group is last in stacked mode, the strip at the bottom holding the
            // down button is filled with the bar face colour.
            if (Mode == ToolboxMode.VSDotNet2003Mode && m_bBottomScroll)
            {
                OnDrawBottomScrollArea(e.Graphics, visualManager);
            }
            GC.KeepAlive(this);
        }

        // Scrolling logic event handler
        protected void OnVScroll(object sender, ScrollEventArgs e)
        {
            // The offset is counted in rows. Line steps move one row, page steps move
            // m_nVertScrollPage rows, and thumb events take the bar's NewValue.
            int offset = m_nVertScrollOffset;
            if (e.Type == ScrollEventType.Last)
            {
                m_nVertScrollOffset = m_nVertScrollTotal;
            }
            else if (e.Type == ScrollEventType.First)
            {
                m_nVertScrollOffset = 0;
            }
            else if (e.Type == ScrollEventType.SmallDecrement)
            {
                --m_nVertScrollOffset;
            }
            else if (e.Type == ScrollEventType.SmallIncrement)
            {
                ++m_nVertScrollOffset;
            }
            else if (e.Type == ScrollEventType.LargeDecrement)
            {
                m_nVertScrollOffset -= m_nVertScrollPage;
            }
            else if (e.Type == ScrollEventType.LargeIncrement)
            {
                m_nVertScrollOffset = m_nVertScrollPage + m_nVertScrollOffset;
            }
            else if (e.Type == ScrollEventType.ThumbPosition || e.Type == ScrollEventType.ThumbTrack)
            {
                m_nVertScrollOffset = e.NewValue;
            }
            // Same clamp as AdjustScroll. Example: offset 10, page 14 and total 24 with
            // LargeIncrement give 24, clamped to (1 − 14) + 24 = 11. A new layout and repaint run
            // only when the clamped offset actually changed.
            int newOffset = Math.Min(Math.Max(0, m_nVertScrollOffset), (1 - m_nVertScrollPage) + m_nVertScrollTotal);
            m_nVertScrollOffset = newOffset;
            if (newOffset != offset)
            {
                AdjustScroll();
                AdjustLayout();
                Refresh();
            }
        }

        // Call when collection changed
        protected void OnItemCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            // Only reacts at design time, and not while the designer host is loading. There,
            // adding a group redoes the layout so it appears without waiting for a resize.
            if (GlobalSettings.DesignMode)
            {
                if ((GetService(typeof(IDesignerHost)) as IDesignerHost).Loading)
                {
                    GC.KeepAlive(this);
                }
                else if (e.Action == CollectionChangeAction.Add && e.Element is ToolboxGroup)
                {
                    AdjustLayout();
                    base.Invalidate();
                }
            }
        }

        // Bottom scroll arrow drawing
        protected void OnDrawBottomScrollArea(Graphics graphics, VisualManager manager)
        {
            // The strip is one group-button height tall at the bottom of the client area, the same
            // height used for the down scroll button.
            int buttonHeight = CalcGroupButtonHeight();
            Rectangle area = ClientRectangle;
            area.Y = area.Bottom - buttonHeight;
            area.Height = buttonHeight;
            graphics.FillRectangle(manager.VisualData.BrushBarFace, area);
            GC.KeepAlive(this);
        }

        // Scrolling timer handler
        protected void OnTimerButtonScrolling(object sender, EventArgs e)
        {
            // Disables the timer on its first tick.
            m_tmScroll.Enabled = false;
            GC.KeepAlive(this);
        }

        // Animating timer handler
        protected void OnTimerAnimate(object sender, EventArgs e)
        {
            // Each tick moves the animated height by a whole number of rows. Example: 400 px with
            // 20-px rows is 20 rows, which is over 9, so the coefficient is 20 / 9 + 1 = 3 and the
            // height changes by 60 px per tick. Groups of more rows therefore take a similar
            // number of ticks.
            if (m_toolboxGroupAnim != null && m_nRowHeight != 0)
            {
                int coefficient = 1;
                // Clearing the sign bit keeps the stored tick count non-negative after
                // Environment.TickCount wraps.
                int lastAnimTime = Environment.TickCount & 0x7fffffff;
                int rows = (int)(((double)(m_sizeAnimation.Height + m_nAnimGroupExtraHeight) / m_nRowHeight) + 0.5);
                if (rows > 9)
                {
                    coefficient = (rows / 9) + 1;
                }
                // A collapsing group shrinks and an expanding one grows.
                if (m_toolboxGroupAnim.IsCollapsed)
                {
                    m_sizeAnimation.Height -= m_nRowHeight * coefficient;
                }
                else
                {
                    m_sizeAnimation.Height += m_nRowHeight * coefficient;
                }
                Rectangle clientRectangle = ClientRectangle;
                // The caption top before and after the new layout are both recorded. Repainting
                // from the higher of the two down to the bottom covers everything the size change
                // moved.
                Rectangle oldArea = new Rectangle(clientRectangle.X, m_toolboxGroupAnim.CaptionArea.Top - 1, clientRectangle.Width, clientRectangle.Height);
                int oldTop = oldArea.Top;
                Refresh();
                AdjustLayout();
                Refresh();
                int invalidTop = Math.Min(m_toolboxGroupAnim.CaptionArea.Top - 1, oldTop);
                clientRectangle = ClientRectangle;
                Rectangle invalidArea = new Rectangle(clientRectangle.X, invalidTop, clientRectangle.Width, clientRectangle.Height);
                base.Invalidate(invalidArea);
                Refresh();
                // The animation ends when a collapsing group's height passes below 0, or an
                // expanding group's height exceeds its caption height. Clearing m_toolboxGroupAnim
                // makes the next tick take the else branch, which stops the timer and lays out the
                // final state.
                if (m_toolboxGroupAnim.IsCollapsed && m_sizeAnimation.Height < 0 || !m_toolboxGroupAnim.IsCollapsed && m_sizeAnimation.Height > m_toolboxGroupAnim.CaptionArea.Height)
                {
                    m_toolboxGroupAnim = null;
                    m_sizeAnimation = new Size(0, 0);
                }
                m_nLastAnimTime = lastAnimTime;
            }
            else
            {
                m_tmAnim.Enabled = false;
                m_toolboxGroupAnim = null;
                m_sizeAnimation = new Size(0, 0);
                AdjustLayout();
                Refresh();
            }
        }

        protected void OnToolboxVisibleChanged(object sender, EventArgs e)
        {
            // The first layout provides the row height AdjustScroll needs; with it still 0,
            // scrolling would just be reset. The second layout applies the resulting offset and
            // scroll bar width.
            AdjustLayout();
            AdjustScroll();
            AdjustLayout();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // The bar is kept docked right and as tall as the client area. Then the same
            // layout–scroll–layout sequence as OnToolboxVisibleChanged runs for the new size.
            m_vScrollBar.Dock = DockStyle.Right;
            m_vScrollBar.Height = base.ClientRectangle.Height;
            AdjustLayout(false);
            AdjustScroll();
            AdjustLayout();
            base.Invalidate();
            base.OnSizeChanged(e);
        }

        protected void OnControlSizeChanged(object sender, EventArgs e)
        {
            // Redoes the layout and repaints the whole control.
            AdjustLayout();
            base.Invalidate();
        }

        protected void OnControlLocationChanged(object sender, EventArgs e)
        {
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            ToolboxItem hotItem, itemUnderCursor;
            ToolboxGroup hotGroup, groupUnderCursor;
            // Uses the current cursor position rather than the event's coordinates and converts it
            // to client coordinates for the hit tests.
            Point location = Control.MousePosition;
            Point p = base.PointToClient(location);
            groupUnderCursor = ToolboxGroupFromPoint(p);
            itemUnderCursor = ToolboxItemFromPoint(p);
            // A tooltip is shown only over an item, with tooltips enabled, outside a drag and
            // outside design mode. ToolTipText wins over Text whenever it is not null. SetToolTip
            // is called only when the text differs from the current one. An empty text removes the
            // tooltip.
            if (itemUnderCursor != null && ShowToolTips && !m_dragDropInitiated)
            {
                string tooltipText = itemUnderCursor.Text;
                if (itemUnderCursor.ToolTipText != null)
                {
                    tooltipText = itemUnderCursor.ToolTipText;
                }
                if (tooltipText.Length > 0 && !GlobalSettings.DesignMode)
                {
                    if (tooltipText.CompareTo(ToolTipControl.GetToolTip(this)) != 0)
                    {
                        ToolTipControl.SetToolTip(this, tooltipText);
                    }
                }
                else
                {
                    ToolTipControl.RemoveAll();
                }
            }
            else
            {
                ToolTipControl.RemoveAll();
            }
            Cursor = Cursors.Default;
            // The caption under the cursor becomes hot and the previous hot caption is released.
            // The hand cursor signals that clicking the caption will collapse or expand the group.
            if (groupUnderCursor != null)
            {
                if (CanCollapse)
                {
                    Cursor = Cursors.Hand;
                }
                groupUnderCursor.IsHotCaption = true;
                hotGroup = m_hotGroup;
                if (hotGroup != null && hotGroup != groupUnderCursor)
                {
                    hotGroup.IsHotCaption = false;
                }
                m_hotGroup = groupUnderCursor;
            }
            else if (itemUnderCursor != null)
            {
                itemUnderCursor.Highlighted = true;
                hotItem = m_hotItem;
                if (hotItem != null && itemUnderCursor != hotItem)
                {
                    hotItem.Highlighted = false;
                }
                m_hotItem = itemUnderCursor;
            }
            else
            {
                hotItem = m_hotItem;
                if (hotItem != null && itemUnderCursor != hotItem)
                {
                    hotItem.Highlighted = false;
                }
                Cursor = Cursors.Default;
            }
            // Off any caption, the last hot caption is un-highlighted. In stacked mode, hovering a
            // caption removes the highlight from the last hot item.
            if (groupUnderCursor == null)
            {
                hotGroup = m_hotGroup;
                if (hotGroup != null)
                {
                    hotGroup.IsHotCaption = false;
                }
            }
            else if (Mode == ToolboxMode.VSDotNet2003Mode)
            {
                hotItem = m_hotItem;
                if (hotItem != null)
                {
                    hotItem.Highlighted = false;
                }
            }
            if (e.Button != MouseButtons.Left)
            {
                base.Invalidate();
            }
            else
            {
                // Holding the left button after a press on an item starts a drag once the cursor
                // is over an item. m_dragSource and the static m_dragItem are set before
                // DoDragDrop, so the drop-position code can recognise the dragged item under the
                // cursor. DoDragDrop blocks until the drag ends.
                if (m_dragDropInitiated && itemUnderCursor != null)
                {
                    m_dragSource = true;
                    m_dragItem = m_clickedItem;
                    hotItem = m_hotItem;
                    if (hotItem != null)
                    {
                        hotItem.Pressed = false;
                        m_hotItem.Highlighted = false;
                    }
                    // The item goes into the DataObject under the "ToolboxItem" format, the only
                    // format OnDragOver and OnDragDrop accept.
                    DragDropEffects effects = base.DoDragDrop(new DataObject("ToolboxItem", m_clickedItem), DragDropEffects.Copy | DragDropEffects.Move);
                    // After a Move, the original is removed from the first group containing it. A
                    // drop on this control has already inserted a clone elsewhere. With Copy or
                    // None the original stays.
                    if (effects == DragDropEffects.Move)
                    {
                        ItemPosition position = default(ItemPosition);
                        GetItemPosition(ref position, m_clickedItem);
                        if (position.GroupIndex >= 0)
                        {
                            ToolboxGroup sourceGroup = (ToolboxGroup)ItemCollection[position.GroupIndex];
                            if (sourceGroup.ItemCollection.Contains(m_clickedItem))
                            {
                                sourceGroup.ItemCollection.Remove(m_clickedItem);
                            }
                        }
                        AdjustLayout();
                    }
                    // The drag state is cleared once DoDragDrop returns, whatever the result.
                    m_dragSource = false;
                    m_dragItem = null;
                    m_dragDropInitiated = false;
                }
                base.Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Clears every hot state and restores the default cursor. In stacked mode the scroll
            // buttons are un-highlighted and refreshed directly, because they are separate child
            // controls.
            base.OnMouseLeave(e);
            Cursor = Cursors.Default;
            ToolboxGroup hotGroup = m_hotGroup;
            if (hotGroup != null)
            {
                hotGroup.IsHotCaption = false;
                m_hotGroup.Highlighted = false;
                m_hotGroup.Pressed = false;
                m_hotGroup = null;
            }
            ToolboxItem hotItem = m_hotItem;
            if (hotItem != null)
            {
                hotItem.Highlighted = false;
            }
            m_hotItem = null;
            if (Mode == ToolboxMode.VSDotNet2003Mode)
            {
                m_scrollButtonUp.Highlighted = false;
                m_scrollButtonUp.Refresh();
                m_scrollButtonDown.Highlighted = false;
                m_scrollButtonDown.Refresh();
            }
            base.Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Right-button presses are ignored entirely.
            if (e.Button == MouseButtons.Right)
            {
                GC.KeepAlive(this);
            }
            else
            {
                ToolboxGroup clickedGroup;
                Point location = Control.MousePosition;
                Point p = base.PointToClient(location);
                // Both hit tests run; at most one normally succeeds, since captions and items
                // areas do not overlap. OnMouseUp later compares these with the hot group and with
                // the group under the release point.
                m_clickedGroup = ToolboxGroupFromPoint(p);
                m_clickedItem = ToolboxItemFromPoint(p);
                if (Mode == ToolboxMode.VSDotNet2003Mode)
                {
                    clickedGroup = m_clickedGroup;
                    if (clickedGroup != null)
                    {
                        // In stacked mode, a press on a caption other than the active group's
                        // shows it pressed. A press on the active caption does not.
                        if (ItemCollection.IndexOf(clickedGroup) != ActiveGroupIndex)
                        {
                            m_clickedGroup.Pressed = true;
                        }
                        else
                        {
                            m_clickedGroup.Pressed = false;
                        }
                    }
                }
                else
                {
                    clickedGroup = m_clickedGroup;
                    if (clickedGroup != null)
                    {
                        // In the scroll-bar mode, the pressed caption's group becomes the only
                        // active group, and pressing an item deactivates every group.
                        clickedGroup.IsActive = true;
                        int index = 0;
                        if (0 < m_Items.Count)
                        {
                            do
                            {
                                ToolboxGroup otherGroup = m_Items[index];
                                if (otherGroup != null && !otherGroup.Equals(m_clickedGroup))
                                {
                                    otherGroup.IsActive = false;
                                }
                                index++;
                            }
                            while (index < m_Items.Count);
                        }
                        Refresh();
                    }
                    else if (m_clickedItem != null)
                    {
                        int groupIndex = 0;
                        if (0 < m_Items.Count)
                        {
                            do
                            {
                                ToolboxGroup group = m_Items[groupIndex];
                                if (group != null)
                                {
                                    group.IsActive = false;
                                }
                                groupIndex++;
                            }
                            while (groupIndex < m_Items.Count);
                        }
                        Refresh();
                    }
                }
                // A press on an item at run time arms the drag. OnMouseMove starts it, and
                // OnMouseUp or Escape disarms it.
                if (!DesignMode && m_clickedItem != null)
                {
                    if (m_clickedGroup == null)
                    {
                        m_dragDropInitiated = true;
                    }
                }
                // Records whether Alt was held at this press in the static m_altCustomization.
                if ((ModifierKeys & Keys.Alt) != 0)
                {
                    m_altCustomization = true;
                }
                else
                {
                    m_altCustomization = false;
                }
                GC.KeepAlive(this);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Right)
            {
                // Releasing the button always disarms the drag, so a click without movement never
                // starts one.
                m_dragDropInitiated = false;
                if (((m_hotItem != null) || (m_clickedItem != null)) || ((m_hotGroup != null) || (m_clickedGroup != null)))
                {
                    ToolboxGroup hotGroup = m_hotGroup;
                    Point point = new Point(e.X, e.Y);
                    bool groupClicked = false;
                    // It counts as a caption click only when the release happens over the hot
                    // caption and that caption is the one pressed at mouse-down.
                    if (hotGroup != null)
                    {
                        ToolboxGroup groupAtPoint = ToolboxGroupFromPoint(point);
                        if (m_hotGroup == groupAtPoint && m_clickedGroup == m_hotGroup)
                        {
                            groupClicked = true;
                        }
                    }
                    ToolboxGroup clickedGroup = m_clickedGroup;
                    if (clickedGroup != null)
                    {
                        clickedGroup.Pressed = false;
                        m_clickedGroup.Highlighted = false;
                    }
                    m_clickedGroup = null;
                    if (Mode == ToolboxMode.VSDotNet2003Mode)
                    {
                        if (m_clickedGroup == null)
                        {
                            ToolboxGroup currentHotGroup = m_hotGroup;
                            if (currentHotGroup != null)
                            {
                                currentHotGroup.IsHotCaption = false;
                            }
                        }
                        // In stacked mode, a caption click makes that group active. The
                        // ActiveGroupIndex setter redoes scrolling and layout, and in this mode
                        // AdjustScroll returns the offset to 0.
                        if (groupClicked)
                        {
                            m_hotGroup = null;
                            int groupIndex = ItemCollection.IndexOf(hotGroup);
                            if (((groupIndex >= 0) && (groupIndex < ItemCollection.Count)) && (groupIndex != ActiveGroupIndex))
                            {
                                ActiveGroupIndex = groupIndex;
                                hotGroup.Highlighted = false;
                            }
                            AdjustScroll();
                            AdjustLayout();
                            Refresh();
                        }
                        else
                        {
                            // Outside design mode, releasing over an item raises that item's
                            // command through Fire_ExecuteCommand.
                            ToolboxItem itemAtPoint = ToolboxItemFromPoint(point);
                            if (itemAtPoint != null)
                            {
                                if (!GlobalSettings.DesignMode)
                                {
                                    ToolboxItemClickEventArgs clickArgs = new ToolboxItemClickEventArgs(itemAtPoint);
                                    itemAtPoint.Fire_ExecuteCommand(clickArgs);
                                }
                            }
                            GC.KeepAlive(this);
                        }
                    }
                    else
                    {
                        // With collapsing allowed, a caption click toggles the group's collapsed
                        // state. If UseAnimation is on, an animation starts from its current items
                        // area size on the animation timer. The method returns before item
                        // handling. A release elsewhere only repaints the hot caption.
                        if (CanCollapse)
                        {
                            if (!groupClicked)
                            {
                                ToolboxGroup currentHotGroup = m_hotGroup;
                                Rectangle invalidRect = (currentHotGroup != null) ? currentHotGroup.CaptionArea : Rectangle.Empty;
                                base.Invalidate(invalidRect);
                            }
                            else
                            {
                                m_hotGroup = null;
                                hotGroup.IsCollapsed = !hotGroup.IsCollapsed;
                                if (UseAnimation)
                                {
                                    m_toolboxGroupAnim = hotGroup;
                                    Size itemsArea = hotGroup.ItemsArea.Size;
                                    m_sizeAnimation = itemsArea;
                                    m_tmAnim.Enabled = true;
                                    m_nLastAnimTime = Environment.TickCount & 0x7fffffff;
                                }
                                AdjustScroll();
                                AdjustLayout();
                                Refresh();
                                return;
                            }
                        }
                        // Outside design mode, an item under the release point raises its command.
                        // Caption clicks with collapsing off also reach here, and no item is found
                        // on a caption.
                        ToolboxItem item = ToolboxItemFromPoint(point);
                        if (item != null)
                        {
                            if (!GlobalSettings.DesignMode)
                            {
                                ToolboxItemClickEventArgs clickArgs = new ToolboxItemClickEventArgs(item);
                                item.Fire_ExecuteCommand(clickArgs);
                            }
                        }
                        GC.KeepAlive(this);
                    }
                }
            }
        }
        
        #endregion
        
        /// <summary>
        /// Moves the offset by one row without a bounds check. AdjustScroll then adjusts it
        /// according to the current mode before the layout and repaint.
        /// </summary>
        public void Scroll(bool bScroolUp)
        {
            if (bScroolUp)
            {
                this.m_nVertScrollOffset--;
            }
            else
            {
                this.m_nVertScrollOffset++;
            }
            this.AdjustScroll();
            this.AdjustLayout();
            this.Refresh();
        }

        public void EndScroll()
        {
            this.m_nScrollMode = 0;
            this.Refresh();
        }

        public VisualManager GetVisualManager()
        {
            // Uses the shared global manager, unless this control has its own style that differs
            // from the global one (or no global instance exists). In that case a temporary manager
            // for this control's style is created on every call.
            VisualManager instance = VisualManager.GetInstance();
            if (!this.UseGlobalVisualManager && ((VisualManager.CurrentVisualStyle != this.VisualStyle) || (instance == null)))
            {
                instance = VisualManager.CreateTemporary(this.VisualStyle);
            }
            GC.KeepAlive(this);
            return instance;
        }

        public int CalcGroupButtonHeight()
        {
            Font regular = this.GetVisualManager().VisualData.FontRegular;
            Size size;
            using (Graphics graphics = base.CreateGraphics())
            {
                Size proposedSize = new Size(0, 0);
                size = TextRenderer.MeasureText(graphics, this.Text, regular, proposedSize, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            // The control's Text is measured with the regular font and 7 pixels are added, with 24
            // as the minimum. Example: text 15 px tall gives 24, and text 20 px tall gives 27.
            // CreateGraphics requires a window handle.
            int height = Math.Max((size.Height + 7), 24);
            GC.KeepAlive(this);
            return height;
        }

        /// <summary>
        /// Designer serialization calls this by naming convention; returning true means VisualStyle
        /// is always written out.
        /// </summary>
        public bool ShouldSerializeVisualStyle()
        {
            return true;
        }

        public void SetAllGroupsStandardMode(bool bStandard)
        {
            // true selects StandardMode and false selects PaletteMode for every group. Only groups
            // whose mode differs are assigned, and the layout is then redone because the two modes
            // arrange items differently.
            ToolboxGroupMode standardMode = ToolboxGroupMode.StandardMode;
            if (!bStandard)
            {
                standardMode = ToolboxGroupMode.PaletteMode;
            }
            int index = 0;
            if (0 < ItemCollection.Count)
            {
                do
                {
                    ToolboxGroup toolboxGroup = ItemCollection[index] as ToolboxGroup;
                    if ((toolboxGroup != null) && (toolboxGroup.GroupMode != standardMode))
                    {
                        toolboxGroup.GroupMode = standardMode;
                    }
                    index++;
                }
                while (index < ItemCollection.Count);
            }
            AdjustScroll();
            AdjustLayout();
            base.Invalidate();
        }

        public void UpdateScroling()
        {
            // Returns to the first row; AdjustScroll calls it in stacked mode.
            m_nVertScrollOffset = 0;
        }

        public void ScrollUp()
        {
            // Moves one row only when CanScrollUp allows it, then lays out and invalidates.
            // AdjustScroll is not called, so the offset is not reset. OnDragOver uses this for
            // scrolling while dragging.
            if (CanScrollUp)
            {
                this.m_nVertScrollOffset--;
                this.AdjustLayout();
                base.Invalidate();
            }
        }

        public void ScrollDown()
        {
            // Moves one row only when CanScrollDown allows it, then lays out and invalidates
            // without calling AdjustScroll.
            if (CanScrollDown)
            {
                this.m_nVertScrollOffset++;
                this.AdjustLayout();
                base.Invalidate();
            }
        }

        public virtual void BeginInit()
        {
            // Part of ISupportInitialize; until EndInit, the layout setters skip their range
            // checks.
            this.m_nInitComplete = false;
        }

        public virtual void EndInit()
        {
            // Switches the range checks on, then computes the scroll state and the layout once for
            // the final property values.
            this.m_nInitComplete = true;
            this.AdjustScroll();
            this.AdjustLayout();
        }

        protected override void Dispose(bool disposing)
        {
            // The VisibleChanged handler is detached before the base disposal. The finally block
            // makes sure base.Dispose runs even if detaching throws.
            if (disposing)
            {
                try
                {
                    this.UnsubscribeEvents();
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

        #endregion

    }
}
