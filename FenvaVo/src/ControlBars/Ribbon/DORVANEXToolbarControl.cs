/*
 * Holds per-button toolbar settings in two small classes, ToolbarButtonState (ID, Visible) and
 * MiniToolbarButtonState (ID, RowStart, Width). Each class has a TypeConverter that the component
 * model uses to turn it into text and back, and into design-time code. The text form is the values
 * joined by the culture's list separator plus a space. It is read back by splitting on the first
 * character of that separator and passing each token to the stock int and bool converters. For
 * code generation the converters return an InstanceDescriptor that names the all-argument
 * constructor with the current values. Property grids list members in a fixed order and rebuild a
 * new instance from edited values through CreateInstance, since ID has no setter.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace FenvaVo.ControlBars.Ribbon
{
    /// <summary>
    /// Pairs a button ID with its visibility; the ID can only be set through the constructor, while
    /// Visible stays writable afterwards.
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(ToolbarButtonStateConverter))]
    public class ToolbarButtonState
    {
        /// <summary>
        /// Leaves ID at 0 and Visible false; ConvertFrom also returns this state for an empty or
        /// whitespace-only string.
        /// </summary>
        public ToolbarButtonState()
        {
        }

        public ToolbarButtonState(int id, bool visible)
        {
            m_id = id;
            m_bVisible = visible;
        }

        public int ID
        {
            get { return m_id; }
        }

        public bool Visible
        {
            get { return m_bVisible; }
            set { m_bVisible = value; }
        }

        private int m_id;

        private bool m_bVisible;
    }

    /// <summary>
    /// Converts ToolbarButtonState to and from the two-part "ID, Visible" text and to an
    /// InstanceDescriptor, and lets property grids rebuild it from edited sub-values.
    /// </summary>
    public class ToolbarButtonStateConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof (string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof (System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                return true;
            }
            if (destinationType == typeof (string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
                                           object value)
        {
            // Only strings are parsed here; any other source type is passed to the base converter,
            // which reports it as unsupported.
            if (value is string)
            {
                try
                {
                    string stringValue = ((string) value).Trim();
                    // The trimmed copy is used only for this emptiness check, so blank input gives
                    // a default state instead of an error.
                    if (stringValue.Length == 0)
                    {
                        return new ToolbarButtonState();
                    }
                    if (culture == null)
                    {
                        culture = System.Globalization.CultureInfo.CurrentCulture;
                    }
                    // Only the first character of the list separator splits the text; with en-US
                    // this is ',', matching the ", " that ConvertTo writes.
                    char sep = culture.TextInfo.ListSeparator[0];
                    // Splits the untrimmed original, and tokens are not trimmed here, so "5, True"
                    // yields "5" and " True", and the space is left to the stock converters.
                    string[] tokens = ((string) value).Split(sep);
                    // Exactly two parts are required, so "5" or "5, True, 1" is rejected.
                    if (tokens.Length != 2)
                    {
                        throw new ArgumentException("Can't convert");
                    }
                    TypeConverter boolConverter = TypeDescriptor.GetConverter(typeof (Boolean));
                    TypeConverter intConverter = TypeDescriptor.GetConverter(typeof (int));
                    // Token order must match ConvertTo: the integer ID first, then the visibility
                    // flag.
                    int id = (int) intConverter.ConvertFromString(context, culture, tokens[0]);
                    bool visible = (bool) boolConverter.ConvertFromString(context, culture, tokens[1]);
                    return new ToolbarButtonState(id, visible);
                }
                catch
                {
                    // Every failure inside the try, whether the count check or a parse error from
                    // the int or bool converter, surfaces as a new ArgumentException with this
                    // fixed text, and the original exception is not kept.
                    throw new ArgumentException("Can't convert '");
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
                                         object value, Type destinationType)
        {
            // Writes ID then Visible through the culture-aware stock converters; for ID 5 visible
            // under en-US the result is "5, True", which ConvertFrom reads back.
            if (destinationType == typeof (string) && value is ToolbarButtonState)
            {
                ToolbarButtonState state = (ToolbarButtonState) value;

                if (culture == null)
                {
                    culture = System.Globalization.CultureInfo.CurrentCulture;
                }
                // A space follows the separator for readability only; parsing splits on the
                // separator character, so the space stays in the second token.
                string sep = culture.TextInfo.ListSeparator + " ";
                string[] props = new String[2];
                TypeConverter intConverter = TypeDescriptor.GetConverter(typeof (int));
                props[0] = intConverter.ConvertToString(context, culture, state.ID);
                TypeConverter boolConverter = TypeDescriptor.GetConverter(typeof (Boolean));
                props[1] = boolConverter.ConvertToString(context, culture, state.Visible);
                return String.Join(sep, props);
            }
            // The descriptor lets the designer emit a constructor call with the current ID and
            // Visible values in generated code.
            if (destinationType == typeof (System.ComponentModel.Design.Serialization.InstanceDescriptor) &&
                value is ToolbarButtonState)
            {
                ToolbarButtonState state = (ToolbarButtonState) value;

                // The constructor is looked up by its exact parameter types (int, bool); if that
                // signature changes, ctor is null and the request falls through to the base
                // converter.
                System.Reflection.ConstructorInfo ctor = typeof (ToolbarButtonState).GetConstructor(new Type[]
                                                                                                        {
                                                                                                            typeof
                                                                                                                (int),
                                                                                                            typeof
                                                                                                                (bool)
                                                                                                        });
                if (ctor != null)
                {
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ctor, new object[]
                                                                                                        {
                                                                                                            state.ID,
                                                                                                            state.
                                                                                                                Visible
                                                                                                        });
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // The grid supplies values keyed by property name; a missing key gives null, and
            // unboxing it to int or bool throws, so these names must match the property names.
            return new ToolbarButtonState((int) propertyValues["ID"], (bool) propertyValues["Visible"]);
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            // Tells the grid that changing one sub-property needs a whole new object built by
            // CreateInstance, because ID is read-only.
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(typeof (ToolbarButtonState), attributes);
            // Puts ID before Visible in the grid instead of the default ordering.
            return pdc.Sort(new string[] {"ID", "Visible"});
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }

    /// <summary>
    /// Button layout entry for the mini toolbar: an ID fixed at construction, whether the button
    /// starts a new row, and a width where -1 is set whenever no width is given.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(MiniToolbarButtonStateConverter))]
    public class MiniToolbarButtonState
    {
        private int m_id;

        private bool m_bRowStart;

        private int m_width;

        /// <summary>
        /// Width starts at -1 here and in the two-argument constructor; ID is 0 and RowStart is
        /// false.
        /// </summary>
        public MiniToolbarButtonState()
        {
            m_width = -1;
        }
            
        public MiniToolbarButtonState(int id, bool start, int width)
        {
            m_id = id;
            m_bRowStart = start;
            m_width = width;
        }

        public MiniToolbarButtonState(int id, bool start)
        {
            m_id = id;
            m_bRowStart = start;
            m_width = -1;
        }

        public int ID
        {
            get { return m_id; }
        }

        public bool RowStart
        {
            get { return m_bRowStart; }
            set { m_bRowStart = value; }
        }

        public int Width
        {
            get { return m_width; }
            set { m_width = value; }
        }
    }

    /// <summary>
    /// Converts MiniToolbarButtonState to and from the three-part "ID, RowStart, Width" text and to
    /// an InstanceDescriptor, in the same way as the ToolbarButtonState converter.
    /// </summary>
    public class MiniToolbarButtonStateConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof (string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof (System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                return true;
            }
            if (destinationType == typeof (string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
                                           object value)
        {
            if (value is string)
            {
                try
                {
                    string stringValue = ((string) value).Trim();
                    // Blank input yields the parameterless state, so Width comes back as -1 and
                    // not 0.
                    if (stringValue.Length == 0)
                    {
                        return new MiniToolbarButtonState();
                    }
                    if (culture == null)
                    {
                        culture = System.Globalization.CultureInfo.CurrentCulture;
                    }
                    char sep = culture.TextInfo.ListSeparator[0];
                    string[] tokens = ((string) value).Split(sep);
                    // All three parts are required; a two-part string such as "7, True" is
                    // rejected even though a two-argument constructor exists.
                    if (tokens.Length != 3)
                    {
                        throw new ArgumentException("Can't convert");
                    }
                    TypeConverter boolConverter = TypeDescriptor.GetConverter(typeof (Boolean));
                    TypeConverter intConverter = TypeDescriptor.GetConverter(typeof (int));
                    int id = (int) intConverter.ConvertFromString(context, culture, tokens[0]);
                    bool start = (bool) boolConverter.ConvertFromString(context, culture, tokens[1]);
                    // Width goes through the int converter, so "-1" parses back to the default
                    // width.
                    int width = (int)intConverter.ConvertFromString(context, culture, tokens[2]);
                    return new MiniToolbarButtonState(id, start, width);
                }
                catch
                {
                    // Replaces any parse or count failure with one ArgumentException carrying this
                    // fixed text.
                    throw new ArgumentException("Can't convert '");
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
                                         object value, Type destinationType)
        {
            if (destinationType == typeof (string) && value is MiniToolbarButtonState)
            {
                MiniToolbarButtonState state = (MiniToolbarButtonState) value;

                if (culture == null)
                {
                    culture = System.Globalization.CultureInfo.CurrentCulture;
                }
                // For ID 7, RowStart true and width -1 under en-US the text is "7, True, -1".
                string sep = culture.TextInfo.ListSeparator + " ";
                string[] props = new String[3];
                TypeConverter intConverter = TypeDescriptor.GetConverter(typeof (int));
                TypeConverter boolConverter = TypeDescriptor.GetConverter(typeof (Boolean));
                props[0] = intConverter.ConvertToString(context, culture, state.ID);
                props[1] = boolConverter.ConvertToString(context, culture, state.RowStart);
                props[2] = intConverter.ConvertToString(context, culture, state.Width);

                return String.Join(sep, props);
            }
            if (destinationType == typeof (System.ComponentModel.Design.Serialization.InstanceDescriptor) &&
                value is MiniToolbarButtonState)
            {
                MiniToolbarButtonState state = (MiniToolbarButtonState) value;

                // Matches the (int, bool, int) constructor, so generated code always passes Width
                // explicitly, including -1.
                System.Reflection.ConstructorInfo ctor = typeof (MiniToolbarButtonState).GetConstructor(new Type[]
                                                                                                        {
                                                                                                            typeof
                                                                                                                (int),
                                                                                                            typeof
                                                                                                                (bool),
                                                                                                            typeof
                                                                                                                (int)
                                                                                                        });
                if (ctor != null)
                {
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ctor, new object[]
                                                                                                        {
                                                                                                            state.ID,
                                                                                                            state.RowStart,
                                                                                                            state.Width
                                                                                                        });
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Keys must match the property names ID, RowStart and Width; a missing entry makes the
            // unboxing cast throw.
            return new MiniToolbarButtonState((int) propertyValues["ID"], (bool) propertyValues["RowStart"], (int) propertyValues["Width"]);
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(typeof (MiniToolbarButtonState), attributes);
            // Orders the grid as ID, RowStart, then Width.
            return pdc.Sort(new string[] {"ID", "RowStart", "Width"});
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
