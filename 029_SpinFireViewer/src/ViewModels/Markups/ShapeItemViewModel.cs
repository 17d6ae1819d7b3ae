using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Viewer.Messages;

namespace SpinFire.Viewer.ViewModels.Markups
{
    /// <summary>
    /// Tree item of a 2D shape markup (lines, polylines, shapes with text, stamps); the shapes
    /// group deletes it.
    /// </summary>
    public abstract class ShapeItemViewModel : MarkupItemViewModel
    {
        public override void Delete(bool showConfirmation, bool updateCanvas = true)
        {
            _events.PublishOnUIThread(new DeleteMarkupMessage<ShapeModel>((ShapeModel)MarkupModel, showConfirmation, updateCanvas));
        }

        protected ShapeItemViewModel(IEventAggregator events, IWindowManager windowManager, ShapeModel shapeModel, MarkupGroupItemViewModel markupGroupItemViewModel)
            : base(events, windowManager, shapeModel, markupGroupItemViewModel)
        {
        }
    }
}
