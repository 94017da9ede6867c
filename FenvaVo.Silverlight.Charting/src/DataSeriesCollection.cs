using System.Collections.ObjectModel;

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    ///  Represents the collection of DataSeries items for the Chart.
    /// </summary>
    public class DataSeriesCollection : ObservableCollection<DataSeries>
    {
        /// <summary>
        /// Creates a new instance of the DataSeriesCollection.
        /// </summary>
        public DataSeriesCollection()
            : base()
        {
        }
    }
    #region Public collections

    /// <summary>
    /// Represents the collection of axes who are an integral part of the Chart.
    /// The list may contain one or more axes and includes the axis collection.
    /// </summary>
    public class AxesCollection : ObservableCollection<ChartAxis>
    {
        /// <summary>
        /// Creates a new instance of the axes collection.
        /// </summary>
        public AxesCollection()
            : base()
        {
        }
    }
    #endregion
}
