// Stand-in for Xceed.Wpf.Toolkit.PropertyGrid.EditorTemplateDefinition, written from the callers in
// this repository (TargetProperties as a comma-separated list of property names, or holding
// property types, EditingTemplate): the editor a property grid shows for the properties it names,
// else for those of the types it holds (or types derived from them), whose data context is the
// row's PropertyItem.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    public class EditorTemplateDefinition
    {
        [TypeConverter(typeof(ListConverter))]
        public IList TargetProperties { get; set; } = new List<object>();

        public DataTemplate EditingTemplate { get; set; }
    }

    /// <summary>Reads "A, B" as the list of names A and B.</summary>
    public class ListConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string);

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) =>
            ((string)value).Split(',').Select(name => name.Trim()).ToList();
    }
}
