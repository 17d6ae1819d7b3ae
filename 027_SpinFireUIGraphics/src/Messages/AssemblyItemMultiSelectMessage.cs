using System;
using System.Collections.Generic;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.UI.Graphics.Messages
{
    /// <summary>
    /// Denotes a request to select a list of <see cref="AssemblyItemModel"/>s.
    /// </summary>
    /// <seealso cref="AssemblyItemMultiSelectMessage"/>
    public class AssemblyItemMultiSelectMessage
    {
        private readonly List<AssemblyItemModel> _assemblyItems;
        private readonly Boolean _reverseSelection;

        /// <summary>
        /// Gets the <see cref="AssemblyItemModel"/> to be selected.
        /// </summary>
        /// <value>
        /// The <see cref="AssemblyItemModel"/> to be selected.
        /// </value>
        public List<AssemblyItemModel> AssemblyItems
        {
            get
            {
                return _assemblyItems;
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
        /// Initializes a new instance of the <see cref="AssemblyItemMultiSelectMessage"/> class.
        /// </summary>
        /// <param name="assemblyItems">The assembly items.</param>
        /// <param name="reverseSelection">if set to <c>true</c> [reverse selection].</param>
        public AssemblyItemMultiSelectMessage(List<AssemblyItemModel> assemblyItems, Boolean reverseSelection)
        {
            // The list is kept by reference, not copied; an empty list still produces a message,
            // and receivers decide what an empty list means.
            _assemblyItems = assemblyItems;
            _reverseSelection = reverseSelection;
        }
    }
}
