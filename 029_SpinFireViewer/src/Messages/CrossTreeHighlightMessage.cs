using System.Collections.Generic;

namespace SpinFire.Viewer.Messages
{
    /// <summary>
    /// Message sent when user clicks a tree item to highlight related items in other trees.
    /// Supports highlighting Assembly → PMI, Assembly → Views, PMI → Assemblies, etc.
    /// </summary>
    public class CrossTreeHighlightMessage
    {
        #region Construction

        /// <summary>
        /// Create a cross-tree highlight message
        /// </summary>
        /// <param name="sourceType">Type of the selected item (Assembly, PMI, Exchange, etc.)</param>
        /// <param name="relatedItems">Related items in other trees to highlight</param>
        /// <param name="clearPrevious">Whether to clear previous highlights before applying new ones</param>
        public CrossTreeHighlightMessage(
            TreeSourceType sourceType, 
            List<object> relatedItems, 
            bool clearPrevious = true)
        {
            // RelatedItems is never null; a null argument becomes an empty list.
            SourceType = sourceType;
            RelatedItems = relatedItems ?? new List<object>();
            // With false, the new highlights add to the ones already shown, so several selections
            // can be marked together.
            ClearPrevious = clearPrevious;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Type of the source item that was clicked
        /// </summary>
        public TreeSourceType SourceType { get; }

        /// <summary>
        /// Related items in other trees that should be highlighted
        /// Can be mix of AssemblyItemModel, AnnotationBaseItemModel, ViewItemModel, etc.
        /// </summary>
        public List<object> RelatedItems { get; }

        /// <summary>
        /// If true, previous highlights will be cleared before applying new ones
        /// </summary>
        public bool ClearPrevious { get; }

        #endregion
    }
}
