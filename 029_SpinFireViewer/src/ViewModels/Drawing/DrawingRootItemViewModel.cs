using Caliburn.Micro;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Drawing;

namespace SpinFire.Viewer.ViewModels.Drawing
{
    /// <summary>
    /// The DrawingRootItemViewModel class represents a view model for a root drawing item in the Viewer.
    /// </summary>
    public class DrawingRootItemViewModel : DrawingItemViewModel
    {
        /// <summary>
        /// Gets the text to be displayed in the drawing item.
        /// </summary>
        /// <value>
        /// The text to be displayed in the drawing item.
        /// </value>
        public override string TitleText => DisplayName;

        /// <summary>
        /// Gets a bool value indicating whether the drawing item can be selected.
        /// </summary>
        /// <value>True if the drawing item can be selected, false otherwise.</value>
        public override bool CanBeSelected => Browser2DDrawingsViewModel.ViewsAndSceneCanBeSelected;

        /// <summary>
        /// Represents the root item of the drawing in the drawing browser.
        /// </summary>
        public DrawingRootItemViewModel(DrawingItemModel drawingItemModel, BindableCollection<DrawingItemViewModel> children, Browser2DDrawingsViewModel browser2DDrawingsViewModel) : base(drawingItemModel, children, browser2DDrawingsViewModel)
        {
        }
    }
}
