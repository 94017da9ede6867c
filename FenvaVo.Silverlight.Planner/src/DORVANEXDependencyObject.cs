/*
 * A Silverlight dependency object that also raises PropertyChanged by property name, with a switch
 * that starts on and that derived classes can turn off to mute notifications.
 */
using System.ComponentModel;
using System.Windows;

namespace FenvaVo.Silverlight.Planner
{
    public class DORVANEXDependencyObject : DependencyObject, INotifyPropertyChanged
    {
        public DORVANEXDependencyObject()
        {
            IsNotifyPropertyChanged = true;
        }

        public bool IsNotifyPropertyChanged
        {
            get;
            // Only derived classes can toggle notifications.
            protected set;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            // While off, notifications are silently dropped, not queued.
            if (!IsNotifyPropertyChanged)
            {
                return;
            }

            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
