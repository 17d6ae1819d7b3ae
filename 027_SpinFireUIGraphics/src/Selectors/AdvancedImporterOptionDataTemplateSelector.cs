/*
 * Chooses the WPF data template for an importer option: TessellationAdvanced options get the
 * advanced enum combo-box template, PMIAdvanced options get the advanced boolean template, and
 * every other item gets the base selector's choice.
 */
using SpinFire.UI.Graphics.ViewModels;
using System.Windows;

namespace SpinFire.UI.Graphics.Selectors
{
    public class AdvancedImporterOptionDataTemplateSelector : ImporterOptionDataTemplateSelector
    {
        public DataTemplate AdvancedBooleanDataTemplate { get; set; }
        public DataTemplate AdvancedEnumComboBoxDataTemplate { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Null items and items that are not an OptionViewModel give null here, so they go
            // straight to the base selector.
            var optionViewModel = item as OptionViewModel;

            if (optionViewModel != null)
            {
                switch (optionViewModel.OptionViewModelType)
                {
                    case OptionViewModel.OptionType.TessellationAdvanced:
                        return AdvancedEnumComboBoxDataTemplate;
                    case OptionViewModel.OptionType.PMIAdvanced:
                        return AdvancedBooleanDataTemplate;
                }
            }

            return base.SelectTemplate(item, container);
        }
    }
}
