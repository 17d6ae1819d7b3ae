/*
 * Shows a vertex coordinates markup through the length dimension view model. Its only change is
 * the hide/show menu caption, which names the item as a vertex coordinate.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.Markups;

public class VertexCoordinatesItemViewModel : LengthDimensionItemViewModel
{
    /// <summary>
    /// HideShowItemString must exist and is used as a format string. Placeholder 0 gets the hide
    /// prefix unless IsChecked is false, and placeholder 1 gets the VertexCoordinate resource.
    /// </summary>
    public override string HideShowMenuItemHeader =>
        string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(),
            IsChecked != false
                ? HidePrefix
                : ShowPrefix,
            Application.Current.TryFindResource("VertexCoordinate"));

    public VertexCoordinatesItemViewModel(IEventAggregator events,
        IWindowManager windowManager,
        VertexCoordinatesModel vertexCoordinatesModel,
        MarkupGroupItemViewModel markupGroupItemViewModel
    ) : base(events, windowManager, vertexCoordinatesModel, markupGroupItemViewModel)
    {
    }
}
