using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// Represents a strongly typed collection of FenvaVo.Silverlight.Charting.DataPoint objects.
    /// </summary>
    public class DataPointCollection : System.Collections.ObjectModel.ObservableCollection<DataPoint>
    {
        /// <summary>
        /// Initializes a new instance of the FenvaVo.Silverlight.Charting.DataPointCollection class.
        /// </summary>
        public DataPointCollection()
            : base()
        {
        }
    }
}
