/*
 * Draws the customize button at a fixed 23x28 size as two stacked arrow glyphs, and owns a
 * drop-down menu with show-more, show-fewer and options commands. ShowPopupMenu builds an
 * OutlookMenuBar, fills it through AddButtonsToPopupMenuBar, sizes an OutlookPopupMenu to it and
 * opens it at the screen point from CalcPopupMenuLocation. The bHasPopup flag is set once the
 * popup is shown and cleared by OnPopupMenuCloseded when the popup reports closing. ClosePopupMenu
 * acts only while the flag is set. OnDraw paints nothing until the OutlookBar property is
 * assigned.
 */
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Shared.Localization;
using FenvaVo.Visualization;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;

namespace FenvaVo.Controls.OutlookBar
{
  [ToolboxItem(false), DesignTimeVisible(false)]
  public class OutlookCustomizeButton : OutlookToolbarButton
  {
    private OutlookMenuBar m_popupMenuBar;
    /// <summary>
    /// True from the end of ShowPopupMenu until OnPopupMenuCloseded runs; OutlookToolBar reads and
    /// restores it around mouse presses.
    /// </summary>
    private bool bHasPopup;
    private OutlookBarControl m_OutlookBar;

    public OutlookCustomizeButton()
    {
      var success = false;
      try
      {
        this.bHasPopup = false;
        success = true;
      }
      finally
      {
        if (!success)
          base.Dispose(true);
      }
    }

    public bool HasPopup
    {
      [return: MarshalAs(UnmanagedType.U1)] get => this.bHasPopup;
      [param: MarshalAs(UnmanagedType.U1)] set => this.bHasPopup = value;
    }

    public OutlookBarControl OutlookBar
    {
      get => this.m_OutlookBar;
      set => this.m_OutlookBar = value;
    }

    /// <summary>
    /// Ignores the offered size. OutlookToolBar.AdjustLayout then replaces the height with the row
    /// height, so only the 23-pixel width takes effect there.
    /// </summary>
    public override Size OnCalculateSize(Size size)
    {
      var size1 = new Size(23, 28);
      var size2 = size1;
      GC.KeepAlive(this);
      return size2;
    }

    public override void OnDraw(Graphics graphics, Rectangle rect)
    {
      var buttonState = ButtonState.Inactive;
      if (this.Pressed)
        buttonState = ButtonState.Pressed;
      else if (this.Highlighted)
        buttonState = ButtonState.Highlighted;
      var rect1 = rect;
      // The interior is filled one pixel beyond rect on every side.
      rect1.Inflate(1, 1);
      if (this.OutlookBar != null)
      {
        var visualManager = VisualManager.GetInstance();
        // Uses the shared manager when the bar opts into it and one exists. Otherwise it makes a
        // temporary manager for the bar's style, unless the current global style already matches
        // and an instance exists, in which case the shared one is kept.
        if (!this.OutlookBar.UseGlobalVisualManager || visualManager == null)
        {
          if (VisualManager.CurrentVisualStyle != this.OutlookBar.VisualStyle || visualManager == null)
            visualManager = VisualManager.CreateTemporary(this.OutlookBar.VisualStyle);
        }
        var buttonDef = new DrawButtonDef(graphics, rect1, this);
        buttonDef.ButtonState = buttonState;
        visualManager.OnFillButtonInterior(buttonDef);
        var bounds1 = InternalImages.GetSize(true);
        var bounds2 = this.Bounds;
        // The glyphs are centred horizontally in Bounds, and the pair, two image heights tall, is
        // centred vertically; Max(0, ...) stops them from starting left of or above Bounds when
        // Bounds is smaller. E.g. bounds (77,0,23,28) and a 10x6 image give x = 77 + 6 = 83, y =
        // (28 - 12) / 2 = 8, and the second glyph at y = 14.
        var num1 = Math.Max(0, (bounds2.Width - bounds1.Width) / 2) + bounds2.X;
        var bounds3 = this.Bounds;
        var bounds4 = this.Bounds;
        var num2 = bounds1.Height * 2;
        var num3 = Math.Max(0, (bounds4.Height - num2) / 2);
        var num4 = bounds3.Y + num3;
        var disabled = !this.Enabled;
        var state = (IMAGE_STATE) visualManager.GetMenuDownArrowState(this.Highlighted, this.Pressed, disabled);
        var pt1 = new Point(num1, num4);
        InternalImages.Draw(graphics, IMAGES_IDS.IDB_DORVANEX_ARROW_ROUND, pt1, state, true);
        var num6 = bounds1.Height + num4;
        var pt2 = new Point(num1, num6);
        InternalImages.Draw(graphics, IMAGES_IDS.IDB_DORVANEX_ARROW_DOWN, pt2, state, true);
        GC.KeepAlive(this);
      }
    }

