/*
 * Tree item for the global coordinate system. Its displayed name is looked up as a resource key
 * rather than shown as stored, so it follows the UI language.
 */
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Graphics.Models.Markups;
using SpinFire.UI.Graphics.Canvases;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class GlobalCoordinatesItemViewModel : CoordinateSystemItemViewModel
    {
        /// <summary>
        /// MarkupModel.Name is used as a resource key. TryFindResource returns null for an unknown
        /// key, and ToString then throws.
        /// </summary>
        public override string Name => Application.Current.TryFindResource(MarkupModel.Name).ToString();

        public override void Handle(UpdateLanguageMessage message)
        {
            // Re-reads Name on a language change so the lookup picks up the new language's text.
            NotifyOfPropertyChange(() => Name);
            base.Handle(message);
        }

        public GlobalCoordinatesItemViewModel(IEventAggregator events, IWindowManager windowManager,
            Interactive3DCanvas interactive3DCanvas,
            CoordinateSystemModel coordinateSystemModel,
            CoordinateSystemsGroupItemViewModel markupGroupModel) 
            : base(events, windowManager, interactive3DCanvas, coordinateSystemModel, markupGroupModel)
        {
        }
    }
}
