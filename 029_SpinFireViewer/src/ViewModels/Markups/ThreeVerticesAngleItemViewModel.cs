/*
 * Tree view model for a three-vertex angle markup; it accepts any AngleModel and adds nothing to
 * AngleItemViewModel.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class ThreeVerticesAngleItemViewModel : AngleItemViewModel
    {
        public ThreeVerticesAngleItemViewModel(IEventAggregator events, IWindowManager windowManager, AngleModel angle, MarkupGroupItemViewModel markupGroupItemViewModel) : base(events, windowManager, angle, markupGroupItemViewModel)
        {
            // empty
        }
    }
}
