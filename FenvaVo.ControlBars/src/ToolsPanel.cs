/*
 * Runs a command panel of tool buttons at a scaled 23x23 size, stored in its own event-raising
 * collection. On mouse move it points its tooltip at the hovered button's text, description and
 * image, hides it over separators, and clears it over empty text or empty space.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

using FenvaVo.Shared;
using FenvaVo.Shared.Localization;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared.LicManager;

namespace FenvaVo.ControlBars
{
	internal partial class ToolsPanel : CommandPanel
	{
		public static int ImageEditorNumToolButtons = 9;
		readonly CollectionWithEvents m_toolCollection;
		ToolTipEx ToolTipControl;

		public ToolsPanel()
		{
			m_toolCollection = new CollectionWithEvents();

			// bDone stays false if scaling or tooltip creation throws, so the finally block
			// disposes the half-built panel while the exception propagates.
			bool bDone = false;
			try
			{
				PreferredObjectSize = GlobalVisualSettings.Scale(new Size(23, 23));
				ToolTipControl = new ToolTipEx();

				bDone = true;
			}
			finally
			{
				if (!bDone)
				{
					// Something failed.
					Dispose(true);
				}
			}
		}

		public override CollectionWithEvents ItemCollection => m_toolCollection;

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			Point p = e.Location;

			ToolbarButton but = ObjectFromPoint(p) as ToolbarButton;

			if (but != null)
			{
				string s;

				s = but.Text;

				if (but.IsSeparator)
				{
					ToolTipControl.Hide(this);
				}
				else if (s != null && s.Length > 0)
				{
					// Only updating when the text differs keeps the same button from resetting its
					// tooltip on every mouse move.
					if (s.CompareTo(ToolTipControl.GetToolTip(this)) != 0)
					{
						ToolTipControl.SetToolTipDescription(this, but.ToolTipText);

						ToolTipControl.SetToolTipImage(this, (Bitmap)but.DisplayImage);
						ToolTipControl.SetToolTip(this, s);
					}
				}
				else
				{
					ToolTipControl.RemoveAll();
				}
			}
			else
			{
				ToolTipControl.RemoveAll();
			}

			GC.KeepAlive(this);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				base.Dispose(disposing);

				return;
			}

			base.Dispose(false);
		}
	}
}
