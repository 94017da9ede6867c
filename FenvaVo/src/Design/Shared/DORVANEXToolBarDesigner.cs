/*
 * Records where a command bar sits, namely whether it floats, its row index and its dock edge, in
 * the CommandBarInfo struct, whose properties are read-only. CommandBarInfoConverter converts it
 * for designers. The text form lists IsFloating, RowIndex and the dock edge in that order, joined
 * by the culture's list separator and a space, with the edge written by an EnumConverter as its
 * member name. ConvertFrom reverses this by splitting on the first character of the separator.
 * Code generation uses an InstanceDescriptor for the three-argument constructor. Since no property
 * has a setter, a property grid edit goes through CreateInstance, which builds a new struct from
 * the edited values.
 */
using System;
using System.Reflection;
using FenvaVo.Shared;

namespace FenvaVo.Design.Shared
{
    /// <summary>
    /// Set only through the constructor; the implicit default struct has IsFloating false, RowIndex
    /// 0 and the DockEdge value numbered zero.
    /// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(CommandBarInfoConverter))]
    public struct CommandBarInfo
    {
        private bool _isFloating;
        private int _nRowIndex;
        private DockEdge _DockEdge;

        public CommandBarInfo(bool floating, int row, DockEdge edge)
        {
            _isFloating = floating;
            _nRowIndex = row;
            _DockEdge = edge;
        }

        public bool IsFloating
        {
            get
            {
                return _isFloating;
            }
        }

        public int RowIndex
        {
            get
            {
                return _nRowIndex;
            }
        }

        public DockEdge CurrentDockEdge
        {
            get
            {
                return _DockEdge;
            }
        }


    }

    /// <summary>
    /// Converts CommandBarInfo to and from the three-part text and to an InstanceDescriptor, and
    /// rebuilds it for property grids.
    /// </summary>
    public class CommandBarInfoConverter : System.ComponentModel.TypeConverter
    {
        // Overrides the CanConvertFrom method of TypeConverter.
        // The ITypeDescriptorContext interface provides the context for the
        // conversion. Typically, this interface is used at design time to 
        // provide information about the design-time container.
        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
        {
            // Strings are the only extra source type; others are passed to the base converter.
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        // Overrides the CanConvertTo method of TypeConverter.
        public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destinationType)
        {
            // InstanceDescriptor support is what lets a designer write a constructor call for this
            // struct into generated code.
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                return true;
            }
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                try
                {
                    string stringValue = ((string)value).Trim();
                    // Blank or whitespace-only text gives the default struct instead of an error.
                    if (stringValue.Length == 0)
                    {
                        return new CommandBarInfo();
                    }
                    if (culture == null)
                    {
                        culture = System.Globalization.CultureInfo.CurrentCulture;
                    }
                    // Splits on the first character of the list separator, ',' under en-US, and
                    // the tokens keep the space that ConvertTo puts after it.
                    char sep = culture.TextInfo.ListSeparator[0];
                    string[] tokens = ((string)value).Split(sep);
                    // Exactly three parts are needed: the floating flag, the row and the edge.
                    if (tokens.Length != 3)
                    {
                        throw new ArgumentException("Can't convert");
                    }
                    System.ComponentModel.TypeConverter boolConverter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Boolean));
                    System.ComponentModel.TypeConverter intConverter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(int));
                    // Order here is bool, int, enum, unlike the ToolbarButtonState texts, which
                    // start with the integer ID.
                    bool fIsFloating = (bool) boolConverter.ConvertFromString(context, culture, tokens[0]);
                    int nRowIndex = (int)intConverter.ConvertFromString(context, culture, tokens[1]);
                    // EnumConverter reads the edge by member name, so the third token must name a
                    // DockEdge member.
                    System.ComponentModel.EnumConverter enumConverter = new System.ComponentModel.EnumConverter(typeof (DockEdge));
                    DockEdge dockEdge = (DockEdge)enumConverter.ConvertFromString(context, culture, tokens[2]); 
                    return new CommandBarInfo(fIsFloating, nRowIndex, dockEdge);
                }
                catch
                {
                    // Any failure, including a bad count, an unparsable row or an unknown edge
                    // name, becomes an ArgumentException with this fixed text.
                    throw new ArgumentException("Can't convert '");
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is CommandBarInfo)
            {
                CommandBarInfo info = (CommandBarInfo)value;

                if (culture == null)
                {
                    culture = System.Globalization.CultureInfo.CurrentCulture;
                }
                // A bar docked in row 2 and not floating becomes "False, 2, " followed by the
                // edge's member name under en-US.
                string sep = culture.TextInfo.ListSeparator + " ";
                string[] props = new String[3];
                // The index walks the props array in the same order that ConvertFrom reads tokens.
                int i = 0;
                System.ComponentModel.TypeConverter boolConverter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Boolean));
                props[i++] = boolConverter.ConvertToString(context, culture, info.IsFloating);
                System.ComponentModel.TypeConverter intConverter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(int));
                props[i++] = intConverter.ConvertToString(context, culture, info.RowIndex);
                System.ComponentModel.EnumConverter enumConverter = new System.ComponentModel.EnumConverter(typeof(DockEdge));
                props[i++] = enumConverter.ConvertToString(context, culture, info.CurrentDockEdge);
                return String.Join(sep, props);
            }
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) && value is CommandBarInfo)
            {
                CommandBarInfo info = (CommandBarInfo)value;

                // Looks up the (bool, int, DockEdge) constructor; if it is not found the request
                // falls through to the base converter.
                ConstructorInfo ctor = typeof(CommandBarInfo).GetConstructor(new Type[]
                                                                                        {
                                                                                            typeof(bool),
                                                                                            typeof(int),
                                                                                            typeof(DockEdge)
                                                                                        });
                if (ctor != null)
                {
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ctor, new object[]
                                                                                             {
                                                                                                info.IsFloating,
                                                                                                info.RowIndex,
                                                                                                info.CurrentDockEdge
                                                                                             });
                }
            }
            // Other destination types, or values that are not CommandBarInfo, go to the base
            // converter.
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object CreateInstance(System.ComponentModel.ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            // Keys are the property names; a missing entry unboxes null and throws, so renaming a
            // property breaks grid editing.
            return new CommandBarInfo((bool)propertyValues["IsFloating"], (int)propertyValues["RowIndex"], (DockEdge)propertyValues["CurrentDockEdge"]);
        }

        public override bool GetCreateInstanceSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            // Needed because the struct has no setters, so the grid must replace the whole value
            // when one part changes.
            return true;
        }

        public override System.ComponentModel.PropertyDescriptorCollection GetProperties(System.ComponentModel.ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            System.ComponentModel.PropertyDescriptorCollection pdc = System.ComponentModel.TypeDescriptor.GetProperties(typeof(CommandBarInfo), attributes);
            // Shows the parts in the same order as the text form.
            return pdc.Sort(new string[] { "IsFloating", "RowIndex", "CurrentDockEdge" });
        }

        public override bool GetPropertiesSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
