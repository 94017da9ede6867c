/*
 * Lets a property grid expand a GridElementColor into its properties and show a one-line summary
 * of them.
 */
using System;
using System.ComponentModel;

namespace FenvaVo.Controls.Grid
{
	public class GridElementColorConverter : ExpandableObjectConverter
	{
		public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destinationType)
		{
		    if (destinationType == typeof(GridElementColor))
            {
                return true;
            }
			
            return base.CanConvertTo(context, destinationType);
		}
		
		public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
		    GridElementColor obj = value as GridElementColor;
            if (destinationType == typeof(string) 
		        && obj != null)
            {
            	// Builds "startR;G;B, endR;G;B, angle, fillMode" with alpha dropped; for example,
            	// start (255, 0, 0), an empty end color and angle 45 give "255;0;0, 0;0;0, 45, "
            	// followed by the fill mode's name.
            	string str = "" + obj.StartColor.R.ToString() + ";";
				str += obj.StartColor.G.ToString() + ";";
			    str += obj.StartColor.B.ToString() + ", ";
				str += obj.EndColor.R.ToString() + ";";
				str += obj.EndColor.G.ToString() + ";";
			    str += obj.EndColor.B.ToString() + ", ";
			    // float.ToString() uses the current culture rather than the culture argument, so
			    // 1.5 may appear as "1,5".
			    str += obj.Angle.ToString() + ", ";
			    str += obj.FillMode.ToString();
		        
                return str;
            }
			
            return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
