/*
 * Registers Visual Studio designer metadata for the gauge controls. An attribute table marks the
 * circular and linear gauges as browsable in the toolbox and attaches a default-initializer
 * feature to each of the three controls. When the designer creates one of these controls, its
 * initializer fills the new model item with starting values, so a newly placed gauge already has
 * one scale holding one pointer and a fixed size.
 */
using System.Reflection;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.Features;
using Microsoft.Windows.Design.Interaction;
using System.Windows;
using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Model;

namespace FenvaVo.Silverlight.Gauges.VisualStudio.Design
{
    class Metadata : IProvideAttributeTable
    {
        /// <summary>
        /// A new builder and table are made on every read. The state indicator gets only its
        /// initializer and no toolbox attribute.
        /// </summary>
        public AttributeTable AttributeTable
        {
            get
            {
                var builder = new AttributeTableBuilder();
                builder.AddCustomAttributes(typeof(DORVANEXCircularGauge), new ToolboxBrowsableAttribute(true));
                builder.AddCustomAttributes(typeof(DORVANEXCircularGauge), new FeatureAttribute(typeof(CircularGaugeDefaultValuesProvider)));
                builder.AddCustomAttributes(typeof(DORVANEXLinearGauge), new ToolboxBrowsableAttribute(true));
                builder.AddCustomAttributes(typeof(DORVANEXLinearGauge), new FeatureAttribute(typeof(LinearGaugeDefaultValuesProvider)));
                builder.AddCustomAttributes(typeof(DORVANEXStateIndicator), new FeatureAttribute(typeof(StateIndicatorDefaultValuesProvider)));
                return builder.CreateTable();
            }
        }
    }

    class CircularGaugeDefaultValuesProvider : DefaultInitializer
    {
        public override void InitializeDefaults(ModelItem item)
        {
            CircularScale scale = new CircularScale();
            Pointer pointer = new Pointer();
            // The pointer goes into the scale's own list before the scale is added to the model,
            // so it is carried in with the scale.
            scale._pointers.Add(pointer);
            item.Properties["Scales"].Collection.Add(scale);
            // The literals are doubles because Width, Height and FontSize are double-typed.
            item.Properties["Width"].SetValue(200.0);
            item.Properties["Height"].SetValue(200.0);
            item.Properties["FontSize"].SetValue(16.0);
        }
    }
    class LinearGaugeDefaultValuesProvider : DefaultInitializer
    {
        public override void InitializeDefaults(ModelItem item)
        {
            LinearScale scale = new LinearScale();
            Pointer pointer = new Pointer();
            scale._pointers.Add(pointer);
            item.Properties["Scales"].Collection.Add(scale);
            item.Properties["Width"].SetValue(280.0);
            item.Properties["Height"].SetValue(50.0);
            item.Properties["FontSize"].SetValue(16.0);
        }
    }
    /// <summary>
    /// Sets only a 20 by 20 size and adds no scale or pointer.
    /// </summary>
    class StateIndicatorDefaultValuesProvider : DefaultInitializer
    {
        public override void InitializeDefaults(ModelItem item)
        {
            item.Properties["Width"].SetValue(20.0);
            item.Properties["Height"].SetValue(20.0);
        }
    }
}
