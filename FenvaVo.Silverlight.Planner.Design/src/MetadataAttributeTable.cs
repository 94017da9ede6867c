/*
 * Supplies design-time metadata that the Silverlight/WPF designer framework reads for five
 * DORVANEX controls. MetadataAttributeTable collects the attributes in an AttributeTableBuilder
 * and returns the finished table. The attributes set toolbox visibility and descriptions, group
 * properties under one category and hide others from the property grid. FeatureAttribute entries
 * tie the calendar, planner, calendar picker and time picker to the DefaultInitializer subclasses
 * further down. The designer runs those initializers when an instance is created, to give it
 * starting property values.
 */
using System;
using System.ComponentModel;
using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.Model;
using Microsoft.Windows.Design.Features;
using Microsoft.Windows.Design.PropertyEditing;

namespace FenvaVo.Silverlight.Planner.Design
{
	/// <summary>
	/// The designer finds this class through IProvideAttributeTable and asks it for its
	/// AttributeTable.
	/// </summary>
	public class MetadataAttributeTable : IProvideAttributeTable
	{
        /// <summary>
        /// One shared category name, so every property tagged with it shows up together in a single
        /// group in the property grid.
        /// </summary>
        private static readonly string CommonProperties = "Common Properties";

		public AttributeTable AttributeTable
		{
			get
			{
                // A new builder is created on each get, so each read of the property returns a
                // freshly built table.
                AttributeTableBuilder builder = new AttributeTableBuilder();

                builder.AddCustomAttributes(
                    typeof(DORVANEXCalendar),
                    new DescriptionAttribute("Calendar control description."));

                builder.AddCustomAttributes(
                    typeof(DORVANEXCalendar),
                    new ToolboxBrowsableAttribute(true));

                builder.AddCustomAttributes(
                    typeof(DORVANEXCalendar),
                    new FeatureAttribute(typeof(CalendarDefaultValuesProvider)));

                // Properties are named by string here, so renaming a property on the control is
                // not caught at compile time.
                builder.AddCustomAttributes(
                    typeof(DORVANEXCalendar), 
                    "SpecialDays",
                    new CategoryAttribute(CommonProperties));

                // Browsable(false) keeps SelectedDate out of the property grid, while Category
                // puts SpecialDays in the shared group.
                builder.AddCustomAttributes(
                    typeof(DORVANEXCalendar), 
                    "SelectedDate",
                    new BrowsableAttribute(false));


                builder.AddCustomAttributes(
                    typeof(DORVANEXPlanner),
                    new DescriptionAttribute("Planner control description."));

                builder.AddCustomAttributes(
                    typeof(DORVANEXPlanner),
                    new ToolboxBrowsableAttribute(true));

                builder.AddCustomAttributes(
                    typeof(DORVANEXPlanner),
                    new FeatureAttribute(typeof(PlannerDefaultValuesProvider)));

                builder.AddCustomAttributes(
                    typeof(DORVANEXPlanner),
                    "Items",
                    new CategoryAttribute(CommonProperties));

                builder.AddCustomAttributes(
                    typeof(DORVANEXPlanner), 
                    "SpecialDays",
                    new CategoryAttribute(CommonProperties));

                builder.AddCustomAttributes(
                    typeof(DORVANEXPlanner),
                    "SelectedDate",
                    new BrowsableAttribute(false));


                // The calendar picker gets toolbox visibility and an initializer but no
                // DescriptionAttribute in this table.
                builder.AddCustomAttributes(
                    typeof(DORVANEXCalendarPicker),
                    new ToolboxBrowsableAttribute(true));

                builder.AddCustomAttributes(
                    typeof(DORVANEXCalendarPicker),
                    new FeatureAttribute(typeof(CalendarPickerDefaultValuesProvider)));

                builder.AddCustomAttributes(
                    typeof(DORVANEXCalendarPicker),
                    "Date",
                    new CategoryAttribute(CommonProperties));


                // The date picker has no FeatureAttribute in this table, so none of the
                // initializers below are linked to it.
                builder.AddCustomAttributes(
                    typeof(DORVANEXDatePicker),
                    new DescriptionAttribute("Date picker control description."));

                builder.AddCustomAttributes(
                    typeof(DORVANEXDatePicker),
                    new ToolboxBrowsableAttribute(true));

                builder.AddCustomAttributes(
                    typeof(DORVANEXDatePicker),
                    "Date",
                    new CategoryAttribute(CommonProperties));


                builder.AddCustomAttributes(
                    typeof(DORVANEXTimePicker),
                    new DescriptionAttribute("Time picker control description."));

                builder.AddCustomAttributes(
                    typeof(DORVANEXTimePicker),
                    new ToolboxBrowsableAttribute(true));

                builder.AddCustomAttributes(
                    typeof(DORVANEXTimePicker),
                    new FeatureAttribute(typeof(TimePickerDefaultValuesProvider)));

                // Text is hidden from the grid, so the time picker's value is edited through Time
                // in the shared category.
                builder.AddCustomAttributes(
                    typeof(DORVANEXTimePicker),
                    "Text",
                    new BrowsableAttribute(false));

                builder.AddCustomAttributes(
                    typeof(DORVANEXTimePicker), 
                    "Time", 
                    new CategoryAttribute(CommonProperties));

                builder.AddCustomAttributes(
                    typeof(DORVANEXTimePicker), 
                    "ShowSeconds", 
                    new CategoryAttribute(CommonProperties));

                // The table holds every registration made above and becomes the designer's
                // metadata for these types.
                return builder.CreateTable();
			}
		}
    }

    /// <summary>
    /// Linked to the calendar through FeatureAttribute and run by the designer on a new instance,
    /// giving it a 200 by 200 starting size.
    /// </summary>
    internal class CalendarDefaultValuesProvider : DefaultInitializer
    {
        public override void InitializeDefaults(ModelItem item)
        {
            // The d suffix makes each boxed value a double, the type that Width and Height use.
            item.Properties["Width"].SetValue(200d);
            item.Properties["Height"].SetValue(200d);
        }
    }

    internal class PlannerDefaultValuesProvider : DefaultInitializer
    {
        public override void InitializeDefaults(ModelItem item)
        {
            item.Properties["Width"].SetValue(200d);
            item.Properties["Height"].SetValue(200d);
        }
    }

    internal class CalendarPickerDefaultValuesProvider : DefaultInitializer
    {
        public override void InitializeDefaults(ModelItem item)
        {
            // The calendar picker starts at 400 by 400, twice the calendar's size on each side.
            item.Properties["Width"].SetValue(400d);
            item.Properties["Height"].SetValue(400d);
        }
    }

    internal class TimePickerDefaultValuesProvider : DefaultInitializer
    {
        public override void InitializeDefaults(ModelItem item)
        {
            // Text is emptied, and Time gets the current moment, so each new instance takes the
            // time at which it was created.
            item.Properties["Text"].SetValue(string.Empty);
            item.Properties["Time"].SetValue(DateTime.Now);
        }
    }
}
