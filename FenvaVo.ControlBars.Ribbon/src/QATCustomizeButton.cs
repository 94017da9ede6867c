/*
 * Draws and drives the small arrow button at the end of a quick access toolbar, choosing and
 * filling the popup it opens from the toolbar's state. CreatePopupMenu picks the popup type. It
 * builds a customize menu when the parent toolbar hides no buttons or sits inside a
 * RibbonPopupBar. Otherwise it builds a RibbonPopupBar hosting a new toolbar whose customize
 * button points back at the parent. AddButtonsToPopupMenuBar later fills whichever popup was
 * built, so RefQAT must be set before the customize menu is filled.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using FenvaVo.ControlBars;
using FenvaVo.Controls.BackstageView;
using FenvaVo.Controls.Shared;
using FenvaVo.Visualization;
using FenvaVo.Shared.Localization;
using FenvaVo.Shared;


namespace FenvaVo.ControlBars.Ribbon
{
	public class QATCustomizeButton : ToolbarMenuButton
	{
		// Used to hold the Quick Access Toolbar whose buttons this button customizes.
		private QuickAccessToolbar refQAT;

		public QATCustomizeButton()
		{
			// If setting either property throws, the flag stays false and the finally disposes the
			// base, so a half-built button is released; on success nothing is disposed.
			bool constructed = false;
			try
			{
				this.Visible = true;
				this.MenuAlwaysBelow = true;
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					base.Dispose(true);
				}
			}
		}

		// Property Overrides:
		//
		public override Image DisplayImage
		{
			get
			{
				// No image is returned; OnDraw paints the arrow itself.
				return null;
			}
		}

		public override bool Popup
		{
			get
			{
				// Always reports a popup, so activating the button opens a menu rather than
				// running a command.
				return true;
			}
		}

		// New Properties:
		//
		public QuickAccessToolbar RefQAT
		{
			get
			{
				return refQAT;
			}
			set
			{
				refQAT = value;
			}
		}

		// Method Overrides:
		//
		public override Size OnCalculateSize(Size sizeDefault)
		{
			Size ret = default(Size);
			CommandObjectParams param = new CommandObjectParams(true, false, VisualManager.GetInstance().VisualData.GetTextHeight());
			Size buttonSize = GlobalVisualSettings.GetButtonSize(param);
			// Width is fixed at 13 pixels, while height follows the standard button height for the
			// current text height, so the arrow lines up with neighbouring buttons.
			ret = new Size(13, buttonSize.Height);
			GC.KeepAlive(this);
			return ret;
		}

		// New Method Overrides:		
		//
		public override PopupMenuBar ShowPopupMenu(Point location)
		{
			return base.ShowPopupMenu(location);
		}

		public override PopupMenuBar CreatePopupMenu()
		{
			QuickAccessToolbar qat = null;
			QuickAccessToolbar parentQat = this.ParentCommandBar as QuickAccessToolbar;
			RibbonPopupBar rpb = null;
			CustomizePopupMenuBar cpb = null;
			RibbonPopupBar qrpb = parentQat.Parent as RibbonPopupBar;

			// Example: a parent with 0 hidden buttons gets the customize menu; one with 2 hidden
			// buttons, not inside a RibbonPopupBar, gets the overflow popup; a toolbar already
			// inside an overflow popup always gets the customize menu.
			if ((parentQat != null && parentQat.GetHiddenButtonCount() == 0) || qrpb != null)
			{
				cpb = new CustomizePopupMenuBar(this.ParentCommandBar, this);
				cpb.ParentRibbonControl = RefQAT.Parent as RibbonControl;
				GC.KeepAlive(this);

				return cpb;
			}

			rpb = new RibbonPopupBar(this.ParentCommandBar, this);
			qat = new QuickAccessToolbar();
			qat.ParentContainer = rpb;
			qat.ParentCommandBarManager = this.CmdBarManager;
			qat.SmartMode = true;
			// The nested toolbar's own customize button refers to the original toolbar, so its
			// menu lists the original toolbar's buttons.
			qat.CustomizeButton.RefQAT = parentQat;

			rpb.AddInternalControl(qat);

			GC.KeepAlive(this);

			return rpb;
		}

		protected override bool IsDrawArrow()
		{
			return false;
		}

		// The button has no image and no arrow area: it shows the down arrow alone, in the state
		// the look gives the quick access toolbar's menu arrow.
		public override void OnDraw(Graphics graphics, Rectangle rect)
		{
			if (!Visible)
			{
				return;
			}
			base.OnDraw(graphics, rect);
			Size arrow = InternalImages.GetSize(true);
			// Centres the arrow by integer division, e.g. rect width 13 and arrow width 5 give a
			// left offset of 4.
			Point pt = new Point(rect.Left + (rect.Width - arrow.Width) / 2, rect.Top + (rect.Height - arrow.Height) / 2);
			InternalImages.Draw(graphics, IMAGES_IDS.IdArrowDown, pt, (IMAGE_STATE)VisualManager.GetInstance().GetMenuDownArrowQATState(Highlighted, Pressed, !Enabled,
				ParentCommandBar.IsPopupQAT(), ParentCommandBar.IsAboveRibbon()), true);
		}

		protected override void AddButtonsToPopupMenuBar()
		{
			QuickAccessToolbar parentQat = this.ParentCommandBar as QuickAccessToolbar;
			int i;
			RibbonPopupBar rpb = null;
			QuickAccessToolbar qat = null;
			ToolbarButton tb;
			ToolbarButton tbi;

			// The popup's type, set by CreatePopupMenu, selects between the checked list and the
			// overflow copies.
			rpb = this.m_popupMenuBar as RibbonPopupBar;

			if (rpb == null)
			{
				BuildQATMenu();
			}
			else
			{
				// The first control is the toolbar added in CreatePopupMenu.
				qat = rpb.Controls[0] as QuickAccessToolbar;

				if (qat == null)
				{
					GC.KeepAlive(this);

					return;
				}

				// Events stay off for the bulk add and are switched back on before layout.
				qat.ItemCollection.DisableEvents = true;

				for (i = 0; i < parentQat.ItemCollection.Count; ++i)
				{
					tbi = parentQat.ItemCollection[i] as ToolbarButton;

					// Only buttons hidden by overflow yet still Visible are copied; clones are
					// unhidden so they show inside the popup.
					if (tbi.Hidden && tbi.Visible)
					{
						tb = tbi.Clone() as ToolbarButton;

						tb.ExplicitDispose = true;
						tb.Hidden = false;
						qat.ItemCollection.Add(tb);
					}
				}
				qat.ItemCollection.DisableEvents = false;
				qat.Stretch(-1);
				rpb.AdjustLayout();
			}

			GC.KeepAlive(this);
		}

		private void BuildQATMenu()
		{
			ToolbarMenuButton menuButton;
			ToolbarLabelButton resentBtn;
			ToolbarButton btn;
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;

			// The menu is built from RefQAT, so an unset reference throws here.
			if (RefQAT == null)
			{
				throw new InvalidDataException(LocalizeManager.GetResourceString("ID_RIBBONPANEL_RESENTDOCS_TEXT", culture));
			}

			// A bold, non-popup label heads the menu.
			resentBtn = new ToolbarLabelButton();
			resentBtn.ExplicitDispose = true;
			resentBtn.Text = LocalizeManager.GetResourceString("ID_RIBBON_QAT_CUSTBUTTON_TEXT", culture);
			resentBtn.ToolTipText = LocalizeManager.GetResourceString("ID_RIBBON_QAT_CUSTBUTTON_TOOLTIP", culture);
			resentBtn.Popup = false;
			resentBtn.BoldText = true;
			this.m_popupMenuBar.ItemCollection.Add(resentBtn);

			var originalQATItems = RefQAT.OriginalState;

			for (int i = 0; i < this.RefQAT.ItemCollection.Count; ++i)
			{
				btn = this.RefQAT.ItemCollection[i] as ToolbarButton;

				// An entry is added only for items that RefQAT.ButtonFromID(btn.ID, true, false)
				// returns a button for.
				if (this.RefQAT.ButtonFromID(btn.ID, true, false) != null)
				{
					menuButton = new ToolbarMenuButton();
					menuButton.ExplicitDispose = true;
					menuButton.Text = btn.Text;

					// Checked mirrors the item's current visibility, and UserData keeps the
					// toolbar button the entry stands for.
					menuButton.Checked = btn.Visible;
					menuButton.UserData = btn; 
					menuButton.Popup = false;
					menuButton.CanExecuteDefaultCommand = true;
					this.m_popupMenuBar.ItemCollection.Add(menuButton);
				}
			}
			(this.RefQAT.Parent as RibbonControl).AddStandardCustomizeCommands(this.m_popupMenuBar, false);
			GC.KeepAlive(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					// The finally ensures the base cleanup runs even if releasing this class's
					// resources throws.
					this.ReleaseResources();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				// On the finalizer path, only the base cleanup runs.
				base.Dispose(false);
			}
		}

		private void ReleaseResources()
		{
		}
	}
}
