using System;
using System.Collections.Generic;
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.UI.Graphics.Messages
{
    /// <summary>
    /// Denotes a request to select a list of <see cref="MarkupModel"/>s.
    /// </summary>
    /// <seealso cref="MarkupMultiSelectMessage"/>
    public class MarkupMultiSelectMessage
    {
        private readonly List<MarkupModel> _markups;
        private readonly Boolean _reverseSelection;

        /// <summary>
        /// Gets the <see cref="MarkupModel"/> to be selected.
        /// </summary>
        /// <value>
        /// The <see cref="MarkupModel"/> to be selected.
        /// </value>
        public List<MarkupModel> Markups
        {
            get
            {
                return _markups;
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
        /// Initializes a new instance of the <see cref="MarkupMultiSelectMessage"/> class.
        /// </summary>
        /// <param name="markups">The markups.</param>
        /// <param name="reverseSelection">if set to <c>true</c> [reverse selection].</param>
        public MarkupMultiSelectMessage(List<MarkupModel> markups, Boolean reverseSelection)
        {
            // The markups list is stored by reference and is not copied, so later changes to the
            // caller's list show through this message.
            _markups = markups;
            _reverseSelection = reverseSelection;
        }
    }
}
