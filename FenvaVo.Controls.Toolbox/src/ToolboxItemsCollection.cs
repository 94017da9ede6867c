/*
 * Typed item list for one ToolboxGroup. It stamps each inserted item with that group, which is how
 * items later find their toolbox to lay out and draw. The indexer returns null for entries that
 * are not ToolboxItems.
 */
using System;
using System.ComponentModel;
using FenvaVo.Shared;

namespace FenvaVo.Controls.Toolbox
{
	public class ToolboxItemsCollection : FenvaVo.Shared.CollectionWithEvents
	{
		public ToolboxItemsCollection(ToolboxGroup group)
		{
			m_group = group;
		}
		
		public ToolboxItemsCollection()
		{
		}

		public virtual ToolboxItem this[int index]
		{
			get
			{
				var toolboxItem = List[index] as ToolboxItem;
				GC.KeepAlive(this);
				return toolboxItem;
			}
			set
			{
				List[index] = value;
				GC.KeepAlive(this);
			}
		}
		
		/// <summary>
		/// Runs after the insert completes; a collection built without a group assigns null,
		/// leaving items detached from any toolbox.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			var toolboxItem = value as ToolboxItem;
			if (toolboxItem != null)
			{
				toolboxItem.BaseGroup = m_group;
			}
			GC.KeepAlive(this);
		}
		
		public override int Add(object @object)
		{
			var num = List.Add(@object);
			GC.KeepAlive(this);
			return num;
		}
		
		public virtual int IndexOf(object @object)
		{
			var num = List.IndexOf(@object);
			GC.KeepAlive(this);
			return num;
		}
		
		private ToolboxGroup m_group;
	}
}
