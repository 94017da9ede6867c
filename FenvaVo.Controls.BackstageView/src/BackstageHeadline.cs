using System.Drawing;
using System.Windows.Forms;

using FenvaVo.Visualization;

namespace FenvaVo.Controls.BackstageView
{
	/// <summary>
	/// Caption label at the top of a backstage pane; its text colour and background come from the
	/// current VisualManager.
	/// </summary>
	public class BackstageHeadline : Label
	{
		public BackstageHeadline()
		{
			ForeColor = VisualManager.GetInstance().GetBackstageHeadlineTextColor();
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			VisualManager.GetInstance().OnFillBackstageHeadlineBackground(new VisualizationDefBase(e.Graphics, ClientRectangle, this));
		}
	}
}
