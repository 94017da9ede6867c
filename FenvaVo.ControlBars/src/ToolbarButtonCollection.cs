using System;
using System.ComponentModel;
using FenvaVo.Shared;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// The buttons of a command bar (or of a menu button's menu, which has no owner bar). Buttons
	/// added to a bar's collection get the bar as their ParentCommandBar; removed ones lose it.
	/// </summary>
	public class ToolbarButtonCollection : CollectionWithEvents
	{
		private readonly CommandBar m_owner;

		public ToolbarButtonCollection(CommandBar owner)
		{
			m_owner = owner;
		}

		/// <summary>
		/// Gets the bar that owns the buttons, or null.
		/// </summary>
		public CommandBar Owner
		{
			get { return m_owner; }
		}

		public new ToolbarButton this[int index]
		{
			get { return (ToolbarButton)base[index]; }
			set { base[index] = value; }
		}

		public int Add(ToolbarButton button)
		{
			return base.Add(button);
		}

		public void AddRange(ToolbarButton[] buttons)
		{
			for (int i = 0; i < buttons.Length; i++)
			{
				Add(buttons[i]);
			}
		}

		public void Insert(int index, ToolbarButton button)
		{
			base.Insert(index, button);
		}

		public void Remove(ToolbarButton button)
		{
			base.Remove(button);
		}

		/// <summary>
		/// Gets the first button with the ID, or null.
		/// </summary>
		public ToolbarButton FindByID(int id)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].ID == id)
				{
					return this[i];
				}
			}
			return null;
		}

		protected override void OnInsertComplete(int index, object value)
		{
			ToolbarButton button = value as ToolbarButton;
			if (m_owner != null && button != null && button.ParentCommandBar != m_owner)
			{
				button.ParentCommandBar = m_owner;
			}
			base.OnInsertComplete(index, value);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			ToolbarButton button = value as ToolbarButton;
			if (m_owner != null && button != null && button.ParentCommandBar == m_owner)
			{
				button.ParentCommandBar = null;
			}
			base.OnRemoveComplete(index, value);
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			ToolbarButton oldButton = oldValue as ToolbarButton;
			if (m_owner != null && oldButton != null && oldButton.ParentCommandBar == m_owner)
			{
				oldButton.ParentCommandBar = null;
			}
			ToolbarButton button = newValue as ToolbarButton;
			if (m_owner != null && button != null && button.ParentCommandBar != m_owner)
			{
				button.ParentCommandBar = m_owner;
			}
			base.OnSetComplete(index, oldValue, newValue);
		}
	}
}
