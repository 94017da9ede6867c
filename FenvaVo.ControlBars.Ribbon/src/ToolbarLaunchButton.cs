using System.Drawing;
using FenvaVo.ControlBars;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars.Ribbon;

/// <summary>
/// New class to draw the Ribbon Launch Button use in the Ribbon Category.
/// </summary>
public class ToolbarLaunchButton : ToolbarButton
{
    /// <summary>
    /// Initializes a new instance of the <see cref="T:FenvaVo.ControlBars.Ribbon.ToolbarLaunchButton" /> class.
    /// </summary>
    public ToolbarLaunchButton()
    {
    }

    private void Cleanup()
    {
    }

    /// <summary>
    /// The method called to draw a standard toolbar button.
    /// You can change the appearance of the standard toolbar button and toolbar drop-down button
    /// by overriding this method.
    /// </summary>
    /// <param name="grph">Source graphics.</param>
    /// <param name="bounds">Drawing rectangle.</param>
    public override void OnDraw(Graphics grph, Rectangle bounds)
    {
        // The ribbon launch look is drawn only inside a category; anywhere else the button draws
        // as an ordinary toolbar button.
        if (ParentCommandBar is CategoryItem)
        {
            DrawButtonDef drawDef = new DrawButtonDef(grph, bounds, this)
            {
                Pressed = Pressed,
                Highlighted = Highlighted
            };
            // In design mode the highlight is cleared so that the hover state does not hide the
            // designer overlay drawn below.
            if (GlobalSettings.DesignMode)
            {
                drawDef.Highlighted = false;
            }
            drawDef.IsDisabled = !Enabled;
            VisualManager.GetInstance().OnDrawRibbonLaunchButton(drawDef);
            // The design overlay is drawn after the launch button so that it appears on top.
            if (GlobalSettings.DesignMode)
            {
                base.OnDrawDesign(grph, bounds);
            }
        }
        else
        {
            base.OnDraw(grph, bounds);
        }
    }

    /// <summary>
    /// Releases the resources used by the button.
    /// </summary>
    /// <param name="disposing"> Dispose managed objects only. </param>
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Cleanup runs before base disposal, and the finally block makes sure base disposal
            // still happens if Cleanup throws.
            try
            {
                Cleanup();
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
}
