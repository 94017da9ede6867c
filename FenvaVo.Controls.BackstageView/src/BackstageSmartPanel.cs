/*
 * Lays out BackstageMiniPanel controls in one vertical stack across the client width, each sized
 * to its own fixed height. A right-docked vertical scroll bar shows only when the stack is taller
 * than the client area. Changes to Items reparent or remove panels and rerun the layout. Scroll
 * events shift every panel up by the scroll offset, and a resize returns to the top before laying
 * out again. Background and text colours come from the VisualManager when the control is created,
 * and again on each global visual-manager change until Dispose unsubscribes.
 */
using System;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;

using FenvaVo.Shared;
using FenvaVo.Shared.Localization;
using FenvaVo.Visualization;
using FenvaVo.ControlBars;
using FenvaVo.ControlBars.Design;


namespace FenvaVo.Controls.BackstageView
{
    [Designer(typeof(BackstageSmartPanelDesigner))]
    [ToolboxBitmap(typeof(BackstageSmartPanel))]
    [Description("Provides container for BackstageMiniPanels controls.")]
    public class BackstageSmartPanel : Panel
    {
        private CollectionWithEvents m_items;

        private System.Windows.Forms.VScrollBar m_vScrollBar;
        private int m_nVertScrollOffset;
        private int m_nVertScrollTotal;
        private int m_nVertScrollPage;
        /// <summary>
        /// The scroll bar's natural width, saved in Init so that AdjustLayout can restore it when
        /// scrolling is needed.
        /// </summary>
        private int m_nVScrolWidth;
        private int m_nRowHeight;
        /// <summary>
        /// Pixels by which the stack is scrolled up, taken directly from the scroll bar value.
        /// </summary>
        private int ScrollOffset;
        private int m_totalHeight;
        /// <summary>
        /// How far the content height exceeded the client height at the last layout; a non-zero
        /// value means scrolling was active.
        /// </summary>
        private int ScrollMaxOffset;

        public BackstageSmartPanel():base()
        {
            // If Init throws, the finally block disposes the half-built panel before the exception
            // propagates. This also removes any global notifier subscription already made.
            bool bSucceeded = false;
            try
            {
                Init();
                bSucceeded = true;
            }
            finally
            {
                if (bSucceeded == false)
                    this.Dispose(true);
            }
        }
        public void Init()
        {
            m_nVertScrollOffset = 0;
            m_nVertScrollTotal = 0;
            m_nVertScrollPage = 0;
            m_nVScrolWidth = 0;
            m_nRowHeight = 30;
            ScrollOffset = 0;
            m_totalHeight = 0;
            ScrollMaxOffset = 0;
            m_vScrollBar = new System.Windows.Forms.VScrollBar();

            this.Controls.Add(m_vScrollBar);
            m_vScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
            m_vScrollBar.Visible = true;
            m_vScrollBar.Scroll += new ScrollEventHandler(this.OnVScroll);
            m_nVScrolWidth = m_vScrollBar.Width;
            // Width 0 hides the bar while it stays Visible; m_nVScrolWidth keeps the real width
            // for AdjustLayout.
            m_vScrollBar.Width = 0;

            // One arrow click scrolls by one 30-pixel row.
            m_vScrollBar.SmallChange = m_nRowHeight;


            m_items = new CollectionWithEvents();
            m_items.CollectionChanged += new CollectionChangedHandler(this.OnItemsCollectionChanged);


            // This subscribes to a global notifier, which keeps a reference to this panel until
            // Dispose unsubscribes it.
            GlobalNotifier.GetInstance().VisualManagerChanged += new System.EventHandler(this.OnVisualManagerChanged);
        }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor(typeof(BackstageMiniPanelsCollectionEditor), typeof(UITypeEditor))]
        public CollectionWithEvents Items
        {
            get
            {
                if (m_items == null)
                    m_items = new CollectionWithEvents();
                return m_items;
            }
        }

