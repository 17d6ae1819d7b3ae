/*
 * View-model for a thickness markup. It declares no members and passes its ThicknessModel and
 * other arguments directly to DistanceItemViewModel.
 */
using Caliburn.Micro;

using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class ThicknessItemViewModel : DistanceItemViewModel
    {

        public ThicknessItemViewModel(IEventAggregator events, IWindowManager windowManager, ThicknessModel thicknessModel, MarkupGroupItemViewModel markupGroupItemViewModel) :
            base(events, windowManager, thicknessModel, markupGroupItemViewModel)
        {

        }
    }
}