    public virtual void ShowPopupMenu()
    {
      // In design mode no popup is built and any earlier bar reference is dropped.
      if (GlobalSettings.DesignMode)
      {
        this.m_popupMenuBar = null;
      }
      else
      {
        if (!(this.ParentCommandBar.Parent is OutlookBarControl parent))
        {
          GC.KeepAlive(this);
        }
        else
        {
          this.m_popupMenuBar = new OutlookMenuBar(parent);
          // Items must be added before AdjustLayout, because the popup window takes its size from
          // the laid-out bar.
          this.AddButtonsToPopupMenuBar(parent);
          this.m_popupMenuBar.AdjustLayout();
          var popupMenu = new OutlookPopupMenu(this.ParentCommandBar)
          {
            Size = this.m_popupMenuBar.Size
          };
          var popupMenuLocation = this.CalcPopupMenuLocation();
          popupMenu.Location = popupMenuLocation;
          popupMenu.PopupClose += new EventHandler(this.OnPopupMenuCloseded);
          popupMenu.Visible = false;
          // The popup is created while hidden, so its handle exists before the bar is parented to
          // it and shown at its top-left corner.
          popupMenu.CreateControl();
          this.m_popupMenuBar.Parent = popupMenu;
          var point = new Point(0, 0);
          this.m_popupMenuBar.Location = point;
          this.m_popupMenuBar.Visible = true;
          popupMenu.Visible = true;
          this.bHasPopup = true;
          this.m_popupMenuBar.Capture = true;
          GC.KeepAlive(this);
        }
      }
    }

    public virtual void ClosePopupMenu()
    {
      if (this.bHasPopup)
      {
        // Closing goes through the popup's CompleteSelection. The flag itself is cleared by
        // OnPopupMenuCloseded when PopupClose is raised.
        if (this.m_popupMenuBar.Parent is OutlookPopupMenu parent)
          parent.CompleteSelection();
      }
      GC.KeepAlive(this);
    }

    public virtual Point CalcPopupMenuLocation()
    {
      // The button's top-right corner is converted from toolbar client coordinates to screen
      // coordinates, so the menu opens beside the button.
      var location = new Point(this.Bounds.Right, this.Bounds.Top);
      var point = this.ParentCommandBar.PointToScreen(location);
      GC.KeepAlive(this);
      return point;
    }

    /// <summary>
    /// Rebuilds the list from scratch with IDs 10, 11 and 12 in that order, each text looked up for
    /// the thread's CurrentCulture. The first two items are enabled from the bar's can-show-more
    /// and can-show-fewer checks, and the options item's Enabled is left untouched. Expects
    /// m_popupMenuBar to exist already, as ShowPopupMenu arranges.
    /// </summary>
    public virtual void AddButtonsToPopupMenuBar(OutlookBarControl outlook)
    {
      var canShowFewerPageButtons = outlook.CanShowFewerPageButtons();
      var canShowMorePageButtons = outlook.CanShowMorePageButtons();
      this.m_popupMenuBar.ItemCollection.Clear();
      var currentCulture = Thread.CurrentThread.CurrentCulture;
      var outlookMenuItem1 = new OutlookMenuItem();
      outlookMenuItem1.Text = LocalizeManager.GetResourceString("ID_OUTLOOK_NAVIG_SHOWMORE", currentCulture);
      outlookMenuItem1.ID = 10;
      outlookMenuItem1.Enabled = canShowMorePageButtons;
      this.m_popupMenuBar.ItemCollection.Add(outlookMenuItem1);
      var outlookMenuItem2 = new OutlookMenuItem();
      outlookMenuItem2.Text = LocalizeManager.GetResourceString("ID_OUTLOOK_NAVIG_SHOWFEWER", currentCulture);
      outlookMenuItem2.ID = 11;
      outlookMenuItem2.Enabled = canShowFewerPageButtons;
      this.m_popupMenuBar.ItemCollection.Add(outlookMenuItem2);
      var outlookMenuItem3 = new OutlookMenuItem();
      outlookMenuItem3.Text = LocalizeManager.GetResourceString("ID_OUTLOOK_NAVIG_OPTIONS", currentCulture);
      outlookMenuItem3.ID = 12;
      this.m_popupMenuBar.ItemCollection.Add(outlookMenuItem3);
      GC.KeepAlive(this);
    }

    public void OnPopupMenuCloseded(object sender, EventArgs e)
    {
      this.bHasPopup = false;
    }
  }
}
