using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.ControlBars;

namespace FenvaVo.ControlBars.Ribbon
{
	/// <summary>
	/// The bar of a RibbonMiniToolbar: its buttons stand in rows (a button with Wrap ends its row)
	/// and it is shown in a MiniToolbarPopup.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class MiniToolbarPopupBar : PopupMenuBar
	{
		protected RibbonMiniToolbar m_miniToolbar;
		private bool m_dropDownPanel;

		public MiniToolbarPopupBar(RibbonMiniToolbar miniToolbar)
		{
			m_miniToolbar = miniToolbar;
			// The bar works like a toolbar: a click runs the command and the bar stays open.
			m_regularToolbar = true;
			PaletteMode = true;
			LeftBorder = 2;
			TopBorder = 2;
			RightBorder = 2;
			BottomBorder = 2;
		}

		/// <summary>Whether a menu opened from a button of the bar is shown.</summary>
		[Browsable(false)]
		public bool DropDownPanel
		{
			get { return m_dropDownPanel; }
			set { m_dropDownPanel = value; }
		}

		public override bool IsMiniToolbar()
		{
			return true;
		}

		/// <summary>
		/// Closes the mini toolbar with its window (a bar in toolbar mode keeps its window in the
		/// base class).
		/// </summary>
		public override void Close(bool setCaptureToTopLevelBar)
		{
			base.Close(setCaptureToTopLevelBar);
			if (Toolbar.m_currentMiniToolbar == this)
			{
				Toolbar.IsMiniToolbarActive = false;
				Toolbar.m_currentMiniToolbar = null;
			}
			Control frame = Parent;
			if (frame is PopupMenu && !frame.IsDisposed && !frame.Disposing)
			{
				frame.Hide();
				OnClosed(EventArgs.Empty);
				frame.Dispose();
			}
		}

		public override void AdjustLayout()
		{
			if (ItemCollection == null || IgnoreAdjustLayout)
			{
				return;
			}
			Size def = DefaultButtonSize;
			int x = LeftBorder, y = TopBorder, width = 0, line = 0;
			ItemCollection.DisableEvents = true;
			for (int i = 0; i < ItemCollection.Count; i++)
			{
				ToolbarButton button = (ToolbarButton)ItemCollection[i];
				if (!button.Visible)
				{
					continue;
				}
				button.Hidden = false;
				Size size = button.OnCalculateSize(def);
				size.Height = Math.Max(size.Height, def.Height);
				button.SetRectangle(new Rectangle(x, y, size.Width, size.Height));
				x += size.Width;
				line = Math.Max(line, size.Height);
				width = Math.Max(width, x);
				if (button.Wrap)
				{
					x = LeftBorder;
					y += line;
					line = 0;
				}
			}
			ItemCollection.DisableEvents = false;
			Size = new Size(Math.Max(width + RightBorder, MinWidth), Math.Max(y + line + BottomBorder, MinHeight));
			Invalidate();
		}
	}

	/// <summary>
	/// The popup window a mini toolbar is shown in; in context menu mode it stands above the
	/// context menu it belongs to.
	/// </summary>
	[ToolboxItem(false)]
	public class MiniToolbarPopup : PopupMenu
	{
		private bool m_contextMenuMode;

		/// <summary>Whether the mini toolbar is shown together with a context menu.</summary>
		public bool IsContextmenuMode
		{
			get { return m_contextMenuMode; }
			set { m_contextMenuMode = value; }
		}
	}
}
