/*
 * Walks a control tree depth-first, adding a QAT button for each customizable backstage button and
 * letting each customizable menu button's menu add its sub-items to the same list.
 */
using System.Collections;
using System.Windows.Forms;
using FenvaVo.Shared;
using FenvaVo.ControlBars;
using FenvaVo.Visualization;
using FenvaVo.Controls;

namespace FenvaVo.Controls.BackstageView
{
    class Module
    {
		internal static void GetButtons(Control ctrl, ArrayList list)
		{
			for(int i = 0; i < ctrl.Controls.Count; i++)
			{
				Control ctrl1 = ctrl.Controls[i];

				BackstageButton srcBtn = ctrl1 as BackstageButton;
				if(srcBtn != null && srcBtn.CanAddToCustomizeList)
				{
					ToolbarButton btn = srcBtn.CreateQATButton();
					list.Add(btn);
				}

                BackstageMenuButton menuBtn = ctrl1 as BackstageMenuButton;
                if(menuBtn != null && menuBtn.CanAddToCustomizeList)
                {
                    menuBtn.Menu.GetSubItems(list);
                }

				// Recursing into every child, buttons included, finds buttons nested in containers
				// at any depth.
				GetButtons(ctrl1, list);
			}
		}
    }    
}
