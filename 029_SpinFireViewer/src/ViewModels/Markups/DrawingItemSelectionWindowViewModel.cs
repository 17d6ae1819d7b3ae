using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Models.Drawing;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.Viewer.Messages;

namespace SpinFire.Viewer.ViewModels.Markups
{
    /// <summary>
    /// Base dialog for picking drawing items for measurement; subclasses supply the selection box
    /// handling.
    /// </summary>
    public class DrawingItemSelectionWindowViewModel : Screen
    {
        protected readonly IEventAggregator _events;
        protected readonly Interactive2DCanvas _interactive2DCanvas;

        private bool _applyToHiddenItems;
        /// <summary>
        /// Whether the selected drawing item(s) should also be applied to items that are not visible in the drawing view.
        /// </summary>
        public virtual bool ApplyToHiddenItems { get => _applyToHiddenItems; set => _applyToHiddenItems = value; }

        /// <summary>
        /// This should be overwritten with the selection box's event handling of SelectionStatusUpdated().
        /// </summary>
        public virtual void SelectionBoxUpdated() { }
        public void Cancel()
        {
            TryClose();
        }

        #region IDispose

        protected override void OnActivate()
        {
            base.OnActivate();
            // Cancels any measurement in progress so it does not clash with item selection.
            _interactive2DCanvas.CancelMeasurements();
            _events.Subscribe(this);
            _events.PublishOnUIThread(new DisableToolBarGraphicsButtonsMessage(disable: true));
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            // Measurement cancellation on close goes through the event aggregator instead of the
            // canvas directly.
            _events.PublishOnUIThread(new CancelMeasurementsMessage());
            _events.Unsubscribe(this);
            _events.PublishOnUIThread(new DisableToolBarGraphicsButtonsMessage(disable: false));
        }

        #endregion IDispose

        /// <summary>
        /// A depth-first search that finds all the branches that can have their lines selection applied to all of their children.
        /// Lines in these branches can then be selected simultaneously for measurements with a multi-select selection box.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="drawingItemList"></param>
        /// <returns></returns>
        /// <remarks>
        /// The majority of Dimensioning Groups will return a drawingItemList with only two unparented items. The Top and Bottom Aligned
        /// Dimensioning Groups may have a  multiple items grouped together or parented under one item.<br />
        /// Repackaging <paramref name="drawingItemList" /> as a BindableCollection and then setting it as <see cref="SelectedDrawingItems" />
        /// has no/bugged performance so we have to continue this strange, misaligned semantic of thinking the
        /// <see cref="SelectedDrawingItems" /> are a folder of DrawingItemModel(s) (multi-selected lines) rather than being a singlular DrawingItemModel (a drawing branch)
        /// in order to use different drawing folder selection parameters with a highlight for measurements.
        /// </remarks>
        protected bool GetList(
            DrawingItemModel item,
            ref List<DrawingItemModel> drawingItemList)
        {
            // Returns whether this item or any item found by the recursion was added, so callers
            // can skip adding an ancestor of an already selectable branch.
            var isDescendantSelectable = false;
            var parent = item.Parent;
            // Root items have no parent and are never collected.
            if (parent is null) return false;

            // Recurses over the item's own children.
            foreach (var child in (item as DrawingBranchItemModel)?.Children ?? new List<DrawingItemModel>())
            {
                isDescendantSelectable |= GetList(child, ref drawingItemList);
            }

            if (item.Type != DrawingItemModel.DrawingItemType.PipingLine) return isDescendantSelectable;
            //the measurement endpoints only apply to piping lines

            if (!isDescendantSelectable &&
                item.AreThisAndSiblingsOfEqualType(DrawingItemModel.DrawingItemType.PipingLineEndpoint) &&
                item.Parent.Children.Count > 1)
            {
                if (parent.Children.All(a => a.Type != DrawingItemModel.DrawingItemType.PipingLine))
                {
                    // Hidden items are added only when ApplyToHiddenItems is set.
                    if (item.IsVisible == true || ApplyToHiddenItems) //only apply to visible drawing items unless specified
                    {
                        drawingItemList.Add(item);
                        isDescendantSelectable = true;
                    }
                }
            }
            return isDescendantSelectable;
        }




        public DrawingItemSelectionWindowViewModel(IEventAggregator events, InteractiveCanvas interactive2DCanvas)
        {
            _events = events;
            _interactive2DCanvas = (Interactive2DCanvas)interactive2DCanvas;
        }
    }
}
