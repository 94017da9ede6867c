/*
 * Holds the task items of one group and, once an insert completes, points each inserted TaskItem
 * back at that group through BaseGroup.
 */
using System;
using FenvaVo.Shared;

namespace FenvaVo.Controls.TasksPane
{
	public class TaskItemsCollection : CollectionWithEvents
	{
		/// <summary>
		/// Null when built with the parameterless constructor, so inserted items then get a null
		/// BaseGroup.
		/// </summary>
		TasksGroup	m_group;

		public TaskItemsCollection(TasksGroup group)
		{
			m_group = group;
		}
		public TaskItemsCollection()
		{
		}

		public virtual TaskItem this[int index]
		{
			get
			{
				// Returns null rather than throwing when the stored element is not a TaskItem.
				TaskItem ret = List[index] as TaskItem;
				
				GC.KeepAlive(this);
				return ret;
			}
			set
			{
				List[index] = value;
				GC.KeepAlive(this);
			}
		}

		protected override void OnInsertComplete(int index,object value)
		{
			base.OnInsertComplete (index, value);

			TaskItem item = value as TaskItem;
			if (item != null)
			{
				item.BaseGroup = m_group;
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Accepts any object; only TaskItem entries get a group assigned.
		/// </summary>
		public override int Add (object @object)
		{
			int nVal = List.Add( @object );
			
			GC.KeepAlive(this);
			return nVal;
		}

		public virtual int IndexOf (object @object)
		{
			int nVal = List.IndexOf(@object);

			GC.KeepAlive(this);
			return nVal;
		}
	}
}
