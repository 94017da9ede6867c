/*
 * A toolbar kept out of the toolbox takes relayed mouse message codes, routes them to its own
 * mouse handlers, and on a qualifying release runs the button's default command before base
 * handling.
 */
using FenvaVo.ControlBars.Design;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace FenvaVo.ControlBars.Design
{
	[ToolboxItem(false)]
	public class DORVANEXDesignToolbar : Toolbar
	{
		public DORVANEXDesignToolbar()
		{
		}

		/// <summary>
		/// Any message code other than the three handled is ignored.
		/// </summary>
		public void HandleMouseEvent(MouseEventArgs e, int msg)
		{
			switch (msg)
			{
				case 512:
					{
						this.OnMouseMove(e);
						break;
					}
				case 513:
					{
						this.OnMouseDown(e);
						break;
					}
				case 514:
					{
						this.OnMouseUp(e);
						break;
					}
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			ToolbarButton toolbarButton;
			Point throughCoordinates = new Point(e.X, e.Y);
			toolbarButton = this.ButtonFromPoint(throughCoordinates);
			// Only a single left click on a button that can run its default command qualifies;
			// other releases go straight to the base handler.
			if (e.Button == MouseButtons.Left && e.Clicks == 1 && toolbarButton != null && toolbarButton.CanExecuteDefaultCommand)
			{
				Point point = new Point(e.X, e.Y);
				Rectangle arrowRect = toolbarButton.ArrowRect;
				// A release flagged as an arrow click skips the command.
				if (!toolbarButton.ClickArrow)
				{
					base.OnExecuteCommand(base.ParentCommandBarManager, toolbarButton);
					base.CloseChain(null, false);
				}
			}

			base.OnMouseUp(e);
		}
	}
}
