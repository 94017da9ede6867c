/*
 * Carries the clicked ToolboxItem to ExecuteCommand handlers; ID and Text read through to that
 * item, so they fail when the parameterless constructor left it null.
 */
using System;

namespace FenvaVo.Controls.Toolbox
{
	
	public class ToolboxItemClickEventArgs : EventArgs
	{
		public ToolboxItemClickEventArgs(ToolboxItem item)
		{
			m_Item = item;
		}
		
		public ToolboxItemClickEventArgs() {}
		
		
		public ToolboxItem Item
		{
			get
			{
				return m_Item;
			}
		}
		
		
		public int ID
		{
			get
			{
				var iD = m_Item.ID;
				GC.KeepAlive(this);
				return iD;
			}
		}
		
		public string Text
		{
			get
			{
				var text = m_Item.Text;
				GC.KeepAlive(this);
				return text;
			}
		}
		private ToolboxItem m_Item;
	}
}
