/*
 * Orders GridColumn objects by ascending Width, equal widths comparing as 0; other argument types
 * fail the cast.
 */
using System;
using System.Collections;

namespace FenvaVo.Controls.Grid
{
	internal class ColumnWidthComparer : IComparer 
	{
		public virtual int Compare(Object x, Object y) 
		{
			GridColumn c1 = (GridColumn) x;
			GridColumn c2 = (GridColumn) y;
			if (c1.Width == c2.Width)
				return 0;

			if (c1.Width < c2.Width)
				return -1;

			return 1;
		}
	}	
}
