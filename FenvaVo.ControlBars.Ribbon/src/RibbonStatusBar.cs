using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.ControlBars;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars.Ribbon
{
	/// <summary>
	/// The status bar of a ribbon form, docked at the bottom of its parent: its panes
	/// (RibbonStatusBarPane) stand left to right, those marked IsExtendedElement at the right end
	/// in the extended area.
	/// </summary>
	[ToolboxItem(false)]
	public class RibbonStatusBar : Toolbar
	{
		/// <summary>Space between the panes and the bar edges.</summary>
		public static int PaneSpacing = 1;

		private Rectangle m_rectExtArea;

		public RibbonStatusBar()
		{
			IsStandAloneMode = true;
			HasCustomizeButton = false;
			CanTrack = false;
			LeftBorder = 0;
			TopBorder = 0;
			RightBorder = 0;
			BottomBorder = 0;
			Dock = DockStyle.Bottom;
			// The height comes from the visual manager's text height, never from the docking
			// parent. For example, a default element height of 18 gives a 22-pixel bar and
			// 20-pixel panes.
			Height = CalcHeight();
		}

		public override bool IsRibbonStatusBar()
		{
			return true;
		}

		private static int CalcHeight()
		{
			return GlobalVisualSettings.GetRibbonStatusBarDefaultElementSize(VisualManager.GetInstance().VisualData.GetTextHeight()).Height + 4;
		}

		/// <summary>
		/// The requested size is ignored, so the bar's size always comes from its own layout.
		/// </summary>
		public override void Stretch(int newSize, bool horz, bool strict)
		{
			AdjustLayout();
		}

		public override void AdjustLayout()
		{
			if (ItemCollection == null)
			{
				return;
			}
			int height = CalcHeight();
			if (Height != height)
			{
				Height = height;
			}
			Size paneSize = new Size(0, height - 2 * PaneSpacing);
			// Events stay off while every pane gets new bounds and Hidden flags, and come back on
			// only after the last pane.
			ItemCollection.DisableEvents = true;
			int left = PaneSpacing;
			int right = ClientSize.Width - PaneSpacing;
			// The extended panes are placed from the right end, the last one rightmost.
			for (int i = ItemCollection.Count - 1; i >= 0; i--)
			{
				RibbonStatusBarPane pane = ItemCollection[i] as RibbonStatusBarPane;
				if (pane == null || !pane.IsExtendedElement || !pane.Visible)
				{
					continue;
				}
				Size size = pane.OnCalculateSize(paneSize);
				right -= size.Width;
				pane.Bounds = new Rectangle(right, PaneSpacing, size.Width, size.Height);
				pane.Hidden = false;
				right -= PaneSpacing;
			}
			// The extended area runs from the spacing left of the leftmost extended pane to the
			// right edge. With no visible extended pane it is still PaneSpacing (1) pixel wide.
			m_rectExtArea = new Rectangle(right, 0, ClientSize.Width - right, height);
			for (int i = 0; i < ItemCollection.Count; i++)
			{
				// Every item must be a ToolbarButton, or this cast throws.
				ToolbarButton button = (ToolbarButton)ItemCollection[i];
				RibbonStatusBarPane pane = button as RibbonStatusBarPane;
				if ((pane != null && pane.IsExtendedElement) || !button.Visible)
				{
					continue;
				}
				Size size = button.OnCalculateSize(paneSize);
				// Panes that do not fit before the extended area are hidden.
				button.Hidden = left + size.Width > right;
				button.Bounds = new Rectangle(left, PaneSpacing, size.Width, size.Height);
				left += size.Width + PaneSpacing;
			}
			ItemCollection.DisableEvents = false;
			Invalidate();
		}

		public override void OnDraw(Graphics grph, Rectangle clipRect)
		{
			Form form = FindForm();
			// A bar with no form is drawn as active.
			bool active = form == null || form == Form.ActiveForm;
			Rectangle rect = ClientRectangle;
			DrawRibbonStatusBarDef def = new DrawRibbonStatusBarDef(grph, new Rectangle(rect.Left, rect.Top, m_rectExtArea.Left, rect.Height), this);
			def.IsActive = active;
			VisualManager.GetInstance().OnFillRibbonStatusBarBackground(def);
			if (m_rectExtArea.Width > 0)
			{
				DrawRibbonStatusBarDef ext = new DrawRibbonStatusBarDef(grph, m_rectExtArea, this);
				ext.IsExtArea = true;
				ext.IsActive = active;
				VisualManager.GetInstance().OnFillRibbonStatusBarBackground(ext);
			}
			for (int i = 0; i < ItemCollection.Count; i++)
			{
				ToolbarButton button = (ToolbarButton)ItemCollection[i];
				if (button.Visible && !button.Hidden && button.Bounds.IntersectsWith(clipRect))
				{
					button.OnDraw(grph, button.Bounds);
				}
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			AdjustLayout();
		}
	}
}
