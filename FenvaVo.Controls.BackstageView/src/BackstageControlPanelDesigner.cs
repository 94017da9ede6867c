/*
 * Design-time support for the backstage panel: it can host child controls, while
 * SelectionRules.None blocks moving or resizing it.
 */
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;

namespace FenvaVo.Controls.BackstageView
{
	public class BackstageControlPanelDesigner : ParentControlDesigner
	{
		public BackstageControlPanelDesigner()
			: base()
		{
		}

		public override SelectionRules SelectionRules
		{
			get
			{
				return SelectionRules.None;
			}
		}
	}
}
