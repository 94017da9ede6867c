using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// Line series used for scatter data; it changes only how the line stroke for each point is
    /// chosen.
    /// </summary>
    internal class ScatterSeries : LineSeries
    {
        public ScatterSeries(DataSeries dataSeries)
            : base(dataSeries)
        {
        }

        protected override Brush GetStroke(DataPoint dp, SeriesColors si, int dpIndex)
        {
            // There is no stroke for a null point or for one whose line is None or Hidden.
            if (dp == null || dp.LineVisibility == LineVisibility.None
                || dp.LineVisibility == LineVisibility.Hidden)
            {
                return null;
            }

            // Otherwise the point's own stroke is used, then the series' stroke, then the colour
            // set's stroke.
            if (dp.ElementFormat.Stroke != null)
            {
                return dp.ElementFormat.Stroke;
            }
            else if (_dataSeries.ElementFormat.Stroke != null)
            {
                return _dataSeries.ElementFormat.Stroke;
            }
            else
            {
                return si.Stroke;
            }
        }
    }
}
