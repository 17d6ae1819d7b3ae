using System;
using System.Collections.Generic;
using SpinFire.Graphics.Models.Annotations;

namespace SpinFire.UI.Graphics.Messages
{
    /// <summary>
    /// Denotes a request to select a list of <see cref="AnnotationItemModel"/>s.
    /// </summary>
    /// <seealso cref="AnnotationItemMultiSelectMessage"/>
    public class AnnotationItemMultiSelectMessage
    {
        private readonly List<AnnotationItemModel> _annotationItems;
        private readonly Boolean _reverseSelection;
        private readonly Boolean _keepCurrentSelection;
        private readonly Boolean _updateCanvas;

        /// <summary>
        /// Gets the <see cref="AnnotationItemModel"/> to be selected.
        /// </summary>
        /// <value>
        /// The <see cref="AnnotationItemModel"/> to be selected.
        /// </value>
        public List<AnnotationItemModel> AnnotationItems
        {
            get
            {
                return _annotationItems;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [reverse selection].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [reverse selection]; otherwise, <c>false</c>.
        /// </value>
        public Boolean ReverseSelection
        {
            get
            {
                return _reverseSelection;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [keep current selection].
        /// </summary>
        /// <value>
        /// <c>true</c> if [keep current selection]; otherwise, <c>false</c>.
        /// </value>
        public Boolean KeepCurrentSelection
        {
            get
            {
                return _keepCurrentSelection;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [update canvas].
        /// </summary>
        /// <value>
        /// <c>true</c> if [update canvas]; otherwise, <c>false</c>.
        /// </value>
        public Boolean UpdateCanvas
        {
            get
            {
                return _updateCanvas;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationItemMultiSelectMessage"/> class.
        /// </summary>
        /// <param name="annotationItems">The annotation items.</param>
        /// <param name="reverseSelection">if set to <c>true</c> [reverse selection].</param>
        /// <param name="keepCurrentSelection">if set to <c>true</c> [keep current selection].</param>
        /// <param name="updateCanves">if set to <c>true</c> [update canvas].</param>
        public AnnotationItemMultiSelectMessage(List<AnnotationItemModel> annotationItems, Boolean reverseSelection, Boolean keepCurrentSelection, Boolean updateCanves)
        {
            // The list is stored by reference, so the sender must not change it after sending, or
            // receivers see the changes.
            _annotationItems = annotationItems;
            _reverseSelection = reverseSelection;
            _keepCurrentSelection = keepCurrentSelection;
            _updateCanvas = updateCanves;
        }
    }
}
