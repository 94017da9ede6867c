using System;
using System.Collections ;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;

using FenvaVo.Shared;
using FenvaVo.Controls.TabStrip;
using WindowsMessages = FenvaVo.Controls.Shared.User32Api.WindowMessage;

namespace FenvaVo.Controls.Design
{
	/// <summary>
	/// Summary description for TabStripDesigner. This class implements design 
	/// time functinalities for TabStrip component.
	/// </summary>

	public class TabStripDesigner : System.Windows.Forms.Design.ControlDesigner
	{

		/// <summary>
		/// Constructor
		/// </summary>
		public TabStripDesigner()
		{
		}
		/// <summary>
		/// IOverrideCommand interface method implementation
		/// </summary>
		protected override void WndProc( ref System.Windows.Forms.Message msg )
		{
			try
			{
				TabStrip.TabStrip objTabStrip = this.Control as TabStrip.TabStrip;
				if (objTabStrip == null)
				{
					base.WndProc(ref msg);
					return;
				}
				// Double-clicks are caught too, so that double-clicking a tab only selects it.
				if (msg.Msg == (int)WindowsMessages.WM_LBUTTONDOWN || msg.Msg == (int)WindowsMessages.WM_LBUTTONDBLCLK)
				{
					// Get LButton pressed position
					short x = (short) msg.LParam.ToInt32();
					// LParam carries the client point as two signed 16-bit words, matching the
					// TabItemRect coordinates.
					short y = (short) (msg.LParam.ToInt32() >> 16); 
					int count = objTabStrip.TabCollection.Count;
					
					// See if we clicked on any TabItems
					for(int i=0; i<count; i++)
					{
						TabItem objTabItem = objTabStrip.TabCollection[i];
						// Hidden tabs are skipped even when their stored rectangle contains the
						// point.
						if (objTabItem.Visible == false )
						{
							continue;
						}
						Point objLButtonPoint = new Point((int)x, (int)y);
						Rectangle objRect = objTabItem.TabItemRect;
						if ( objRect.Contains(objLButtonPoint) == true )
						{
							// Select current pointe TabItem
							ISelectionService objSelectionService = this.GetService(typeof(ISelectionService)) as ISelectionService;
							if (objSelectionService != null)
							{
								// Get the TabItem as current selection
								ArrayList objSelectComps = new ArrayList();
								objSelectComps.Add(objTabItem);
								// Change the current selection
								objSelectionService.SetSelectedComponents(objSelectComps);
							}
							// Call the default window procedure
							this.DefWndProc(ref msg);
							return;
						}
					}
					// Just call the ControlDesigner's WndProc to process the message
					base.WndProc(ref msg);
				}
				else 
				{
					base.WndProc(ref msg);
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message, "Exception");
			}
		}

		/// <summary>
		/// IComponent interface method implementation
		/// </summary>
		public override void Initialize(IComponent iComponent)
		{
			base.Initialize(iComponent);
			// Either designer sets the shared design-mode flag on initialization.
			GlobalSettings.DesignMode = true;
			GC.KeepAlive(this);
		}
	}
}
