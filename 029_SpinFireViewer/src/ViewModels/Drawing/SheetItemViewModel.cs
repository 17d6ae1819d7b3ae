using Caliburn.Micro;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Drawing;
using SpinFire.Viewer.Messages;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.Drawing
{
    /// <summary>
    /// Represents the view model for a Sheet item in the Viewer application.
    /// </summary>
    public class SheetItemViewModel : DrawingItemViewModel
    {
        /// <summary>
        /// Gets a value indicating whether the `SheetItemViewModel` contains geometry.
        /// </summary>
        /// <value>
        /// True if the `SheetItemViewModel` contains geometry; otherwise, false.
        /// </value>
        public static bool ContainsGeometry => true;

        /// <summary>
        /// Gets the type text of the Sheet item.
        /// </summary>
        protected override string TypeText => Application.Current.TryFindResource("Sheet").ToString();

        /// <summary>
        /// Deletes a sheet item.
        /// </summary>
        /// <param name="showConfirmation">If true, shows a confirmation dialog before deleting the sheet item. Default is true.</param>
        public void Delete(bool showConfirmation = true)
        {
            // Removal, and any confirmation, is done by the owning browser so the tree and the
            // drawings stay consistent.
            Browser2DDrawingsViewModel.RemoveDrawing(this, showConfirmation);
        }

        /// <summary>
        /// Gets a boolean value indicating whether the drawing item can be transformed.
        /// </summary>
        public override bool CanBeTransformed => true;

        /// <summary>
        /// Represents a view model item for a sheet in the Viewer application.
        /// </summary>
        public SheetItemViewModel(DrawingItemModel drawingItemModel, BindableCollection<DrawingItemViewModel> children, Browser2DDrawingsViewModel browser2DDrawingsViewModel) : base(drawingItemModel, children, browser2DDrawingsViewModel)
        {
        }
    }
}
