/*
 * Supplies design-time metadata for the calculator controls in the Visual Studio designer. The
 * three DefaultInitializer subclasses give starting property values to a control when it is
 * created on the design surface. The Metadata table links each initializer to its control through
 * a FeatureAttribute and sets which controls the toolbox shows.
 */
using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Features;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.Model;
using System.Windows;

namespace FenvaVo.Silverlight.Calculator.VisualStudio.Design
{
    class CalculatorDefaultValuesProvider : DefaultInitializer
    {
        public override void InitializeDefaults(ModelItem item)
        {
            // Properties are looked up by name string, so these names must match the control's
            // property names.
            item.Properties["Width"].SetValue(360.0);
            item.Properties["Height"].SetValue(430.0);
        }
    }

	class CalculatorButtonDefaultValuesProvider : DefaultInitializer
    {
        public override void InitializeDefaults(ModelItem item)
        {
            item.Properties["BorderRadius"].SetValue(12.0);
            // A single-value Thickness applies a margin of 10 to all four sides.
            item.Properties["BorderMargin"].SetValue(new Thickness(10.0));
            // The shadow is offset 5 units right and 5 units down.
            item.Properties["ShadowOffset"].SetValue(new Point(5.0, 5.0));
        }
    }

	class DisplayDefaultValuesProvider : DefaultInitializer
    {
        public override void InitializeDefaults(ModelItem item)
        {
            item.Properties["ErrorString"].SetValue("Error");
            item.Properties["MemoryString"].SetValue("M");
            item.Properties["BorderMargin"].SetValue(new Thickness(10.0));
			item.Properties["Value"].SetValue("0");
        }
    }

	class Metadata : IProvideAttributeTable
	{
		public AttributeTable AttributeTable
		{
			get
			{
				// A new builder is made on each read, so every read returns a freshly built table.
				var builder = new AttributeTableBuilder();

				builder.AddCustomAttributes(typeof(DORVANEXCalculator),
					new FeatureAttribute(typeof(CalculatorDefaultValuesProvider)));

				builder.AddCustomAttributes(typeof(CalculatorButton),
					new FeatureAttribute(typeof(CalculatorButtonDefaultValuesProvider)));

				builder.AddCustomAttributes(typeof(Display),
					new FeatureAttribute(typeof(DisplayDefaultValuesProvider)));

				// Only the full calculator appears in the toolbox; the Display, HistoryDisplay,
				// ExpressionDisplay and CalculatorButton controls are hidden from it.
				builder.AddCustomAttributes(typeof(DORVANEXCalculator), new ToolboxBrowsableAttribute(true));
				builder.AddCustomAttributes(typeof(Display), new ToolboxBrowsableAttribute(false));

				builder.AddCustomAttributes(typeof(HistoryDisplay), new ToolboxBrowsableAttribute(false));
				builder.AddCustomAttributes(typeof(ExpressionDisplay), new ToolboxBrowsableAttribute(false));
				builder.AddCustomAttributes(typeof(CalculatorButton), new ToolboxBrowsableAttribute(false));

				return builder.CreateTable();
			}
		}
	}
}
