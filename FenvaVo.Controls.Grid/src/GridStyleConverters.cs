using System;
using System.ComponentModel;
using System.Globalization;

namespace FenvaVo.Controls.Grid
{
	/// <summary>
	/// Shows a style object as an expandable property with a fixed summary text.
	/// </summary>
	public class GridStyleConverter<T> : ExpandableObjectConverter where T : class
	{
		/// <summary>
		/// Conversion to T itself is reported as supported; every other type is left to the base
		/// converter.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(T))
				return true;
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// The grid shows only the type name as a fixed summary, e.g. "ExpandBoxVisualStyle
			// {}", whatever the style's values are.
			if (destinationType == typeof(string) && value is T)
				return typeof(T).Name + " {}";
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>
	/// One closed converter for each style type.
	/// </summary>
	public class ExpandBoxVisualStyleConverter : GridStyleConverter<ExpandBoxVisualStyle> { }
	public class FilterButtonVisualStyleConverter : GridStyleConverter<FilterButtonVisualStyle> { }
	public class SelectAllCellVisualStyleConverter : GridStyleConverter<SelectAllCellVisualStyle> { }
	public class GridVisualStyleDefConverter : GridStyleConverter<GridVisualStyleDef> { }

	/// <summary>
	/// Colour editor of GridVisualStyleDef's colours.
	/// </summary>
	public class GridColorEditor : System.Drawing.Design.ColorEditor { }
}
