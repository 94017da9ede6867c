/*
 * Gives a chart newly placed in the designer one sample series of five points, ranging from 2 to
 * 7, so it draws a plot at once; Metadata registers this initializer for the chart type.
 */
using Microsoft.Windows.Design.Model;
using System.Windows;

namespace FenvaVo.Silverlight.Charting.Design
{
    public class DORVANEXChartDefaultValuesProvider : DefaultInitializer
    {
        public override void InitializeDefaults(ModelItem item)
        {
            // Adds a default Series to your DORVANEXChart
            DataSeries serie = new DataSeries();
            serie.DataPoints.Add(new DataPoint { YValue = 2 });
            serie.DataPoints.Add(new DataPoint { YValue = 4 });
            serie.DataPoints.Add(new DataPoint { YValue = 3.5 });
            serie.DataPoints.Add(new DataPoint { YValue = 6.2 });
            serie.DataPoints.Add(new DataPoint { YValue = 7 });
            // The series is added through the model item's Series property collection rather than
            // to a chart object directly.
            item.Properties["Series"].Collection.Add(serie);
        }
    }
}
