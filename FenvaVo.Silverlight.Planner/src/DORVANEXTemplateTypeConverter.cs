/*
 * Base TypeConverter for a type T that accepts only strings as input and produces strings, or the
 * value itself when the destination type can hold it. The public ConvertFrom and ConvertTo pass
 * the work to internal virtual hooks, which return null to mean "not handled". The base then falls
 * back or throws with a message built from resource formats. Derived converters override only the
 * hooks.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using FenvaVo.Silverlight.Planner.Properties;

namespace FenvaVo.Silverlight.Planner
{
  /// <summary>
  /// Представляет базовый класс, который можно использовать для сопоставления типов данных Silverlight с типами XML-схемы. 
  /// </summary>
  public class DORVANEXTemplateTypeConverter<T> : TypeConverter
  {
    public override Boolean CanConvertFrom(ITypeDescriptorContext typeDescriptorContext, Type sourceType)
    {
      if (sourceType == null)
        throw new ArgumentNullException("sourceType");
      // A source type counts as convertible only when its type code is String.
      return Type.GetTypeCode(sourceType) == TypeCode.String;
    }
    public override Boolean CanConvertTo(ITypeDescriptorContext typeDescriptorContext, Type destinationType)
    {
      if (destinationType == null)
        throw new ArgumentNullException("destinationType");
      // String is checked both by type code and by type; IsAssignableFrom also accepts Object and
      // any base type or interface of T.
      return
        (Type.GetTypeCode(destinationType) == TypeCode.String) ||
        (destinationType == typeof(String)) ||
        (destinationType.IsAssignableFrom(typeof(T)));
    }
    public override Object ConvertFrom(ITypeDescriptorContext typeDescriptorContext, CultureInfo cultureInfo, Object source)
    {
      // A null source returns null without calling the hook.
      if (source == null)
        return null;
      var result = InternalConvertFrom(typeDescriptorContext, cultureInfo, source);
      // A null result from the hook becomes a FormatException, so a non-null source can never
      // convert to null.
      if (result != null)
        return result;

      throw new FormatException(GetInvalidConvertFromMessage(CultureInfo.CurrentCulture, source));
    }
    public override object ConvertTo(ITypeDescriptorContext typeDescriptorContext, CultureInfo cultureInfo, Object value, Type destinationType)
    {
      if (destinationType == null)
        throw new ArgumentNullException("destinationType");
      var result = InternalConvertTo(typeDescriptorContext, cultureInfo, value, destinationType);
      if (result != null)
        return result;
      // Fallbacks when the hook returns null: reference-type destinations receive null for a null
      // value, a value that is already assignable is returned as-is, and anything else throws
      // NotSupportedException.
      if ((value == null) && !destinationType.IsValueType)
        return null;

      if ((value != null) && destinationType.IsAssignableFrom(value.GetType()))
        return value;

      throw new NotSupportedException(GetInvalidConvertToMessage(CultureInfo.CurrentCulture, value, destinationType));
    }
    internal virtual Object InternalConvertFrom(ITypeDescriptorContext typeDescriptorContext, CultureInfo cultureInfo, Object source)
    {
      return null;
    }
    internal virtual Object InternalConvertTo(ITypeDescriptorContext typeDescriptorContext, CultureInfo cultureInfo, Object value, Type destinationType)
    {
      return null;
    }
    internal String GetInvalidConvertFromMessage(CultureInfo cultureInfo, Object value)
    {
      // The message is filled with the converter's class name, the source value and T's name.
      return String.Format(CultureInfo.CurrentCulture, Resources.TypeConverters_ConvertFrom_CannotConvertFromType, this.GetType().Name, value, typeof(T).Name);
    }
    internal String GetInvalidConvertToMessage(CultureInfo cultureInfo, Object value, Type destinationType)
    {
      // "(null)" stands in for the type name when the value is null.
      return String.Format(CultureInfo.CurrentCulture, Resources.TypeConverters_Convert_CannotConvert,
              this.GetType().Name, value != null ? value.GetType().FullName : "(null)", destinationType.Name);
    }
  }
}