        [Browsable(false)]
        public System.Windows.Forms.VScrollBar ScrollBar
        {
            get
            {
                return m_vScrollBar;
            }
        }



        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);
            SetStyle(System.Windows.Forms.ControlStyles.DoubleBuffer, true);

            Color clrBack = VisualManager.GetInstance().GetBackstageSmartPanelBackColor();
            BackColor = clrBack;

            Color clrForeColor = VisualManager.GetInstance().GetBackstageSmartPanelTextColor();
            ForeColor = clrForeColor;

        }


        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Resetting first means a resize always returns the view to the top. Layout then
            // decides whether the new height still needs the bar.
            AdjustScroll();
            AdjustLayout();
        }
        protected void OnVScroll(System.Object sender, ScrollEventArgs e)
        {
            // The value is a pixel offset, because AdjustLayout sets Maximum to the total content
            // height.
            ScrollOffset = e.NewValue;
            AdjustLayout();
        }

        protected void OnItemsCollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
        {
            // Reparenting and removal happen only when the changed element is a mini panel, while
            // the layout and repaint below run for every change.
            if (e.Element != null)
            {
                BackstageMiniPanel panel = e.Element as BackstageMiniPanel;
                if (panel != null)
                {
                    if (e.Action == System.ComponentModel.CollectionChangeAction.Add)
                    {
                        // Setting Parent adds the panel to this control's Controls collection.
                        panel.Parent = this;
                    }
                    else if (e.Action == System.ComponentModel.CollectionChangeAction.Remove)
                    {
                        this.Controls.Remove(panel);
                    }
                    else if (e.Action == System.ComponentModel.CollectionChangeAction.Refresh)
                    {
                        // Refresh reattaches every item, not just e.Element.
                        for (int i = 0; i < m_items.Count; i++)
                        {
                            (m_items[i] as BackstageMiniPanel).Parent = this;
                        }
                    }
                }
            }

            AdjustLayout();
            Refresh();
        }
        protected void OnVisualManagerChanged(object sender, EventArgs e)
        {
            Color clrBack = VisualManager.GetInstance().GetBackstageSmartPanelBackColor();
            BackColor = clrBack;

            Color clrForeColor = VisualManager.GetInstance().GetBackstageSmartPanelTextColor();
            ForeColor = clrForeColor;

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                GlobalNotifier.GetInstance().VisualManagerChanged -= new System.EventHandler(this.OnVisualManagerChanged);
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sums CalcFixedHeight over all items without moving or resizing any panel; for example,
        /// heights 100, 150 and 80 return 330.
        /// </summary>
        public int AdjustLayout(bool heightOnly)
        {
            int result = 0;


            {
                int i = 0;
                while (i < m_items.Count)
                {
                    result = ((BackstageMiniPanel)m_items[i]).CalcFixedHeight() + result;
                    i++;
                }
            }

            return result;

        }
        /// <summary>
        /// For example, take panels 100, 150 and 80 pixels tall with a client height of 200. They
        /// are placed at y = 0, 100 and 250 minus ScrollOffset, for a total of 330. Since 330
        /// exceeds 200, the bar gets Maximum 330 and LargeChange 200, and ScrollMaxOffset becomes
        /// 130.
        /// </summary>
        public void AdjustLayout()
        {
            Point point = new Point(0, 0);
            point.Y = (point.Y - ScrollOffset);
            m_totalHeight = 0;
            int i = 0;
            if (0 < m_items.Count)
            {
                do
                {
                    BackstageMiniPanel panel = (BackstageMiniPanel)m_items[i];
                    panel.Location = point;
                    panel.Width = this.ClientRectangle.Width;
                    int num2 = panel.CalcFixedHeight();
                    panel.Height = num2;
                    point.Y = point.Y + num2;
                    m_totalHeight = m_totalHeight + num2;
                    i++;
                }
                while (i < m_items.Count);
            }

            m_vScrollBar.Minimum = 0;

            if (this.m_totalHeight > this.ClientRectangle.Height)
            {
                m_vScrollBar.Enabled = true;
                m_vScrollBar.Width = m_nVScrolWidth;
                m_vScrollBar.Maximum = m_totalHeight;
                // Math.Max keeps LargeChange at least 1 when the client area has zero height.
                m_vScrollBar.LargeChange = Math.Max(1, this.ClientRectangle.Height);
                // 滚动掉总的高度和矩形区域的高度
                ScrollMaxOffset = m_totalHeight - this.ClientRectangle.Height;
            }
            else
            {
                m_vScrollBar.Width = 0;
                m_vScrollBar.Maximum = 0;
                m_vScrollBar.Enabled = false;
                // If content used to overflow and now fits, the offsets return to zero and layout
                // runs once more, so panels scrolled above the top come back. The second call sees
                // ScrollMaxOffset as 0 and does not recurse again.
                if (ScrollMaxOffset != 0)
                {
                    ScrollMaxOffset = 0;
                    ScrollOffset = 0;
                    AdjustLayout();
                }
            }
        }


        public void AdjustScroll()
        {
            // Resets only the bar and the offsets, not panel positions, so AdjustLayout must
            // follow, as it does in OnSizeChanged.
            m_vScrollBar.Value = 0;
            ScrollMaxOffset = 0;
            ScrollOffset = 0;
        }

        public void AddMiniPanel(BackstageMiniPanel panel)
        {
            // The panel goes into Items and gets its Parent set here directly, then the relayout
            // places it at the bottom of the stack.
            m_items.Add(panel);
            panel.Parent = this;
            AdjustLayout();
        }
    }
}
