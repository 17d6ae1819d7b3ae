/*
 * Turns an enum value into display text, using its DescriptionAttribute and, when asked, the
 * matching application resource.
 */
using System.ComponentModel;
using System.Windows;

namespace SpinFire.Common.Utilities
{
    public static class EnumUtilities
    {
        public static string GetDescription(this System.Enum enumValue, bool showLocalized)
        {
            var attrib = enumValue.GetType().GetField(enumValue.ToString()).
                GetCustomAttributes(typeof(DescriptionAttribute), false);
            // A value with no DescriptionAttribute falls back to its own name.
            if (attrib.Length == 0)
                return enumValue.ToString();

            var strDescr = ((DescriptionAttribute) attrib[0]).Description;

            if (!showLocalized)
                return strDescr;

            // Localizes only when the description is a key in the application resources; otherwise
            // the raw description is returned.
            if (!Application.Current.Resources.Contains(strDescr))
                return strDescr;

            return Application.Current.TryFindResource(strDescr).ToString();
        }
    }
}
