using System;
using System.Collections.Generic;
using System.Linq;
using HPS;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics.Interfaces;

namespace SpinFire.Graphics.Models.Drawing
{
    /// <summary>
    /// One node of a 2D drawing's tree (sheet, view, container or drawn object) over the segment
    /// that holds its geometry: its visibility, highlighting, selection for measurement and
    /// placement.
    /// </summary>
    public abstract partial class DrawingItemModel : ITreeItem<DrawingBranchItemModel>, ITreeItem<ITreeBranchItem<DrawingItemModel>>, IDisposable
    {
        public enum DrawingItemType
        {
            DrawingRoot,
            Container,
            Sheet,
            View,
            DrawingBranchObject,
            DrawingObject,
            PipingLine,
            PipingLineEndpoint,
        }

        /// <summary>The style pushed on the segment while the item is highlighted.</summary>
        public const string HighlightStyleName = "HighlightedEdge";
        /// <summary>The style pushed on the segment while the item is selected for a measurement.</summary>
        public const string MeasurementStyleName = "SelectedEdge";

        private bool? _isVisible = true;
        private bool _isHighlighted;
        private bool _isHighlightedForMeasurement;

        protected DrawingItemModel(DrawingItemType type, Graphics2DModel graphics2DModel, string name, SegmentKey segmentKey, DrawingBranchItemModel parent)
        {
            Type = type;
            Graphics2DModel = graphics2DModel;
            Name = name;
            SegmentKey = segmentKey;
            Parent = parent;
        }

        public DrawingItemType Type { get; }

        public Graphics2DModel Graphics2DModel { get; }

        public string Name { get; set; }

        public virtual string DisplayName { get => Name; set => Name = value; }

        public SegmentKey SegmentKey { get; }

        public DrawingBranchItemModel Parent { get; }

        ITreeBranchItem<DrawingItemModel> ITreeItem<ITreeBranchItem<DrawingItemModel>>.Parent => Parent;

        /// <summary>The view model shown for this item in the drawing tree, set by that tree.</summary>
        public IDrawingItemViewModel DrawingItemViewModel { get; set; }

        public bool ExcludeFromTreeUtilitiesProcessing => false;

        public virtual int ProcessingItemsCounter => 1;

        /// <summary>True, false, or null for a branch whose children differ.</summary>
        public bool? IsVisible
        {
            get => _isVisible;
            set => _isVisible = value;
        }

        public bool IsSelectedForMeasurement { get; set; }

        /// <summary>The product of this item's modelling matrix and those of all its parents.</summary>
        public MatrixKit NetModellingMatrix
        {
            get
            {
                var matrix = MatrixKit.GetDefault();
                for (DrawingItemModel item = this; item != null; item = item.Parent)
                {
                    if (item.SegmentKey != null && item.SegmentKey.ShowModellingMatrix(out MatrixKit local))
                        matrix = matrix.MultiplyAndAssign(local);
                }
                return matrix;
            }
        }

        /// <summary>Shows or hides the item's segment.</summary>
        public virtual void SetIsVisible(bool value)
        {
            if (IsVisible == value)
                return;
            SegmentKey?.GetVisibilityControl().SetEverything(value);
            IsVisible = value;
        }

        public virtual void SetHighlightStyle(bool enable)
        {
            _isHighlighted = enable;
            ApplyStyles();
        }

        public void SetHighlightForMeasurementStyle(bool enable)
        {
            _isHighlightedForMeasurement = enable;
            ApplyStyles();
        }

        /// <summary>Puts on the segment the styles of the states the item is in, measurement on top.</summary>
        private void ApplyStyles()
        {
            if (SegmentKey == null)
                return;
            var styleControl = SegmentKey.GetStyleControl().UnsetEverything();
            if (_isHighlighted)
                styleControl.PushNamed(HighlightStyleName);
            if (_isHighlightedForMeasurement)
                styleControl.PushNamed(MeasurementStyleName);
        }

        /// <summary>
        /// Applies a transform to the item's segment: a preview replaces the segment's matrix, a
        /// final transform is appended to it.
        /// </summary>
        public void ApplyTransform(MatrixKit matrixKit, bool isPreviewTransform = false)
        {
            if (SegmentKey == null)
                return;
            if (isPreviewTransform || !SegmentKey.ShowModellingMatrix(out MatrixKit current))
                SegmentKey.SetModellingMatrix(matrixKit);
            else
                SegmentKey.SetModellingMatrix(current.MultiplyAndAssign(matrixKit));
        }

        /// <summary>This item and every item below it, depth first.</summary>
        public IEnumerable<DrawingItemModel> GetAllDrawingItems()
        {
            yield return this;
            if (this is DrawingBranchItemModel branch && branch.Children != null)
            {
                foreach (var item in branch.Children.SelectMany(child => child.GetAllDrawingItems()))
                    yield return item;
            }
        }

        /// <summary>The top-most visible items at or below this one: this item when it is visible, else the top-most visible items below it.</summary>
        public IEnumerable<DrawingItemModel> CollectTopVisibleItems()
        {
            if (IsVisible == true)
            {
                yield return this;
                yield break;
            }
            if (this is DrawingBranchItemModel branch && branch.Children != null)
            {
                foreach (var item in branch.Children.SelectMany(child => child.CollectTopVisibleItems()))
                    yield return item;
            }
        }

        /// <summary>
        /// The axis-aligned box (minimum and maximum corner) of the item's segment; false when it
        /// has none, or when it is hidden and visibility is respected.
        /// </summary>
        public bool GetBounds(bool respectVisibility, ref Point[] aabb)
        {
            if (SegmentKey == null || (respectVisibility && IsVisible == false))
                return false;
            if (!SegmentKey.GetBoundingControl().ShowVolume(out SimpleSphere _, out SimpleCuboid cuboid))
                return false;
            aabb = new[] { cuboid.min, cuboid.max };
            return true;
        }

        /// <summary>True when this item and all its siblings are of the given type.</summary>
        public bool AreThisAndSiblingsOfEqualType(DrawingItemType type)
        {
            return Type == type && (Parent == null || Parent.Children.All(sibling => sibling.Type == type));
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
