using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using SpinFire.Drawing;
using SpinFire.Graphics.Caches;
using SpinFire.Graphics.Collections.Generic;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Assembly;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;
using Caliburn.Micro;

namespace SpinFire.Graphics.Models.Markups;

public partial class BoundingBoxModel : LengthDimensionModel
{
    private const double BaseTimeout = 300;

    private static readonly SemaphoreSlim semaphore;

    private readonly MutableCache<CoordinateSystemModel> coordinateSystemCache;
    private readonly List<AssemblyPathData> descendantAssemblyPaths;
    private readonly ObservableCollection<AssemblyItemModel> descendants;
    private readonly BoundingBoxData markupData;
    private readonly List<AxisLengthModel> childMarkups;
    private readonly Graphics3DModel graphicsModel;
    private readonly IDisposable observableSubscription;

    private bool disposed;

    private bool m_isCalculating;
    public bool IsCalculating
    {
        get { return m_isCalculating; }
        private set { m_isCalculating = value; }
    }

    private readonly IObservable<bool> isCalculatingObservable;
    public IObservable<bool> IsCalculatingObservable => isCalculatingObservable;

    #region SemaphoreTimeout

    static BoundingBoxModel()
    {
        // Leaves two processors free but always keeps at least one slot. For example, 8 processors
        // give 6 slots and 2 processors give 1.
        int semaphoreSlots = Math.Max(1, Environment.ProcessorCount - 2);
        semaphore = new SemaphoreSlim(semaphoreSlots, semaphoreSlots);
    }

    #endregion

    public override bool IsValid => descendants.Count != 0;

    public Point3D[] BoundingBox => markupData.BoundingBox;

    public IEnumerable<AxisLengthModel> Children => childMarkups;

    private static IObservable<IList<AssemblyItemModel>> CreateHandler(int viewId, Graphics3DModel graphicsModel, ObservableCache<IList<AssemblyItemModel>> assemblyItemsValue)
    {
        // The result depends on the item list and on each item's global geometry in view viewId,
        // so a geometry change also produces a new value. The value emitted is still the list
        // itself.
        var descendantsCache = assemblyItemsValue.Select(
            assemblyItemsValue.SelectCaches(list => list.Select(item => item.Cache.ByView(viewId).GlobalGeometry)),
            list => list);

        return descendantsCache.ToObservable()
            // We don't want to compute the bounding box until we have applied the initial viewport settings,
            // as that is a requirement for isolation extents to be calculated correctly.
            .Where(graphicsModel.ApplyInitialViewportsSettingsTransaction.Select(isApplying => !isApplying), true);
    }

    private static List<AssemblyItemModel> GetDescendantsCachesFromRoot(Graphics3DModel graphicsModel,
        BoundingBoxData boundingBoxData)
    {
        // Paths that no longer resolve to an item model are dropped, so the result can be shorter
        // than the stored path list.
        return boundingBoxData.AssemblyItems
            .Select(assemblyPath => graphicsModel.GetAssemblyItemModel((string[]) assemblyPath))
            .Where(item => item != null)
            .ToList();
    }

    private void UpdateAssemblyPaths(Graphics3DModel graphicsModel)
    {
        // The paths are rebuilt in the same order as descendants.
        // RemoveAssociatedAssemblyItemModel relies on index i meaning the same item in both
        // collections.
        markupData.AssemblyItems = new AssemblyPathData[descendants.Count];

        for (int i = 0; i < descendants.Count; ++i)
        {
            markupData.AssemblyItems[i] = (AssemblyPathData) graphicsModel.GetAssemblyPath(descendants[i]);
        }
    }

    private void DrawBoundingBoxesForAllMarkupModels()
    {
        foreach (var markupModel in MarkupGraphicsModels)
        {
            foreach (var boxModel in markupModel.Items.OfType<BoxModel>())
            {
                boxModel.DrawBox(BoundingBox.ToHpsPoints());
            }
        }
    }

