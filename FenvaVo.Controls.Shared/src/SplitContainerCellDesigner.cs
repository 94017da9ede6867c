/*
 * Design-time support for a SplitContainerCell: it puts four verbs on the designer's menu and
 * keeps the cell tree in step when cells are deleted. The verbs add child cells through the
 * designer host, move the selection to the parent cell or to the owning SplitContainerEx, and flip
 * the cell's orientation. Each change to structure or orientation is followed by resizing the root
 * cell to the container's client rectangle, adjusting the layout and repainting. The removal
 * handler is hooked up in Initialize and unhooked in Dispose, so it lives exactly as long as the
 * designer.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace FenvaVo.Controls.Shared;
/// <summary>
/// Provides components with a designer for design mode behavior.
/// </summary>
internal class SplitContainerCellDesigner : ComponentDesigner
{
    /// <summary>
    /// Initializes a new instance of the ComponentDesigner class.
    /// </summary>
    public SplitContainerCellDesigner()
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
        (GetService(typeof(IComponentChangeService)) as IComponentChangeService).ComponentRemoved += new ComponentEventHandler(OnComponentRemoved);
        System.GC.KeepAlive(this);
    }
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            IComponentChangeService changeService = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            // Removing a newly built delegate works because delegates with the same target and
            // method compare equal. The null check lets Dispose run when the service is already
            // gone.
            if (changeService != null)
                changeService.ComponentRemoved -= new ComponentEventHandler(OnComponentRemoved);
        }
        base.Dispose(disposing);
    }
    private DesignerVerbCollection m_Verbs = null;
    /// <summary>
    /// Gets the design-time action lists for the associated component.
    /// </summary>
    public override DesignerVerbCollection Verbs
    {
        get
        {
            // A new collection is built on each read. Its four verbs are bound to the public
            // handlers below.
            m_Verbs = new DesignerVerbCollection
    {
        new DesignerVerb("Add Cell", new EventHandler(AddCellHandler)),
        new DesignerVerb("Edit Parent Cell", new EventHandler(EditParentHandler)),
        new DesignerVerb("Change Orientatin", new EventHandler(ChangeOrientatinHandler)),
        new DesignerVerb("Edit Container", new EventHandler(EditContainerHandler))
    };
            System.GC.KeepAlive(this);
            return m_Verbs;
        }
    }
    public void AddCellHandler(object sender, EventArgs e)
    {
        SplitContainerCell pCell = Component as SplitContainerCell;
        if (pCell != null)
        {
            IDesignerHost iHost = GetService(typeof(IDesignerHost)) as IDesignerHost;
            SplitContainerCell pNewCell = iHost.CreateComponent(typeof(SplitContainerCell)) as SplitContainerCell;
            // A cell with no children gets two new ones, so it splits into two panes at once. One
            // with children gets one more, for example 2 becomes 3.
            pCell.CellCollection.Add(pNewCell);
            if (pCell.CellCollection.Count == 1)
            {
                SplitContainerCell pNewCell1 = iHost.CreateComponent(typeof(SplitContainerCell)) as SplitContainerCell;
                pCell.CellCollection.Add(pNewCell1);
            }
            // Layout is recomputed from the root down, because adding a child changes the sizes of
            // its siblings and possibly of cells elsewhere in the tree.
            SplitContainerEx pSplitter = pCell.GetParentContainer();
            Rectangle r = pSplitter.ClientRectangle;
            pSplitter.RootCell.Resize(r);
            pSplitter.RootCell.AdjustLayout();
            pSplitter.Refresh();
        }
        System.GC.KeepAlive(this);
    }
    public void EditParentHandler(object sender, EventArgs e)
    {
        SplitContainerCell pCell = Component as SplitContainerCell;
        if (pCell != null)
        {
            SplitContainerCell pParentCell = pCell.ParentCell;
            ISelectionService iSelect = GetService(typeof(ISelectionService)) as ISelectionService;
            ArrayList al = new ArrayList();
            // The parent cell is selected only if it reports design mode. Otherwise the whole
            // container is selected instead.
            if (pParentCell.IsDesignMode())
            {
                al.Add(pParentCell);
            }
            else
            {
                al.Add(pCell.GetParentContainer());
            }
            iSelect.SetSelectedComponents(al);

            SplitContainerEx pSplitter = pCell.GetParentContainer();
            pSplitter.Refresh();
        }
        System.GC.KeepAlive(this);
    }
    public void EditContainerHandler(object sender, EventArgs e)
    {
        SplitContainerCell pCell = Component as SplitContainerCell;
        if (pCell != null)
        {
            SplitContainerEx pSplitter = pCell.GetParentContainer();
            ISelectionService iSelect = GetService(typeof(ISelectionService)) as ISelectionService;
            ArrayList al = new ArrayList();
            al.Add(pSplitter);
            iSelect.SetSelectedComponents(al);

            pSplitter.Refresh();
        }
        System.GC.KeepAlive(this);
    }
    public void ChangeOrientatinHandler(object sender, EventArgs e)
    {
        SplitContainerCell pCell = Component as SplitContainerCell;
        if (pCell != null)
        {
            // The two orientations are toggled: Horizontal becomes Vertical, and anything else
            // becomes Horizontal.
            if (pCell.Orientation == Orientation.Horizontal)
            {
                pCell.Orientation = Orientation.Vertical;
            }       
            else
            {
                pCell.Orientation = Orientation.Horizontal;
            }
            SplitContainerEx pSplitter = pCell.GetParentContainer();
            Rectangle r = pSplitter.ClientRectangle;
            pSplitter.RootCell.Resize(r);
            pSplitter.RootCell.AdjustLayout();
            pSplitter.Refresh();

        }
        System.GC.KeepAlive(this);
    } 
    public void OnComponentRemoved(object sender, ComponentEventArgs e)
    {
        SplitContainerCell pCell = e.Component as SplitContainerCell;
        // Only a cell still listed in its parent's collection is removed. A repeated event, or one
        // for a cell already detached, does nothing.
        if (pCell != null &&  pCell.ParentCell != null && pCell.ParentCell.CellCollection.Contains(pCell))
        {
            pCell.ParentCell.CellCollection.Remove(pCell);
            SplitContainerEx pSplitter = pCell.GetParentContainer();
            // The container is looked up after the cell is detached. Layout is adjusted without a
            // Resize because the client rectangle has not changed.
            if (pSplitter != null)
            {
                pSplitter.RootCell.AdjustLayout();
                pSplitter.Refresh();
            }
        }
        System.GC.KeepAlive(this);
    }
    #endregion
}
