/*
 * Shows a toolbar button tied to an OutlookBarPane, whose toolbar image both sizes and decorates
 * it. OnCalculateSize derives the size from that image. OnDraw fills the interior through a visual
 * manager, draws the button pressed while its ID equals the parent bar's active page, and centres
 * the image. Without a pane, as after the parameterless constructor, no image is drawn and a
 * default size is used.
 */
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Visualization;
using System;
using System.ComponentModel;
using System.Drawing;

namespace FenvaVo.Controls.OutlookBar
{
  [ToolboxItem(false), DesignTimeVisible(false)]
  public class OutlookToolbarButton : CommandButton
  {
    /// <summary>
    /// Assigned from outside. OnDraw reads its Parent, so it must be set before the button is
    /// drawn.
    /// </summary>
    private OutlookToolBar m_toolbar;
    private OutlookBarPane m_OutlookPane;
    private int m_id;

    public OutlookToolbarButton(OutlookBarPane pane)
    {
      var success = false;
      try
      {
        this.m_OutlookPane = pane;
        this.VisualState = CommandButtonVisualState.Regular;
        success = true;
      }
      finally
      {
        if (!success)
          base.Dispose(true);
      }
    }

    public OutlookToolbarButton()
    {
    }

    public OutlookToolBar ParentCommandBar
    {
      get => this.m_toolbar;
      set => this.m_toolbar = value;
    }

    public Image DisplayImage
    {
      get
      {
        var outlookPane = this.m_OutlookPane;
        if (outlookPane != null)
        {
          Image displayImageToolbar = outlookPane.DisplayImageToolbar;
          GC.KeepAlive(this);
          return displayImageToolbar;
        }
        GC.KeepAlive(this);
        return null;
      }
    }

    public OutlookBarPane ParentPane => this.m_OutlookPane;

    public override void OnDraw(Graphics graphics, Rectangle rect)
    {
      if (!this.Visible)
        return;
      var parent = this.ParentCommandBar.Parent as OutlookBarControl;
      var inflate = false;
      // Matching the bar's active page overrides the highlight and press states with Pressed, so
      // the current page stays drawn as pressed.
      if (parent != null && this.ID == parent.ActivePage)
        inflate = true;
      var buttonState = ButtonState.Inactive;
      if (this.Pressed)
        buttonState = ButtonState.Pressed;
      else if (this.Highlighted)
        buttonState = ButtonState.Highlighted;
      if (inflate)
        buttonState = ButtonState.Pressed;
      var rect1 = rect;
      rect1.Inflate(1, 1);
      var buttonDef = new DrawButtonDef(graphics, rect1, this);
      buttonDef.ButtonState = buttonState;
      if (parent != null)
      {
        VisualManager.GetInstance();
        // A temporary manager is used only when the bar opts out of the shared one and the current
        // style differs from the bar's. That temporary manager is built for the button's own
        // VisualStyle.
        if (!parent.UseGlobalVisualManager && VisualManager.CurrentVisualStyle != parent.VisualStyle)
          VisualManager.CreateTemporary(this.VisualStyle).OnFillButtonInterior(buttonDef);
        else
          VisualManager.GetInstance().OnFillButtonInterior(buttonDef);
      }
      else
      {
        VisualManager.GetInstance().OnFillButtonInterior(buttonDef);
      }
      // Reads the image through DisplayImage, which yields null when no pane is set.
      var image = this.DisplayImage;
      if (image != null && this.ShowImage)
      {
        var bounds = this.Bounds;
        var size1 = image.Size;
        bounds.Size = size1;
        var buttonBounds = this.Bounds;
        // X is offset from the button's left edge, while Y comes from the heights alone. E.g.
        // bounds (51,0,26,28) with a 16x15 image give X = 51 + 13 - 8 = 56 and Y = 14 - 7 = 7.
        bounds.Y = buttonBounds.Height / 2 - size1.Height / 2;
        bounds.X = buttonBounds.X + (buttonBounds.Width / 2 - size1.Width / 2);
        graphics.DrawImage(image, bounds);
      }
      GC.KeepAlive(this);
    }

    public override Size OnCalculateSize(Size sizeDefault)
    {
      var mPane = this.m_OutlookPane;
      if (mPane != null)
      {
        var toolbarButton = mPane.DisplayImageToolbar;
        if (toolbarButton != null)
        {
          var size = toolbarButton.Size;
          // Pads the pane's toolbar image by 10 horizontally and 13 vertically, so a 16x15 image
          // gives 26x28. The offered size is ignored, and 25x28 is the fallback when there is no
          // pane or no image.
          var size1 = new Size(toolbarButton.Size.Width + 10, size.Height + 13);
          var size2 = size1;
          GC.KeepAlive(this);
          return size2;
        }
      }
      var size3 = new Size(25, 28);
      var size4 = size3;
      GC.KeepAlive(this);
      return size4;
    }
  }
}
