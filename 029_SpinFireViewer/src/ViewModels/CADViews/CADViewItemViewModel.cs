using Caliburn.Micro;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Views;

namespace SpinFire.Viewer.ViewModels.CADViews
{
    /// <summary>
    /// Represents a CAD view in the Browser 3D Views, containing an operation stack for hide/exclude elements and defining a camera.
    /// </summary>
    public class CADViewItemViewModel : TransactionViewItemViewModel
    {
        /// <summary>
        /// Creates a new binding of the specified <see cref="ViewItemModel"/> object that is aware of the containing <see cref="CADViewModelGroupViewModel"/>.
        /// </summary>
        public CADViewItemViewModel(IWindowManager windowManager, IEventAggregator events, SpinFire.Graphics.Models.Views.ViewItemModel viewItemModel, CADViewModelGroupViewModel cadViewModelGroupViewModel) : base(windowManager, events, viewItemModel, cadViewModelGroupViewModel)
        {
        }
    }
}
