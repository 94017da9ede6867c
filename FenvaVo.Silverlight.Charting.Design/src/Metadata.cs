/*
 * Supplies design-time metadata: the getter builds a new attribute table on each read, attaching
 * the default-values initializer to the chart and setting which chart types appear in the toolbox.
 */
using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Features;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.Model;

namespace FenvaVo.Silverlight.Charting.Design
{
    public class Metadata : IProvideAttributeTable
    {
        public AttributeTable AttributeTable
        {
            get
            {
                AttributeTableBuilder builder = new AttributeTableBuilder();
                builder.AddCustomAttributes(typeof(DORVANEXChart), new FeatureAttribute(typeof(DORVANEXChartDefaultValuesProvider)));
                builder.AddCustomAttributes(typeof(DORVANEXChart), new ToolboxBrowsableAttribute(true));

                builder.AddCustomAttributes(typeof(DORVANEXLegend), new ToolboxBrowsableAttribute(true));
                // The plot area is hidden from the toolbox, while the chart and the legend stay
                // listed.
                builder.AddCustomAttributes(typeof(PlotArea), new ToolboxBrowsableAttribute(false));

                return builder.CreateTable();
            }
        }
    }
}
