/*
 * Hosts the customize button's drop-down as a popup window that supports a transparent back colour
 * and is not selectable. CompleteSelection lets the button trigger the popup's close handling.
 */
using FenvaVo.Controls.Shared;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaVo.Controls.OutlookBar
{
  [ToolboxItem(false), DesignTimeVisible(false)]
  public class OutlookPopupMenu : PopupBase
  {
    public OutlookPopupMenu(object parentObject)
      : base(parentObject)
    {
      var success = false;
      try
      {
        // SupportsTransparentBackColor must be set before BackColor is given Color.Transparent,
        // because Windows Forms rejects a transparent back colour otherwise.
        this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        Color transparent = Color.Transparent;
        this.BackColor = transparent;
        GC.KeepAlive(this);
        success = true;
      }
      finally
      {
        if (!success)
          base.Dispose(true);
      }
    }

    protected override CreateParams CreateParams
    {
      get
      {
        var createParams = base.CreateParams;
        createParams.Style = unchecked((int) 0x82000000);
        createParams.ExStyle = 136;
        GC.KeepAlive(this);
        return createParams;
      }
    }

    protected override void OnPaintBackground(PaintEventArgs e)
    {
      var bounds = this.Bounds;
      e.Graphics.FillRectangle(Brushes.Aqua, bounds);
      GC.KeepAlive(this);
    }

    protected override void OnCreateControl()
    {
      // Selectable is turned off before base creation finishes, so the popup is not a focus
      // target.
      this.SetStyle(ControlStyles.Selectable, false);
      base.OnCreateControl();
    }

    public void CompleteSelection()
    {
      this.OnPopupClose(new EventArgs());
    }
  }
}
