using System;
using System.Collections.Generic;
using SpinFire.Graphics.Models.Drawing;

namespace SpinFire.UI.Graphics.Messages
{
    /// <summary>
    /// Denotes a request to select a list of <see cref="DrawingItemModel"/>s.
    /// </summary>
    /// <seealso cref="DrawingItemMultiSelectMessage"/>
    public class DrawingItemMultiSelectMessage
    {
        private readonly List<DrawingItemModel> _drawingItems;
        private readonly Boolean _addToCurrentSelection;

        /// <summary>
        /// Gets the <see cref="DrawingItemModel"/> to be selected.
        /// </summary>
        /// <value>
        /// The <see cref="DrawingItemModel"/> to be selected.
        /// </value>
        public List<DrawingItemModel> DrawingItems
        {
            get
            {
                return _drawingItems;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [the selected items should be added to the current selection].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [the selected items should be added to the current selection]; otherwise, <c>false</c>.
        /// </value>
        public Boolean AddToCurrentSelection
        {
            get
            {
                return _addToCurrentSelection;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DrawingItemMultiSelectMessage"/> class.
        /// </summary>
        /// <param name="drawingItems">The drawing items.</param>
        /// <param name="addToCurrentSelection">The add to current selection.</param>
        public DrawingItemMultiSelectMessage(List<DrawingItemModel> drawingItems, Boolean addToCurrentSelection)
        {
            // The list is stored by reference; when addToCurrentSelection is false, the items are
            // meant to replace the current selection.
            _drawingItems = drawingItems;
            _addToCurrentSelection = addToCurrentSelection;
        }
    }
}
