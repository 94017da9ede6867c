/*
 * Defines a CommandButton that fills its whole rectangle with a solid colour showing its state,
 * and keeps a TrackThumb flag that this code only stores.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
namespace FenvaVo.Controls.Shared;

public class TrackBarButton : CommandButton
{
    // Fields
    private bool m_trackThumb;

    // Methods
    public TrackBarButton()
    {
    }

    private void ReleaseResources()
    {
    }

    public bool TrackThumb
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return this.m_trackThumb;
        }

        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            this.m_trackThumb = value;
        }
    }

    public override void OnDraw(Graphics graphics, Rectangle rect)
    {
        Color red = new Color();
        // Pressed is checked after Highlighted, so a button both pressed and highlighted is green,
        // and one neither is red.
        if (this.Highlighted)
        {
            red = Color.Blue;
        }
        if (this.Pressed)
        {
            red = Color.Green;
        }
        if (!this.Highlighted && !this.Pressed)
        {
            red = Color.Red;
        }
        using (SolidBrush solidBrush = new SolidBrush(red))
        {
            graphics.FillRectangle(solidBrush, rect);
        }
        GC.KeepAlive(this);
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            // ReleaseResources runs first, and the finally makes base disposal happen even if it
            // throws.
            try
            {
                this.ReleaseResources();
            }
            finally
            {
                base.Dispose(disposing);
            }
            return;
        }
        base.Dispose(disposing);
    }
}