    /// <summary>
    /// When an item model has moved we remap the existing descendants to the moved item models.
    /// </summary>
    private void GraphicsModel_OnAssemblyItemMoved(Graphics3DModel.AssemblyItemMoved itemMoveEvent)
    {
        // Some paths for descendants may be affected by moved assembly items.
        // The following iteration also recomputes the bounding box and cache observable if necessary.
        ObservableCache.Transaction(() =>
        {
            // Holds one entry per stored path that still resolves: the moved replacement where there
            // is one, otherwise the item as it resolves now.
            var previousList = new List<AssemblyItemModel>();

            for (int i = 0; i < descendantAssemblyPaths.Count; i++)
            {
                var item = graphicsModel.GetAssemblyItemModel((string[]) descendantAssemblyPaths[i]);
                if (item == null)
                {
                    continue;
                }

                if (!itemMoveEvent.TryFindNewItem(item, out var newItem))
                {
                    previousList.Add(item);
                    continue;
                }

                descendantAssemblyPaths[i] = (AssemblyPathData) graphicsModel.GetAssemblyPath(newItem);
                previousList.Add(newItem);
            }

            // The stored paths have already been remapped at this point, even when the descendants
            // themselves are left unchanged.
            if (!itemMoveEvent.AffectsDecendantsOfItemModels(previousList))
            {
                return;
            }

            //The moved item may be UI target for selecting all descendants in the assembly tree, 
            //which caused the model item to be associated with the bounding box, currently being updated.
            descendants.Apply(item => item.DissociateFromMarkupModel(this));
            // Items are dissociated before the list is cleared. Once the list is cleared, the old
            // items could no longer be reached to remove their link to this markup.
            descendants.Clear();

            //It is unclear what the impact would be to update the assembly modes to the new instances, that have more associated items.
            //Worse yet, these new instances may have their own association to bounding box models.
            foreach (var item in GetAllBoundingBoxItems(previousList))
            {
                descendants.Add(item);
            }

            // Paths are refreshed before association so that the markup data matches the new
            // descendants when items are linked back.
            UpdateAssemblyPaths(graphicsModel);
            descendants.Apply(item => item.AssociateWithMarkupModel(this));
        });
    }

    protected override MarkupGraphicsModel CreateMarkupGraphicsModel(GraphicsView graphicsView)
    {
        MarkupGraphicsModel markupGraphicsModel = new (MarkupIndex, graphicsView, null);
        var boundingBoxModel = new BoxModel(markupGraphicsModel.MarkupSegment);

        boundingBoxModel.DrawBox(BoundingBox?.ToHpsPoints());
        boundingBoxModel.SetLineWeight(0.5f);

        markupGraphicsModel.Items.Add(boundingBoxModel);

        return markupGraphicsModel;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposed)
        {
            return;
        }

        if (disposing)
        {
            observableSubscription.Dispose();
        }

        disposed = true;

