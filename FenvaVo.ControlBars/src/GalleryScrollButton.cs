/*
 * Paints the gallery scroll button by copying its pressed, highlighted, enabled and image state
 * into one draw definition for the shared visual manager.
 */
namespace FenvaVo.ControlBars
{
    public class GalleryScrollButton : Controls.Shared.CommandButton
    {
        // Public methods
        public override void OnDraw(System.Drawing.Graphics graphics, System.Drawing.Rectangle rect)
        {
            FenvaVo.Visualization.DrawButtonDef drawButtonDef = new FenvaVo.Visualization.DrawButtonDef(graphics, this.Bounds, this);
            drawButtonDef.Pressed = this.Pressed;
            drawButtonDef.Highlighted = this.Highlighted;
            drawButtonDef.IsDisabled = !this.Enabled;
            drawButtonDef.ImageID = base.InternalImageID;
            FenvaVo.Visualization.VisualManager visualManager = FenvaVo.Visualization.VisualManager.GetInstance();
            visualManager.OnDrawGalleryScrollButton(drawButtonDef);
            // The same definition goes to a second call that draws the internal image after the
            // button itself.
            visualManager.OnDrawGalleryInternalImageScrollButton(drawButtonDef);
            // Keeps this control reachable until both draw calls have returned.
            System.GC.KeepAlive(this);
        }
    }
}
