/*
 * A pie series with a center hole, sized from the data series' DoughnutHolePercent divided by 100.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenvaVo.Silverlight.Charting
{
    internal class DoughnutSeries : PieSeries
    {
        public DoughnutSeries(DataSeries dataSeries) : base(dataSeries) { }

        protected override double GetHoleSize()
        {
            return _dataSeries.DoughnutHolePercent / 100;
        }
    }
}
