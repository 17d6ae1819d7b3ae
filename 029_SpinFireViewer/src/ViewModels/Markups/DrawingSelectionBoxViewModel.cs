using System;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Models.Drawing;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Utilities;

namespace SpinFire.Viewer.ViewModels.Markups
{
    /// <summary>
    /// Selection box limited to the items its validity delegate accepts (piping line endpoints
    /// without one), used for picks in a drawing item selection window.
    /// </summary>
    public class DrawingSelectionBoxViewModel : SelectionBox2DViewModel
    {
        public delegate bool IsDrawingItemValidDelegate(DrawingItemModel drawingType);

        private readonly bool _hideSelectedItemsWhileBoxing;
        private readonly IsDrawingItemValidDelegate _isDrawingItemValid;

        protected override void Select()
        {
            if (_interactive2DCanvas.Graphics2DModel is null) return;
            _interactive2DCanvas.CancelMeasurements();

            //Give preference to drawing items pending selection or the previously selected drawing items 
            var itemsToSelect = new LimitedSizeStack<DrawingItemModel>(_numberOfItemsToSelect);
            // The current selection is pushed first and the paired group's items after it, so the
            // group's items take precedence within the limit.
            if (SelectedDrawingItems != null)
            {
                foreach (var item in SelectedDrawingItems)
                {
                    itemsToSelect.Push(item);
                }
            }

            //this list contains the items that could have multi-select mode applied to them
            if (PairedSelectionGroup != null)
            {
                foreach (var item in PairedSelectionGroup.SelectedItems)
                {
                    itemsToSelect.Push(item);
                }
            }


            //since we'll be preserving any selected items after closing the dialog, we want to make sure 
            //we turn off any group measurement selection whenever we make the selection box
            UpdateHighlight(false);

            _interactive2DCanvas.PickDrawing(this, itemsToSelect.ToList());
        }

        /// <summary>
        /// The current selected drawing items.
        /// </summary>
        public BindableCollection<DrawingItemModel> SelectedDrawingItems
        {
            get => _selectedItems;
            set
            {
                if (_selectedItems != value)
                {
                    _selectedItems = value;
                    NotifyOfPropertyChange(() => SelectedDrawingItems);
                }
            }
        }

        /// <summary>
        /// Enables or disables mulit-selected drawing item group highlight
        /// </summary>
        /// <param name="enable"></param>
        public void UpdateHighlight(bool enable) => _interactive2DCanvas.Graphics2DModel.UpdateHighlightForMeasurement(SelectedDrawingItems.Select(a => a).ToList(), enable);

        protected override void SetSelectedStyle(DrawingItemModel drawingItem, bool isSelected)
        {
            // Highlight changes while boxing apply only when the box was created with
            // hideSelected.
            if (_hideSelectedItemsWhileBoxing)
            {
                drawingItem.SetHighlightStyle(isSelected);
            }
        }

        protected override bool IsDrawingItemValid(DrawingItemModel drawingItemModel)
        {
            if (drawingItemModel == null) return false;
            // The delegate passed to the constructor decides; without one, only piping line
            // endpoints are selectable.
            return _isDrawingItemValid?.Invoke(drawingItemModel) ?? drawingItemModel.Type == DrawingItemModel.DrawingItemType.PipingLineEndpoint;
        }

        public DrawingSelectionBoxViewModel(
            DrawingItemSelectionWindowViewModel selectionWindow,
            IsDrawingItemValidDelegate isDrawingItemValid,
            IEventAggregator events,
            Interactive2DCanvas interactive2DCanvas,
            string name,
            bool hideSelected = false,
            int numberOfItemsToSelect = -1)
            : base(selectionWindow, events, interactive2DCanvas, name, hideSelected, numberOfItemsToSelect)
        { 
            _hideSelectedItemsWhileBoxing = hideSelected;
            _isDrawingItemValid = isDrawingItemValid;
        }
    }
}
