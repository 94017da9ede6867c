/*
 * Carries the PlannerItemClone passed at construction and exposes it as the read-only Value for
 * event handlers.
 */
using System;

namespace FenvaVo.Silverlight.Planner
{
    public class SelectedItemClickedEventArgs : EventArgs
    {
        private PlannerItemClone _value;

        public SelectedItemClickedEventArgs(PlannerItemClone value)
        {
            _value = value;
        }

        public PlannerItemClone Value
        {
            get { return _value; }
        }
    }
}
