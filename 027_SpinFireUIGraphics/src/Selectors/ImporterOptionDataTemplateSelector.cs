using SpinFire.UI.Graphics.ViewModels;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Selectors
{
    /// <summary>
    /// Picks a DataTemplate for each option entry from its option type. Each template is exposed as
    /// a public property so it can be set in XAML or reloaded by name through ReloadTemplates.
    /// </summary>
    public class ImporterOptionDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Each backing field pairs with one DataTemplate property below; ReloadTemplates works
        /// through the properties, so a template held in a field with no property is never
        /// reloaded.
        /// </summary>
        private DataTemplate default_data_template;
        private DataTemplate boolean_data_template;
        private DataTemplate enumComboBox_data_template;
        private DataTemplate enumRadioButtons_data_template;
        private DataTemplate double_data_template;
        private DataTemplate sizeF_data_template;
        private DataTemplate int_data_template;
        private DataTemplate path_data_template;
        private DataTemplate textFontAndColor_data_template;
        private DataTemplate color_data_template;
        private DataTemplate stamp_data_template;
        private DataTemplate standardViews_data_template;
        private DataTemplate colorPalettes_data_template;
        private DataTemplate font_data_template;
        private DataTemplate material_data_template;
        private DataTemplate shortcutToolBar_data_template;
        private DataTemplate packing3DContainer_data_template;
        private DataTemplate listOptions_data_template;
        private DataTemplate uri_data_template;
        private DataTemplate checkboxList_data_template;
        private DataTemplate string_data_template;
        private DataTemplate performanceMode_data_template;

        /// <summary>
        /// Gets/Sets the <see cref="DataTemplate"/> that should be used for items that do not have an appropriate type
        /// </summary>
        public DataTemplate DefaultDataTemplate { get => default_data_template; set => default_data_template = value; }
        /// <summary>
        /// Gets/Sets the <see cref="DataTemplate"/> to be used for boolean values
        /// </summary>
        public DataTemplate BooleanDataTemplate { get => boolean_data_template; set => boolean_data_template = value; }
        /// <summary>
        /// Gets/Sets the <see cref="DataTemplate"/> to be used for Enum values
        /// </summary>
        public DataTemplate EnumComboBoxDataTemplate { get => enumComboBox_data_template; set => enumComboBox_data_template = value; }
        /// <summary>
        /// Gets/Sets the <see cref="DataTemplate"/> to be used for Enum values
        /// </summary>
        public DataTemplate EnumRadioButtonsDataTemplate { get => enumRadioButtons_data_template; set => enumRadioButtons_data_template = value; }
        /// <summary>
        /// Gets/Sets the <see cref="DataTemplate"/> to be used for double values
        /// </summary>
        public DataTemplate DoubleDataTemplate { get => double_data_template; set => double_data_template = value; }
        /// <summary>
        /// Gets/Sets the <see cref="DataTemplate"/> to be used for SizeF values
        /// </summary>
        public DataTemplate SizeFDataTemplate { get => sizeF_data_template; set => sizeF_data_template = value; }
        /// <summary>
        /// Gets/Sets the <see cref="DataTemplate"/> to be used for int values
        /// </summary>
        public DataTemplate IntegerDataTemplate { get => int_data_template; set => int_data_template = value; }
        /// <summary>
        /// Gets/Sets the <see cref="DataTemplate"/> to be used for Path values
        /// </summary>
        public DataTemplate PathDataTemplate { get => path_data_template; set => path_data_template = value; }
        /// <summary>
        /// Gets/Sets the <see cref="DataTemplate"/> to be used for Text Annotation value
        /// </summary>
        public DataTemplate TextFontAndColorDataTemplate { get => textFontAndColor_data_template; set => textFontAndColor_data_template = value; }
        /// <summary>
        /// Gets/Sets the <see cref="DataTemplate"/> to be used for Color Settings
        /// </summary>
        public DataTemplate ColorDataTemplate { get => color_data_template; set => color_data_template = value; }
        /// <summary>
        /// Gets/Sets the <see cref="DataTemplate"/> to be used for Stamp Settings
        /// </summary>
        public DataTemplate StampsDataTemplate { get => stamp_data_template; set => stamp_data_template = value; }
        /// <summary>
        /// Gets/Sets the <see cref="DataTemplate"/> to be used for Standard Views
        /// </summary>
        public DataTemplate StandardViewsDataTemplate { get => standardViews_data_template; set => standardViews_data_template = value; }
        /// <summary>
        /// Gets/Sets the <see cref="DataTemplate"/> to be used for Color Palette settings
        /// </summary>
        public DataTemplate ColorPalettesDataTemplate { get => colorPalettes_data_template; set => colorPalettes_data_template = value; }
        /// <summary>
        /// Gets/Sets the <see cref="DataTemplate"/> to be used for Fonts
        /// </summary>
        public DataTemplate FontDataTemplate { get => font_data_template; set => font_data_template = value; }
        /// <summary>
        /// Gets/Sets the <see cref="DataTemplate"/> to be used for Material settings
        /// </summary>
        public DataTemplate MaterialsDataTemplate { get => material_data_template; set => material_data_template = value; }
        /// <summary>
        /// Gets/Sets the <see cref="DataTemplate"/> to be used for Shortcut Tool Bar settings
        /// </summary>
        public DataTemplate ShortcutToolBarDataTemplate { get => shortcutToolBar_data_template; set => shortcutToolBar_data_template = value; }
        /// <summary>
        /// Gets/Sets the <see cref="DataTemplate"/> to be used for 3D Container settings
        /// </summary>
        public DataTemplate Packing3DContainerDataTemplate { get => packing3DContainer_data_template; set => packing3DContainer_data_template = value; }
        /// <summary>
        /// Gets/Sets the <see cref="DataTemplate"/> to be used for List settings
        /// </summary>
        public DataTemplate ListOptionsDataTemplate { get => listOptions_data_template; set => listOptions_data_template = value; }
        /// <summary>
        /// Gets/Sets the <see cref="DataTemplate"/> to be used for Uri settings
        /// </summary>
        public DataTemplate UriDataTemplate { get => uri_data_template; set => uri_data_template = value; }
        /// <summary>
        /// Gets/Sets the <see cref="DataTemplate"/> to be used for Checkbox List settings
        /// </summary>
        public DataTemplate CheckboxListDataTemplate { get => checkboxList_data_template; set => checkboxList_data_template = value; }
        /// <summary>
        /// Gets/Sets the <see cref="DataTemplate"/> to be used for String settings
        /// </summary>
        public DataTemplate StringDataTemplate { get => string_data_template; set => string_data_template = value; }
        /// <summary>
        /// Gets/Sets the <see cref="DataTemplate"/> to be used for Performance Mode settings
        /// </summary>
        public DataTemplate PerformanceModeDataTemplate { get => performanceMode_data_template; set => performanceMode_data_template = value; }

        /// <summary>
        /// Maps an option's OptionViewModelType to one of the template properties; anything that is
        /// not an OptionViewModel, and any type without a case, gets DefaultDataTemplate. A
        /// template that was never assigned comes back as null.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is OptionViewModel optionViewModel)
            {
                switch (optionViewModel.OptionViewModelType)
                {
                    // Each case returns the property rather than its backing field, so a template
                    // assigned in XAML or by ReloadTemplates is the one used.
                    case OptionViewModel.OptionType.Uri:
                        return UriDataTemplate;
                    case OptionViewModel.OptionType.ColorPalettes:
                        return ColorPalettesDataTemplate;
                    case OptionViewModel.OptionType.Materials:
                        return MaterialsDataTemplate;
                    case OptionViewModel.OptionType.StandardViews:
                        return StandardViewsDataTemplate;
                    case OptionViewModel.OptionType.Stamps:
                        return StampsDataTemplate;
                    case OptionViewModel.OptionType.Boolean:
                    // PMIAdvanced options are shown with the same layout as plain yes/no values.
                    case OptionViewModel.OptionType.PMIAdvanced:
                        return BooleanDataTemplate;
                    case OptionViewModel.OptionType.Enum:
                    // TessellationAdvanced options share the combo-box layout used for ordinary
                    // enum values.
                    case OptionViewModel.OptionType.TessellationAdvanced:
                        return EnumComboBoxDataTemplate;
                    case OptionViewModel.OptionType.EnumRadioButtons:
                        return EnumRadioButtonsDataTemplate;
                    case OptionViewModel.OptionType.Double:
                        return DoubleDataTemplate;
                    case OptionViewModel.OptionType.Int:
                        return IntegerDataTemplate;
                    case OptionViewModel.OptionType.Color:
                        return ColorDataTemplate;
                    case OptionViewModel.OptionType.TextFontAndColor:
                        return TextFontAndColorDataTemplate;
                    case OptionViewModel.OptionType.Font:
                        return FontDataTemplate;
                    case OptionViewModel.OptionType.Path:
                        return PathDataTemplate;
                    case OptionViewModel.OptionType.List:
                        return ListOptionsDataTemplate;
                    case OptionViewModel.OptionType.ShortcutToolBar:
                        return ShortcutToolBarDataTemplate;
                    case OptionViewModel.OptionType.Packing3DContainer:
                        return Packing3DContainerDataTemplate;
                    case OptionViewModel.OptionType.SizeF:
                        return SizeFDataTemplate;
                    case OptionViewModel.OptionType.CheckboxList:
                        return CheckboxListDataTemplate;
                    case OptionViewModel.OptionType.String:
                        return StringDataTemplate;
                    case OptionViewModel.OptionType.PerformanceMode:
                        return PerformanceModeDataTemplate;
                    // Option types added to OptionViewModel.OptionType without a matching case
                    // land here and show the default layout, so a new type needs its own case to
                    // get a specific template.
                    default:
                        // Reads the backing field directly; it always holds the same value as
                        // DefaultDataTemplate, since that property only wraps this field.
                        return default_data_template;
                }
            }
            // Items of any other type, including null, also fall back to the default layout.
            return default_data_template;
        }

        /// <summary>
        /// Replaces every DataTemplate property with the resource of the same name looked up from
        /// the application's resources, discarding any templates that were set directly on this
        /// instance.
        /// </summary>
        public void ReloadTemplates()
        {
            // Find all DataTemplate properties and call TryFindResource on them for reloading when the Selector is reused in a new context
            foreach (var property in this.GetType().GetProperties().Where(a => a.PropertyType == typeof(DataTemplate)))
            {
                // The resource key is the property name itself, so a template resource must be
                // keyed exactly like its property (for example "BooleanDataTemplate"); if no
                // resource matches, the property is set to null rather than kept.
                property.SetValue(this, Application.Current.TryFindResource(property.Name));
            }
        }
    }
}