        base.Dispose(disposing);
    }

    protected override void UpdateName()
    {
        if (IsCalculating)
        {
            // The size is not computed while a calculation runs. The label shows only a
            // placeholder.
            Name = $"{Application.Current.TryFindResource("Calculating")}...";
            return;
        }

        double width, depth, height, volume;
        // With no box yet, all dimensions and the volume are reported as zero.
        if (BoundingBox != null)
        {
            BoundingBoxUtilities.GetDimensions(BoundingBox, out width, out depth, out height, out volume);
        }
        else
        {
            width = 0;
            depth = 0;
            height = 0;
            volume = 0;
        }

        var typeString = markupData.BoundingBoxType == BoundingBoxType.Minimum
            ? Application.Current.TryFindResource("MinimumBoundingBox").ToString()
            : Application.Current.TryFindResource("AxisAlignedBoundingBox").ToString();
        Name = MarkupUtilities.FormatBoundingBox((Graphics3DModel) MarkupGroupModel.GraphicsModel, typeString, LengthUnit, DisplayUnits,
            DecimalPlaces, width, depth, height, volume);
    }

    protected override void ApplyVisibility(bool isVisible)
    {
        base.ApplyVisibility(isVisible);
        childMarkups.ForEach(axisLength => axisLength.Visible = isVisible);
    }

    protected override void OnRelativeCoordinateSystemChanged()
    {
        coordinateSystemCache.SetValue(RelativeCoordinateSystem);
    }

    public static IEnumerable<AssemblyItemModel> GetAllBoundingBoxItems(IEnumerable<AssemblyItemModel> userSelectedItems)
    {
        return userSelectedItems
            .SelectMany(item => item.GetAllGeometryItems())
            .SelectMany(GetTopVisibleItems);
    }

    public static IEnumerable<AssemblyItemModel> GetTopVisibleItems(AssemblyItemModel item)
    {
        // IsVisible false skips the whole subtree, true takes the item without its children, and
        // null descends into the children. A null item with no branch contributes nothing.
        if (!(item.IsVisible ?? true))
        {
            yield break;
        }

        if (item.IsVisible ?? false)
        {
            yield return item;
            yield break;
        }

        if (item.AssemblyBranchItemModel == null)
        {
            yield break;
        }

        foreach (var childItem in item.AssemblyBranchItemModel.Children)
        {
            foreach (var visibleItem in GetTopVisibleItems(childItem))
            {
                yield return visibleItem;
            }
        }
    }

    public void AddChild(AxisLengthModel axisLengthModel, bool addToBoundingBoxData = true)
    {
        childMarkups.Add(axisLengthModel);
        // Pass false when the child's data is already in markupData.Children, otherwise it would
        // be listed twice.
        if (addToBoundingBoxData)
        {
            markupData.Children.Add((AxisLengthData) axisLengthModel.MarkupData);
        }
    }

    public override void Highlight()
    {
        base.Highlight();

        childMarkups.ForEach(axisLength => axisLength.Highlight());
    }

    public override void Unhighlight()
    {
        base.Unhighlight();

        childMarkups.ForEach(axisLength => axisLength.Unhighlight());
    }

    public override void UpdateLength([NotNull] LengthUnit lengthUnit)
    {
        childMarkups.ForEach(axisLength => axisLength.SetLengthUnit(lengthUnit));
    }

    public override void UpdateDecimalPlaces(int decimalPlaces)
    {
        childMarkups.ForEach(axisLength => axisLength.SetDecimalPlaces(decimalPlaces));
    }

    public override void UpdateDisplayUnits(bool displayUnits)
    {
        childMarkups.ForEach(axisLength => axisLength.SetDisplayUnits(displayUnits));
    }

    public void RecalculateAxesCoordinates()
    {
        //We can only update the axis length items.
        if (childMarkups == null || childMarkups.Count < 3)
        {
            return;
        }

        // Child 0 spans corners 0 to 4, child 1 spans corners 4 to 6, and child 2 spans corners 0
        // to 1. BoundingBox must be non-null with at least 7 points.
        childMarkups[0].ChangeAxisCoordinates(BoundingBox[0], BoundingBox[4]);
        childMarkups[1].ChangeAxisCoordinates(BoundingBox[4], BoundingBox[6]);
        childMarkups[2].ChangeAxisCoordinates(BoundingBox[0], BoundingBox[1]);
    }

    public override void HyperlinkUpdated()
    {
        childMarkups.ForEach(axisLength => axisLength.HyperlinkUpdated());
    }

    public override void CommentsUpdated()
    {
        childMarkups.ForEach(axisLength => axisLength.CommentsUpdated());
    }

    public override List<MarkupModel> GetChildren()
    {
        // Returns a new list, so callers can change it without touching childMarkups.
        return new List<MarkupModel>(Children);
    }

    public override void RemoveAssociatedAssemblyItemModel(AssemblyItemModel assemblyItemModel)
    {
        int itemIndex = descendants.IndexOf(assemblyItemModel);
        if (itemIndex == -1)
        {
            return;
        }

        // Removes the same index from the path array, which is kept parallel to descendants.
        descendants.RemoveAt(itemIndex);

        // For example, with 5 paths and itemIndex 2, newSize is 4. Entries 0 and 1 are copied
        // first, then entries 3 and 4 move to 2 and 3. The guards skip an empty copy when the
        // first or the last entry is removed.
        int newSize = markupData.AssemblyItems.Length - 1;
        var newArray = new AssemblyPathData[newSize];
        if (itemIndex != 0)
        {
            Array.Copy(markupData.AssemblyItems, 0, newArray, 0, itemIndex);
        }

        if (itemIndex != newSize)
        {
            Array.Copy(markupData.AssemblyItems, itemIndex + 1, newArray, itemIndex, newSize - itemIndex);
        }

        markupData.AssemblyItems = newArray;
    }

    public override void RedrawTextBox()
    {
        base.RedrawTextBox();
        childMarkups.ForEach(childMarkup => childMarkup.RedrawTextBox());
    }

    /// <summary>
    /// Measures the visible geometry under the given items and links the markup to it, then draws it
    /// as Graphics3DModel.CreateMarkup does (in the view, or in every view when the view takes no
    /// markups of its own) and announces it, which lists it and makes it an undo step.
    /// </summary>
    public void CreateBoundingBox(Graphics3DView view, IEnumerable<AssemblyItemModel> items)
    {
        var selection = items.ToList();
        descendantAssemblyPaths.Clear();
        descendantAssemblyPaths.AddRange(selection.Select(item => (AssemblyPathData) graphicsModel.GetAssemblyPath(item)));
        ObservableCache.Transaction(() => GetAllBoundingBoxItems(selection).Apply(descendants.Add));
        UpdateAssemblyPaths(graphicsModel);
        descendants.Apply(item => item.AssociateWithMarkupModel(this));
        if (view == null || !view.AddMarkup(this))
            graphicsModel.DrawInAllViews(this);
        else
            AddMarkupToView(view);
        graphicsModel.Events.PublishOnUIThread(new MarkupCreatedMessage(this, view, false, true));
    }

    /// <summary>
    /// Measures the box in the background (a few boxes at a time; one that waits past the timeout
    /// keeps its old box), then draws it and its axis lengths anew.
    /// </summary>
    private void Calculate(IList<AssemblyItemModel> items, CoordinateSystemModel coordinateSystem, BehaviorSubject<bool> isCalculatingSubject)
    {
        IsCalculating = true;
        isCalculatingSubject.OnNext(true);
        childMarkups.ForEach(axisLength => axisLength.OnIsCalculatingChanged());
        UpdateName();
        Task.Run(() =>
        {
            if (!semaphore.Wait(TimeSpan.FromSeconds(BaseTimeout)))
                return markupData.BoundingBox;
            try
            {
                return BoundingBoxUtilities.CalculateBoundingBoxCorners(items, markupData.BoundingBoxType, coordinateSystem);
            }
            finally
            {
                semaphore.Release();
            }
        }).ContinueWith(task => Execute.OnUIThread(() =>
        {
            // Only a new box measured for the first time lacks both a box and axis lengths.
            bool isNewBox = markupData.BoundingBox == null && childMarkups.Count == 0;
            markupData.BoundingBox = task.Status == TaskStatus.RanToCompletion ? task.Result : null;
            IsCalculating = false;
            isCalculatingSubject.OnNext(false);
            childMarkups.ForEach(axisLength => axisLength.OnIsCalculatingChanged());
            if (isNewBox && BoundingBox != null)
            {
                // As the .ACT3D reader builds them; each text sits off the box, away from the third corner.
                var corners = BoundingBox.ToHpsPoints();
                graphicsModel.AddAxisLength(this, corners[0], corners[4], corners[3], DistanceType.AlongX);
                graphicsModel.AddAxisLength(this, corners[4], corners[6], corners[1], DistanceType.AlongY);
                graphicsModel.AddAxisLength(this, corners[0], corners[1], corners[6], DistanceType.AlongZ);
            }
            RecalculateAxesCoordinates();
            DrawBoundingBoxesForAllMarkupModels();
            UpdateName();
            RedrawTextBox();
        }));
    }

    public BoundingBoxModel(Graphics3DModel graphicsModel, BoundingBoxType boxType)
        : this(graphicsModel, new BoundingBoxData { BoundingBoxType = boxType, AssemblyItems = new AssemblyPathData[0] })
    {
    }

    /// <summary>
    /// The box finds its items again by their saved paths. It is measured anew whenever the items,
    /// their geometry in the selected view or the relative coordinate system change, and follows
    /// items that are moved to other parents.
    /// </summary>
    public BoundingBoxModel(Graphics3DModel graphicsModel, BoundingBoxData boundingBoxData)
        : base(boundingBoxData.BoundingBoxType == BoundingBoxType.Minimum ? MarkupType.MinimumBoundingBox : MarkupType.AxisAlignedBoundingBox,
            graphicsModel, boundingBoxData)
    {
        this.graphicsModel = graphicsModel;
        markupData = boundingBoxData;
        markupData.AssemblyItems ??= new AssemblyPathData[0];
        childMarkups = new List<AxisLengthModel>();
        descendantAssemblyPaths = markupData.AssemblyItems.ToList();
        descendants = new ObservableCollection<AssemblyItemModel>(GetDescendantsCachesFromRoot(graphicsModel, markupData));
        coordinateSystemCache = new MutableCache<CoordinateSystemModel>(RelativeCoordinateSystem);
        var isCalculatingSubject = new BehaviorSubject<bool>(false);
        isCalculatingObservable = isCalculatingSubject;
        observableSubscription = new CompositeDisposable(
            graphicsModel.AssemblyItemMovedObservable.Subscribe(GraphicsModel_OnAssemblyItemMoved),
            CreateHandler(graphicsModel.SelectedGraphics3DView?.Index ?? 0, graphicsModel, descendants.ToCache())
                .CombineLatest(coordinateSystemCache.ToObservable(), (items, coordinateSystem) => (items, coordinateSystem))
                .Subscribe(change => Calculate(change.items, change.coordinateSystem, isCalculatingSubject)));
    }

    public override void UpdateDataRelatedToAssociatedAssemblyItemModels()
    {
        // A box with no remaining items is invalid, so every view model deletes the markup.
        if (descendants.Count == 0)
        {
            ViewModels.ForEach(vm => vm.DeleteMarkup());
        }
    }
}
