using System.Collections.ObjectModel;
using System.ComponentModel;

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// Custom label of one category of a categorical axis.
    /// </summary>
    public class CategoryItem : INotifyPropertyChanged
    {
        private string _item;

        public string Item
        {
            get { return _item; }
            set
            {
                if (_item != value)
                {
                    _item = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Item"));
                    }
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Category labels of a categorical axis; item i labels category i + 1.
    /// </summary>
    public class CategoryItemCollection : ObservableCollection<CategoryItem>
    {
    }
}
