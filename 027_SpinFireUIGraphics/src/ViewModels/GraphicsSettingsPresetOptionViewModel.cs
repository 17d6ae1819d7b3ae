/*
 * Keeps the performance-mode option behaviour unchanged and only replaces its caption with the
 * ViewerGraphicsPresets application resource, which is looked up again on each read of
 * DisplayName.
 */
using System.Windows;
using Caliburn.Micro;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Interfaces;

namespace SpinFire.UI.Graphics.ViewModels
{
    public class GraphicsSettingsPresetOptionViewModel : PerformanceModeOptionViewModel
    {
        public override string DisplayName
        {
            get
            {
                return Application.Current.TryFindResource("ViewerGraphicsPresets").ToString();
            }
        }

        public GraphicsSettingsPresetOptionViewModel(BaseEnumOptionModel optionModel, IEventAggregator events, IOptionPanelViewModel optionPanelViewModel) : base(optionModel, events, optionPanelViewModel)
        {
        }
    }
}
