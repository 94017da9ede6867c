/*
 * Represents one text-only entry of an OutlookMenuBar, which measures its caption for layout and
 * fills its background through the shared VisualManager. OutlookMenuItemsCollection sets its
 * ParentCommandBar when it is inserted. Measuring needs that bar, so an item with no bar measures
 * as 0 by 0.
 */
namespace FenvaVo.Controls.OutlookBar
{
    #region Using Directives

    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Drawing.Design;

    using FenvaVo.Controls.Shared;
    using FenvaVo.Shared;

    using FenvaVo.Visualization;

    #endregion // Using directives.

    [System.ComponentModel.DesignTimeVisible(false)]
    [System.ComponentModel.ToolboxItem(false)]
    public class OutlookMenuItem : FenvaVo.Controls.Shared.CommandButton
    {
        #region OutlookMenuItem Class Members


        // Constructors / Destructors


        public OutlookMenuItem()
        {
            // Switches the button to its text-only visual state; if that throws, the finally
            // disposes the base.
            var succeeded = false;
            try
            {
                this.VisualState = FenvaVo.Controls.Shared.CommandButtonVisualState.Text;
                succeeded = true;
            }
            finally
            {
                if (!succeeded)
                {
                    base.Dispose(true);
                }
            }
        }

        #endregion // OutlookMenuItem members.

        #region OutlookMenuItem interface

        // Properties


        public OutlookMenuBar ParentCommandBar
        {
            // GetTextSize creates its Graphics from this bar, and FillInterior passes the bar to
            // the painter as ButtonParent.
            get { return this.m_parentBar; }
            set { this.m_parentBar = value; }
        }

        #endregion

        /// <summary>
        /// Measures Text in the VisualManager's regular font with a layout width of 32767 pixels,
        /// so ordinary captions measure on one line. With HotkeyPrefix.Show, an ampersand marks the
        /// next character as a hotkey and is not measured as a character of its own. ToSize
        /// truncates the result. With no parent bar, or with ShowText off, the result is 0 by 0.
        /// </summary>
        public System.Drawing.Size GetTextSize()
        {
            if ((this.ParentCommandBar != null) && this.ShowText)
            {
                System.Drawing.Size sz;

                using (var graphics = this.ParentCommandBar.CreateGraphics())
                {
                    using (var pStr = new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.NoClip))
                    {
                        pStr.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
                        sz = graphics.MeasureString(this.Text, FenvaVo.Visualization.VisualManager.GetInstance().VisualData.FontRegular, 32767, pStr).ToSize();
                    }
                }

                System.GC.KeepAlive(this);
                return sz;
            }

            System.Drawing.Size sizeTotal;
            {
                sizeTotal = new System.Drawing.Size(0, 0);
                System.GC.KeepAlive(this);
                return sizeTotal;
            }
        }

        #region DrawButtonCommon Members


        /// <summary>
        /// bHighlight sets only the descriptor's Highlighted flag. ButtonState follows the item's
        /// own state: Highlighted first, then Pressed or Checked, which both map to Pressed, and
        /// Inactive otherwise. For example, an item that is both checked and highlighted is drawn
        /// as Highlighted.
        /// </summary>
        public virtual void FillInterior(System.Drawing.Graphics graphics, System.Drawing.Rectangle rect, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bHighlight)
        {
            FenvaVo.Shared.ButtonState state;
            FenvaVo.Visualization.DrawButtonDef pDef = new FenvaVo.Visualization.DrawButtonDef(graphics, rect, this);

            pDef.ButtonParent = this.ParentCommandBar;

            pDef.Checked = this.Checked;
            pDef.CustomizeMode = false;
            pDef.Highlighted = bHighlight;
            pDef.IsDisabled = !this.Enabled;
            pDef.IsDroppedDown = false;
            pDef.IsHorizontal = true;
            pDef.Pressed = false;
            pDef.RegularToolbarMode = false;

            state = FenvaVo.Shared.ButtonState.Inactive;

            if (this.Highlighted)
            {
                state = FenvaVo.Shared.ButtonState.Highlighted;
            }
            else if (this.Pressed || this.Checked)
            {
                state = FenvaVo.Shared.ButtonState.Pressed;
            }

            pDef.ButtonState = state;

            FenvaVo.Visualization.VisualManager.GetInstance().OnFillButtonInterior(pDef);
            System.GC.KeepAlive(this);
        }

        #endregion

        // Fields
        protected static int m_nTextMargin = 3;
        private int m_id;
        private OutlookMenuBar m_parentBar;
    }
}
