/*
 * Tree-item view model for a bounding-box markup, built on the length-dimension item, that adds
 * only its localized hide/show menu label.
 */
using System.Windows;
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Viewer.ViewModels.Markups;

public class BoundingBoxItemViewModel : LengthDimensionItemViewModel
{
    /// <summary>
    /// A checked or partly checked (null) item offers Hide, and an unchecked one offers Show.
    /// </summary>
    public override string HideShowMenuItemHeader => string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), IsChecked != false ? HidePrefix : ShowPrefix, Application.Current.TryFindResource("BoundingBox"));

    public BoundingBoxItemViewModel(IEventAggregator events, IWindowManager windowManager, BoundingBoxModel boundingBoxModel, MarkupGroupItemViewModel markupGroupItemViewModel)
        : base(events, windowManager, boundingBoxModel, markupGroupItemViewModel)
    {
    }
}
