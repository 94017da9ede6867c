/*
 * Designer for PanelEx that removes move and resize handles when the panel sits inside a parent
 * whose type is named DockingPane.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design; 

namespace FenvaVo.Controls.Shared
{
	public class PanelExDesigner : System.Windows.Forms.Design.ParentControlDesigner 
	{

        public PanelExDesigner() 
        {
        }

        public override SelectionRules SelectionRules 
        {
            get 
            {
				// Only the simple type name is compared, so a DockingPane class in any namespace
				// matches; Visible alone gives no move or resize handles.
				if(( Control as PanelEx).Parent != null && (Control as PanelEx).Parent.GetType().Name =="DockingPane")
				{
					GC.KeepAlive(this);
					return SelectionRules.Visible;
				}
				else
				{
					return base.SelectionRules;
				}
			}
		}		
	}
}
