using System;
using System.ComponentModel;
using System.Globalization;

namespace FenvaVo.Controls.Grid
{
	/// <summary>
	/// Provides a type converter to convert GridCellVisualStyle properties values between different data types.
	/// </summary>
	public class GridCellVisualStyleConverter : ExpandableObjectConverter
	{
		/// <summary>
		/// Gets whether this converter can convert a type to a GridCellVisualStyle property value.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext containing format context.</param>
		/// <param name="destinationType">A Type representing the type to convert to.</param>
		/// <returns>True if conversion can be performed, false otherwise.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if(destinationType == typeof(GridCellVisualStyle) )
			{
				return true;
			}
			// Other destination types fall back to ExpandableObjectConverter behavior.
			return base.CanConvertTo (context, destinationType);
		}

		/// <summary>
		/// Converts a GridCellVisualStyle property value to the specified type.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext containing format context.</param>
		/// <param name="culture">A CultureInfo class specifying a set of culture related data.</param>
		/// <param name="value">Object being converted.</param>
		/// <param name="destinationType">Type to convert value to.</param>
		/// <returns>Returns a converted property value.</returns>
		public override object ConvertTo (ITypeDescriptorContext context, CultureInfo culture, Object value, Type destinationType)
		{
			GridCellVisualStyle cellVisualStyle = value as GridCellVisualStyle;
			if (destinationType == typeof(string) && cellVisualStyle != null)
			{
				// Shows a fixed placeholder in the property grid; the expandable converter lists
				// the individual properties under it.
				return "GridCellVisualStyle {}";
			}
			return base.ConvertTo (context, culture, value, destinationType);
		}
	}
}
