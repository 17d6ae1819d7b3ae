using Caliburn.Micro;
using SpinFire.Graphics.Models.Drawing;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.Drawing
{
    /// <summary>
    /// Represents a view item in the Viewer application's drawing browser. Inherits from <see cref="DrawingItemViewModel"/>.
    /// </summary>
    public class ViewItemViewModel : DrawingItemViewModel
    {
        /// <summary>
        /// Gets the type text of the View Item.
        /// </summary>
        protected override string TypeText => Application.Current.TryFindResource("View").ToString();

        /// <summary>
        /// Represents the state of whether an item can be selected or not.
        /// </summary>
        /// <value>
        /// True if the item can be selected, false if it cannot be selected.
        /// </value>
        public override bool CanBeSelected => Browser2DDrawingsViewModel.ViewsAndSceneCanBeSelected;

        /// <summary>
        /// Represents the view item in the drawing browser.
        /// </summary>
        public ViewItemViewModel(DrawingItemModel drawingItemModel, Browser2DDrawingsViewModel browser2DDrawingsViewModel) : base(drawingItemModel, new BindableCollection<DrawingItemViewModel>(), browser2DDrawingsViewModel)
        {
        }
    }
}
