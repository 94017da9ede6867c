using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using FenvaVo.ControlBars;
using FenvaVo.Shared;
using FenvaVo.Shared.Localization;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars.Ribbon
{
	/// <summary>
	/// The button at the right end of the tab row that minimizes the ribbon to its tabs and
	/// expands it again.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class MinimizeRibbonButton : ToolbarButton
	{
		public MinimizeRibbonButton()
		{
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			ToolTipText = LocalizeManager.GetResourceString("ID_RIBBON_MINIMIZE_RIBBON_TXT", culture);
		}

		private RibbonControl Ribbon
		{
			get { return ParentCommandBar as RibbonControl; }
		}

		/// <summary>
		/// The minimize button never appears in the customize list, so GetCommandButtons leaves it
		/// out and it cannot be put on the quick access toolbar.
		/// </summary>
		public override bool CanAddToCustomizeList
		{
			get { return false; }
		}

		public override Size OnCalculateSize(Size sizeDefault)
		{
			// Two pixels less than the ribbon tab height keeps the square inside the tab row; a
			// tab height of 24 gives a 22 x 22 button.
			int side = GlobalVisualSettings.GetRibbonTabHeight(VisualManager.GetInstance().VisualData.GetTextHeight()) - 2;
			return new Size(side, side);
		}

		public override void OnDraw(Graphics grph, Rectangle rect)
		{
			DrawButtonDef def = new DrawButtonDef(grph, rect, this);
			def.Highlighted = Highlighted;
			def.Pressed = Pressed;
			def.IsDisabled = !Enabled;
			VisualManager.GetInstance().OnFillRibbonButton(def);
			// Without a ribbon as its parent, the button draws as if the ribbon were expanded.
			bool minimized = Ribbon != null && Ribbon.Minimized;
			VisualManager.GetInstance().OnDrawRibbonMinimizeButtonImage(new VisualizationDefBase(grph, rect, this), minimized);
			if (!VisualManager.GetInstance().IsRibbonBackstageSupport())
			{
				// Styles without an image of their own get a plain arrow: up to minimize, down
				// to expand.
				Point c = new Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
				Point[] arrow = minimized ?
					new Point[] { new Point(c.X - 4, c.Y - 2), new Point(c.X + 4, c.Y - 2), new Point(c.X, c.Y + 2) } :
					new Point[] { new Point(c.X - 4, c.Y + 2), new Point(c.X + 4, c.Y + 2), new Point(c.X, c.Y - 2) };
				using (SolidBrush brush = new SolidBrush(Enabled ? SystemColors.ControlText : SystemColors.GrayText))
				{
					grph.FillPolygon(brush, arrow);
				}
			}
		}

		public override bool OnMouseUp(MouseEventArgs e)
		{
			RibbonControl ribbon = Ribbon;
			if (ribbon != null && Enabled)
			{
				// The tooltip is set after the toggle, so it always names what the next click will
				// do.
				ribbon.Minimized = !ribbon.Minimized;
				CultureInfo culture = Thread.CurrentThread.CurrentCulture;
				ToolTipText = LocalizeManager.GetResourceString(ribbon.Minimized ? "ID_RIBBON_EXPAND_RIBBON_TXT" : "ID_RIBBON_MINIMIZE_RIBBON_TXT", culture);
				// The click counts as handled only when it toggled the ribbon.
				return true;
			}
			return false;
		}
	}
}
