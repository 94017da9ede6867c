using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// The double arrow at the bottom of a menu whose rarely used items are hidden; clicking it
	/// (or resting on it) shows all items.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class ShowAllButton : ToolbarMenuButton
	{
		public ShowAllButton()
		{
			ObjectName.ShowAllButtonName = typeof(ShowAllButton).Name;
			HashedCommand = false;
			CanAddToCustomizeList = false;
		}

		public override Size OnCalculateSize(Size sizeDefault)
		{
			Size size = sizeDefault;
			size.Height = VisualManager.GetInstance().GetShowAllMenuItemsHeight(null, ref sizeDefault);
			return size;
		}

		public override void OnDraw(Graphics graphics, Rectangle rect)
		{
			if (Hidden)
			{
				return;
			}
			DrawButtonDef def = new DrawButtonDef(graphics, rect, this);
			def.Highlighted = Highlighted;
			def.ButtonMode = ToolBarButtonMode.Menu;
			if (Highlighted)
			{
				VisualManager.GetInstance().OnFillButtonInterior(def);
				VisualManager.GetInstance().OnDrawButtonBorder(def);
			}
			VisualManager.GetInstance().OnDrawShowAllMenuItems(def);
		}
	}

	/// <summary>
	/// The item of a menu in the designer that closes the menu.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class DesignCloseButton : ToolbarMenuButton
	{
		public DesignCloseButton()
		{
			HashedCommand = false;
			CanAddToCustomizeList = false;
			Text = "Close";
			ClosePopupMenuOnClick = true;
		}
	}

	/// <summary>
	/// The menu of the customize dialog's commands: it shows the commands of a category, which
	/// are dragged from it onto toolbars.
	/// </summary>
	[ToolboxItem(false)]
	public class CustomizeMenuBar : PopupMenuBar
	{
		public CustomizeMenuBar()
		{
			IgnoreCustomizeMode = true;
		}
	}

	/// <summary>
	/// A popup bar whose items are laid out like a toolbar (a palette of buttons) rather than as
	/// menu items.
	/// </summary>
	[ToolboxItem(false)]
	public class PalettePopupMenuBar : PopupMenuBar
	{
		private int m_columns = 4;

		public PalettePopupMenuBar()
		{
			ObjectName.PalettePopupMenuBarName = typeof(PalettePopupMenuBar).Name;
			PaletteMode = true;
		}

		/// <summary>
		/// Gets or sets the number of buttons in a row of the palette.
		/// </summary>
		[DefaultValue(4)]
		public int Columns
		{
			get { return m_columns; }
			set { m_columns = Math.Max(1, value); }
		}

		public override void AdjustLayout()
		{
			if (ItemCollection == null)
			{
				return;
			}
			Size def = DefaultButtonSize;
			int x = LeftBorder, y = TopBorder, column = 0, width = 0, line = 0;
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
				if (++column == m_columns)
				{
					column = 0;
					x = LeftBorder;
					y += line;
					line = 0;
				}
			}
			Size = new Size(Math.Max(width + RightBorder, MinWidth), y + line + BottomBorder);
			Invalidate();
		}
	}
}
