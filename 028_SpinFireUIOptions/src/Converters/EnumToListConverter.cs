/*
 * Turns a bound enum option model into the collection its EnumItemByObject exposes, for binding.
 * Any value that is not a BaseEnumOptionModel, null included, converts to null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models.Options;

namespace SpinFire.UI.Options.Converters
{
    public class EnumToListConverter : System.Windows.Markup.MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var enumOptionModel = value as BaseEnumOptionModel;
            if (enumOptionModel != null)
            {
                return enumOptionModel.EnumItemByObject;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Handing back this instance lets XAML use the converter inline, with no resource
        /// declaration.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
