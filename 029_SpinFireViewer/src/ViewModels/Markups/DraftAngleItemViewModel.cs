/*
 * Tree-item view model for a draft-angle markup that, on top of the angle item, lets the view read
 * and change the draft axis stored on the model.
 */
using System.Windows;
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using SpinFire.IO.Data.Primitives;
using SpinFire.UI.Graphics;

namespace SpinFire.Viewer.ViewModels.Markups;

public class DraftAngleItemViewModel : AngleItemViewModel
{
    /// <summary>
    /// Casts on every access, so MarkupModel must be a DraftAngleModel.
    /// </summary>
    private DraftAngleModel DraftAngleModel => (DraftAngleModel)MarkupModel;

    public Axis AxisDirection
    {
        get => DraftAngleModel.AxisDirection;
        set
        {
            // Setting the same axis does nothing; a change updates the model and its views, then
            // raises both notices.
            if (DraftAngleModel.AxisDirection != value)
            {
                DraftAngleModel.AxisDirection = value;
                MarkupModel.UpdateViews();
                NotifyOfPropertyChange(() => AxisDirection);
                NotifyOfNameChange();
            }
        }
    }
    protected DraftAngleItemViewModel(IEventAggregator events, IWindowManager windowManager, DraftAngleModel draftAngleModel, MarkupGroupItemViewModel markupGroupItemViewModel)
        : base(events, windowManager, draftAngleModel, markupGroupItemViewModel)
    {
    }
}
