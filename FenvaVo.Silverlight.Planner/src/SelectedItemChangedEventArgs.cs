/*
 * Carries the previously and newly selected planner item clones for a selection-change event; both
 * are set once in the constructor and are read-only afterwards.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;

namespace FenvaVo.Silverlight.Planner
{
	public class SelectedItemChangedEventArgs : EventArgs
	{
		private PlannerItemClone _oldValue;
		public PlannerItemClone OldValue
		{
			get
			{
				return _oldValue;
			}
		}

		private PlannerItemClone _newValue;
		public PlannerItemClone NewValue
		{
			get
			{
				return _newValue;
			}
		}

		public SelectedItemChangedEventArgs(PlannerItemClone oldValue, PlannerItemClone newValue)
		{
			_oldValue = oldValue;
			_newValue = newValue;
		}

	}
}
