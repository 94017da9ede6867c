/*
 * Marks a tab item as a page so the collection editor can offer it; it adds no behaviour beyond
 * BackstageTabItem.
 */
using System.Windows.Forms;
using System.Media;
using System.Drawing.Design;
using System.Drawing.Drawing2D;


using FenvaVo.Controls.Shared;
using FenvaVo.Visualization;
using FenvaVo.ControlBars;
using FenvaVo.ControlBars.Design;



using System.ComponentModel.Design.Serialization;

namespace FenvaVo.Controls.BackstageView
{
	public class BackstageTabItemPage : BackstageTabItem
	{
		public BackstageTabItemPage():base()
		{
		}
	}
}
