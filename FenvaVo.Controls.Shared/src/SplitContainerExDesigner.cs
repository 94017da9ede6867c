/*
 * Design-time support for the SplitContainerEx control itself. On Initialize it sets the shared
 * design-mode flag and makes the control call EndInit when the host is activated or finishes
 * loading. It intercepts left-button and mouse-move messages so a click selects the cell under the
 * cursor or, on a splitter, the whole container. It offers verbs to add cells to the root and to
 * toggle the root's orientation. It also hides from the property grid the same ten appearance
 * properties that SplitContainerExSerializer strips from generated code.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using FenvaVo.Shared;

namespace FenvaVo.Controls.Shared;
/// <summary>
/// Provides components with a designer for design mode behavior.
/// </summary>
internal class SplitContainerExDesigner : ParentControlDesigner
{
    /// <summary>
    /// These are the standard Win32 message identifiers for mouse move, left button down and left
    /// button up.
    /// </summary>
    private const int WM_MOUSEMOVE = 0x0200;
    private const int WM_LBUTTONDOWN = 0x0201;
    private const int WM_LBUTTONUP = 0x0202;

    /// <summary>
    /// Initializes a new instance of the ComponentDesigner class.
    /// </summary>
    public SplitContainerExDesigner()
    {
    }
    #region ComponentDesigner Members
    /// <summary>
    /// Initializes the designer with the specified component.
    /// </summary>
    /// <param name="iComponent">Component which to attach to the designer. </param>
    public override void Initialize(IComponent iComponent)
    {
        base.Initialize(iComponent);
        // The flag is set before the host events are hooked, so it is already true when EndInit
        // first runs.
        GlobalSettings.DesignMode = true;
        IDesignerHost iHost = GetService(typeof(IDesignerHost)) as IDesignerHost;
        // EndInit is called both on activation and on load completion, so it can run more than
        // once per designer session.
        iHost.Activated += new EventHandler(OnActivateHost);
        iHost.LoadComplete += new EventHandler(OnLoadComplete);
        System.GC.KeepAlive(this);
    }
    protected override void WndProc(ref Message m)
    {
        SplitContainerEx pSplitter = this.Control as SplitContainerEx;
        // While the root has no child cells there is nothing to hit-test, so every message gets
        // the base designer's default handling.
        if (pSplitter.RootCell != null && pSplitter.RootCell.CellCollection.Count == 0)
        {
            System.GC.KeepAlive(this);
            base.WndProc(ref m);
            return;
        }
        short nX, nY;
        if (m.Msg == WM_LBUTTONDOWN)
        {
            // LParam holds x in its low word and y in its high word. The casts to short keep the
            // sign for points left of or above the client area. For example, 0x00320014 gives x=20
            // and y=50.
            IntPtr lp = m.LParam;
            nX = (short)lp.ToInt32();
            lp = m.LParam;
            nY = (short)(lp.ToInt32() >> 16);
            // The 20-pixel square at the client origin covers x and y from 0 to 19, since the
            // right and bottom edges are excluded. Messages inside it go to the base designer with
            // a SizeAll cursor.
            Rectangle rAdvTabSwitch = new Rectangle(0, 0, 20, 20);
            if (rAdvTabSwitch.Contains(new Point(nX, nY)))
            {
                pSplitter.Cursor = Cursors.SizeAll;
                System.GC.KeepAlive(this);
                base.WndProc(ref m);
                return;
            }

            ISelectionService iSelect = GetService(typeof(ISelectionService)) as ISelectionService;
            // HitTest takes the kind by ref and reports whether the point fell on a cell body or
            // on a splitter.
            SplitContainerHitTest nHitTest = SplitContainerHitTest.Cell;
            SplitContainerCell pCell = pSplitter.RootCell.HitTest(new Point(nX, nY), ref nHitTest);
            // A cell body selects the cell only if it reports design mode. A splitter selects the
            // container. Any other hit leaves the selection unchanged.
            if (pCell != null && nHitTest == SplitContainerHitTest.Cell && pCell.IsDesignMode())
            {
                ArrayList al = new ArrayList();
                al.Add(pCell);
                iSelect.SetSelectedComponents(al);
            }
            else if (nHitTest == SplitContainerHitTest.Splitter)
            {
                ArrayList al = new ArrayList();
                al.Add(pSplitter);
                iSelect.SetSelectedComponents(al);
            }
            pSplitter.Refresh();
            System.GC.KeepAlive(this);
            // DefWndProc passes the click to the control's own window procedure instead of the
            // parent designer's mouse handling. The selection set above therefore stands.
            this.DefWndProc(ref m);
        }
        else if (m.Msg == WM_LBUTTONUP)
        {
            IntPtr lp = m.LParam;
            nX = (short)lp.ToInt32();
            lp = m.LParam;
            nY = (short)(lp.ToInt32() >> 16);
            Rectangle rAdvTabSwitch = new Rectangle(0, 0, 20, 20);
            if (rAdvTabSwitch.Contains(new Point(nX, nY)))
            {
                pSplitter.Cursor = Cursors.SizeAll;
                System.GC.KeepAlive(this);
                base.WndProc(ref m);
                return;
            }
            // Outside the corner square, button-up goes straight to the control, matching the path
            // used for button-down.
            this.DefWndProc(ref m);
        }
        else if (m.Msg == WM_MOUSEMOVE)
        {
            IntPtr lp = m.LParam;
            nX = (short)lp.ToInt32();
            lp = m.LParam;
            nY = (short)(lp.ToInt32() >> 16);
            Rectangle rAdvTabSwitch = new Rectangle(0, 0, 20, 20);
            if (rAdvTabSwitch.Contains(new Point(nX, nY)))
            {
                pSplitter.Cursor = Cursors.SizeAll;
                System.GC.KeepAlive(this);
                base.WndProc(ref m);
                return;
            }
            this.DefWndProc(ref m);
        }
        else
            this.DefWndProc(ref m);
    }

    private DesignerVerbCollection m_Verbs = null;
    /// <summary>
    /// Gets the design-time action lists for the associated component.
    /// </summary>
    public override DesignerVerbCollection Verbs
    {
        get
        {
            // Unlike the cell designer's verbs, these two act on the root cell.
            m_Verbs = new DesignerVerbCollection
    {
        new DesignerVerb("Add Cell", new EventHandler(AddCellHandler)),
        new DesignerVerb("Change Orientation", new EventHandler(ChangeOrientatinHandler))
    };
            System.GC.KeepAlive(this);
            return m_Verbs;
        }
    }
    public override SelectionRules SelectionRules
    {
        get
        {
            // The control can be moved and resized from all four sides.
            return SelectionRules.Moveable | SelectionRules.Visible | SelectionRules.TopSizeable | SelectionRules.BottomSizeable | SelectionRules.LeftSizeable | SelectionRules.RightSizeable;
        }
    }
    public void AddCellHandler(object sender, EventArgs e)
    {
        SplitContainerEx pSplitter = this.Control as SplitContainerEx;
        if (pSplitter != null)
        {
            IDesignerHost iHost = GetService(typeof(IDesignerHost)) as IDesignerHost;
            SplitContainerCell pNewCell = iHost.CreateComponent(typeof(SplitContainerCell)) as SplitContainerCell;
            pSplitter.RootCell.CellCollection.Add(pNewCell);
            // An empty root gets two cells, as in the cell designer, so the first split shows two
            // panes.
            if (pSplitter.RootCell.CellCollection.Count == 1)
            {
                SplitContainerCell pNewCell1 = iHost.CreateComponent(typeof(SplitContainerCell)) as SplitContainerCell;
                pSplitter.RootCell.CellCollection.Add(pNewCell1);
            }
            Rectangle r = pSplitter.ClientRectangle;
            pSplitter.RootCell.Resize(r);
            pSplitter.RootCell.AdjustLayout();
            pSplitter.Refresh();
        }
        System.GC.KeepAlive(this);
    }
    public void ChangeOrientatinHandler(object sender, EventArgs e)
    {
        SplitContainerEx pSplitter = this.Control as SplitContainerEx;
        if (pSplitter != null)
        {
            // The root's orientation is toggled, and the whole tree is then resized and laid out
            // again.
            if (pSplitter.RootCell.Orientation == Orientation.Horizontal)
            {
                pSplitter.RootCell.Orientation = Orientation.Vertical;
            }
            else
            {
                pSplitter.RootCell.Orientation = Orientation.Horizontal;
            }
            Rectangle r = pSplitter.ClientRectangle;
            pSplitter.RootCell.Resize(r);
            pSplitter.RootCell.AdjustLayout();
            pSplitter.Refresh();
        }
        System.GC.KeepAlive(this);
    }
    public void OnActivateHost(object sender, EventArgs e)
    {
        SplitContainerEx pSplitter = this.Control as SplitContainerEx;
        if (pSplitter != null)
        {
            pSplitter.EndInit();
        }
        System.GC.KeepAlive(this);
    }
    public void OnLoadComplete(object sender, EventArgs e)
    {
        SplitContainerEx pSplitter = this.Control as SplitContainerEx;
        if (pSplitter != null)
        {
            pSplitter.EndInit();
        }
        System.GC.KeepAlive(this);
    }
    protected override void PostFilterProperties(IDictionary properties)
    {
        // The names are removed after the base filtering, so they stay hidden even though the base
        // class exposes them.
        base.PostFilterProperties(properties);
        ClearProperty(properties, "BackColor");
        ClearProperty(properties, "BackgroundImage");
        ClearProperty(properties, "BackgroundImageLayout");
        ClearProperty(properties, "Cursor");
        ClearProperty(properties, "Font");
        ClearProperty(properties, "ForeColor");
        ClearProperty(properties, "ImeMode");
        ClearProperty(properties, "RightToLeft");
        ClearProperty(properties, "UseWaitCursor");
        ClearProperty(properties, "AllowDrop");
    }
    protected void ClearProperty(IDictionary properties, string propName)
    {
        // A name that is absent is ignored, so the list can name properties the grid never shows.
        if (properties.Contains(propName))
        {
            properties.Remove(propName);
        }
        System.GC.KeepAlive(this);
    }
    protected override bool GetHitTest(Point point)
    {
        // Hit testing stays the base behaviour. Mouse handling is customised only in WndProc.
        return base.GetHitTest(point);
    }
    #endregion
}
