/*
 * Turns an enum value into display text by trying, in order, the FieldDisplayNameAttribute on the
 * member with the value's name, an application resource keyed by that name, and the plain name;
 * destinationType is not consulted.
 */
using SpinFire.Common.Attributes;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows;
namespace SpinFire.Common.Converters
{
    public class EnumToStringTypeConverter : System.ComponentModel.TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value == null) { return null; }

            string valueString = value.ToString();
            // A value whose text names no member, such as an undefined number, skips the attribute
            // step.
            MemberInfo[] member = value.GetType().GetMember(valueString);
            if (member.Length > 0)
            {
                FieldDisplayNameAttribute fieldDisplayNameAttribute = member[0].GetCustomAttribute<FieldDisplayNameAttribute>(false);
                if (fieldDisplayNameAttribute != null)
                {
                    return fieldDisplayNameAttribute.DisplayName;
                }
            }

            var o = Application.Current.TryFindResource(valueString);
            if (o != null)
            {
                return o.ToString();
            }

            return valueString;
        }
    }
}
