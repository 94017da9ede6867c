using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// Data of the BeforeShowPopupMenu and AfterShowPopupMenu events: the popup menu being shown
	/// and the button that opens it (null for a context menu). Setting Cancel before the menu is
	/// shown keeps it closed.
	/// </summary>
	public class ShowPopupMenuEventArgs : CancelEventArgs
	{
		private readonly PopupMenuBar m_popupBar;
		private readonly ToolbarButton m_button;

		public ShowPopupMenuEventArgs(PopupMenuBar popupBar, ToolbarButton button)
		{
			m_popupBar = popupBar;
			m_button = button;
		}

		public PopupMenuBar PopupBar
		{
			get { return m_popupBar; }
		}

		public ToolbarButton Button
		{
			get { return m_button; }
		}
	}

	public delegate void ShowPopupMenuHandler(object sender, ShowPopupMenuEventArgs e);

	/// <summary>
	/// Data of the CommandBar.ToolbarButtonClick event: the button that was clicked.
	/// </summary>
	public class ToolbarButtonClickEventArgs : EventArgs
	{
		private readonly ToolbarButton m_button;

		public ToolbarButtonClickEventArgs(ToolbarButton button)
		{
			m_button = button;
		}

		public ToolbarButton Button
		{
			get { return m_button; }
		}
	}

	public delegate void ToolbarButtonClickHandler(object sender, ToolbarButtonClickEventArgs e);

	/// <summary>
	/// Data of the CommandBar.ToolbarButtonShowTooltip event; a handler may change the text, the
	/// description, the image and the icon before the tooltip is shown.
	/// </summary>
	public class ToolbarButtonShowTooltipEventArgs : EventArgs
	{
		private readonly ToolbarButton m_button;

		public ToolbarButtonShowTooltipEventArgs(ToolbarButton button, string tipText, string tipDescription, Bitmap tipImage, ToolTipIcon tipIcon)
		{
			m_button = button;
			TipText = tipText == null ? "" : tipText;
			TipDescription = tipDescription == null ? "" : tipDescription;
			TipImage = tipImage;
			TipIcon = tipIcon;
		}

		public ToolbarButton Button
		{
			get { return m_button; }
		}

		public string TipText { get; set; }

		public string TipDescription { get; set; }

		public Bitmap TipImage { get; set; }

		public ToolTipIcon TipIcon { get; set; }
	}

	public delegate void ToolbarButtonShowTooltipHandler(object sender, ToolbarButtonShowTooltipEventArgs e);

	/// <summary>
	/// Data of the ToolbarButton.WidthChanging event; a handler may change NewWidth.
	/// </summary>
	public class ToolBarButtonWidthChangingEventArgs : EventArgs
	{
		public int NewWidth { get; set; }
	}

	public delegate void WidthChangingHandler(object sender, ToolBarButtonWidthChangingEventArgs e);

	/// <summary>
	/// Data of the ToolbarButton.ParentCommandBarChanging event; clearing AllowChange keeps the
	/// button on its bar.
	/// </summary>
	public class ToolBarButtonParentChagingEventArgs : EventArgs
	{
		private readonly CommandBar m_newParent;

		public ToolBarButtonParentChagingEventArgs(CommandBar newParent)
		{
			m_newParent = newParent;
			AllowChange = true;
		}

		public CommandBar NewParent
		{
			get { return m_newParent; }
		}

		public bool AllowChange { get; set; }
	}

	public delegate void ParentCommandBarChangingHandler(object sender, ToolBarButtonParentChagingEventArgs e);

	/// <summary>
	/// Data of the PopupMenuBar.ItemClick event; setting Handled stops the item's own command.
	/// </summary>
	public class PopupMenuItemClickEventArgs : EventArgs
	{
		private readonly ToolbarButton m_button;

		public PopupMenuItemClickEventArgs(ToolbarButton button)
		{
			m_button = button;
		}

		public ToolbarButton Button
		{
			get { return m_button; }
		}

		public bool Handled { get; set; }
	}

	public delegate void PopupMenuItemClickEventHandler(object sender, PopupMenuItemClickEventArgs e);

	/// <summary>
	/// Collapse states of a button in smart (ribbon-like) layout, from the smallest form to the
	/// largest; None means the state is not set.
	/// </summary>
	public enum ToolbarButtonCollapseState
	{
		None,
		// Ordered from the smallest look to the largest (MinAllowedCollapseState <= CollapseState
		// <= MaxAllowedCollapseState): no text nor image, the image only, the text only, image and
		// text, the large image with the text below it.
		NoTextNoImage,
		Small,
		TextOnly,
		Intermediate,
		Large,
		CollapseOff,
		// The ribbon's names of the same looks.
		Image = Small,
		Text = TextOnly,
		ImageText = Intermediate,
		BigText = Large
	}

	/// <summary>
	/// An object whose enabled, checked and text state follows a command (see
	/// CommandManager.AddCommandToHash).
	/// </summary>
	public interface ISupportCmdUI
	{
		int ObjCommandID();
		bool ObjEnabled();
		bool ObjChecked();
		string ObjText();
		void UpdateEnabled(bool value);
		void UpdateChecked(bool value);
		void UpdateText(string value);
		bool IsSyncSource();
		void SyncronizeWith(ISupportCmdUI source);
	}
}
