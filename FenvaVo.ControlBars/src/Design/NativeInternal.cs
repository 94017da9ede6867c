/*
 * Closes the shared last customization popup menu chain when this native window sees a left mouse
 * press, or an application activation change unless that menu is a mini-toolbar designer; every
 * message then goes on to default handling.
 */
using System.Windows.Forms;

namespace FenvaVo.ControlBars.Design
{
	public class NativeInternal : System.Windows.Forms.NativeWindow
	{
		private const int WM_ACTIVATEAPP = 0x001C;
		private const int WM_LBUTTONDOWN = 0x0201;

		public NativeInternal() : base()
		{
		}
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			try
			{
				int msg = m.Msg;

				switch (msg)
				{
					case WM_LBUTTONDOWN:
						{
							if (Toolbar.m_lastCustPopupMenu != null)
							{ // Close localmenubar
								Toolbar.m_lastCustPopupMenu.CloseChain(null, false);
							}

							break;
						}
					case WM_ACTIVATEAPP:
						{
							if (Toolbar.m_lastCustPopupMenu != null)
							{ // Close localmenubar
								if (!Toolbar.m_lastCustPopupMenu.IsMiniToolbarDesigner())
								{
									Toolbar.m_lastCustPopupMenu.CloseChain(null, false);
								}
							}

							break;
						}
				}

				base.WndProc(ref m);
			}
			catch (System.Exception e)
			{
				// Exceptions from the closing or default handling are shown in a message box
				// rather than rethrown.
				MessageBox.Show(e.Message, "Exception");
			}
		}
	}
}
