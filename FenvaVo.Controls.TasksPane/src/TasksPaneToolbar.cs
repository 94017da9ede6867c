/*
 * A horizontal strip of TasksPaneToolbarButton items drawn through a VisualManager taken from the
 * parent TasksPaneControl when there is one. AdjustLayout places buttons left to right at a fixed
 * row height and lets a stretchable button fill the remaining width; painting, hit testing and
 * tooltips then work from each button's Bounds. Clicks arrive in OnExecuteCommand: the stretchable
 * button toggles a right-aligned popup menu, the arrow area of a history button opens a history
 * menu, and any other button stores its ID in SelectedID and passes the command on. m_popupVisible
 * links OnExecuteCommand and OnMenuVisibleChanged so a click on the stretch button while its menu
 * is open closes it instead of reopening it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.TasksPane;

[DesignTimeVisible(false)]
[ToolboxItem(false)]
public class TasksPaneToolBar : CommandPanel, IScreenRectProvider
{
    //===========================================================================
    ///  Data elements
    //===========================================================================
    private TasksPaneToolbarButtonsCollection m_toolbarButtons;
    /// <summary>
    /// ID of the last button whose command was passed on; set in OnExecuteCommand.
    /// </summary>
    private int m_selectedID;
    /// <summary>
    /// True while the stretch button's popup is open, and still true after that popup was closed by
    /// a click on the stretch button itself; see OnMenuVisibleChanged.
    /// </summary>
    private bool m_popupVisible;
    private readonly ToolTip m_toolTip;
    private bool m_showToolTips;
    //============================================================================
    ///  METHODS
    //============================================================================

    //***************************public methods**********************************
    public void DrawSeparator(Graphics grph, Rectangle rect)
    {
        // Fills the shared toolbar settings, then marks the separator as horizontal before the
        // visual manager draws it into rect.
        ControlVisualDef visualData = new(grph, rect, this);
        FillControlVisualDef(visualData);
        visualData.IsHorizontal = true;
        GetVisualManager().OnDrawSeparator(visualData);
        GC.KeepAlive(this);
    }

    //===========================================================================
    ///  FIll the visualdata
    //===========================================================================
    public void FillControlVisualDef(ControlVisualDef vd)
    {
        // These are fixed settings: a standalone horizontal toolbar that never enters customize
        // mode, with 16x16 images in 22x22 buttons.
        vd.IsHorizontal = true;
        vd.IsDialogControl = false;
        vd.IsRegularToolbarMode = true;
        vd.IsFloating = false;
        vd.IsStandAloneMode = true;
        vd.FillAsRegularControlBar = false;
        vd.IsQuickCustomizeMode = false;
        vd.IgnoreCustomizeMode = true;
        vd.IsCustomizeMode = false;
        vd.ImageSize = new(16, 16);
        vd.ButtonSize = new(22, 22);
        vd.InternalClientRect = InternalClientRect;
        vd.RegularItemsArea = Rectangle.Empty;
        vd.SmartMode = false;
    }

    public TasksPaneToolBar()
    {
        // If any step throws, the finally block disposes the partly built control before the
        // exception leaves the constructor.
        var bOk = false;
        try
        {
            if (string.Empty != null)
                ObjectName.TasksPaneToolBarName = typeof(TasksPaneToolBar).Name;

            // The button collection gets this toolbar as its owner.
            m_toolbarButtons = new(this);
            HighlightMode = CommandPanelHighlightMode.Hybrid;
            m_popupVisible = false;
            m_toolTip = new();
            bOk = true;
        }
        finally
        {
            if (!bOk)
                Dispose(true);
        }
    }

    public override CollectionWithEvents ItemCollection => m_toolbarButtons;

    public ToolTip ToolTipControl => m_toolTip;

    public bool ShowToolTips
    {
        get
        {
            // Reading this also sets the ToolTip's Active flag to the parent's setting. Without a
            // TasksPaneControl parent it returns false and leaves Active unchanged.
            if (Parent is TasksPaneControl control)
            {
                var bShow = control.ShowToolbarToolTips;
                m_toolTip.Active = bShow;
                GC.KeepAlive(this);
                return bShow;
            }

            return false;
        }
    }

    //===========================================================================
    ///  Get the object from point
    //===========================================================================
    public override ICommandObject ObjectFromPoint(Point point)
    {
        // Returns the first visible item whose Bounds contain point, in collection order, or null
        // when nothing is hit or the collection is empty. Count is read again on each pass.
        var itemsCount = ItemCollection.Count;
        var nIndex = 0;
        if (itemsCount > 0)
            while (true)
            {
                if (ItemCollection[nIndex] is ICommandObject obj && obj.Bounds.Contains(point) && obj.Visible)
                    return obj;

                nIndex++;
                if (nIndex < ItemCollection.Count)
                    continue;

                break;
            }

        GC.KeepAlive(this);
        return null;
    }

    public int SelectedID
    {
        get => m_selectedID;
        set => m_selectedID = value;
    }

    //===========================================================================
    ///  Compute height of a line
    //===========================================================================
    public virtual int GetRowHeight() => 24;

    //===========================================================================
    ///  Compute Layout
    //===========================================================================
    public override void AdjustLayout()
    {
        // Buttons are placed in collection order from the client's left edge at y = 0, each
        // exactly GetRowHeight tall, and a CanStretch button takes all width from its left edge to
        // the client's right edge.
        const bool useCanStretch = true;
        Point pt = new(ClientRectangle.Left, 0);
        var nCount = ItemCollection.Count;
        if (nCount > 0)
            for (var i = 0; i < nCount; i++)
            {
                if (ItemCollection[i] is not TasksPaneToolbarButton button)
                    continue;

                // Each button starts from the column width and row height and may resize itself in
                // OnCalculateSize, but its height is forced back to the row height afterwards.
                var size = new Size(GetColumnWidth(), GetRowHeight());
                size = button.OnCalculateSize(size); //SET Btn's size
                size.Height = GetRowHeight();
                if (button.CanStretch == useCanStretch)
                    size.Width = ClientRectangle.Right - pt.X;

                Point ptTopLeft = pt;
                Rectangle rect = new(ptTopLeft, size);
                button.Bounds = rect;
                // The next button starts where this one ends. Example: two 25-pixel buttons from x
                // = 0 put a stretching third at x = 50, and in a 200-pixel client it becomes 150
                // wide.
                pt.X = size.Width + pt.X;
            }

        GC.KeepAlive(this);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        // The bar is repainted on every mouse move, before any tooltip handling.
        Refresh();
        if (!GlobalSettings.DesignMode && ShowToolTips)
        {
            var point = new Point(e.X, e.Y);
            if (ObjectFromPoint(point) is TasksPaneToolbarButton button)
            {
                var strTitle = button.Text;
                //for 'other taskpanes' button
                if (button.CanStretch)
                    strTitle = "Other Task Panes";

                if (!string.IsNullOrEmpty(strTitle))
                {
                    // SetToolTip is called only when the title differs from the current tooltip,
                    // so moving within one button does not reset it.
                    if (strTitle.CompareTo(ToolTipControl.GetToolTip(this)) != 0)
                        ToolTipControl.SetToolTip(this, strTitle);
                }
                else
                {
                    // A button with no title, or a point over no button, clears every tooltip.
                    ToolTipControl.RemoveAll();
                }
            }
            else
            {
                ToolTipControl.RemoveAll();
            }

            GC.KeepAlive(this);
        }
    }

    //===========================================================================
    ///  MouseLeave event to repaint new
    //===========================================================================
    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        Refresh();
    }

    //--------------------------------------------------------------------------
    ///  MousDown event
    //--------------------------------------------------------------------------
    protected override void OnMouseDown(MouseEventArgs e)
    {
        // Only left presses get the popup toggle; other buttons go straight to the base handler.
        if (e.Button != MouseButtons.Left)
        {
            base.OnMouseDown(e);
            return;
        }

        Point point = new(e.X, e.Y);
        var sender = ObjectFromPoint(point);
        if (sender is TasksPaneToolbarButton button)
        {
            // A left press on a button flips its HasPopup flag before the base handler runs.
            bool state;
            if (!button.HasPopup)
                state = true;
            else
                state = false;

            button.HasPopup = state;
            // For a button hit the base handler runs once here and the method returns.
            base.OnMouseDown(e);
            return;
        }

        base.OnMouseDown(e);
    }

    //--------------------------------------------------------------------------
    ///  Mouse up
    //--------------------------------------------------------------------------
    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        // Schedules a repaint after the base release handling.
        Invalidate();
    }

    //===========================================================================
    ///  Drawbackground
    //===========================================================================
    protected override void OnPaintBackground(PaintEventArgs e)
    {
        ControlVisualDef vd = new(e.Graphics, ClientRectangle, this)
        {
            IsHorizontal = true,
            IsDialogControl = false,
            IsRegularToolbarMode = true,
            IsFloating = false,
            FillAsRegularControlBar = false,
            IsQuickCustomizeMode = false,
            IgnoreCustomizeMode = true,
            IsCustomizeMode = false,
            ImageSize = new(16, 16),
            ButtonSize = new(22, 22)
        };
        // The bar background is filled inside a 2-pixel margin on every side: a 100x30 client
        // gives an inner rectangle at (2, 2) of 96x26.
        Rectangle rect = ClientRectangle;
        rect.Width -= 4;
        rect.Height -= 4;
        rect.X += 2;
        rect.Y += 2;
        vd.InternalClientRect = rect;
        GetVisualManager().OnFillBarBackground(vd);
        GC.KeepAlive(this);
    }

    //===========================================================================
    ///  Prerform painting
    //===========================================================================
    protected override void OnPaint(PaintEventArgs e)
    {
        // Each button is handed the whole client rectangle but draws itself in its own Bounds;
        // items that are not buttons are skipped.
        var itemsCount = ItemCollection.Count;
        var i = 0;
        if (itemsCount > 0)
            do
            {
                if (ItemCollection[i] is TasksPaneToolbarButton button)
                {
                    Rectangle newRect = ClientRectangle;
                    button.OnDraw(e.Graphics, newRect);
                }

                i++;
            } while (i < itemsCount);

        GC.KeepAlive(this);
    }

    public bool IsTasksMenuButtonAtPoint(Point pt)
    {
        // ID 4 is the button whose Text shows the active page's title.
        if (ObjectFromPoint(pt) is TasksPaneToolbarButton button && button.ID == 4)
        {
            GC.KeepAlive(this);
            return true;
        }

        return false;
    }

    public bool IsButtonAtPoint(Point pt)
    {
        // Unlike ObjectFromPoint, this ignores Visible, so a hidden button whose Bounds contain pt
        // still counts as a hit.
        if (m_toolbarButtons != null)
        {
            var nCount = ItemCollection.Count;
            for (var index = 0; index < nCount; index++)
                if (ItemCollection[index] is TasksPaneToolbarButton button && button.Bounds.Contains(pt))
                    return true;
        }

        GC.KeepAlive(this);
        return false;
    }

    //===========================================================================
    ///  Var Getters
    //===========================================================================
    public VisualManager GetVisualManager()
    {
        // The parent TasksPaneControl's manager is used when there is one, so the toolbar draws
        // with the pane's manager; otherwise the shared VisualManager instance is used.
        if (Parent is TasksPaneControl control)
        {
            var manager = control.GetVisualManager();
            GC.KeepAlive(this);
            return manager;
        }

        var visualManager = VisualManager.GetInstance();
        GC.KeepAlive(this);
        return visualManager;
    }

    //===========================================================================
    ///  Menu is selected
    //===========================================================================
    protected override void OnExecuteCommand(ExecuteCommandEventArgs e)
    {
        TasksPaneToolbarButton settingsButton = e.CommandObject as TasksPaneToolbarButton;
        // The stretching button toggles the popup menu; if the flag is already set, the click only
        // clears it and no menu opens.
        if (settingsButton?.CanStretch == true)
        {
            if (m_popupVisible)
            {
                m_popupVisible = false;
            }
            else
            {
                if (Parent is TasksPaneControl control)
                {
                    settingsButton.Checked = true;
                    ContextMenuStrip menu = control.CreatePopupMenu();
                    // The menu's right edge is placed 2 pixels left of the button's right edge and
                    // its top 3 pixels above the button's bottom. Example: a button ending at
                    // client x = 200 and a 150-wide menu give a left edge at client x = 48,
                    // converted to screen.
                    var nMenuWidth = menu.Bounds.Width;
                    //show popup by right alignement
                    Rectangle btnScreenRect = settingsButton.Bounds;
                    Rectangle btnClientRect = settingsButton.Bounds;
                    Point ptClient = new(btnClientRect.Right, btnScreenRect.Bottom - 3);
                    Point ptScreen = ptClient;
                    ptScreen = PointToScreen(ptClient);
                    ptScreen.X -= nMenuWidth;
                    ptScreen.X -= 2;
                    // OnMenuVisibleChanged hears when this menu hides, so the flag and the
                    // button's Checked state can be reset.
                    menu.VisibleChanged += OnMenuVisibleChanged;
                    menu.Show(ptScreen);
                    m_popupVisible = true;
                }
            }
        }
        else
        {
            // In history mode, a click inside the arrow area opens the history menu for the back
            // button (ID 1) or for the other history button. The menu appears below the button, 2
            // pixels in from its left edge, and the command is not passed on.
            if (e.CommandObject is TasksPaneToolbarButton && settingsButton.IsHistoryMode)
            {
                // MousePosition is in screen coordinates, so it is converted to client coordinates
                // before testing the arrow area.
                Point pt = MousePosition;
                pt = PointToClient(pt);
                Rectangle arrowRect = settingsButton.ArrowClickArea;
                if (arrowRect.Contains(pt))
                {
                    var bIsBackBtn = false;
                    var frormControl = Parent as TasksPaneControl;
                    if (frormControl != null)
                    {
                        if (settingsButton.ID == 1)
                            bIsBackBtn = true;
                        else
                            bIsBackBtn = false;

                        ContextMenuStrip newMenu = frormControl.CreateHistoryPopupMenu(bIsBackBtn);
                        if (newMenu != null)
                        {
                            Rectangle btnScreenRect = settingsButton.Bounds;
                            Rectangle btnClientRect = settingsButton.Bounds;
                            Point ptMenuTopLeft = new(btnClientRect.Left + 2, btnScreenRect.Bottom - 3);
                            Point ptLeftScreen = ptMenuTopLeft;
                            ptLeftScreen = PointToScreen(ptMenuTopLeft);
                            newMenu.Show(ptLeftScreen);
                            GC.KeepAlive(this);
                            return;
                        }
                    }
                }
            }

            // Any other click records the button's ID and raises ExecuteCommand to listeners. This
            // includes a history click outside the arrow or one that yields no menu.
            settingsButton = e.CommandObject as TasksPaneToolbarButton;
            SelectedID = settingsButton.ID;
            raise_ExecuteCommand(this, e);
        }
    }

    //===========================================================================
    ///  Menu callback
    //===========================================================================
    public void OnMenuVisibleChanged(object __unnamed000, EventArgs e)
    {
        // Runs on both show and hide but acts only while the flag is set. The last item is taken
        // as the stretch button and unchecked. The flag stays set only when the pointer is over
        // that button, so the click that closed the menu does not reopen it in OnExecuteCommand.
        if (m_popupVisible)
        {
            //check if mouse hover handle button
            var pt = MousePosition;
            pt = PointToClient(pt);
            TasksPaneToolbarButton handleButton = ItemCollection[ItemCollection.Count - 1] as TasksPaneToolbarButton;
            handleButton.Checked = false;
            if (!handleButton.Bounds.Contains(pt))
                m_popupVisible = false;

            Refresh();
        }
    }

    public void SetPopupState(bool value) => m_popupVisible = value;

    public virtual Rectangle GetScreenRect()
    {
        var rect = Bounds;
        // The result starts at the client origin in screen coordinates and has the size of Bounds.
        return RectangleToScreen(new Rectangle(Point.Empty, rect.Size));
    }
}
