using System;
using System.Collections;
using System.Windows.Forms;

namespace FenvaVo.Shared
{
	/// <summary>
	/// Marks a message filter that <see cref="MessageFilter"/> asks before all the others.
	/// </summary>
	public interface IFirstPriorityMessageFilter
	{
	}

	/// <summary>
	/// The one application message filter of the library: it passes each message to the
	/// registered objects that are message filters, the IFirstPriorityMessageFilter ones first,
	/// then the others in their order (ChangePriority moves one to the front); the first that
	/// returns true stops the message.
	/// </summary>
	public class MessageFilter : IMessageFilter
	{
		private static MessageFilter s_instance;
		private readonly ArrayList m_objects = new ArrayList();

		private MessageFilter()
		{
		}

		public static MessageFilter GetInstance()
		{
			if (s_instance == null)
			{
				s_instance = new MessageFilter();
				Application.AddMessageFilter(s_instance);
			}
			return s_instance;
		}

		public void RegisterObject(object obj)
		{
			if (obj != null && !m_objects.Contains(obj))
			{
				m_objects.Add(obj);
			}
		}

		public void UnRegisterObject(object obj)
		{
			m_objects.Remove(obj);
		}

		/// <summary>
		/// Moves a registered object to the front (or the back) of the order.
		/// </summary>
		public void ChangePriority(object obj, bool first)
		{
			if (m_objects.Contains(obj))
			{
				m_objects.Remove(obj);
				if (first)
				{
					m_objects.Insert(0, obj);
				}
				else
				{
					m_objects.Add(obj);
				}
			}
		}

		public bool PreFilterMessage(ref Message m)
		{
			// A filter may register or unregister objects while it runs, so a copy is walked.
			object[] objects = m_objects.ToArray();
			for (int pass = 0; pass < 2; pass++)
			{
				foreach (object obj in objects)
				{
					IMessageFilter filter = obj as IMessageFilter;
					if (filter != null && (obj is IFirstPriorityMessageFilter) == (pass == 0) &&
						m_objects.Contains(obj) && filter.PreFilterMessage(ref m))
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
