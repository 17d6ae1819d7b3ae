using System;
using HPS;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Media;
using Caliburn.Micro;
using SpinFire.Common;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.TreeListView;
using SpinFire.Geometry;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Annotations;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using static SpinFire.Graphics.Models.Views.AssemblyItemStates.SegmentStateStyle;
using SpinFire.Graphics.Transactions;
using SpinFire.Graphics.Utilities;
using static SpinFire.IO.Data.Markups.Linear.PhysicalPropertiesData;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Assembly
{
    /// <summary>
    /// The overridable members whose overrides in the item subclasses call or replace them.
    /// </summary>
    public abstract partial class AssemblyItemModel
    {
        /// <summary>
        /// Items without a copy of their own (CAD models, features) are not copied.
        /// </summary>
        protected internal virtual AssemblyItemModel CreateCopy(AssemblyBranchItemModel newParent)
        {
            throw new NotSupportedException($"{Type} items are not copied.");
        }

        /// <summary>
        /// This item when it holds the component, else null; branches go on to their children.
        /// </summary>
        public virtual AssemblyItemModel FindChildByComponent(HPS.Component component)
        {
            return component != null && Component != null && Component.Equals(component) ? this : null;
        }

        /// <summary>
        /// Sets the item's transform state in the views; a preview transform is flushed again when
        /// the preview ends.
        /// </summary>
        public void ApplyTransform(MatrixKit matrixKit, bool isPreviewTransform = false)
        {
            Graphics3DModel.SetTransformForAssemblyItem(this, matrixKit, isPreviewTransform);
        }

        public virtual bool GetBounds(ref HPS.Point[] bounds, Graphics3DView graphics3DView)
        {
            return AccumulateAxisAlignedBoundingBox(ref bounds, graphics3DView);
        }

        public virtual void RecursivelyRemoveStyles()
        {
            Graphics3DModel.RemoveStyles(this);
        }

        /// <summary>
        /// A part leaves the instance set that TryAddToPartInstancesByKey put it in.
        /// </summary>
        protected internal virtual void RecursivelyRemoveFromPartInstances()
        {
            var partInstancesByKey = CADModelItemModel?.PartInstancesByKey;
            if (Type != AssemblyItemType.Part || partInstancesByKey == null || PersistentKey == null ||
                !partInstancesByKey.TryGetValue(PersistentKey, out var instances))
            {
                return;
            }

            instances.Remove(AssemblyBranchItemModel);
            if (instances.Count == 0)
            {
                partInstancesByKey.Remove(PersistentKey);
            }
        }

        /// <summary>
        /// An item holding only surfaces and solids is hidden or shown as a whole in the view; the
        /// style change applies the style as it ends. Branches with mixed content pass this on to
        /// their children.
        /// </summary>
        protected internal virtual void UpdateSurfacesAndSolidsInvisibleStyle(bool isHideSurfacesAndSolidsSet, int viewIndex, bool applyStyle = true)
        {
            if (ContainsOnlySurfacesAndSolids())
                Graphics3DModel.SetInvisibleStyleForAssemblyItem(this, isHideSurfacesAndSolidsSet, viewIndex);
        }

        protected internal virtual void UpdateCurvesAndPolywiresInvisibleStyle(bool isHideCurvesAndPolywiresSet, int viewIndex, bool applyStyle = true)
        {
            if (ContainsOnlyCurvesAndPolywires())
                Graphics3DModel.SetInvisibleStyleForAssemblyItem(this, isHideCurvesAndPolywiresSet, viewIndex);
        }

        protected internal virtual void UpdatePointsInvisibleStyle(bool isHidePointsSet, int viewIndex, bool applyStyle = true)
        {
            if (ContainsOnlyPoints())
                Graphics3DModel.SetInvisibleStyleForAssemblyItem(this, isHidePointsSet, viewIndex);
        }

        /// <summary>
        /// Only branches keep tree flags and a tree view model to update after an edit.
        /// </summary>
        protected virtual void UpdateTreeAfterEdit()
        {
        }

        /// <summary>
        /// The file of the product occurrence or CAD model this item belongs to.
        /// </summary>
        public virtual string GetFileName()
        {
            return Parent?.GetFileName();
        }

        protected internal virtual string GetActualFileName(string fileNameFromMetadata = null)
        {
            return fileNameFromMetadata ?? GetFileName();
        }

        /// <summary>
        /// Only product occurrences load subassembly files.
        /// </summary>
        public virtual bool IsSubassemblyCADModelLoaded()
        {
            return false;
        }

        public virtual KeyPath GetKeyPath()
        {
            GetKeyPath(ref _keyPath, Key, KeyType, Parent);
            return _keyPath;
        }

        /// <summary>
        /// The item's own key path followed by the keys that place the model in the view.
        /// </summary>
        public virtual KeyPath GetKeyPath(Graphics3DView graphics3DView)
        {
            var selfKeyPath = GetKeyPath();
            var keyPath = selfKeyPath == null ? new KeyPath() : new KeyPath(selfKeyPath);
            if (graphics3DView == null)
                return keyPath;

            keyPath.Append(graphics3DView.GraphicsModelIncludeKey);
            keyPath.Append(graphics3DView.GraphicsModelContainerSegmentKey);
            if (graphics3DView.KeyPath != null)
                keyPath.Append(graphics3DView.KeyPath);

            return keyPath;
        }

        /// <summary>
        /// Only surfaces carry associated geometry.
        /// </summary>
        public virtual bool ContainsAssociatedGeometry()
        {
            return false;
        }

        public virtual GeometryItemModel[] GetOrCreateAssociatedGeometry()
        {
            return new GeometryItemModel[0];
        }

        /// <summary>
        /// The volume and surface area kept between calls until ResetCachedPhysicalPropertiesCalculationResult.
        /// </summary>
        private struct CachedPhysicalPropertiesCalculationResult
        {
            public PhysicalProperties value;
        }

        /// <summary>
        /// Measures the faces under this item, children included, so includeChildren changes
        /// nothing; null when there is nothing to measure.
        /// </summary>
        private CachedPhysicalPropertiesCalculationResult? ComputePhysicalPropertiesCalculationResult(bool? includeChildren)
        {
            var physicalProperties = GetPhysicalPropertiesAndCalculatedPhysicalPropertiesData();
            return physicalProperties.HasValue
                ? new CachedPhysicalPropertiesCalculationResult { value = physicalProperties.Value.AssemblyItemModel }
                : null;
        }
    }
}
