/*
 * Draws and drives a small scroll button that sits on an OutlookBarPane and shows an up or down
 * arrow. Painting asks a VisualManager to fill the face, using either the global manager or a
 * temporary one for the pane's VisualStyle. It then adds a sunken or raised 3D border and centers
 * the arrow image. Mouse handlers keep a highlighted flag while the pointer is over the button and
 * a pressed flag while the left button is held, repainting on changes. A release inside the button
 * goes through OnClick, which raises this class's own Click event.
 */
using FenvaVo.Shared;
using FenvaVo.Visualization;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace FenvaVo.Controls.OutlookBar
{
    /// <summary>
    /// Hidden from the toolbox and the designer, so instances are created only by code.
    /// </summary>
    [DesignTimeVisible(false),
     ToolboxItem(false)]
    public class OutlookScrollButton : Control
    {
        private bool m_highlighted;
        private bool m_pressed;
        private bool m_isUpButton;

        /// <summary>
        /// Hides Control.Click. It is raised only through OnRaiseClick, and OnClick never calls the
        /// base, so handlers attached to the base event through a Control reference are not called.
        /// </summary>
        public new event EventHandler Click;

        protected void OnRaiseClick(object sender, EventArgs e)
        {
            EventHandler handler = Click;
            if (handler != null)
                handler(sender, e);
        }

        /// <summary>
        /// The arrow points up until UpButton is set to false. If the body throws, bDispose is
        /// still true and the finally block disposes the control.
        /// </summary>
        public OutlookScrollButton()
            : base()
        {
            bool bDispose = true;
            try
            {
                m_isUpButton = true;

                bDispose = false;
            }
            finally
            {
                if (bDispose)
                    Dispose(true);
            }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
        }
        /// <summary>
        /// Draws nothing unless the parent is an OutlookBarPane. The global manager is used unless
        /// the pane opts out or none exists. A temporary manager is created when the pane's style
        /// differs from the current one or no global manager exists, so an opted-out pane with a
        /// matching style still uses the global one.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            OutlookBarPane pane = Parent as OutlookBarPane;
            if (pane != null)
            {
                VisualManager visManager = VisualManager.GetInstance();
                if (pane.UseGlobalVisualManager == false || visManager == null)
                {
                    if (VisualManager.CurrentVisualStyle != pane.VisualStyle || visManager == null)
                    {
                        visManager = VisualManager.CreateTemporary(pane.VisualStyle);
                    }
                }
                Rectangle rect = this.ClientRectangle;
                DrawButtonDef def = new DrawButtonDef(e.Graphics, rect, this);
                def.Pressed = m_pressed;
                def.Highlighted = m_highlighted;

                visManager.OnFillOutlookPageButton(def);

                if (m_pressed)
                {
                    Rectangle rect2 = this.ClientRectangle;
                    ControlPaint.DrawBorder3D(e.Graphics, rect2, Border3DStyle.Sunken);
                }
                else
                {
                    Rectangle rect3 = this.ClientRectangle;
                    ControlPaint.DrawBorder3D(e.Graphics, rect3, Border3DStyle.Raised);
                }

                Size imageSize = InternalImages.GetSize(true);

                Rectangle rect4 = this.ClientRectangle;
                Rectangle rect5 = this.ClientRectangle;
                Rectangle rect6 = this.ClientRectangle;
                Rectangle rect7 = this.ClientRectangle;
                // Centers the arrow: a 20x16 client area with an 8x4 image gives an offset of (6,
                // 6), and integer division rounds an odd remainder down.
                int y = (rect5.Height - imageSize.Height) / 2;
                int x = (rect7.Width - imageSize.Width) / 2;
                Point point3 = new Point(rect6.Left + x, rect4.Top + y);

                // Dark themes get the white arrow so that it stays visible.
                IMAGE_STATE status = IMAGE_STATE.ImageBlack;
                if (visManager.IsDarkTheme())
                    status = IMAGE_STATE.ImageWhite;

                if (m_isUpButton)
                    InternalImages.Draw(e.Graphics, IMAGES_IDS.IDB_OUTLOOKBAR_ARROW_UP, point3, status, true);
                else
                    InternalImages.Draw(e.Graphics, IMAGES_IDS.IDB_OUTLOOKBAR_ARROW_DOWN, point3, status, true);

                GC.KeepAlive(this);
            }
        }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // don't to paint background because we have custom backgrounds (flat/3d)
        }
        /// <summary>
        /// Fills only the face, into a rectangle the caller passes, with the same manager choice as
        /// OnPaint.
        /// </summary>
        public virtual void OnFillBackground(Graphics graphics, Rectangle rectClient)
        {
            OutlookBarPane pane = Parent as OutlookBarPane;
            if (pane != null)
            {
                VisualManager visManager = VisualManager.GetInstance();
                if (pane.UseGlobalVisualManager == false || visManager == null)
                {
                    if (VisualManager.CurrentVisualStyle != pane.VisualStyle || visManager == null)
                    {
                        visManager = VisualManager.CreateTemporary(pane.VisualStyle);
                    }
                }

                DrawButtonDef def = new DrawButtonDef(graphics, rectClient, this);
                def.Pressed = m_pressed;
                def.Highlighted = m_highlighted;

                visManager.OnFillOutlookPageButton(def);

                GC.KeepAlive(this);
            }
        }
        /// <summary>
        /// Border counterpart of OnFillBackground; it draws through OnDrawOutlookPageButtonBorder
        /// rather than the 3D border that OnPaint uses.
        /// </summary>
        public virtual void OnDrawBorder(Graphics graphics, Rectangle rectClient)
        {
            OutlookBarPane pane = Parent as OutlookBarPane;
            if (pane != null)
            {
                VisualManager visManager = VisualManager.GetInstance();
                if (pane.UseGlobalVisualManager == false || visManager == null)
                {
                    if (VisualManager.CurrentVisualStyle != pane.VisualStyle || visManager == null)
                    {
                        visManager = VisualManager.CreateTemporary(pane.VisualStyle);
                    }
                }

                DrawButtonDef def = new DrawButtonDef(graphics, rectClient, this);
                def.Pressed = m_pressed;
                def.Highlighted = m_highlighted;

                visManager.OnDrawOutlookPageButtonBorder(def);

                GC.KeepAlive(this);
            }
        }

        #region User Properties
        public bool Pressed
        {
            get { return m_pressed; }
        }

        public bool Highlighted
        {
            get { return m_highlighted; }
        }

        public bool UpButton
        {
            get { return m_isUpButton; }
            set
            {
                m_isUpButton = value;
            }
        }
        #endregion////User Properties

        #region Handlers
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            m_highlighted = true;
            Refresh();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            m_highlighted = false;
            Refresh();
        }
        /// <summary>
        /// While the mouse is captured, pressed follows whether the pointer is inside, so dragging
        /// off and back toggles it.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (Capture)
            {
                Point point = new Point(e.X, e.Y);
                Rectangle rect = this.ClientRectangle;
                m_pressed = rect.Contains(point);
            }

            GC.KeepAlive(this);
        }
        /// <summary>
        /// Only the left button captures the mouse, so later moves and the release reach this
        /// control even outside its bounds.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                Capture = true;
                m_pressed = true;
                Refresh();
            }
        }
        /// <summary>
        /// The button is redrawn released before the hit test. Click is raised only if the release
        /// point is still inside, so dragging off cancels the click.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left)
            {
                Capture = false;
                m_pressed = false;
                Refresh();

                Point point = new Point(e.X, e.Y);
                Rectangle rect = this.ClientRectangle;
                if (rect.Contains(point))
                {
                    EventArgs args = new EventArgs();
                    OnClick(args);
                }
            }
        }
        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            Refresh();
        }
        /// <summary>
        /// Clears pressed if it is still set, then raises Click with this button as the sender;
        /// PerformClick takes the same path.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if (this.Pressed == true)
            {
                m_pressed = false;
                this.Refresh();
            }

            OnRaiseClick(this, e);
        }
        #endregion////Handlers

        public void PerformClick()
        {
            OnClick(EventArgs.Empty);
        }
    }
}
