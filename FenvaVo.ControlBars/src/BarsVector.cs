/*
 * Two non-generic comparers order dock rows by RowIndex and toolbars by their left X position,
 * ascending. DockParams carries a toolbar together with the edge and row chosen for docking it.
 */
using System.Collections;

public class DORVANEXRowComparer : IComparer
{
	public virtual int Compare(object row1, object row2) 
	{
		FenvaVo.ControlBars.DockBarRow r1 = row1 as FenvaVo.ControlBars.DockBarRow;
		FenvaVo.ControlBars.DockBarRow r2 = row2 as FenvaVo.ControlBars.DockBarRow;

		// An argument that is not a DockBarRow makes the cast yield null, so reading RowIndex
		// throws.
		int i1 = r1.RowIndex;
		int i2 = r2.RowIndex;

		if (i1 == i2) 
		{
			return 0;
		}

		if (i1 < i2) 
		{
			return -1;
		}
		return 1;
	}
}

public class DORVANEXBarsOffsetComparer : IComparer
{
	public virtual int Compare(object bar1, object bar2) 
	{
		FenvaVo.ControlBars.Toolbar bar = bar1 as FenvaVo.ControlBars.Toolbar;
		FenvaVo.ControlBars.Toolbar bar3 = bar2 as FenvaVo.ControlBars.Toolbar;

		// Only X counts, so bars at the same X but different Y compare equal.
		int i1 = bar.Location.X;
		int i2 = bar3.Location.X;

		if (i1 == i2) 
		{
			return 0;
		}

		if (i1 < i2) 
		{
			return -1;
		}
		return 1;
	}
}

public class DockParams 
{
	public FenvaVo.ControlBars.Toolbar bar;
	public FenvaVo.Shared.DockEdge edge; // result edge
	public int dockRow; // result row

	public DockParams()
	{
		// The defaults are no bar, the top edge and row 0.
		bar = null;
		edge = FenvaVo.Shared.DockEdge.Top;
		dockRow = 0;
	}
}
