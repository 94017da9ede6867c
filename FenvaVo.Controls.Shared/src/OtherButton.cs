/*
 * Draws a command button with its caption centred on one line over the base button's rendering, in
 * the regular font shared through the visual manager.
 */
using System;
using System.Drawing;

using FenvaVo.Visualization;

namespace FenvaVo.Controls.Shared
{
    [System.ComponentModel.ToolboxItem(false)]
    public class OtherButton: CommandButton
    {
        #region Constructors
        public OtherButton()
        {
        }
        #endregion

        #region Methods

        public override void OnDraw(Graphics graphics, Rectangle rect)
        {
            // The base drawing comes first so the caption is painted on top of it.
            base.OnDraw(graphics, rect);


            // The body runs once, because the break after drawing ends the loop.
            for (;;)
            {
                using (SolidBrush brush = new SolidBrush(Color.Black))
                {
                    // NoWrap keeps the caption on a single line.
                    using (StringFormat stringFormat = new StringFormat(StringFormatFlags.NoWrap))
                    {
                        stringFormat.LineAlignment = StringAlignment.Center;
                        stringFormat.Alignment = StringAlignment.Center;
                        
                        graphics.DrawString(Text, VisualManager.GetInstance().VisualData.FontRegular, brush, 
                            rect, stringFormat);

                    }
                }
                break;
            }
            // Keeps this instance reachable until drawing has finished.
            GC.KeepAlive(this);
        }
        #endregion
    }
}
