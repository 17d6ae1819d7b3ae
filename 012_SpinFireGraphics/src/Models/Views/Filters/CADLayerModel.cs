using SpinFire.Graphics.Models.Assembly;
using System.Collections.Generic;

namespace SpinFire.Graphics.Models.Views.Filters
{
    /// <summary>
    /// Represents a model of a CAD layer
    /// </summary>
    public class CADLayerModel
    {
        #region Fields

        /// <summary>
        /// The default unassigned layer index maintained for convenience
        /// </summary>
        public const int DefaultLayerIndex = -1;
        
        /// <summary>
        /// A collection of <see cref="AssemblyItemModel"/> instances that match this <see cref="CADLayerModel"/>'s <see cref="LayerIndex"/>
        /// </summary>
        private HashSet<AssemblyItemModel> m_assemblyItemModels;

        /// <summary>
        /// The layer index
        /// </summary>
        private int m_layerIndex;
        
        #endregion
        
        #region Properties

        /// <summary>
        /// Collection of <see cref="AssemblyItemModel"/> instances that match this <see cref="CADLayerModel"/>'s <see cref="LayerIndex"/>
        /// </summary>
        public HashSet<AssemblyItemModel> AssemblyItemModels
        {
            get { return m_assemblyItemModels; }
            private set { m_assemblyItemModels = value; }
        }

        /// <summary>
        /// The layer index
        /// </summary>
        public int LayerIndex
        {
            get { return m_layerIndex; }
            private set { m_layerIndex = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of a <see cref="CADLayerModel"/>
        /// </summary>
        /// <param name="layerIndex">The layer index</param>
        public CADLayerModel(int layerIndex)
        {
            LayerIndex = layerIndex;
            // A HashSet, so an assembly item added twice to the same layer is kept only once.
            AssemblyItemModels = new HashSet<AssemblyItemModel>();
        }

        #endregion

    }
}
