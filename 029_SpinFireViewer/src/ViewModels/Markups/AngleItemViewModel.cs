/*
 * Tree-item view model for an angle markup that exposes the model's axis flip and builds its
 * localized hide/show menu label.
 */
using System.Windows;
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Viewer.ViewModels.Markups;

public class AngleItemViewModel : AngularDimensionItemViewModel
{
    public bool FlipAxis
    {
        get => ((AngleModel)MarkupModel).FlipAxis;
        // Writes only on a real change, then asks the model to update its views and raises the
        // name-change notice; FlipAxis itself gets no property-changed call here.
        set
        {
            if (((AngleModel)MarkupModel).FlipAxis != value)
            {
                ((AngleModel)MarkupModel).FlipAxis = value;
                MarkupModel.UpdateViews();
                NotifyOfNameChange();
            }
        }
    }

    public override string HideShowMenuItemHeader => string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), IsChecked != false ? HidePrefix : ShowPrefix, Application.Current.TryFindResource("Angle"));

    protected AngleItemViewModel(IEventAggregator events, IWindowManager windowManager, AngleModel angleModel, MarkupGroupItemViewModel markupGroupItemViewModel)
        : base(events, windowManager, angleModel, markupGroupItemViewModel)
    {
    }
}
