/*
 * A ribbon option button whose collapse state is capped at Text, because Image is turned into Text
 * on every set. It draws itself through VisualManager's option-button colour unless it is on a
 * QuickAccessToolbar or has no parent. Its key tip is centred horizontally on the button and
 * starts at the button's vertical middle.
 */
using System;
using FenvaVo.Shared;

namespace FenvaVo.ControlBars.Ribbon
{
    public class RibbonOptionButton : ToolbarMenuButton
    {

        public RibbonOptionButton()
            : base()
        {
            try
            {
                // Assigning through the overriding property applies the Image-to-Text mapping from
                // the start.
                this.MaxAllowedCollapseState = ToolbarButtonCollapseState.Text;
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public override ToolbarButtonCollapseState MaxAllowedCollapseState
        {
            get
            {
                return base.MaxAllowedCollapseState;
            }
            set
            {
                // Image is replaced by Text; every other value is stored as given. For example,
                // setting Image stores Text, and reading it back returns Text.
                if (value == ToolbarButtonCollapseState.Image)
                    value = ToolbarButtonCollapseState.Text;

                base.MaxAllowedCollapseState = value;
            }
        }

        public override void OnDraw(System.Drawing.Graphics graphics, System.Drawing.Rectangle rect)
        {
            if (this.Visible && !Hidden)
            {
                // Without a parent bar, or on a QuickAccessToolbar, the ordinary base drawing is
                // used instead of the ribbon style.
                if (ParentCommandBar == null || typeof(QuickAccessToolbar).IsInstanceOfType(ParentCommandBar))
                {
                    base.OnDraw(graphics, rect);
                    return;
                }

                FenvaVo.Visualization.DrawButtonDef drawButtonDef = new FenvaVo.Visualization.DrawButtonDef(graphics, rect, this);
                drawButtonDef.Highlighted = Highlighted;
                // In design mode the highlight is forced off, so the designer surface never shows
                // a hover state.
                if (DesignMode)
                    drawButtonDef.Highlighted = false;
                drawButtonDef.IsDisabled = Enabled == false ? true : false;
                // VisualManager returns the colour as an object, which is cast to Color and used
                // to paint the interior.
                System.Drawing.Color onDrawColor = (System.Drawing.Color)
                    FenvaVo.Visualization.VisualManager.GetInstance().
                        OnDrawRibbonOptionButton(drawButtonDef);

                this.OnDrawInterior(graphics, rect, onDrawColor);
            }
        }
        public override System.Drawing.Size OnCalculateSize(System.Drawing.Size sizeDefault)
        {
            return base.OnCalculateSize(sizeDefault);
        }

        public override System.Drawing.Rectangle GetKeyTipRect(System.Drawing.Size keyTipPanelSize)
        {
            System.Drawing.Rectangle rectFrom = this.Bounds;
            System.Drawing.Rectangle rectTo = rectFrom;
            rectTo.Size = keyTipPanelSize;
            int width = rectFrom.Width;
            int propertyWidth = rectTo.Width;
            // Example: with Bounds X 100 and width 60, and a key tip width of 20, X = 100 + (60 -
            // 20) / 2 = 120. With Y 10 and height 40, Y = 10 + 20 = 30.
            rectTo.X = rectFrom.X + ((width - propertyWidth) / 2);
            int height = rectFrom.Height;
            rectTo.Y = rectFrom.Y + height/2;
            // The rectangle is converted to screen coordinates through ParentCommandBar, which
            // must be set when this is called.
            System.Drawing.Rectangle point = this.ParentCommandBar.RectangleToScreen(rectTo);
            GC.KeepAlive(this);
            return point;
        }

		protected override void Dispose([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				base.Dispose(true);
			}
			else
			{
				base.Dispose(false);
			}
		}

    }
}
