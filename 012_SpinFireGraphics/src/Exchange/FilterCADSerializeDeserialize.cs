using System;

namespace SpinFire.Graphics.Models.Views.Filters
{
    /// <summary>
    /// The content of an Exchange CAD filter: the layers and the source entities it shows or hides,
    /// as the Exchange reader holds it for the filter entity.
    /// </summary>
    public static class FilterCADSerializeDeserialize
    {
        public class FilterData
        {
            /// <summary>The filtered layers, 1-based as the file stores them.</summary>
            public int[] LayerContexts { get; set; } = new int[0];

            /// <summary>True when the layers are hidden, false when only they are shown.</summary>
            public bool IsLayerContextExclusionary { get; set; }

            /// <summary>The filtered source entities.</summary>
            public IntPtr[] SourceModelPaths { get; set; } = new IntPtr[0];

            public bool IsSourceModelPathExclusionary { get; set; }
        }

        /// <summary>The filter's content; false with the reason when the entity holds no filter.</summary>
        public static bool TryDeserializeFromExchangeEntity(IntPtr filter, out FilterData filterData, out string errorText)
        {
            filterData = HPS.Exchange.Entity.GetData(filter) as FilterData;
            errorText = filterData == null ? "The entity holds no CAD filter." : null;
            return filterData != null;
        }
    }
}
