/*
 * Shows a horizontal strip of page buttons plus the customize button inside an OutlookBarControl.
 * AdjustLayout places the buttons right to left from the client's right edge, and ObjectFromPoint
 * hit-tests those bounds for mouse handling. Executing the customize button opens the bar's
 * customize menu beside it. Executing any other button stores its ID in SelectedID and re-raises
 * ExecuteCommand. Background and border are painted through a visual manager chosen from the
 * parent bar's settings, so the parent must be an OutlookBarControl when painting.
 */
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Shared.Localization;
using FenvaVo.Visualization;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaVo.Controls.OutlookBar
{
  [ToolboxItem(false), DesignTimeVisible(false)]
  public class OutlookToolBar : CommandPanel, IScreenRectProvider
  {
    private OutlookToolbarButtonsCollection m_toolbarButtons;
    private int m_selectedID = 0;

    public OutlookToolBar()
    {
      var success = false;
      try
      {
        // Writes the toolbar's type name into the shared ObjectName setting on every construction.
        ObjectName.OutlookToolBarName = typeof(OutlookToolBar).Name;
        m_toolbarButtons = new OutlookToolbarButtonsCollection(this);
        HighlightMode = CommandPanelHighlightMode.SetHighlight;
        success = true;
      }
      finally
      {
        if (!success)
          base.Dispose(true);
      }
    }

    public override CollectionWithEvents ItemCollection => m_toolbarButtons;

    public int SelectedID
    {
      get => m_selectedID;
      set => m_selectedID = value;
    }

    public override void AdjustLayout()
    {
      var clientRectangle = this.ClientRectangle;
      var point = new Point(clientRectangle.Right, 0);
      // Item 0 lands rightmost. E.g. a 100-pixel-wide client with the 23-wide customize button
      // first and a 26-wide page button next gives X = 77, then 51. Once X drops below zero, that
      // button and every later one get empty bounds, because X only keeps decreasing.
      for (var index = 0; index < this.ItemCollection.Count; ++index)
      {
        var itemCollection = (OutlookToolbarButton) this.ItemCollection[index];
        if (itemCollection != null)
        {
          // The customize button is laid out even when hidden; other hidden buttons are skipped
          // and keep their earlier bounds.
          if (itemCollection.Visible || this.ItemCollection[index] is OutlookCustomizeButton)
          {
            var size1 = new Size(this.GetColumnWidth(), this.GetRowHeight());
            var size2 = itemCollection.OnCalculateSize(size1);
            size2.Height = this.GetRowHeight();
            point.X -= size2.Width;
            if (point.X < 0)
              itemCollection.Bounds = Rectangle.Empty;
            else
              itemCollection.Bounds = new Rectangle(point, size2);
          }
        }
      }
      GC.KeepAlive(this);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      base.OnMouseLeave(e);
      this.Cursor = Cursors.Default;
      this.Refresh();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      // In customize mode presses are swallowed without base handling.
      if (GlobalSettings.IsCustomizeMode)
      {
        GC.KeepAlive(this);
      }
      else
      {
        if (e.Button != MouseButtons.Left)
        {
          base.OnMouseDown(e);
        }
        else
        {
          var point = new Point(e.X, e.Y);
          var customizeButton = this.ObjectFromPoint(point) as OutlookCustomizeButton;
          if (customizeButton != null)
          {
            // HasPopup is read before base handling and set back to true afterwards if it was set.
            // A popup that was open when the press began therefore still reads as open, whatever
            // base processing did to the flag.
            var hasPopup = customizeButton.HasPopup;
            base.OnMouseDown(e);
            if (hasPopup)
              customizeButton.HasPopup = true;
            GC.KeepAlive(this);
          }
          else
            base.OnMouseDown(e);
        }
      }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      this.Refresh();
    }

    protected override void OnPaintBackground(PaintEventArgs e)
    {
      var paintEventArgs = new ControlVisualDef(e.Graphics, this.ClientRectangle, this)
      {
        IsHorizontal = true,
        IsDialogControl = false,
        IsRegularToolbarMode = true,
        IsFloating = false,
        FillAsRegularControlBar = false,
        IsQuickCustomizeMode = false,
        IgnoreCustomizeMode = true,
        IsCustomizeMode = false,
        ImageSize = new Size(16, 16),
        ButtonSize = new Size(22, 22)
      };
      var clientRectangle2 = this.ClientRectangle;
      // The inner rectangle is the client area shrunk by 2 pixels on each side: a 200x30 client at
      // the origin gives (2,2,196,26).
      clientRectangle2.Width = clientRectangle2.Width - 4;
      clientRectangle2.Height = clientRectangle2.Height - 4;
      var rectangle = clientRectangle2;
      var x = rectangle.X;
      rectangle.X = x + 2;
      int y = rectangle.Y;
      rectangle.Y = y + 2;
      paintEventArgs.InternalClientRect = rectangle;
      var parent1 = this.Parent as OutlookBarControl;
      var visualManager = VisualManager.GetInstance();
      // Keeps the shared manager when the parent opts in and one exists. Otherwise it uses a
      // temporary manager for the parent's style, unless the current style already matches an
      // existing instance.
      if (!parent1.UseGlobalVisualManager || visualManager == null)
      {
        if (VisualManager.CurrentVisualStyle != parent1.VisualStyle || visualManager == null)
          visualManager = VisualManager.CreateTemporary(parent1.VisualStyle);
      }
      visualManager.OnFillBarBackground(paintEventArgs);
      GC.KeepAlive(this);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      var drawBarBorderDef = new DrawBarBorderDef(e.Graphics, this.ClientRectangle, this)
      {
        LeftBorder = 2,
        RightBorder = 2,
        TopBorder = 2,
        BottomBorder = 2,
        IsHorizontal = true,
        IsDialogControl = false,
        IsRegularToolbarMode = true,
        IsFloating = false,
        FillAsRegularControlBar = false,
        IsQuickCustomizeMode = false,
        IgnoreCustomizeMode = false,
        IsCustomizeMode = false,
        ImageSize = new Size(16, 16),
        ButtonSize = new Size(22, 22)
      };
      var clientRectangle2 = this.ClientRectangle;
      clientRectangle2.Width = clientRectangle2.Width - 4;
      clientRectangle2.Height = clientRectangle2.Height - 4;
      var rectangle = clientRectangle2;
      var x = rectangle.X;
      rectangle.X = x + 2;
      int y = rectangle.Y;
      rectangle.Y = y + 2;
      drawBarBorderDef.InternalClientRect = rectangle;
      var parent1 = this.Parent as OutlookBarControl;
      var visualManager = VisualManager.GetInstance();
      if (!parent1.UseGlobalVisualManager || visualManager == null)
      {
        if (VisualManager.CurrentVisualStyle != parent1.VisualStyle || visualManager == null)
          visualManager = VisualManager.CreateTemporary(parent1.VisualStyle);
      }
      var clientRectangle3 = this.ClientRectangle;
      var borderDef = new DrawObjectBorderDef(e.Graphics, clientRectangle3, this);
      // Top and right border sizes are zeroed, so those edges get no border width when the Outlook
      // toolbar border is drawn.
      borderDef.BorderSize.Top = 0;
      borderDef.BorderSize.Right = 0;
      visualManager.OnDrawOutlookToolbarBorder(borderDef);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Checks every item's bounds, visible or not. Items given empty bounds by AdjustLayout never
    /// match, since an empty rectangle contains no point.
    /// </summary>
    public bool IsButtonAtPoint(Point pt)
    {
      if (m_toolbarButtons != null)
      {
        for (var index = 0; index < this.ItemCollection.Count; ++index)
        {
          var itemCollection = (OutlookToolbarButton) this.ItemCollection[index];
          if (itemCollection != null && itemCollection.Bounds.Contains(pt))
            return true;
        }
      }
      GC.KeepAlive(this);
      return false;
    }

    protected override void OnExecuteCommand(ExecuteCommandEventArgs e)
    {
      if (e.CommandObject is OutlookCustomizeButton commandObject)
      {
        if (this.Parent is OutlookBarControl parent)
        {
          // The menu is anchored at the button's top-right in screen coordinates. The second
          // argument is true only when the button has no popup open.
          var location = this.PointToScreen(new Point(commandObject.Bounds.Right, commandObject.Bounds.Top));
          parent.ShowCustomizePopupMenu(location, !commandObject.HasPopup);
        }
        GC.KeepAlive(this);
      }
      else
      {
        // Any other command object is treated as an OutlookToolbarButton. Its ID becomes
        // SelectedID before ExecuteCommand listeners are notified.
        var toolbarButton = e.CommandObject as OutlookToolbarButton;
        this.SelectedID = toolbarButton.ID;
        this.raise_ExecuteCommand(this, e);
      }
    }

    public override ICommandObject ObjectFromPoint(Point point)
    {
      for (var index = 0; index < this.ItemCollection.Count; ++index)
      {
        var itemCollection = (ICommandObject) this.ItemCollection[index];
        // Returns the first visible item whose bounds hold the point, so a hidden customize button
        // laid out by AdjustLayout is never hit.
        if (itemCollection.Bounds.Contains(point) && itemCollection.Visible)
          return itemCollection;
      }
      GC.KeepAlive(this);
      return null;
    }

    public virtual Rectangle GetScreenRect()
    {
      // Takes the toolbar's size at the client origin and converts it to screen coordinates.
      var bounds = this.Bounds;
      return this.RectangleToScreen(new Rectangle(Point.Empty, bounds.Size));
    }
  }
}
