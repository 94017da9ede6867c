using System;

namespace FenvaVo.Controls.TasksPane
{
	/// <summary>
	/// Event arguments for a task item click.
	/// </summary>
	public class TaskItemClickEventArgs : EventArgs
	{
		/// <summary>
		/// Null when built with the parameterless constructor; ID and Text then cannot be read.
		/// </summary>
		private TaskItem m_Item;

		public TaskItemClickEventArgs(TaskItem item)
		{
			// Store the item.
			this.m_Item = item;
		}
		public TaskItemClickEventArgs()
		{
			;
		}

		public TaskItem Item
		{
			get { return m_Item; }
		}

		public int ID
		{
			get
			{
				// Reads through the stored item, so this requires an item to have been supplied.
				int id = this.m_Item.ID;
				
				GC.KeepAlive(this);
				return id;
			}
		}

		public string Text
		{
			get
			{
				string sz = this.m_Item.Text;

				GC.KeepAlive(this);
				return sz;
			}
		}
	}
}
