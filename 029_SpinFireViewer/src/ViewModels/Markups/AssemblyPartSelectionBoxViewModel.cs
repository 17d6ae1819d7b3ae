using Caliburn.Micro;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Interfaces;
using System;
using System.Linq;

namespace SpinFire.Viewer.ViewModels.Markups
{
    /// <summary>
    /// Selection box that picks parts in the 3D canvas. It accepts only items passing the given
    /// delegate and can optionally hide parts once selected.
    /// </summary>
    public class AssemblyPartSelectionBoxViewModel : SelectionBox3DViewModel
    {
        #region Fields

        private readonly bool _hideSelected;
        private readonly IsAssemblyItemValidDelegate _isAssemblyItemValid;
        #endregion

        #region Public Delegates

        /// <summary>
        /// Determines if the <see cref="AssemblyItemModel"/> should be added to a list.
        /// </summary>
        /// <param name="assemblyType">Instance of <see cref="AssemblyItemModel"/>.</param>
        /// <returns><c>True</c> if should be added; <c>False</c> otherwise.</returns>
        public delegate bool IsAssemblyItemValidDelegate(AssemblyItemModel assemblyType);
        #endregion

        #region Protected Methods

        /// <summary>
        /// Launches the ability to select a specified part in the scene.
        /// </summary>
        protected override void Select()
        {
            // Any measurement in progress is cancelled before part picking starts. The canvas
            // receives a copy of the current selection, not the live collection.
            _interactive3DCanvas.CancelMeasurements();
            _interactive3DCanvas.PickPart(this, SelectedItems.ToList());
        }

        /// <summary>
        /// Sets the selected style for a given <see cref="AssemblyItemModel"/>.
        /// </summary>
        /// <param name="assemblyItem">Instance of <see cref="AssemblyItemModel"/>.</param>
        /// <param name="isSelected">Boolean: Whether the <see cref="AssemblyItemModel"/> was selected or not.</param>
        protected override void SetSelectedStyle(AssemblyItemModel assemblyItem, bool isSelected)
        {
            // Styling is applied only when hideSelected is set. Selected parts go to the
            // Transparent layer, and isSelected false is passed through for deselected ones.
            if (_hideSelected)
                _interactive3DCanvas.Graphics3DModel.SetInvisibleStyleForAssemblyItemInAllViews(assemblyItem, isSelected, SegmentStateStyle.Layer.Temporary);
        }
        #endregion

        #region AssemblyItemSelectionWindowViewModel

        public override bool IsAssemblyItemValid(AssemblyItemModel assemblyModel)
        {
            // The delegate given to the constructor must not be null, or this call throws.
            return _isAssemblyItemValid(assemblyModel);
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes an instance of <see cref="AssemblyPartSelectionBoxViewModel"/>.
        /// </summary>
        /// <param name="measurementWindow">Instance of <see cref="AssemblyItemSelectionWindowViewModel"/>.</param>
        /// <param name="isAssemblyItemValid">Delegate for determining if the specified <see cref="AssemblyItemModel"/> should be added to the collection.</param>
        /// <param name="events">Instance of <see cref="IEventAggregator"/>.</param>
        /// <param name="interactive3DCanvas">Instance of <see cref="Interactive3DCanvas"/>.</param>
        /// <param name="name">Name of the <see cref="AssemblyPartSelectionBoxViewModel"/>.</param>
        /// <param name="hideSelected">Whether to hide selected parts.</param>
        public AssemblyPartSelectionBoxViewModel(AssemblyItemSelectionWindowViewModel measurementWindow, IsAssemblyItemValidDelegate isAssemblyItemValid, IEventAggregator events, Interactive3DCanvas interactive3DCanvas, string name, bool hideSelected = false) : base(measurementWindow, events, interactive3DCanvas, name, true)
        {
            _hideSelected = hideSelected;
            _isAssemblyItemValid = isAssemblyItemValid;
        }
        #endregion
    }
}
